using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace surface
{
	/// <summary>
	/// The touch pad below the view. Its surface spans the screen; the pad takes the bottom
	/// SetHeight pixels of it. Mode 0 is the full pad (soft keys, direction keys and Enter), 1 the
	/// plain pad (soft keys and Enter in one row), 2 no pad (full screen). The SIZE_ values are
	/// pad heights in game pixels; a button gives its key number (see TouchComponent).
	/// </summary>
	public class GamePad : SurfaceBase
	{
		public static int SIZE_FULL = 160;
		public static int SIZE_PLAIN = 65;
		public static int SIZE_PLAIN_MIN = 40;

		/// <summary>Key numbers of the soft keys (Canvas.KEY_SOFT1 is 1 &lt;&lt; 25, KEY_SOFT2 1 &lt;&lt; 26).</summary>
		private const int KEY_NUM_SOFT1 = 25;
		private const int KEY_NUM_SOFT2 = 26;

		private static GamePad instance_;

		/// <summary>Outlines the touch areas while a surface is touched.</summary>
		public bool visibleTouchRange_;
		private int mode_ = 1;
		/// <summary>Height of the pad at the bottom of the surface, in screen pixels.</summary>
		private int padHeight_;

		private GamePad()
		{
		}

		public static GamePad GetInstance()
		{
			return instance_ ?? (instance_ = new GamePad());
		}

		/// <summary>Reads the surface settings of system.dat (see GameView.Load); "pad.range" 1 shows the touch areas.</summary>
		public static void Load(JarInflater jar)
		{
			GetInstance().visibleTouchRange_ = GameView.ReadSetting(jar, "pad.range") == "1";
		}

		public int GetMode()
		{
			return mode_;
		}

		public void SetMode(int mode)
		{
			mode_ = mode;
		}

		/// <summary>Sets the pad's height; the surface keeps its size.</summary>
		public override void SetHeight(int height)
		{
			padHeight_ = height;
		}

		/// <summary>The buttons {key number, x, y, w, h} of the mode, in game pixels of the pad.</summary>
		private int[][] GetButtons()
		{
			int w = (int)(width_ * 100f / scaleRatio_);
			int h = (int)(padHeight_ * 100f / scaleRatio_);
			int top = (int)((height_ - padHeight_) * 100f / scaleRatio_);
			if (h <= 0)
			{
				return new int[0][];
			}
			if (mode_ == 0)
			{
				int cy = top + h / 2 + 15;
				return new int[][] {
					new int[] { KEY_NUM_SOFT1, 0, top, 60, 30 },
					new int[] { KEY_NUM_SOFT2, w - 60, top, 60, 30 },
					new int[] { 17, 45, cy - 45, 30, 30 },
					new int[] { 19, 45, cy + 15, 30, 30 },
					new int[] { 16, 15, cy - 15, 30, 30 },
					new int[] { 18, 75, cy - 15, 30, 30 },
					new int[] { 20, w - 80, cy - 20, 60, 40 },
				};
			}
			if (mode_ == 1)
			{
				return new int[][] {
					new int[] { KEY_NUM_SOFT1, 0, top, w / 3, h },
					new int[] { 20, w / 3, top, w - w / 3 * 2, h },
					new int[] { KEY_NUM_SOFT2, w - w / 3, top, w / 3, h },
				};
			}
			return new int[0][];
		}

		/// <summary>Draws the buttons and adds them as the touch areas of the next frame.</summary>
		public override void Draw(Graphics g)
		{
			float s = scaleRatio_ / 100f;
			foreach (int[] b in GetButtons())
			{
				g.SetColor(0x404040);
				g.FillRect(x_ + b[1] * s + 1, y_ + b[2] * s + 1, b[3] * s - 2, b[4] * s - 2);
				AddComponent(new TouchComponent(0, b[1], b[2], b[3], b[4], b[0], null));
			}
		}
	}
}
