namespace effect
{
	/// <summary>
	/// Sprite indexes of the effect resource (AppData.resEffect_) used by the screens.
	/// </summary>
	public static class GHT_EFFECT_TYPE
	{
		/// <summary>The hit effect (AppData.RESEFFECT_SEB_HIT).</summary>
		public const int UI_T_DAMEGE_IMG = 3;
	}
}
