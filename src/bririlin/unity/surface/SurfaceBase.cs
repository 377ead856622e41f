using System.Collections.Generic;
using bririlin.unity.form;
using bririlin.unity.ui;

namespace bririlin.unity.surface
{
	/// <summary>
	/// A rectangle of the screen (in screen pixels) that shows game pixels at a scale (a
	/// percentage) and holds touch areas. Areas added while a frame is drawn take effect when the
	/// manager draws the surfaces; a tap on one gives its touch values to the top form and presses
	/// its key (Enter when it names none).
	/// </summary>
	public abstract class SurfaceBase
	{
		internal const int TOUCH_DOWN = 0;
		internal const int TOUCH_MOVE = 1;
		internal const int TOUCH_UP = 2;

		protected const int KEY_LEFT = 1 << 16;
		protected const int KEY_UP = 1 << 17;
		protected const int KEY_RIGHT = 1 << 18;
		protected const int KEY_DOWN = 1 << 19;
		protected const int KEY_ENTER = 1 << 20;

		protected int x_;
		protected int y_;
		protected int width_;
		protected int height_;
		protected float scaleRatio_ = 100f;
		protected bool touch_;

		/// <summary>The areas of the last drawn frame, and those of the frame being drawn.</summary>
		protected List<TouchComponent> components_ = new List<TouchComponent>();
		protected List<TouchComponent> next_ = new List<TouchComponent>();
		/// <summary>The area the current touch began on, or null.</summary>
		protected TouchComponent pressed_;
		private float lastX_;
		private float lastY_;
		private float dragX_;
		private float dragY_;

		public int GetX()
		{
			return x_;
		}

		public int GetY()
		{
			return y_;
		}

		public int GetWidth()
		{
			return width_;
		}

		public int GetHeight()
		{
			return height_;
		}

		public void SetLocation(int x, int y)
		{
			x_ = x;
			y_ = y;
			OnLayout();
		}

		public void SetSize(int width, int height)
		{
			width_ = width;
			height_ = height;
			OnLayout();
		}

		public virtual void SetHeight(int height)
		{
			height_ = height;
			OnLayout();
		}

		public float GetScaleRatio()
		{
			return scaleRatio_;
		}

		public void SetScaleRatio(float ratio)
		{
			scaleRatio_ = ratio;
			OnLayout();
		}

		/// <summary>Called when the place, size or scale changed.</summary>
		protected virtual void OnLayout()
		{
		}

		/// <summary>True while a touch that began on this surface is held.</summary>
		public bool IsTouch()
		{
			return touch_;
		}

		/// <summary>True when the screen point lies on the surface.</summary>
		internal bool Contains(float x, float y)
		{
			return x_ <= x && x < x_ + width_ && y_ <= y && y < y_ + height_;
		}

		internal void AddComponent(TouchComponent c)
		{
			next_.Add(c);
		}

		/// <summary>The areas added since the last call become the ones touches hit.</summary>
		internal void FlipComponents()
		{
			List<TouchComponent> t = components_;
			components_ = next_;
			next_ = t;
			next_.Clear();
		}

		/// <summary>Draws what the surface shows itself (nothing by default).</summary>
		public virtual void Draw(Graphics g)
		{
		}

		/// <summary>Outlines the touch areas.</summary>
		public virtual void DrawComponents(Graphics g)
		{
			float s = scaleRatio_ / 100f;
			g.SetColor(0xFF0000);
			foreach (TouchComponent c in components_)
			{
				g.DrawRect(x_ + c.x_ * s, y_ + c.y_ * s, c.w_ * s, c.h_ * s);
			}
		}

		/// <summary>A touch at a point in game pixels of this surface.</summary>
		internal virtual void OnTouch(int action, float x, float y)
		{
			if (action == TOUCH_DOWN)
			{
				touch_ = true;
				pressed_ = null;
				for (int i = components_.Count - 1; i >= 0 && pressed_ == null; i--)
				{
					if (components_[i].Contains(x, y))
					{
						pressed_ = components_[i];
					}
				}
				dragX_ = dragY_ = 0f;
			}
			else if (action == TOUCH_MOVE)
			{
				if (pressed_ != null && pressed_.option_.IsDrag())
				{
					dragX_ += x - lastX_;
					dragY_ += y - lastY_;
					PressKey(DragKeys(ref dragX_, pressed_.option_.dragX_, KEY_LEFT, KEY_RIGHT) | DragKeys(ref dragY_, pressed_.option_.dragY_, KEY_UP, KEY_DOWN));
				}
			}
			else
			{
				touch_ = false;
				if (pressed_ != null && !pressed_.option_.IsDrag() && pressed_.Contains(x, y))
				{
					Fire(pressed_);
				}
				pressed_ = null;
			}
			lastX_ = x;
			lastY_ = y;
		}

		/// <summary>The type of the area the held touch began on, or -1.</summary>
		internal int GetFirstTouchType()
		{
			return pressed_ == null ? -1 : pressed_.type_;
		}

		private static int DragKeys(ref float moved, int step, int keyMinus, int keyPlus)
		{
			if (step <= 0 || System.Math.Abs(moved) < step)
			{
				return 0;
			}
			int key = moved < 0 ? keyMinus : keyPlus;
			moved -= moved < 0 ? -step : step;
			return key;
		}

		/// <summary>Gives the area's touch values to the top form and presses its keys.</summary>
		protected virtual void Fire(TouchComponent c)
		{
			int keys = 0;
			List<int> values = new List<int>(c.option_.extendValues_);
			values.Insert(0, c.value_);
			foreach (int v in values)
			{
				if (v >= 0x10000)
				{
					FormBase form = IApplication.GetCurrentApp().GetFormManager().GetTopForm();
					if (form != null)
					{
						form.SetTouchValue(v & unchecked((int)0xFFFF0000), v & 0xFFFF);
					}
				}
				else if (v > 0 && v < 32)
				{
					keys |= 1 << v;
				}
			}
			PressKey(keys == 0 ? KEY_ENTER : keys);
		}

		protected static void PressKey(int keys)
		{
			if (keys != 0)
			{
				Canvas.GetInstance().PressKey(keys);
			}
		}
	}
}
