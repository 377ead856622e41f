using bririlin.unity.form;
using bririlin.unity.main;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using surface;

namespace form
{
	/// <summary>
	/// Base of every game form (GameForm, SubForm, SpForm and the system forms): the shared
	/// objects, form stack shortcuts, text helpers, soft labels, windows, boxes, touch areas and
	/// scrolling lists.
	/// </summary>
	public class MyFormBase : FormBase
	{
		//------------------------ 定数 ------------------------

		/// <summary>Vertical offset of the standard list windows (some forms move it for a while).</summary>
		public static int WINDOW_OFFSET_Y = -10;
		public const int LIST_WINDOW_W = 229;
		public const int LIST_WINDOW_H = 181;
		/// <summary>Row pitch of the select boxes.</summary>
		public const int SELECT_BOX_STEP = 24;
		/// <summary>How far the bottom bar is shifted down (the game form and side view set it).</summary>
		public static int BAR_OFF_Y = 0;

		/// <summary>DrawWindow flag: draw the inner box.</summary>
		public const int WNDFLAG_BOX = 1;

		/// <summary>Indices of the array DrawWindow returns: the window's and the inner box's edges.</summary>
		public const int WNDRET_LEFT = 0;
		public const int WNDRET_TOP = 1;
		public const int WNDRET_RIGHT = 2;
		public const int WNDRET_BOTTOM = 3;
		public const int WNDRET_BOX_LEFT = 4;
		public const int WNDRET_BOX_TOP = 5;
		public const int WNDRET_BOX_RIGHT = 6;
		public const int WNDRET_BOX_BOTTOM = 7;
		public const int WNDRET_BOX_WIDTH = 8;
		public const int WNDRET_BOX_HEIGHT = 9;
		public const int WNDRET_BOX_END = 10;

		/// <summary>Touch kinds of the descriptors Drug/Click/Enter/Slist/Camera make.</summary>
		public const int TOUCH_DRUG = 0;
		public const int TOUCH_CLICK = 1;
		public const int TOUCH_ENTER = 2;
		public const int TOUCH_SLIST = 3;
		public const int TOUCH_CAMERA = 4;

		//------------------------ 共有 ------------------------

		/// <summary>The app data (shared by every form), the canvas, the game view and the form stack.</summary>
		public static AppData apdat_;
		public Canvas canvas_;
		public GameView view_;
		public FormManager formMan_;

		/// <summary>The dialog this form has pushed and reads the answer of.</summary>
		public SubForm dialog_;
		/// <summary>This form's answer when it closes (a dialog's chosen button), -1 for none.</summary>
		public int result_ = -1;

		/// <summary>Soft label indices (AppData.softLabels_) shown while this form is on top.</summary>
		protected int softLeft_;
		protected int softRight_;

		/// <summary>Scroll position of the slip-scroll list (pixels).</summary>
		public float camY_;
		/// <summary>Frames this form has been updated (blinks and cursor animation).</summary>
		protected int frameCount_;

		/// <summary>A form of kind id (AppData.FORMID_*, 4 a SubForm, 3 the SpForm…).</summary>
		public MyFormBase(int id) : base(id)
		{
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			view_ = GameView.GetInstance();
			formMan_ = FormManager.GetInstance();
		}

		/// <summary>The game form, which names no id of its own (AppData.FORMID_GAME).</summary>
		public MyFormBase() : this(AppData.FORMID_GAME)
		{
		}

		//------------------------ フォーム ------------------------

		public virtual bool Key()
		{
			return true;
		}

		/// <summary>True when this form draws the main window (the game screen stays under it).</summary>
		public virtual bool CheckMainWindow()
		{
			return true;
		}

		public override bool Init()
		{
			result_ = -1;
			camY_ = 0;
			frameCount_ = 0;
			return true;
		}

		public override bool Update()
		{
			frameCount_++;
			return Key();
		}

		/// <summary>Pushes a message dialog with text; it is kept in dialog_.</summary>
		public bool Push(string text)
		{
			dialog_ = SubForm.MakeDialog(text);
			return Push(dialog_);
		}

		/// <summary>Pushes a dialog with text and its tab-separated buttons; it is kept in dialog_.</summary>
		public bool Push(string text, string buttons)
		{
			dialog_ = SubForm.MakeDialog(text, buttons);
			return Push(dialog_);
		}

