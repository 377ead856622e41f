//--------------------------------------------------------------
//		Config.
//		設定性関連の定数定義クラス
//--------------------------------------------------------------
//
//変更禁止//

//--------------------------------------------------------------

using UnityEngine;
using bririlin.common.cfg;

namespace cfg
{
/// <summary>
/// Holds settings as mutable static fields rather than constants, so any code can change them at
/// run time. A field initialized from another field copies that value once, in declaration order,
/// when the class is first initialized.
/// </summary>
public class MyConfig : Config
{
	
	//--------------------------------------------------------------
	//	デバッグ
	//--------------------------------------------------------------

	public static int		APPLI_TYPE						= 2;				// Android

	/// <summary>
	/// DEBUG must stay declared above every field that reads it. Static initializers run in textual
	/// order, so a field placed above it would read the default false, whatever value is written
	/// here.
	/// </summary>
	public static bool		DEBUG							= false;
	public static bool		PTW								= false;			// Pre TWO

	/// <summary>
	/// These copy DEBUG at initialization, so setting DEBUG later changes neither COUNT_ENABLE nor
	/// PRINT.
	/// </summary>
	public static bool		COUNT_ENABLE					= DEBUG;
	public static bool		PRINT							= DEBUG;

	/// <summary>
	/// This is true only when DEBUG is true and PTW is false; with the values above it starts
	/// false.
	/// </summary>
	public static bool		USE_UNUSE_CHECK					= DEBUG && !PTW;
	
	public static int		LANGUAGE						= -1;
	public static bool		LOWDEPTH_TEST					= false;

	public static bool		FULLSCREEN 						= false;
	
	public static int		AD_SIZE							= 0;
	public static bool		LOCALIZE_FONT_SCALE				= false;
	
	public static bool		ICLOUD							= false;

	//--------------------------------------------------------------
	// 課金設定
	//--------------------------------------------------------------
	public static string BASE64_PUBLIC_KEY				= "YOUR_BASE64_PUBLIC_KEY" ;

	//--------------------------------------------------------------
	// 申請3.10対応	広告追加
	//--------------------------------------------------------------
	public static string	AD_UNIT_ID 					= "ca-app-pub-0000000000000000/0000000000";
	
	//--------------------------------------------------------------
	// 申請5.3.10対応	サーバーのURLをログに出すか
	//--------------------------------------------------------------
	public static bool		TRACE_URL					= true;		// ここの変数を操作して使う

	//--------------------------------------------------------------
	// 申請v6.4.12対応	古いデバッグレベルの値に戻す
	//--------------------------------------------------------------
	public static bool		DEBUG_UID					= true ;
	/// <summary>
	/// This is a plain string; the DEBUG_UID flag above is separate and is not read here.
	/// </summary>
	public static string	UID = "DEBUG_UID_PLACEHOLDER";

	//--------------------------------------------------------------
	// 申請v6.6.4対応	
	//--------------------------------------------------------------
	public static bool		REGIST_ENABLE				= false ;

	//	--------------------------------------------------------------
	//	DL仕様
	//	--------------------------------------------------------------
	public static bool		TRIAL_VERSION				= false ;
	public static bool		ADMOB_ENABLE				= false ; 		// V4.8 広告を表示するかしないか

	//	SC仕様
	public static bool		DEBUG_CMD    				= DEBUG ;
	/// <summary>
	/// Like USE_UNUSE_CHECK, these two start true only for DEBUG true and PTW false.
	/// </summary>
	public static bool		SHOW_DEBUG					= DEBUG && !PTW;
	public static bool		SHOW_FPS					= DEBUG && !PTW ;
	/// <summary>
	/// The trailing "&amp;&amp; false" makes this start false whatever DEBUG holds.
	/// </summary>
	public static bool		SHOW_MEM					= DEBUG && false ;

	//	共通＋SC仕様
	public static bool		UNITY_EDITOR				= false ;		

	public static int		PID							= 100;

	//	--------------------------------------------------------------
	//	文言原紙整理
	//	--------------------------------------------------------------
	public static string	APPLI_NAME					= "pirate_android_ja" ;
	public static string	OUTPUT_CSV_NAME				= "High Sea Saga";
	public static string	APPLICATION_NAME			= "大海賊クエスト島" ;

	//	--------------------------------------------------------------
	//	HACK 開発用
	//	--------------------------------------------------------------
	public static bool		showCurFrame_				= true;
		
	public static bool		mapHeight_					= false;				// 地図見晴らし
	public static bool		trueCapture_				= false;				// true means enable capture the image or movie.
	public static bool		noBattle_					= false;				// true means disable battle.
	public static bool		noTalk_						= false;				// true means no talk.

	//	--------------------------------------------------------------
	//	キャンペーン化	
	//	--------------------------------------------------------------
	public static int		PLAY_BONUS_MAX				= 100;					// まだプレイしていないと扱いとなる最大日付順数
	/// <summary>
	/// Both branches give 5, so DEBUG does not change the starting value.
	/// </summary>
	public static int		PLAY_BONUS_WAIT				= DEBUG ? 5 : 5;		// 次の遊べるまでの時間：リリース用

	public static int		ENEMY_LV_LIMIT_BREAK		= 60;
	
	// 申請用機能
	public static int		SCREEN_WIDTH				= 0 ;
	/// <summary>
	/// Both screen sizes start at 0 and are plain fields, so they hold 0 until some code assigns
	/// them.
	/// </summary>
	public static int		SCREEN_HEIGHT				= 0 ;
	
	// 課金設定
	public static int		DEBUG_SUBSCRIPTION_MODE		= DEBUG ? 0 : 0 ;
	
	/// <summary>
	/// Holds three labels. Each one is an empty string when DEBUG is false at initialization, so
	/// with the current settings all three are empty.
	/// </summary>
	public static string[]	DEBUG_SUBSCRIPTION_LIST		= {
		DEBUG ? "課金状態から取得" : string.Empty,
		DEBUG ? "強制的にON" : string.Empty,
		DEBUG ? "強制的にOFF" : string.Empty,
	};
	
	/// <summary>
	/// Both branches give 0, as with DEBUG_SUBSCRIPTION_MODE.
	/// </summary>
	public static int		DEBUG_AD_OFF_MODE			= DEBUG ? 0 : 0 ;
	
	// 申請用機能
	public static string	URL_SITECLICK				= "http://game.example:81/gm/android/aloneCommon/BtSiteClick.php?" ;
	public static string	URL_GETSELFSITE				= "http://game.example:81/gm/android/aloneCommon/GetBtSite.php?" ;

	//--------------------------------------------------------------
	// 中枢系関数群
	//--------------------------------------------------------------
	//	端末情報
	public static bool IsAppliAndroid() 					{ return ( APPLI_TYPE == 2 ) ;							}

}
}
