/*
 * Tests the framework's storage and value types, each against a fresh temporary folder: the
 * constructor points UnityStandIn.Host's save and asset paths into it, and Dispose deletes it. The
 * tests write a Property to a record store and read it back, parse tab-separated table text, and
 * read an asset folder and a zip file as records through JarInflater. They also check that XInt
 * and SecureString compare like the plain values they hold.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using bririlin.unity.io;
using bririlin.unity.secure;
using bririlin.unity.util;
using ext.util;
using Xunit;

namespace Tests
{
	/// <summary>Saves, tables, archives and secure values of the framework.</summary>
	[Collection ("Unity")]
	public class BaseTests : IDisposable
	{
		/// <summary>
		/// Unique per instance through a GUID, so runs never share files.
		/// </summary>
		readonly string root_;

		public BaseTests ()
		{
			root_ = Path.Combine (Path.GetTempPath (), "basetests-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (Path.Combine (root_, "assets"));
			UnityStandIn.Host.SetPaths (Path.Combine (root_, "save"), Path.Combine (root_, "assets"));
		}

		public void Dispose ()
		{
			Directory.Delete (root_, true);
		}

		[Fact]
		public void PropertySavedInStoreZeroReadsBackAfterReopen ()
		{
			// Setup returns false while no store exists and true once one has been written, as the
			// second call shows.
			Assert.False (RecordStore.Setup ());
			RecordStore.CreateRecordStore ();
			Property inner = new Property (null, new int[] { 7 }, null, null, null);
			// Covers the edge cases of the format: a nested property, extreme ints, a long beyond
			// 32 bits, a non-ASCII string and an empty one, and an empty byte array.
			Property save = new Property (new Property[] { inner }, new int[] { 1, -2, int.MaxValue }, new long[] { 1L << 40, -5L },
				new string[] { "船長", string.Empty }, new byte[][] { new byte[] { 9, 8 }, new byte[0] });
			byte[] bytes = save.ToByteArray ();
			// Big-endian: the block count 5 comes first as 00 00 00 05.
			Assert.Equal (new byte[] { 0, 0, 0, 5 }, bytes [0..4]);
			RecordStore.WriteRecord (0, 1, bytes);

			Assert.True (RecordStore.Setup ());
			RecordStore rs = RecordStore.OpenRecordStore (0);
			// Record 0 was added empty so every id below the count can be read.
			Assert.Equal (2, rs.GetNumRecords ());
			Assert.Empty (rs.ReadRecord (0));
			// Load fills an object whose shape already matches the data; the template arrays fix
			// the counts.
			Property load = new Property (new Property[] { new Property (null, new int[1], null, null, null) }, new int[3], new long[2],
				new string[2], new byte[][] { new byte[0], new byte[0] });
			load.Load (rs.ReadRecord (1));
			rs.CloseRecordStore ();

			Assert.Equal (new int[] { 1, -2, int.MaxValue }, load.ints);
			Assert.Equal (new long[] { 1L << 40, -5L }, load.lngs);
			Assert.Equal (new string[] { "船長", string.Empty }, load.strs);
			Assert.Equal (new byte[] { 9, 8 }, load.bins [0]);
			Assert.Equal (7, load.pros [0].ints [0]);
			// Reading a record id past the end throws FileNotFoundException.
			Assert.Throws<FileNotFoundException> (() => RecordStore.ReadRecord (0, 2));
		}

		[Fact]
		public void TableTextReadsFieldByFieldAsDataLoadDoes ()
		{
			// Tabs separate fields. The first row ends in \r\n and still reads -1 as its last
			// byte. An empty field reads as a null int array; commas separate numbers and a slash
			// starts a new inner row.
			string table = "0\t剣\t3,4\t1,2/3\t\t-1\r\n1\tx\t5\t7\t9,9\t2\n";
			StringArrayStream lines = new StringArrayStream (table, "\n");
			StringArrayStream row = lines.GetStringArrayStream ();
			Assert.Equal (0, row.GetInt ());
			Assert.Equal ("剣", row.GetString ());
			Assert.Equal (new int[] { 3, 4 }, row.GetIntArray ());
			int[][] rows = row.GetDoubleArray ();
			Assert.Equal (new int[] { 1, 2 }, rows [0]);
			Assert.Equal (new int[] { 3 }, rows [1]);
			Assert.Null (row.GetIntArray ());
			Assert.Equal ((sbyte)-1, row.GetByte ());

			row = lines.GetStringArrayStream ();
			Assert.Equal (1, row.GetInt ());
			Assert.Equal ("x", row.GetString ());
			Assert.Equal (new int[] { 5 }, row.GetIntArray ());
			// A double-array field with no slash gives a single inner row.
			Assert.Equal (new int[] { 7 }, row.GetDoubleArray () [0]);
			Assert.Equal (new int[] { 9, 9 }, row.GetIntArray ());
			Assert.Equal ((sbyte)2, row.GetByte ());
		}

		[Fact]
		public void ResourceRecordIsAZipReadByJarInflater ()
		{
			string dir = Path.Combine (root_, "assets", "xls");
			Directory.CreateDirectory (dir);
			File.WriteAllText (Path.Combine (dir, "list.inf"), "a.txt\r\nb.txt\n");
			File.WriteAllText (Path.Combine (dir, "text.txt"), "はい\tYes\r\nいいえ\tNo\n");
			MemoryStream zip = new MemoryStream ();
			using (ZipArchive archive = new ZipArchive (zip, ZipArchiveMode.Create, true)) {
				using (Stream s = archive.CreateEntry ("map.map").Open ()) {
					s.Write (Encoding.UTF8.GetBytes ("12"));
				}
			}
			File.WriteAllBytes (Path.Combine (root_, "assets", "world_map.zip"), zip.ToArray ());
			// Record 0 of store 1 comes from the xls folder and record 1 from world_map.zip; both
			// read back as archives.
			RecordStore.SetResourceFiles (new string[] { "xls", "world_map" });

			JarInflater folder = new JarInflater (RecordStore.ReadRecord (1, 0));
			// Splitting the list drops both CRLF and LF line ends.
			Assert.Equal (new string[] { "a.txt", "b.txt" }, StringUtil.Split (java.lang.JString.New (folder.GetData ("list.inf")), "\n", true));
			string[] text = StringUtil.LoadStringArray (folder, "text.txt");
			Assert.Equal (new string[] { "はい\tYes", "いいえ\tNo" }, text);
			// A name that is not in the folder gives null instead of throwing.
			Assert.Null (StringUtil.LoadStringArray (folder, "softkey.txt"));
			folder.Close ();

			JarInflater archiveRecord = new JarInflater (RecordStore.ReadRecord (1, 1));
			Assert.Equal ("12", Encoding.UTF8.GetString (archiveRecord.GetData ("map.map")));
			Assert.Null (archiveRecord.GetData ("none"));
			archiveRecord.Close ();
		}

		[Fact]
		public void XIntKeepsItsValueThroughArithmetic ()
		{
			// The count must be unchanged after the arithmetic below.
			int hacking = XConfig.HackingCount;
			XInt x = 5;
			x++;
			x = x + 10;
			x--;
			// Trace: 5, then 6, then 16, then 15, and times -3 gives -45.
			x = x * -3;
			XInt y = new XInt (x);
			Assert.Equal (-45, (int)x);
			Assert.True (x.Equals (y));
			Assert.Equal (0, x.CompareTo (-45));
			Assert.Equal (new int[] { -45, 3 }, XInt.ToArray (XInt.ToArray (new int[] { -45, 3 })));
			Assert.Equal (hacking, XConfig.HackingCount);
		}

		/// <summary>A SecureString equals its plain text (the net battle's check that a winner is
		/// already a friend compares a friend's id with a string), and no other.</summary>
		[Fact]
		public void SecureStringEqualsItsPlainText ()
		{
			SecureString id = new SecureString ("10001");
			Assert.True (id.Equals ("10001"));
			Assert.True (id.Equals (new SecureString ("10001")));
			Assert.False (id.Equals ("10002"));
		}
	}
}
