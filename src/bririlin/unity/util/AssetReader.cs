namespace bririlin.unity.util
{
	/// <summary>Holds the keys with which shipped assets are read.</summary>
	public class AssetReader
	{
		private static long[] keys_;
		private static bool secure_;

		private AssetReader()
		{
		}

		/// <summary>Sets the asset keys (null for plain assets) and whether reads use them.</summary>
		public static void SetSecurity(long[] keys, bool secure)
		{
			keys_ = keys;
			secure_ = secure;
		}
	}
}
