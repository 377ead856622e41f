using bririlin.unity.main;
using bririlin.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// The title screen: the two save slots of the system save. An empty slot starts a new game
	/// (SubForm 57, then the new-game thread); a used one offers to continue it (its LoadGame,
	/// then the game form) or to start over in it. The row below them opens the data migration
	/// (SubForm 127); while a sent data code is held, the title shows it with its state, checked
	/// on the server when the title opens (SubForm 130 mode 3), and that row cancels it (mode 2).
	/// </summary>
	public class TitleForm : MyFormBase
	{
		const int SLOT_NUM = 2;
		/// <summary>The rows of step 0: the slots, then the migration.</summary>
		const int ROW_NUM = SLOT_NUM + 1;
		/// <summary>Touch value group of the rows (slot or command index in the low bits).</summary>
		const int TOUCH_SELECT = 131072;

		int select_ = 0;
		/// <summary>0: choosing a slot; 1: continue or new game for the chosen slot.</summary>
		int step_ = 0;
		int command_ = 0;
		int bgmStep_ = 0;

		public TitleForm() : base(AppData.FORMID_TITLE)
		{
		}

		public override string ToString()
		{
			return "TitleForm";
		}

		public override bool Init()
		{
			base.Init();
			select_ = 0;
			step_ = 0;
			command_ = 0;
			bgmStep_ = 0;
			SetSoftLabel(0, 0);
			return !IsMigrating() || Push(SubForm.CreateMigrationState(3));
		}

		public override bool Resume()
		{
			// The new-game dialog ends with Pop(1) when the player starts the game.
			if (dialog_ != null && dialog_.type_ == 57 && dialog_.result_ == 1)
			{
				SubForm start = dialog_;
				dialog_ = null;
				return Push(SubForm.CreateNewGameThread(AppData.RSSYS_SAVE1 + select_, start));
			}
			// The cancel of the held code, answered はい, runs on the server (SubForm 130 mode 2).
			if (dialog_ != null && dialog_.type_ == 1 && dialog_.result_ == 0)
			{
				dialog_ = SubForm.CreateMigrationState(2);
				return Push(dialog_);
			}
			// Cancelled there: the code is no longer held.
			if (dialog_ != null && dialog_.type_ == SubForm.TYPE_MIGRATION_STATE && dialog_.threadState_ == 2)
			{
				apdat_.sysSave_.strs[AppData.SYSSAVES_MIGRATION_CODE] = "";
				apdat_.SaveSystem();
			}
			dialog_ = null;
			SetSoftLabel(0, step_ == 0 ? 0 : 3);
			return true;
		}

		/// <summary>The title music: the intro once, then the looping part.</summary>
		public void PlayBGM()
		{
			if (bgmStep_ == 0)
			{
				apdat_.PlayBgm(AppData.RESSND_BGM_TITLE_MAE);
				bgmStep_ = 1;
			}
			else if (bgmStep_ == 1 && apdat_.resSound_.sound[AppData.RESSND_BGM_TITLE_MAE].GetState() == SoundAdapter.STOPPED)
			{
				apdat_.PlayBgm(AppData.RESSND_BGM_TITLE_USHIRO);
				bgmStep_ = 2;
			}
		}

		/// <summary>A data code of the migration is held (sent and not cancelled).</summary>
		bool IsMigrating()
		{
			return apdat_.sysSave_.strs[AppData.SYSSAVES_MIGRATION_CODE].Length > 0;
		}

		/// <summary>A save is stored in slot (0 or 1).</summary>
		bool IsUsedSlot(int slot)
		{
			return apdat_.sysSave_.ints[AppData.SYSSAVEI_SAVE1_DATE + slot] != -1;
		}

		public override bool Update()
		{
			base.Update();
			PlayBGM();
			int num = step_ == 0 ? ROW_NUM : 2;
			if (canvas_.CheckKeyRepeat(BririlinKey.UP))
			{
				Move(-1, num);
			}
			if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
			{
				Move(1, num);
			}
			if (canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				if (step_ == 0)
				{
					if (select_ == SLOT_NUM && IsMigrating())
					{
						dialog_ = SubForm.MakeDialog(LT("データ移行を取り消しますか"), SubForm.BUTTONSTR_HAI_IIE);
						return Push(dialog_);
					}
					if (select_ == SLOT_NUM)
					{
						return Push(new SubForm(SubForm.TYPE_MIGRATION));
					}
					if (!IsUsedSlot(select_))
					{
						return StartNewGame();
					}
					step_ = 1;
					command_ = 0;
					SetSoftLabel(0, 3);
					return true;
				}
				return command_ == 0 ? Continue() : StartNewGame();
			}
			if (step_ == 1 && IsPushSoftLabel(3))
			{
				step_ = 0;
				SetSoftLabel(0, 0);
			}
			return true;
		}

		void Move(int d, int num)
		{
			if (step_ == 0)
			{
				select_ = (select_ + d + num) % num;
			}
			else
			{
				command_ = (command_ + d + num) % num;
			}
		}

		bool StartNewGame()
		{
			dialog_ = new SubForm(57);
			dialog_.takeData_ = apdat_.IsTakeData();
			return Push(dialog_);
		}

		bool Continue()
		{
			if (!apdat_.LoadGame(AppData.RSSYS_SAVE1 + select_))
			{
				return Push(SubForm.MakeDialog(LT("データの読み込みに失敗しました")));
			}
			apdat_.PlayBgm(-1);
			return formMan_.ChangeCurrentForm(apdat_.frmGame_);
		}

		public override int GetTouchValue(int type, int index)
		{
			if ((type & unchecked((int)0xFFFF0000)) == TOUCH_SELECT)
			{
				return step_ == 0 ? select_ : command_;
			}
			return base.GetTouchValue(type, index);
		}

		public override void SetTouchValue(int type, int value)
		{
			if ((type & unchecked((int)0xFFFF0000)) == TOUCH_SELECT)
			{
				if (step_ == 0)
				{
					select_ = value;
				}
				else
				{
					command_ = value;
				}
				return;
			}
			base.SetTouchValue(type, value);
		}

		public override void Draw(Graphics g)
		{
			int w = view_.GetGameWidth();
			// Touch areas only while the title takes the input, so that the forms above it get the taps.
			bool top = Active();
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(0, 0, w, view_.GetGameHeight());
			apdat_.resTitle_.DrawSeb(g, 0, 0, AppData.RESTITLE_SEB_BG, frameCount_ % apdat_.resTitle_.seb[AppData.RESTITLE_SEB_BG].GetMaxFrame());
			for (int i = 0; i < SLOT_NUM; i++)
			{
				int y = 150 + i * 40;
				bool focus = step_ == 0 && select_ == i;
				apdat_.resTitle_.DrawSeb(g, 20, y, AppData.RESTITLE_SEB_MENU, (focus ? 1 : 0) % apdat_.resTitle_.seb[AppData.RESTITLE_SEB_MENU].GetMaxFrame());
				if (top && step_ == 0)
				{
					FillCommandArea(g, focus, 20, y, 200, 36, true, Click(TOUCH_SELECT | i));
				}
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LT("データ<0>", i + 1), 28, y + 4);
				if (!IsUsedSlot(i))
				{
					g.DrawString(LT("記録がありません"), 28, y + 20);
				}
				else
				{
					g.DrawString(apdat_.sysSave_.strs[AppData.SYSSAVES_SAVE1_NAME + i], 28, y + 20);
					g.DrawString(AppData.CommaSeparate(java.lang.JLong.ParseLong(apdat_.sysSave_.strs[AppData.SYSSAVES_SAVE1_MONEY + i])) + "G", 212, y + 20, Graphics.RIGHT);
				}
			}
			bool migration = step_ == 0 && select_ == SLOT_NUM;
			if (top && step_ == 0)
			{
				FillCommandArea(g, migration, 20, 230, 200, 18, true, Click(TOUCH_SELECT | SLOT_NUM));
			}
			DrawCommandString(g, migration, IsMigrating() ? LT("データ移行を取り消す") : LT("データ移行"), 120, 232, Graphics.HCENTER);
			if (IsMigrating())
			{
				apdat_.resCom_.DrawSeb(g, 20, 254, AppData.RESCOM_SEB_MIGRATION, 0);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LT("ﾃﾞｰﾀｺｰﾄﾞ：<0>", apdat_.sysSave_.strs[AppData.SYSSAVES_MIGRATION_CODE]) + (apdat_.sysSave_.ints[AppData.SYSSAVEI_MIGRATION_STATE] == 1 ? LT("(移行済み)") : ""), 40, 256);
			}
			if (step_ == 1)
			{
				string[] commands = { LT("つづきから"), LT("はじめから") };
				apdat_.DrawBox(g, 60, 100, 120, 44);
				for (int i = 0; i < commands.Length; i++)
				{
					if (top)
					{
						FillCommandArea(g, command_ == i, 64, 104 + i * 18, 112, 16, true, Click(TOUCH_SELECT | i));
					}
					DrawCommandString(g, command_ == i, commands[i], 120, 105 + i * 18, Graphics.HCENTER);
				}
			}
		}
	}
}
