using bririlin.unity.m3d4.util3d;
using bririlin.unity.native;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using ext.util;
using game;
using game.map;
using main;
using surface;

namespace form
{
	/// <summary>
	/// The main game screen: the ship, the port and the world map. FormManager drives it through
	/// Init, Update (the game steps and the keys) and Draw (the map into an offscreen image scaled
	/// onto the view, then the bars and panels).
	/// </summary>
	public partial class GameForm : MyFormBase
	{
		//------------------------ 定数 ------------------------

		/// <summary>Notifications are polled once every DLGID_TESTLIMIT loops; also the blend scale of GetBackColor.</summary>
		const int DLGID_TESTLIMIT = 100;

		/// <summary>Width of the storey select panel; also the sub form opened from a cannon deck object (SelectCannon).</summary>
		const int MAP_SELECT_W = 85;

		/// <summary>Frames of the dark fade shown after a storey change.</summary>
		const int MAP_CHANGE_FRAME = 8;

		/// <summary>Most game steps run in one frame to catch up with a slow device.</summary>
		const int FPS_SKIP_MAX = 3;

		/// <summary>Touch value of a tap on the map (the tapped point becomes the cursor).</summary>
		const int TOUCH_VIEW = 0x1D0000;

		/// <summary>Touch value of a storey in the map select panel (low bits: its index).</summary>
		const int TOUCH_MAP_SELECT = 0x1C0000;

		/// <summary>Touch area type of the map view.</summary>
		const int TOUCH_TYPE_VIEW = 17;

		/// <summary>The game view on the screen, in game pixels; the map is drawn scaled into it.</summary>
		public static int VIEW_X = 0;
		public static int VIEW_Y = 0;
		public static int VIEW_W = 240;
		public static int VIEW_H = 240;

		/// <summary>Sky colour keys {hour, r, g, b}, from midnight to midnight.</summary>
		static readonly int[][] BACK_COLORS = new int[][] {
			new int[] { 0, 16, 32, 72 },
			new int[] { 4, 24, 44, 96 },
			new int[] { 6, 236, 160, 112 },
			new int[] { 8, 112, 184, 236 },
			new int[] { 16, 112, 184, 236 },
			new int[] { 18, 244, 140, 76 },
			new int[] { 20, 32, 48, 104 },
			new int[] { 24, 16, 32, 72 },
		};

		/// <summary>Soft labels {left, right} (AppData.softLabels_ indices) of each state; null keeps the labels.</summary>
		public static readonly int[][] softLabels_ = new int[][] {
			new int[] { 0, 8 },		// 0 通常: ﾒﾆｭｰ
			new int[] { 0, 42 },	// 1 建築: 閉じる
			new int[] { 0, 42 },	// 2 撤去
			new int[] { 27, 3 },	// 3 MAP選択: 下へ / 戻る
			null,					// 4
			new int[] { 0, 42 },	// 5 道路
			new int[] { 0, 42 },	// 6 移動
			new int[] { 0, 3 },		// 7 解析ログ: 戻る
			new int[] { 0, 42 },	// 8 範囲撤去
		};

		/// <summary>Storey select entries {kind, image y, height, seb 16 frame, brown}: world map, deck, upper, lower, the dialog slot.</summary>
		static readonly int[][] mapSelectInfoList = new int[][] {
			new int[] { 0, 0, 26, 0, 0 },
			new int[] { 1, 0, 28, 1, 0 },
			new int[] { 2, 0, 28, 2, 1 },
			new int[] { 3, 0, 28, 3, 1 },
			new int[] { 4, 0, 38, 4, 0 },
		};

		//------------------------ 状態 ------------------------

