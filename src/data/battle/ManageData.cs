namespace data.battle
{
	/// <summary>
	/// Flag values of the battle and player state bytes (highSpeedEnable_, whistleEnable_, isExtForce_, find_).
	/// </summary>
	public static class ManageData
	{
		public const int TRUE = 1;

		public const int FALSE = 0;
	}
}
