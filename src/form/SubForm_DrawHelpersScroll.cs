using java.lang;
using bririlin.unity.main;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
	/// <summary>
	/// Drawing and scrolling helpers the screens share: command boxes, moving windows, fades,
	/// crew boxes, arrows and scroll bars; the sugoroku throw count and cost.
	/// </summary>
	public partial class SubForm
	{
		//------------------------ テキスト ------------------------

		/// <summary>The English text set is in use.</summary>
		public static bool En()
		{
			return Language.English();
		}

		/// <summary>A text format of the small font ("size,x,y" offsets).</summary>
		public static TextFormat LFs(string format)
		{
			return LF(format);
		}

		/// <summary>A command string in the text format tf; focus highlights it.</summary>
		public static void DrawCommandStringE(TextFormat tf, Graphics g, bool focus, string str, int x, int y, int anchor, int color)
		{
			g.SetColor(focus ? AppData.COLOR_SELECT_TEXT : color);
			g.DrawString(tf, str, x, y, anchor);
		}

		/// <summary>A touch that answers when the finger is lifted: {kind, value, arg}.</summary>
		public static int[] Touch_up(int value, int arg)
		{
			return Click(value);
		}

		//------------------------ ボックス ------------------------

		public int[] DrawSubCommandBox(Graphics g, string title, string[] labels, int focus, int touch)
		{
			return DrawSubCommandBox(g, title, labels, focus, touch, (sbyte[])null, (int[])null, 0);
		}

		public int[] DrawSubCommandBox(Graphics g, string title, string[] labels, int focus, int touch, sbyte[] marks)
		{
			return DrawSubCommandBox(g, title, labels, focus, touch, marks, (int[])null, 0);
		}

		public int[] DrawSubCommandBox(Graphics g, string title, string[] labels, int focus, int touch, int[] marks)
		{
			sbyte[] m = new sbyte[marks.Length];
			for (int i = 0; i < m.Length; i++)
			{
				m[i] = (sbyte)marks[i];
			}
			return DrawSubCommandBox(g, title, labels, focus, touch, m, (int[])null, 0);
		}

		/// <summary>
		/// A box of command rows centred on the screen (moved by WINDOW_OFFSET_Y) under its title;
		/// row i is touched as touch | i, marks[i] 1 puts a mark before it, colors[i] colours it.
		/// Returns the box's x, y, width and height on the screen (origin added).
		/// </summary>
		public int[] DrawSubCommandBox(Graphics g, string title, string[] labels, int focus, int touch, sbyte[] marks, int[] colors, int style)
		{
			Font font = g.GetFont(null);
			int w = 120;
			for (int i = 0; i < labels.Length; i++)
			{
				w = System.Math.Max(w, font.StringWidth(labels[i]) + 40);
			}
			bool hasTitle = title != null && 0 < StringEx.Length(title);
			if (hasTitle)
			{
				w = System.Math.Max(w, font.StringWidth(title) + 24);
			}
			int head = hasTitle ? 20 : 4;
			int h = head + labels.Length * 22 + 4;
			int x = (240 - w) / 2;
			int y = (240 - h) / 2 + WINDOW_OFFSET_Y;
			apdat_.DrawWindowBack(g, x, y, w, h);
			if (hasTitle)
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(title, x + w / 2, y + 4, Graphics.HCENTER);
			}
			for (int i = 0; i < labels.Length; i++)
			{
				int ry = y + head + i * 22;
				FillCommandArea(g, focus == i, x + 6, ry, w - 12, 20, Drug(touch | i));
				int color = colors != null && i < colors.Length ? colors[i] : AppData.COLOR_FONT_BLACK;
				DrawCommandString(g, focus == i, labels[i], x + w / 2, ry + 4, Graphics.HCENTER, color);
				if (marks != null && i < marks.Length && marks[i] == 1)
				{
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString("●", x + 10, ry + 4, Graphics.LEFT);
				}
			}
			return new int[] { x + g.GetOriginX(), y + g.GetOriginY(), w, h };
		}

		public int[] DrawMoveWindow(Graphics g, string title, int x, int w, int h, bool back)
		{
			return DrawMoveWindow(g, title, x, w, h, back, 0);
		}

		/// <summary>
		/// The w x h window (titled) centred and moved by x and WINDOW_OFFSET_Y; mode 1 draws the
		/// inner box. Returns its top-left on the screen (origin added).
		/// </summary>
		public int[] DrawMoveWindow(Graphics g, string title, int x, int w, int h, bool back, int mode)
		{
			apdat_.DrawWindow(g, w, h, x, WINDOW_OFFSET_Y, title, true, true, mode == 1);
			int left = (240 - w) / 2 + x;
			int top = (240 - h) / 2 + WINDOW_OFFSET_Y;
			return new int[] { left + g.GetOriginX(), top + g.GetOriginY() };
		}

		public int[] DrawMoveWindow(Graphics g, string title, int x, int w, int h, int frame, int frames, bool back)
		{
			return DrawMoveWindow(g, title, x, w, h, frame, frames, back, 0);
		}

		/// <summary>The window opening: its height grows from 0 to h over frames frames; as the still one after.</summary>
		public int[] DrawMoveWindow(Graphics g, string title, int x, int w, int h, int frame, int frames, bool back, int mode)
		{
			if (frames <= frame)
			{
				return DrawMoveWindow(g, title, x, w, h, back, mode);
			}
			int hh = h * System.Math.Max(frame, 0) / System.Math.Max(frames, 1);
			if (0 < hh)
			{
				apdat_.DrawWindow(g, w, hh, x, WINDOW_OFFSET_Y, null, true, true, false);
			}
			return new int[] { (240 - w) / 2 + x + g.GetOriginX(), (240 - h) / 2 + WINDOW_OFFSET_Y + g.GetOriginY() };
		}

		/// <summary>The dark box behind explanation texts.</summary>
		public static void DrawExBox(Graphics g, int x, int y, int w, int h)
		{
			ext.util.Lib.FillAlpha(g, Graphics.GetColorOfRGB(0, 0, 0), x, y, w, h, 160);
			g.SetColor(AppData.COLOR_RULED_LINE);
			g.DrawRect(x, y, w - 1, h - 1);
		}

		public void DrawCharBox(Graphics g, game.Human human, int kind, int x, int y, int frame)
		{
			DrawCharBox(g, human, kind, x, y, frame, false, false);
		}

		/// <summary>
		/// The 42 x 39 box of a crew member (kind picks charBoxColor: 0 plain, 1 member, 2 leader),
		/// the member standing in it at frame; dark shades the box.
		/// </summary>
		public void DrawCharBox(Graphics g, game.Human human, int kind, int x, int y, int frame, bool dark, bool front)
		{
			int[] color = charBoxColor[kind % charBoxColor.Length][0];
			g.SetColor(color[0]);
			g.DrawRect(x, y, 41, 38);
			g.SetColor(color[1]);
			g.FillRect(x + 1, y + 1, 40, 37);
			g.SetColor(color[2]);
			g.FillRect(x + 1, y + 1, 40, 8);
			if (human != null && human.crew_ != null)
			{
				int seb = human.crew_ is game.Monster ? 2 : 61;
				int max = apdat_.resBody_.seb[seb].GetMaxFrame();
				g.SetClip(x + 1, y + 1, 40, 37);
				human.crew_.Draw(g, x + 21, y + 36, 0, seb, 0 < max ? frame % max : 0);
				g.ClearClip();
			}
			if (dark)
			{
				ext.util.Lib.FillAlpha(g, Graphics.GetColorOfRGB(0, 0, 0), x, y, 42, 39);
			}
		}

		/// <summary>A monster's box of the picture book: its figure when found, "?" when not.</summary>
		public void DrawPictureBookBox(Graphics g, data.EnemyModel model, int x, int y, int w, int h, bool focus, int frame)
		{
			apdat_.DrawSubBox(g, x, y, w, h);
			if (focus)
			{
				g.SetColor(AppData.COLOR_SELECT_BG);
				g.DrawRect(x, y, w - 1, h - 1);
			}
			if (model.IsFind())
			{
				g.SetClip(x + 1, y + 1, w - 2, h - 2);
				model.Draw(g, x + w / 2, y + h - 4, 0, 2, 0 <= frame ? frame : 0);
				g.ClearClip();
			}
			else
			{
				g.SetColor(AppData.COLOR_FONT_GRAY);
				g.DrawString("?", x + w / 2, y + h / 2 - 6, Graphics.HCENTER);
			}
		}

		/// <summary>An egg model's box on the debug egg shop page.</summary>
		private void DrawDebugEggShopBox(Graphics g, object eggModel, int x, int y, int index)
		{
			apdat_.DrawSubBox(g, x - 22, y - 22, 44, 44);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString("" + index, x, y - 6, Graphics.HCENTER);
		}

		//------------------------ 演出 ------------------------

		/// <summary>Over frames 0-10 the screen darkens to black (fadeOut), else comes back from black.</summary>
		public void FadeEffect(Graphics g, bool fadeOut, int frame)
		{
			int f = System.Math.Min(System.Math.Max(frame, 0), 10);
			ext.util.Lib.FillFade(g, fadeOut ? f : 10 - f, 10);
		}

		/// <summary>Side mode on a view too narrow for the 240 layout beside both soft-key columns.</summary>
		public bool IsSmallSideView()
		{
			return view_.IsSideMode() && view_.GetGameWidth() < 240 + 2 * view_.GetSideSoftWidth(false);
		}

		//------------------------ 矢印・スクロール ------------------------

		/// <summary>Up and down arrows above and below a span of h from y at x.</summary>
		public void DrawUDArrow(Graphics g, int x, int y, int h, bool blink)
		{
			if (blink && (frameCount_ / 8) % 2 == 1)
			{
				return;
			}
			apdat_.resCom_.DrawSeb(g, x, y, AppData.RESCOM_SEB_SCROLL_ARROW, 0);
			apdat_.resCom_.DrawSeb(g, x, y + h, AppData.RESCOM_SEB_SCROLL_ARROW, 1 % apdat_.resCom_.seb[AppData.RESCOM_SEB_SCROLL_ARROW].GetMaxFrame());
		}

		/// <summary>Page arrows around a span of w that are also touched as left / right keys.</summary>
		public void DrawLRTouchMaxArrow(Graphics g, int x, int y, int w)
		{
			DrawLRArrow(g, x, y, w, false);
			surface.GameView.AddTouch(g, 3, x - 10, y - 10, 20, 20, 16);
			surface.GameView.AddTouch(g, 3, x + w - 10, y - 10, 20, 20, 18);
		}

		public void DrawHorizontallScroll(Graphics g, int x, int y, int w, int num, int visible)
		{
			DrawHorizontallScroll(g, x, y, w, num, visible, 1);
		}

		/// <summary>A horizontal scroll bar for num columns (rows of them), visible shown, at camX_.</summary>
		public void DrawHorizontallScroll(Graphics g, int x, int y, int w, int num, int visible, int rows)
		{
			int cols = (num + rows - 1) / System.Math.Max(rows, 1);
			g.SetColor(AppData.COLOR_FONT_GRAY);
			g.FillRect(x, y, w, 3);
			if (cols <= visible)
			{
				return;
			}
			int knob = System.Math.Max(w * visible / cols, 4);
			int pos = System.Math.Min((int)(camX_ * (w - knob) / System.Math.Max(1f, GetHorizontallScrollMax())), w - knob);
			g.SetColor(AppData.COLOR_COMMAND_BG);
			g.FillRect(x + System.Math.Max(pos, 0), y, knob, 3);
		}

		private float horizontallMax_;

		private float GetHorizontallScrollMax()
		{
			return horizontallMax_;
		}

		/// <summary>Left/right keys move camX_ over num columns (rows of them), step pixels each, visible shown.</summary>
		public void SlipHorizontallScrollControl(int num, int visible, int step, int rows)
		{
			if (canvas_.CheckKeyRepeat(BririlinKey.LEFT))
			{
				camX_ -= step;
			}
			if (canvas_.CheckKeyRepeat(BririlinKey.RIGHT))
			{
				camX_ += step;
			}
			int cols = (num + rows - 1) / System.Math.Max(rows, 1);
			SlipHorizontallScrollUpdate(0, cols, step, visible, rows);
		}

		/// <summary>Keeps camX_ inside num columns of step pixels, visible shown.</summary>
		public void SlipHorizontallScrollUpdate(int pos, int num, int step, int visible, int rows)
		{
			horizontallMax_ = System.Math.Max(0, (num - visible) * step);
			if (camX_ > horizontallMax_)
			{
				camX_ = horizontallMax_;
			}
			if (camX_ < 0)
			{
				camX_ = 0;
			}
		}

		/// <summary>The slip-scroll list back at its top.</summary>
		public void ResetSlipCameraValue()
		{
			camY_ = 0;
		}

		/// <summary>Keeps the slip-scroll list inside its rows after they changed.</summary>
		public void ForceUpdateSlipScroll()
		{
			if (camY_ < 0)
			{
				camY_ = 0;
			}
		}

		public void ScrollControl(int num, int visible)
		{
			select_ = ScrollControl(num, visible, select_);
		}

		/// <summary>Up/down move focus over num rows (wrapping), keeping it among the visible ones; returns it.</summary>
		public int ScrollControl(int num, int visible, int focus)
		{
			if (num <= 0)
			{
				return 0;
			}
			if (canvas_.CheckKeyRepeat(BririlinKey.UP))
			{
				focus = (focus - 1 + num) % num;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
			{
				focus = (focus + 1) % num;
			}
			scrollValue_ = ScrollUpdate(num, visible, focus, scrollValue_);
			return focus;
		}

		/// <summary>A slip-scroll list is drawn from its first visible item (scrollValue_).</summary>
		protected override void SlipScrolled(int step, int cols)
		{
			scrollValue_ = (int)camY_ / step * cols;
		}

		public void ScrollUpdate(int num, int visible)
		{
			scrollValue_ = ScrollUpdate(num, visible, select_, scrollValue_);
		}

		public void ScrollUpdate(int num, int visible, int focus)
		{
			scrollValue_ = ScrollUpdate(num, visible, focus, scrollValue_);
		}

		/// <summary>The first visible row of num rows (visible shown) that keeps focus in view.</summary>
		public int ScrollUpdate(int num, int visible, int focus, int scroll)
		{
			if (focus < scroll)
			{
				scroll = focus;
			}
			if (scroll + visible <= focus)
			{
				scroll = focus - visible + 1;
			}
			if (num - visible < scroll)
			{
				scroll = num - visible;
			}
			return scroll < 0 ? 0 : scroll;
		}

		//------------------------ すごろく ------------------------

		/// <summary>Medals a sugoroku set costs: 3, less one per crew member with ex-skill 38 (at most 2).</summary>
		private int GetSugorokuCost()
		{
			return 3 - apdat_.player_.GetSubSugorokuCost();
		}

		/// <summary>Throws left of the sets bought.</summary>
		private int GetDicePlayNum()
		{
			return apdat_.player_.sugorokuPlayNum_.Get();
		}

		private void SubDicePlayNum()
		{
			if (0 < apdat_.player_.sugorokuPlayNum_.Get())
			{
				apdat_.player_.sugorokuPlayNum_.Add(-1);
			}
		}

		/// <summary>
		/// A set can still be bought today: SUGOROKU_SET_NUM (7) sets a day, renewed on the first
		/// check of a new day (player time).
		/// </summary>
		private bool CheckThrowDice()
		{
			game.Player player = apdat_.player_;
			long day = player.GetTime() / 86400L;
			if (player.sugorokuLastTime_.Get() / 86400L != day)
			{
				player.sugorokuLastTime_.Set(player.GetTime());
				player.sugorokuSetNum_.Set(game.Player.SUGOROKU_SET_NUM);
			}
			return 0 < player.sugorokuSetNum_.Get();
		}

		/// <summary>Buys a set (one of today's): SUGOROKU_PLAY_NUM (3) throws.</summary>
		private void PaySugoroku()
		{
			apdat_.player_.sugorokuSetNum_.Add(-1);
			apdat_.player_.sugorokuPlayNum_.Add(game.Player.SUGOROKU_PLAY_NUM);
		}

		/// <summary>
		/// Throws one die per entry of pows (its face), laid out on the throw path; returns the
		/// squares to move. The player's next die face is thrown anew.
		/// </summary>
		private int CreateDice(int[] pows)
		{
			dice_ = new java.util.Vector<int[]>();
			int total = 0;
			for (int i = 0; i < pows.Length; i++)
			{
				int x = 0xdd - 0x13 * (pows.Length - 1 - i);
				int y = 0x15 + 0x13 * i;
				dice_.Add(new int[] { pows[i], x, y, 0, 0, 0, 1, i * 3, x, y });
				total += pows[i];
			}
			apdat_.player_.dice_.dicePow_[0] = ext.util.Lib.GetRand(1, 6);
			return total;
		}

		//------------------------ 能力 ------------------------

		public void DrawParamBox(Graphics g, game.Human human, int x, int y, int[] list, int focus)
		{
			DrawParamBox(g, human.crew_, x, y, list, focus, false);
		}

		/// <summary>
		/// The box of a crew member's abilities at (x, y): name, level and job (the farm's
		/// monsters their skill), then the six parameters with their icons.
		/// </summary>
		public void DrawParamBox(Graphics g, game.Crew crew, int x, int y, int[] list, int focus, bool farm)
		{
			apdat_.DrawBox(g, x, y, PARAM_BOX_W, 44);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(crew.GetName(), x + 6, y + 4, Graphics.LEFT);
			g.DrawString("Lv" + (int)crew.lv_, x + PARAM_BOX_W - 6, y + 4, Graphics.RIGHT);
			g.SetColor(60, 100, 200);
			g.DrawString(farm ? crew.GetBaseSkillName() : crew.GetJobName(), x + PARAM_BOX_W / 2, y + 4, Graphics.HCENTER);
			int step = (PARAM_BOX_W - 12) / 6;
			for (int i = 0; i < 6; i++)
			{
				int px = x + 6 + i * step;
				apdat_.resWindow_.DrawSeb(g, px, y + 24, 15, i);
				ext.util.Lib.DrawMiniNum(g, crew.GetParam(i), px + step / 2 + 4, y + 27, Graphics.HCENTER);
			}
		}
	}
}
