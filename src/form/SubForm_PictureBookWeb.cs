using bririlin.unity.main;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
	/// <summary>
	/// The monster picture book (96) and its detail (97), the sugoroku stage select (98), the web
	/// view (99) and the medal history (100).
	/// </summary>
	public partial class SubForm
	{
		/// <summary>Boxes per row of the picture book, their pitch and size.</summary>
		private const int BOOK_COLS = 5;
		private const int BOOK_STEP_X = 44;
		private const int BOOK_STEP_Y = 45;
		private const int BOOK_ROWS = 3;

		//------------------------ 図鑑 (96) ------------------------

		/// <summary>Every monster model, in sortID_ order (value1_ is the focused one).</summary>
		private void SetPictureBook()
		{
			data.EnemyModel[] models = (data.EnemyModel[])apdat_.enemyModelList_.Clone();
			System.Array.Sort(models, (a, b) => a.sortID_.CompareTo(b.sortID_));
			ary1_ = new java.util.Vector();
			for (int i = 0; i < models.Length; i++)
			{
				ary1_.Add(models[i]);
			}
			value1_ = 0;
		}

		/// <summary>The keys move over the grid; Enter on a monster found opens its detail; back closes.</summary>
		private bool ProPictureBook()
		{
			int focus = SlipScrollControl(ary1_.Size(), BOOK_ROWS, BOOK_STEP_Y, BOOK_COLS, value1_);
			if (canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				if (((data.EnemyModel)ary1_.ElementAt(focus)).IsFind())
				{
					return Push(CreatePictureBookDetail(ary1_, focus));
				}
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			value1_ = focus;
			return true;
		}

		/// <summary>The grid of monster boxes (a "new" mark on the found ones not yet looked at).</summary>
		private void DrawPictureBook(Graphics g)
		{
			int[] w = DrawWindow(g, 232, 180, LT("育てたﾓﾝｽﾀｰ図鑑"), 6, 24, 20, WNDFLAG_BOX);
			int left = w[WNDRET_BOX_LEFT] + 3;
			int top = w[WNDRET_BOX_TOP] + 2;
			int num = ary1_.Size();
			int found = 0;
			for (int i = 0; i < num; i++)
			{
				if (((data.EnemyModel)ary1_.ElementAt(i)).IsFind())
				{
					found++;
				}
			}
			AddTouchSlipScroll(g, left, top, BOOK_COLS * BOOK_STEP_X, BOOK_ROWS * BOOK_STEP_Y, BOOK_STEP_Y, num, BOOK_ROWS, BOOK_COLS);
			DrawSlipScroll(g, w[WNDRET_BOX_RIGHT] - 4, top, BOOK_ROWS * BOOK_STEP_Y, num, BOOK_ROWS, (int)value1_, 0, BOOK_COLS);
			g.SetClip(left, top, BOOK_COLS * BOOK_STEP_X, BOOK_ROWS * BOOK_STEP_Y);
			for (int i = 0; i < num; i++)
			{
				int x = left + i % BOOK_COLS * BOOK_STEP_X;
				int y = top + i / BOOK_COLS * BOOK_STEP_Y - (int)camY_;
				if (y + BOOK_STEP_Y < top || top + BOOK_ROWS * BOOK_STEP_Y < y)
				{
					continue;
				}
				data.EnemyModel model = (data.EnemyModel)ary1_.ElementAt(i);
				DrawPictureBookBox(g, model, x, y, BOOK_STEP_X - 4, BOOK_STEP_Y - 4, (int)value1_ == i, loopCounter_);
				AddTouchSlipClick(g, x, y, BOOK_STEP_X - 4, BOOK_STEP_Y - 4, 0xE0000 | i);
				if (model.IsFind() && model.new_ == 0)
				{
					g.SetColor(255, 60, 60);
					g.DrawString("new", x + 2, y + 1, Graphics.LEFT);
				}
			}
			g.ClearClip();
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(LT("発見 <0>/<1>", found, num), w[WNDRET_BOX_RIGHT], w[WNDRET_BOX_BOTTOM] + 3, Graphics.RIGHT);
		}

		//------------------------ 図鑑の詳細 (97) ------------------------

		/// <summary>The detail of models[index] (EnemyModel); left/right go through the found ones of models.</summary>
		public static SubForm CreatePictureBookDetail(java.util.Vector models, int index)
		{
			SubForm form = new SubForm(TYPE_PICTURE_BOOK_DETAIL);
			form.ary1_ = models;
			form.value1_ = index;
			return form;
		}

		private void InitPictureBookDetail()
		{
			((data.EnemyModel)ary1_.ElementAt(value1_)).new_ = 1;
		}

		private bool ProPictureBookDetail()
		{
			int num = ary1_.Size();
			int dir = canvas_.CheckKeyRepeat(BririlinKey.LEFT) ? -1 : canvas_.CheckKeyRepeat(BririlinKey.RIGHT) ? 1 : 0;
			if (dir != 0)
			{
				int focus = value1_;
				for (int i = 0; i < num; i++)
				{
					focus = (focus + dir + num) % num;
					data.EnemyModel model = (data.EnemyModel)ary1_.ElementAt(focus);
					if (model.IsFind())
					{
						model.new_ = 1;
						value1_ = focus;
						break;
					}
				}
			}
			else if (canvas_.CheckKeyPulse(BririlinKey.ENTER) || apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}

		/// <summary>The monster standing, its name, attribute and explanation.</summary>
		private void DrawPictureBookDetail(Graphics g)
		{
			data.EnemyModel model = (data.EnemyModel)ary1_.ElementAt(value1_);
			int[] w = DrawWindow(g, 218, 180, model.name_, 9, 24, 12, WNDFLAG_BOX);
			int cx = w[WNDRET_BOX_LEFT] + w[WNDRET_BOX_WIDTH] / 2;
			model.Draw(g, cx, w[WNDRET_BOX_TOP] + 70, 0, 2, loopCounter_ / 4);
			data.EnemyModel.DrawIcon(g, w[WNDRET_BOX_LEFT] + 6, w[WNDRET_BOX_TOP] + 6, (int)model.attribute_);
			DrawLRArrow(g, w[WNDRET_BOX_LEFT] + 4, w[WNDRET_BOX_TOP] + 40, w[WNDRET_BOX_WIDTH] - 8);
			if (model.explain_ != null)
			{
				TextLayout.Draw(g, model.explain_, w[WNDRET_BOX_LEFT] + 6, w[WNDRET_BOX_TOP] + 80, w[WNDRET_BOX_WIDTH] - 12, w[WNDRET_BOX_HEIGHT] - 84, AppData.COLOR_FONT_BLACK, 0, 34);
			}
			surface.GameView.AddTouch(4);
		}

		//------------------------ すごろくのステージ選択 (98) ------------------------

		/// <summary>The sugoroku levels reached so far (up to the current one), starting on the last.</summary>
		private void InitSugorokuStageSelect()
		{
			select_ = GetSugorokuStageNum() - 1;
		}

		/// <summary>The levels offered: those reached, up to the last one that sugorokuList_ holds.</summary>
		private int GetSugorokuStageNum()
		{
			game.Dice dice = apdat_.player_.dice_;
			return System.Math.Min(dice != null ? dice.level_ + 1 : 1, apdat_.sugorokuList_.Length);
		}

		/// <summary>Up/down pick a level reached; Enter plays it from its start; back closes.</summary>
		private bool ProSugorokuStageSelect()
		{
			game.Dice dice = apdat_.player_.dice_;
			int num = GetSugorokuStageNum();
			if (canvas_.CheckKeyRepeat(BririlinKey.UP))
			{
				select_ = (select_ - 1 + num) % num;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
			{
				select_ = (select_ + 1) % num;
			}
			else if (canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				if (dice == null)
				{
					apdat_.player_.dice_ = dice = new game.Dice();
				}
				dice.level_ = select_;
				dice.ChangeMap();
				return Pop(select_);
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}

		private void DrawSugorokuStageSelect(Graphics g)
		{
			int num = GetSugorokuStageNum();
			string[] names = new string[num];
			for (int i = 0; i < num; i++)
			{
				names[i] = LT("海賊すごろく") + LT(" Lv") + (i + 1);
			}
			DrawSubCommandBox(g, LT("ステージ選択"), names, select_, 0x20000);
		}

		//------------------------ Web (99) ------------------------

		/// <summary>A web view of url (text_).</summary>
		public static SubForm CreateWeb(string url)
		{
			SubForm form = new SubForm(TYPE_WEB);
			form.text_ = url;
			return form;
		}

		/// <summary>Opens the web view (object_) on text_; where none can be made, the browser.</summary>
		private void InitWeb()
		{
			WebBox box = WebBox.Create();
			if (box == null)
			{
				Canvas.OpenBrowser(text_);
				return;
			}
			box.LoadUrl(text_);
			object_ = box;
		}

		/// <summary>Back (or Enter on the close button) closes the view.</summary>
		private bool ProWeb()
		{
			if (canvas_.CheckKeyPulse(BririlinKey.ENTER) || apdat_.IsPushSoftLabel(3) || object_ == null)
			{
				if (object_ != null)
				{
					((WebBox)object_).Dispose();
					object_ = null;
				}
				return Pop();
			}
			return true;
		}

		/// <summary>The window the web view is laid over, and its close button.</summary>
		private void DrawWeb(Graphics g)
		{
			int[] w = DrawWindow(g, 232, 210, null, 4, 4, 26, 0);
			if (object_ != null)
			{
				((WebBox)object_).SetViewRect(g, w[WNDRET_BOX_LEFT], w[WNDRET_BOX_TOP], w[WNDRET_BOX_WIDTH], w[WNDRET_BOX_HEIGHT]);
			}
			DrawCommand(g, LT("閉じる"), 120, w[WNDRET_BOX_BOTTOM] + 4, Graphics.HCENTER, true, true, Click());
		}

		//------------------------ メダル履歴 (100) ------------------------

		/// <summary>The medal history of the player (long[]: time in seconds, medals), newest first.</summary>
		private void InitMedalHistory()
		{
			ary1_ = new java.util.Vector();
			java.util.Vector<long[]> history = apdat_.player_.medalHistory_;
			for (int i = history.Size() - 1; 0 <= i; i--)
			{
				ary1_.Add(history.ElementAt(i));
			}
		}

		private bool ProMedalHistory()
		{
			SlipScrollControl(ary1_.Size(), 8, 18);
			if (apdat_.IsPushSoftLabel(3) || canvas_.CheckKeyPulse(BririlinKey.ENTER))
			{
				return Pop();
			}
			return true;
		}

		private void DrawMedalHistory(Graphics g)
		{
			int[] w = DrawWindow(g, 218, PARAM_BOX_W, LT("ﾒﾀﾞﾙの履歴"), 9, 24, 21, WNDFLAG_BOX);
			int num = ary1_.Size();
			int sx = w[WNDRET_BOX_LEFT];
			int sy = w[WNDRET_BOX_TOP];
			if (num == 0)
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LT("まだ履歴はありません"), sx + w[WNDRET_BOX_WIDTH] / 2, sy + 20, Graphics.HCENTER);
				return;
			}
			AddTouchSlipScroll(g, sx, sy, w[WNDRET_BOX_WIDTH], w[WNDRET_BOX_HEIGHT], 18, num, 8);
			DrawSlipScroll(g, w[WNDRET_BOX_RIGHT] + 1, sy, w[WNDRET_BOX_HEIGHT], num, 8);
			g.SetClip(sx, sy, w[WNDRET_BOX_WIDTH], w[WNDRET_BOX_HEIGHT] - 4);
			for (int i = 0; i < num; i++)
			{
				int y = sy + 9 + i * 18 - (int)camY_;
				if (y < sy - 18 || sy + w[WNDRET_BOX_HEIGHT] < y)
				{
					continue;
				}
				long[] entry = (long[])ary1_.ElementAt(i);
				java.util.JCalendar c = apdat_.GetCalendar(entry[0] * 1000L);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LT("<0>/<1>/<2>", c.Get(1), c.Get(2) + 1, c.Get(5)), sx + 10, y, Graphics.LEFT);
				long medals = 1 < entry.Length ? entry[1] : 0;
				g.DrawString((0 < medals ? "+" : "") + medals + (En() ? "" : "枚"), w[WNDRET_BOX_RIGHT] - 10, y, Graphics.RIGHT);
			}
			g.ClearClip();
		}
	}
}