		/// <summary>The form is still on the stack (a waiting thread polls it until the form is closed).</summary>
		public bool CheckUsable()
		{
			return IsAlive();
		}

		/// <summary>This form is on top and takes the input.</summary>
		public bool Active()
		{
			return apdat_.IsTopForm(this);
		}

		/// <summary>Shows the soft labels AppData.softLabels_[left] and [right].</summary>
		public void SetSoftLabel(int left, int right)
		{
			SetSoftLabel(AppData.softLabels_[left], AppData.softLabels_[right], null, null);
			// Set after: some labels stand twice in softLabels_.
			softLeft_ = left;
			softRight_ = right;
		}

		public void SetSoftLabel(string left, string right)
		{
			SetSoftLabel(left, right, null, null);
		}

		/// <summary>Shows the soft key labels (translated) for this form; the second pair, which the
		/// callers leave null, is not shown.</summary>
		public void SetSoftLabel(string left, string right, string left2, string right2)
		{
			softLeft_ = System.Array.IndexOf(AppData.softLabels_, left);
			softRight_ = System.Array.IndexOf(AppData.softLabels_, right);
			canvas_.SetSoftLabel(Language.TranslateSoftLabel(left), Language.TranslateSoftLabel(right));
		}

		/// <summary>The soft key whose label index is label was pushed this frame.</summary>
		public bool IsPushSoftLabel(int label)
		{
			return (label == softLeft_ && canvas_.CheckKeyPulse(Canvas.KEY_SOFT1))
				|| (label == softRight_ && canvas_.CheckKeyPulse(Canvas.KEY_SOFT2));
		}

		//------------------------ テキスト ------------------------

		/// <summary>The text translated, its &lt;0&gt;, &lt;1&gt;… replaced by the arguments.</summary>
		public static string LT(string text, params object[] args)
		{
			string s = Language.TranslateText(text, true);
			if (args == null || args.Length == 0)
			{
				return s;
			}
			string[] strs = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				strs[i] = args[i] == null ? "" : args[i].ToString();
			}
			return StringUtil.Replace(s, string.Join("\t", strs));
		}

		/// <summary>A text format ("size,x,y" offsets) for the current language.</summary>
		public static TextFormat LF(string format)
		{
			return TextFormat.Create(format);
		}

		public static bool Jp()
		{
			return Language.Japanese();
		}

		public static string Comma(long value)
		{
			return AppData.CommaSeparate(value);
		}

		public static string YEN(long value)
		{
			return LT("<0>円", AppData.CommaSeparate(value));
		}

		/// <summary>value right-aligned in digits characters, padded with pad.</summary>
		public static string Format(int value, int digits, char pad)
		{
			return value.ToString().PadLeft(digits, pad);
		}

		public static string Format(int value, int digits)
		{
			return Format(value, digits, ' ');
		}

		public static TextLayout CreateTextLayout(int width, int height, int speed, int color, int lineSpace, string text)
		{
			return new TextLayout(text, width, height, color, lineSpace, speed);
		}

		//------------------------ 画面 ------------------------

		/// <summary>
		/// y on the bottom bar, whose top is BAR_OFF_Y (drawn with the origin at the bottom 240 rows
		/// of the game view). In side view the 22 px bar is drawn scaled by GetSideViewRatio() in
		/// local coordinates, and y is moved with it.
		/// </summary>
		public int GetBarY(int y)
		{
			float r = GetSideViewRatio();
			if (r <= 0f)
			{
				return y;
			}
			int top = BAR_OFF_Y + (int)(22 * (1f - r)) + 1;
			return (int)((top + view_.GetGameHeight() - 240) / r) + y - BAR_OFF_Y;
		}

		/// <summary>In side view, how much wider than 240 the game screen is; 0 outside side view.</summary>
		public float GetSideViewRatio()
		{
			return view_.IsSideMode() ? view_.GetGameWidth() / 240f : 0f;
		}

		public static void FillFullAlpha(Graphics g)
		{
			g.SetColor(unchecked((int)0x80000000));
			g.FillRect(-1000, -1000, 3000, 3000);
		}

		//------------------------ ウィンドウ ------------------------

		public static int GetBoxHeaderY(int boxTop)
		{
			return boxTop + 6;
		}

