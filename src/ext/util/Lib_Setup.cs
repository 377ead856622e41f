using bririlin.unity.ui;
using main;

namespace ext.util
{
	/// <summary>The helpers that need the game's data (set by Setup).</summary>
	public static partial class Lib
	{
		private static AppData apdat_;

		public static void Setup(AppData apdat)
		{
			apdat_ = apdat;
		}

		/// <summary>A meter of the game resource set (resGame_).</summary>
		public static void DrawMater(Graphics g, int seb, int x, int y, int ratio, int[] unused)
		{
			DrawMater(g, apdat_.resGame_, seb, x, y, ratio, unused);
		}

		/// <summary>The name, or asterisks in its place when it holds a banned word.</summary>
		public static string ConvBlockWord(string name)
		{
			if (name != null && global::data.StreamingData.GetInstance().CheckIfHaveBanWord(name))
			{
				return new string('*', name.Length);
			}
			return name;
		}
	}
}
