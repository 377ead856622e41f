namespace form
{
	/// <summary>Seb numbers of the resources the game screen's bars draw, by the names GameForm uses.</summary>
	public static class GameResource
	{
		/// <summary>resGame_: the info bar along the bottom.</summary>
		public const int SeB_INFO_BAR = main.AppData.RESGAME_SEB_BTMBAR;
		/// <summary>resCom_ (Lib.DrawMater): the work gauge.</summary>
		public const int SeB_MATER_DATS = main.AppData.RESCOM_SEB_DEVELOP_GAUGE;
		/// <summary>resCom_ (AppData.DrawNumImage): the digits of a party number.</summary>
		public const int DAT_VIEW_NUM = main.AppData.RESCOM_SEB_NUM_BLUE;
	}
}
