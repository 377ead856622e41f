/*
 * Static wrapper over the Android plugin.WebBox Java class, bound once in the static constructor.
 * Every method runs its Java call through the app's RunOnUiThread with true; Create and Visible
 * also hand a bool back through it.
 */
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.io;

namespace native
{
	/**
	 * AndroidPlugin的WebBox类
	 */
	public static class WebBoxPlugin
	{
	    #region Fields
		
		private static readonly AndroidJavaClass WebBox;
		
		#endregion
		
		/** 构造 */
		static WebBoxPlugin()
		{
		    WebBox = new AndroidJavaClass("plugin.WebBox");
		}
		
	    #region Static Methods

		public static bool Create()
		{
		    // Create reports true whenever the Java create call returns without throwing; no
		    // result is read from Java.
		    return (bool)IApplication.GetCurrentApp().RunOnUiThread(() => {
		        WebBox.CallStatic("create");
		        return true;	
		    }, true);
		}

		public static void SetViewRect( int x, int y, int width, int height )
		{
		    IApplication.GetCurrentApp().RunOnUiThread(() => {
		        WebBox.CallStatic("setViewRect", x, y, width, height);
		    }, true);
		}
		
		public static void LoadUrl( string url )
		{
			IApplication.GetCurrentApp().RunOnUiThread(() => {
		        WebBox.CallStatic("loadUrl", url);
		    }, true);
		}
		
		public static void Dispose()
		{
		    IApplication.GetCurrentApp().RunOnUiThread(() => {
		        WebBox.CallStatic("dispose");
		    }, true);
		}

		public static bool Visible()
		{
		    return (bool)IApplication.GetCurrentApp().RunOnUiThread(() => {
		        // Unlike Create, this result comes from the Java side.
		        return WebBox.CallStatic<bool>("visible");
		    }, true);
		}

		public static void SetVisible(bool visible)
		{
			IApplication.GetCurrentApp().RunOnUiThread(() => {
		        WebBox.CallStatic("setVisible", visible);
		    }, true);
		}

		#endregion
	}
}