		/// <summary>GameState: 0 normal, 1 build, 2 destruct, 3 map select, 4 transient, 5 build road, 6 replace, 7 analysis log, 8 area destruct.</summary>
		public int state_;
		/// <summary>1: the cursor is the map cursor (mapCursorX_/Y_).</summary>
		int mode_;
		int frame_;
		public int loopCounter_;
		public int errFunc_;
		public int errLine_;
		/// <summary>Script queue {opcode, argument…} (AddCommand…).</summary>
		java.util.Vector script_ = new java.util.Vector();
		bool sceneMode_;
		int fadeType_ = -1;
		int fadeFrame_;
		int mapChangeFrame_;
		bool refreshTopBar_;
		bool vitalityDown_ = true;
		int proHour_;
		int proMin_;
		int proSec_;

		//------------------------ カメラ ------------------------

		/// <summary>Camera (top left of the view) in map pixels.</summary>
		public int camX_;
		public new int camY_;
		/// <summary>1: the camera follows focus_.</summary>
		public int cameraMode_;
		/// <summary>The crew member the camera points at.</summary>
		public Human focus_;
		bool trackingFocus_;
		/// <summary>Zoom of the map in percent.</summary>
		int scale_ = 100;
		int mapCursorX_;
		int mapCursorY_;
		int cursorHideWait_;
		int cursorPressCnt_;
		float cursorAccel_ = 1f;
		long lastKeyTime_;
		long diffKeyTime_;
		int[] drugPos_;
		int[] drugEndPos_;
		bool touchCursorRevision_;
		Vector3D touchCameraSpeed_ = new Vector3D();
		Vector3D touchCameraDecimal_ = new Vector3D();
		int fpsSkipNum_ = 1;

		//------------------------ 建築 ------------------------

		int buildNo_ = -1;
		public int buildEffectWait_;
		int buildEffectX_;
		int buildEffectY_;
		int buildRoadStartX_ = -1;
		int buildRoadStartY_ = -1;
		int buildTouchFrame_;
		int constructBlinkWait_;
		int destructID_ = -1;
		int replaceX_ = -1;
		int replaceY_ = -1;
		int replaceLevel_ = -1;
		int replaceModel_ = -1;
		bool isBuildTrack_;
		bool touchBuildDrag_;
		int touchBuildDragFrame_;
		int drawBottomChipInfoOpenFrame_;
		int drawBottomChipInfoCloseFrame_;

		//------------------------ MAP選択・ログ ------------------------

		public bool mapSelectOneFrameSkip_;
		int mapSelectStep_;
		int mapSelectFrame_;
		int mapSelectPosX_;
		int mapSelectFocus_;
		int mapSelectFocusFrame_;
		int mapSelectSubOpenFrame_;
		SubForm mapSelectDialog_;
		SubForm logPage_;

		//------------------------ 描画・音 ------------------------

		Offscreen offGameScreen_;
		UnityEngine.MonoBehaviour blur_;
		/// <summary>Battle BGM: the intro, then the loop.</summary>
		int[] sound_ = new int[] { 8, 9 };
		int bgmBattleModeStep_;
		bool bgmIntro_;
		bool firstIntro_;

		int[] tmpColor_ = new int[3];
		int[] getCurCellLocation_tmp = new int[2];
		int[] getBuildRoadRect_tmp = new int[4];
		int[] getMapChangeListTmp_;
		Vector3D hitPoint_ = new Vector3D();
		Vector3D[] checkTriangle_ = new Vector3D[] { new Vector3D(), new Vector3D(), new Vector3D() };
		Vector3D[] showTriangle_ = new Vector3D[3];

		/// <summary>Entering the game (a new game and a continued one each make a new GameForm): 0
		/// asks the server time, 1 shows the day's notices once it is had, 2 done (EnterGame).</summary>
		int enterStep_;
		/// <summary>The login time before entering: the server time sets it for a game that had none.</summary>
		long enterLoginTime_;

		//------------------------ フォーム ------------------------

		/// <summary>Starts the screen on the player's cursor in the normal state.</summary>
		public override bool Init()
		{
			base.Init();
			UpdateViewSize();
			loopCounter_ = 0;
			scale_ = 100;
			bgmBattleModeStep_ = 0;
			firstIntro_ = false;
			bgmIntro_ = false;
			ChangeState(0);
			if (apdat_.player_ != null)
			{
				int[] cursor = apdat_.player_.GetCursor();
				SetCursor(cursor[0], cursor[1]);
				ResetOffscreen();
			}
			return true;
		}

