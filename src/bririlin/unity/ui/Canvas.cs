using System.Collections.Generic;
using UnityEngine;
using bririlin.unity.main;

namespace bririlin.unity.ui
{
	/// <summary>
	/// The display: it paints the current application's frames on the screen (background, then the
	/// forms in the game view, then the surfaces), and holds the frame's input: key bits (held,
	/// newly pressed, repeating) and the touches, read from Unity's Input once a frame.
	/// </summary>
	public class Canvas
	{
		/// <summary>The soft (menu) keys' bits: key numbers 21 and 22, after the cursor keys (16-19)
		/// and select (20); a touch area with the key number 22 presses the second.</summary>
		public const int KEY_SOFT1 = 1 << 21;
		public const int KEY_SOFT2 = 1 << 22;

		/// <summary>The cursor keys' bits, as the forms read them from the canvas.</summary>
		public readonly int KEY_UP = BririlinKey.UP;
		public readonly int KEY_DOWN = BririlinKey.DOWN;
		public readonly int KEY_LEFT = BririlinKey.LEFT;
		public readonly int KEY_RIGHT = BririlinKey.RIGHT;

		/// <summary>Frames a key is held before it repeats, and frames between repeats.</summary>
		public const int REPEAT_DELAY = 8;
		public const int REPEAT_INTERVAL = 2;

		/// <summary>Touch phases (TouchPoint.phase_).</summary>
		public const int TOUCH_DOWN = 0;
		public const int TOUCH_MOVE = 1;
		public const int TOUCH_STAY = 2;
		public const int TOUCH_UP = 3;

		/// <summary>One finger on the screen this frame, in screen pixels from the top left.</summary>
		public class TouchPoint
		{
			public int id_;
			public int x_;
			public int y_;
			public int phase_;
		}

		/// <summary>Unity keys and the key bits they press: digits 0-9 are bits 0-9, * 10, # 11.</summary>
		private static readonly KeyValuePair<KeyCode, int>[] KEY_MAP = new KeyValuePair<KeyCode, int>[] {
			new KeyValuePair<KeyCode, int> (KeyCode.UpArrow, BririlinKey.UP),
			new KeyValuePair<KeyCode, int> (KeyCode.LeftArrow, BririlinKey.LEFT),
			new KeyValuePair<KeyCode, int> (KeyCode.DownArrow, BririlinKey.DOWN),
			new KeyValuePair<KeyCode, int> (KeyCode.RightArrow, BririlinKey.RIGHT),
			new KeyValuePair<KeyCode, int> (KeyCode.Return, BririlinKey.ENTER),
			new KeyValuePair<KeyCode, int> (KeyCode.Space, BririlinKey.ENTER),
			new KeyValuePair<KeyCode, int> (KeyCode.F1, KEY_SOFT1),
			new KeyValuePair<KeyCode, int> (KeyCode.F2, KEY_SOFT2),
			new KeyValuePair<KeyCode, int> (KeyCode.Asterisk, 1 << 10),
			new KeyValuePair<KeyCode, int> (KeyCode.Hash, 1 << 11),
		};

		private static Canvas instance_;

		private IApplication display_;
		private int background_;
		private readonly Graphics graphics_ = new Graphics ();
		private bririlin.unity.surface.SurfaceManagerBase surfaceManager_;

		private int keyState_;
		private int keyPrev_;
		private int keyPress_;
		private readonly int[] keyHeld_ = new int[32];
		private readonly List<TouchPoint> touches_ = new List<TouchPoint> ();

		private readonly string[] softLabel_ = new string[2];
		private readonly string[] shownSoftLabel_ = new string[2];
		private bool fullscreen_;
		private bool statusBarHeightRead_;
		private bool statusBarPositionRead_;
		private int layoutWidth_;
		private int layoutHeight_;
		private float[] viewArea_;

		protected Canvas ()
		{
			instance_ = this;
		}

		public static Canvas GetInstance ()
		{
			if (instance_ == null) {
				new Canvas ();
			}
			return instance_;
		}

		public void SetBackground (int color)
		{
			background_ = color;
		}

		public int GetBackground ()
		{
			return background_;
		}

		/// <summary>Shows app's frames on this canvas.</summary>
		public void SetDisplayCurrent (IApplication app)
		{
			display_ = app;
		}

		public IApplication GetDisplayCurrent ()
		{
			return display_;
		}

