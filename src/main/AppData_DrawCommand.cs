/*
 * Part of AppData that draws a selectable text command and answers language checks from the
 * current language code; refreshLocalSaveTime keeps the saved time no earlier than the server or
 * local clock. When the language is not Japanese, DrawCommand may take font size, position and
 * anchor from a TextFormat, and it puts the size back before returning.
 */
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using native;
using surface;
using system;
using system.billing.ui;
namespace main
{
	
	public partial class AppData:SaveRecorder
	{
		/// <summary>
		/// Returns the shared commandArea_ field, which each call overwrites with x-margin, y-1,
		/// width+2*margin, height+2 around the anchored text.
		/// </summary>
		public int[] DrawCommand (TextFormat lf, Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, FormBase form, int frame, int selectTextColor)
		{
			// high stays -1 unless the size actually changes, and only then is the old size
			// restored at the end.
			int high = - 1;
			Font f = g.GetFont ();
			if (!Language.Japanese () && lf != null) {
				if (lf.GetFont () != - 1 && lf.GetFont () != f.GetSize ()) {
					high = f.GetSize ();
					f.SetSize (lf.GetFont (), true);
					g.SetFont (f);
				}
				
				x = (int)lf.GetX (x);
				y = (int)lf.GetY (y);
				anchor = lf.GetAnchor (anchor);
			}
			
			int w = f.StringWidth (str);
			int h = f.GetHeight ();
			int[] pos = Graphics.GetAnchorPosition (x, y, w, h, anchor);
			int col = g.GetColor ();
			commandArea_ [0] = pos [0] - margin;
			commandArea_ [1] = pos [1] - 1;
			commandArea_ [2] = w + margin * 2;
			commandArea_ [3] = h + 2;
			if (active && IsTopForm (form)) 
			{
				g.SetColor (COLOR_COMMAND_BG);
				g.FillRect (pos [0] - margin, pos [1] - 1, w + margin * 2, h + 2);
				// A color whose three components all equal this constant is kept; any other text
				// color becomes selectTextColor on a highlighted command.
				if (col != Graphics.GetColorOfRGB (RESBODY_SEB_ATK_SPEAR_NORMAL_UP, RESBODY_SEB_ATK_SPEAR_NORMAL_UP, RESBODY_SEB_ATK_SPEAR_NORMAL_UP)) {
					col = selectTextColor;
				}
			}
			
			g.SetColor (col);
			g.DrawString (str, pos [0], pos [1]);
			
			if (cursor && IsTopForm (form)) {
				resCom_.DrawSeb (g, pos [0] + w + margin + 7, pos [1] + 6, 3, frame % resCom_.seb [3].GetMaxFrame ());
			}
			if (high != - 1) {
				f.SetSize (high, true);
				g.SetFont (f);
			}
			return commandArea_;
		}
		
		public static bool isThirdLanguage ()
		{
			string lang = Language.GetLanguageCode ();
			if (lang == null) {
				return false;
			}
			
			// True only for a non-null code other than ja-JP and en-US that does not start with
			// '*'.
			if (!lang.Equals ("ja-JP") && !lang.Equals ("en-US")
				&& !Language.GetLanguageCode ().StartsWith ("*")) {
				return true;
			} else {
				return false;
			}
		}
		
		public static bool isEN ()
		{
			
			return Language.GetLanguageCode () == "en-US";
		}
		
		public static bool isSC ()
		{
			
			return Language.GetLanguageCode () == "zh-CN";
		}
		
		public static bool isTC ()
		{
			
			return Language.GetLanguageCode () == "zh";
		}
		
		public static bool isKO ()
		{
			
			return Language.GetLanguageCode () == "ko";
		}
		
		public static bool isTH ()
		{
			string lang = Language.GetLanguageCode ();
			if (lang == null) {
				return false;
			}
			if (lang.Equals ("th")) {
				return true;
			} else {
				return false;
			}
		}
		
		
		
		public void refreshLocalSaveTime ()
		{  
			// The two comparisons take the largest of the stored, server and clock times, so
			// lngs[7] never decreases here.
			if (sysSave_.lngs [7] < Singleton<Globals>.Instance.MOssManager.CurrServerTime)
                sysSave_.lngs [7] = Singleton<Globals>.Instance.MOssManager.CurrServerTime;
			
			if (sysSave_.lngs [7] < ClockTime.GetTime ())
                sysSave_.lngs [7] = ClockTime.GetTime ();
		}
		
	}
}
