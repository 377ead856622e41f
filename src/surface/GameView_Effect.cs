using bririlin.unity.surface;

namespace surface
{
	public partial class GameView
	{
		/// <summary>A touch effect on this view; component is an index of the current touch areas, or -1.</summary>
		public TouchEffect AddEffect(int id, float x, float y, int component, object arg)
		{
			TouchComponent c = 0 <= component && component < components_.Count ? components_[component] : null;
			return TouchEffectManager.GetInstance().AddEffect(this, id, x, y, c, arg);
		}
	}
}
