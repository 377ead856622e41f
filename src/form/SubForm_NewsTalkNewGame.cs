/*
 * Draws the main menu buttons with new-content markers and an unhoused-crew badge. It also builds
 * and runs the news and information popup, builds and runs dialogue forms, and sets up friend-list
 * forms, all within SubForm. Static factories set type_, mode_ and text fields on a new SubForm.
 * The Init, Pro and Draw methods then use those fields: Pro advances processStep_, frame_, page_
 * or textIdx_ once per frame, and Draw renders from them. Talk forms split their text on tabs and
 * show one piece per action press.
 */
using java.util;
using bririlin.common.cfg;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using system.friend.ui;
using surface;
namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Draws each entry of v as a button in a centred row, with the focused one raised by
		/// focusH. Each entry is an object[] whose element 1 is an int[]: info[2] picks which
		/// new-content check runs, and info[3] == 0 goes to DrawMainMenuButton. Two passes draw
		/// buttons, markers and badges inside the optional scale transform. A third pass calls
		/// DrawMainMenuButton with true outside it, using coordinates scaled by hand.
		/// </summary>
		private void _drawMainMenu(Graphics g, Vector v, int x, int y, int w, int focus, int focusH)
		{
			// The unscaled origin is kept for the third pass, because BeginLocalCoordination
			// receives x and y by reference.
			int originX = x;
			int originY = y;
			float sideViewRatio = GetSideViewRatio();
			// With a positive ratio, both in-transform passes draw under a uniform scale, and the
			// width becomes 240 in local units.
			if (0f < sideViewRatio)
			{
				g.PushMatrix(Matrix.Scale(sideViewRatio, sideViewRatio, 0f, 0f));
				g.BeginLocalCoordination(ref x, ref y);
				w = 240;
			}
			try
			{
				// Centres the row so the first button sits half the total spread left of centre.
				// Example with w 240, three entries and step S: buttonX = x + 120 - S.
				int buttonX = x + w / 2 - (v.Size() - 1) * TYPE_WHARF_BUILD_END / 2;
				// With checkNum true this draws nothing and only counts crew without a house chip;
				// the count suppresses the ship marker below.
				int noHouseCount = DrawNoHouseAllCrew(g, 0, 0, true);
				for (int i = 0; i < v.Size(); i++)
				{
					object entry = v.ElementAt(i);
					int[] info = (int[])((object[])entry)[1];
					// The + 6 and - 6 cancel, so unfocused buttons sit at y and the focused one at
					// y - focusH.
					int buttonY = y + 6 + ((i != focus) ? 0 : (-focusH)) - 6;
					DrawMainMenuButton(g, i, info[3] == 0, focus == i, buttonX, buttonY, false, sideViewRatio);
					bool isNew = false;
					// info[2] == 1 is new when the player has a wharf and any open area in it has
					// new_ == 0.
					if (info[2] == 1)
					{
						if (apdat_.player_.wharf_ != null)
						{
							for (int j = 0; j < apdat_.player_.wharf_.wharfMap_.parentChips_.Size(); j++)
							{
								game.map.WharfChip wharfChip = (game.map.WharfChip)apdat_.player_.wharf_.wharfMap_.parentChips_.ElementAt(j);
								if (wharfChip.IsOpenArea() && wharfChip.GetArea().new_ == 0)
								{
									isNew = true;
									break;
								}
							}
						}
					}
					else if (info[2] == 0)
					{
						// info[2] == 0 uses event flag 6, but only with a current ship and no
						// unhoused crew; in that case the badge drawn in the second pass takes its
						// place.
						if (apdat_.player_.currentShip_ != null)
						{
							isNew = apdat_.player_.CheckEventFlag(6);
							if (0 < noHouseCount)
							{
								isNew = false;
							}
						}
					}
					else if (info[2] == 4)
					{
						// info[2] == 4 looks only at items of type 1; info[2] == 5 below covers
						// every other item type plus equipment and medals.
						for (int k = 0; k < apdat_.itemList_.Length; k++)
						{
							data.ItemData itemData = apdat_.itemList_[k];
							if (itemData.type_ != 1)
							{
								continue;
							}
							// An item counts when both find_ and new_ are 0.
							if (itemData.find_ == 0 && itemData.new_ == 0)
							{
								isNew = true;
								break;
							}
						}
					}
					else if (info[2] == 5)
					{
						for (int l = 0; l < apdat_.itemList_.Length; l++)
						{
							data.ItemData itemData2 = apdat_.itemList_[l];
							if (itemData2.type_ != 1 && itemData2.find_ == 0 && itemData2.new_ == 0)
							{
								isNew = true;
								break;
							}
						}
						// The !isNew guard skips the later lists once an earlier one has set the
						// marker.
						for (int m = 0; m < apdat_.equipList_.Length && !isNew; m++)
						{
							data.EquipData equipData = apdat_.equipList_[m];
							if (equipData.find_ == 0 && equipData.new_ == 0)
							{
								isNew = true;
								break;
							}
						}
						for (int n = 0; n < apdat_.medalList_.Length && !isNew; n++)
						{
							data.MedalItem medalItem = apdat_.medalList_[n];
							if (medalItem.IsNew())
							{
								isNew = true;
								break;
							}
						}
					}
					else if (info[2] == 2)
					{
						// info[2] == 2 tries four sources in order, each only while nothing is
						// found yet: enemy models (only when monsters are enabled), active
						// campaigns with new_ == 0, a non-empty friend apply list, and save
						// integer 20 being 0.
						if (apdat_.player_.IsMonsterEnable())
						{
							for (int enemyIndex = 0; enemyIndex < apdat_.enemyModelList_.Length; enemyIndex++)
							{
								data.EnemyModel enemyModel = apdat_.enemyModelList_[enemyIndex];
								if (enemyModel.IsFind() && enemyModel.new_ == 0)
								{
									isNew = true;
									break;
								}
							}
						}
						if (!isNew)
						{
							Vector<data.Campaign> activeCampaign = apdat_.player_.GetActiveCampaign();
							for (int campaignIndex = 0; campaignIndex < activeCampaign.Size(); campaignIndex++)
							{
								if (0 == activeCampaign.ElementAt(campaignIndex).new_)
								{
									isNew = true;
									break;
								}
							}
						}
						if (!isNew && 0 < FriendData.GetInstance().applyList_.Size())
						{
							isNew = true;
						}
						if (!isNew)
						{
							isNew = 0 == apdat_.sysSave_.ints[20];
						}
					}
					if (isNew)
					{
						// The marker is placed up and to the left of the button, from the same
						// buttonX and buttonY.
						apdat_.resWindow_.DrawSeb(g, (float)(buttonX - 20 + 6), (float)(buttonY - 27 - 4), TYPE_SELECT_CANNON);
					}
					buttonX += TYPE_WHARF_BUILD_END;
				}
				// The second pass restarts at the first button and draws the unhoused-crew badge
				// after all markers, only for info[2] == 0 entries with a ship.
				buttonX = x + w / 2 - (v.Size() - 1) * TYPE_WHARF_BUILD_END / 2;
				for (int i = 0; i < v.Size(); i++)
				{
					object entry = v.ElementAt(i);
					int[] info = (int[])((object[])entry)[1];
					int buttonY = y + 6 + ((i != focus) ? 0 : (-focusH)) - 6;
					if (info[2] == 0 && apdat_.player_.currentShip_ != null)
					{
						DrawNoHouseAllCrew(g, buttonX - 20 + 6 - 10, buttonY - 27 - 4 - 7, false);
					}
					buttonX += TYPE_WHARF_BUILD_END;
				}
			}
			finally
			{
				// Runs even if drawing throws, so every PushMatrix and BeginLocalCoordination gets
				// its matching end.
				if (0f < sideViewRatio)
				{
					g.EndLocalCoordination();
					g.PopMatrix();
				}
			}
			if (0f < sideViewRatio)
			{
				// The third pass works in unscaled space, so width and step are multiplied by the
				// ratio. Example: ratio 0.5 turns the local width 240 into 120 and halves the
				// step.
				w = (int)((float)w * sideViewRatio);
			}
			for (int i = 0; i < v.Size(); i++)
			{
				object entry = v.ElementAt(i);
				int[] info = (int[])((object[])entry)[1];
				int step = TYPE_WHARF_BUILD_END;
				if (0f < sideViewRatio)
				{
					step = (int)((float)step * sideViewRatio);
				}
				// Same centring as the first pass, with the per-index offset added directly rather
				// than accumulated.
				int buttonX = originX + (w / 2 - (v.Size() - 1) * step / 2) + step * i;
				int buttonY = originY + 6 + ((i != focus) ? 0 : (-focusH)) - 6;
				DrawMainMenuButton(g, i, info[3] == 0, focus == i, buttonX, buttonY, true, sideViewRatio);
			}
		}
		/// <summary>
		/// Counts humans in list 0 that have no house chip and whose crew is a Character or a
		/// Monster; the total is returned in both modes. With checkNum false and a non-zero total,
		/// it draws an icon at (x, y) and the number. In Japanese mode it also draws resCom_ sprite
		/// 31, whose frame depends on whether any Characters were counted.
		/// </summary>
		private int DrawNoHouseAllCrew(Graphics g, int x, int y, bool checkNum)
		{
			int charaCount = 0;
			int monsterCount = 0;
			for (int i = 0; i < apdat_.humans_[0].Size(); i++)
			{
				game.Human human = (game.Human)apdat_.humans_[0].ElementAt(i);
				if (human.GetHouseChip() == null)
				{
					if ((object)human.crew_ is game.Character)
					{
						charaCount++;
					}
					if ((object)human.crew_ is game.Monster)
					{
						monsterCount++;
					}
				}
			}
			int total = charaCount + monsterCount;
			if (checkNum)
			{
				return total;
			}
			if (0 < total)
			{
				int drawX = x;
				int drawY = y;
				apdat_.resGame_.DrawSeb(g, (float)drawX, (float)drawY, 15);
				if (Jp())
				{
					apdat_.DrawNumImage(g, 31, (long)total, drawX + TYPE_LOGIN_BONUS, drawY + 1, 0, 4);
					// A charaCount of 0 selects frame 20; otherwise frame 21.
					apdat_.resCom_.DrawSeb(g, drawX + TYPE_PRIZON_CREW_LIST, drawY + 1, 31, 0 >= charaCount ? 20 : 21);
				}
				else
				{
					apdat_.DrawNumImage(g, 31, (long)total, drawX + TYPE_LOGIN_BONUS + 5, drawY + 1, 0, 4);
				}
			}
			return total;
		}
		/// <summary>
		/// Builds a news form (type 7, mode 0) from newsText_[id] with arg substituted, and takes
		/// its headline from newsHeadLine_[id].
		/// </summary>
		public static SubForm MakeNews(int id, string arg)
		{
			AppData instance = AppData.GetInstance();
			string text = instance.Replace(instance.newsText_[id], arg);
			SubForm subForm = new SubForm();
			subForm.type_ = 7;
			subForm.x_ = 0;
			subForm.y_ = 0;
			subForm.select_ = 0;
			subForm.text_ = text;
			subForm.textLay_ = MyFormBase.CreateTextLayout(146, TYPE_CHECK_VERSION, 3000, Graphics.GetColorOfRGB(TYPE_LOGIN_BONUS, TYPE_TREASURE_LV_UP_DIALOG, TYPE_OPEN_QUEST), 6, text);
			// The layout is flushed before the page count below reads its height.
			subForm.textLay_.Flush();
			if (Config.DEBUG)
			{
				subForm.textLay_.SetTextCheckSize(-1);
			}
			subForm.page_ = 0;
			// Converts layout height into pages of 6 lines at 18 pixels per line. Example: height
			// 200 gives 206 / 18 + 5 = 16, then 16 / 6 = 2 pages.
			subForm.pagesNum_ = (subForm.textLay_.GetHeight() + 6) / 18 + 5;
			subForm.pagesNum_ /= 6;
			subForm.newsHeadLine_ = instance.newsHeadLine_[id];
			subForm.mode_ = 0;
			return subForm;
		}
		/// <summary>
		/// Builds an information form in mode 1, with strs as the lines shown in the scrolling
		/// list.
		/// </summary>
		public static SubForm CreateInformation(Vector strs)
		{
			SubForm subForm = new SubForm(TYPE_INFORMATION);
			subForm.mode_ = 1;
			subForm.ary1_ = strs;
			return subForm;
		}
		/// <summary>
		/// Only mode 1 builds a headline here: month and day from the player's time (seconds,
		/// scaled to milliseconds), a weekday name and one of three time-of-day words.
		/// </summary>
		private void InitNews()
		{
			if (mode_ == 1)
			{
				JCalendar calendar = apdat_.GetCalendar(apdat_.player_.GetTime() * 1000L);
				string[] dayShort = new string[]
				{
					"日",
					"月",
					"火",
					"水",
					"木",
					"金",
					"土"
				};
				string[] dayLong = new string[]
				{
					Language.TranslateText("日曜", true),
					Language.TranslateText("月曜", true),
					Language.TranslateText("火曜", true),
					Language.TranslateText("水曜", true),
					Language.TranslateText("木曜", true),
					Language.TranslateText("金曜", true),
					Language.TranslateText("土曜", true)
				};
				string[] timeZones = new string[]
				{
					Language.TranslateText("朝", true),
					Language.TranslateText("夕", true),
					Language.TranslateText("夜", true)
				};
				// The month field is zero-based, hence + 1. Month and day are passed as one
				// tab-separated string for the <0> and <1> slots.
				newsHeadLine_ = LT("<0>月<1>日", calendar.Get(2) + 1 + "\t" + calendar.Get(5));
				if (Language.Japanese())
				{
					// Get(7) runs 1 to 7, so - 1 indexes the seven-entry arrays. Japanese uses the
					// one-character form; other languages use the translated long form.
					newsHeadLine_ = newsHeadLine_ + "(" + dayShort[calendar.Get(7) - 1] + ") ";
				}
				else
				{
					newsHeadLine_ = newsHeadLine_ + "(" + dayLong[calendar.Get(7) - 1] + ") ";
				}
				// GetTimeZone maps the hour of day to an index into the three time-of-day words.
				newsHeadLine_ += timeZones[data.Information.GetTimeZone(calendar.Get(11))];
			}
		}
		/// <summary>
		/// Runs one frame of the news form. Steps 0 to 2 each last 11 calls (frame_ counts up to
		/// 11, then resets). Step 3 waits for action or soft label 3, and step 4 handles paging or
		/// list input. The results of Pop and Push are returned unchanged.
		/// </summary>
		private bool ProNews()
		{
			formMan_.DrawAllForms();
			apdat_.resWindow_.seb[TYPE_SUGOROKU].Frame();
			// value2_ is an animation counter that wraps to 0 before reaching int overflow.
			value2_ = (XInt)(((int)value2_ + 1) % 2147483647);
			// value1_ records that sound 26 has played, so it plays once per form.
			if ((int)value1_ == 0)
			{
				value1_ = (XInt)1;
				apdat_.PlaySe(26);
			}
			if (processStep_ < 3)
			{
				frame_++;
				if (10 < frame_)
				{
					frame_ = 0;
					processStep_++;
				}
			}
			else if (processStep_ == 3)
			{
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || apdat_.IsPushSoftLabel(3))
				{
					processStep_ = 4;
				}
			}
			else if (processStep_ == 4)
			{
				frame_ = (frame_ + 1) % 20;
				if (mode_ == 0)
				{
					SetSoftLabel(0, 3);
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
					{
						// Adding pagesNum_ before the modulo keeps the result non-negative, so
						// pressing left on page 0 goes to the last page.
						page_ = (page_ - 1 + pagesNum_) % pagesNum_;
					}
					if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
					{
						page_ = (page_ + 1 + pagesNum_) % pagesNum_;
					}
					if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || (Config.DEBUG_CMD && canvas_.CheckKeyState(TYPE_USE_DRUG_ITEM)))
					{
						// Action moves forward a page; past the last page it closes the form
						// instead of wrapping.
						page_++;
						if (page_ >= pagesNum_)
						{
							return Pop();
						}
					}
					if (apdat_.IsPushSoftLabel(3))
					{
						return Pop();
					}
				}
				else if (mode_ == 1)
				{
					SetSoftLabel(0, 3);
					// The 7 rows and 16-pixel row height match the list drawn in DrawNews.
					SlipScrollControl(ary1_.Size(), 7, 16);
					if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || apdat_.IsPushSoftLabel(3))
					{
						return Pop();
					}
					// Key 2 replaces this form with the campaign form, but only while campaigns
					// are active; otherwise it falls through to return true.
					if (canvas_.CheckKeyPulse(2))
					{
						Vector<data.Campaign> activeCampaign = apdat_.player_.GetActiveCampaign();
						if (0 < activeCampaign.Size())
						{
							// With GameDefines.ISForShenHe set, this returns false without opening
							// anything; the same applies to the mail branch below.
							if (!GameDefines.ISForShenHe)
							{
								Pop();
								return Push(new SubForm(TYPE_CAMPAIGN));
							}
							return false;
						}
					}
					else if (apdat_.IsPushSoftLabel(TYPE_BUILD_INFO))
					{
						if (!GameDefines.ISForShenHe)
						{
							Pop();
							return Push(new SubForm(TYPE_OPEN_MAIL));
						}
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Renders by processStep_. Step 0 grows a translucent bar from the centre. Steps 1 to 3
		/// show the full bar with the notice card, which slides in during step 1 and blinks its
		/// prompt in step 3. Step 4 draws the full panel.
		/// </summary>
		private void DrawNews(Graphics g)
		{
			int offsetY = view_.GetGameHeight() / 2 - TYPE_BATTLE_OPTION;
			// A full-screen touch for key 4 is added except while the mode 1 list is interactive,
			// which adds per-row touches instead.
			if (mode_ != 1 || processStep_ != 4)
			{
				surface.GameView.AddTouch(4);
			}
			if (processStep_ == 0)
			{
				int gameWidth = view_.GetGameWidth();
				int barHeight = TYPE_BUILD_INFO;
				int centerX = gameWidth / 2;
				int centerY = TYPE_BATTLE_OPTION + MyFormBase.WINDOW_OFFSET_Y + offsetY;
				int openWidth = 1;
				int openHeight = 1;
				// Easing runs over 10 frames, so the bar grows from 1 pixel to full width and
				// TYPE_BUILD_INFO height.
				if (frame_ <= 10)
				{
					openWidth = bririlin.unity.graph.Graph.Easing(1, gameWidth, 10, frame_, TYPE_JOB_MASTER);
					openHeight = bririlin.unity.graph.Graph.Easing(1, barHeight, 10, frame_, TYPE_JOB_MASTER);
				}
				ext.util.Lib.FillAlpha(g, true, ext.util.Lib.GetColorOfRGB(TYPE_CAMPAIGN, 160, LIST_WINDOW_H), centerX - openWidth / 2, centerY - openHeight / 2, openWidth, openHeight);
				return;
			}
			if (processStep_ <= 3)
			{
				int centerX = view_.GetGameWidth() / 2;
				int centerY = TYPE_BATTLE_OPTION + MyFormBase.WINDOW_OFFSET_Y + offsetY;
				int barWidth = view_.GetGameWidth();
				int barHeight = TYPE_BUILD_INFO;
				ext.util.Lib.FillAlpha(g, true, ext.util.Lib.GetColorOfRGB(TYPE_CAMPAIGN, 160, LIST_WINDOW_H), centerX - barWidth / 2, centerY - barHeight / 2, barWidth, barHeight);
				int slideX = 0;
				if (processStep_ == 1 && frame_ < 10)
				{
					// During step 1 the card slides from 240 pixels to the right into its resting
					// place over 10 frames.
					slideX = bririlin.unity.graph.Graph.Easing(240, 0, 10, frame_, TYPE_JOB_MASTER);
				}
				DrawReceivedNews(g, slideX + (view_.GetGameWidth() / 2 - TYPE_BATTLE_OPTION) + TYPE_QUEST_CLEAR, TYPE_LOTTERY + offsetY, (int)value2_, 3 == processStep_);
				return;
			}
			if (processStep_ == 4)
			{
				// The origin centres a 188 by 225 area; later coordinates are relative to it,
				// including the negative y of the title box.
				g.SetOrigin((cfg.MyConfig.SCREEN_WIDTH - 188) / 2, (cfg.MyConfig.SCREEN_HEIGHT - 225) / 2);
				g.SetColor(TYPE_EGG_IN_ITEM, 33, 17);
				g.DrawRect(0f, 0f, 187f, 180f);
				g.SetColor(255, 217, TYPE_RANK_UP);
				g.DrawRect(1f, 1f, 185f, 178f);
				ext.util.Lib.FillGradationRectV(g, 2, 2, 184, 177, ext.util.Lib.GetColorOfRGB(200, 148, 10), ext.util.Lib.GetColorOfRGB(189, 160, TYPE_SOFUKO_SHOP), 4);
				g.SetColor(255, 255, 255);
				g.DrawString(newsHeadLine_, 94f, 22f, 2);
				apdat_.DrawBox(g, 10, TYPE_INFORMATION, 170, TYPE_CHEER_CMD_CHANGE);
				if (mode_ == 0)
				{
					textLay_.Draw(g, 23f, 46f, page_ * 18 * 6);
				}
				else
				{
					AddTouchSlipScroll(g, 10, TYPE_INFORMATION, 170, TYPE_CHEER_CMD_LVUP, 16, ary1_.Size(), 8);
					DrawSlipScroll(g, LIST_WINDOW_H, TYPE_BUILD_INFO, TYPE_CHEER_CMD_CHANGE, ary1_.Size(), 8);
					int lineY = TYPE_SET_SKILL;
					g.SetClip(10f, 36f, 170f, 118f);
					// Draws at most 8 rows from scrollValue_. Each row's y subtracts camY_, and
					// its click id ORs the row index into 131072.
					for (int i = scrollValue_; i < scrollValue_ + 7 + 1 && i < ary1_.Size(); i++)
					{
						lineY = TYPE_SET_SKILL + i * 16 - (int)camY_ + -20;
						g.SetColor(main.AppData.COLOR_FONT_BLACK);
						string line = (string)ary1_.ElementAt(i);
						g.DrawString(LF("9,,+2"), line, 94f, (float)lineY, 2);
						AddTouchSlipClick(g, 0, lineY, 188, 16, 131072 | i, false);
					}
					g.ClearClip();
				}
				apdat_.DrawSubBox(g, 8, -8, 172, 26);
				g.SetColor(255, 255, 255);
				if (mode_ == 0)
				{
					string title = Language.TranslateText("海賊船ニュース", true);
					// The page number and arrows appear only with more than one page; the arrows
					// shift by one pixel every 20 draws.
					if (1 < pagesNum_)
					{
						title = title + " " + (page_ + 1) + "/" + pagesNum_;
					}
					g.DrawString(title, 94f, -1f, 2);
					if (1 < pagesNum_)
					{
						apdat_.resCom_.DrawSeb(g, (float)(25 + draw_ / 20 % 2), 5f, 18, 0);
						apdat_.resCom_.DrawSeb(g, (float)(168 - draw_ / 20 % 2), 5f, 18, 1);
					}
				}
				else
				{
					g.DrawString(LT("おしらせ"), 94f, -1f, 2);
				}
				apdat_.resWindow_.DrawSeb(g, 24f, -4f, 19, 0);
				apdat_.resWindow_.DrawSeb(g, 130f, -4f, 19, 1);
				data.Job job = apdat_.jobList_[0];
				job.DrawSample(g, 0, 10, 157, 5, (int)value2_ % apdat_.resBody_.seb[5].GetMaxFrame());
				job.DrawSample(g, 1, 179, 157, 6, (int)value2_ % apdat_.resBody_.seb[6].GetMaxFrame());
				Vector<data.Campaign> activeCampaign = apdat_.player_.GetActiveCampaign();
				// The badge is 8 pixels wider outside Japanese mode.
				int badgeWidth = TYPE_MOVIE_STAMINA + ((!Jp()) ? 8 : 0);
				g.SetColor(255, LIST_WINDOW_W, TYPE_WHARF_SMITH_2);
				g.DrawRect(32f, 157f, badgeWidth - 1, 21f);
				g.SetColor(149, TYPE_NET_BATTLE_ENTRANCE, 28);
				g.DrawRect(33f, 158f, badgeWidth - 2 - 1, 19f);
				// The fill switches between two colours every 12 loop counts.
				g.SetColor(((loopCounter_ / 12 % 2 != 0) ? Graphics.GetColorOfRGB(255, 149, TYPE_BUILD_WHARF_BLOCK) : Graphics.GetColorOfRGB(255, 212, 75)));
				g.FillRect(34f, 159f, badgeWidth - 4, 18f);
				g.SetColor(255, 255, 255);
				g.DrawStringBold(LF("10,-4,+2"), LT("開催中ｷｬﾝﾍﾟｰﾝ"), 41f, 162f, Graphics.GetColorOfRGB(TYPE_ALL_SIGNAL, TYPE_TREASURE_LV_UP_DIALOG, 4));
				if (activeCampaign.Size() == 0)
				{
					g.SetColor(255, 255, 255);
					g.DrawStringBold(LF("10,+2,+2"), LT("なし"), (float)(32 + badgeWidth - 5 - 14), 162f, Graphics.GetColorOfRGB(TYPE_ALL_SIGNAL, TYPE_TREASURE_LV_UP_DIALOG, 4), 2);
				}
				else
				{
					if (Jp())
					{
						apdat_.DrawNumImage(g, 27, (long)activeCampaign.Size(), 139, 162, 0, 4);
						g.SetColor(255, 255, 255);
						g.DrawStringBold("件", 142f, 162f, Graphics.GetColorOfRGB(TYPE_ALL_SIGNAL, TYPE_TREASURE_LV_UP_DIALOG, 4));
					}
					else
					{
						apdat_.DrawNumImage(g, 27, (long)activeCampaign.Size(), 151, 162, 0, 2);
						g.SetColor(255, 255, 255);
					}
					// The badge is only touchable while campaigns are active.
					surface.GameView.AddTouch(g, 4, 32, 157, badgeWidth, 22, 1);
				}
			}
		}
		/// <summary>
		/// Draws the notice card at (x, y). It is a framed 163 by 36 box with two bobbing sprites
		/// clipped inside and a title chosen by mode_. When blink is set, a prompt icon shows on
		/// alternate 12-frame spans of frame.
		/// </summary>
		private void DrawReceivedNews(Graphics g, int x, int y, int frame, bool blink)
		{
			g.SetColor(TYPE_QUEST_CLEAR, TYPE_EGG_LIST, 77);
			g.DrawRect(x, y, 163f, 36f);
			g.SetColor(220, 194, TYPE_FINAL_EVO_LIST);
			g.DrawRect(x + 1, y + 1, 161f, 34f);
			g.SetColor(141, TYPE_FINAL_EVO_LIST, TYPE_OPEN_LAND_AREA);
			g.FillRect(x + 2, y + 2, 160f, 33f);
			g.SetClip(x + 2, y + 2, 160f, 33f);
			g.SetColor(TYPE_NET_BATTLE_RANK, 173, 242);
			g.FillRect(x + 2, y + 32, 160f, 3f);
			apdat_.resWindow_.DrawSeb(g, (float)(x + 6), (float)(y + 19 + frame / 12 % 2), 20, 0);
			apdat_.resWindow_.DrawSeb(g, (float)(x + TYPE_DEBUG_CAMPAIGN_LOG), (float)(y + 6 - frame / 12 % 2), 20, 1);
			g.ClearClip();
			g.SetColor(255, 255, 255);
			if (mode_ == 0)
			{
				g.DrawString(Language.TranslateText("海賊船ニュース", true), (float)(x + TYPE_SURVEY_CLEAR), (float)(y + 5), 2);
				g.DrawString(Language.TranslateText("最新号到着", true), (float)(x + TYPE_SURVEY_CLEAR), (float)(y + 21), 2);
			}
			else
			{
				g.DrawString(Language.TranslateText("今日のおしらせ", true), (float)(x + TYPE_SURVEY_CLEAR), (float)(y + 5 + 8), 2);
			}
			if (blink && frame / 12 % 2 == 0)
			{
				apdat_.resCom_.DrawSeb(g, (float)(x + 159 - 5), (float)(y + 31 - 2), 20, 0);
			}
		}
		public static SubForm MakeTalkForm(int msgID, int charType, int talkChar)
		{
			return MakeTalkForm(msgID, charType, talkChar, string.Empty, null);
		}
		public static SubForm MakeTalkForm(int msgID, int charType, int talkChar, string rep)
		{
			return MakeTalkForm(msgID, charType, talkChar, rep, null);
		}
		/// <summary>
		/// Looks up talk msgID. A charType of -99 takes the speaker from the talk's charIndex_:
		/// element 0 as type, and element 1 (or 0 if absent) as character. msgID 7 also sends a
		/// "getship" play-data event.
		/// </summary>
		public static SubForm MakeTalkForm(int msgID, int charType, int talkChar, string rep, string name)
		{
			AppData instance = AppData.GetInstance();
			data.Talk talk = instance.talkList_[msgID];
			int resolvedCharType = charType;
			int resolvedTalkChar = talkChar;
			if (msgID == 7)
			{
				Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("getship");
			}
			if (charType == -99 && 0 < talk.charIndex_.Length)
			{
				resolvedCharType = talk.charIndex_[0];
				resolvedTalkChar = ((1 >= talk.charIndex_.Length) ? 0 : talk.charIndex_[1]);
			}
			return MakeTalkForm(talk.txt_, rep, resolvedCharType, resolvedTalkChar, name);
		}
		public static SubForm MakeTalkForm(int talkType, string txt, string rep)
		{
			return MakeTalkForm(txt, rep, talkType, -1, string.Empty);
		}
		/// <summary>
		/// Builds a talk form (type 0). rep is substituted into txt, which is split on tabs into
		/// pieces; name goes into text_, and the layout starts on textAry_[textIdx_].
		/// </summary>
		public static SubForm MakeTalkForm(string txt, string rep, int talkType, int talkChar, string name)
		{
			AppData instance = AppData.GetInstance();
			txt = instance.Replace(txt, rep);
			SubForm subForm = new SubForm();
			subForm.talkArg_ = rep;
			subForm.type_ = 0;
			subForm.x_ = 0;
			subForm.y_ = 0;
			subForm.select_ = 0;
			subForm.talkType_ = talkType;
			subForm.humanCharaIndex_ = talkChar;
			subForm.textAry_ = StringUtil.Split(txt, "\t", true);
			subForm.text_ = name;
			subForm.textLay_ = MyFormBase.CreateTextLayout(172, TYPE_OPEN_LAND_AREA, 3000, Graphics.GetColorOfRGB(7, 7, 7), 4, subForm.textAry_[subForm.textIdx_]);
			if (Config.DEBUG)
			{
				subForm.textLay_.SetTextCheckSize(-1);
			}
			return subForm;
		}
		/// <summary>
		/// While a piece is still appearing, an action press flushes it. Once it has ended, a press
		/// loads the next tab-split piece, and after the last piece the form is popped.
		/// </summary>
		private bool ProTalk()
		{
			if (Config.DEBUG && cfg.MyConfig.noTalk_)
			{
				return Pop();
			}
			textLay_.Frame();
			if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || (Config.DEBUG_CMD && canvas_.CheckKeyState(TYPE_USE_DRUG_ITEM)))
			{
				if (textLay_.IsEnd())
				{
					textIdx_++;
					if (textIdx_ < textAry_.Length)
					{
						textLay_.SetText(textAry_[textIdx_]);
					}
					else
					{
						return Pop();
					}
				}
				else
				{
					textLay_.Flush();
				}
			}
			return true;
		}
		/// <summary>
		/// talkType_ chooses the speaker portrait and name: 0 the operator, 1 the player's king, 2
		/// and -96 a character (-96 uses its other name), -97 an enemy, 3 a resident, and -98 and 4
		/// fixed sprites. humanCharaIndex_ indexes the matching list, and any other type leaves the
		/// name empty.
		/// </summary>
		private void DrawTalk(Graphics g)
		{
			apdat_.DrawWindow(g, LIST_WINDOW_W, TYPE_MEDAL_HISTORY_2, 0, MyFormBase.WINDOW_OFFSET_Y, Language.TranslateText("会話ウィンドウ", true), true, true, true);
			apdat_.DrawBox(g, 12, 19, 208, 77);
			textLay_.Draw(g, 31f, 27f);
			// The continue icon appears only once the current piece has finished displaying.
			if (textLay_.IsEnd())
			{
				apdat_.resCom_.seb[20].Frame();
				apdat_.resCom_.DrawSeb(g, 205f, 87f, 20);
			}
			apdat_.resWindow_.DrawSeb(g, 180f, 93f, 2);
			g.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
			string text = string.Empty;
			if (talkType_ == 0)
			{
				text = data.Talk.operatorName;
				apdat_.resGame_.seb[4].Frame();
				apdat_.resGame_.DrawSeb(g, 195f, 116f, 4);
			}
			else if (talkType_ == 1)
			{
				text = LT("<0>の王", apdat_.player_.saveName_);
				game.Player.DrawMyKingWait(g, 195, TYPE_QUEST_BATTLE, true);
			}
			else if (talkType_ == 2 || -96 == talkType_)
			{
				data.CharModel charModel = apdat_.charList_[humanCharaIndex_];
				text = charModel.name_;
				if (talkType_ == -96)
				{
					text = charModel.anotherName_;
				}
				charModel.Draw(g, 195f, 116f, 6, loopCounter_ % apdat_.resBody_.seb[6].GetMaxFrame());
			}
			else if (-97 == talkType_)
			{
				data.EnemyModel enemyModel = apdat_.enemyModelList_[humanCharaIndex_];
				text = enemyModel.name_;
				enemyModel.Draw(g, 195, TYPE_QUEST_BATTLE, 0, 3, loopCounter_ % apdat_.resEnemy_.seb[3].GetMaxFrame());
			}
			else if (3 == talkType_)
			{
				data.Resident resident = apdat_.residentList_[humanCharaIndex_];
				text = resident.name_;
				resident.Draw(g, 195, TYPE_QUEST_BATTLE);
			}
			else if (-98 == talkType_)
			{
				apdat_.resWindow_.DrawSeb(g, 195f, 118f, 77, loopCounter_ % apdat_.resWindow_.seb[77].GetMaxFrame());
				text = Language.TranslateText("ワイロ商会", true);
			}
			else if (4 == talkType_)
			{
				apdat_.resWindow_.DrawSeb(g, 195f, 118f, TYPE_ALL_SIGNAL, loopCounter_ % apdat_.resWindow_.seb[TYPE_ALL_SIGNAL].GetMaxFrame());
				text = Language.TranslateText("ハム姫", true);
			}
			g.SetColor(255, 255, 255);
			g.DrawString(LF("10,-14,+1"), text, 114f, 102f, 2);
			surface.GameView.AddTouch(4);
		}
		private void InitNewGame()
		{
		}
		private bool ProNewGame()
		{
			return true;
		}
		private void DrawNewGame(Graphics g)
		{
		}
		/// <summary>
		/// All friend-list forms are type 15; mode_ selects the variant set up in InitFriendList.
		/// This one, mode 3, is for item use.
		/// </summary>
		public static SubForm CreateUseItemFriendList(game.Human focus, data.ItemData item)
		{
			SubForm subForm = new SubForm(15);
			subForm.mode_ = 3;
			// focus is kept so InitFriendList can open on that human's page and row; it is cleared
			// there.
			subForm.@object_ = focus;
			subForm.useItem_ = item;
			return subForm;
		}
		public static SubForm CreateFriendGoodBye()
		{
			SubForm subForm = new SubForm(15);
			subForm.mode_ = 2;
			return subForm;
		}
		public static SubForm CreateFriendListSelect(int index)
		{
			SubForm subForm = new SubForm(15);
			subForm.mode_ = 1;
			subForm.value2_ = (XInt)index;
			return subForm;
		}
		public static SubForm CreateFriendList()
		{
			return new SubForm(15)
			{
				mode_ = 0
			};
		}
		public static SubForm CreateMonsterList()
		{
			return new SubForm(15)
			{
				mode_ = 4
			};
		}
		private void InitFriendList()
		{
			ary2_ = new Vector();
			if (mode_ == 3)
			{
			}
			else if (mode_ == 2)
			{
				apdat_.eventList_[158].ExeEvent();
				ary2_.AddElement(friendCommand[3]);
				ary2_.AddElement(friendCommand[5]);
				ary2_.AddElement(friendCommand[6]);
			}
			else
			{
				ary2_.AddElement(friendCommand[0]);
				ary2_.AddElement(friendCommand[8]);
				ary2_.AddElement(friendCommand[1]);
				ary2_.AddElement(friendCommand[2]);
				ary2_.AddElement(friendCommand[3]);
			}
			friendList_ = GetFriendList();
			if (mode_ == 3)
			{
				if (@object_ != null)
				{
					bool found = false;
					// Compares entries by reference across all pages and stops at the first match,
					// then updates the scroll for that page's size.
					for (int i = 0; i < friendList_.Length && !found; i++)
					{
						for (int j = 0; j < friendList_[i].Size() && !found; j++)
						{
							if (friendList_[i].ElementAt(j) == @object_)
							{
								page_ = i;
								select_ = j;
								ScrollUpdate(friendList_[i].Size(), 4);
								found = true;
							}
						}
					}
				}
			}
			else if (mode_ != 0)
			{
				page_ = 1;
			}
			if (mode_ == 1)
			{
				Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("selFighter");
				page_ = 1;
				// Selection mode sorts page 1 using sort key 2, which is stored in value7_.
				value7_ = (XInt)2;
				SortCrewList(friendList_[1], (int)value7_);
			}
			if (mode_ == 4)
			{
				page_ = 2;
			}
			// Cleared after use, so a later mode 3 initialisation finds no focus unless it is set
			// again.
			@object_ = null;
		}
	}
}
