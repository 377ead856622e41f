/*
 * Shared state for the wrappers. A lazily created JRandom supplies their masks, and hacking_ is
 * incremented by XByte and XInt each time a read finds stored fields that disagree; HackingCount
 * exposes that count.
 */
namespace bririlin.unity.secure
{
	public class XConfig
	{
		protected static java.util.JRandom random_;

		internal static int hacking_;

		public static int HackingCount { get { return hacking_; } }

		public static int NextInt()
		{
			if (random_ == null)
			{
				random_ = new java.util.JRandom();
			}

			return random_.NextInt();
		}

		public static long NextLong()
		{
			if (random_ == null)
			{
				random_ = new java.util.JRandom();
			}

			return random_.NextLong();
		}
	}
}
