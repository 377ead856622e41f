using bririlin.unity.main;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
	/// <summary>
	/// The main menu (2) and its sub-menu list (30), the settings (4), the low-medal dialog (66),
	/// the ship information (67), the camera move (68) and the small factories the menus call.
	/// </summary>
	public partial class SubForm
	{
		//------------------------ メインメニュー (2) ------------------------

		/// <summary>Touch group of the "周边" (goods) button of the main menu.</summary>
		private const int TOUCH_ZHOU_BIAN = 0x1A0000;

		/// <summary>
		/// The six buttons of MAIN_MENU_LIST; 建築 and 島内 (they work on the current ship and its
		/// port) are disabled while there is no ship, and 島内 (21) also while the ship is away from
		/// a port (no wharf_).
		/// </summary>
		private void InitMainMenu()
		{
			ary1_ = new java.util.Vector();
			for (int i = 0; i < MAIN_MENU_LIST.Length; i++)
			{
				int[] info = (int[])((int[])MAIN_MENU_LIST[i][1]).Clone();
				if (info[1] == 1 && (apdat_.player_.currentShip_ == null || info[0] == 21 && apdat_.player_.wharf_ == null))
				{
					info[3] = 1;
				}
				ary1_.Add(new object[] { MAIN_MENU_LIST[i][0], info });
			}
		}

		/// <summary>
		/// Left/right pick a button, Enter opens it: a SubForm type (建築, 島内) or a sub-menu
		/// (システム, 地図, 仲間, アイテム) that knows this menu as its parent; back closes the menu,
		/// the save key saves.
		/// </summary>
		private bool ProMainMenu()
		{
			int num = ary1_.Size();
			if (canvas_.CheckKeyRepeat(BririlinKey.LEFT))
			{
				select_ = (select_ - 1 + num) % num;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.RIGHT))
			{
				select_ = (select_ + 1) % num;
			}
			else if (canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				if (select_ == -1)
				{
					select_ = 0;
					Canvas.OpenBrowser(GameDefines.URL_SITE);
					return true;
				}
				int[] info = (int[])((object[])ary1_.ElementAt(select_))[1];
				if (info[3] != 0)
				{
					return true;
				}
				apdat_.PlaySe(0);
				if (info[1] == 1)
				{
					return Push(new SubForm(info[0]));
				}
				SubForm form = CreateMainSubMenu(info[0]);
				form.parent_ = this;
				return Push(form);
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			else if (apdat_.IsPushSoftLabel(7))
			{
				return Push(new SubForm(6));
			}
			return true;
		}

		/// <summary>The button row on the bottom bar; the focused button is raised.</summary>
		private void DrawMainMenu(Graphics g)
		{
			SetBarOrigin(g);
			_drawMainMenu(g, ary1_, 0, 236, view_.GetGameWidth() - 2 * view_.GetSideSoftWidth(false), select_, 4);
		}

		/// <summary>The origin of the bottom bar's 240 x 240 layout: beside the left soft keys, its foot on the view's foot.</summary>
		private void SetBarOrigin(Graphics g)
		{
			g.SetOrigin(view_.GetSideSoftWidth(false), view_.GetGameHeight() - 240);
		}

		/// <summary>
		/// Button index of the main menu, its bottom centre at (x, y): the base (front false,
		/// drawn in the scaled space) or its label and touch area (front true, on the screen).
		/// </summary>
		private void DrawMainMenuButton(Graphics g, int index, bool enable, bool focus, int x, int y, bool front, float ratio)
		{
			float r = front && 0f < ratio ? ratio : 1f;
			int w = (int)(44 * r);
			int h = (int)(27 * r);
			if (!front)
			{
				g.SetColor(focus ? AppData.COLOR_SELECT_BG : AppData.COLOR_COMMAND_BG);
				g.FillRect(x - 22, y - 27, 44, 27);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawRect(x - 22, y - 27, 43, 26);
				return;
			}
			string label = LT((string)((object[])ary1_.ElementAt(index))[0]);
			g.SetColor(!enable ? AppData.COLOR_FONT_GRAY : focus ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
			g.DrawString(label, x, y - h / 2 - 6, Graphics.HCENTER);
			if (enable && Active())
			{
				surface.GameView.AddTouch(g, 3, x - w / 2, y - h, w, h, 0x20000 | index);
			}
		}

		/// <summary>The "周边" (goods) button above the menu's right end: it opens the game's site.</summary>
		private void F_DrawZhouBian(Graphics g)
		{
			SetBarOrigin(g);
			int x = 240 - 46;
			int y = 236 - 27 - 22;
			apdat_.DrawBox(g, x, y, 40, 18);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(LT("周边"), x + 20, y + 3, Graphics.HCENTER);
			if (Active())
			{
				surface.GameView.AddTouch(g, 3, x, y, 40, 18, TOUCH_ZHOU_BIAN);
			}
		}

		//------------------------ サブメニュー (30) ------------------------

		/// <summary>The rows of the sub-menu in a window above the main menu (the map change draws none).</summary>
		private void DrawMainSubMenu(Graphics g)
		{
			if (mode_ == 1 || ary1_ == null)
			{
				return;
			}
			int visible = mode_ == 0 ? 5 : mode_ == 2 ? 4 : ary1_.Size();
			int step = 29;
			int w = 150;
			int h = System.Math.Min(ary1_.Size(), visible) * step + 8;
			SetBarOrigin(g);
			int x = 240 - w - 4;
			int y = 236 - 27 - 6 - h;
			apdat_.DrawWindowBack(g, x, y, w, h);
			bool slip = mode_ == 0 || mode_ == 2;
			if (slip && visible < ary1_.Size())
			{
				AddTouchSlipScroll(g, x, y + 4, w - 8, h - 8, step, ary1_.Size(), visible);
				DrawSlipScroll(g, x + w - 6, y + 4, h - 8, ary1_.Size(), visible);
			}
			g.SetClip(x, y + 4, w, h - 8);
			for (int i = 0; i < ary1_.Size(); i++)
			{
				int ry = y + 4 + i * step - (slip ? (int)camY_ : 0);
				if (ry + step < y || y + h < ry)
				{
					continue;
				}
				object[] row = (object[])ary1_.ElementAt(i);
				if (select_ == i)
				{
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(x + 4, ry, w - 14, step - 2);
				}
				if (slip)
				{
					AddTouchSlipClick(g, x + 4, ry, w - 14, step - 2, 0x20000 | i);
				}
				else
				{
					surface.GameView.AddTouch(g, 3, x + 4, ry, w - 14, step - 2, 0x20000 | i);
				}
				DrawCommandString(g, select_ == i, LT((string)row[0]), x + (w - 10) / 2, ry + (step - 14) / 2, Graphics.HCENTER);
			}
			g.ClearClip();
		}

		//------------------------ 設定 (4) ------------------------

		/// <summary>
		/// The current settings into list1_ (CONFIG_* order): quality (save ints[6]), view mode
		/// (system ints[12]), BGM and SE level (ints[3], ints[4]), rotation (ints[11]: below 0 auto,
		/// else fixed).
		/// </summary>
		private void InitConfig()
		{
			list1_ = new int[CONFIG_NAMES.Length];
			list1_[CONFIG_QUALITY] = apdat_.save_ != null ? apdat_.save_.ints[AppData.SAVEI_QUALITY] : 0;
			list1_[CONFIG_VIEW_MODE] = apdat_.sysSave_.ints[AppData.SYSSAVEI_VIEW_MODE];
			list1_[CONFIG_BGM] = apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL];
			list1_[CONFIG_SE] = apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL];
			list1_[CONFIG_ORIENTATION] = apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] < 0 ? 0 : 1;
		}

		/// <summary>
		/// Up/down pick a setting, left/right (or Enter) change it at once; back stores them in the
		/// saves (the quality in the game's) and closes.
		/// </summary>
		private bool ProConfig()
		{
			int num = CONFIG_NAMES.Length;
			if (canvas_.CheckKeyRepeat(BririlinKey.UP))
			{
				select_ = (select_ - 1 + num) % num;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
			{
				select_ = (select_ + 1) % num;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.LEFT))
			{
				SetConfig(select_, list1_[select_] - 1);
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.RIGHT) || canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				SetConfig(select_, list1_[select_] + 1);
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				apdat_.SaveSystem();
				if (apdat_.save_ != null)
				{
					apdat_.SaveGame();
				}
				return Pop();
			}
			return true;
		}

		/// <summary>Setting index to value (wrapping within CONFIG_VALUE_MAX), applied and kept.</summary>
		private void SetConfig(int index, int value)
		{
			int max = CONFIG_VALUE_MAX[index];
			value = (value + max) % max;
			list1_[index] = value;
			SoundPlayer sp = SoundPlayer.GetInstance();
			if (index == CONFIG_QUALITY && apdat_.save_ != null)
			{
				apdat_.save_.ints[AppData.SAVEI_QUALITY] = value;
			}
			else if (index == CONFIG_VIEW_MODE)
			{
				apdat_.sysSave_.ints[AppData.SYSSAVEI_VIEW_MODE] = value;
			}
			else if (index == CONFIG_BGM)
			{
				apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] = value;
				sp.SetVolume(SoundPlayer.BGM, value * 51);
			}
			else if (index == CONFIG_SE)
			{
				apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] = value;
				sp.SetVolume(SoundPlayer.SE, value * 51);
				sp.SetMute(SoundPlayer.SE, value == 0);
				apdat_.PlaySe(0);
			}
			else if (index == CONFIG_ORIENTATION)
			{
				if (value == 0)
				{
					apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] = -1;
					app_.ResetOrientation();
				}
				else
				{
					apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] = app_.GetOrientation();
					app_.SetOrientation(app_.GetOrientation());
				}
			}
		}

		/// <summary>The settings: name on the left, value (or level 0-5) between arrows on the right.</summary>
		private void DrawConfig(Graphics g)
		{
			int[] w = DrawWindow(g, 218, 160, LT("設定を変更"), 9, 24, 12, WNDFLAG_BOX);
			bool cn = Language.GetLanguageCode().StartsWith("zh");
			for (int i = 0; i < CONFIG_NAMES.Length; i++)
			{
				int y = w[WNDRET_BOX_TOP] + 6 + i * 24;
				FillCommandArea(g, select_ == i, w[WNDRET_BOX_LEFT] + 2, y - 2, w[WNDRET_BOX_WIDTH] - 4, 20, Click(0x20000 | i));
				DrawCommandString(g, select_ == i, LT(CONFIG_NAMES[i]), w[WNDRET_BOX_LEFT] + 8, y + 2, Graphics.LEFT);
				string[] names = (cn ? CONFIG_VALUE_NAMES_CN : CONFIG_VALUE_NAMES)[i];
				string value = list1_[i] < names.Length ? LT(names[list1_[i]]) : "" + list1_[i];
				int vx = w[WNDRET_BOX_RIGHT] - 40;
				DrawCommandString(g, select_ == i, value, vx, y + 2, Graphics.HCENTER);
				if (select_ == i)
				{
					DrawLRArrow(g, vx - 30, y + 8, 60);
				}
			}
		}

		//------------------------ メダル不足 (66) ------------------------

		private void InitLowCostDialog()
		{
		}

		/// <summary>
		/// Shows its dialog ("ｼｮｯﾌﾟへ" / "ﾎﾞｰﾅｽへ") and goes on to the medal shop or the bonus: the
		/// offer wall, or the stamina movie when stamina was short (mode 3).
		/// </summary>
		private bool ProLowCostDialog()
		{
			if (processStep_ == 0)
			{
				processStep_ = 1;
				return Push(dialog_);
			}
			int result = dialog_.result_;
			Pop();
			if (result == 0)
			{
				return Push(new SubForm(TYPE_MEDAL_SHOP));
			}
			if (result == 1)
			{
				return Push(mode_ == 3 ? new SubForm(TYPE_MOVIE_STAMINA) : CreateTapjoy());
			}
			return true;
		}

		/// <summary>Nothing of its own: its dialog is drawn on top.</summary>
		private void DrawLowCostDialog(Graphics g)
		{
		}

		//------------------------ 船の情報 (67) ------------------------

		private void InitInfo()
		{
		}

		/// <summary>Back closes; the rewards key opens the reward conditions.</summary>
		private bool ProInfo()
		{
			if (apdat_.IsPushSoftLabel(3) || canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				return Pop();
			}
			if (apdat_.IsPushSoftLabel(34))
			{
				return Push(CreateShowPrizeTermList());
			}
			return true;
		}

		/// <summary>The ship: name, port, speed, power, crew, money, medals and stamina.</summary>
		private void DrawInfo(Graphics g)
		{
			int[] w = DrawWindow(g, 218, 170, LT("船の情報"), 9, 24, 12, WNDFLAG_BOX);
			game.Player player = apdat_.player_;
			game.WorldVehicle ship = player.currentShip_;
			string[][] rows = new string[][]
			{
				new string[] { LT("船"), ship != null ? ship.GetShip().GetModel().name_ : "-" },
				new string[] { LT("港"), ship != null && ship.GetCity() != null ? ship.GetCity().GetName() : "-" },
				new string[] { LT("速度"), ship != null ? "" + (int)ship.GetShip().GetMoveSpeed() : "-" },
				new string[] { LT("勢力"), Comma(player.worldPow_.Get()) },
				new string[] { LT("仲間"), LT("<0>人", apdat_.humans_[0].Size()) },
				new string[] { LT("お金"), YEN(player.GetMoney()) },
				new string[] { LT("メダル"), Comma(apdat_.GetMedal()) },
				new string[] { LT("体力"), player.GetStamina() + "/" + player.GetStaminaMax() },
			};
			for (int i = 0; i < rows.Length; i++)
			{
				int y = w[WNDRET_BOX_TOP] + 6 + i * 17;
				g.SetColor(60, 100, 200);
				g.DrawString(rows[i][0], w[WNDRET_BOX_LEFT] + 8, y, Graphics.LEFT);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(rows[i][1], w[WNDRET_BOX_RIGHT] - 8, y, Graphics.RIGHT);
			}
			surface.GameView.AddTouch(4);
		}

		//------------------------ カメラ移動 (68) ------------------------

		private void InitMoveCamera()
		{
		}

		/// <summary>Moves the game camera to (x_, y_) and closes.</summary>
		private bool ProMoveCamera()
		{
			apdat_.frmGame_.SetCursor(x_, y_, false);
			return Pop();
		}

		private void DrawMoveCamera(Graphics g)
		{
		}

		//------------------------ その他 ------------------------

		private void InitCampaign()
		{
		}

		/// <summary>The piece (list1_, read by DrawDiceMap and the board's script): job 0's sample of
		/// kind 0, its offset from its square (x, y), its body sprite set, frame and lean; standing,
		/// as the end of a move (script command 7) leaves it.</summary>
		private void InitSugoroku()
		{
			list1_ = new int[] { 0, 0, 0, 0, 1, 0, 0 };
		}

		/// <summary>The offer wall (medals for offers), behind the version check.</summary>
		private static SubForm CreateTapjoy()
		{
			return CreateCheckVersion(new system.form.TapjoyForm(1));
		}

		/// <summary>The old chat: the community page in the web view.</summary>
		private static SubForm CreateChatView()
		{
			return CreateWeb("https://community.example/game/group/0000");
		}

		/// <summary>Ends the application (type 10, drawn as nothing).</summary>
		private static SubForm CreateAppliEnd()
		{
			return new SubForm(10);
		}
	}
}
