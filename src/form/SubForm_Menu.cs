using bririlin.unity.form;
using bririlin.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// The per-frame step and the drawing entry of every screen: Update runs the Pro* method of
	/// type_ (the TYPE_*_THREAD screens start their thread there, which runs Run), Draw runs
	/// _draw; the menu rows (AddMenu, FrameMenu, DrawMenu) and the soft labels of configData_.
	/// </summary>
	public partial class SubForm
	{
		/// <summary>
		/// One frame of the screen. current is false when another form steps this one inside
		/// itself (GameForm's map select). Returns what the screen's Pro* method returns.
		/// </summary>
		public bool Update(bool current)
		{
			untilActiveHide_ = false;
			loopCounter_ = (loopCounter_ + 1) % 2147483647;
			// A screen (or step) just come up waits a frame, so that the key or tap that opened it
			// is not taken by it too.
			if (oldType_ != type_ || oldProcessStep_ != processStep_)
			{
				oldType_ = type_;
				oldProcessStep_ = processStep_;
				skipKeyFrame_ = 1;
			}
			if (0 < skipKeyFrame_)
			{
				skipKeyFrame_--;
				return true;
			}
			if (0 < wait_)
			{
				wait_--;
				if (wait_ <= 0 && type_ == 8)
				{
					return Pop();
				}
				return true;
			}
			if (0 <= jingle_)
			{
				apdat_.PlaySe(jingle_);
				jingle_ = -1;
			}
			switch (type_)
			{
				case 0:
					return ProTalk();
				case 1:
				case 11:
					return ProDialog();
				case 2:
					return ProMainMenu();
				case 3:
					if (canvas_.CheckKeyPulse(0x100000) || apdat_.IsPushSoftLabel(3))
					{
						return Pop();
					}
					return true;
				case 4:
					return ProConfig();
				case 6:
					if (saveState_ == 0)
					{
						saveState_ = 1;
						apdat_.SaveGame();
						saveState_ = 2;
					}
					return ProDialog();
				case 7:
				case 36:
					return ProNews();
				case 10:
					IApplication.GetCurrentApp().Terminate();
					return true;
				case 12:
				case 18:
					return ProMenu();
				case 13:
					return ProNewGame();
				case 14:
					return ProBuild();
				case 15:
					return ProFriendList();
				case 16:
					return ProFriendParamDetail();
				case 17:
					return ProEditForce();
				case 19:
					return ProEditForceMenu();
				case 20:
					return ProCityInfo();
				case 21:
					return ProWharfDestSelect(current);
				case 22:
					return ProGetServerTime();
				case 23:
					return ProDepartureEvent();
				case 24:
					return ProBarSelectNewCrew();
				case 25:
					return ProHideAreaOpen();
				case 26:
					return ProShipGetEvent();
				case 27:
					return ProLandSearchArea();
				case 28:
					return ProSail();
				case 29:
					return ProItemList();
				case 30:
					return ProMainSubMenuFrame();
				case 31:
					return ProRoyalFamily();
				case 32:
					return ProTreasurePrize();
				case 33:
					return ProTreasureList();
				case 34:
					return ProPrizeTermList();
				case 35:
					return ProTreasureLvUpDialog();
				case 37:
					return ProLoginBonus();
				case 38:
					return ProPrizonCrewList();
				case 39:
					return ProDecideNewFriend();
				case 40:
					return ProBuildInfo();
				case 41:
					return ProQuestClear();
				case 42:
					return ProLose();
				case 43:
					return ProAddShipSize();
				case 44:
					return ProVisitCityEvent();
				case 45:
					return ProMedalShop();
				case 46:
					return ProBuildWharfBlock();
				case 47:
					return ProWharfShopSelect();
				case 48:
					return ProWharfBuildEnd();
				case 49:
					return ProWharfBlockLvLimit();
				case 50:
					return ProWharfShopBar();
				case 51:
					return ProWharfQuest();
				case 52:
					return ProWharfShopItem();
				case 53:
					return ProWharfSmith();
				case 54:
					return ProOpenQuest();
				case 55:
					return ProOpenLandMap();
				case 56:
					return ProGetEvent();
				case 57:
					return ProStartGame();
				case 58:
					return ProCitySizeUp();
				case 59:
					return ProRankUp();
				case 60:
					return ProOpenLandArea();
				case 61:
					return ProGoodBye();
				case 62:
					return ProSetSkill();
				case 63:
					return ProJobChange();
				case 64:
					return ProUseDrugItem();
				case 65:
					return ProDebug();
				case 66:
					return ProLowCostDialog();
				case 67:
					return ProInfo();
				case 68:
					return ProMoveCamera();
				case 69:
					return ProSugoroku();
				case 70:
					return ProSugorokuItem();
				case 71:
					return ProWharfShopEgg();
				case 72:
					return ProEggList();
				case 73:
					return ProLogPage();
				case 74:
					return ProEggInItem();
				case 76:
					return ProEggHatchingEvent();
				case 78:
					return ProInstallBonus();
				case 79:
					return ProTeamGetExp();
				case 80:
					return ProJobMaster();
				case 81:
					return ProPirateShip();
				case 82:
					return ProSurveyClear();
				case 83:
					return ProWharfSmith2();
				case 84:
					return ProSofukoShop();
				case 85:
					return ProSelectCannon();
				case 86:
					return ProAllSignal();
				case 87:
					return ProNetBattleData();
				case 88:
					return ProNetBattleEntrance();
				case 89:
					return ProNetBattleStart();
				case 90:
					return ProEditQuestForce();
				case 91:
					return ProNetBattle();
				case 92:
					return ProNetBattleResult();
				case 93:
					return ProMedalBank();
				case 94:
					return ProNetRankUp();
				case 95:
					return ProAutoSave();
				case 96:
					return ProPictureBook();
				case 97:
					return ProPictureBookDetail();
				case 98:
					return ProSugorokuStageSelect();
				case 99:
					return ProWeb();
				case 100:
					return ProMedalHistory();
				case 101:
					return ProCampaign();
				case 102:
					return ProCampaignFriend();
				case 103:
					return ProEggInItemList();
				case 104:
					return ProNetBattleBonus();
				case 105:
					return ProNetBattleGetCrew();
				case 106:
					return ProCheckVersion();
				case 107:
					return ProCameraMoveToEvent();
				case 108:
					return ProNetBattleRank();
				case 109:
					return ProFreeEditForce();
				case 110:
					return ProNetBattleItemList();
				case 111:
					return ProFinalEvo();
				case 112:
					return ProFinalEvoExe();
				case 113:
					return ProFinalEvoList();
				case 114:
					return ProLottery();
				case 115:
					return ProGetOldCrew();
				case 116:
					return ProQuestBattle();
				case 117:
					return ProQuestBattleList();
				case 118:
					return ProCheerCmdLvUp();
				case 119:
					return ProCheerCmdChange();
				case 120:
					return ProBattleOption();
				case 121:
					return ProUpdateInfo();
				case 122:
					return ProMonsterLottery();
				case 123:
					return ProMedalHistory2();
				case 124:
					return ProRestore();
				case 125:
					return ProNewGameThread();
				case 126:
					return ProGetTapJoy();
				case 127:
					return ProMigration();
				case 128:
					return ProMovieStamina();
				case 129:
					return ProDebugCampaignLog();
				case 130:
					return ProMigrationState();
				case 131:
					return ProBanOff();
				case 132:
					return ProAgreeToHighScore();
				case 133:
					return ProDoMail();
			}
			return true;
		}

		/// <summary>
		/// The sub-menu (type 30): answers the quit / back-to-title dialog it opened, opens the
		/// form ProMainSubMenu chose, and closes every menu when it returns false.
		/// </summary>
		private bool ProMainSubMenuFrame()
		{
			if (dialog_ != null && dialog_.result_ == 0)
			{
				if (dialog_.dialogId_ == 1)
				{
					IApplication.GetCurrentApp().Terminate();
					return true;
				}
				if (dialog_.dialogId_ == 2)
				{
					dialog_ = null;
					return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
				}
			}
			if (apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			if (apdat_.IsPushSoftLabel(7))
			{
				return Push(new SubForm(6));
			}
			if (!ProMainSubMenu())
			{
				return apdat_.RemoveAllMenuForms();
			}
			if (dialog_ != null)
			{
				return Push(dialog_);
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			Draw(g, true);
		}

		/// <summary>
		/// Draws the screen; current is false when another form draws this one inside itself. The
		/// origin is given back as it was.
		/// </summary>
		public void Draw(Graphics g, bool current)
		{
			int x = g.GetOriginX();
			int y = g.GetOriginY();
			try
			{
				_draw(g, current);
			}
			finally
			{
				g.SetOrigin(x, y);
			}
		}

		/// <summary>Back on top after the forms above it closed: its soft labels again.</summary>
		public override bool Resume()
		{
			SetSoftlabel();
			return base.Resume();
		}

		/// <summary>The soft labels of type_ (configData_ columns 0 and 1).</summary>
		private void SetSoftlabel()
		{
			if (0 <= type_ && type_ < configData_.Length)
			{
				SetSoftLabel(configData_[type_][0], configData_[type_][1]);
			}
		}

		/// <summary>A menu form (configData_ column 3): the forms under it stay drawn.</summary>
		public bool IsMenu()
		{
			return 0 <= type_ && type_ < configData_.Length && configData_[type_][3] == 1;
		}

		/// <summary>
		/// The event scene of kind: its background set "imgNN.inf" (NN = kind) of the search
		/// backgrounds record (RSRES_SEARCH_BACK) into resEvent_.
		/// </summary>
		private void SetEvent(int kind)
		{
			eventType_ = kind;
			if (resEvent_ != null)
			{
				resEvent_.Dispose();
			}
			resEvent_ = new ResourceManager("img" + bririlin.unity.util.StringUtil.FormatString("" + kind, 2, '0') + ".inf", "seb.inf", null, null, null, null, null);
			resEvent_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, AppData.RSRES_SEARCH_BACK), 3);
		}

		/// <summary>Off the stack: the event background is freed.</summary>
		public override bool Finish()
		{
			if (resEvent_ != null)
			{
				resEvent_.Dispose();
				resEvent_ = null;
			}
			return base.Finish();
		}

		/// <summary>Closes the form with result (the caller reads result_).</summary>
		public bool Pop(int result)
		{
			result_ = result;
			return Pop();
		}

		//------------------------ メニュー ------------------------

		/// <summary>Adds row id (MENU_STR) to the menu; enable 0 shows it greyed and unselectable.</summary>
		private void AddMenu(int id, int enable)
		{
			if (ary1_ == null)
			{
				ary1_ = new java.util.Vector();
			}
			ary1_.Add(new int[] { id, enable });
		}

		/// <summary>
		/// One frame of a menu: up/down move the cursor, back closes it. Returns the chosen row
		/// ({id, enable}) on enter, else null.
		/// </summary>
		private int[] FrameMenu()
		{
			int num = ary1_.Size();
			if (canvas_.CheckKeyRepeat(0x20000))
			{
				select_ = (select_ - 1 + num) % num;
			}
			else if (canvas_.CheckKeyRepeat(0x80000))
			{
				select_ = (select_ + 1) % num;
			}
			else if (canvas_.CheckKeyPulse(0x100000))
			{
				int[] row = (int[])ary1_.ElementAt(select_);
				if (row[1] != 0)
				{
					return row;
				}
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				Pop();
			}
			return null;
		}

		/// <summary>Menus 12 and 18: the chosen row id is the result.</summary>
		private bool ProMenu()
		{
			int[] row = FrameMenu();
			if (row != null)
			{
				return Pop(row[0]);
			}
			return true;
		}

		/// <summary>The menu rows in a select box at x_, y_ (or centred); style 1 the plain box.</summary>
		private void DrawMenu(Graphics g, int style)
		{
			int w = 100;
			int h = ary1_.Size() * SELECT_BOX_STEP + 8;
			int x = x_ != 0 ? x_ : (240 - w) / 2;
			int y = y_ != 0 ? y_ : (view_.GetGameHeight() - h) / 2;
			apdat_.DrawBox(g, x, y, w, h);
			for (int i = 0; i < ary1_.Size(); i++)
			{
				int[] row = (int[])ary1_.ElementAt(i);
				int ry = y + 4 + i * SELECT_BOX_STEP;
				FillCommandArea(g, select_ == i, x + 4, ry, w - 8, SELECT_BOX_STEP - 2, Click(0x20000 | i));
				DrawCommandString(g, select_ == i, LT(MENU_STR[row[0]]), x + w / 2, ry + 4, Graphics.HCENTER, row[1] != 0 ? AppData.COLOR_FONT_BLACK : AppData.COLOR_FONT_GRAY);
			}
		}

		//------------------------ タッチ ------------------------

		/// <summary>
		/// A tapped touch area: its group (high 16 bits) names the field the index goes to
		/// (0x2 select_, 0x5 buildCategory_, 0xC selectX_, 0xE..0x11 value1_..value4_, 0x16
		/// focus_, 0x17 mode_, 0x18 tab_, 0x19 page_, 0x1A the main menu's goods button); Enter is pressed with it.
		/// </summary>
		public override void SetTouchValue(int type, int value)
		{
			switch ((int)((uint)type >> 16))
			{
				case 0x2: select_ = value; break;
				case 0x5: buildCategory_ = value; break;
				case 0xC: selectX_ = value; break;
				case 0xE: value1_ = value; break;
				case 0xF: value2_ = value; break;
				case 0x10: value3_ = value; break;
				case 0x11: value4_ = value; break;
				case 0x16: focus_ = value; break;
				case 0x17: mode_ = value; break;
				case 0x18: tab_ = value; break;
				case 0x19: page_ = value; break;
				case 0x1A: select_ = -1; break;
				default: base.SetTouchValue(type, value); break;
			}
		}

		public override int GetTouchValue(int type, int index)
		{
			switch ((int)((uint)type >> 16))
			{
				case 0x2: return select_;
				case 0x5: return buildCategory_;
				case 0xC: return selectX_;
				case 0xE: return value1_;
				case 0xF: return value2_;
				case 0x10: return value3_;
				case 0x11: return value4_;
				case 0x16: return focus_;
				case 0x17: return mode_;
				case 0x18: return tab_;
				case 0x19: return page_;
			}
			return base.GetTouchValue(type, index);
		}
	}
}
