/*
 * Draws one detail screen for the crew member at index value1_ of ary1_, and the layout is chosen
 * from mode_ (0 to 3) together with processStep_, page_, select_ and value2_. The steps run in
 * order: pick the window title, scroll-button flag and vertical offset, then draw the window
 * frame. It then draws either a knowledge list, which returns early, or a portrait block laid out
 * differently for Character and Monster crews. Next comes either the status page (job, EXP,
 * skills, equipment) or the equipment page, which gets an overlaid equipment list in mode 1 step
 * 1. Bottom commands come last, with mode 3 sub-command overlays drawn on top. The method assigns
 * no fields itself; besides drawing, it only registers touch areas through GameView.AddTouch and
 * the base AddTouch helpers.
 */
using Balloon = data.Balloon;
using System;
using game;
using ext.util;
using data;
using bririlin.unity.ui;
using bririlin.unity.util;
using cfg;
using main;
using surface;
using java.util;
using bririlin.unity.graph;
namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		private void DrawFriendParamDetail(Graphics g)
		{
			// && binds tighter than ||, so touch 4 is registered only when processStep_ is 0 and
			// mode_ is 2 or 3.
			if (this.mode_ == 2 && this.processStep_ == 0 || (this.mode_ == 3 && this.processStep_ == 0))
			{
				GameView.AddTouch(4);
			}
			Vector vector = this.ary1_;
			// value1_ is cast to int and used as an index into ary1_, so it must stay below
			// vector.Size(); every later lookup of the shown Human reuses this same index.
			Crew crew_ = ((Human)vector.ElementAt((int)this.value1_)).crew_;
			string text = string.Empty;
			bool enabledButtonDecide = true;
			// These are the same conditions that select the equipment page further down; when
			// true, the portrait area gets a level meter and content shifts up 9 px through
			// scrollOffsetY.
			bool drawScrollBtn = this.mode_ == 1 || (this.mode_ == 0 && this.processStep_ == 1) || (this.mode_ == 3 && this.page_ == 1);
			bool scrollFocused = false;
			int windowOffsetY = 0;
			// Modes 0 and 3 raise the window by 8 px and show a status title, or a knowledge title
			// when select_ is 1.
			if (this.mode_ == 0 || this.mode_ == 3)
			{
				windowOffsetY = -8;
				text = Language.TranslateText("強さを見る", true);
				if (this.select_ == 1)
				{
					text = Language.TranslateText("知識の状態", true);
					int jobChangeNum = crew_.GetJobChangeNum();
					if (0 < jobChangeNum)
					{
						// The job change count is appended only when it is positive, so a crew
						// that has never changed job shows the bare title.
						text += MyFormBase.LT("10,,+1", (long)jobChangeNum);
					}
				}
				// In mode 3 on the status page (select_ 0, not the equipment page), scrollFocused
				// is set; this later sends drawing into the bottom skill-box branch.
				if (this.mode_ == 3 && this.select_ == 0 && !drawScrollBtn)
				{
					text = Language.TranslateText("タッチでコマンド", true);
					scrollFocused = true;
				}
			}
			else if (this.mode_ == 1)
			{
				text = Language.TranslateText("装備変更", true);
				if (this.processStep_ == 1)
				{
					enabledButtonDecide = false;
				}
			}
			else if (this.mode_ == 2)
			{
				// value7_ 0 shows a quest EXP title with a 1-based page counter when no item is
				// held in object_; any other value7_ always shows the item title with the counter.
				if ((int)this.value7_ == 0)
				{
					text = ((this.object_ == null) ? (Language.TranslateText("クエスト経験値 ", true) + (this.page_ + 1) + "/" + this.pagesNum_) : Language.TranslateText("アイテムを使う", true));
				}
				else
				{
					text = Language.TranslateText("アイテムを使う", true) + (this.page_ + 1) + "/" + this.pagesNum_;
				}
				// The decide button is live only before the EXP/item animation starts, i.e. at
				// processStep_ 0.
				enabledButtonDecide = (this.processStep_ == 0);
			}
			// Mode 1 offsets: step 0 raises the window by 27 px (-8 - 19). Step 1 uses 0 for slot
			// value2_ 0 and -27 for other slots. This value is also reused for the list origin in
			// the selection overlay.
			if (this.mode_ == 1)
			{
				if (this.processStep_ == 0)
				{
					windowOffsetY = -8 - 19;
				}
				else if (this.processStep_ == 1)
				{
					if ((int)this.value2_ == 0)
					{
						windowOffsetY = 0;
					}
					else
					{
						windowOffsetY = -8 - 19;
					}
				}
			}
			// The window frame is drawn first so every later element paints on top of it.
			base.DrawWindow(g, MyFormBase.LIST_WINDOW_W, 181, 0, MyFormBase.WINDOW_OFFSET_Y + windowOffsetY, text, (int)this.value1_, vector.Size(), true, drawScrollBtn, enabledButtonDecide);
			// Knowledge view. This branch always returns, so the portrait, status and command
			// sections below never run while select_ is 1 in modes 0, 2 or 3.
			if (this.select_ == 1 && (this.mode_ == 0 || this.mode_ == 2 || this.mode_ == 3))
			{
				if (enabledButtonDecide)
				{
					base.DrawScroll(g, 216, 22, TYPE_MIGRATION_STATE, 2, 1);
				}
				// Two outlined rectangles and a fill form a nested frame, each one inset by 1 px.
				g.SetColor(191, 172, 147);
				g.DrawRect(16f, 20f, 193f, 132f);
				g.SetColor(241, 232, 216);
				g.DrawRect(17f, 21f, 191f, 130f);
				g.SetColor(246, 247, 243);
				g.FillRect(18f, 22f, 190f, 129f);
				int row = 0;
				// While an item is being used in mode 2, every knowledge kind gets a row, even
				// ones with no EXP and no level, so the item's target is always visible.
				bool usingItem = this.mode_ == 2 && this.object_ != null;
				for (int i = 0; i < crew_.knowExp_.Length; i++)
				{
					// Otherwise only kinds with EXP or level above 0 are listed, and row counts
					// only the listed rows. Each row is 19 px tall; for example, the third listed
					// row draws its icon at y = 23 + 2 * 19 = 61.
					if (usingItem || (int)crew_.knowExp_[i] > 0 || (int)crew_.knowLv_[i] > 0)
					{
						bool showIcon = true;
						// object_ may be null here; itemData is dereferenced only when usingItem
						// is true, because && short-circuits.
						ItemData itemData = (ItemData)this.object_;
						if (usingItem && itemData.IsKnowUp() && (itemData.GetKnowUpType() == i || itemData.IsAllKnowUp()))
						{
							// Icons of the kinds the item raises blink: visible while loopCounter_
							// / 8 is even and hidden while it is odd. For example, counters 0-7
							// show the icon and 8-15 hide it.
							showIcon = (this.loopCounter_ / 8 % 2 == 0);
						}
						if (showIcon)
						{
							AppData.DrawKnowIcon(g, i, 23, 23 + row * 19);
						}
						g.SetColor(AppData.COLOR_FONT_BLACK);
						g.DrawString(AppData.KNOW_STR_LIST[i], 41f, (float)(24 + row * 19));
						if (0 < (int)crew_.knowLv_[i])
						{
							// Number image 31 is used normally; 27 is used at max level, and in
							// that case the number is drawn 1 px higher.
							int numImage = 31;
							if (crew_.IsKnowLvMax(i))
							{
								numImage = 27;
							}
							SubForm.apdat_.DrawNumImage(g, numImage, (int)crew_.knowLv_[i], 140, 25 + ((!crew_.IsKnowLvMax(i)) ? 0 : -1) + row * 19, 0, 2);
						}
						crew_.DrawKnowMater(g, i, 151, 24 + row * 19);
						// A positive value6_ plays effect 24 over every row the used item affects;
						// an all-knowledge item marks every row.
						if (usingItem && 0 < (int)this.value6_)
						{
							ItemData usedItem = (ItemData)this.object_;
							if (usedItem.GetKnowUpType() == i || usedItem.IsAllKnowUp())
							{
								SubForm.apdat_.DrawEffect(g, 140f, (float)(25 + row * 19 + 4), 24, (int)this.value6_);
							}
						}
						g.SetColor(241, 232, 216);
						// A 1 px separator is drawn under each listed row at the same 19 px pitch.
						g.FillRect(18f, (float)(TYPE_DECIDE_NEW_FRIEND + row * 19), 190f, 1f);
						row++;
					}
				}
				// If no kind qualified, a centered message replaces the empty list.
				if (row == 0)
				{
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(Language.TranslateText("取得知識はありません", true), 114f, 43f, 2);
				}
				// The bottom box at y 157 shows the item count while an item is being used;
				// otherwise it shows a fixed hint line.
				if (this.mode_ == 2 && this.object_ != null)
				{
					DrawUseItemNumBox(g, 7, 157, (ItemData)this.object_);
				}
				else
				{
					MyFormBase.DrawMiniBox(g, 7, 157, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString2(Language.TranslateText("知識ｱｯﾌﾟで<co=0,84,255>変更可能ｼﾞｮﾌﾞ</co>が増加", true), 114f, 160f, 2);
				}
				// The early return above skips the mode 3 overlays at the end of the method, so
				// they are repeated here for the knowledge view.
				if (this.mode_ == 3)
				{
					if (this.processStep_ == 1)
					{
						DrawSubCommand(g, this.ary2_, 1441792, this.focus_, this.ary1_, 0, false);
						return;
					}
					if (this.processStep_ == 2)
					{
						DrawSubCommandCheckBox(g, Language.TranslateText("行動選択", true), (Human)vector.ElementAt(0), (int)this.value8_, 2097152);
					}
				}
				return;
			}
			// When scroll buttons are shown, the parameter box and equipment rows move up 9 px.
			int scrollOffsetY = (!drawScrollBtn) ? 0 : -9;
			// During mode 2 step 1 the parameter box also receives list1_ and value3_, the values
			// that drive the EXP animation there.
			if (this.mode_ == 2 && this.processStep_ == 1)
			{
				DrawParamBox(g, (Human)vector.ElementAt((int)this.value1_), 15, 22 + scrollOffsetY, this.list1_, (int)this.value3_);
			}
			else
			{
				DrawParamBox(g, (Human)vector.ElementAt((int)this.value1_), 15, 22 + scrollOffsetY);
			}
			// Characters get a 47x76 portrait frame on the left, filled from resEvent_ image 0.
			// Monsters use the full 193 px width with a clipped background.
			if (crew_ is Character)
			{
				g.SetColor(167, TYPE_NET_RANK_UP, TYPE_LOW_COST_DIALOG);
				g.DrawRect(16f, 76f, 47f, 76f);
				g.DrawImage(this.resEvent_.img[0], 17f, 77f, TYPE_PIRATE_SHIP, 4, TYPE_BUILD_WHARF_BLOCK, 75);
				// Crew in a force show a badge with forceID_ + 1, a 1-based number; outside Jp()
				// the number moves 3 px right.
				if (((Human)vector.ElementAt((int)this.value1_)).IsForce())
				{
					SubForm.apdat_.resWindow_.DrawSeb(g, 17f, 140f, 32, 0);
					SubForm.apdat_.DrawNumImage(g, 30, ((Human)vector.ElementAt((int)this.value1_)).forceID_ + 1, TYPE_WHARF_SMITH + ((!Jp()) ? 3 : 0) + 8, 141, 0, 4);
				}
				// A dead crew's portrait is darkened with a black alpha fill over the same
				// rectangle.
				if (crew_.IsDead())
				{
					Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 17, 77, TYPE_BUILD_WHARF_BLOCK, 75);
				}
				g.SetColor(244, 240, 234);
				// Three light bands and three 1 px lines, 19 px apart, mark the rows of the
				// parameter table to the right.
				for (int j = 0; j < 3; j++)
				{
					g.FillRect(66f, (float)(TYPE_NET_RANK_UP + j * 19), 141f, 3f);
				}
				g.FillRect(95f, 78f, 2f, 73f);
				g.SetColor(241, 232, 216);
				for (int k = 0; k < 3; k++)
				{
					g.FillRect(66f, (float)(TYPE_AUTO_SAVE + k * 19), 141f, 1f);
				}
				// -1 means no balloon. Only type_ 0 sets a balloon from GetHeavyFukidashi, and its
				// animation stays on frame 0 while the decide button is disabled. Type_ 1 always
				// animates.
				int fukidashi = -1;
				if (crew_.type_ == 0)
				{
					crew_.Draw(g, TYPE_DECIDE_NEW_FRIEND, 140, 0, 5, (!enabledButtonDecide) ? 0 : (this.frame_ % SubForm.apdat_.resBody_.seb[5].GetMaxFrame()));
					fukidashi = ((Character)crew_).GetHeavyFukidashi();
				}
				else if (crew_.type_ == 1)
				{
					crew_.Draw(g, TYPE_DECIDE_NEW_FRIEND, 140, 0, 3, this.frame_ % SubForm.apdat_.resEnemy_.seb[3].GetMaxFrame());
				}
				// The dead balloon (5) takes precedence. Any other balloon needs both a value from
				// GetHeavyFukidashi and humanCharaIndex_ not equal to -1, and outside Jp() it is
				// placed at a different x with a -9, -9 shift.
				if (crew_.IsDead())
				{
					Balloon.DrawFukidashi(g, 5, TYPE_DECIDE_NEW_FRIEND, TYPE_NET_BATTLE_ITEM_LIST);
				}
				else if (fukidashi != -1 && this.humanCharaIndex_ != -1)
				{
					if (Jp())
					{
						Balloon.DrawFukidashi(g, fukidashi, TYPE_DECIDE_NEW_FRIEND, TYPE_NET_BATTLE_ITEM_LIST);
					}
					else
					{
						Balloon.DrawFukidashi(g, fukidashi, TYPE_PRIZE_TERM_LIST, TYPE_NET_BATTLE_ITEM_LIST, -9, -9);
					}
				}
				// The level number and next-level EXP meter under the portrait appear only on
				// pages with scroll buttons, where the status table holding the level is not
				// shown.
				if (drawScrollBtn)
				{
					int lv = crew_.GetLv();
					int nextExpRatio = crew_.GetNextExpRatio();
					int lvX = 18;
					int lvY = 153;
					SubForm.apdat_.resCom_.DrawSeb(g, (float)(lvX + 9), (float)(lvY + 3 + 1), TYPE_LOGIN_BONUS, 12);
					SubForm.apdat_.DrawNumImage(g, TYPE_LOGIN_BONUS, (long)lv, lvX + 29, lvY + 3 + 1, 0, 4);
					if (crew_ is Character && ((Character)crew_).IsJobLvMax())
					{
						SubForm.apdat_.resWindow_.DrawSeb(g, (float)(lvX + 29 + 1), (float)(lvY + 2), TYPE_WHARF_SMITH);
					}
					Lib.DrawMater(g, SubForm.apdat_.resWindow_, 8, lvX + 11 - 1, lvY + 13, nextExpRatio, null);
				}
				// The sub-frame's y and height change with drawScrollBtn so that it wraps
				// whichever content sits beside the portrait.
				if (drawScrollBtn)
				{
					base.DrawWindowSubFrame(g, TYPE_DEBUG, 75 + scrollOffsetY, 145, TYPE_FINAL_EVO);
				}
				else
				{
					base.DrawWindowSubFrame(g, TYPE_DEBUG, TYPE_EGG_HATCHIN_EVENT + scrollOffsetY, 145, 77);
				}
			}
			else if (crew_ is Monster)
			{
				g.SetColor(167, TYPE_NET_RANK_UP, TYPE_LOW_COST_DIALOG);
				g.DrawRect(16f, 76f, 193f, 76f);
				g.SetClip(17f, 77f, 192f, 75f);
				this.resEvent_.DrawSeb(g, 17f, 77f, 0);
				g.ClearClip();
				if (crew_.IsDead())
				{
					Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 17, 77, 192, 75);
				}
				crew_.Draw(g, TYPE_FINAL_EVO_EXE, 146, 0, 3, this.frame_ % SubForm.apdat_.resEnemy_.seb[3].GetMaxFrame());
				// When Lib.GetNumWidth of the level exceeds 3, lvShift is 8. Half of it moves the
				// level icon 4 px left and the number 4 px right to keep the pair balanced.
				int lvShift = (3 >= Lib.GetNumWidth(crew_.GetLv())) ? 0 : 8;
				Balloon.DrawFukidashi(g, -(28 + lvShift), TYPE_FINAL_EVO_LIST, TYPE_QUEST_BATTLE_LIST);
				SubForm.apdat_.resWindow_.DrawSeb(g, (float)(TYPE_AUTO_SAVE - lvShift / 2), 100f, 13);
				SubForm.apdat_.DrawNumImage(g, 31, (long)crew_.GetLv(), TYPE_OPEN_MAIL + lvShift / 2, TYPE_WEB, 0, 4);
			}
			// The status page is drawn for mode 0 step 0, mode 3 page 0, and every mode 2 step.
			// The else branch below handles the equipment page. Mode 0 with any processStep_ other
			// than 0 or 1 draws neither.
			if (this.mode_ == 0 && this.processStep_ == 0 || (this.mode_ == 3 && this.page_ == 0 || this.mode_ == 2))
			{
				if (this.mode_ == 0 || this.mode_ == 2 || this.mode_ == 3)
				{
					// Scroll arrows appear only for Characters, and only while the decide button
					// is enabled.
					if (enabledButtonDecide && crew_ is Character)
					{
						base.DrawScroll(g, 216, 22, TYPE_MIGRATION_STATE, 2, 1);
					}
				}
				if (crew_ is Character)
				{
					string[] labels = new string[]
					{
						Language.TranslateText("職業", true),
						Language.TranslateText("EXP", true),
						Language.TranslateText("ｽｷﾙ", true),
						Language.TranslateText("装備", true)
					};
					// Four labeled rows 19 px apart: l selects job/level, EXP, skill slots or
					// equipment icons for that row.
					for (int l = 0; l < labels.Length; l++)
					{
						g.SetColor(163, 176, MyFormBase.LIST_WINDOW_H);
						g.DrawString(labels[l], 69f, (float)(TYPE_PIRATE_SHIP + l * 19 - 1));
						if (l == 0)
						{
							g.SetColor(TYPE_MONSTER_LOTTERY, 171, 194);
							g.DrawString(LF("10,,+1"), crew_.GetJobName(), 106f, 81f);
							SubForm.apdat_.resWindow_.DrawSeb(g, 171f, 82f, 13);
							SubForm.apdat_.DrawNumImage(g, 31, (long)crew_.GetLv(), 202, TYPE_PIRATE_SHIP, 0, 4);
						}
						else if (l == 1)
						{
							Lib.DrawMater(g, SubForm.apdat_.resWindow_, 9, TYPE_NET_BATTLE_GET_CREW, TYPE_CAMPAIGN, crew_.GetNextExpRatio(), null);
							if (crew_.IsLvMax())
							{
								SubForm.apdat_.resCom_.DrawSeb(g, 177f, 100f, 10);
							}
							else
							{
								SubForm.apdat_.DrawNumImage(g, 31, (long)crew_.GetNextExp(), 201, TYPE_MEDAL_HISTORY, 0, 4);
							}
							if (this.mode_ == 2)
							{
								g.SetClip(66f, 95f, 143f, 20f);
								// In step 1, expStep is value3_ - 21, so the gain label stays
								// hidden until value3_ exceeds 21. Other steps use 5, which means
								// settled.
								int expStep = (this.processStep_ == 1) ? ((int)this.value3_ - 21) : 5;
								if (0 < expStep && 0 < (int)this.value4_)
								{
									// For expStep below 5, the y offset comes from Graph.Easing
									// with start 20 and end 0 over 5 steps; at 5 it is 0. With the
									// clip set to the row, the number slides in from below.
									int expEaseY = 0;
									if (expStep < 5)
									{
										expEaseY = Graph.Easing(20, 0, 5, expStep, TYPE_JOB_MASTER);
									}
									int expX = TYPE_MOVIE_STAMINA;
									int expY = TYPE_MEDAL_HISTORY;
									// The label icon is placed left of the number by half its
									// pixel width: GetNumWidth * 8 / 2. For example, a 3-wide
									// value4_ moves it 12 px further left.
									SubForm.apdat_.resCom_.DrawSeb(g, (float)(expX - 8 - Lib.GetNumWidth((int)this.value4_) * 8 / 2 - 1), (float)(expY + 1 + expEaseY), 30, 14);
									SubForm.apdat_.DrawNumImage(g, 30, (long)((int)this.value4_), expX, expY + expEaseY, 0, 2);
								}
								g.ClearClip();
								if (3 <= this.processStep_)
								{
									if (0 < (int)this.value6_)
									{
										SubForm.apdat_.resWindow_.DrawSeb(g, 163f, 69f, TYPE_BUILD_WHARF_BLOCK);
										SubForm.apdat_.DrawEffect(g, 193f, 83f, 24, (int)this.value6_);
									}
									// From step 3 on, select2_ serves as the earlier level. For
									// example, GetLv 12 against select2_ 10 draws a +2 level-up
									// figure, and a zero or negative difference draws nothing.
									int lvUp = crew_.GetLv() - (int)this.select2_;
									if (0 < lvUp)
									{
										SubForm.apdat_.resCom_.DrawSeb(g, 206f, 82f, 30, 14);
										SubForm.apdat_.DrawNumImage(g, 30, (long)lvUp, 215, TYPE_PIRATE_SHIP);
									}
								}
								// A bonus marker is drawn on the EXP row when weekly bonus 8 or
								// the subscription bonus is active.
								if (SubForm.apdat_.player_.CheckWeeklyBonus(8) || SubForm.apdat_.IsSubscriptionBonus())
								{
									SubForm.apdat_.resGame_.DrawSeb(g, 75f, (float)(TYPE_PIRATE_SHIP + l * 19 - 1 - 3), TYPE_PIRATE_SHIP);
								}
							}
						}
						else if (l == 2 && crew_.type_ == 0)
						{
							DrawSkillSlot(g, (Character)crew_, TYPE_CAMERA_MOVE_TO_EVENT, TYPE_QUEST_BATTLE_LIST);
						}
						else if (l == 3 && crew_.type_ == 0)
						{
							// Equipment icons are 20 px apart. Lib.CheckLength confirms that the
							// id indexes equipList_; otherwise an empty box is drawn. A marker is
							// overlaid when the job's weight check fails.
							for (int m = 0; m < ((Character)crew_).equip_.Length; m++)
							{
								int equipId = (int)((Character)crew_).equip_[m];
								if (Lib.CheckLength(SubForm.apdat_.equipList_, equipId))
								{
									SubForm.apdat_.equipList_[equipId].DrawIcon(g, (float)(TYPE_CAMERA_MOVE_TO_EVENT + m * 20), 136f, false);
									if (!((Character)crew_).GetJob().CheckWeight(SubForm.apdat_.equipList_[equipId], crew_))
									{
										SubForm.apdat_.resWindow_.DrawSeb(g, (float)(TYPE_CAMERA_MOVE_TO_EVENT + m * 20 + 2), 138f, TYPE_VISIT_CITY_EVENT, 0);
									}
								}
								else
								{
									base.DrawSkillBox(g, TYPE_CAMERA_MOVE_TO_EVENT + m * 20, 136);
								}
							}
						}
					}
				}
				else if (crew_ is Monster)
				{
					g.SetColor(225, 243, 248);
					g.DrawRect(41f, 78f, 148f, 16f);
					g.SetColor(150, 233, 255);
					g.FillRect(42f, 79f, 147f, 15f);
					g.SetColor(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA);
					g.DrawString(Language.TranslateText("EXP", true), 57f, 81f);
					// Monsters reuse the Character EXP widgets, shifted by -17, -19 into the
					// single bar drawn above.
					int monsterOffsetX = -17;
					int monsterOffsetY = -19;
					Lib.DrawMater(g, SubForm.apdat_.resWindow_, 9, TYPE_NET_BATTLE_GET_CREW + monsterOffsetX, TYPE_CAMPAIGN + monsterOffsetY, crew_.GetNextExpRatio(), null);
					if (crew_.IsLvMax())
					{
						SubForm.apdat_.resCom_.DrawSeb(g, (float)(177 + monsterOffsetX), (float)(TYPE_MEDAL_HISTORY + monsterOffsetY), 10);
					}
					else
					{
						SubForm.apdat_.DrawNumImage(g, 31, (long)crew_.GetNextExp(), 201 + monsterOffsetX, TYPE_MEDAL_HISTORY + monsterOffsetY, 0, 4);
					}
					if (this.mode_ == 2)
					{
						g.SetClip(42f, 79f, 147f, 15f);
						// Same timing as the Character EXP animation: hidden until value3_ exceeds
						// 21 in step 1, then eased in over 5 steps.
						int monsterExpStep = (1 == this.processStep_) ? ((int)this.value3_ - 21) : 5;
						if (0 < monsterExpStep && 0 < (int)this.value4_)
						{
							int monsterExpEaseY = 0;
							if (monsterExpStep < 5)
							{
								monsterExpEaseY = Graph.Easing(20, 0, 5, monsterExpStep, TYPE_JOB_MASTER);
							}
							int monsterExpX = TYPE_MOVIE_STAMINA + monsterOffsetX;
							int monsterExpY = TYPE_MEDAL_HISTORY + monsterOffsetY;
							SubForm.apdat_.resCom_.DrawSeb(g, (float)(monsterExpX - 8 - Lib.GetNumWidth((int)this.value4_) * 8 / 2 - 1), (float)(monsterExpY + 1 + monsterExpEaseY), 30, 14);
							SubForm.apdat_.DrawNumImage(g, 30, (long)((int)this.value4_), monsterExpX, monsterExpY + monsterExpEaseY, 0, 2);
						}
						g.ClearClip();
						if (3 <= this.processStep_)
						{
							if (0 < (int)this.value6_)
							{
								SubForm.apdat_.resWindow_.DrawSeb(g, 89f, 88f, TYPE_BUILD_WHARF_BLOCK);
								SubForm.apdat_.DrawEffect(g, 124f, 106f, 24, (int)this.value6_);
							}
							int monsterLvUp = crew_.GetLv() - (int)this.select2_;
							if (0 < monsterLvUp)
							{
								// The level-up figure moves 8 px right for wide levels, matching
								// lvShift in the portrait block.
								int monsterLvShift = (3 >= Lib.GetNumWidth(crew_.GetLv())) ? 0 : 8;
								SubForm.apdat_.resCom_.DrawSeb(g, (float)(TYPE_OPEN_MAIL + monsterLvShift), 100f, 30, 14);
								SubForm.apdat_.DrawNumImage(g, 30, (long)monsterLvUp, 142 + monsterLvShift, TYPE_WEB);
							}
						}
					}
				}
				if (this.mode_ == 2)
				{
					// The item count box shows at steps 0, -1 and -2. At step 3, an extra image
					// appears once value3_ passes 30.
					if (this.processStep_ == 0 || this.processStep_ == -1 || this.processStep_ == -2)
					{
						if (this.object_ != null)
						{
							DrawUseItemNumBox(g, 7, 157, (ItemData)this.object_);
						}
					}
					else if (this.processStep_ == 3 && 30 < (int)this.value3_)
					{
						SubForm.apdat_.resCom_.DrawSeb(g, 202f, 155f, TYPE_INFORMATION);
					}
					// Steps 1-3 register touch 4 so the animation screen still accepts a tap.
					if (this.processStep_ == 1 || this.processStep_ == 2 || this.processStep_ == 3)
					{
						GameView.AddTouch(4);
					}
					if (crew_ is Character)
					{
						DrawJobExSkillBox(g, (Character)crew_, 7, 179);
					}
				}
				if (crew_ is Monster)
				{
					MyFormBase.DrawMiniBox(g, 7, 180, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString2(Language.TranslateText("職業:<co=255,0,0>魔物使い</co>とｸｴｽﾄに参加できる", true), 114f, 183f, 2);
				}
				// Negative steps open SelectBox with the item's name and count over everything
				// drawn so far.
				if (this.mode_ == 2 && (this.processStep_ == -1 || this.processStep_ == -2))
				{
					ItemData selectItem = (ItemData)this.object_;
					SelectBox(g, selectItem.name_, selectItem.GetNum(), Language.TranslateText("決定", true));
				}
			}
			else if (this.mode_ == 1 || (this.mode_ == 0 && this.processStep_ == 1) || (this.mode_ == 3 && this.page_ == 1))
			{
				if (this.mode_ == 0 || this.mode_ == 3)
				{
					base.DrawScroll(g, 216, 22, TYPE_MIGRATION_STATE, 2, 1);
				}
				bool equipMode = this.mode_ == 1;
				// type_ 1 crews cannot equip. The early return also skips the bottom commands and
				// the mode 3 overlays.
				if (crew_.type_ == 1)
				{
					g.SetColor(255, 0, 0);
					g.DrawString(Language.TranslateText("装備できません", true), 137f, 81f, 2);
					return;
				}
				Character character = (Character)crew_;
				Job job = character.GetJob();
				Skill skill = null;
				// Finds the first skill in skillList_ whose type_ is 28; its name fills the
				// placeholder in the slot-1 lock message.
				for (int n = 0; n < SubForm.apdat_.skillList_.Length; n++)
				{
					Skill candidate = SubForm.apdat_.skillList_[n];
					if (candidate.type_ == 28)
					{
						skill = candidate;
						break;
					}
				}
				// One equipment row per EquipData.classList entry, 22 px apart.
				for (int slot = 0; slot < EquipData.classList.Length; slot++)
				{
					if (equipMode && 0 == this.processStep_)
					{
						// The command area of the row matching value2_ is highlighted only in mode
						// 1 step 0; the ternary reduces to equipMode && (value2_ == slot).
						base.FillCommandArea(g, ((int)this.value2_ == slot) ? equipMode : false, TYPE_INFO, TYPE_TEAM_GET_EXP + slot * 22 + scrollOffsetY, 139, 15, 0 == this.processStep_, MyFormBase.Drug(983040 | slot));
					}
					string className = EquipData.classList[slot];
					int equipClass = slot;
					// Slot 1 is greyed out and shows a requirement message when the character has
					// no set skill of type 28; the equipment itself is not drawn.
					if (slot == 1 && character.GetSetSkill(28) == null)
					{
						Lib.FillAlpha(g, Lib.GetColorOfRGB(TYPE_USE_DRUG_ITEM, TYPE_USE_DRUG_ITEM, TYPE_USE_DRUG_ITEM), TYPE_INFO, TYPE_TEAM_GET_EXP + slot * 22 + scrollOffsetY, 139, 15);
						g.SetColor(AppData.COLOR_FONT_BLACK);
						string needSkillText = Language.TranslateText("ｽｷﾙ｢<co=0,0,255><0></co>｣が必要", true);
						// In Jp() the message is one centered line. Otherwise TextLayout wraps it
						// into a 145 px wide area starting at x 65.
						if (Jp())
						{
							g.DrawString2(StringUtil.Replace(needSkillText, skill.name_), 137f, (float)(TYPE_JOB_MASTER + slot * 22 + scrollOffsetY), 2);
						}
						else
						{
							TextLayout.Draw(g, StringUtil.Replace(needSkillText, skill.name_), 65f, (float)(TYPE_JOB_MASTER + slot * 22 + scrollOffsetY), 145f, 12f, AppData.COLOR_FONT_BLACK, 0, TYPE_PRIZE_TERM_LIST);
						}
					}
					else
					{
						g.SetColor(163, 176, MyFormBase.LIST_WINDOW_H);
						g.DrawString(LF("9,-1,+2"), className, 70f, (float)(TYPE_JOB_MASTER + slot * 22 + scrollOffsetY));
						EquipData equip = character.GetEquip(equipClass);
						if (equip != null)
						{
							equip.DrawIcon(g, 96f, (float)(TYPE_TEAM_GET_EXP + slot * 22 - 1 + scrollOffsetY), false);
							if (!job.CheckWeight(equip, character))
							{
								SubForm.apdat_.resWindow_.DrawSeb(g, 98f, (float)(TYPE_TEAM_GET_EXP + slot * 22 + scrollOffsetY), TYPE_VISIT_CITY_EVENT, 0);
							}
							g.SetColor(AppData.COLOR_FONT_BLACK);
							g.DrawString(LF("9,,+2"), equip.name_, 113f, (float)(TYPE_JOB_MASTER + slot * 22 + scrollOffsetY));
							SubForm.apdat_.DrawNumImage(g, TYPE_LOGIN_BONUS, (long)equip.GetLv(), 201, TYPE_WHARF_SMITH_2 + slot * 22 + scrollOffsetY, 0, 4);
						}
						else
						{
							base.DrawEquipBox(g, TYPE_PICTURE_BOOK, TYPE_TEAM_GET_EXP + slot * 22 - 1 + scrollOffsetY);
							g.SetColor(AppData.COLOR_FONT_GRAY);
							g.DrawString(LF("9,,+2"), MyFormBase.LT("なし"), 113f, (float)(TYPE_JOB_MASTER + slot * 22 + scrollOffsetY));
						}
					}
				}
				SubForm.apdat_.resCom_.DrawSeb(g, 186f, (float)(TYPE_EGG_IN_ITEM + scrollOffsetY), TYPE_LOGIN_BONUS, 12);
				if (equipMode)
				{
					// Mode 1 shows the parameter box for the equipment in slot value2_. At step 0
					// it is raised 8 px to leave room for the touch shortcuts.
					EquipData slotEquip = character.GetEquip((int)this.value2_);
					int paramOffsetY = 0;
					if (this.mode_ == 1 && 0 == this.processStep_)
					{
						paramOffsetY = -8;
					}
					DrawEquipParamBox(g, slotEquip, job, crew_, 7, MyFormBase.LIST_WINDOW_H + paramOffsetY, (int)this.value2_ == 1);
					if (this.mode_ == 1 && 0 == this.processStep_)
					{
						// Each pair supplies AddTouchShortcut's third argument and its last
						// argument, in that order.
						int[][] shortcuts = new int[][]
						{
							new int[]
							{
								10,
								0
							},
							new int[]
							{
								9,
								1
							},
							new int[]
							{
								17,
								2
							},
							new int[]
							{
								8,
								3
							}
						};
						int shortcutX = 25;
						int shortcutStep = TYPE_OPEN_LAND_AREA;
						// A positive side-view ratio scales the shortcut row. For example, ratio
						// 0.5 gives x = 240 - 120 = 120 and halves the spacing.
						float sideViewRatio = this.GetSideViewRatio();
						if (0f < sideViewRatio)
						{
							shortcutX = (int)(240f - 240f * sideViewRatio);
							shortcutStep = (int)((float)shortcutStep * sideViewRatio);
						}
						for (int shortcutIndex = 0; shortcutIndex < shortcuts.Length; shortcutIndex++)
						{
							base.AddTouchShortcut(g, 32, shortcuts[shortcutIndex][0], shortcutX + shortcutIndex * shortcutStep, 207, shortcuts[shortcutIndex][1]);
						}
					}
				}
				// Selection overlay: the origin is set to 0,0 only so the dimming fill covers the
				// whole screen, then the saved origin is restored.
				if (equipMode && 1 == this.processStep_)
				{
					int originX = g.GetOriginX();
					int originY = g.GetOriginY();
					g.SetOrigin(0, 0);
					MyFormBase.FillFullAlpha(g);
					g.SetOrigin(originX, originY);
					EquipData currentEquip = character.GetEquip((int)this.value2_);
					// selectedEquip is null when select_ is outside ary2_.
					EquipData selectedEquip = (!Lib.CheckLength(this.ary2_, (int)this.select_)) ? null : ((EquipData)this.ary2_.ElementAt((int)this.select_));
					g.SetColor(167, TYPE_NET_RANK_UP, TYPE_LOW_COST_DIALOG);
					g.DrawRect(1f, 57f, 47f, 76f);
					g.DrawImage(this.resEvent_.img[0], 2f, 58f, TYPE_PIRATE_SHIP, 4, TYPE_BUILD_WHARF_BLOCK, 75);
					if (selectedEquip != null)
					{
						// Class 0 and 1 items are previewed on the model by swapping the selection
						// into slot value2_ and keeping the other slot's current id; -1 stands for
						// an empty slot.
						if (selectedEquip.class_ == 0 || selectedEquip.class_ == 1)
						{
							int equip0Id = (character.GetEquip(0) != null) ? character.GetEquip(0).id_ : -1;
							int equip1Id = (character.GetEquip(1) != null) ? character.GetEquip(1).id_ : -1;
							if ((int)this.value2_ == 0)
							{
								data.CharModel.Draw(g, 25f, 120f, TYPE_GOOD_BYE, this.loopCounter_ % SubForm.apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame(), character.gender_, selectedEquip.id_, equip1Id, job, -1);
							}
							else
							{
								data.CharModel.Draw(g, 25f, 120f, TYPE_GOOD_BYE, this.loopCounter_ % SubForm.apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame(), character.gender_, equip0Id, selectedEquip.id_, job, -1);
							}
						}
						else
						{
							character.Draw(g, 25, TYPE_BATTLE_OPTION, 0, TYPE_GOOD_BYE, this.loopCounter_ % SubForm.apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());
						}
					}
					else
					{
						character.Draw(g, 25, TYPE_BATTLE_OPTION, 0, TYPE_GOOD_BYE, this.loopCounter_ % SubForm.apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());
					}
					if (((Human)vector.ElementAt((int)this.value1_)).IsForce())
					{
						SubForm.apdat_.resWindow_.DrawSeb(g, 2f, 121f, 32, 0);
						SubForm.apdat_.DrawNumImage(g, 30, (long)(((Human)vector.ElementAt((int)this.value1_)).forceID_ + 1), TYPE_INFORMATION, TYPE_MONSTER_LOTTERY);
					}
					if (selectedEquip != null && !job.CheckWeight(selectedEquip, character))
					{
						Balloon.DrawFukidashi(g, 32, 25, TYPE_MEDAL_HISTORY);
					}
					// The job's weight limit for this slot comes from weight_[0] for slot 0 and
					// weight_[1] otherwise.
					int weight = 0;
					if ((int)this.value2_ == 0)
					{
						weight = (int)job.weight_[0];
					}
					else
					{
						weight = (int)job.weight_[1];
					}
					int[] weightIcons = new int[]
					{
						1,
						2,
						0
					};
					// Three icons are stacked upward 13 px apart, and any index above the limit
					// uses frame 3. For example, weight 1 draws indices 0 and 1 with frame 1 and
					// index 2 with frame 3.
					for (int weightIndex = 0; weightIndex < weightIcons.Length; weightIndex++)
					{
						SubForm.apdat_.resWindow_.DrawSeb(g, 11f, (float)(75 - weightIndex * 13 - 12), TYPE_VISIT_CITY_EVENT, weightIcons[weightIndex]);
						int weightFrame = 1;
						if (weight < weightIndex)
						{
							weightFrame = 3;
						}
						SubForm.apdat_.resCom_.DrawSeb(g, 26f, (float)(75 - weightIndex * 13 - 12), 52, weightFrame);
					}
					// Slot 0 widens the list by TYPE_INFORMATION instead of 18. The list is
					// centered horizontally, then shifted 25 px right.
					int listShift = ((int)this.value2_ == 0) ? TYPE_INFORMATION : 18;
					int listWidth = 147 + listShift;
					originX = MyConfig.SCREEN_WIDTH / 2 - listWidth / 2 + 25;
					originY = MyConfig.SCREEN_HEIGHT / 2 - TYPE_LOW_COST_DIALOG + 16 + windowOffsetY;
					g.SetOrigin(0, 0);
					int boxOffsetY = -14;
					int tabOffsetY = -8;
					// For slot 0 the header box moves up by -18 - 8 - 4 - 14 = -44 instead of -14,
					// making room for the weapon tab row beneath it.
					if ((int)this.value2_ == 0)
					{
						boxOffsetY = -18 + tabOffsetY - 4 - 14;
					}
					MyFormBase.DrawMiniBox(g, MyConfig.SCREEN_WIDTH / 2 - TYPE_CAMERA_MOVE_TO_EVENT, originY - 24 + boxOffsetY, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					if ((int)this.value2_ == 0)
					{
						g.DrawString(LF("10,,+1"), EquipData.GetWeaponTypeExplain(this.tab_), (float)(MyConfig.SCREEN_WIDTH / 2 + 10), (float)(originY - 24 + 3 + boxOffsetY), 2);
						// The type icon sits 10 px left of the centered explanation text, using
						// half the text width measured with the same font spec.
						int typeIconX = MyConfig.SCREEN_WIDTH / 2 - g.GetFont(null).StringWidth(LF("10,,+1"), EquipData.GetWeaponTypeExplain(this.tab_)) / 2;
						SubForm.apdat_.resCom_.DrawSeb(g, (float)(typeIconX - 10), (float)(originY - 24 + boxOffsetY + 1), TYPE_EGG_IN_ITEM, (int)this.tab_);
					}
					else
					{
						g.DrawString(Language.TranslateText("現在:　", true) + ((currentEquip == null) ? Language.TranslateText("そうびなし", true) : currentEquip.name_), (float)(MyConfig.SCREEN_WIDTH / 2), (float)(originY - 24 + 3 + boxOffsetY), 2);
					}
					if ((int)this.value2_ == 0)
					{
						int tabX = MyConfig.SCREEN_WIDTH / 2 - TYPE_CAMERA_MOVE_TO_EVENT + 3;
						int tabY = originY - 24 + boxOffsetY + 24 + 12;
						// Seven weapon-type tabs, 32 px apart. An entry of 1 in list2_ dims a tab,
						// but it stays touchable, and tabIndex is OR'd into the touch code.
						for (int tabIndex = 0; tabIndex < 7; tabIndex++)
						{
							bool disabled = Lib.CheckLength(this.list2_, tabIndex) && this.list2_[tabIndex] == 1;
							if (disabled)
							{
								Lib.SetHalfDarkAlpha(g);
							}
							SubForm.apdat_.resCom_.DrawSeb(g, (float)(tabX + tabIndex * 32), (float)(tabY + tabOffsetY), TYPE_EGG_IN_ITEM, tabIndex);
							if (disabled)
							{
								Lib.ClearAlpha(g);
							}
							GameView.AddTouch(g, 31, tabX + tabIndex * 32, tabY + tabOffsetY, 16, 16, 1572864 | tabIndex);
						}
						// The current tab_ gets two nested green outlines, each inset 1 px, plus
						// left/right arrows.
						g.SetColor(32, 224, 32);
						for (int border = 0; border < 2; border++)
						{
							g.DrawRect(tabX + (int)this.tab_ * 32 + border, tabY + border + tabOffsetY, 16 - border * 2 - 1, 16 - border * 2 - 1);
						}
						base.DrawLRArrow(g, tabX - 1 + (int)this.tab_ * 32, tabY + 9 + tabOffsetY, 18, false);
					}
					// From here on, list coordinates are relative to the centered list origin.
					g.SetOrigin(originX, originY);
					g.SetColor(244, 236, 198);
					g.DrawRect(0f, -14f, (float)(listWidth - 1), 145f);
					g.SetColor(221, 201, 137);
					g.DrawRect(1f, -13f, (float)(listWidth - 2 - 1), 143f);
					g.SetColor(155, TYPE_QUEST_BATTLE_LIST, 0);
					g.DrawRect(2f, -12f, (float)(listWidth - 4 - 1), 141f);
					Lib.FillGradationRectU(g, 3, -11, TYPE_MEDAL_HISTORY + listShift, 140, Lib.GetColorOfRGB(180, 146, TYPE_WHARF_SHOP_BAR), Lib.GetColorOfRGB(162, TYPE_NEW_GAME_THREAD, 14), 4);
					g.SetColor(189, 149, 0);
					g.FillRect((float)(TYPE_EGG_IN_ITEM_LIST + listShift), -11f, 41f, 140f);
					// Touch scrolling and the scroll bar both treat the list as 8 visible rows out
					// of ary2_.Size().
					base.AddTouchSlipScroll(g, 3, this.m_click_SeeMoveAd, 180, 140, 20, this.ary2_.Size(), 8);
					base.DrawSlipScroll(g, 139 + listShift, -9, 136, this.ary2_.Size(), 8);
					g.SetClip(3f, -10f, 180f, 140f);
					EquipData focusedEquip = null;
					// Draws at most 8 rows starting at scrollValue_ and stops at the end of ary2_.
					// Rows are 20 px apart, offset by camY_; for example, scrollValue_ 3 with
					// camY_ 60 places index 3 at rowY 0.
					for (int index = this.scrollValue_; index < this.scrollValue_ + 7 + 1; index++)
					{
						int rowY = index * 20 - (int)this.camY_;
						if (this.ary2_.Size() <= index)
						{
							break;
						}
						EquipData listEquip = (EquipData)this.ary2_.ElementAt(index);
						base.AddTouchSlipClick(g, 21, 4 + rowY + 1 - 14, TYPE_LOTTERY + listShift, 16, 131072 | index, true);
						// The row at select_ gets a background and a cursor and is remembered as
						// focusedEquip. The currently equipped item gets a green outline whether
						// or not it is selected.
						if ((int)this.select_ == index)
						{
							focusedEquip = listEquip;
							g.SetColor(AppData.COLOR_COMMAND_BG);
							g.FillRect(21f, (float)(4 + rowY + 1 - 14), (float)(TYPE_LOTTERY + listShift), 16f);
							if (currentEquip == listEquip)
							{
								g.SetColor(32, 224, 32);
								g.DrawRect(21f, (float)(4 + rowY + 1 - 14), (float)(TYPE_FINAL_EVO_LIST + listShift), 15f);
							}
							SubForm.apdat_.resCom_.DrawSeb(g, (float)(139 + listShift), (float)(12 + rowY + 1 - 14), 3);
							g.SetColor(AppData.COLOR_FONT_BLACK);
						}
						else
						{
							if (currentEquip == listEquip)
							{
								g.SetColor(32, 224, 32);
								g.DrawRect(21f, (float)(4 + rowY + 1 - 14), (float)(TYPE_FINAL_EVO_LIST + listShift), 15f);
							}
							g.SetColor(255, 255, 255);
						}
						listEquip.DrawIcon(g, 5f, (float)(3 + rowY + 1 - 14), true);
						// Text color is decided by the last SetColor: red for a failed weight
						// check overrides grey for zero stock, which overrides the row's base
						// color.
						if (listEquip.GetNum() <= 0)
						{
							g.SetColor(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA);
						}
						if (!job.CheckWeight(listEquip, character))
						{
							g.SetColor(AppData.COLOR_FONT_RED);
						}
						// Heavy items show weight frame 0 and light items frame 1; any other
						// weight shows no icon.
						if (listEquip.weight_ == EquipData.WEIGHT_LIGHT || listEquip.weight_ == EquipData.WEIGHT_HEAVY)
						{
							SubForm.apdat_.resWindow_.DrawSeb(g, 25f, (float)(8 + rowY - 2 - 14), TYPE_VISIT_CITY_EVENT, (listEquip.weight_ == EquipData.WEIGHT_HEAVY) ? 0 : 1);
						}
						// Compatibility 1 draws no icon, 2 draws frame 1, and any other value
						// draws frame 3.
						int compatibility = job.WeaponCompatibility(listEquip, character);
						if (compatibility != 1)
						{
							SubForm.apdat_.resCom_.DrawSeb(g, 43f, (float)(8 + rowY - 2 - 14), 52, (compatibility == 2) ? 1 : 3);
						}
						g.DrawString(LF("10,,+1"), listEquip.name_, (float)(29 + listShift), (float)(8 + rowY - 1 - 14));
						g.DrawString("×" + listEquip.GetNum(), (float)(TYPE_NET_BATTLE_RANK + listShift), (float)(8 + rowY - 1 - 14));
					}
					g.ClearClip();
					if (selectedEquip != null && selectedEquip.class_ == 0)
					{
						SubForm.apdat_.resWindow_.DrawSeb(g, 49f, -4f, TYPE_WHARF_SHOP_BAR);
					}
					// The parameter box is placed below the list. It describes focusedEquip, which
					// is set only when the selected row is among the drawn rows.
					g.SetOrigin(MyConfig.SCREEN_WIDTH / 2 - TYPE_CAMERA_MOVE_TO_EVENT - 1, originY + 140 - 3);
					if (selectedEquip != null)
					{
						DrawEquipParamBox(g, focusedEquip, job, ((Human)vector.ElementAt((int)this.value1_)).crew_, 0, 0, (int)this.value2_ == 1);
					}
				}
			}
			// With no human character index, step 0 shows two commands highlighted by selectX_ (0
			// or 1), and crew_ is cast to Character for the skill box.
			if (this.humanCharaIndex_ == -1 && this.processStep_ == 0)
			{
				g.SetColor(255, 255, 255);
				base.DrawCommand(g, Language.TranslateText("戦闘に参加", true), TYPE_EGG_IN_ITEM, 160, 2, this.selectX_ == 0, this.selectX_ == 0, MyFormBase.Drug(786432));
				g.SetColor(255, 255, 255);
				base.DrawCommand(g, Language.TranslateText("閉じる", true), 154, 160, 2, this.selectX_ == 1, this.selectX_ == 1, MyFormBase.Drug(786433));
				DrawJobExSkillBox(g, (Character)crew_, 7, 183);
			}
			else if (this.mode_ == 0 || scrollFocused)
			{
				// The skill box moves down 19 px with scroll buttons and another 24 px in mode 2.
				int skillBoxOffsetY = (!drawScrollBtn) ? 0 : 19;
				if (this.mode_ == 2)
				{
					skillBoxOffsetY += 24;
				}
				if (crew_ is Character)
				{
					DrawJobExSkillBox(g, (Character)crew_, 7, 157 + skillBoxOffsetY);
				}
				else if (crew_.human_.IsForce())
				{
					MyFormBase.DrawMiniBox(g, 7, 157 + skillBoxOffsetY, 214);
					SubForm.apdat_.resWindow_.DrawSeb(g, 54f, (float)(152 + skillBoxOffsetY), 12, 0);
					SubForm.apdat_.resWindow_.DrawSeb(g, 153f, (float)(152 + skillBoxOffsetY), 12, 1);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawStringBold(Language.TranslateText("戦闘メンバー", true), 114f, (float)(160 + skillBoxOffsetY), Graphics.GetColorOfRGB(211, 237, 252), 2);
				}
			}
			// Drawn last so the mode 3 sub-command menu and check box sit above everything else.
			if (this.mode_ == 3)
			{
				if (this.processStep_ == 1)
				{
					DrawSubCommand(g, this.ary2_, 1441792, this.focus_, this.ary1_, 0, false);
					return;
				}
				if (this.processStep_ == 2)
				{
					DrawSubCommandCheckBox(g, Language.TranslateText("行動選択", true), (Human)vector.ElementAt(0), (int)this.value8_, 2097152);
				}
			}
		}
	}
}
