/*
 * Runs the build, shop and browse list for ship facilities, with one method for per-frame input
 * (ProBuild) and one for drawing (DrawBuild), kept in step through shared fields. processStep_
 * drives a small state machine: -1 picks buy or sell, 0 moves a cursor through a two-column list
 * of the category chosen in buildCategory_, and 1 picks a quantity for a shop trade. mode_ sets
 * how the list acts: 0 places, replaces or removes facilities on the game form, 1 trades them for
 * points, and 2 only shows them next to crew_. The list itself lives in buildList_, which ProBuild
 * fills when a shop mode is picked.
 */
using java.lang;
using bririlin.unity.secure;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using main;
using game.map;
using java.util;
using surface;
using ext.util;
using game;
namespace form
{

public partial class SubForm : MyFormBase , JRunnable
{
	/// <summary>
	/// Handles one frame of input and returns true to stay open, or the result of Pop, Push or
	/// ChangeCurrentForm when it leaves. The order matters: value1_ counts frames while text_ is
	/// non-empty and clears it once the count passes 20, so a message stays up for 21 calls to this
	/// method.
	/// </summary>
	private bool ProBuild()
	{
		formMan_.DrawAllForms();
		apdat_.resWindow_.seb[TYPE_EGG_HATCHIN_EVENT].Frame();
		if (text_ != null && 0 < StringEx.Length(text_))
		{
			value1_++;
			if (20 < (int)value1_)
			{
				value1_ = ((XInt)0);
				text_ = null;
			}
		}
		// Step -1 is the buy/sell choice: up or down flips value3_ between 0 (buy) and 1 (sell),
		// and action builds buildList_ for that choice.
		if (processStep_ == (-1))
		{
			// 選択待ち
			SetSoftLabel(0, 3);
			if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
			{
				value3_ = ((XInt)(((int)value3_ + 1) % 2));
			}
			if (canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				// 決定
				Vector vecTarget = new Vector();
				// One bin per category, indexed by each model's menuPos_, so menuPos_ must stay
				// below CATEGORY_STR.Length.
				Vector[] bins = new Vector[ShipInChipModel.CATEGORY_STR.Length];
				for (int n = 0; n < bins.Length; n++)
				{
					bins[n] = new Vector();
				}
				// The buy list skips models with find_ equal to 1 and models with no positive buy
				// price; the sell list skips models with no positive buy price or none owned.
				if ((int)value3_ == 0)
				{
					for (int idx = 0; idx < apdat_.shipInChipModel_.Length; idx++)
					{
						ShipInChipModel sicm = apdat_.shipInChipModel_[idx];
						if (sicm.find_ == 1)
						{
							continue;
						}
						if (sicm.GetBuyPoint() <= 0)
						{
							continue;
						}
						bins[sicm.menuPos_].AddElement(new JInteger(idx));
					}
				}
				else
				{
					if ((int)value3_ == 1)
					{
						for (int idx = 0; idx < apdat_.shipInChipModel_.Length; idx++)
						{
							ShipInChipModel sicm = apdat_.shipInChipModel_[idx];
							if (sicm.GetBuyPoint() <= 0 || sicm.GetNum() <= 0)
							{
								continue;
							}
							bins[sicm.menuPos_].AddElement(new JInteger(idx));
						}
					}
				}
				// Bubble sort of each bin by ascending sortID_. Swaps happen only on a strict
				// greater-than, so equal sortIDs keep their model-index order.
				for (int cat = 0; cat < bins.Length; cat++)
				{
					vecTarget = bins[cat];
					for (int i = 0; i < vecTarget.Size() - 1; i++)
					{
						for (int j = vecTarget.Size() - 1; j > i; j--)
						{
							if (apdat_.shipInChipModel_[((JInteger)vecTarget.ElementAt(j - 1)).IntValue()].sortID_ > apdat_.shipInChipModel_[((JInteger)vecTarget.ElementAt(j)).IntValue()].sortID_)
							{
								object temp = vecTarget.ElementAt(j);
								vecTarget.SetElementAt(vecTarget.ElementAt(j - 1), j);
								vecTarget.SetElementAt(temp, j - 1);
							}
						}
					}
				}
				// Each entry becomes {owned count, model index}. Entry[0] is the count the grid
				// shows and is updated in place after a trade; addNum is zero, so no leading slots
				// are reserved.
				buildList_ = new int[ShipInChipModel.CATEGORY_STR.Length][][];
				for (int cat = 0; cat < bins.Length; cat++)
				{
					int addNum = 0;
					buildList_[cat] = new int[bins[cat].Size() + addNum][];
					for (int m = 0; m < bins[cat].Size(); m++)
					{
						int sicmId = ((JInteger)bins[cat].ElementAt(m)).IntValue();
						buildList_[cat][m + addNum] = new int[]{apdat_.shipInChipModel_[sicmId].GetNum(), sicmId};
					}
				}
				// Moving to step 0 here means a later cancel in mode 1 comes back to this buy/sell
				// choice.
				SetShopFukidashi(Language.TranslateText("いらっしゃい", true));
				processStep_ = 0;
				return true;
			}
			if (apdat_.IsPushSoftLabel(3))
			{
				apdat_.eventList_[149].ExeEvent();
				return Pop();
			}
		}
		else
		{
			if (processStep_ == 0)
			{
				// In mode 2 the cursor moves but nothing can be chosen. Only cancel acts.
				if (mode_ == 2)
				{
					// 参照モード
					SetSoftLabel(0, 3);
					// The last selectable index is at least 5 and always odd, so both columns have
					// a cell in the last row. With 4 entries it stays 5; with 7 entries, 6 rounds
					// up to 7; with 9 entries it is 8, rounded up to 9.
					int maxSelect = 5;
					if (buildList_[buildCategory_].Length - 1 > maxSelect)
					{
						maxSelect = buildList_[buildCategory_].Length - 1;
					}
					if (maxSelect % 2 == 0)
					{
						maxSelect++;
					}
					if (canvas_.CheckKeyRepeat(Def.KY_UP))
					{
						if (select_ - 2 >= 0)
						{
							select_ -= 2;
						}
						else
						{
							// Going up from the top row wraps to the bottom while keeping the
							// column: select_ 1 with max 7 goes to 7, and select_ 0 goes to 7 and
							// then down to 6 so it matches the even column.
							int mod = select_ % 2;
							select_ = maxSelect;
							if (select_ % 2 != mod)
							{
								select_ = AppData.ClampMin(select_ - 1, 0);
							}
						}
					}
					if (canvas_.CheckKeyRepeat(Def.KY_DOWN))
					{
						if (select_ + 2 <= maxSelect)
						{
							select_ += 2;
						}
						else
						{
							// Going down from the bottom row wraps to the top in the same column:
							// from 7 it goes to 0, and because the parity differs it then moves to
							// 1.
							int mod = select_ % 2;
							select_ = 0;
							if (select_ % 2 != mod)
							{
								select_ = AppData.ClampMax(select_ + 1, maxSelect);
							}
						}
					}
					if (canvas_.CheckKeyRepeat(Def.KY_LEFT) || canvas_.CheckKeyRepeat(Def.KY_RIGHT))
					{
						select_ = (select_ + 1) % 2;
					}
					// スクロール制御
					SlipScrollUpdate(select_, maxSelect, 6, TYPE_OPEN_QUEST, 2);
					if (apdat_.IsPushSoftLabel(3))
					{
						return Pop();
					}
				}
				else
				{
					// 通常
					SetSoftLabel(14, 3);
					// The 2048 key pulse flips save_.ints[14] between 0 and 1, only in mode 0.
					// While it is 0, DrawBuild shows know icons and parameter strips, and a type-4
					// build shows a hint popup.
					if (mode_ == 0 && canvas_.CheckKeyPulse(2048))
					{
						apdat_.save_.ints[14] = apdat_.save_.ints[14] != 0?0:1;
					}
					int maxSelect = 5;
					if (buildList_[buildCategory_].Length - 1 > maxSelect)
					{
						maxSelect = buildList_[buildCategory_].Length - 1;
					}
					if (maxSelect % 2 == 0)
					{
						maxSelect++;
					}
					int arrowType = 0;
					if (canvas_.CheckKeyRepeat(Def.KY_UP))
					{
						if (select_ - 2 >= 0)
						{
							select_ -= 2;
						}
						else
						{
							int mod = select_ % 2;
							select_ = maxSelect;
							if (select_ % 2 != mod)
							{
								select_ = AppData.ClampMin(select_ - 1, 0);
							}
						}
					}
					if (canvas_.CheckKeyRepeat(Def.KY_DOWN))
					{
						if (select_ + 2 <= maxSelect)
						{
							select_ += 2;
						}
						else
						{
							int mod = select_ % 2;
							select_ = 0;
							if (select_ % 2 != mod)
							{
								select_ = AppData.ClampMax(select_ + 1, maxSelect);
							}
						}
					}
					// Left in the right column, or right in the left column, moves within the row.
					// Pressing past the edge sets arrowType to change category instead.
					if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
					{
						if (select_ % 2 == 1)
						{
							select_--;
						}
						else
						{
							arrowType = -1;
						}
					}
					if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
					{
						if (select_ % 2 == 0)
						{
							select_++;
						}
						else
						{
							arrowType = 1;
						}
					}
					if (arrowType != 0)
					{
						// Adding 3 keeps the sum positive, so the three categories wrap: category
						// 0 with -1 gives (0-1+3)%3 = 2. The scroll, camera and cursor reset, and
						// switching left puts the cursor on select_ 1, the right column of the new
						// list's top row.
						buildCategory_ = (buildCategory_ + arrowType + 3) % 3;
						scrollValue_ = 0;
						camY_ = 0;
						select_ = 0;
						ResetSlipCameraValue();
						if (arrowType == -1)
						{
							select_++;
						}
					}
					// スクロール制御
					SlipScrollUpdate(select_, maxSelect, 6, TYPE_OPEN_QUEST, 2);
					if (canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						// Lib.CheckLength guards select_, since the cursor can rest on the padded
						// empty cells beyond the list.
						if (Lib.CheckLength(buildList_[buildCategory_], select_))
						{
							int[] isa = buildList_[buildCategory_][select_];
							if (mode_ == 0)
							{
								// 設置
								apdat_.player_.EventFlagOff(6);
								// In mode 0, a negative entry[0] is an action code and not a
								// count: -1 removes one spot, -2 replaces, and -3 removes an area.
								// Each hands control to frmGame_. If DestructMode returns false,
								// the frame just goes on.
								if (isa[0] == (-1))
								{
									// 撤去（１カ所）
									if (apdat_.frmGame_.DestructMode(isa[1]))
									{
										return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
									}
								}
								else
								{
									if (isa[0] == (-2))
									{
										// 差し替え
										if (apdat_.player_.GetMoney() < 20)
										{
											apdat_.eventList_[TYPE_CAMERA_MOVE_TO_EVENT].ExeEvent();
											return true;
										}
										apdat_.frmGame_.ReplaceMode(isa[1]);
										return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
									}
									else
									{
										if (isa[0] == (-3))
										{
											// 区画撤去
											apdat_.frmGame_.AreaDestruct(isa[1]);
											return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
										}
										else
										{
											// 建築
											ShipInChipModel model = apdat_.shipInChipModel_[isa[1]];
											// When money is short, event TYPE_CAMERA_MOVE_TO_EVENT
											// runs and the list stays open. If the funds are there
											// but BuildMode refuses, nothing happens this frame.
											if (apdat_.player_.GetMoney() < model.buildCost_.Get())
											{
												apdat_.eventList_[TYPE_CAMERA_MOVE_TO_EVENT].ExeEvent();
												return true;
											}
											if (apdat_.frmGame_.BuildMode(isa[1]))
											{
												// The switch to the game form happens before the
												// popups are reset, so only the hint or the model's
												// explain_ popup is shown after the build starts.
												apdat_.frmGame_.buildEffectWait_ = 0;
												formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
												apdat_.RemoveAllPopup();
												if (model.type_ == 4 && apdat_.save_.ints[14] == 0)
												{
													apdat_.AddPopup(Language.TranslateText("<co=40,160,60>緑枠</co>は立寄りやすい範囲です", true), -1, TYPE_JOB_MASTER);
												}
												else
												{
													apdat_.AddPopup(model.explain_);
												}
												return true;
											}
										}
									}
								}
							}
							else
							{
								if (mode_ == 1)
								{
									// 売買
									if (!Lib.CheckLength(apdat_.shipInChipModel_, isa[1]))
									{
										return true;
									}
									ShipInChipModel model = apdat_.shipInChipModel_[isa[1]];
									selectX_ = 1;
									selectY_ = 0;
									// When buying, value2_ becomes the largest count the points
									// pay for. With 250 points and a price of 60, 250/60 gives 4.
									// When selling, value2_ becomes the count owned. Step 1 then
									// caps selectX_ at value2_.
									if ((int)value3_ == 0)
									{
										if (model.GetBuyPoint() <= apdat_.player_.GetBririlinPoint())
										{
											value2_ = ((XInt)(apdat_.player_.GetBririlinPoint() / model.GetBuyPoint()));
											processStep_ = 1;
											return true;
										}
										SetShopFukidashi(Language.TranslateText("ポイントがたりないよ", true));
										return true;
									}
									else
									{
										if ((int)value3_ == 1)
										{
											if (0 < model.GetNum())
											{
												value2_ = ((XInt)model.GetNum());
												processStep_ = 1;
												return true;
											}
											SetShopFukidashi(Language.TranslateText("持ってないよ", true));
											return true;
										}
									}
								}
							}
						}
					}
					else
					{
						// The info view opens only for real model entries (entry[0] of zero or
						// more). Type_ 0 models open nothing.
						if (apdat_.IsPushSoftLabel(14) && select_ < buildList_[buildCategory_].Length)
						{
							int[] isb = buildList_[buildCategory_][select_];
							if (0 <= isb[0] && Lib.CheckLength(apdat_.shipInChipModel_, isb[1]))
							{
								if (apdat_.shipInChipModel_[isb[1]].type_ == 0)
								{
									// カスタムデザイン
									return true;
								}
								return Push(CreateBuildInfo(new ShipInBuild(apdat_.shipInChipModel_[isb[1]].id_)));
							}
						}
					}
					if (apdat_.IsPushSoftLabel(3))
					{
						// Cancel in the shop goes back to the buy/sell choice, while the other
						// modes clear event flag 6 and close the form.
						if (mode_ == 1)
						{
							processStep_ = -1;
							return true;
						}
						apdat_.player_.EventFlagOff(6);
						return Pop();
					}
				}
			}
			else
			{
				// Step 1 picks a quantity: left and right cycle selectX_ through 1 to value2_ with
				// wraparound, and up or down switch selectY_ between the quantity row (0) and the
				// confirm row (1).
				if (processStep_ == 1)
				{
					// 数選択
					SetSoftLabel(0, 3);
					if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
					{
						selectX_--;
						if (selectX_ < 1)
						{
							selectX_ = (int)value2_;
						}
					}
					else
					{
						if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
						{
							selectX_++;
							if ((int)value2_ < selectX_)
							{
								selectX_ = 1;
							}
						}
					}
					if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
					{
						selectY_ = (selectY_ + 1) % 2;
					}
					if (canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						// Action on the quantity row only moves to confirm, so a trade always
						// needs two presses.
						if (selectY_ == 0)
						{
							selectY_ = 1;
							return true;
						}
						else
						{
							int[] isa = buildList_[buildCategory_][select_];
							ShipInChipModel model = apdat_.shipInChipModel_[isa[1]];
							if ((int)value3_ == 0)
							{
								// A purchase is refused if it would take the owned count above 99.
								// Points are not checked again here, because value2_ already
								// limited selectX_ to what was affordable when step 1 began.
								if (99 < model.GetNum() + selectX_)
								{
									SetShopFukidashi(Language.TranslateText("最大を超えちゃうよ", true));
									return true;
								}
								model.Add(selectX_);
								// entry[0] is changed by the same amount as the model, so the
								// count shown in the grid stays right without rebuilding
								// buildList_.
								isa[0] += selectX_;
								apdat_.PlaySe(24);
								apdat_.player_.AddBririlinPoint(-(model.GetBuyPoint() * selectX_));
							}
							else
							{
								if ((int)value3_ == 1)
								{
									model.Add(-selectX_);
									isa[0] -= selectX_;
									apdat_.PlaySe(20);
									apdat_.player_.AddBririlinPoint(model.GetSalePoint() * selectX_);
								}
							}
							processStep_ = 0;
							SetShopFukidashi(Language.TranslateText("まいどー", true));
							return true;
						}
					}
					if (apdat_.IsPushSoftLabel(3))
					{
						processStep_ = 0;
						return true;
					}
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Draws the current step; touch regions, the scroll bar and the cursor are added only when
	/// current is true and processStep_ is 0.
	/// </summary>
	private void DrawBuild(Graphics g, bool current)
	{
		if (processStep_ == (-1))
		{
			DrawSubCommandBox(g, wharfArea_.GetBlock().name_, new string[]{Language.TranslateText("買う", true), Language.TranslateText("売る", true)}, (int)value3_, 1048576);
			return;
		}
		bool ready = processStep_ == 0;
		// Modes 1 and 2 get a window 8 pixels shorter than mode 0.
		int h = 191 + (mode_ != 0?-8:0);
		DrawWindowBase(g, LIST_WINDOW_W, h, 0, 0, string.Empty, 8, true);
		if (mode_ == 1)
		{
			int ox = g.GetOriginX();
			int oy = g.GetOriginY();
			// The origin is moved to the centre of a 240-pixel square area for the point box and
			// then restored, so later drawing keeps its own origin.
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			apdat_.player_.DrawBririlinPointBox(g, 152, 0);
			g.SetOrigin(ox, oy);
			if ((int)value3_ == 0 && apdat_.player_.CheckWeeklyBonus(17))
			{
				apdat_.resGame_.DrawSeb(g, 114, -23, TYPE_SURVEY_CLEAR);
			}
		}
		if (mode_ == 2)
		{
			// 参照モード
			// 装飾レベル・好き嫌い
			int w = -93;
			if (crew_ is Character)
			{
				g.SetClip(108 + w, -4, 25, 19);
				// The crew animation frame is loopCounter_ modulo the sheet's frame count, so it
				// loops, and the clip limits the portrait to a small box.
				crew_.Draw(g, 121 + w, 17, 0, TYPE_GOOD_BYE, loopCounter_ % apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());
				g.ClearClip();
			}
			int x2 = TYPE_BUILD_INFO;
			int y2 = (-2);
			int width = 176;
			int height_2 = 14;
			g.SetColor(255, 255, 255);
			TextLayout.Draw(g, LT("<0>の好きな施設", crew_.GetName()), x2, y2, width, height_2, Graphics.GetColorOfRGB(255, 255, 255), 0, TYPE_PRIZE_TERM_LIST);
		}
		else
		{
			// 建築カテゴリ
			for (int i = 0; i < ShipInChipModel.CATEGORY_STR.Length; i++)
			{
				apdat_.resWindow_.DrawSeb(g, 13 + (i * TYPE_WHARF_SMITH) + 26, -4, TYPE_PRIZE_TERM_LIST, i == buildCategory_?0:1);
				g.SetColor(i != buildCategory_?Graphics.GetColorOfRGB(234, 208, 150):Graphics.GetColorOfRGB(TYPE_WEB, TYPE_NET_BATTLE, TYPE_INSTALL_BONUS));
				g.DrawString(ShipInChipModel.CATEGORY_STR[i], TYPE_DECIDE_NEW_FRIEND + i * TYPE_WHARF_SMITH + 26, 13 - 14, 2);
				if (current)
				{
					if (ready)
					{
						// Each tab's touch code puts the category index in its low bits (327680 |
						// i).
						surface.GameView.AddTouch(g, 3, 13 + (i * TYPE_WHARF_SMITH) + 26, -4, 52, 18, 327680 | i, TouchOption.Create().Margin(0, 0, 30, 0));
					}
				}
				if (mode_ == 0)
				{
					// In mode 0 a tab gets a marker if any non-null model in its category has
					// find_ other than 1 and new_ other than 1.
					bool newFlag = false;
					for (int j = 0; j < apdat_.shipInChipModel_.Length; j++)
					{
						if (apdat_.shipInChipModel_[j] == null || apdat_.shipInChipModel_[j].find_ == 1 || apdat_.shipInChipModel_[j].new_ == 1)
						{
							continue;
						}
						if (apdat_.shipInChipModel_[j].Category() == i)
						{
							newFlag = true;
							break;
						}
					}
					if (newFlag)
					{
						apdat_.resCom_.DrawSeb(g, 13 + (i * TYPE_WHARF_SMITH) + 26 + 1, -4 - 3, 13);
					}
				}
			}
			if (current)
			{
				if (ready)
				{
					DrawLRArrow(g, TYPE_BUILD_INFO, 5, 146 + 8);
				}
			}
		}
		if (mode_ == 1)
		{
			// 売買リストの説明
			apdat_.resWindow_.DrawSeb(g, 25, 14, TYPE_EGG_HATCHIN_EVENT);
			if (text_ != null && 0 < StringEx.Length(text_))
			{
				apdat_.resCom_.DrawSeb(g, 32, -4, TYPE_NET_BATTLE);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(text_, 120, -2, 2);
			}
		}
		// The scroll content size is at least 6 cells and rounded up to an even count, so 7
		// entries give 8 and 3 entries give 6.
		int itemNum = buildList_[buildCategory_].Length;
		if (itemNum < 6)
		{
			itemNum = 6;
		}
		if (itemNum % 2 == 1)
		{
			itemNum++;
		}
		if (current)
		{
			if (ready)
			{
				// スクロールタッチ
				AddTouchSlipScroll(g, 20, 18, 190, 162, TYPE_OPEN_QUEST, itemNum, 8, 2);
				// スクロールバー
				DrawSlipScroll(g, 219, 20, 160, itemNum, 8, select_, scrollValue_, 2);
			}
		}
		g.SetClip(20f, 18f, 190f, 162f);
		// Eight cells (four rows of two) are drawn from scrollValue_ on. An even pos is the left
		// column and row is pos/2, which matches the parity rule the cursor follows in ProBuild.
		for (int pos = scrollValue_;pos < scrollValue_ + 6 + 2; pos++)
		{
			int col = pos % 2;
			int row = pos / 2;
			int[] area = Lib.ClipArea(g, col * TYPE_AUTO_SAVE + 20, row * TYPE_OPEN_QUEST + 18 - (int)camY_, TYPE_NET_RANK_UP, TYPE_WHARF_SMITH);
			if (area == null)
			{
				continue;
			}
			int drawX = col * TYPE_AUTO_SAVE + 20;
			int drawY = row * TYPE_OPEN_QUEST + 18 - (int)camY_;
			apdat_.resWindow_.DrawSeb(g, drawX, drawY, 33, pos == select_?0:1);
			if (current)
			{
				if (ready)
				{
					// The cell touch code carries pos in its low bits (131072 | pos). The last
					// argument is false only in mode 2.
					AddTouchSlipClick(g, drawX, drawY, TYPE_NET_RANK_UP, TYPE_WHARF_SMITH, 131072 | pos, !(mode_ == 2));
				}
			}
			// Cells past the end of the list draw only their empty frame. ClipRect here is paired
			// with the PopClip after the contents.
			if (pos < buildList_[buildCategory_].Length)
			{
				g.ClipRect(drawX, drawY, 94, 53, true);
				int[] info = buildList_[buildCategory_][pos];
				int x = drawX + 17;
				int y = drawY + 20;
				if (info[0] == (-1))
				{
					// 撤去
					apdat_.resGame_.DrawSeb(g, x, y, 0);
				}
				else
				{
					if (info[0] == (-2))
					{
						// 差し替え
						bool debug = apdat_.player_.GetMoney() < 20;
						if (debug)
						{
							g.SetRenderMode(0, 128, 0);
						}
						apdat_.resCom_.DrawSeb(g, x - 6, y - 12, TYPE_QUEST_CLEAR);
						if (debug)
						{
							g.SetRenderMode();
						}
					}
					else
					{
						if (info[0] == (-3))
						{
							// 区画
							apdat_.resGame_.DrawSeb(g, x, y, 0);
							for (int i2 = 0; i2 < Lib.DIR_LIST.Length; i2++)
							{
								int vx = Lib.DIR_LIST[i2][0];
								int vy = Lib.DIR_LIST[i2][1];
								// Each DIR_LIST step becomes an isometric offset of 30 pixels
								// across and 15 down per unit: (1,0) maps to (30,15) and (0,1) to
								// (-30,15), around the centre tile.
								int px = vx * 30 - vy * 30;
								int py = vy * 15 + vx * 15;
								apdat_.resGame_.DrawSeb(g, x + px, y + py, TYPE_WHARF_SHOP_EGG, 0);
							}
							g.SetColor(255, 0, 0);
							g.DrawStringBold(Language.TranslateText("範囲撤去", true), drawX + TYPE_WHARF_SHOP_SELECT, drawY + 8, Graphics.GetColorOfRGB(255, 255, 255), 2);
						}
						else
						{
							ShipInChipModel model = apdat_.shipInChipModel_[info[1]];
							bool noMoney = false;
							bool flag = false;
							// カイロ、設計図
							if (mode_ == 0)
							{
								noMoney = apdat_.player_.GetMoney() < model.buildCost_.Get();
								if ((int)(model.noNumLimit_) == 1 && model.GetNum() <= 0)
								{
									noMoney = true;
								}
							}
							else
							{
								if (mode_ == 1 && (int)(value3_) == 0)
								{
									noMoney = apdat_.player_.GetBririlinPoint() < model.GetBuyPoint();
								}
								else
								{
									if (mode_ == 2)
									{
										flag = model.find_ == 1;
										noMoney = model.workFlag_ == 1;
									}
								}
							}
							if (flag)
							{
								g.SetRenderMode(0, 0, 0);
								model.Draw(g, x, y);
								g.SetRenderMode();
							}
							else
							{
								if (noMoney)
								{
									g.SetRenderMode(0, 128, 0);
								}
								model.Draw(g, x, y);
								if (noMoney)
								{
									g.SetRenderMode();
								}
							}
							if (mode_ == 0)
							{
								apdat_.frmGame_.DrawNoHouseInfo(g, model, x + 6, y + 15);
								if (model.new_ == 0)
								{
									apdat_.resCom_.DrawSeb(g, drawX + 10 + 2, drawY + 4 + 2, 13);
								}
								if ((int)(model.noNumLimit_) == 1 && model.type_ != 0)
								{
									// The count shown is entry[0], the value ProBuild changes
									// after each trade.
									apdat_.DrawNumImage(g, TYPE_OPEN_QUEST, ":" + info[0], drawX + TYPE_NET_RANK_UP - 4, drawY + 4 + 2, 0, 4);
								}
								if (model.IsLvup() && apdat_.save_.ints[14] == 0)
								{
									int[] knowValue = model.GetKnowValue();
									if (knowValue != null)
									{
										AppData.DrawKnowIcon(g, knowValue[0], drawX + 2, drawY + 2);
									}
								}
								if (pos == select_ && model.IsLvup() && model.type_ != 0 && apdat_.save_.ints[14] == 0)
								{
									g.SetColor(160, 160, 160);
									g.DrawRect(drawX, drawY + TYPE_WHARF_SMITH - 17, 93, 16);
									Lib.FillAlpha(g, true, Lib.GetColorOfRGB(TYPE_GET_EVENT, TYPE_GET_EVENT, 255), drawX + 1, drawY + TYPE_WHARF_SMITH - 17 + 1, TYPE_NET_BATTLE_RESULT, 15, TYPE_MOVIE_STAMINA);
									g.SetColor(TYPE_JOB_MASTER, TYPE_JOB_MASTER, TYPE_JOB_MASTER);
									g.FillRect(drawX + 1, drawY + TYPE_WHARF_SMITH - 17 + 1, 20, 15);
									int paramDrawX = drawX + 2;
									int paramDrawY = drawY + TYPE_WHARF_SMITH - 17 + 2 - 1;
									ShipInChipModel.DrawParamIcon(g, (int)model.paramType_, paramDrawX + 1, paramDrawY);
									for (int effectIndex = 0; effectIndex < model.areaEffect_.Length; effectIndex++)
									{
										int[] areaEffect = XInt.ToArray(model.areaEffect_[effectIndex]);
										ShipInChipModel.DrawParamIcon(g, areaEffect[0], paramDrawX + 30 + effectIndex * 28, paramDrawY);
										apdat_.resCom_.DrawSeb(g, paramDrawX + 30 + effectIndex * 28 + 4 + 7, paramDrawY + 3, 30, 14);
									}
								}
							}
							else
							{
								if (mode_ == 1)
								{
									// 名前
									if (model.IsLvup())
									{
										int[] knowValue = model.GetKnowValue();
										if (knowValue != null)
										{
											AppData.DrawKnowIcon(g, knowValue[0], drawX + 2, drawY + 2);
										}
									}
									if ((int)(model.noNumLimit_) == 1 && model.type_ != 0)
									{
										apdat_.DrawNumImage(g, TYPE_OPEN_QUEST, ":" + info[0], drawX + TYPE_NET_RANK_UP - 4, drawY + 4 + 2, 0, 4);
									}
									g.SetColor(160, 160, 160);
									g.DrawRect(drawX, drawY + TYPE_WHARF_SMITH - 17, 93, 16);
									Lib.FillAlpha(g, true, Lib.GetColorOfRGB(TYPE_GET_EVENT, TYPE_GET_EVENT, 255), drawX + 1, drawY + TYPE_WHARF_SMITH - 17 + 1, TYPE_NET_BATTLE_RESULT, 15, TYPE_MOVIE_STAMINA);
									g.SetColor(TYPE_JOB_MASTER, TYPE_JOB_MASTER, TYPE_JOB_MASTER);
									g.FillRect(drawX + 1, drawY + TYPE_WHARF_SMITH - 17 + 1, 20, 15);
									apdat_.resWindow_.DrawSeb(g, drawX + 1 + 1, drawY + TYPE_WHARF_SMITH - 17 + 1, 75);
									// A buy price is passed as a negative number when the player's
									// points fall short, and selling shows the sale price instead.
									int num = model.GetBuyPoint() > apdat_.player_.GetBririlinPoint()?-model.GetBuyPoint():model.GetBuyPoint();
									if ((int)value3_ == 1)
									{
										num = model.GetSalePoint();
									}
									// カイロ
									Lib.DrawCommaNum(g, num, drawX + TYPE_EDIT_QUEST_FORCE, drawY + TYPE_WHARF_SMITH - 17 + 3, 4, ((sbyte)1), ((sbyte)1), ((sbyte)1));
								}
								else
								{
									if (mode_ == 2)
									{
										if (pos == select_)
										{
											g.SetColor(160, 160, 160);
											g.DrawRect(drawX, drawY + TYPE_WHARF_SMITH - 17, 93, 16);
											Lib.FillAlpha(g, true, Lib.GetColorOfRGB(TYPE_GET_EVENT, TYPE_GET_EVENT, 255), drawX + 1, drawY + TYPE_WHARF_SMITH - 17 + 1, TYPE_NET_BATTLE_RESULT, 15, TYPE_MOVIE_STAMINA);
											g.SetColor(255, 255, 255);
											// The status text reads undiscovered when find_ is 1;
											// otherwise it comes from workFlag_, with zero meaning
											// one is nearby.
											g.DrawString(model.find_ != 1?(model.workFlag_ != 0?Language.TranslateText("近くになし", true):Language.TranslateText("近くにあり", true)):Language.TranslateText("未発見", true), drawX + TYPE_WHARF_SHOP_SELECT, drawY + TYPE_WHARF_SMITH - 17 + 2, 2);
										}
									}
								}
							}
						}
					}
				}
				g.PopClip();
			}
			if (current)
			{
				if (pos == select_)
				{
					if (ready)
					{
						apdat_.resCom_.DrawSeb(g, drawX + TYPE_INSTALL_BONUS, drawY + 28, 3);
					}
				}
			}
		}
		g.ClearClip();
		// When this form is not current, the whole list is covered with one touch region and a
		// touch-to-choose button.
		if (!current)
		{
			surface.GameView.AddTouch(4);
			// ボタン表示
			g.SetColor(172, 163, 163);
			g.DrawRect(22, 87, 185, 21);
			g.SetColor(12, TYPE_INSTALL_BONUS, 230);
			g.FillRect(23, 88, 184, 20);
			g.SetColor(255, 255, 255);
			g.DrawString(Language.TranslateText("ﾀｯﾁで建築選択", true), 120 - 5, 92, 2);
		}
		else
		{
			DrawBuildBottomBar(g);
			if (processStep_ == 1)
			{
				// In step 1 the quantity box uses value2_ as its maximum, the same limit that
				// ProBuild applies to selectX_.
				int[] isa = buildList_[buildCategory_][select_];
				SelectBox(g, apdat_.shipInChipModel_[isa[1]].name_, (int)value2_, Language.TranslateText("決定", true));
			}
		}
	}
	public const int TYPE_WHARF_SHOP_EGG = 71;
	public const int TYPE_EGG_HATCHIN_EVENT = 76;
	public const int TYPE_INSTALL_BONUS = 78;
	public const int TYPE_JOB_MASTER = 80;
	public const int TYPE_SURVEY_CLEAR = 82;
	public const int TYPE_EDIT_QUEST_FORCE = 90;
	public const int TYPE_NET_BATTLE = 91;
	public const int TYPE_NET_BATTLE_RESULT = 92;
	public const int TYPE_NET_RANK_UP = 94;
	public const int TYPE_AUTO_SAVE = 95;
	public const int TYPE_WEB = 99;
	public const int TYPE_CAMERA_MOVE_TO_EVENT = 107;
	public const int TYPE_NET_BATTLE_RANK = 108;
	public const int TYPE_UPDATE_INFO = 121;
	public const int TYPE_MOVIE_STAMINA = 128;
	public int type_;
	private int scrollValue_;
	private int select_;
	private int loopCounter_;
	/// <summary>
	/// 0 places on the map, 1 trades in the shop, and 2 only shows, next to crew_.
	/// </summary>
	public int mode_;
	public string text_;
	/// <summary>
	/// -1 is the buy/sell choice, 0 is list navigation, and 1 is quantity selection.
	/// </summary>
	private int processStep_;
	private int selectX_;
	private int selectY_;
	private int buildCategory_;
	/// <summary>
	/// Indexed [category][entry]; each entry is {count or negative action code, model index}.
	/// </summary>
	private int[][][] buildList_;
	private Crew crew_;
	private WharfArea wharfArea_;
}
}
