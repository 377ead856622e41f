namespace bririlin.unity.system.lobi
{
	/// <summary>
	/// The game's link to the Lobi chat and ranking service: the game names its rankings' scores
	/// and whether it uses the global (not Japan-only) service. The Lobi SDK itself is not part of
	/// this build.
	/// </summary>
	public abstract class LobiManager
	{
		protected static LobiManager instance_;

		protected LobiManager()
		{
		}

		/// <summary>Pairs of ranking number and score to send.</summary>
		protected abstract long[][] GetScoreList();

		protected abstract bool IsGlobal();
	}
}
