namespace Assets.Scripts.data
{
	/// <summary>
	/// Name conversion for the bundled review saves (MonkeyForBanhao.USEBANHAO): the loaders pass each
	/// name read from such a save through GetChangeToStr after keeping the original in a MonkeyForBanhao list.
	/// </summary>
	public static class MonkeyGaojiChange
	{
		/// <summary>The name to use in place of str; this build keeps it as read.</summary>
		public static string GetChangeToStr(string str)
		{
			return str;
		}
	}
}