		/// <summary>
		/// One frame: the game steps (more on a slow device, one more in high-speed mode, those
		/// extra ones not normal frames), the keys on the first step, the BGM, and the main menu (ﾒﾆｭｰ) and the save key
		/// (ｾｰﾌﾞ) in a frame that begins and ends in the normal state (a back key that left another state is not seen again).
		/// </summary>
		public override bool Update()
		{
			UpdateViewSize();
			loopCounter_ = (loopCounter_ + 1) % 2147483647;
			touchBuildDrag_ = IsBuildState() && view_.CheckFirstTouch(TOUCH_TYPE_VIEW);
			if (!touchBuildDrag_)
			{
				touchBuildDragFrame_ = 0;
			}
			if (apdat_.player_ == null)
			{
				return true;
			}
			if (enterStep_ < 2 && apdat_.IsTopForm(this) && EnterGame())
			{
				return true;
			}
			PlayBGM();
			CheckFpsBoost();
			int num = GetFpsSkipNum();
			int high = IsMainState() && apdat_.player_.IsHighSpeedMode() ? 1 : 0;
			int state = state_;
			for (int i = 0; i < num + high; i++)
			{
				if (!_update(i, i < num))
				{
					break;
				}
			}
			if (state == 0 && state_ == 0 && apdat_.IsTopForm(this))
			{
				if (IsPushSoftLabel(8))
				{
					return Push(new SubForm(2));
				}
				if (IsPushSoftLabel(7))
				{
					apdat_.SaveGame();
				}
			}
			return true;
		}

		/// <summary>
		/// Entering the game: first the server time (SubForm 22, Player.RefreshServerInfo), when one
		/// can be had (Player.GetServerTime2: 0 without a server for a game that never had one).
		/// Once it is had, the week's bonuses hold at once (else from the clock's next second), and
		/// on the day's first login (the login time moved since entering: by Player.LoginBonus, or by
		/// the server time for the game's first login) come one after another (FormManager.Push
		/// against this form): the login bonus (SubForm 37) when the streak grows or begins,
		/// the news (SubForm 7; newsText_ in turn by the day of the month, Player.GetRealDate), the
		/// notices (36) and the install bonus (78). True when a form was pushed.
		/// </summary>
		bool EnterGame()
		{
			Player player = apdat_.player_;
			if (enterStep_++ == 0)
			{
				enterLoginTime_ = player.loginTime_.Get();
				return Player.GetServerTime2() != 0L && player.RefreshServerInfo();
			}
			bool bonus = player.LoginBonus();
			player.RefreshWeeklyBonus();
			if (enterLoginTime_ == player.loginTime_.Get())
			{
				return false;
			}
			// The streak grows, or begins with the game's first login.
			if (bonus || enterLoginTime_ == 0L)
			{
				formMan_.Push(this, new SubForm(SubForm.TYPE_LOGIN_BONUS));
			}
			formMan_.Push(this, SubForm.MakeNews((player.GetRealDate() - 1) % apdat_.newsText_.Length, string.Empty));
			java.util.Vector notices = new java.util.Vector();
			foreach (Information information in apdat_.informationList_)
			{
				notices.Add(information.text_);
			}
			formMan_.Push(this, SubForm.CreateInformation(notices));
			return formMan_.Push(this, new SubForm(SubForm.TYPE_INSTALL_BONUS));
		}

