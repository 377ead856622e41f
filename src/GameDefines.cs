/// <summary>
/// The game's settings for this build: local play without the publisher's sign-in, split update
/// data, store-review mode or ads. The billing shop stays closed and its table empty, so no
/// setting lets a purchase through.
/// </summary>
public static class GameDefines
{
	/// <summary>Game id the server queries carry (set again every frame by Main).</summary>
	public static int GAME_ID = 100;

	/// <summary>Version shown and sent to the server (AppData.APPLI_VERSION).</summary>
	public static readonly int GameShowVersion = 100;

	/// <summary>Official site, opened from the "no menu" dialog; this machine.</summary>
	public static readonly string URL_SITE = "http://127.0.0.1/";

	/// <summary>Time zone field of the server's time answer.</summary>
	public static string SERVER_TIME_ZONE = string.Empty;

	/// <summary>
	/// Saves, loads and pays through the publisher's SDK (sign-in, cloud save, pay orders, which
	/// answer unpaid here). Off: saves stay local and LaunchPurchaseFlow builds the purchase
	/// itself, which the empty billing table and the closed shop keep from being reached.
	/// </summary>
	public static bool useMScript = false;

	/// <summary>Set once the publisher's sign-in has finished; nothing signs in.</summary>
	public static bool loginFinish = false;

	/// <summary>Keeps the save's binaries as patches for the publisher's upload.</summary>
	public static readonly bool UseSplitUpdateData = false;

	/// <summary>
	/// The store-review build (its own menus and the medal-pack billing table, which with
	/// useMScript off could be bought without paying).
	/// </summary>
	public static readonly bool ISForShenHe = false;

	/// <summary>Opens the medal shop; closed, it says recharging is not open.</summary>
	public static readonly bool ISOpenBilling = false;

	/// <summary>Shows the channel log-out menu entry.</summary>
	public static readonly bool IS_SHOW_CHANNEL_LOGOUT = false;

	/// <summary>Quits through the SDK's quit flow instead of the game's own dialog.</summary>
	public static readonly bool B_NeedCallSDKQuit = false;

	/// <summary>Ad banner shown (cleared by the ad-off purchase).</summary>
	public static bool ADMOB_ENABLE = false;

	/// <summary>Google ad banner shown (copied into the configs every frame).</summary>
	public static bool ADMOBGOOLE_ENABLE = false;

	/// <summary>Asks Main to tell the platform the ads are closed, once.</summary>
	public static bool ADMOB_NEED_CLOSE_LIMIT = false;

	/// <summary>Asks Main to reload the server URLs, once.</summary>
	public static bool PHP_Server_Url_Change = false;

	/// <summary>The publisher's answers that end the game (another login, full server, ban).</summary>
	public static bool isMultiPlayerLogin = false;
	public static bool isServerFull = false;
	public static readonly bool isBeBanedLogin = false;

	/// <summary>A store page to open when an update is required (empty: none).</summary>
	public static string DownloadSkipToUrl = string.Empty;

	/// <summary>Height of the ad banner strip; there are no ads, so none.</summary>
	public static int GetAdHeight ()
	{
		return 0;
	}
}
