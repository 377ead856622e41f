/*
 * Runs two SubForm screens: putting items into an egg, and a network-battle bonus result. It also
 * builds a crew form. ProEggInItemList runs once per frame as a state machine on processStep_: 0
 * picks items, 1 animates them into the egg, 2 plays an image-change effect, 3 decides what comes
 * next, 4 offers a tool item or the hatching start, and 5 applies the tool. DrawEggInItemList
 * reads the same shared fields (processStep_, ary1_, ary2_, list1_, value1_, value2_, frame_) to
 * draw each phase, so both methods must agree on what those fields hold. ProNetBattleBonus steps
 * processStep_ up to 3 on a frame timer, and DrawNetBattleBonus animates from that step and
 * frame_.
 */
using System;
using bririlin.unity.ui;
using bririlin.unity.secure;
using bririlin.unity.util;
using bririlin.unity.graph;
using ext.util;
using data;
using java.util;
using game;
using cfg;
using java.lang;
using main;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Gets the egg from object_ and advances one frame of the current step. Returns true to
		/// keep the form open, or passes on the result of Pop or Push when it closes the form or
		/// opens a dialog.
		/// </summary>
		private bool ProEggInItemList()
		{
			Egg egg = (Egg)object_;

			// An egg whose hatchingStart_ is zero closes the form at once, including on the frame
			// after step 4 clears it.
			if(egg.hatchingStart_ == 0)
			{
				return Pop();
			}

			formMan_.DrawAllForms();

			// Both soft labels appear only while choosing items; later steps clear them so the
			// presses handled in step 0 cannot fire.
			if(processStep_ == 0)
			{
				SetSoftLabel(TYPE_WHARF_QUEST, 3);
			}
			else
			{
				SetSoftLabel(0, 0);
			}

			if(processStep_ == 0)
			{
				// A non-null list1_ means an add-item effect is playing. value1_ counts its
				// frames, and after 21 frames the effect data is dropped.
				if(list1_ != null)
				{
					value1_++;
					if(20 < (int)value1_)
					{
						value1_ = (XInt)0;
						list1_ = null;
					}
				}

				// Tabs wrap at both ends. With three tabs, Left from tab 0 gives (0+2)%3 = 2, and
				// Right from tab 2 gives (2+4)%3 = 0.
				int lastTab = tab_;
				if(canvas_.CheckKeyRepeat(Def.KY_LEFT))
				{
					tab_ = (tab_ + (itemListTab_.Length - 1)) % itemListTab_.Length;
				}
				if(canvas_.CheckKeyRepeat(Def.KY_RIGHT))
				{
					tab_ = (tab_ + (itemListTab_.Length + 1)) % itemListTab_.Length;
				}
				// A new tab rebuilds ary1_ from GetItemList and moves the cursor back to the top,
				// so select_ never points past the new list.
				if(tab_ != lastTab)
				{
					select_ = 0;
					ary1_ = GetItemList(tab_);
				}

				int DISP_NUM = 5;

				// スクロール
				SlipScrollControl(ary1_.Size(), DISP_NUM, 24);

				// 決定
				if(canvas_.CheckKeyPulse(Def.KY_ACTION) && Lib.CheckLength(ary1_, select_))
				{
					// GetHatchingNeedNum
					int hatchingNeedNum = egg.GetHatchingNeedNum(ary2_);
					// Stops adding once the slots are full. If the egg needs 3 and 3 are already
					// in ary2_, then 3 < 4 and nothing happens.
					if(hatchingNeedNum < ary2_.Size() + 1)
					{
						return true;
					}

					// アイテムを投入
					object[] arg = (object[])ary1_.ElementAt(select_);
					BaseDataExt data = (BaseDataExt)arg[1];
					// An item with no stock is ignored. Otherwise one unit is taken from stock now
					// and only given back by the cancel label.
					if(data.GetNum() <= 0)
					{
						return true;
					}
					else
					{
						data.Add(-1);
					}

					// 追加アイテムのエフェクトを生成
					value1_ = (XInt)0;
					// list1_ holds the effect data for DrawEggItemBox: the first COLOR_STR.Length
					// slots are colour values, the next slot is a flag (1, or 0 for a star-up
					// item), and the last slot is the added hatching time.
					list1_ = new int[Egg.COLOR_STR.Length + 2];
					int[] hatchingAry = null;
					int addTime = 0;
					list1_[list1_.Length - 2] = 1;
					if(data is ItemData)
					{
						hatchingAry = XInt.ToArray(((ItemData)data).eggColor_);
						addTime = (int)((ItemData)data).eggHatchingTime_;
						if(((ItemData)data).IsStarUp())
						{
							list1_[list1_.Length - 2] = 0;
						}
					}
					else if(data is EquipData)
					{
						hatchingAry = ((EquipData)data).eggColor_;
						addTime = ((EquipData)data).eggHatchingTime_;
					}
					if(hatchingAry != null)
					{
						for(int i = 0; i < hatchingAry.Length; i++)
						{
							list1_[i] = hatchingAry[i];
						}
						list1_[list1_.Length - 1] = addTime;
					}

					// 追加アイテムをセット
					ary2_.Add(data);
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					// Soft label 3 first gives back the most recently added item, one per press.
					// With nothing added, it closes the form.
					if(0 < ary2_.Size())
					{
						// 最後の追加素材を返す
						BaseDataExt data = (BaseDataExt)ary2_.LastElement();
						data.Add(1);
						ary2_.RemoveElementAt(ary2_.Size() - 1);
					}
					else
					{
						return Pop();
					}
				}
				else if(apdat_.IsPushSoftLabel(TYPE_WHARF_QUEST))
				{
					// The commit label needs at least one item, or it shows a dialog and stays in
					// step 0.
					if(ary2_.Size() <= 0)
					{
						return Push(MakeDialog(Language.TranslateText("投入素材を<br>設定してください", true)));
					}

					list1_ = null;

					processStep_ = 1;

					// Replaces each chosen item with {data, work}. work holds the current x,y, the
					// start x,y, a frame counter, a start delay and a sub-step. The delay (count -
					// i) * 5 means that with 3 items, index 0 waits 15 frames and index 2 waits 5,
					// so the last item added moves first.
					Vector vec = new Vector();
					for(int i = 0; i < ary2_.Size(); i++)
					{
						object o = ary2_.ElementAt(i);
						// Same 3-column grid (23 px across, 21 px down) as the slots drawn in step
						// 0, so each icon starts where it was shown.
						int x = 8 + (i % 3) * 23;
						int y = 19 + (i / 3) * 21;
						int hatchingEffectFrame = 0;
						int endFrame = (ary2_.Size() - i) * 5;
						int endStep = 0;
						vec.Add(new object[]{ o, new int[]{ x, y, x, y, hatchingEffectFrame, endFrame, endStep } });

						// スターランク加算
						if(o is ItemData && ((ItemData)o).IsStarUp())
						{
							// Star-up items raise the egg rank when the items are committed, not
							// when they are absorbed.
							egg.AddRank();
						}
					}
					ary2_ = vec;

					// Stores the image index before any colour values change, so step 1 can tell
					// whether absorbing the items changed the egg picture.
					value2_ = (XInt)egg.GetImgIndex();
				}
			}
			else if(processStep_ == 1)
			{
				// Walks backward because finished entries are removed inside the loop with
				// RemoveElementAt(i).
				for(int i = ary2_.Size() - 1; 0 <= i; i--)
				{
					object[] arg = (object[])ary2_.ElementAt(i);
					object o = arg[0];
					int[] work = (int[])arg[1];
					if(work[6] == 0)
					{
						// Sub-step 0 counts down the start delay; once it drops below zero, the
						// icon starts moving.
						work[5]--;
						if(work[5] < 0)
						{
							work[5] = 0;
							work[6] = 1;
						}
					}
					else if(work[6] == 1)
					{
						// Sub-step 1 eases the icon from its start toward (32,
						// TYPE_FINAL_EVO_LIST) over 5 frames, then starts effect 24 with its
						// sound.
						work[4]++;
						if(work[4] <= 5)
						{
							int fx = Graph.Easing(work[2], 32, 5, work[4], 0);
							int fy = Graph.Easing(work[3], TYPE_FINAL_EVO_LIST, 5, work[4], 0);
							work[0] = fx;
							work[1] = fy;
						}
						else
						{
							work[6] = 2;
							work[4] = 0;
							apdat_.PlaySe(24);
						}
					}
					else if(work[6] == 2)
					{
						work[4]++;
						// When effect 24 has passed its last frame, the item's colour values, grow
						// count and hatching time go into the egg, and the entry is removed.
						if(apdat_.GetEffectMaxFrame(24) < work[4])
						{
							int[] e = null;
							int time = 0;
							if(o is ItemData)
							{
								e = XInt.ToArray(((ItemData)o).eggColor_);
								time = (int)((ItemData)o).eggHatchingTime_;
							}
							if(o is EquipData)
							{
								e = ((EquipData)o).eggColor_;
								time = ((EquipData)o).eggHatchingTime_;
							}
							if(e != null)
							{
								for(int j = 0; j < e.Length; j++)
								{
									egg.AddParam(j, e[j]);
								}
							}
							egg.growItemCount_++;
							egg.AddHatchingTime(time);
							ary2_.RemoveElementAt(i);
						}
					}
				}

				// Once every item is absorbed, a changed picture leads to step 2 with a sound;
				// otherwise the flow goes straight to step 3.
				if(ary2_.Size() <= 0)
				{
					processStep_ = 3;
					if((int)value2_ != egg.GetImgIndex())
					{
						frame_ = 0;
						apdat_.PlaySe(TYPE_TREASURE_LV_UP_DIALOG);
						processStep_ = 2;
					}
				}
			}

			else if(processStep_ == 2)
			{
				frame_++;
				// Updating value2_ on frame 2 switches the drawn picture near the start of effect
				// 21.
				if(frame_ == 2)
				{
					value2_ = (XInt)egg.GetImgIndex();
				}
				if(apdat_.GetEffectMaxFrame(21) - 1 < frame_)
				{
					frame_ = 0;

					// 道具を使用するか？
					processStep_ = 3;
				}
			}
			else if(processStep_ == 3)
			{
				// If the egg still needs items, the flow goes back to choosing; otherwise it moves
				// to the final choice.
				if(0 < egg.GetHatchingNeedNum())
				{
					processStep_ = 0;
				}
				else
				{
					// 道具を使用するか？
					selectY_ = 1;
					// selectY_ 1 is the start-hatching row. selectX_ is the number of tool items
					// to use (0 or 1). Owning at least one tool item moves the cursor to the tool
					// row and sets the count to 1.
					selectX_ = 0;
					if(0 < apdat_.itemList_[TYPE_GOOD_BYE].GetNum())
					{
						selectY_ = 0;
						selectX_ = 1;
					}
					
					processStep_ = 4;
				}
			}
			else if(processStep_ == 4)
			{
				if(canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					// Only two rows exist, so both Up and Down simply toggle between them.
					selectY_ = (selectY_ + 1) % 2;
				}
				if(canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					if(selectY_ == 0)
					{
						if(0 < apdat_.itemList_[TYPE_GOOD_BYE].GetNum())
						{
							// The tool is refused with a dialog when the remaining hatching time
							// is at most TYPE_OPEN_LAND_AREA.
							if(egg.GetHatchingTime() <= TYPE_OPEN_LAND_AREA)
							{
								return Push(MakeDialog(Language.TranslateText("効果がありません", true)));
							}
							value1_ = (XInt)0;
							// Reuses the list1_ effect layout, filling only the flag and the time
							// change (tool time multiplied by selectX_).
							list1_ = new int[Egg.COLOR_STR.Length + 2];
							list1_[list1_.Length - 1] = (int)apdat_.itemList_[TYPE_GOOD_BYE].eggHatchingTime_ * selectX_;
							list1_[list1_.Length - 2] = 1;
							processStep_ = 5;
						}
					}
					else
					{
						// Starting the hatch fixes the monster, clears hatchingStart_, runs event
						// 141 and closes the form.
						egg.DecideMonster();
						egg.hatchingStart_ = 0;
						apdat_.eventList_[141].ExeEvent();
						return Pop();
					}
				}
			}
			else if(processStep_ == 5)
			{
				// After a 21-frame effect, the time change is applied, selectX_ tool items are
				// used up, and the flow returns to step 4 with the cursor default worked out again
				// from the new stock.
				value1_++;
				if(20 < (int)value1_)
				{
					egg.AddHatchingTime(list1_[list1_.Length - 1]);
					apdat_.itemList_[TYPE_GOOD_BYE].Add(-selectX_);
					list1_ = null;

					value1_ = (XInt)0;
					selectY_ = 1;
					selectX_ = 0;
					if(0 < apdat_.itemList_[TYPE_GOOD_BYE].GetNum())
					{
						selectY_ = 0;
						selectX_ = 1;
					}
					processStep_ = 4;
				}
			}

			return true;
		}
		/// <summary>
		/// Draws the egg screen for the current processStep_ from the fields that ProEggInItemList
		/// updates.
		/// </summary>
		private void DrawEggInItemList(Graphics g)
		{
			Egg egg = (Egg)object_;

			int DISP_NUM = 5;
			int itemHeight = 6 * DISP_NUM;
			int height = 223;

			// 位置
			g.SetOrigin(MyConfig.SCREEN_WIDTH / 2 - TYPE_QUEST_BATTLE, MyConfig.SCREEN_HEIGHT / 2 - height / 2 + WINDOW_OFFSET_Y - 4);
			// After the origin is set, height becomes 181 + 30 - 24 = 187, and the window back is
			// 187 - 15 = 172 pixels tall.
			height = 181 + itemHeight - 24;

			//	背景枠
			apdat_.DrawWindowBack(g, 0, 0, 232, height - itemHeight / 2);

			// カテゴリタブ
			bool hitFree = (processStep_ == 0);
			// Tab touch areas, the scroll bar and list taps are added only in step 0, matching the
			// steps where ProEggInItemList reads input.
			for(int i = 0; i < itemListTab_.Length; i++)
			{
				DrawTab(g, itemListTab_[i], i * TYPE_GET_EVENT, -17, tab_ == i, false);
				if(hitFree)
				{
					surface.GameView.AddTouch(g, 31, i * TYPE_GET_EVENT, -17, TYPE_GET_EVENT, 33, 1572864 | i, bririlin.unity.surface.TouchOption.Create().Margin(0, 0, 10, 0));
				}
			}
			_drawExItemButton(g, itemListTab_.Length * TYPE_GET_EVENT, -17, false);
			if(hitFree)
			{
				DrawLRArrow(g, tab_ * TYPE_GET_EVENT, 0, TYPE_GET_EVENT, false);
			}

			// メモ枠
			if(processStep_ == 0)
			{
				// Draws one slot per required item and fills the first ary2_.Size() slots with the
				// chosen icons; ary2_ still holds plain data objects here.
				int requireHatchingNum = egg.GetHatchingNeedNum(ary2_);
				for(int i = 0; i < requireHatchingNum; i++)
				{
					int x = 8 + (i % 3) * 23;
					int y = 19 + (i / 3) * 21;
					int bgColor = Graphics.GetColorOfRGB(PARAM_BOX_W, 244, 255);
					g.SetColor(75, 192, TYPE_BATTLE_OPTION);
					g.DrawRect(x, y, 19, 19);
					g.SetColor(bgColor);
					g.FillRect(x + 1, y + 1, 18, 18);
					g.SetColor(75, 192, TYPE_BATTLE_OPTION);
					g.DrawRect(x + 1, y + 1, 17, 17);
					if(i < ary2_.Size())
					{
						BaseDataExt data = (BaseDataExt)ary2_.ElementAt(i);
						data.DrawIcon(g, x + 2, y + 2);
					}
				}
			}

			// リスト枠
			int rowHeight = 18 + itemHeight / DISP_NUM;
			int slipLeft = TYPE_TEAM_GET_EXP;
			int slipTop = 18;
			int slipWidth = 148;
			int slipHeight = TYPE_AGREE_TO_HIGH_SCORE + itemHeight - TYPE_WHARF_BUILD_END + 6;

			g.SetColor(254, 252, 245);
			g.DrawRect(slipLeft, slipTop, slipWidth - 1, slipHeight - 1);
			g.SetColor(221, 201, 137);
			g.DrawRect(slipLeft + 1, slipTop + 1, slipWidth - 2 - 1, slipHeight - 2 - 1);
			g.SetColor(146, TYPE_GET_OLD_CREW, TYPE_MEDAL_SHOP);
			g.DrawRect(slipLeft + 2, slipTop + 2, slipWidth - 4 - 1, slipHeight - 4 - 1);
			Lib.FillGradationRectU(g, slipLeft + 3, slipTop + 3, TYPE_MEDAL_HISTORY, slipHeight - 6, Lib.GetColorOfRGB(180, 146, TYPE_WHARF_SHOP_BAR), Lib.GetColorOfRGB(162, TYPE_NEW_GAME_THREAD, 14), 4);
			g.SetColor(190, 151, 4);
			g.FillRect(slipLeft + TYPE_EGG_IN_ITEM_LIST, slipTop + 3, 42, slipHeight - 6);

			int SLIP_MARGIN = slipLeft + 6;
			int slipY = 4 + slipTop;
			int slipX = slipLeft;
			int clipY = slipTop + 4;
			int clipWidth = slipWidth;
			int clipHeight = slipHeight - 6;

			if(hitFree)
			{
				// DISP_NUM + 1 rows are handled because a partly scrolled list can show six rows
				// at once.
				AddTouchSlipScroll(g, slipX, clipY, clipWidth, clipHeight, rowHeight, ary1_.Size(), DISP_NUM + 1);
				DrawSlipScroll(g, slipLeft + 139, slipTop + 5, TYPE_MONSTER_LOTTERY + itemHeight - TYPE_WHARF_BUILD_END + 6, ary1_.Size(), DISP_NUM + 1);
			}

			// リスト描画範囲
			g.SetClip(slipX, clipY, clipWidth, clipHeight);

			// リスト内容
			for(int i = scrollValue_; i < scrollValue_ + DISP_NUM + 1 && i < ary1_.Size(); i++)
			{
				// Row position comes from the row index minus the camera offset camY_, and the
				// clip rectangle cuts off rows outside the frame.
				slipY = 4 + slipTop + rowHeight * i - (int)camY_;

				// アイテム
				object[] arg = (object[])ary1_.ElementAt(i);
				int type = ((JInteger)arg[0]).IntValue();
				BaseData data = (BaseData)arg[1];

				// タッチ枠
				if(hitFree)
				{
					AddTouchSlipClick(g, SLIP_MARGIN + 17, slipY, TYPE_FINAL_EVO_EXE, 16, 131072 | i, false);
				}

				// 選択
				if(i == select_)
				{
					g.SetColor(AppData.COLOR_COMMAND_BG);
					g.FillRect(SLIP_MARGIN + 17, slipY, 116, 16);

					if(hitFree)
					{
						// The clip is widened for a moment so the cursor mark can be drawn outside
						// the list frame, then narrowed again.
						g.SetClip(slipX, clipY, clipWidth + TYPE_BUILD_INFO, clipHeight);
						apdat_.resCom_.DrawSeb(g, SLIP_MARGIN + 137 + 4, 10 + slipY - 2, 3);
						g.SetClip(slipX, clipY, clipWidth, clipHeight);
					}
				}

				// タイプによって描画
				if(type == 0)
				{
					EquipData equip = (EquipData)data;
					equip.DrawIcon(g, SLIP_MARGIN - 1, slipY, true);
					g.SetColor(0 >= equip.GetNum() ? Graphics.GetColorOfRGB(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA) : Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(LF("8,,+2"), equip.name_, SLIP_MARGIN + 18, slipY + 2);
					if(equip.IsMaxNum())
					{
						g.DrawString(LF(",-2,"), "×", SLIP_MARGIN + TYPE_CAMPAIGN_FRIEND, slipY + 2);
						apdat_.resCom_.DrawSeb(g, SLIP_MARGIN + TYPE_CAMPAIGN_FRIEND + 8 - (Jp() ? 0 : 2), slipY + 2, 10);
					}
					else
					{
						g.DrawString(LF(",-2,"), "×" + equip.GetNum(), SLIP_MARGIN + TYPE_CAMPAIGN_FRIEND, slipY + 2);
					}
					// Drawing a row also sets newDelete_ to zero, so this draw step changes item
					// state.
					equip.newDelete_ = 0;
					if(equip.new_ == 0)
					{
						g.SetClip(slipX - 20, clipY, clipWidth + TYPE_BUILD_INFO, clipHeight);
						apdat_.resCom_.DrawSeb(g, SLIP_MARGIN - 15, slipY + 5, 13);
						g.SetClip(slipX, clipY, clipWidth, clipHeight);
					}
				}
				else if(type == 1 || type == 2)
				{
					ItemData item = (ItemData)data;
					item.DrawIcon(g, slipLeft + 5, slipY);
					// In mode_ 2, the count turns red when ary2_.Size() times value1_ is more than
					// the stock.
					if(mode_ == 2)
					{
						g.SetColor(ary2_.Size() * (int)value1_ > item.GetNum() ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(255, 255, 255));
					}
					else
					{
						g.SetColor(0 >= item.GetNum() ? Graphics.GetColorOfRGB(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA) : Graphics.GetColorOfRGB(255, 255, 255));
					}
					g.DrawString(LF("8,,+2"), item.name_, SLIP_MARGIN + 18, slipY + 2);
					if(item.IsMaxNum())
					{
						g.DrawString(LF(",-2,"), "×", SLIP_MARGIN + TYPE_CAMPAIGN_FRIEND, slipY + 2);
						apdat_.resCom_.DrawSeb(g, SLIP_MARGIN + TYPE_CAMPAIGN_FRIEND + 8 - (Jp() ? 0 : 2), slipY + 2, 10);
					}
					else
					{
						g.DrawString(LF(",-2,"), "×" + item.GetNum(), SLIP_MARGIN + TYPE_CAMPAIGN_FRIEND, slipY + 2);
					}
					item.newDelete_ = 0;
					if(item.new_ == 0)
					{
						g.SetClip(slipX - 20, clipY, clipWidth + TYPE_BUILD_INFO, clipHeight);
						apdat_.resCom_.DrawSeb(g, SLIP_MARGIN - 15, slipY + 5, 13);
						g.SetClip(slipX, clipY, clipWidth, clipHeight);
					}
				}
			}

			// グラ終了
			g.ClearClip();

			if(processStep_ == 0)
			{
				egg.Draw(g, 40, 139, egg.GetImgIndex(), 1, 0);

				// Looks up the monsters the current choice could produce. If any is not yet found,
				// a blinking message replaces the count, switching every 20 frames.
				java.util.Vector<data.EnemyModel> list = egg.GetBornMonster(ary2_);
				bool newFind = false;
				for(int i = 0; i < list.Size(); i++)
				{
					data.EnemyModel model = list.ElementAt(i);
					if(model.newFind_ == 0)
					{
						newFind = true;
						break;
					}
				}
				data.Balloon.DrawFukidashi(g, -50, TYPE_BUILD_INFO, TYPE_FREE_EDIT_FORCE);
				if(newFind && loopCounter_ / 20 % 2 == 0)
				{
					g.SetColor(255, TYPE_OPEN_QUEST, 0);
					g.DrawString(LT("新種かも!?"), 40, 91, 2);
				}
				else
				{
					g.SetColor(8, TYPE_NET_BATTLE_RESULT, 196);
					g.DrawString(StringUtil.Replace(Language.TranslateText("該当 <0>種", true), "" + list.Size()), 40, 91, 2);
				}

				DrawEggItemBox(g, null, 17, 139, (Egg)object_, ary2_, list1_);

				// 追加ボタン
				int addY = 171;
				int[] info = apdat_.resWindow_.seb[TYPE_NET_BATTLE_DATA].GetSprite(0, 0);
				int addX = (240 - info[4]) / 2;
				apdat_.resWindow_.DrawSeb(g, addX, addY + 22, TYPE_NET_BATTLE_DATA);
				g.SetColor(255, 255, 255);
				// countdown is the number of slots still empty. Above zero, the button says add
				// and sends touch event 20; at zero it says put into egg and sends event 21.
				int countdown = ((Egg)object_).GetHatchingNeedNum(ary2_) - ary2_.Size();
				string correctCountdown = 0 < countdown ? Language.TranslateText("追加する", true) : Language.TranslateText("たまごに投入", true);
				int getEvent = 0 < countdown ? 20 : 21;
				g.DrawString(correctCountdown, 120, addY + 22 + 8, 2);
				surface.GameView.AddTouch(g, 4, addX, addY + 22, info[4], info[5], getEvent);
				DrawLRArrow(g, TYPE_LOGIN_BONUS, addY + 22 + 11 + 2, 163);
			}
			else if(processStep_ == 1)
			{
				egg.Draw(g, 40, 139, (int)value2_, 1, 0);

				// Icons still in sub-step 0 or 1 are drawn at their animated x,y; sub-step 2 draws
				// effect 24 at its current frame.
				for(int i = ary2_.Size() - 1; 0 <= i; i--)
				{
					object[] arg = (object[])ary2_.ElementAt(i);
					object o = arg[0];
					int[] work = (int[])arg[1];
					if(work[6] == 0 || work[6] == 1)
					{
						int bgColor = Graphics.GetColorOfRGB(PARAM_BOX_W, 244, 255);
						int x = work[0];
						int y = work[1];
						g.SetColor(75, 192, TYPE_BATTLE_OPTION);
						g.DrawRect(x, y, 19, 19);
						g.SetColor(bgColor);
						g.FillRect(x + 1, y + 1, 18, 18);
						g.SetColor(75, 192, TYPE_BATTLE_OPTION);
						g.DrawRect(x + 1, y + 1, 17, 17);
						BaseDataExt data = (BaseDataExt)o;
						data.DrawIcon(g, x + 2, y + 2);
					}
					else if(work[6] == 2)
					{
						apdat_.DrawEffect(g, work[0] + 8, work[1] + 8, 24, work[4]);
					}
				}

				DrawEggItemBox(g, null, 17, 139, (Egg)object_);
			}
			else if(processStep_ == 2)
			{
				egg.Draw(g, 40, 139, (int)value2_, 1, 0);
				Lib.DrawScaleSeb(g, apdat_.resEffect_, 40, 139, 21, frame_, 2);

				DrawEggItemBox(g, null, 17, 139, (Egg)object_);
			}
			else if(processStep_ == 3)
			{
				egg.Draw(g, 40, 139, (int)value2_, 1, 0);

				DrawEggItemBox(g, null, 17, 139, (Egg)object_);
			}
			else if(processStep_ == 4)
			{
				// 位置
				int backupWindowOffset = WINDOW_OFFSET_Y;
				// WINDOW_OFFSET_Y is shared drawing state, so it is set to -32 only for this box
				// and restored in finally even if drawing throws.
				try
				{
					WINDOW_OFFSET_Y = -32;

					egg.Draw(g, 40, 139, (int)value2_, 1, 0);

					DrawEggItemBox(g, null, 17, 139, (Egg)object_);

					// The two rows line up with selectY_: 0 is the tool row, 1 is start hatching.
					// The matching help line is chosen by the same index.
					string[] strAry = { LT("<0>を使う", apdat_.itemList_[TYPE_GOOD_BYE].name_), Language.TranslateText("孵化開始", true) };
					int[] area = DrawSubCommandBox(g, "", strAry, selectY_, 13 << 16);
					int drawX = area[0] - g.GetOriginX();
					int drawY = area[1] + area[3] - g.GetOriginY();
					int width = area[2];
					string[] exStrAry = { LT("<0> 残<1>", apdat_.itemList_[TYPE_GOOD_BYE].explain_ + "\t" + apdat_.itemList_[TYPE_GOOD_BYE].GetNum()), Language.TranslateText("孵化を開始します", true) };
					DrawMiniBox(g, drawX + (width - 214) / 2, drawY + 4, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(exStrAry[selectY_], drawX + width / 2, drawY + 4 + 4, 2);
				}
				finally
				{
					WINDOW_OFFSET_Y = backupWindowOffset;
				}
			}
			else if(processStep_ == 5)
			{
				egg.Draw(g, 40, 139, (int)value2_, 1, 0);

				// A null vector is passed with list1_, so only the tool's time change is shown.
				DrawEggItemBox(g, null, 17, 139, (Egg)object_, (Vector)null, list1_);
			}
		}
		/// <summary>
		/// Caches the medal bonus in value2_ for the counting animation.
		/// </summary>
		private void InitNetBattleBonus()
		{
			value2_ = (XInt)apdat_.player_.netManager_.GetNetBattleBonusMedal();
		}
		private bool ProNetBattleBonus()
		{
			// value1_ makes sure the opening sound plays only on the first frame.
			if((int)value1_ == 0)
			{
				value1_ = (XInt)1;

				// SE
				apdat_.PlaySe(26);
			}
			this.formMan_.DrawAllForms();

			// frame_ runs from 1 to 10; on the 11th call it goes back to 0 and the step moves up,
			// until step 3.
			if(processStep_ < 3)
			{
				frame_++;
				if(10 < frame_)
				{
					frame_ = 0;
					processStep_++;
				}
			}
			else if(canvas_.CheckKeyPulse(Def.KY_ACTION) || apdat_.IsPushSoftLabel(3))
			{
				this.Pop();
			}

			return true;
		}
		private void DrawNetBattleBonus(Graphics g)
		{
			Lib.SetCenterOrigin(g);

			if(processStep_ == 0)
			{
				int baseX = TYPE_BATTLE_OPTION;
				int baseY = TYPE_BATTLE_OPTION + WINDOW_OFFSET_Y;
				int cx = 1;
				int cy = 1;
				// Step 0 grows the window from 1x1 to 240 by TYPE_OPEN_LAND_AREA around a fixed
				// centre, with a one-pixel line on the top and bottom edges.
				if(frame_ <= 10)
				{
					cx = Graph.Easing(1, 240, 10, frame_, TYPE_JOB_MASTER);
					cy = Graph.Easing(1, TYPE_OPEN_LAND_AREA, 10, frame_, TYPE_JOB_MASTER);
				}
				Lib.FillGradationRectV(g, baseX - cx / 2, baseY - cy / 2, cx, cy, Lib.GetColorOfRGB(TYPE_FINAL_EVO_LIST, 225, 255), Lib.GetColorOfRGB(232, 252, 255), 2);
				g.SetColor(TYPE_OPEN_LAND_AREA, TYPE_EGG_IN_ITEM, 255);
				g.FillRect(baseX - cx / 2, baseY - cy / 2, cx, 1);
				g.FillRect(baseX - cx / 2, baseY + cy / 2, cx, 1);
			}
			else if(0 < processStep_)
			{
				int x = 0;
				int y = TYPE_EDIT_QUEST_FORCE + WINDOW_OFFSET_Y;
				int w = 240;
				int h = TYPE_OPEN_LAND_AREA;
				Lib.FillGradationRectV(g, x, y, w, h, Lib.GetColorOfRGB(TYPE_FINAL_EVO_LIST, 225, 255), Lib.GetColorOfRGB(232, 252, 255), 2);
				g.SetColor(TYPE_OPEN_LAND_AREA, TYPE_EGG_IN_ITEM, 255);
				g.FillRect(x, y, w, 1);
				g.FillRect(x, y + h, w, 1);

				int boxX = 13;
				int boxY = TYPE_SUGOROKU_ITEM;
				// In step 1 the battle box slides in from x 240 to 13 over 10 frames.
				if(processStep_ == 1)
				{
					boxX = Graph.Easing(240, 13, 10, frame_, TYPE_MEDAL_HISTORY);
				}
				apdat_.DrawSubBox(g, boxX, boxY, 213, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(StringUtil.Replace(Language.TranslateText("登録ﾃﾞｰﾀが <0>戦 挑まれた!", true), "" + (apdat_.player_.netManager_.netBattleTmpWin_ + apdat_.player_.netManager_.netBattleTmpLose_)), boxX + TYPE_CHECK_VERSION, boxY + 8, 2);
				apdat_.jobList_[0].DrawSample(g, 0, boxX + 18, boxY + 23, 26, loopCounter_ % apdat_.resBody_.seb[26].GetMaxFrame());
				apdat_.resGame_.DrawSeb(g, boxX + 193, boxY + 23, 4);

				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(StringUtil.Replace(Language.TranslateText("<0>勝 <1>敗", true), apdat_.player_.netManager_.netBattleTmpWin_ + "\t" + apdat_.player_.netManager_.netBattleTmpLose_), x + w / 2, y + 4, 2);

				g.SetColor(254, 250, 246);
				g.DrawRect(x + TYPE_LOG_PAGE, y + 18, 82, 20);
				g.SetColor(255, 246, TYPE_NET_BATTLE_RANK);
				g.FillRect(x + TYPE_LOG_PAGE + 1, y + 18 + 1, 82 - 1, 20 - 1);
				apdat_.resCom_.DrawSeb(g, x + TYPE_PIRATE_SHIP - 4, y + 22, TYPE_VISIT_CITY_EVENT, 1);
				int value = 0;
				// Step 2 counts the medal number up from 0 to value2_; step 3 shows the final
				// value.
				if(processStep_ == 2)
				{
					value = Graph.Easing(0, (int)value2_, 10, frame_, TYPE_MEDAL_HISTORY);
				}
				if(2 < processStep_)
				{
					value = (int)value2_;
				}
				apdat_.DrawNumImage(g, 27, value, x + TYPE_NET_BATTLE_RANK - 3, y + 23, 0, 2);
				apdat_.resCom_.DrawSeb(g, x + TYPE_BATTLE_OPTION, y + 24 - 1, 9);
				g.SetColor(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA);
				g.DrawString(StringUtil.Replace(Language.TranslateText("(最大 <0>枚)", true), "" + 10), x + TYPE_BATTLE_OPTION + TYPE_DECIDE_NEW_FRIEND, y + 24 - 1);
				// Step 3 adds a touch area over the whole window, so a tap can close it like the
				// action key.
				if(processStep_ == 3)
				{
					g.SetColor(AppData.COLOR_COMMAND_BG);
					g.FillRect(x + TYPE_EGG_IN_ITEM, y + TYPE_QUEST_CLEAR, 82, 15);
					surface.GameView.AddTouch(g, 4, x, y, w, h);
					apdat_.resCom_.DrawSeb(g, x + 159 + 3, y + TYPE_WHARF_BLOCK_LV_LIMIT, 3);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(Language.TranslateText("反映済み", true), x + w / 2 - 4, y + TYPE_ADD_SHIP_SIZE, 2);
				}

				DrawMiniBox(g, 13, y + TYPE_DEBUG, 214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				NetBattleManager netManager = apdat_.player_.netManager_;
				int total = netManager.GetTotalWin() + netManager.GetTotalLose();
				string result = StringUtil.Replace(Language.TranslateText("通算 <0>戦 <1>勝 <2>敗", true), total + "\t" + netManager.GetTotalWin() + "\t" + netManager.GetTotalLose());
				g.DrawString(result, 240 / 2, y + TYPE_DEBUG + 3, 2);
			}
		}
		/// <summary>
		/// Creates a form of type TYPE_NET_BATTLE_GET_CREW and stores the characters in ary1_ as a
		/// plain Vector.
		/// </summary>
		public static SubForm CreateNetBattleCrew(Vector<game.Character> vec)
		{
			SubForm form = new SubForm(TYPE_NET_BATTLE_GET_CREW);
			form.ary1_ = (Vector)vec;
			return form;
		}

		private void InitNetBattleGetCrew()
		{
		}
	}
}