		/// <summary>The map (offscreen, scaled), its overlays, the bars, the storey panel and the popups.</summary>
		public override void Draw(Graphics g)
		{
			if (apdat_.player_ == null)
			{
				return;
			}
			UpdateViewSize();
			if (offGameScreen_ == null)
			{
				offGameScreen_ = Offscreen.CreateOffscreen(RenderGameScreen, null, GameScreenLayout, 0, 2);
			}
			bool top = apdat_.IsTopForm(this);
			if (top && state_ != 7)
			{
				GameView.AddTouch(g, TOUCH_TYPE_VIEW, VIEW_X, VIEW_Y, VIEW_W, VIEW_H, TOUCH_VIEW, TouchOption.Create());
			}
			DrawMainArea(g);
			if (state_ == 7)
			{
				return;
			}
			DrawBuildInfoBar(g);
			DrawMapSelect(g);
			if (IsMainState())
			{
				apdat_.player_.DrawSearch(g, VIEW_X, VIEW_Y);
				int barTop = view_.GetGameHeight() - 22;
				apdat_.player_.DrawAnalyzeTelop(g, view_.GetGameWidth() - view_.GetSidePadX(), barTop - 28);
				if (top && state_ == 0)
				{
					DrawHighSpeedButton(g, view_.GetSidePadX() + 4, barTop - 30 - apdat_.player_.GetBattleHeight(), loopCounter_);
				}
			}
			if (0 < mapChangeFrame_)
			{
				Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), VIEW_X, VIEW_Y, VIEW_W, VIEW_H, 255 * mapChangeFrame_ / MAP_CHANGE_FRAME);
			}
			apdat_.DrawPopup(g, (view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
		}

		/// <summary>A tap on the map puts the cursor on the tapped point; a tap on the storey panel picks that storey.</summary>
		public override void SetTouchValue(int type, int value)
		{
			if (type == TOUCH_VIEW)
			{
				int x = camX_ + (view_.lastTouchX - VIEW_X) * 100 / scale_;
				int y = camY_ + (view_.lastTouchY - VIEW_Y) * 100 / scale_;
				apdat_.player_.SetCursor(x, y);
				touchCursorRevision_ = true;
				cursorHideWait_ = 40;
				// A tap away from the followed crew member lets them go, as a cursor move does.
				if (focus_ != null)
				{
					int[] pos = focus_.GetDrawPos();
					int top = pos[1] - focus_.GetHeight()[0] - 30;
					if (!(pos[0] - 10 < x && x < pos[0] + 10 && top < y && y < top + 30))
					{
						focus_ = null;
						cameraMode_ = 0;
					}
				}
			}
			else if (type == TOUCH_MAP_SELECT && state_ == GameState.MAP_SELECT && value < GetMapChangeList().Length)
			{
				mapSelectFocus_ = value;
				int storey = GetMapChangeList()[value];
				apdat_.player_.SetShipStorey(storey != -1 ? storey : 1);
				MapChanged();
			}
		}

		/// <summary>The states in which the world runs (normal, transient, analysis log).</summary>
		public bool IsMainState()
		{
			return state_ == 0 || state_ == 4 || state_ == 7;
		}

		/// <summary>Build, destruct, build road, replace and area destruct.</summary>
		public bool IsBuildState()
		{
			return state_ == 1 || state_ == 2 || state_ == 5 || state_ == 6 || state_ == 8;
		}

		public bool IsWeakDevice()
		{
			return BririlinPlugin.IsWeakDrawDevice();
		}

		//------------------------ 進行速度 ------------------------

		/// <summary>Sets how many game steps this frame runs: the frame's length in target frames (1 to FPS_SKIP_MAX).</summary>
		public void CheckFpsBoost()
		{
			int fps = formMan_.GetTargetFps();
			fpsSkipNum_ = AppData.Clamp((int)(UnityEngine.Time.deltaTime * fps + 0.5f), 1, FPS_SKIP_MAX);
		}

		public int GetFpsSkipNum()
		{
			return fpsSkipNum_;
		}

		//------------------------ カメラ ------------------------

		void UpdateViewSize()
		{
			VIEW_W = view_.GetGameWidth();
			VIEW_H = view_.GetGameHeight();
		}

		/// <summary>Width of the map area the view shows, in map pixels (the view at the zoom).</summary>
		public int GetGameWidth()
		{
			return VIEW_W * 100 / scale_;
		}

		public int GetGameHeight()
		{
			return VIEW_H * 100 / scale_;
		}

		public int GetScale()
		{
			return scale_;
		}

		/// <summary>Zooms the map to scale percent.</summary>
		public void SetScale(int scale)
		{
			scale_ = scale;
		}

		public void ScaleReset()
		{
			SetScale(100);
		}

		/// <summary>Screen x of map x 0 (VIEW_X - camX_).</summary>
		public int GetViewOffsetX()
		{
			return VIEW_X - camX_;
		}

		public int GetViewOffsetY()
		{
			return VIEW_Y - camY_;
		}

		/// <summary>Puts the cursor on (x, y), kept inside the map's view, and centres the camera on it.</summary>
		public void SetCursor(int x, int y)
		{
			SetCursor(x, y, true);
		}

		/// <summary>Moves the camera's top left to (x, y): the cursor goes to the middle of that view.</summary>
		public void SetCameraPosition(int x, int y)
		{
			SetCursor(x + GetGameWidth() / 2, y + GetGameHeight() / 2);
		}

		/// <summary>The point the chips are hit-tested at: the drag position while dragging, else the cursor.</summary>
		int[] GetDrugPos()
		{
			if (drugPos_ != null)
			{
				return drugPos_;
			}
			if (drugEndPos_ != null)
			{
				return drugEndPos_;
			}
			return apdat_.player_.GetCursor();
		}

		/// <summary>x of the 240-wide bar layout moved to the right end of the bar.</summary>
		public int ANCRX(int x)
		{
			return x + view_.GetGameWidth() - view_.GetSideSoftWidth(false) * 2 - 240;
		}

		//------------------------ 画面 ------------------------

		public void ResetOffscreen()
		{
			ResetOffscreen(true);
		}

		/// <summary>
		/// The map changed or the camera jumped: the crew in view are found again for the new
		/// camera; with rebuild the offscreen image is made anew at the current size.
		/// </summary>
		public void ResetOffscreen(bool rebuild)
		{
			if (rebuild && offGameScreen_ != null)
			{
				offGameScreen_.Dispose();
				offGameScreen_ = null;
			}
			if (apdat_.player_ != null)
			{
				SetHumanViewArea(GetViewOffsetX(), GetViewOffsetY());
			}
		}

		void GameScreenLayout(out int width, out int height, out Image.Format format, out Image.Filter filterMode)
		{
			width = VIEW_X + GetGameWidth();
			height = VIEW_Y + GetGameHeight();
			format = Image.Format.ARGB32;
			filterMode = Image.Filter.Point;
		}

		/// <summary>Draws the current map (deck and wharf, ship inside or land map) on the sky colour.</summary>
		bool RenderGameScreen(Graphics g, Offscreen offscreen)
		{
			errFunc_ = 20;
			int ofsX = GetViewOffsetX();
			int ofsY = GetViewOffsetY();
			MapBase map = apdat_.player_.GetCurrentMap();
			ChipBase chip = GetCursorChip();
			bool quality = apdat_.CheckQuality();
			int[] color = GetBackColor();
			g.SetColor(color[0], color[1], color[2]);
			g.FillRect(VIEW_X, VIEW_Y, GetGameWidth(), GetGameHeight());
			SetHumanViewArea(ofsX, ofsY);
			if (map.baseType_ == 0 || map.baseType_ == 3)
			{
				DrawDeck(g, quality, chip, ofsX, ofsY);
			}
			else if (map.baseType_ == 1)
			{
				DrawInShip(g, quality, !sceneMode_, (ShipInMap)map, chip as ShipInChip, ofsX, ofsY);
			}
			else if (map.baseType_ == 2)
			{
				DrawLandMap(g, quality, (LandMap)map, chip as LandChip, ofsX, ofsY);
			}
			apdat_.ClearZSortObjects();
			return true;
		}

		/// <summary>Starts the dark fade of a storey change.</summary>
		public void InitMapChangeEffect()
		{
			mapChangeFrame_ = MAP_CHANGE_FRAME;
		}

		void ProMapChangeEffect()
		{
			if (0 < mapChangeFrame_)
			{
				mapChangeFrame_--;
			}
		}

		/// <summary>The storey panel starts closed, focused on the current storey; in battle its dialog slot shows the port list.</summary>
		void InitMapSelectParam()
		{
			mapSelectStep_ = 0;
			mapSelectFrame_ = 0;
			mapSelectPosX_ = 0;
			mapSelectFocusFrame_ = 0;
			mapSelectSubOpenFrame_ = 0;
			mapSelectFocus_ = 0;
			if (mapSelectDialog_ != null)
			{
				mapSelectDialog_.Finish();
			}
			mapSelectDialog_ = null;
			if (state_ != GameState.MAP_SELECT)
			{
				return;
			}
			int[] list = GetMapChangeList();
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i] == apdat_.player_.shipStorey_)
				{
					mapSelectFocus_ = i;
				}
				else if (list[i] == -1)
				{
					mapSelectDialog_ = new SubForm(21);
					mapSelectDialog_.Init();
				}
			}
		}

		//------------------------ ボタン ------------------------

		/// <summary>A button (resCom_ seb) with text on it; a tap sends value (a key number or a touch value).</summary>
		void DrawTouchButton(Graphics g, string text, int x, int y, int seb, int value)
		{
			int[] sprite = apdat_.resCom_.seb[seb].GetSprite(0, 0);
			apdat_.resCom_.DrawSeb(g, x, y, seb, 0);
			g.SetColor(255, 255, 255);
			g.DrawString(text, x + sprite[4] / 2, y + (sprite[5] - 12) / 2, Graphics.HCENTER);
			GameView.AddTouch(g, 3, x, y, sprite[4], sprite[5], value, TouchOption.Create());
		}

		public void DrawBuildAssistButton(Graphics g)
		{
			DrawBuildAssistButton(g, 0, 0);
		}

		/// <summary>The build tools' buttons above the bottom bar: the build list (key 10) and the range marks on/off (key 11).</summary>
		public void DrawBuildAssistButton(Graphics g, int ofsX, int ofsY)
		{
			int[] sprite = apdat_.resCom_.seb[88].GetSprite(0, 0);
			int x = view_.GetGameWidth() - view_.GetSideSoftWidth(false) - sprite[4] - 4 + ofsX;
			int y = view_.GetGameHeight() - 22 - sprite[5] - 4 + ofsY;
			DrawTouchButton(g, Language.TranslateText("一覧", true), x, y, 88, 10);
			DrawTouchButton(g, Language.TranslateText(apdat_.save_.ints[14] == 0 ? "表示" : "非表示", true), x - sprite[4] - 4, y, 88, 11);
		}

		/// <summary>While high-speed time remains, the button that turns high speed on and off (key 10); it blinks while on.</summary>
		public void DrawHighSpeedButton(Graphics g, int x, int y, int loop)
		{
			int time = apdat_.player_.highSpeedTime_.Get();
			if (time <= 0)
			{
				return;
			}
			bool blink = apdat_.player_.IsHighSpeedMode() && loop / 8 % 2 == 0;
			if (blink)
			{
				Lib.SetAlpha(g, 160);
			}
			DrawTouchButton(g, LT("高速") + " " + time, x, y, 88, 10);
			if (blink)
			{
				Lib.ClearAlpha(g);
			}
		}

		/// <summary>In build mode, when a homeless crew member would want a room: the bar names them and the room they lack.</summary>
		void DrawNoHouseHumanBar(Graphics g, ShipInChipModel model, Human human)
		{
			DrawHumanInfo(g, human);
			int left = view_.GetSideSoftWidth(false);
			int bottom = view_.GetGameHeight() - 240;
			g.SetColor(201, 220, 104);
			g.DrawString(LT("<0>の部屋がありません", model.name_), left + ANCRX(170), 223 + bottom, 4);
		}
	}
}
