using UnityEngine;
using bririlin.unity.ui;

namespace main
{
	/**
	 * @brief webView插件接口
	 */
	public class WebBox
	{
		/**
		 *  @brief 创建WebBox
		 */
		public WebBox()
        {
			#if UNITY_ANDROID
			native.WebBoxPlugin.Create();
			#endif
		}

        public static WebBox Create()
        {
			#if UNITY_ANDROID
			bool ret = native.WebBoxPlugin.Create();
            if (!ret)
            {
                return null;
            }
			#endif
			
			return new WebBox();
		}

		/**
		 *  @brief 设置View在屏幕中的位置
		 *  @param (int)x 
		 *  @param (int)y
		 *  @param (int)width  
		 *  @param (int)height
		 */
		public void SetViewRect( int x, int y, int width, int height )
		{
            SetViewRect((Graphics)null, x, y, width, height);
        }
		
		/**
		 *  @brief 设置View在屏幕中的位置
		 *  @param x
		 *  @param y
		 *  @param width
		 *  @param height
		 */		
		public void SetViewRect( Graphics g, int x, int y, int width, int height )
		{
			if (g != null)
			{
				x += g.GetOriginX();
				y += g.GetOriginY();
			}


			surface.GameView view = surface.GameView.GetInstance();
			x = view.GetX() + (int)(x * view.GetScaleRatio() / 100.0f + 0.01f);
			y = view.GetY() + (int)(y * view.GetScaleRatio() / 100.0f + 0.01f);
			width = (int)(width * view.GetScaleRatio() / 100.0f + 0.01f);
			height = (int)(height * view.GetScaleRatio() / 100.0f + 0.01f);

            #if UNITY_ANDROID
			native.WebBoxPlugin.SetViewRect(x, y, width, height);
			#endif
		}

        /**
		 * @brief 加载URL
		 * @param url
		 */
		public void LoadUrl( string url )
        {
            #if UNITY_ANDROID
			native.WebBoxPlugin.LoadUrl(url);
			#endif
		}

        /**
		 * @brief 释放WebBox
		 */
		public void Dispose()
        {
            #if UNITY_ANDROID
			native.WebBoxPlugin.Dispose();
			#endif
		}

        /**
		 * @brief WebBox是否正在显示
		 * @return true && false
		 */
		public bool Visible()
        {
            #if UNITY_ANDROID
			return native.WebBoxPlugin.Visible();
			#endif
			return false;
		}

        /**
		 * @brief 设置是否显示
		 * @param visible
		 * @return none
		 */
		public void SetVisible(bool visible)
        {
            #if UNITY_ANDROID
			native.WebBoxPlugin.SetVisible(visible);
			#endif
		}
	}
}
