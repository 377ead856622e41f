namespace bririlin.unity.system.tapjoy.ui
{
	/// <summary>
	/// The game's Tapjoy wrapper as forms use it: the offer wall, movie ads and the local balance.
	/// </summary>
	public interface ITapjoy
	{
		bool ShowOffers ();

		bool ShowMovie ();

		int GetBalance ();
	}
}
