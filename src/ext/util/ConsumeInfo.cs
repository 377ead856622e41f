namespace ext.util
{
	/// <summary>Settings of bought items.</summary>
	public class ConsumeInfo
	{
		/// <summary>Bonus given with a purchase, in percent of its value.</summary>
		public static int BONUS_RATIO = 0;
	}
}