		public void SetSurfaceManager (bririlin.unity.surface.SurfaceManagerBase manager)
		{
			surfaceManager_ = manager;
		}

		public bririlin.unity.surface.SurfaceManagerBase GetSurfaceManager ()
		{
			return surfaceManager_;
		}

		/// <summary>The graphics the current frame is painted with.</summary>
		public Graphics GetGraphics ()
		{
			return graphics_;
		}

		#region Painting

		/// <summary>
		/// Where the forms show: the game view's top left on the screen and its scale (screen
		/// pixels per 100 game pixels). Until it is set the viewport is fitted to the screen and
		/// centred across it.
		/// </summary>
		public void SetViewArea (int x, int y, float scaleRatio)
		{
			viewArea_ = new float[] { x, y, scaleRatio / 100f };
		}

		/// <summary>Starts a frame: the screen is filled with the background, then the graphics is
		/// set to the game view.</summary>
		internal void BeginPaint ()
		{
			graphics_.SetScreen (0f, 0f, 1f);
			graphics_.Reset ();
			graphics_.SetColor (background_);
			graphics_.FillRect (0, 0, Screen.width, Screen.height);
			if (viewArea_ != null) {
				graphics_.SetScreen (viewArea_ [0], viewArea_ [1], viewArea_ [2]);
			} else {
				IApplication app = IApplication.GetCurrentApp ();
				float scale = (float)(app.GetScaleRatio (false) / 100.0);
				graphics_.SetScreen ((Screen.width - app.GetViewport () [0] * scale) / 2f, 0f, scale);
			}
			graphics_.Reset ();
		}

		/// <summary>Ends a frame: the soft labels set are shown, and the surfaces (pad, banner, touch
		/// effects) are drawn in screen pixels.</summary>
		internal void EndPaint ()
		{
			UpdateSoftLabel ();
			graphics_.SetScreen (0f, 0f, 1f);
			graphics_.Reset ();
			if (surfaceManager_ != null) {
				surfaceManager_.Draw (graphics_);
			}
		}

		#endregion

		#region Input

		/// <summary>
		/// Reads this frame's touches and keys from Unity's Input: the surfaces are laid out anew
		/// when the screen size changed, get the touches (and may press keys), then the key bits
		/// are taken; an open text panel is polled last.
		/// </summary>
		internal void UpdateInput ()
		{
			if (surfaceManager_ != null && (Screen.width != layoutWidth_ || Screen.height != layoutHeight_)) {
				layoutWidth_ = Screen.width;
				layoutHeight_ = Screen.height;
				surfaceManager_.AdjustSurfaceLayout ();
			}
			ReadTouches ();
			int state = keyPress_;
			keyPress_ = 0;
			foreach (KeyValuePair<KeyCode, int> key in KEY_MAP) {
				if (Input.GetKey (key.Key)) {
					state |= key.Value;
				}
			}
			for (int i = 0; i <= 9; i++) {
				if (Input.GetKey (KeyCode.Alpha0 + i) || Input.GetKey (KeyCode.Keypad0 + i)) {
					state |= 1 << i;
				}
			}
			keyPrev_ = keyState_;
			keyState_ = state;
			for (int i = 0; i < 32; i++) {
				keyHeld_ [i] = (state & (1 << i)) != 0 ? keyHeld_ [i] + 1 : 0;
			}

			if (bririlin.unity.panel.FepPanel.Current != null) {
				bririlin.unity.panel.FepPanel.Current.Update ();
			}
		}

		/// <summary>The frame's touches, handed to the surfaces (down 0, move 1, up 2).</summary>
		private void ReadTouches ()
		{
			touches_.Clear ();
			int height = Screen.height;
			foreach (Touch t in Input.touches) {
				TouchPoint p = new TouchPoint ();
				p.id_ = t.fingerId;
				p.x_ = (int)t.position.x;
				p.y_ = height - (int)t.position.y;
				p.phase_ = t.phase == TouchPhase.Began ? TOUCH_DOWN
					: t.phase == TouchPhase.Moved ? TOUCH_MOVE
					: t.phase == TouchPhase.Stationary ? TOUCH_STAY : TOUCH_UP;
				touches_.Add (p);
			}
			// Without touches the mouse's left button is finger 0.
			if (touches_.Count == 0 && (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0))) {
				TouchPoint p = new TouchPoint ();
				p.x_ = (int)Input.mousePosition.x;
				p.y_ = height - (int)Input.mousePosition.y;
				p.phase_ = Input.GetMouseButtonDown (0) ? TOUCH_DOWN : Input.GetMouseButtonUp (0) ? TOUCH_UP : TOUCH_MOVE;
				touches_.Add (p);
			}
			if (surfaceManager_ != null) {
				foreach (TouchPoint p in touches_) {
					if (p.phase_ != TOUCH_STAY) {
						surfaceManager_.OnTouch (p.phase_ == TOUCH_DOWN ? 0 : p.phase_ == TOUCH_MOVE ? 1 : 2, p.x_, p.y_);
					}
				}
			}
		}

