namespace bririlin.unity.util
{
	/// <summary>Bit flag tests.</summary>
	public class BitUtil
	{
		private BitUtil()
		{
		}

		/// <summary>True when any bit of <paramref name="mask"/> is set in <paramref name="flags"/>.</summary>
		public static bool Check(int flags, int mask)
		{
			return (flags & mask) != 0;
		}
	}
}
