using System;
using UnityEngine;

namespace bririlin.common.cfg
{
	/// <summary>
	/// The framework's settings. The game's values live in <see cref="global::cfg.MyConfig"/>; where both
	/// declare a name, the value here reads and writes the game's one, so there is one value per name.
	/// The server URLs are built by Init from a setting that points at this machine.
	/// </summary>
	public class Config
	{
		/// <summary>Environment variable naming the game's own server.</summary>
		public const string SERVER_URL_KEY = "GAME_SERVER_URL";
		/// <summary>Server used when nothing is set: this machine.</summary>
		public const string DEFAULT_SERVER_URL = "http://127.0.0.1:8080/";

		public static bool		DEBUG				{ get { return global::cfg.MyConfig.DEBUG; } set { global::cfg.MyConfig.DEBUG = value; } }
		public static bool		PRINT				{ get { return global::cfg.MyConfig.PRINT; } set { global::cfg.MyConfig.PRINT = value; } }
		public static bool		PTW					{ get { return global::cfg.MyConfig.PTW; } set { global::cfg.MyConfig.PTW = value; } }
		public static bool		DEBUG_CMD			{ get { return global::cfg.MyConfig.DEBUG_CMD; } set { global::cfg.MyConfig.DEBUG_CMD = value; } }
		public static int		APPLI_TYPE			{ get { return global::cfg.MyConfig.APPLI_TYPE; } set { global::cfg.MyConfig.APPLI_TYPE = value; } }
		public static string	APPLI_NAME			{ get { return global::cfg.MyConfig.APPLI_NAME; } set { global::cfg.MyConfig.APPLI_NAME = value; } }
		public static int		LANGUAGE			{ get { return global::cfg.MyConfig.LANGUAGE; } set { global::cfg.MyConfig.LANGUAGE = value; } }
		public static int		AD_SIZE				{ get { return global::cfg.MyConfig.AD_SIZE; } set { global::cfg.MyConfig.AD_SIZE = value; } }
		public static bool		ADMOB_ENABLE		{ get { return global::cfg.MyConfig.ADMOB_ENABLE; } set { global::cfg.MyConfig.ADMOB_ENABLE = value; } }
		public static bool		UNITY_EDITOR		{ get { return global::cfg.MyConfig.UNITY_EDITOR; } set { global::cfg.MyConfig.UNITY_EDITOR = value; } }
		public static int		PID					{ get { return global::cfg.MyConfig.PID; } set { global::cfg.MyConfig.PID = value; } }
		public static string	BASE64_PUBLIC_KEY	{ get { return global::cfg.MyConfig.BASE64_PUBLIC_KEY; } set { global::cfg.MyConfig.BASE64_PUBLIC_KEY = value; } }

		/// <summary>Runs the frame loop at 120 fps.</summary>
		public static bool		FPS_UNLIMITED		= false;
		/// <summary>Debug keys that speed up or slow down the frame rate.</summary>
		public static bool		DEBUG_FAST			= false;
		public static bool		DEBUG_SLOW			= false;
		/// <summary>Mutes sound effects on "ap" platforms.</summary>
		public static bool		MUTE_SE				= false;
		/// <summary>Passes strings read from saves through the text table.</summary>
		public static bool		SAVEDATA_LOCALIZE	= false;

		/// <summary>The server, ending in "/".</summary>
		public static string	URL_BASE			= null;
		public static string	URL_DATA			= null;
		public static string	URL_REGIST			= null;
		public static string	URL_REGIST_SCORE	= null;
		public static string	URL_GET_SCORE		= null;
		public static string	URL_RANKING			= null;
		public static string	URL_SP				= null;

		static Config()
		{
			Init(null);
		}

		/// <summary>
		/// Builds the URL_* values. The server is the folder of <paramref name="url"/> (the
		/// application's download URL, e.g. http://127.0.0.1:8080/app.jar) when given, else the
		/// GAME_SERVER_URL environment variable, else DEFAULT_SERVER_URL.
		/// </summary>
		public static void Init(string url)
		{
			string server = url;
			if (string.IsNullOrEmpty(server)) {
				server = Environment.GetEnvironmentVariable(SERVER_URL_KEY);
			}
			if (string.IsNullOrEmpty(server)) {
				server = DEFAULT_SERVER_URL;
			}
			if (!server.EndsWith("/")) {
				int slash = server.LastIndexOf('/');
				server = slash > server.IndexOf("//") + 1 ? server.Substring(0, slash + 1) : server + "/";
			}
			URL_BASE = server;
			URL_DATA = server + "data/";
			URL_REGIST = server + "regist.php?pid=" + PID;
			URL_REGIST_SCORE = server + "regist_score.php?pid=" + PID;
			URL_GET_SCORE = server + "get_score.php?pid=" + PID;
			URL_RANKING = server + "ranking.php?pid=" + PID;
			URL_SP = server + "sp.php?pid=" + PID;
		}

		/// <summary>The name of the platform the game runs on.</summary>
		public static string GetPlatform()
		{
			return Application.platform.ToString();
		}
	}
}