		/// <summary>Presses the key bits for one frame (touch areas, soft label buttons): this frame's
		/// when the surfaces press them while the touches are read, else the next.</summary>
		public void PressKey (int keys)
		{
			keyPress_ |= keys;
		}

		/// <summary>The key bits held this frame.</summary>
		public int GetKeypadState ()
		{
			return keyState_;
		}

		/// <summary>Whether any of the keys is held.</summary>
		public bool CheckKeyState (int keys)
		{
			return (keyState_ & keys) != 0;
		}

		/// <summary>Whether any of the keys went down this frame.</summary>
		public bool CheckKeyPulse (int keys)
		{
			return (keyState_ & ~keyPrev_ & keys) != 0;
		}

		/// <summary>Whether any of the keys went down this frame, or has been held REPEAT_DELAY
		/// frames and repeats every REPEAT_INTERVAL frames.</summary>
		public bool CheckKeyRepeat (int keys)
		{
			for (int i = 0; i < 32; i++) {
				if ((keys & (1 << i)) == 0) {
					continue;
				}
				int held = keyHeld_ [i];
				if (held == 1 || (held > REPEAT_DELAY && (held - REPEAT_DELAY) % REPEAT_INTERVAL == 1)) {
					return true;
				}
			}
			return false;
		}

		public int GetTouchNum ()
		{
			return touches_.Count;
		}

		public TouchPoint GetTouch (int index)
		{
			return touches_ [index];
		}

		#endregion

		#region Soft labels, screen and browser

		/// <summary>Sets the soft keys' labels, shown from the end of the frame (or UpdateSoftLabel).</summary>
		public void SetSoftLabel (string left, string right)
		{
			softLabel_ [0] = left;
			softLabel_ [1] = right;
		}

		/// <summary>Shows the labels last set at once.</summary>
		public void UpdateSoftLabel ()
		{
			shownSoftLabel_ [0] = softLabel_ [0];
			shownSoftLabel_ [1] = softLabel_ [1];
		}

		/// <summary>The label shown on soft key index (0 left, 1 right).</summary>
		public string GetSoftLabel (int index)
		{
			return shownSoftLabel_ [index];
		}

		/// <summary>Hides or shows the status bar.</summary>
		public void Fullscreen (bool fullscreen)
		{
			fullscreen_ = fullscreen;
			Screen.fullScreen = fullscreen;
		}

		public bool IsFullscreen ()
		{
			return fullscreen_;
		}

		/// <summary>The usable screen width.</summary>
		public int GetWidth2 ()
		{
			return Screen.width;
		}

		/// <summary>The usable screen height (below the status bar).</summary>
		public int GetHeight2 ()
		{
			return Screen.height - (fullscreen_ ? 0 : GetStatusBarHeight ());
		}

		/// <summary>The status bar's height; the player shows none.</summary>
		public int GetStatusBarHeight ()
		{
			statusBarHeightRead_ = true;
			return 0;
		}

		public bool IsGetStatusBarHeight ()
		{
			return statusBarHeightRead_;
		}

		/// <summary>Where the status bar is (0 top); the player shows none.</summary>
		public int GetStatusBarPosition ()
		{
			statusBarPositionRead_ = true;
			return 0;
		}

		public bool IsGetStatusBarPosition ()
		{
			return statusBarPositionRead_;
		}

		/// <summary>
		/// Opens text input on text and waits for it to close, giving back the text entered. The
		/// player has no keyboard to open, so the text comes back as it was.
		/// </summary>
		public string ImeOnBlock (string text, int displayMode, int inputMode)
		{
			return text;
		}

		public static void OpenBrowser (string url)
		{
			Application.OpenURL (url);
		}

		#endregion
	}
}