		public static int GetBoxFooterY(int boxBottom)
		{
			return boxBottom + 4;
		}

		public int[] DrawWindow(Graphics g, int w, int h, int x, int y, string title)
		{
			return DrawWindow(g, w, h, x, y, title, 0, 0, true, true, true);
		}

		public int[] DrawWindow(Graphics g, int w, int h, int x, int y, string title, int page, int pageMax)
		{
			return DrawWindow(g, w, h, x, y, title, page, pageMax, true, true, true);
		}

		/// <summary>
		/// A w x h window centred and moved by (x, y) with its title (and "page/pageMax" when
		/// pageMax is above 1); back, frame and the active cursor like AppData.DrawWindow.
		/// </summary>
		public int[] DrawWindow(Graphics g, int w, int h, int x, int y, string title, int page, int pageMax, bool back, bool frame, bool active)
		{
			apdat_.DrawWindow(g, w, h, x, y, title, back, frame, false);
			int left = (240 - w) / 2 + x;
			int top = (240 - h) / 2 + y;
			if (1 < pageMax)
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString((page + 1) + "/" + pageMax, left + w - 6, top + 2, Graphics.RIGHT);
				if (active)
				{
					DrawLRArrow(g, left + 4, top + 8, w - 8);
				}
			}
			return MakeWindowRect(left, top, w, h, 4, 16, 4);
		}

		public int[] DrawWindow(Graphics g, int w, int h, string title, int margin, int header, int footer, int flags)
		{
			return DrawWindow(g, w, h, title, margin, header, footer, 0, flags);
		}

		/// <summary>
		/// A w x h window centred on the 240 x 240 layout and moved down by offsetY, titled; with WNDFLAG_BOX an
		/// inner box margin in from the sides, header below the top and footer above the bottom.
		/// Returns the WNDRET_ edges.
		/// </summary>
		public int[] DrawWindow(Graphics g, int w, int h, string title, int margin, int header, int footer, int offsetY, int flags)
		{
			return DrawWindow(g, w, h, title, margin, header, footer, flags, 0, Graphics.HCENTER, offsetY);
		}

		/// <summary>As above with the title at anchor; page (the tab shown) changes nothing here.</summary>
		public int[] DrawWindow(Graphics g, int w, int h, string title, int margin, int header, int footer, int flags, int page, int anchor)
		{
			return DrawWindow(g, w, h, title, margin, header, footer, flags, page, anchor, 0);
		}

		int[] DrawWindow(Graphics g, int w, int h, string title, int margin, int header, int footer, int flags, int page, int anchor, int offsetY)
		{
			int left = (240 - w) / 2;
			int top = (240 - h) / 2 + offsetY;
			apdat_.DrawWindowBack(g, left, top, w, h);
			int[] r = MakeWindowRect(left, top, w, h, margin, header, footer);
			if ((flags & WNDFLAG_BOX) != 0)
			{
				apdat_.DrawSubBox(g, r[WNDRET_BOX_LEFT], r[WNDRET_BOX_TOP], r[WNDRET_BOX_WIDTH], r[WNDRET_BOX_HEIGHT]);
			}
			if (title != null)
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				int tx = (anchor & Graphics.HCENTER) != 0 ? left + w / 2 : left + margin;
				g.DrawString(title, tx, top + (header - 12) / 2, anchor);
			}
			return r;
		}

		static int[] MakeWindowRect(int left, int top, int w, int h, int margin, int header, int footer)
		{
			int[] r = new int[WNDRET_BOX_END];
			r[WNDRET_LEFT] = left;
			r[WNDRET_TOP] = top;
			r[WNDRET_RIGHT] = left + w;
			r[WNDRET_BOTTOM] = top + h;
			r[WNDRET_BOX_LEFT] = left + margin;
			r[WNDRET_BOX_TOP] = top + header;
			r[WNDRET_BOX_RIGHT] = left + w - margin;
			r[WNDRET_BOX_BOTTOM] = top + h - footer;
			r[WNDRET_BOX_WIDTH] = r[WNDRET_BOX_RIGHT] - r[WNDRET_BOX_LEFT];
			r[WNDRET_BOX_HEIGHT] = r[WNDRET_BOX_BOTTOM] - r[WNDRET_BOX_TOP];
			return r;
		}

		/// <summary>A window with a title bar barH high; the title is grey while the window is not active.</summary>
		public void DrawWindowBase(Graphics g, int w, int h, int x, int y, string title, int barH, bool active)
		{
			apdat_.DrawWindow(g, w, h, x, y, null, true, true, false);
			int left = (240 - w) / 2 + x;
			int top = (240 - h) / 2 + y;
			g.SetColor(AppData.COLOR_COMMAND_BOLD);
			g.FillRect(left + 2, top + 2, w - 4, barH);
			g.SetColor(active ? AppData.COLOR_FONT_WHITE : AppData.COLOR_FONT_GRAY);
			g.DrawString(title, left + w / 2, top + 2 + (barH - 12) / 2, Graphics.HCENTER);
		}

		/// <summary>The ruled frame of a sub area inside a window.</summary>
		public void DrawWindowSubFrame(Graphics g, int x, int y, int w, int h)
		{
			g.SetColor(AppData.COLOR_RULED_LINE);
			g.DrawRect(x, y, w - 1, h - 1);
		}

		public static void DrawMiniBox(Graphics g, int x, int y, int w)
		{
			apdat_.DrawSubBox(g, x, y, w, 20);
		}

		/// <summary>A one-line box with text (centred, with &lt;co=r,g,b&gt; markup) in color.</summary>
		public static void DrawMiniBox(Graphics g, int x, int y, int w, string text, int color)
		{
			DrawMiniBox(g, x, y, w);
			g.SetColor(color);
			g.DrawString2(text, x + w / 2, y + 4, Graphics.HCENTER);
		}

		public static void DrawSelectBox(Graphics g, int w, int h)
		{
			DrawSelectBox(g, w, h, 0);
		}

		/// <summary>The box of a selection dialog, w x h in the centre of the 240 x 240 layout, moved down by offsetY.</summary>
		public static void DrawSelectBox(Graphics g, int w, int h, int offsetY)
		{
			apdat_.DrawBox(g, (240 - w) / 2, (240 - h) / 2 + offsetY, w, h);
		}

		/// <summary>A command string; focus highlights it, anchor is a Graphics anchor.</summary>
		public static void DrawCommandString(Graphics g, bool focus, string str, int x, int y, int anchor)
		{
			DrawCommandString(g, focus, str, x, y, anchor, AppData.COLOR_FONT_BLACK);
		}

		public static void DrawCommandString(Graphics g, bool focus, string str, int x, int y, int anchor, int color)
		{
			g.SetColor(focus ? AppData.COLOR_SELECT_TEXT : color);
			g.DrawString(str, x, y, anchor);
		}

		public int[] DrawCommand(Graphics g, string str, int x, int y, bool active, bool cursor, int[] touch)
		{
			return DrawCommand(g, str, x, y, Graphics.LEFT, active, cursor, touch);
		}

		/// <summary>A menu command (AppData.DrawCommand) with the cursor, and its touch area.</summary>
		public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, bool cursor, int[] touch)
		{
			int[] area = apdat_.DrawCommand(null, g, str, x, y, anchor, active, 4, cursor, this, frameCount_, AppData.COLOR_SELECT_TEXT);
			AddTouch(g, area[0], area[1], area[2], area[3], touch);
			return area;
		}

		/// <summary>Left and right page arrows (resCom_ mini arrow) around a span of w from x.</summary>
		public void DrawLRArrow(Graphics g, int x, int y, int w)
		{
			DrawLRArrow(g, x, y, w, true);
		}

		public void DrawLRArrow(Graphics g, int x, int y, int w, bool blink)
		{
			if (blink && frameCount_ / 8 % 2 == 1)
			{
				return;
			}
			apdat_.resCom_.DrawSeb(g, x, y, AppData.RESCOM_SEB_MINI_ARW, 0);
			apdat_.resCom_.DrawSeb(g, x + w, y, AppData.RESCOM_SEB_MINI_ARW, 1 % apdat_.resCom_.seb[AppData.RESCOM_SEB_MINI_ARW].GetMaxFrame());
		}

		/// <summary>Up/down scroll arrows at x over h pixels; up/down say which are shown.</summary>
		public void DrawScroll(Graphics g, int x, int y, int h, int up, int down)
		{
			if (0 < up)
			{
				apdat_.resCom_.DrawSeb(g, x, y, AppData.RESCOM_SEB_SCROLL_ARROW, 0);
			}
			if (0 < down)
			{
				apdat_.resCom_.DrawSeb(g, x, y + h, AppData.RESCOM_SEB_SCROLL_ARROW, 1 % apdat_.resCom_.seb[AppData.RESCOM_SEB_SCROLL_ARROW].GetMaxFrame());
			}
		}

		public void DrawEquipBox(Graphics g, int x, int y)
		{
			apdat_.DrawSubBox(g, x, y, 139, 22);
		}

		public void DrawSkillBox(Graphics g, int x, int y)
		{
			apdat_.DrawSubBox(g, x, y, 18, 18);
		}

		//------------------------ タッチ ------------------------

		/// <summary>Touch that can also be dragged (a list row): {kind, value, arg}.</summary>
		public static int[] Drug(int value)
		{
			return Drug(value, 0);
		}

		public static int[] Drug(int value, int arg)
		{
			return new int[] { TOUCH_DRUG, value, arg };
		}

		/// <summary>A tap that presses enter (key number 20).</summary>
		public static int[] Click()
		{
			return Click(20);
		}

		public static int[] Click(int value)
		{
			return new int[] { TOUCH_CLICK, value, 0 };
		}

		public static int[] Enter(int value)
		{
			return new int[] { TOUCH_ENTER, value, 0 };
		}

		/// <summary>A row of a slip-scroll list.</summary>
		public static int[] Slist(int value)
		{
			return Slist(value, 0);
		}

		public static int[] Slist(int value, int arg)
		{
			return new int[] { TOUCH_SLIST, value, arg };
		}

		/// <summary>A touch that also moves the camera (drag).</summary>
		public static int[] Camera(int value)
		{
			return Camera(value, 0);
		}

		public static int[] Camera(int value, int arg)
		{
			return new int[] { TOUCH_CAMERA, value, arg };
		}

		/// <summary>
		/// Adds the touch area of a descriptor (Drug, Click…): a tap gives its value to the form
		/// (SetTouchValue) and presses enter, or presses the key of a value below 32.
		/// </summary>
		public void AddTouch(Graphics g, int x, int y, int w, int h, int[] touch)
		{
			GameView.AddTouch(g, 3, x, y, w, h, touch[1], TouchOption.Create());
		}

		/// <summary>A command row: the highlight when focused (front: drawn as the active one) and its touch.</summary>
		public void FillCommandArea(Graphics g, bool focus, int x, int y, int w, int h, bool front, int[] touch)
		{
			if (focus)
			{
				g.SetColor(front ? AppData.COLOR_SELECT_BG : AppData.COLOR_OLD_SELECT_BG);
				g.FillRect(x, y, w, h);
			}
			AddTouch(g, x, y, w, h, touch);
		}

		public void FillCommandArea(Graphics g, bool focus, int x, int y, int w, int h, int[] touch)
		{
			FillCommandArea(g, focus, x, y, w, h, true, touch);
		}

		/// <summary>
		/// A shortcut icon (AppData.SHORTCUT_ICON[icon]) centred at (x, y) with a size x size touch
		/// area that sends value (a key number below 32, or a touch value).
		/// </summary>
		public void AddTouchShortcut(Graphics g, int size, int icon, int x, int y, int value)
		{
			int[] cell = AppData.SHORTCUT_ICON[icon];
			apdat_.resCom_.DrawSeb(g, x, y, AppData.RESCOM_SEB_SHORTCUT_ICON, cell[0], cell[1]);
			GameView.AddTouch(g, 3, x - size / 2, y - size / 2, size, size, value, TouchOption.Create());
		}

		public void AddTouchShortcut(Graphics g, int icon, int x, int y, int value)
		{
			AddTouchShortcut(g, 32, icon, x, y, value);
		}

		public void AddTouchSlipClick(Graphics g, int x, int y, int w, int h, int value)
		{
			AddTouchSlipClick(g, x, y, w, h, value, true);
		}

		/// <summary>A row of a slip-scroll list: tapping it gives value to the form (unless disabled).</summary>
		public void AddTouchSlipClick(Graphics g, int x, int y, int w, int h, int value, bool enable)
		{
			if (enable)
			{
				GameView.AddTouch(g, 3, x, y, w, h, value, TouchOption.Create());
			}
		}

		public void AddTouchSlipScroll(Graphics g, int x, int y, int w, int h, int step, int num, int visible)
		{
			AddTouchSlipScroll(g, x, y, w, h, step, num, visible, 1);
		}

		/// <summary>The drag area of a slip-scroll list of num items in cols columns, step pixels a row, visible rows shown.</summary>
		public void AddTouchSlipScroll(Graphics g, int x, int y, int w, int h, int step, int num, int visible, int cols)
		{
			GameView.AddTouch(g, 0x11, x, y, w, h, 0, TouchOption.Drag(0, step));
		}

		public void DrawSlipScroll(Graphics g, int x, int y, int h, int num, int visible)
		{
			DrawSlipScroll(g, x, y, h, num, visible, 0, 0, 1);
		}

		public void DrawSlipScroll(Graphics g, int x, int y, int h, int num, int visible, int select)
		{
			DrawSlipScroll(g, x, y, h, num, visible, select, 0, 1);
		}

		/// <summary>The scroll bar of a slip-scroll list (num items in cols columns, visible rows) at x, from y over h pixels.</summary>
		public void DrawSlipScroll(Graphics g, int x, int y, int h, int num, int visible, int select, int scroll, int cols)
		{
			int rows = (num + cols - 1) / cols;
			int step = h / (rows < visible ? visible : rows);
			apdat_.DrawVerticalScroll(g, x, y, 3, h, (int)camY_ / (step <= 0 ? 1 : step), rows - 1, visible);
		}

		public void SlipScrollControl(int num, int visible, int step)
		{
			SlipScrollControl(num, visible, step, 1);
		}

		/// <summary>Up/down and drags move the slip-scroll list (num items in cols columns, visible of them shown, step pixels a row).</summary>
		public void SlipScrollControl(int num, int visible, int step, int cols)
		{
			if (canvas_.CheckKeyRepeat(BririlinKey.UP))
			{
				camY_ -= step;
			}
			if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
			{
				camY_ += step;
			}
			SlipScrollUpdate((num + cols - 1) / cols, (visible + cols - 1) / cols, step);
			SlipScrolled(step, cols);
		}

		/// <summary>
		/// Up/down move focus over num items in cols columns (left/right too with several columns)
		/// and the list scrolls to keep it in view; returns the new focus.
		/// </summary>
		public int SlipScrollControl(int num, int visible, int step, int cols, int focus)
		{
			if (0 < num)
			{
				if (canvas_.CheckKeyRepeat(BririlinKey.UP))
				{
					focus = (focus - cols + num) % num;
				}
				if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
				{
					focus = (focus + cols) % num;
				}
				if (1 < cols && canvas_.CheckKeyRepeat(BririlinKey.LEFT))
				{
					focus = (focus - 1 + num) % num;
				}
				if (1 < cols && canvas_.CheckKeyRepeat(BririlinKey.RIGHT))
				{
					focus = (focus + 1) % num;
				}
			}
			SlipScrollUpdate(focus, num, visible, step, cols);
			return focus;
		}

		/// <summary>Keeps the list (num rows of step pixels, visible shown) inside its rows.</summary>
		public void SlipScrollUpdate(int num, int visible, int step)
		{
			float max = (num - visible) * step;
			if (camY_ > max)
			{
				camY_ = max;
			}
			if (camY_ < 0)
			{
				camY_ = 0;
			}
			SlipScrolled(step, 1);
		}

		/// <summary>Called once a slip-scroll list (step pixels a row, cols items a row) has scrolled: a form that
		/// draws its list from a first item keeps it here.</summary>
		protected virtual void SlipScrolled(int step, int cols)
		{
		}

		/// <summary>Scrolls so that item focus (of num in cols columns) is in view, then as SlipScrollUpdate.</summary>
		public void SlipScrollUpdate(int focus, int num, int visible, int step, int cols)
		{
			int row = focus / cols;
			if (row * step < camY_)
			{
				camY_ = row * step;
			}
			else if ((row - visible + 1) * step > camY_)
			{
				camY_ = (row - visible + 1) * step;
			}
			SlipScrollUpdate((num + cols - 1) / cols, visible, step);
			SlipScrolled(step, cols);
		}
	}
}
