namespace common
{
	/// <summary>
	/// Indexes of the shared events in AppData.eventList_.
	/// </summary>
	public static class CommonEvent
	{
		/// <summary>The talk that tells the player the money is short.</summary>
		public const int NOT_HAVE_MONEY_EVENT = 10;
	}
}
