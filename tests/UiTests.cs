/*
 * Runs the framework's app, form stack, canvas input and graphics the way Unity would, one frame
 * per Host.Step. Each test gets a new Host wired to a TestApp through Driver, which relays Start,
 * Update and OnGUI. LogForm writes every lifecycle call into the shared log_, and Frame returns
 * the calls made during one step. Tests set a form's update_ or draw_ hooks to read input or draw,
 * then check the call order, touch and key states, or the items recorded in Host.Frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using bririlin.unity.form;
using bririlin.unity.ui;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
	/// <summary>The framework's app, forms, canvas and graphics, driven frame by frame as Unity would.</summary>
	[Collection ("Unity")]
	public class UiTests
	{
		/// <summary>Plays the part of the game's MonoBehaviour.</summary>
		public class Driver : MonoBehaviour
		{
			/// <summary>
			/// Host.Attach gets only the type, so the app is handed over here and must be set
			/// before Attach.
			/// </summary>
			public static IApplication app_;

			void Start ()
			{
				app_.Create (this);
			}

			void Update ()
			{
				app_.Update ();
			}

			void OnGUI ()
			{
				app_.Draw ();
			}
		}

		class TestApp : IApplication
		{
			public readonly FormManagerBase forms_ = new FormManagerBase ();

			public TestApp ()
			{
				Init (this);
				// 240x280 on the 480x560 screen is exactly two screen pixels per game pixel on
				// both axes.
				SetViewport (240, 280);
			}

			protected override void OnCreate ()
			{
				Canvas.GetInstance ().SetDisplayCurrent (this);
			}

			protected override void OnUpdate ()
			{
				forms_.Execute ();
			}

			protected override void OnDraw ()
			{
				forms_.OnDraw ();
			}

			public override FormManagerBase GetFormManager ()
			{
				return forms_;
			}
		}

		class LogForm : FormBase
		{
			private readonly string name_;
			private readonly List<string> log_;
			/// <summary>
			/// With no update_, Update returns true. Otherwise update_'s result is returned, which
			/// lets a test run Pop inside a frame.
			/// </summary>
			public Func<bool> update_;
			public Action<bririlin.unity.ui.Graphics> draw_;

			public LogForm (string name, List<string> log) : base (4)
			{
				name_ = name;
				log_ = log;
			}

			public override bool Init () { log_.Add (name_ + ".Init"); return true; }
			public override bool Update () { log_.Add (name_ + ".Update"); return update_ == null || update_ (); }
			public override bool Resume () { log_.Add (name_ + ".Resume"); return true; }
			public override bool Finish () { log_.Add (name_ + ".Finish"); return true; }
			public override void Draw (bririlin.unity.ui.Graphics g) { log_.Add (name_ + ".Draw"); draw_?.Invoke (g); }
		}

		private readonly TestApp app_;
		private readonly List<string> log_ = new List<string> ();

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a reset Host. The
		/// "Unity" collection keeps these tests from running alongside others that use the same
		/// static Host.
		/// </summary>
		public UiTests ()
		{
			Host.Reset ();
			Host.SetScreen (480, 560);
			app_ = new TestApp ();
			Driver.app_ = app_;
			Host.Attach<Driver> ();
		}

		private List<string> Frame ()
		{
			log_.Clear ();
			Host.Step ();
			// A copy is returned, so the next Frame's Clear does not change what a test already
			// holds.
			return new List<string> (log_);
		}

		[Fact]
		public void FormStack_UpdatesTheTopFormAndDrawsEveryFormEachFrame ()
		{
			LogForm a = new LogForm ("A", log_), b = new LogForm ("B", log_);
			app_.forms_.ChangeCurrentForm (a);
			// The first frame after ChangeCurrentForm is dropped, so the next one shows the steady
			// state.
			Frame ();
			Assert.Equal (new[] { "A.Update", "A.Draw" }, Frame ());

			log_.Clear ();
			// Push runs B.Init at once, outside any frame.
			a.Push (b);
			Assert.Equal (new[] { "B.Init" }, log_);
			// Only the top form updates, but every form draws, from bottom to top.
			Assert.Equal (new[] { "B.Update", "A.Draw", "B.Draw" }, Frame ());
			Assert.Equal (1, app_.forms_.GetFormIndex (b));
			Assert.True (b.IsAlive ());

			b.update_ = b.Pop;
			// B pops inside its own Update: B finishes, A resumes, and only A draws in that same
			// frame.
			Assert.Equal (new[] { "B.Update", "B.Finish", "A.Resume", "A.Draw" }, Frame ());
			Assert.False (b.IsAlive ());
			Assert.Same (a, app_.forms_.GetTopForm ());
		}

		[Fact]
		public void FormStack_ChangeCurrentFormLeavesOnlyThatForm ()
		{
			LogForm a = new LogForm ("A", log_), b = new LogForm ("B", log_), game = new LogForm ("G", log_);
			app_.forms_.ChangeCurrentForm (game);
			app_.forms_.Push (a);
			app_.forms_.Push (b);
			log_.Clear ();

			// Back to a form already started without init: the others finish, it resumes.
			Assert.True (app_.forms_.ChangeCurrentForm (game, false));
			Assert.Equal (new[] { "B.Finish", "A.Finish", "G.Resume" }, log_);
			Assert.Equal (1, app_.forms_.GetFormsNum ());

			log_.Clear ();
			app_.forms_.ChangeCurrentForm (a);
			Assert.Equal (new[] { "G.Finish", "A.Init" }, log_);
			app_.forms_.RemoveAllForms ();
			Assert.Equal (0, app_.forms_.GetFormsNum ());
			Assert.Null (app_.forms_.GetTopForm ());
		}

		[Fact]
		public void Canvas_TapOnInputReachesTheTouchState ()
		{
			List<string> seen = new List<string> ();
			LogForm a = new LogForm ("A", log_);
			a.update_ = () => {
				Canvas c = Canvas.GetInstance ();
				for (int i = 0; i < c.GetTouchNum (); i++) {
					Canvas.TouchPoint t = c.GetTouch (i);
					seen.Add (t.phase_ + "@" + t.x_ + "," + t.y_);
				}
				return true;
			};
			app_.forms_.ChangeCurrentForm (a);
			Frame ();

			Host.Tap (100, 200);
			Frame ();
			Frame ();
			Frame ();
			// The touch is reported at the coordinates given to Tap, as down and then up.
			Assert.Equal (new[] { Canvas.TOUCH_DOWN + "@100,200", Canvas.TOUCH_UP + "@100,200" }, seen);
		}

		[Fact]
		public void Canvas_KeyPulsesOnceAndRepeatsAfterTheDelay ()
		{
			List<int> pulses = new List<int> (), repeats = new List<int> ();
			int frame = 0;
			LogForm a = new LogForm ("A", log_);
			a.update_ = () => {
				frame++;
				Canvas c = Canvas.GetInstance ();
				if (c.CheckKeyPulse (bririlin.unity.main.BririlinKey.DOWN)) {
					pulses.Add (frame);
				}
				if (c.CheckKeyRepeat (bririlin.unity.main.BririlinKey.DOWN | bririlin.unity.main.BririlinKey.UP)) {
					repeats.Add (frame);
				}
				return true;
			};
			app_.forms_.ChangeCurrentForm (a);
			Host.SetKey (KeyCode.DownArrow, true);
			for (int i = 0; i < 14; i++) {
				Frame ();
			}
			Host.SetKey (KeyCode.DownArrow, false);
			Frame ();
			Assert.Equal (new[] { 1 }, pulses);
			// Repeat fires on the press frame, then after 8 more frames, then every 2 frames: 1,
			// 9, 11, 13. The mask also includes UP, which is not held.
			Assert.Equal (new[] { 1, 9, 11, 13 }, repeats);
			Assert.False (Canvas.GetInstance ().CheckKeyState (bririlin.unity.main.BririlinKey.DOWN));
		}

		[Fact]
		public void Graphics_StringAppearsInTheFrameRecordAtItsPositionAndColour ()
		{
			LogForm a = new LogForm ("A", log_);
			a.draw_ = g => {
				g.SetOrigin (5, 5);
				g.SetColor (255, 0, 0);
				// HCENTER centres on x: 50 - 12/2 = 44. With the origin added that is 49, and at
				// two screen pixels per game pixel the screen x is 98.
				g.DrawString ("AB", 50, 20, bririlin.unity.ui.Graphics.HCENTER);
				// "hidden" lands at 15,15 after the origin, outside this clip, so only "AB" is
				// recorded.
				g.SetClip (0, 100, 240, 20);
				g.DrawString ("hidden", 10, 10);
			};
			app_.forms_.ChangeCurrentForm (a);
			Frame ();

			// Viewport 240x280 on a 480x560 screen: two screen pixels a game pixel. "AB" is 12 wide.
			DrawItem text = Host.Frame.Single (d => d.Kind == "text");
			Assert.Equal ("AB", text.Text);
			Assert.Equal ((50 - 6 + 5) * 2, text.X);
			Assert.Equal ((20 + 5) * 2, text.Y);
			Color32 c = text.Color;
			Assert.Equal (new byte[] { 255, 0, 0, 255 }, new[] { c.r, c.g, c.b, c.a });
		}
	}
}
