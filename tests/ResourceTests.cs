/*
 * Checks that a packed resource record loads into image, seb and sound sets and that those sets
 * draw, animate, play and reload as expected. Archive builds the record in memory as a zip of
 * three text lists, and each test passes it to a ResourceManager. The draw checks read the images
 * recorded in Host.Frame through Images. The last test wires a small app, driver, form and surface
 * layout to the shared Host, then taps screen points to test touch routing, and resets the Host at
 * the end so the next test starts clean.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.ui;
using ext.util;
using UnityStandIn;
using Xunit;

namespace Tests
{
	/// <summary>Resource sets (images, sebs, sounds) read from a resource record.</summary>
	[Collection ("Unity")]
	public class ResourceTests
	{
		/// <summary>A resource record as the build packs it: a zip of the text lists.</summary>
		static byte[] Archive ()
		{
			// The archive is disposed before ToArray so that its central directory is written;
			// leaveOpen true keeps the MemoryStream usable after that.
			MemoryStream zip = new MemoryStream ();
			using (ZipArchive archive = new ZipArchive (zip, ZipArchiveMode.Create, true)) {
				// The '#' header line, ending in \r\n, takes no index: the test reads img[1] as
				// icon, width 16.
				Add (archive, "img.inf", "# name\twidth\theight\r\nwindow\t64\t32\nicon\t16\t16\n");
				// The first column picks the seb and each line adds one frame to it, with ';'
				// splitting the sprite rows of a frame. Seb 0 gets two frames, seb 1 has no line
				// and stays null, and seb 2 gets one row whose image is -99.
				Add (archive, "seb.inf",
					"0\t0,1,2,3,10,12,5,6,0,0;0,-1,0,0,8,8,0,0,0,0\n" +
					"0\t0,0,16,4,20,8,-4,-2,0,0\n" +
					"2\t0,-99,1,2,0,0,7,9,0,0\n");
				// SoundStopsOnceItsLengthHasPlayed times the sound against this 1500.
				Add (archive, "sound.inf", "intro\t1500\n");
			}
			return zip.ToArray ();
		}

		static void Add (ZipArchive archive, string name, string text)
		{
			// In Create mode ZipArchive lets only one entry be open at a time, so each stream is
			// disposed before the next CreateEntry.
			using (Stream s = archive.CreateEntry (name).Open ()) {
				s.Write (Encoding.UTF8.GetBytes (text));
			}
		}

		static DrawItem[] Images ()
		{
			// Callers clear Host.Frame before drawing, so only that draw's images are counted
			// here.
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
			// Left and top come from the offset -4,-2 in frame 1. The right edge is 16, from frame
			// 1's -4 + 20, and the bottom is 18, from frame 0's 6 + 12. That gives a width and
			// height of 20.
			Assert.Equal (new int[] { -4, -2, 20, 20 }, res.seb[0].GetBoundingRect ());
			Assert.Equal (16, res.img[1].GetWidth ());

			Graphics g = new Graphics ();
			Host.Frame.Clear ();
			// Frame 0, first row: image 1 (icon) at 100+5, 50+6, drawn at the row's 10x12 size.
			res.DrawSeb (g, 100, 50, 0, 0);
			// The row with a negative image index is not drawn.
			DrawItem item = Assert.Single (Images ());
			Assert.Equal ("icon", item.Text);
			Assert.Equal (new float[] { 105, 56, 10, 12 }, new float[] { item.X, item.Y, item.W, item.H });

			// Without a frame DrawSeb draws the current one, which Frame advances and wraps.
			res.seb[0].Frame ();
			Host.Frame.Clear ();
			// Frame 1 has a single row: image 0 (window) at 100.5-4, 50-2, size 20x8. The
			// fractional x is kept, not rounded.
			res.DrawSeb (g, 100.5f, 50f, 0);
			item = Assert.Single (Images ());
			Assert.Equal ("window", item.Text);
			Assert.Equal (new float[] { 96.5f, 48, 20, 8 }, new float[] { item.X, item.Y, item.W, item.H });
			res.seb[0].Frame ();
			// GetMaxFrame is 2, so a second Frame call wraps from 1 back to 0.
			Assert.Equal (0, res.seb[0].GetCurFrame ());
		}

		[Fact]
		public void DisposeThenLoadOnTheSameInstanceGivesTheSetBack ()
		{
			ResourceManager res = new ResourceManager (null, null, null, null, null, null, null);
			byte[] record = Archive ();
			res.Load (record, 3);
			// Dispose empties the sets but leaves them non-null.
			res.Dispose ();
			Assert.Empty (res.img);
			Assert.Empty (res.seb);

			// The same byte array loads again, so Load does not use up the record.
			res.Load (record, 3);
			Graphics g = new Graphics ();
			Host.Frame.Clear ();
			// Frame 1 of seb 0 has only the window row.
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

			SoundPlayer.GetInstance ().Play (intro, SoundPlayer.BGM, false);
			Assert.Contains ("intro", Host.Played);
			Host.Step (1.0f);
			Assert.NotEqual (SoundAdapter.STOPPED, intro.GetState ());
			// The steps now total 1.6 against the listed 1500, where 1.0 was not yet enough.
			Host.Step (0.6f);
			Assert.Equal (SoundAdapter.STOPPED, intro.GetState ());

			// Stop ends a looping sound; a sound never ends by itself when it loops.
			SoundPlayer.GetInstance ().Play (intro, SoundPlayer.BGM, true);
			// A looping sound is still not stopped after steps far past its length.
			Host.Step (5f);
			Assert.NotEqual (SoundAdapter.STOPPED, intro.GetState ());
			intro.Stop ();
			Assert.Equal (SoundAdapter.STOPPED, intro.GetState ());
		}

		[Fact]
		public void SavedArraysReadBackAsWrittenAndShortSavesKeepDefaults ()
		{
			java.io.ByteArrayOutputStream os = new java.io.ByteArrayOutputStream ();
			// A null row and an empty row are written differently, and they read back as null and
			// as empty.
			Lib.WriteIntDoubleArray (os, new int[][] { new int[] { 1, -2 }, null, new int[0] });
			Lib.WriteLongArray (os, null);
			Lib.WriteIntArrayLength (os, new int[] { 7, 8 });
			java.io.ByteArrayInputStream @is = new java.io.ByteArrayInputStream (os.ToByteArray ());

			int[][] rows = Lib.ReadIntDoubleArray (@is);
			Assert.Equal (new int[] { 1, -2 }, rows[0]);
			Assert.Null (rows[1]);
			Assert.Empty (rows[2]);
			// All reads use the one stream, so they must follow the order of the writes.
			Assert.Null (Lib.ReadLongArray (@is));
			// A save made when the array was shorter keeps the newer default's tail.
			int[] def = { 0, 0, 5 };
			// The two saved values replace the head of the default and its third element fills the
			// tail. The result is a new array, so def itself is left unchanged.
			Assert.Equal (new int[] { 7, 8, 5 }, Lib.ReadIntArrayLength (@is, def));
			Assert.Equal (new int[] { 0, 0, 5 }, def);
		}

		class TouchApp : IApplication
		{
			public readonly FormManagerBase forms_ = new FormManagerBase ();

			public TouchApp ()
			{
				// Init comes before SetViewport. The 240x240 viewport on the 480x560 screen is
				// what Surfaces maps at two screen pixels per game pixel.
				Init (this);
				SetViewport (240, 240);
			}

			protected override void OnCreate () { Canvas.GetInstance ().SetDisplayCurrent (this); }
			protected override void OnUpdate () { forms_.Execute (); }
			protected override void OnDraw () { forms_.OnDraw (); }
			public override FormManagerBase GetFormManager () { return forms_; }
		}

		public class TouchDriver : UnityEngine.MonoBehaviour
		{
			/// <summary>
			/// Host.Attach takes only a type, so the app reaches the component through this static
			/// field, which must be set before Attach.
			/// </summary>
			public static IApplication app_;
			void Start () { app_.Create (this); }
			void Update () { app_.Update (); }
			void OnGUI () { app_.Draw (); }
		}

		/// <summary>A list form: row 5 is a touch area giving the select group 0x20000 index 5.</summary>
		class ListForm : FormBase
		{
			public readonly List<string> log_ = new List<string> ();

			public ListForm () : base (4) { }

			public override bool Update ()
			{
				if (Canvas.GetInstance ().CheckKeyPulse (1 << 20)) {
					log_.Add ("enter");
				}
				return true;
			}

			public override void Draw (Graphics g)
			{
				g.SetOrigin (0, 10);
				// The area is 10,20 with size 30x40, and the origin shifts it to 10,30. Its value
				// 0x20000|5 reaches SetTouchValue split into type 0x20000 and value 5.
				surface.GameView.AddTouch (g, 3, 10, 20, 30, 40, 0x20000 | 5);
			}

			public override void SetTouchValue (int type, int value)
			{
				// The type is logged in hex, so the test expects "20000:5".
				log_.Add (type.ToString ("x") + ":" + value);
			}
		}

		/// <summary>A fresh canvas, so that the surfaces and view set here leave no trace in other tests.</summary>
		class FreshCanvas : Canvas { }

		class Surfaces : SurfaceManagerBase
		{
			/// <summary>
			/// A scale of 200 gives two screen pixels per game pixel, and the view sits 40 pixels
			/// down: game 5,5 becomes screen 10,50.
			/// </summary>
			public override void AdjustSurfaceLayout ()
			{
				surface.GameView view = surface.GameView.GetInstance ();
				view.SetScaleRatio (200f);
				view.SetSize (480, 480);
				view.SetLocation (0, 40);
			}
		}

		[Fact]
		public void TappingATouchAreaGivesItsValueToTheTopFormAndPressesEnter ()
		{
			Host.Reset ();
			Host.SetScreen (480, 560);
			// Made before the app and surfaces, so everything set below goes onto this canvas.
			new FreshCanvas ();
			TouchApp app = new TouchApp ();
			TouchDriver.app_ = app;
			Host.Attach<TouchDriver> ();
			Surfaces surfaces = new Surfaces ();
			surfaces.surfaceList_.Add (surface.GameView.GetInstance ());
			Canvas.GetInstance ().SetSurfaceManager (surfaces);
			ListForm form = new ListForm ();
			app.forms_.ChangeCurrentForm (form);
			// Two steps start the driver and draw the form once, so its touch area is registered
			// before any tap.
			Host.Step ();
			Host.Step ();

			// Outside the area (game 5,5 = screen 10,50): nothing.
			Host.Tap (10, 50);
			Host.Step ();
			Host.Step ();
			Assert.Empty (form.log_);

			// The area is game (10, 30) 30x40 with the origin; its middle is screen (50, 140).
			Host.Tap (50, 140);
			Host.Step ();
			Host.Step ();
			Host.Step ();
			// The touch value comes before the key pulse that the same tap produces.
			Assert.Equal (new[] { "20000:5", "enter" }, form.log_);
			// The reset and a second fresh canvas keep this test's view, surfaces and driver out
			// of later tests.
			Host.Reset ();
			new FreshCanvas ();
		}
	}
}
