using System;
using System.Text;
using java.io;

namespace bririlin.unity.util
{
	/// <summary>
	/// Reads and writes values on java streams, big-endian as java.io.DataInputStream does.
	/// Byte blocks and strings (UTF-8) are written as an int length, then the bytes; a null block
	/// has the length -1. Arrays are an int count, then per item a presence flag and the item.
	/// </summary>
	public class StreamUtil
	{
		private StreamUtil()
		{
		}

		public static void WriteInt(OutputStream os, int v)
		{
			os.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		}

		public static int ReadInt(InputStream @is)
		{
			byte[] b = ReadFully(@is, 4);
			return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
		}

		public static void WriteLong(OutputStream os, long v)
		{
			WriteInt(os, (int)(v >> 32));
			WriteInt(os, (int)v);
		}

		public static long ReadLong(InputStream @is)
		{
			long hi = ReadInt(@is);
			long lo = (uint)ReadInt(@is);
			return (hi << 32) | lo;
		}

		public static void WriteShort(OutputStream os, int v)
		{
			os.Write(new byte[] { (byte)(v >> 8), (byte)v }, 0, 2);
		}

		public static short ReadShort(InputStream @is)
		{
			byte[] b = ReadFully(@is, 2);
			return (short)((b[0] << 8) | b[1]);
		}

		public static void WriteByte(OutputStream os, int v)
		{
			os.WriteByte((byte)v);
		}

		public static void WriteByte(OutputStream os, sbyte v)
		{
			os.WriteByte((byte)v);
		}

		public static sbyte ReadByte(InputStream @is)
		{
			return (sbyte)ReadFully(@is, 1)[0];
		}

		public static void WriteBoolean(OutputStream os, bool v)
		{
			os.WriteByte((byte)(v ? 1 : 0));
		}

		public static bool ReadBoolean(InputStream @is)
		{
			return ReadFully(@is, 1)[0] != 0;
		}

		public static void WriteFloat(OutputStream os, float v)
		{
			WriteInt(os, BitConverter.SingleToInt32Bits(v));
		}

		public static float ReadFloat(InputStream @is)
		{
			return BitConverter.Int32BitsToSingle(ReadInt(@is));
		}

		public static void WriteString(OutputStream os, string s)
		{
			Write(os, s == null ? null : Encoding.UTF8.GetBytes(s), true);
		}

		public static string ReadString(InputStream @is)
		{
			byte[] b = Read(@is, true);
			return b == null ? null : Encoding.UTF8.GetString(b);
		}

		/// <summary>Writes the bytes, after their length when <paramref name="length"/> is set.</summary>
		public static void Write(OutputStream os, byte[] data, bool length)
		{
			if (length) {
				WriteInt(os, data == null ? -1 : data.Length);
			}
			if (data != null && data.Length > 0) {
				os.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// Reads a block written by Write: with <paramref name="length"/>, the int length and
		/// that many bytes (null for -1); without, all bytes left in the stream.
		/// </summary>
		public static byte[] Read(InputStream @is, bool length)
		{
			if (length) {
				int len = ReadInt(@is);
				return len < 0 ? null : ReadFully(@is, len);
			}
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			byte[] buf = new byte[4096];
			int n;
			while ((n = @is.Read(buf, 0, buf.Length)) > 0) {
				ms.Write(buf, 0, n);
			}
			return ms.ToArray();
		}

		/// <summary>
		/// Writes an array: its count (-1 for null), then per item a presence flag and the item
		/// (ISerializable items serialise themselves; numbers, strings and secure values as above).
		/// </summary>
		public static void WriteArray(OutputStream os, Array array)
		{
			if (array == null) {
				WriteInt(os, -1);
				return;
			}
			WriteInt(os, array.Length);
			foreach (object item in array) {
				WriteBoolean(os, item != null);
				if (item == null) {
					continue;
				}
				if (item is ISerializable) {
					((ISerializable)item).Serialize(os);
				} else if (item is int || item is SecureInt) {
					WriteInt(os, item is int ? (int)item : (int)(SecureInt)item);
				} else if (item is long || item is SecureLong) {
					WriteLong(os, item is long ? (long)item : (long)(SecureLong)item);
				} else if (item is string || item is SecureString) {
					WriteString(os, item.ToString());
				} else if (item is bool) {
					WriteBoolean(os, (bool)item);
				} else if (item is sbyte) {
					WriteByte(os, (sbyte)item);
				} else if (item is short) {
					WriteShort(os, (short)item);
				} else if (item is float) {
					WriteFloat(os, (float)item);
				} else {
					throw new ArgumentException("StreamUtil.WriteArray: " + item.GetType());
				}
			}
		}

		/// <summary>Reads an array written by WriteArray; T is the array type.</summary>
		public static T ReadArray<T>(InputStream @is) where T : class
		{
			int n = ReadInt(@is);
			if (n < 0) {
				return null;
			}
			Type type = typeof(T).GetElementType();
			Array array = Array.CreateInstance(type, n);
			for (int i = 0; i < n; i++) {
				if (!ReadBoolean(@is)) {
					continue;
				}
				object item;
				if (typeof(ISerializable).IsAssignableFrom(type)) {
					ISerializable obj = (ISerializable)Activator.CreateInstance(type);
					obj.Deserialize(@is);
					item = obj;
				} else if (type == typeof(int)) {
					item = ReadInt(@is);
				} else if (type == typeof(SecureInt)) {
					item = new SecureInt(ReadInt(@is));
				} else if (type == typeof(long)) {
					item = ReadLong(@is);
				} else if (type == typeof(SecureLong)) {
					item = new SecureLong(ReadLong(@is));
				} else if (type == typeof(string)) {
					item = ReadString(@is);
				} else if (type == typeof(SecureString)) {
					item = new SecureString(ReadString(@is));
				} else if (type == typeof(bool)) {
					item = ReadBoolean(@is);
				} else if (type == typeof(sbyte)) {
					item = ReadByte(@is);
				} else if (type == typeof(short)) {
					item = ReadShort(@is);
				} else if (type == typeof(float)) {
					item = ReadFloat(@is);
				} else {
					throw new ArgumentException("StreamUtil.ReadArray: " + type);
				}
				array.SetValue(item, i);
			}
			return array as T;
		}

		/// <summary>A string read from a save, in the current language (see Config.SAVEDATA_LOCALIZE).</summary>
		public static string ReadTranslate(string text)
		{
			return Language.TranslateText(text);
		}

		/// <summary>Reads exactly <paramref name="len"/> bytes; a stream that ends first throws.</summary>
		private static byte[] ReadFully(InputStream @is, int len)
		{
			byte[] b = new byte[len];
			int off = 0;
			while (off < len) {
				int n = @is.Read(b, off, len - off);
				if (n <= 0) {
					throw new System.IO.EndOfStreamException();
				}
				off += n;
			}
			return b;
		}
	}
}
