using bririlin.unity.surface;

namespace surface
{
	/// <summary>The strip of the screen kept for the ad banner; it shows nothing itself.</summary>
	public class GameBanner : SurfaceBase
	{
		private static GameBanner instance_;

		private GameBanner()
		{
		}

		public static GameBanner GetInstance()
		{
			return instance_ ?? (instance_ = new GameBanner());
		}
	}
}
