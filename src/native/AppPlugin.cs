/*
 * Static bridge to the Android plugin.Config and plugin.Utility Java classes, both bound once in
 * the static constructor. Init calls Config directly on the calling thread, while Finish,
 * ShowPurchaseLog and LaunchMailer pass their Java calls to the app's RunOnUiThread with true.
 */
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace native
{
	/**
	 * AndroidPlugin类
	 */
	public static class AppPlugin
	{
	    #region Fields
		
		private static readonly AndroidJavaClass Config;
		
		private static readonly AndroidJavaClass Utility;
		
		#endregion
		
		/** 构造 */
		static AppPlugin()
		{
		    Config = new AndroidJavaClass("plugin.Config");
            Utility = new AndroidJavaClass("plugin.Utility");
		}
		
	    #region Static Methods
	    
		/**
		 * 启动上下文信息
		 */
		public static void Init(int language, bool log, string licenseKey)
		{
		    Config.CallStatic("init", language, log, licenseKey);
        }
		
		/**
		 * 关闭上下文信息
		 */
		public static void Finish()
		{
		    IApplication.GetCurrentApp().RunOnUiThread(delegate {

		        Config.CallStatic("finish");
		    }, true);
		}
		
		/** 显示品目确认画面 */
		public static int ShowPurchaseLog( string title, int num, string text, bool log )
		{
		    // The result of RunOnUiThread is cast back to the int that the Java showPurchaseLog
		    // returns.
		    return (int)IApplication.GetCurrentApp().RunOnUiThread(() => Utility.CallStatic<int>("showPurchaseLog", title, num, text, log), true);
		}
		
		/**
		 * 启动邮件应用程序
		 * @param subject 标题
		 * @param text 正文
		 */
		public static void LaunchMailer( string subject, string text )
		{
		    IApplication.GetCurrentApp().RunOnUiThread(delegate {
		        Utility.CallStatic("launchMailer", subject, text);
		    }, true);
		}

		#endregion
	}
}
