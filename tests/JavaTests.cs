/*
 * Checks that the Java runtime classes the game uses behave as they do on a JDK. The tests cover
 * Vector ordering, index errors, and typed and raw views of one vector; big-endian byte streams;
 * Random sequences for fixed seeds; Calendar fields and lenient rollover; rectangular jagged
 * arrays; and string and number conversions.
 */
using System;
using bririlin.unity.util;
using java.io;
using java.lang;
using java.util;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Java runtime's rules that saves and lists rely on.
	/// </summary>
	public class JavaTests
	{
		[Fact]
		public void VectorElementMethodsKeepJavaOrder ()
		{
			Vector<string> v = new Vector<string> ();
			v.AddElement ("b");
			v.Add ("d");
			v.InsertElementAt ("a", 0);
			v.InsertElementAt ("e", v.Size ());
			// Trace: [b, d], then a at 0 gives [a, b, d], then e at Size appends, then c at 2
			// gives [a, b, c, d, e].
			v.InsertElementAt ("c", 2);
			Assert.Equal (new[] { "a", "b", "c", "d", "e" }, v);
			v.SetElementAt ("C", 2);
			v.RemoveElementAt (0);
			Assert.True (v.RemoveElement ("e"));
			// Removing an absent element returns false and leaves the vector as it was.
			Assert.False (v.RemoveElement ("x"));
			Assert.Equal (new[] { "b", "C", "d" }, v);
			Assert.Equal (1, v.IndexOf ("C"));
			Assert.Equal (-1, v.IndexOf ("c"));
			Assert.Equal ("b", v.FirstElement ());
			Assert.Equal ("d", v.LastElement ());
			// A typed vector is also a raw one over the same elements (the game casts between them).
			Vector raw = v;
			raw.AddElement ("f");
			Assert.Equal ("f", v.ElementAt (3));
			// With four elements, CheckLength(3) is true and CheckLength(4) is false, so it tests
			// an index rather than a count.
			Assert.True (v.CheckLength (3));
			Assert.False (v.CheckLength (4));
			v.RemoveAllElements ();
			Assert.Equal (0, v.Size ());
		}

		[Fact]
		public void VectorBadIndexThrows ()
		{
			Vector v = new Vector ();
			v.AddElement (1);
			Assert.Throws<IndexOutOfRangeException> (() => v.ElementAt (1));
			Assert.Throws<IndexOutOfRangeException> (() => v.ElementAt (-1));
			Assert.Throws<IndexOutOfRangeException> (() => v.SetElementAt (2, 1));
			// Inserting at Size is allowed, as shown in the test above, but one past it throws.
			Assert.Throws<IndexOutOfRangeException> (() => v.InsertElementAt (2, 2));
			Assert.Throws<IndexOutOfRangeException> (() => v.RemoveElementAt (1));
			v.RemoveAllElements ();
			// An empty vector throws a different exception type for its first and last element
			// than for a bad index.
			Assert.Throws<InvalidOperationException> (() => v.FirstElement ());
			Assert.Throws<InvalidOperationException> (() => v.LastElement ());
		}

		[Fact]
		public void ByteStreamsRoundTripBigEndian ()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream ();
			StreamUtil.WriteInt (os, 0x01020304);
			StreamUtil.WriteLong (os, -2L);
			StreamUtil.WriteString (os, "船長");
			// Close does not lose what was written (callers close before or after taking the bytes).
			os.Close ();
			byte[] data = os.ToByteArray ();
			// -2L in two's complement is seven 0xff bytes followed by 0xfe; the string's bytes
			// come after the first 12.
			Assert.Equal (new byte[] { 1, 2, 3, 4, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xfe }, data[..12]);

			ByteArrayInputStream bis = new ByteArrayInputStream (data);
			Assert.Equal (data.Length, bis.Available ());
			Assert.Equal (4, bis.Skip (4));
			Assert.Equal (-2L, StreamUtil.ReadLong (bis));
			Assert.Equal ("船長", StreamUtil.ReadString (bis));
			Assert.Equal (0, bis.Available ());
			// At the end of the stream, Skip reports 0 bytes skipped instead of throwing.
			Assert.Equal (0, bis.Skip (4));

			// DataInputStream reads the same bytes big-endian through the wrapped stream.
			DataInputStream dis = new DataInputStream (new ByteArrayInputStream (data));
			Assert.Equal (0x01020304, dis.ReadInt ());
			Assert.Equal (8, dis.SkipBytes (8));
			// After the int and the skipped long, only the string's bytes remain.
			Assert.Equal (data.Length - 12, dis.Available ());
			dis.Close ();
		}

		[Fact]
		public void RandomGivesJavaSequenceForSeed ()
		{
			// Values from java.util.Random on a JDK.
			JRandom r = new JRandom (42);
			Assert.Equal (new[] { 30, 63, 48 }, new[] { r.NextInt (100), r.NextInt (100), r.NextInt (100) });
			Assert.Equal (-1170105035, new JRandom (42).NextInt ());
			Assert.Equal (-5025562857975149833L, new JRandom (42).NextLong ());
			r = new JRandom (42);
			// Java's NextInt takes a separate path for power-of-two bounds, so a bound of 16 is
			// checked on its own.
			Assert.Equal (new[] { 11, 0 }, new[] { r.NextInt (16), r.NextInt (16) });
			r = new JRandom (-7);
			Assert.Equal (662, r.NextInt (1000));
			Assert.Equal (-423064701, r.NextInt ());
		}

		[Fact]
		public void CalendarFieldsAndLenientSet ()
		{
			// Values from java.util.Calendar on a JDK, zone GMT+9.
			JCalendar c = JCalendar.GetInstance (JTimeZone.GetTimeZone ("GMT+9"));
			c.SetTimeInMillis (0);
			// The epoch in GMT+9 is 09:00 on 1 January 1970, and field 7, the day of the week, is
			// 5.
			Assert.Equal (new[] { 1970, 0, 1, 1, 5, 9 }, new[] {
				c.Get (JCalendar.YEAR), c.Get (JCalendar.MONTH), c.Get (JCalendar.DAY_OF_MONTH),
				c.Get (JCalendar.DAY_OF_YEAR), c.Get (7), c.Get (JCalendar.HOUR_OF_DAY) });
			// 30 February 2024 rolls over to 1 March.
			c.Set (2024, 1, 30, 4, 0, 0);
			// Months count from 0, so the 1 passed to Set is February and the 2 read back is
			// March.
			Assert.Equal (new[] { 2024, 2, 1 }, new[] { c.Get (JCalendar.YEAR), c.Get (JCalendar.MONTH), c.Get (JCalendar.DATE) });
			// 04:00 on 1 March in GMT+9 is 19:00 UTC on 29 February, which is 1709233200 seconds.
			Assert.Equal (1709233200000L, c.GetTimeInMillis ());
			c.Set (2023, 11, 31, 23, 59, 59);
			c.Set (JCalendar.SECOND, 61);
			// 61 seconds past 23:59 rolls over into the new year: 00:00:01 on day 1, a Monday (2).
			Assert.Equal (new[] { 2024, 0, 1, 0, 0, 1, 1, 2 }, new[] {
				c.Get (JCalendar.YEAR), c.Get (JCalendar.MONTH), c.Get (JCalendar.DATE), c.Get (JCalendar.HOUR_OF_DAY),
				c.Get (JCalendar.MINUTE), c.Get (JCalendar.SECOND), c.Get (JCalendar.DAY_OF_YEAR), c.Get (7) });
			// Changing the zone keeps the instant; an unknown zone is GMT.
			c.SetTime (new JDate (0));
			c.SetTimeZone (JTimeZone.GetTimeZone ("Bogus/Zone"));
			Assert.Equal (0, c.Get (JCalendar.HOUR_OF_DAY));
		}

		[Fact]
		public void MakeArrayIsRectangular ()
		{
			byte[][] bins = JTool.MakeArray<byte[][]> (20, 0);
			// The second argument 0 gives every one of the 20 inner arrays length 0.
			Assert.Equal (20, bins.Length);
			Assert.All (bins, b => Assert.Empty (b));
			int[][][] objs = JTool.MakeArray<int[][][]> (new int[] { 4, 100, 11 });
			Assert.Equal (4, objs.Length);
			Assert.All (objs, o => { Assert.Equal (100, o.Length); Assert.All (o, row => Assert.Equal (11, row.Length)); });
			objs[0][0][0] = 5;
			// Each inner array is its own instance, so writing one row leaves the others at 0.
			Assert.Equal (0, objs[1][0][0]);
		}

		[Fact]
		public void TextFollowsJava ()
		{
			Assert.Equal ("船長A", JString.New (StringEx.GetBytes ("船長A")));
			// Takes a start and an end index, like Java's substring, so 1 to 3 gives two
			// characters.
			Assert.Equal ("長A", StringEx.SubstringJ ("船長A", 1, 3));
			Assert.Equal ("a", JInteger.ToHexString (0x0a));
			Assert.Equal ("ffffffff", JInteger.ToHexString (-1));
			Assert.Equal (-12, JInteger.ParseInt ("-12"));
			// A leading space is rejected rather than trimmed.
			Assert.Throws<FormatException> (() => JInteger.ParseInt (" 1"));
			// A plus sign decodes to a space and %26 decodes to an ampersand.
			Assert.Equal ("a b&c", java.net.URLDecoder.Decode ("a+b%26c"));
		}
	}
}
