using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using bririlin.unity.ui;
using ext.util;
using UnityStandIn;
using Xunit;

namespace Tests
{
	/// <summary>Resource sets (images, sebs, sounds) read from a resource record (issue 6).</summary>
	[Collection ("Unity")]
	public class ResourceTests
	{
		/// <summary>A resource record as the build packs it: a zip of the text lists.</summary>
		static byte[] Archive ()
		{
			MemoryStream zip = new MemoryStream ();
			using (ZipArchive archive = new ZipArchive (zip, ZipArchiveMode.Create, true)) {
				Add (archive, "img.inf", "# name\twidth\theight\r\nwindow\t64\t32\nicon\t16\t16\n");
				Add (archive, "seb.inf",
					"0\t0,1,2,3,10,12,5,6,0,0;0,-1,0,0,8,8,0,0,0,0\n" +
					"0\t0,0,16,4,20,8,-4,-2,0,0\n" +
					"2\t0,-99,1,2,0,0,7,9,0,0\n");
				Add (archive, "sound.inf", "intro\t1500\n");
			}
			return zip.ToArray ();
		}

		static void Add (ZipArchive archive, string name, string text)
		{
			using (Stream s = archive.CreateEntry (name).Open ()) {
				s.Write (Encoding.UTF8.GetBytes (text));
			}
		}

		static DrawItem[] Images ()
		{
			return Host.Frame.Where (i => i.Kind == "image").ToArray ();
		}

		[Fact]
		public void SebRowsAndDrawSebPlaceTheImageRectAtTheOffset ()
		{
			ResourceManager res = new ResourceManager (null, null, null, null, null, null, null);
			res.Load (Archive (), 3);

			// Rows as callers read them: [1] image, [2],[3] source, [4],[5] size, [6],[7] offset.
			Assert.Equal (new int[] { 0, 1, 2, 3, 10, 12, 5, 6, 0, 0 }, res.seb[0].GetSprite (0, 0));
			Assert.Equal (2, res.seb[0].GetMaxFrame ());
			Assert.Null (res.seb[1]);
			Assert.Equal (-99, res.seb[2].GetSprites (0)[0][1]);
			Assert.Equal (new int[] { -4, -2, 20, 20 }, res.seb[0].GetBoundingRect ());
			Assert.Equal (16, res.img[1].GetWidth ());

			Graphics g = new Graphics ();
			Host.Frame.Clear ();
			res.DrawSeb (g, 100, 50, 0, 0);
			// The row with a negative image index is not drawn.
			DrawItem item = Assert.Single (Images ());
			Assert.Equal ("icon", item.Text);
			Assert.Equal (new float[] { 105, 56, 10, 12 }, new float[] { item.X, item.Y, item.W, item.H });

			// Without a frame DrawSeb draws the current one, which Frame advances and wraps.
			res.seb[0].Frame ();
			Host.Frame.Clear ();
			res.DrawSeb (g, 100.5f, 50f, 0);
			item = Assert.Single (Images ());
			Assert.Equal ("window", item.Text);
			Assert.Equal (new float[] { 96.5f, 48, 20, 8 }, new float[] { item.X, item.Y, item.W, item.H });
			res.seb[0].Frame ();
			Assert.Equal (0, res.seb[0].GetCurFrame ());
		}

		[Fact]
		public void DisposeThenLoadOnTheSameInstanceGivesTheSetBack ()
		{
			ResourceManager res = new ResourceManager (null, null, null, null, null, null, null);
			byte[] record = Archive ();
			res.Load (record, 3);
			res.Dispose ();
			Assert.Empty (res.img);
			Assert.Empty (res.seb);

			res.Load (record, 3);
			Graphics g = new Graphics ();
			Host.Frame.Clear ();
			res.DrawSeb (g, 0, 0, 0, 1);
			Assert.Equal ("window", Assert.Single (Images ()).Text);
			Assert.Equal ("intro", res.sound[0].GetName ());
		}

		[Fact]
		public void SoundStopsOnceItsLengthHasPlayed ()
		{
			ResourceManager res = new ResourceManager (null, null, null, null, null, null, null);
			res.Load (Archive (), 3);
			SoundBase intro = res.sound[0];
			Assert.Equal (SoundAdapter.NONE, intro.GetState ());

			intro.Play (SoundPlayer.BGM, false);
			Assert.Contains ("intro", Host.Played);
			Host.Step (1.0f);
			Assert.NotEqual (SoundAdapter.STOPPED, intro.GetState ());
			Host.Step (0.6f);
			Assert.Equal (SoundAdapter.STOPPED, intro.GetState ());

			// Stop ends a looping sound; a sound never ends by itself when it loops.
			intro.Play (SoundPlayer.BGM, true);
			Host.Step (5f);
			Assert.NotEqual (SoundAdapter.STOPPED, intro.GetState ());
			intro.Stop ();
			Assert.Equal (SoundAdapter.STOPPED, intro.GetState ());
		}

		[Fact]
		public void SavedArraysReadBackAsWrittenAndShortSavesKeepDefaults ()
		{
			java.io.ByteArrayOutputStream os = new java.io.ByteArrayOutputStream ();
			Lib.WriteIntDoubleArray (os, new int[][] { new int[] { 1, -2 }, null, new int[0] });
			Lib.WriteLongArray (os, null);
			Lib.WriteIntArrayLength (os, new int[] { 7, 8 });
			java.io.ByteArrayInputStream @is = new java.io.ByteArrayInputStream (os.ToByteArray ());

			int[][] rows = Lib.ReadIntDoubleArray (@is);
			Assert.Equal (new int[] { 1, -2 }, rows[0]);
			Assert.Null (rows[1]);
			Assert.Empty (rows[2]);
			Assert.Null (Lib.ReadLongArray (@is));
			// A save made when the array was shorter keeps the newer default's tail.
			int[] def = { 0, 0, 5 };
			Assert.Equal (new int[] { 7, 8, 5 }, Lib.ReadIntArrayLength (@is, def));
			Assert.Equal (new int[] { 0, 0, 5 }, def);
		}
	}
}
