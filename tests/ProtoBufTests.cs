/*
 * Round-trips values through serializer classes of the game assembly, which are reached by
 * reflection because they are internal. Write frames each value as field 1 with a given wire type,
 * and Read checks that header before the serializer reads, so a test fails if the two sides
 * disagree on the framing.
 */
using System;
using System.IO;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;
using ProtoBuf.Serializers;
using Xunit;

namespace Tests
{
	/// <summary>
	/// src/ProtoBuf's serializers write a value through protobuf-net and read it back.
	/// </summary>
	public class ProtoBufTests
	{
		static readonly TypeModel Model = RuntimeTypeModel.Default;

		/// <summary>A serializer of src/ProtoBuf (internal to the game), made with the given arguments.</summary>
		static IProtoSerializer Make (string name, params object[] args)
		{
			// The true argument makes GetType throw if the name is missing, instead of returning
			// null.
			Type type = typeof (BuildInfos.BuildInfo).Assembly.GetType ("ProtoBuf.Serializers." + name, true);
			return (IProtoSerializer) Activator.CreateInstance (type, args);
		}

		static byte[] Write (IProtoSerializer s, WireType wire, object value)
		{
			MemoryStream ms = new MemoryStream ();
			using (ProtoWriter w = ProtoWriter.Create (ms, Model, null)) {
				ProtoWriter.WriteFieldHeader (1, wire, w);
				s.Write (value, w);
				// Closed before ToArray so that buffered bytes reach the stream.
				w.Close ();
			}
			return ms.ToArray ();
		}

		static object Read (IProtoSerializer s, byte[] data)
		{
			// A length of -1 lets the reader run to the end of the stream.
			using (ProtoReader r = ProtoReader.Create (new MemoryStream (data), Model, null, -1)) {
				Assert.Equal (1, r.ReadFieldHeader ());
				// The old value passed is null, which is enough for serializers that report
				// RequiresOldValue as false.
				return s.Read (null, r);
			}
		}

		/// <summary>The string tail that the Uri decorator hands its text to.</summary>
		class StringTail : IProtoSerializer
		{
			public Type ExpectedType { get { return typeof (string); } }
			public bool RequiresOldValue { get { return false; } }
			public bool ReturnsValue { get { return true; } }
			public void Write (object value, ProtoWriter dest) { ProtoWriter.WriteString ((string) value, dest); }
			public object Read (object value, ProtoReader source) { return source.ReadString (); }
		}

		[Fact]
		public void UnsignedValuesRoundTrip ()
		{
			IProtoSerializer u16 = Make ("UInt16Serializer", Model);
			IProtoSerializer u32 = Make ("UInt32Serializer", Model);
			IProtoSerializer u64 = Make ("UInt64Serializer", Model);
			Assert.Equal (typeof (ushort), u16.ExpectedType);
			Assert.Equal ((ushort) 65535, Read (u16, Write (u16, WireType.Variant, (ushort) 65535)));
			// These values reach the top of each type: 4000000000 is above the int range and
			// ulong.MaxValue takes the longest varint.
			Assert.Equal (4000000000u, Read (u32, Write (u32, WireType.Variant, 4000000000u)));
			Assert.Equal (ulong.MaxValue, Read (u64, Write (u64, WireType.Variant, ulong.MaxValue)));
			Assert.True (u64.ReturnsValue && !u64.RequiresOldValue);
		}

		[Fact]
		public void UriRoundTripsAndEmptyTextReadsNull ()
		{
			IProtoSerializer tail = new StringTail ();
			IProtoSerializer uri = Make ("UriDecorator", Model, tail);
			// The space in the path makes the round trip go through an escaped form; Uri equality
			// compares the results.
			Uri u = new Uri ("http://localhost/a b?q=1");
			Assert.Equal (u, Read (uri, Write (uri, WireType.String, u)));
			// Writing an empty string through the tail and reading it with the decorator gives
			// null, so empty text means no Uri.
			Assert.Null (Read (uri, Write (tail, WireType.String, "")));
		}
	}
}
