namespace game
{
	/// <summary>
	/// Sprite indexes of the effect resource (AppData.resEffect_) that the game shows.
	/// </summary>
	public static class GameConstants
	{
		/// <summary>An item (egg) dropping into view.</summary>
		public const int EFFECT_ITEM_DROP = main.AppData.RESEFFECT_SEB_GET_EFFECT;
	}

	/// <summary>
	/// Event flags of the player (Player.CheckEventFlag), by the name the screens use.
	/// </summary>
	public static class Event
	{
		/// <summary>The player has its ship and the crew can be on board (Player.FLAG_GET_SHIP).</summary>
		public const int SHIP_IS_ONBOARD = Player.FLAG_GET_SHIP;
	}

	/// <summary>
	/// Crew parameters, as indexes of Crew.GetParam and AppData.PARAM_LIST.
	/// </summary>
	public enum CrewParam
	{
		HP = 0,
		SP = 1,
	}

	/// <summary>
	/// Key bits of the canvas and the sides of a search battle.
	/// </summary>
	public static class Def
	{
		public const int KY_LEFT = 65536;
		public const int KY_UP = 131072;
		public const int KY_RIGHT = 262144;
		public const int KY_DOWN = 524288;
		public const int KY_ACTION = 1048576;
		/// <summary>The attacking (player's) side of FieldBase.force_.</summary>
		public const int SIDE_ATTACK = FieldBase.FORCE_PLAYER;
	}

	/// <summary>
	/// Indexes of save_.ints the main screen reads, and their values.
	/// </summary>
	public static class GameVariables
	{
		/// <summary>The build hints switch (AppData.SAVEI_BUILD_ASSIST): 0 shows the hints.</summary>
		public const int INT_TUTORIAL = main.AppData.SAVEI_BUILD_ASSIST;
		/// <summary>Hints off.</summary>
		public const int NORMAL = 1;
	}

	/// <summary>
	/// States of a ship at sea (WorldVehicle.state_).
	/// </summary>
	public static class SailEvent
	{
		public const int BATTLE = WorldVehicle.SHIP_STATE_PIRATE_BATTLE;
	}

	/// <summary>
	/// Log types of the medal ledger (system.coin.MyCoin.LOGTYPE_*).
	/// </summary>
	public static class GameHistory
	{
		public const int TYPE_TAP_JOY = system.coin.MyCoin.LOGTYPE_TAPJOY;
	}
}
