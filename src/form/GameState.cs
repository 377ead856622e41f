namespace form
{
	/// <summary>
	/// The states of GameForm (GameForm.state_): 0 normal, 1 build, 2 destruct, 3 map (storey)
	/// select, 4 transient, 5 build road, 6 replace, 7 analysis log, 8 area destruct.
	/// </summary>
	public static class GameState
	{
		public const int BUILDING_MODE = 1;
		public const int DESTRUCT_MODE = 2;
		public const int MAP_SELECT = 3;
		public const int BUILD_ROAD_MODE = 5;
		public const int REPLACE_MODE = 6;
		public const int AREA_DESTRUCT_MODE = 8;
	}
}
