using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.surface
{
	/// <summary>
	/// The screen's surfaces. The canvas lays them out (AdjustSurfaceLayout), draws them after the
	/// forms each frame (Draw) and hands them touches in screen pixels (OnTouch); a touch goes to
	/// the first surface in the list under the point where it began.
	/// </summary>
	public abstract class SurfaceManagerBase
	{
		public List<SurfaceBase> surfaceList_ = new List<SurfaceBase>();
		private SurfaceBase touched_;

		public abstract void AdjustSurfaceLayout();

		/// <summary>Makes the touch areas added this frame current, draws the surfaces, then their areas.</summary>
		public virtual void Draw(Graphics g)
		{
			foreach (SurfaceBase s in surfaceList_)
			{
				s.FlipComponents();
				s.Draw(g);
			}
			DrawComponents(g);
		}

		public virtual void DrawComponents(Graphics g)
		{
			foreach (SurfaceBase s in surfaceList_)
			{
				s.DrawComponents(g);
			}
		}

		/// <param name="action">SurfaceBase.TOUCH_DOWN, TOUCH_MOVE or TOUCH_UP.</param>
		internal void OnTouch(int action, float x, float y)
		{
			if (action == SurfaceBase.TOUCH_DOWN)
			{
				touched_ = surfaceList_.Find(s => s.Contains(x, y));
			}
			if (touched_ == null)
			{
				return;
			}
			float scale = touched_.GetScaleRatio() / 100f;
			touched_.OnTouch(action, (x - touched_.GetX()) / scale, (y - touched_.GetY()) / scale);
			if (action == SurfaceBase.TOUCH_UP)
			{
				touched_ = null;
			}
		}
	}
}
