using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace surface
{
	/// <summary>
	/// The surface that shows the game: forms draw in its game pixels and add their touch areas
	/// here while they draw. In side mode the soft keys sit in columns beside the screen. Its touch
	/// effects (the game's TouchEffect) are in GameView_Effect.cs.
	/// </summary>
	public partial class GameView : SurfaceBase
	{
		/// <summary>Width of a side soft-key column, in game pixels.</summary>
		private const int SIDE_SOFT_WIDTH = 20;

		private static GameView instance_;
		private static bool sideMode_;

		/// <summary>Where the latest touch on the view is, in game pixels.</summary>
		public int lastTouchX;
		public int lastTouchY;

		private GameView()
		{
		}

		public static GameView GetInstance()
		{
			return instance_ ?? (instance_ = new GameView());
		}

		/// <summary>Reads the surface settings of system.dat: entry "surface.inf", lines "key \t value"; "view.side" 1 turns side mode on.</summary>
		public static void Load(JarInflater jar)
		{
			sideMode_ = ReadSetting(jar, "view.side") == "1";
		}

		internal static string ReadSetting(JarInflater jar, string key)
		{
			byte[] data = jar.GetData("surface.inf");
			if (data == null)
			{
				return null;
			}
			foreach (string line in System.Text.Encoding.UTF8.GetString(data).Split('\n'))
			{
				string[] kv = line.TrimEnd('\r').Split('\t');
				if (kv.Length > 1 && kv[0] == key)
				{
					return kv[1];
				}
			}
			return null;
		}

		/// <summary>The forms are painted where the view is, at its scale.</summary>
		protected override void OnLayout()
		{
			Canvas.GetInstance().SetViewArea(x_, y_, scaleRatio_);
		}

		public bool IsSideMode()
		{
			return sideMode_;
		}

		/// <summary>Width of the view in game pixels.</summary>
		public int GetGameWidth()
		{
			return (int)(width_ * 100f / scaleRatio_ + 0.01f);
		}

		public int GetGameHeight()
		{
			return (int)(height_ * 100f / scaleRatio_ + 0.01f);
		}

		/// <summary>Width of a side soft-key column (0 outside side mode), scaled to screen pixels when scaled.</summary>
		public int GetSideSoftWidth(bool scaled)
		{
			int w = sideMode_ ? SIDE_SOFT_WIDTH : 0;
			return scaled ? (int)(w * scaleRatio_ / 100f + 0.01f) : w;
		}

		public int GetSideSoftHeight(bool scaled)
		{
			return GetSideSoftWidth(scaled);
		}

		/// <summary>Where the game area begins after the left soft-key column, in game pixels.</summary>
		public int GetSidePadX()
		{
			return GetSideSoftWidth(false);
		}

		internal override void OnTouch(int action, float x, float y)
		{
			lastTouchX = (int)x;
			lastTouchY = (int)y;
			base.OnTouch(action, x, y);
		}

		/// <summary>True when the held touch began on an area of the type.</summary>
		public bool CheckFirstTouch(int type)
		{
			return GetFirstTouchType() == type;
		}

		/// <summary>The whole view as a touch area: a tap presses Enter.</summary>
		public static void AddTouch(int type)
		{
			GameView v = GetInstance();
			v.AddComponent(new TouchComponent(type, 0, 0, v.GetGameWidth(), v.GetGameHeight(), 0, null));
		}

		public static void AddTouch(Graphics g, int type, float x, float y, float w, float h)
		{
			AddTouch(g, type, x, y, w, h, 0, null);
		}

		public static void AddTouch(Graphics g, int type, float x, float y, float w, float h, int value)
		{
			AddTouch(g, type, x, y, w, h, value, null);
		}

		/// <summary>A touch area at (x, y) of g's origin; value is a key number or a touch value (see TouchComponent).</summary>
		public static void AddTouch(Graphics g, int type, float x, float y, float w, float h, int value, TouchOption option)
		{
			GetInstance().AddComponent(new TouchComponent(type, g.GetOriginX() + x, g.GetOriginY() + y, w, h, value, option));
		}

		/// <summary>A touch area over the rows of a seb frame drawn at (x, y).</summary>
		public static void AddTouch(Graphics g, int type, float x, float y, Seb seb, int frame, int value, TouchOption option)
		{
			int l = int.MaxValue, t = int.MaxValue, r = int.MinValue, b = int.MinValue;
			foreach (int[] s in seb.GetSprites(frame))
			{
				l = System.Math.Min(l, s[6]);
				t = System.Math.Min(t, s[7]);
				r = System.Math.Max(r, s[6] + s[4]);
				b = System.Math.Max(b, s[7] + s[5]);
			}
			if (l <= r)
			{
				AddTouch(g, type, x + l, y + t, r - l, b - t, value, option);
			}
		}
	}
}
