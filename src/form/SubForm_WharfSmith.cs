/*
 * Draws the wharf shop's buy/sell screen and runs the wharf smith, where one owned equipment piece
 * absorbs other pieces as experience. ProWharfSmith is a per-frame state machine keyed on
 * processStep_. Step 0 chooses between combining and an item option, step 1 picks the main
 * equipment from one category tab of ary1_, step 2 fills ary3_ with materials from the
 * per-category candidate lists in qary1_, and step 3 animates each material in ary4_ into the main
 * piece while adding its experience. SmithMainEquip rebuilds ary1_ and list1_ for one category
 * whenever a tab changes or combining ends. DrawShopBox renders the scrolling list that
 * DrawWharfShopItem uses.
 */
using Balloon = data.Balloon;
using System;
using bririlin.unity;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;
using ext.util;
using data;
using game;
using main;
using bririlin.unity.graph;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Step 0 shows only the buy/sell choice. Later steps draw the item list and the
		/// description of the selected row, and steps 3 and 4 add a quantity confirmation overlay.
		/// </summary>
		private void DrawWharfShopItem(Graphics g)
		{
			if (processStep_ == 0) {
				var a = new string[] {Language.TranslateText("買う",true),Language.TranslateText("売る",true)};
				DrawSubCommandBox(g, wharfArea_.GetBlock().name_,a,mode_, 0x170000);
			} else {
				// Resets a selection left over from a list that shrank, so the ElementAt calls
				// below stay in range.
				if (ary1_.CheckLength(select_) == false) {
					select_ = 0;
					scrollValue_ = 0;
				}

				// Only steps 1 and 2 make the list interactive. In the overlay steps the list is
				// drawn without touch areas or a scrollbar.
				bool front = processStep_ == 1 || processStep_ == 2;

				g.SetCenterOrigin();

				WharfBlock block = wharfArea_.GetBlock();
				apdat_.DrawSubBox(g, 13,19,213,26);
				
				if (processStep_ == 1 && apdat_.player_.CheckWeeklyBonus(10)) {
					apdat_.resGame_.DrawSeb(g, 120,10, TYPE_SURVEY_CLEAR);
				}
				
				// Both samples animate by taking loopCounter_ modulo the frame count of the sprite
				// they draw, so the frame wraps instead of running past the last one.
				apdat_.jobList_[TYPE_PRIZON_CREW_LIST].DrawSample(g,
				                                                  0,
				                                                  37,
				                                                  41,
				                                                  57,
				                                                  loopCounter_ % apdat_.resBody_.seb[57].GetMaxFrame());
				apdat_.jobList_[0].DrawSample(g,
				                              0,
				                              209,
				                              41,
				                              62,
				                              loopCounter_ % apdat_.resBody_.seb[62].GetMaxFrame());

				// A non-empty text_ replaces the block name and balloon with a dialogue line.
				if (text_ != null && 0 < java.lang.StringEx.Length(text_)) {
					Lib.DrawWide(g, apdat_.resCom_, 6, 45,23, 152);
					apdat_.resCom_.DrawSeb(g, 41, 28, 6, 4);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(text_, 120, 26, 2);
				} else {
					g.SetColor(255,255,255);
					g.DrawString(block.name_, 120,28, 2);
					
					// The balloon variant follows value4_: 36 when it is zero or less, 37
					// otherwise.
					Balloon.DrawFukidashi(g, 
					                      ((int)value4_ <= 0
					       ? 36
					       : 37)
					                      , 37, 21);
				}
				
				
				// Each ary1_ entry is an object array. Its first slot is an int array holding the
				// kind (0 equipment, 1 item) and its second slot is the data. Other kinds leave
				// the description empty.
				object[] cmds = (object[])ary1_.ElementAt(select_);
				int type_n = ((int[]) cmds[0])[0];
				string mName = string.Empty;
				if (type_n == 0) {
					mName = ((EquipData)cmds[1]).explain_;
					DrawEquipParamBox(g,
					                  (EquipData)cmds[1],
					                  (Job)null,
					                  (Crew)null,
					                  13,
					                  47);
				} else if (type_n == 1) {
					mName = ((ItemData)cmds[1]).explain_;
				}
				
				// The addH of -20 is made positive inside DrawShopBox, which enlarges the rows. A
				// value4_ above zero switches the owned column of row value6_ to the signed amount
				// value5_.
				DrawShopBox(g,
				            ary1_,
				            15,
				            66,
				            front,
				            mode_ == 0
				            ,
				            ((int)value4_ > 0)
				            ,(int) value6_
				            ,(int) value5_
				            ,-20);
				
				apdat_.DrawSubBox(g, 13,200,213,39);
				g.SetColor(255,255,255);
				g.DrawString(mName, 120,206, 2);
				g.DrawString(
				mode_ != 0 ?			
				Language.TranslateText("売却するものを選んでください",true)
				: Language.TranslateText("購入するものを選んでください",true)
				, 120,222, 2);
				
				// Step 3 confirms a purchase and step 4 a sale. value2_ is the quantity, and
				// value3_ says which row has focus (0 quantity, 1 decide).
				if (processStep_ == 3 || processStep_ == 4) {
					var buy = processStep_ == 3;
					FillFullAlpha(g);
					
					var scrollY = TYPE_SELECT_CANNON
						+ (SELECT_BOX_STEP - 20) * 3;
					
					int moveW = SELECT_BOX_STEP;
					int textoffsetY = (SELECT_BOX_STEP - 20) / 2;
					DrawSelectBox(g,
					              142
					              , scrollY);

					object[] o = (object[])ary1_.ElementAt(select_);

					// The kind is read from cmds, which is the same entry as o because select_ has
					// not changed in between.
					int ntype_n = ((int[]) cmds[0])[0];
					string nmName = string.Empty;
					int nmPrice = 0;

					if (ntype_n == 0) {
						nmName = ((EquipData)o[1]).name_;
						nmPrice = buy ? ((EquipData)o[1]).GetBuyPrice() : ((EquipData)o[1]).GetSalePrice();
					} else if (ntype_n == 1) {
						nmName = ((ItemData)o[1]).name_;
						nmPrice = buy ? ((ItemData)o[1]).GetBuyPrice() : ((ItemData)o[1]).GetSalePrice();
					}
					
					g.SetColor(255,255,255);
					g.DrawString(
						MyFormBase.LT(buy ? "<0>の購入":
						              "<0>の売却",nmName)
						, 71,5, 2);
					
					int yy = 26;
					for (int j = 0; j < 3; ++j) {
						if (j == 0) {
							g.SetColor(AppData.COLOR_FONT_BLACK);
							g.DrawString(Language.TranslateText("価格",true), 19, yy + textoffsetY);
							// The price row shows the unit price times the quantity, so 150 with a
							// quantity of 3 gives 450.
							Lib.DrawMoney(g, nmPrice * (int)value2_, 123, yy + textoffsetY, 4,1);
						} else if (j == 1) {
							FillCommandArea(g, ((int)value3_) == 0, 17, yy + textoffsetY - 2, 108, 15, false, Enter(1048576));
							DrawCommandString(g, (int)value3_ == 0, Language.TranslateText("個数",true), 19, yy + textoffsetY, 0, AppData.COLOR_FONT_BLACK);

							if((int)value3_ == 0) DrawLRArrow(g, 11, yy + 4 + textoffsetY, 120);

							apdat_.DrawNumImage(g, 30, (int) value2_, 114, 26 + moveW + textoffsetY, 0, 4);

							if(Jp())
							apdat_.resCom_.DrawSeb(g, 115,yy + textoffsetY, 30, 22);

						} else if (j == 2) {
							g.SetColor(206,233,255);
							g.FillRect(16,yy+textoffsetY-6, 110,moveW-2);
							FillCommandArea(g, ((int)value3_) == 1, 17, yy + textoffsetY - 2, 108, 15, Slist(1048577, 0));
							DrawCommandString(g, (int)value3_ == 1, Language.TranslateText("決定",true), 71, yy + textoffsetY, 2, AppData.COLOR_FONT_BLACK);
						}
						yy += moveW;
					}
				}
			}
		}
		
		/// <summary>
		/// Draws a framed three-column list (name, price, owned) at x, y relative to the current
		/// origin. The origin is restored in finally even if drawing throws. Rows are drawn from
		/// scrollValue_ onward, with one row beyond the five visible so a partly scrolled row still
		/// appears.
		/// </summary>
		private void DrawShopBox(Graphics g,
		    java.util.Vector v,
		                         int x,
		                         int y,
		                         bool front,
		                         bool buy,
		                         bool move,
		                         int moveLine,
		                         int moveNum,
		                         int addH) {
			
			addH = java.lang.JMath.Abs(addH);
			int ox= g.GetOriginX();
			int oy = g.GetOriginY();
			try{
			g.SetOrigin(x + ox, y + oy);
			
			const int h = 20;
			int w = 208;
			int itemH = 18;
			
			// Frame height is 114 plus addH. With addH 20 it is 134, and the gradient columns are
			// 113 tall.
			int h2 = (h + itemH * 5 + 4) + addH;
			
			
			g.SetColor(210,210,210);
			
			g.DrawRect(0,0, w, h2 - 1);
			
			g.SetColor(51,51,51);
			g.FillRect(1,1, w - 1, 18);
			
			g.SetColor(133,166,217);
			g.FillRect(1,19, w - 1, 1);
			
			Lib.FillGradationRectU(g,1,20,109,93 + addH,
			                      Lib.GetColorOfRGB(137,137,137),
			                      Lib.GetColorOfRGB(127,127,127),2);
			
			Lib.FillGradationRectU(g,110,20,60,93 + addH,
			                      Lib.GetColorOfRGB(112,112,112),
			                      Lib.GetColorOfRGB(107,107,107),2);
			
			Lib.FillGradationRectU(g,170,20,38 ,93 + addH,
			                      Lib.GetColorOfRGB(121,121,121),
			                      Lib.GetColorOfRGB(117,117,117),2);
			
			g.SetColor(139,179,229);
			g.DrawString(MyFormBase.LT("全ての商品(<0>品)", (long)v.Size()), 14,4);
			g.DrawString(Language.TranslateText("価格",true), 135, 4);
			g.DrawString(Language.TranslateText("所有",true), 172, 4);
			
			// Extra height is shared among five rows: each row grows by addH/5 and the list starts
			// addH/10 lower. An addH of 20 gives 22-pixel rows starting at 23.
			int py = 21 + (addH/5/2); 
			int pih = itemH + (addH / 5);
			
			int cx=0;
			int cy= py;
			int cw = 209;
			int ch = pih * 5;
			
			// Touch areas and the scrollbar exist only while the list is interactive.
			if (front) {
				AddTouchSlipScroll(g, cx, cy, cw, ch, pih, v.Size(), 6);
				
				DrawSlipScroll(g, PARAM_BOX_W, 21, 91
					+ (int) addH, v.Size(), 6);
			}
			
			g.SetClip(cx, cy, cw, ch);
        	for (int i = scrollValue_;
        	     i < scrollValue_ + 5 + 1 && i < v.Size(); ++i) {
        		// Row position subtracts camY_ so touch scrolling moves rows smoothly. The clip
        		// set above hides anything that falls outside the list area.
        		py = 21 + (addH/5/2)+ pih*i-(int) camY_;
        		if (front) {
					FillCommandArea(g, i == select_, 15, py, 179, 18, front, Camera(131072 | i, 0));
				}
        		object[] cmds = (object[])v.ElementAt(i);
				int type_n = ((int[]) cmds[0])[0];
				string mName = string.Empty;
				int mPrice = 0;
				int mCount = 0;
				if (type_n == 0) {
					var equip = (EquipData)cmds[1];
					equip.DrawIcon(g, 15 ,py, true);
					mName = equip.name_;
					if(buy){
						mPrice = equip.GetBuyPrice();
					}else{
						mPrice = equip.GetSalePrice();
					}
					mCount = equip.GetNum();
				} else if (type_n == 1) {
					var item = (ItemData)cmds[1];
					item.DrawIcon(g , 15 , py);
					mName = item.name_;
					if(buy){
						mPrice = item.GetBuyPrice();
					}else{
						mPrice = item.GetSalePrice();
					}
					mCount = item.GetNum();
				}

				g.SetColor(i != select_ ? Graphics.GetColorOfRGB(255,255,255)
				           : AppData.COLOR_FONT_BLACK);
				g.DrawString(LF("8,,+2") , mName, 38,py+3);
				
					// When buying, a price above the player's money is passed to DrawCommaNum as a
					// negative number.
					if(buy && apdat_.player_.GetMoney() < mPrice){
						mPrice = -mPrice;
					}
					
					g.DrawCommaNum(mPrice, 169,py + 5, 4, 1,0,1);
				
				// On the moving row the owned column shows moveNum instead of the count, positive
				// when buying and negative when selling.
				if (move && i == moveLine) {
					g.DrawCommaNum(buy ? moveNum : -moveNum, 183,py + 5, 2, 0,1);
				} else {
					apdat_.DrawNumImage(g, 30,
				                    (int) mCount,
				     183,py + 5, 0, 2);
				}
			}
			
			g.ClearClip();
			}finally{
				g.SetOrigin(ox, oy);
			}
		}
		
		/// <summary>
		/// Gives the number of materials allowed per combine: 1 plus half the smith shop level at
		/// index 8, passed through ClampMax with 9. Level 5 gives 3, and level 20 gives 11, which
		/// is limited by 9.
		/// </summary>
		private int GetSmithMaxNum() {
			return AppData.ClampMax(1 + apdat_.player_.wharfShopLv_[8] / 2, 9);
		}
		
		/// <summary>
		/// Refreshes the shop levels before the event runs, so later reads of wharfShopLv_ see
		/// current values.
		/// </summary>
		private void InitWharfSmith() {
			
			apdat_.player_.UpdateWharfShopLv();
			
			SetEvent(0);
			apdat_.eventList_[143].ExeEvent();
		}
		
		/// <summary>
		/// Acts only during main-equipment selection of the smith. Starting at tab, it advances
		/// through the tabs modulo 10 until one yields a non-empty ary1_.
		/// </summary>
		private void ChangeSmithMainEquipList(int tab) {
			
			if (type_ != TYPE_WHARF_SMITH) {
				return;
			}
			
			if (processStep_ != 1) {
				return;
			}
			
			// 空のタブは開かないように
			do {
				
				SmithMainEquip(tab % 10);
				++tab;
				
			} while (ary1_.Size() <= 0);
		}
		
		/// <summary>
		/// Rebuilds ary1_ with the equipment in category tab, and list1_ with how many entries each
		/// of the ten categories has. Classes 0 and 1 use type_ as the category, and other classes
		/// use class_ plus 5. A piece is listed when it is owned or worn by any Character in
		/// humans_[0]. Returns GetNum summed over every category, which callers compare with 2
		/// because combining needs a main piece and a material.
		/// </summary>
		private int SmithMainEquip(int tab) {
			
			ary1_ = new java.util.Vector();
			list1_ = new int[10];
			
			int sum = 0;
			for (int i = 0; i < apdat_.equipList_.Length; ++i) {
				
				EquipData equip = apdat_.equipList_[i];
				// workEquipNum_ is reset and recounted on every call.
				equip.workEquipNum_ = 0;
				int type = 0;
				
				if(equip.class_ == 0
				   || equip.class_ == 1){
					type = (int) equip.type_;
				}else{
					type = equip.class_ + 5;
				}
				
				bool equiped = false;
				// 装備数をカウントしておく
				// Humanは[0]に入れるものとする
				for (int j = 0; j < apdat_.humans_[0].Size(); ++j) {
					
					Human human = (Human) apdat_.humans_[0].ElementAt(j);
					
					if ((human.crew_ is Character) == false) {
						continue;
					}
					

					if (((Character)human.crew_).CheckEquip(equip)) {
						equip.workEquipNum_++;
						equiped = true;
					}
				}
				
				if (0 < equip.GetNum() || equiped) {
					
					// sum adds GetNum, not the worn count kept in workEquipNum_.
					sum += equip.GetNum();
					list1_[type]++;
					
					if (tab == type) {
						ary1_.AddElement(equip);
					}
				}
				
			}
			
			// 表示のソートを行う
			// 直引き
			for (int i = 0; i < ary1_.Size() - 1; ++i) {
				// Exchange sort by ascending sortID_: each pass moves the smallest remaining
				// sortID_ into position i.
				for (int j = ary1_.Size() - 1; i < j; --j) {
					
					EquipData equipA = (EquipData) ary1_.ElementAt(i);
					EquipData equipB = (EquipData) ary1_.ElementAt(j);
					
					if (equipA.sortID_ > equipB.sortID_) {
						ary1_.SetElementAt(equipB, i);
						ary1_.SetElementAt(equipA, j);
					}
					
				}
			}
			
			// Selection and scroll are reset so they never point past the end of the rebuilt list.
			page_ = tab;
			select_ = 0;
			scrollValue_ = 0;
			
			return sum;
		}

        /// <summary>
        /// Runs one frame of the smith. It draws all forms, sets the soft labels for the current
        /// step, then handles input for processStep_. Returns the Push or Pop result when a dialog
        /// opens or the form closes, and true otherwise.
        /// </summary>
        bool ProWharfSmith()
		{
			formMan_.DrawAllForms();
			
			if (processStep_ == 2) {
				// 合成
				SetSoftLabel(30,3);
			} else if(processStep_ == 1) {
				SetSoftLabel(19,3);
			} else {
				SetSoftLabel(0,3);
			}
			
			// Step -1 is set when fewer than two pieces are owned. The form is popped and replaced
			// with a notice dialog.
			if (processStep_ == -1) {
				Pop();
				return Push(MakeDialog(Language.TranslateText("合成のための\n武器が足りません", true)));
			} else if (processStep_ == 0) {
										
				// A running event takes the frame before any input is read.
				if (apdat_.player_.IsExtSmith() && apdat_.eventList_[19].ExeEvent()) {
					return true;
				}

				// 拡張してなければ左で固定
				if (apdat_.player_.IsExtSmith()) {
					if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN)) {
						value4_ = (XInt)(((int)value4_ + 1) % 2);
					}
				} else {
					value4_ = (XInt)0;
				}
				
				// A value4_ of 0 starts combining from category 0. A value of 1, reachable only
				// with the extension, opens the item dialog.
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					
					if ((int)value4_ == 0) {
						
						int sum = SmithMainEquip(0);
						
						if (sum < 2) {
							processStep_ = -1;
						} else {
							apdat_.eventList_[144].ExeEvent();
							processStep_ = 1;
						}
					} else if ((int)value4_ == 1) {
						dialog_ = CreateSmithUseItem();
						return Push(dialog_);
					}
					
				} else if (apdat_.IsPushSoftLabel(3)) {
					
					apdat_.eventList_[147].ExeEvent();
					
					return Pop();
				}
				
				
			} else if (processStep_ == 1) {
				
				
				// Up to ten tries move one tab left, skipping empty categories. Each
				// SmithMainEquip call updates page_, so every try moves one tab further.
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT)) {
					for (int i = 0; i < 10; ++i) {
						SmithMainEquip((page_ - 1 + 10)
						                                  % 10);
						
						if (0 < ary1_.Size()) {
							break;
						}
					}
				}
				if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)) {
					for (int i = 0; i < 10; ++i) {
						SmithMainEquip((page_ + 1 + 10)
						                                  % 10);
						
						if (0 < ary1_.Size()) {
							break;
						}
					}
				}

				SlipScrollControl(ary1_.Size(), 6, 24);
				
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					
					EquipData smithTargetEquip = (EquipData) ary1_.ElementAt(select_);
					
					if (smithTargetEquip.IsLvMax()) {
						return Push(MakeDialog(LT("<0>の\nレベルは最大です" , smithTargetEquip.name_)));
					}
					
					mainEquip_ = (EquipData) ary1_.ElementAt(select_);
					
					// qary1_ holds one candidate list per category. Each entry is the equipment
					// plus a one-element int array holding the count still available, which step 2
					// decrements as materials are picked.
					qary1_ = new java.util.Vector[10];
					focus_ = 0;
					tab_ = -1;
					scrollValue_ = 0;
					
					for (int i = 0; i < qary1_.Length; ++i) {
						qary1_[i] = new java.util.Vector();
					}
					
					for (int i = 0;i <  apdat_.equipList_.Length; ++i) {
						
						EquipData equip = apdat_.equipList_[i];
						// One copy of the main piece is held back so it cannot absorb itself. A
						// main piece owned twice therefore offers one copy as material.
						int n = (equip != mainEquip_ ? 0 : 1);
						
						if (0 < equip.GetNum() - n) {

							int type = 0;
							if(equip.class_ == 0
							   || equip.class_ == 1){
								type = (int) equip.type_;
							}else{
								type = equip.class_ + 5;
							}
							
							qary1_[type].AddElement(new Object[]{equip, new int[]{equip.GetNum() - n}});
						}
					}

					// 表示のソートを行う
					for (int i = 0; i < qary1_.Length; ++i) {
					
						java.util.Vector tmp = qary1_[i];
					
						// 直引き
						for (int j = 0; j < tmp.Size() - 1; ++j) {
							for (int k = tmp.Size() - 1; j < k; --k) {
							
								object[] o1 = (object[]) tmp.ElementAt(j);
								object[] o2 = (object[]) tmp.ElementAt(k);
							
								int a = ((EquipData)o1[0]).sortID_;
								int b = ((EquipData)o2[0]).sortID_;
							
									if (a > b) {
										tmp.SetElementAt(o2, j);
										tmp.SetElementAt(o1, k);
									}
							
							}
						}
					
					}

					// デフォフォーカスの場所復帰
					bool found = false;
					// Reopens on the last focused material if it is still a candidate, otherwise
					// on the first non-empty category.
					for (int i = 0; i < qary1_.Length && !found; ++i) {
						
						java.util.Vector tmp = qary1_[i];
						
						// 直引き
						for (int j = 0; j < tmp.Size(); ++j) {
							EquipData equip = (EquipData)((Object[]) tmp.ElementAt(j))[0];
							
							if (focusEquip_ == equip) {
								tab_ = i;
								focus_ = j;
								found = true;
								break;
							}
							
						}
						
					}

					if (tab_ == -1) {
						for (int i = 0; i < qary1_.Length; ++i) {
							if (0 < qary1_[i].Size()) {
								tab_ = i;
								break;
							}
						}
					}
					
					
					ForceUpdateSlipScroll();
					
					focus_ = SlipScrollControl(qary1_[tab_].Size(), 6, 21, 1, focus_);
					
					selectX_ = ScrollUpdate(qary1_.Length,
					                        7,
					                        tab_,
					                        selectX_);
					
					// ary3_ collects the chosen materials in the order they are picked.
					ary3_ = new java.util.Vector();
					
					apdat_.eventList_[145].ExeEvent();
					
					processStep_ = 2;
					
					return true;
					
				} else if (apdat_.IsPushSoftLabel(3)) {
					
					processStep_ = 0;
					
				} else if (apdat_.IsPushSoftLabel(19)) {
					
					// mode_ cycles through 0, 1 and 2.
					mode_ = (mode_ + 1) % 3;
				}
				
				
			} else if (processStep_ == 2) {
				
				// n keeps the tab from before input so focus can be reset when the tab changes.
				// The do-while loops skip empty categories.
				int n = tab_;
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT)) {
					do {
						tab_ = (tab_ - 1 + qary1_.Length) % qary1_.Length;
					} while(qary1_[tab_].Size() <= 0);
				} else if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)) {
					do {
						tab_ = (tab_ + 1 + qary1_.Length) % qary1_.Length;
					} while(qary1_[tab_].Size() <= 0);
				} else {
					focus_ = SlipScrollControl(qary1_[tab_].Size(), 6, 21, 1, focus_);
				}
				
				if (tab_ != n) {
					focus_ = 0;
				}
				
				// focusEquip_ tracks the highlighted material so step 1 can restore it next time.
				if (qary1_[tab_].CheckLength(focus_)) {
					object[] o = (object[])qary1_[tab_].ElementAt(focus_);
					
					if (o != null) {
						focusEquip_ = (EquipData) o[0];
					}
				} else {
					focus_ = 0;
				}
				
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					object[] o = (object[])qary1_[tab_].ElementAt(focus_);
					
					EquipData equipData = (EquipData) o[0];
					int[] n2 = (int[]) o[1];
					
					// A material with no copies left is ignored, and picks beyond GetSmithMaxNum
					// are dropped.
					if (n2[0] <= 0) {
						return true;
					}
					
					if (ary3_.Size() < GetSmithMaxNum()) {
						n2[0]--;
						ary3_.AddElement(equipData);
					}
				} else {
					// On confirm, cost is the sum of GetSmithCost over ary3_. Money and materials
					// are taken only after both checks below pass.
					if (apdat_.IsPushSoftLabel(30)) {
						int cost = 0;
						
						for (int i = 0; i < ary3_.Size(); ++i) {
							EquipData equipData = (EquipData) ary3_.ElementAt(i);
							cost += equipData.GetSmithCost();
						}
						
						if (ary3_.Size() <= 0) {
							return Push(MakeDialog(Language.TranslateText("合成素材を\n設定してください", true)));
						} else if (apdat_.player_.GetMoney() < cost) {
							apdat_.eventList_[107].ExeEvent();
							return true;
						}

						apdat_.player_.AddMoney(2, -cost);
						
						for (int i = 0; i < ary3_.Size(); ++i) {
							EquipData equipData = (EquipData) ary3_.ElementAt(i);
							equipData.Add(-1);
						}
						
						// Each ary4_ entry pairs a material with nine ints: current x and y, start
						// x and y, target x and y, phase, frame counter and start delay. Materials
						// sit in a three-wide grid with 21-pixel spacing. For i of 4 the start is
						// (192, 98), the target is (111, 98) and the delay is 8.
						ary4_ = new java.util.Vector();
						for (int i = 0; i < ary3_.Size(); ++i) {
							int xx = (i % 3) * 21 + 155 + 16;
							int yy = (i / 3) * 21 + 77;
							
							int zx = xx;
							int zy = yy;
							int ox = (i % 3) * 21 + 90;
							int oy = (i / 3) * 21 + 77;
							int oz = i * 2;
							
							EquipData equipData = (EquipData) ary3_.ElementAt(i);
							ary4_.AddElement(new Object[]{
							                 	equipData, new int[]{xx,yy,zx,zy,ox,oy,0,0,oz}
							                 });
						}
						// A value1_ of 0 begins the fly-in phase. value3_ is the wait timer that
						// step 3 uses.
						value1_ = (XInt)0;
						value3_ = (XInt)0;
						processStep_ = 3;
						return true;
					} else if (apdat_.IsPushSoftLabel(3)) {
						// Back removes the last material and returns one copy to its entry in the
						// current tab's list. With nothing picked, it goes back to step 0.
						if (0 < ary3_.Size()) {
							EquipData equipData = (EquipData) ary3_.LastElement();
							for (int i = 0; i < qary1_[tab_].Size(); ++i) {
								object[] o = (object[]) qary1_[tab_].ElementAt(i);
								if (o == null) {
									continue;
								}
								EquipData equipData2 = (EquipData) o[0];
								int[] n2 = (int[]) o[1];
								
								if (equipData == equipData2) {
									n2[0]++;
								}
							}
							ary3_.RemoveElementAt(ary3_.Size() - 1);
						} else {
							ForceUpdateSlipScroll();
							SlipScrollControl(ary1_.Size(), 6, 24);
							processStep_ = 0;
						}
					}
				}
				
				
			} else if (processStep_ == 3) {
				// Holding key 1048576 runs four animation ticks per frame.
				int ss = canvas_.CheckKeyState(1048576) ? 4 : 1;
				for (int key = 0; key < ss; ++key) {
					value3_--;
					if ((int)value3_ < 0) {
						value3_ = (XInt)0;
					}
					
					// In phase 0, each material waits out its delay, then eases from start to
					// target over 10 ticks. When every entry is in place, the frame counters reset
					// and phase 1 starts.
					if ((int)value1_ == 0) {
						bool flag = true;
						for (int i = 0 ; i < ary4_.Size(); ++i) {
							object[] o = (object[]) ary4_.ElementAt(i);
							int[] n = (int[]) o[1];
							
							n[8]--;
							
							if (0 < n[8]) {
								flag = false;
							} else {
								n[7]++;
								
								int alp = 10;
								if (n[7] < alp) {
									flag = false;
									n[0] = Graph.Easing(n[2], n[4], alp, n[7], TYPE_MEDAL_HISTORY);
									n[1] = Graph.Easing(n[3], n[5], alp, n[7], TYPE_MEDAL_HISTORY);
								} else {
									n[0] = n[4];
									n[1] = n[5];
								}
							}
						}
						
						if (flag) {
							for (int i = 0 ; i < ary4_.Size(); ++i) {
								object[] o = (object[]) ary4_.ElementAt(i);
								int[] n = (int[]) o[1];
								
								n[7] = 0;
							}
							
							value2_ = (XInt)0;
							value1_ = (XInt)1;
						}
					} else if ((int)value1_ == 1) {
						// Phase 1 handles only the first material. With n[6] at 0 it moves the
						// material to (49, 156) in 4 ticks and plays a sound; with n[6] at 3 it
						// feeds the material's experience.
						if (0 < ary4_.Size()) {
							object[] o = (object[]) ary4_.FirstElement();
							EquipData equipData = (EquipData) o[0];
							int[] n = (int[]) o[1];
							
							if (n[6] == 0) {
								n[7]++;
								
								int alp = 4;
								if (n[7] < alp) {
									n[0] = Graph.Easing( n[4], 49, alp, n[7], TYPE_MEDAL_HISTORY);
									n[1] = Graph.Easing(n[5], 156, alp, n[7], TYPE_MEDAL_HISTORY);
								} else {
									n[0] = 49;
									n[1] = 156;
									n[7] = 0;
									n[6] = 3;
									
									apdat_.PlaySe(24);
								}
							} else if (n[6] == 3) {
								if (0 < n[7] && n[7] <= 10) {
									
									var exp = mainEquip_.GetSmithExp(equipData);
									
									// Adds a percentage bonus equal to the shop level at index 8,
									// so exp 100 with level 15 gives 115.
									int bonusP = exp * apdat_.player_.wharfShopLv_[8] / 100;
									var expSum = exp + bonusP;
									
									// Each tick adds the difference between consecutive eased
									// values, so the ten ticks together add the eased value at
									// tick 10 minus the value at tick 0.
									int n2 = Graph.Easing(0, expSum, 10, n[7] - 1, 0);
									int n3 = Graph.Easing(0, expSum, 10, n[7], 0);
									int n4 = n3 - n2;
									
									// A positive AddExp result sets a 20-tick pause that must run
									// out before the next material.
									if (0 < n4 && 0 < mainEquip_.AddExp(n4)) {

										value3_ = (XInt)20;
									}
								} else if (10 < n[7]) {
									if ((int)value3_ <= 0) {
										apdat_.player_.AddSmithCountExp();
										
										n[6] = 0;
										n[7] = 0;
										// Removing the finished material and returning ends this
										// frame's ticks.
										ary4_.RemoveElementAt(0);
										
										return true;
									}
								}
								++n[7];
							}
						} else {
							// Once all materials are used, the list is rebuilt on the current
							// page, and fewer than two owned pieces returns to step 0. If the
							// category has emptied, the next non-empty one is shown, and the
							// selection returns to the main piece when it is still listed.
							int sum = SmithMainEquip(page_);
							apdat_.eventList_[146].ExeEvent();
							
							if (sum < 2) {
								processStep_ = 0;
							} else {
								if (ary1_.Size() <= 0) {
									// 素材集中中に終了したので
									for (int i = 0; i < 10; ++i) {
										SmithMainEquip((page_ + 1 + 10)
										               % 10);
										
										if (0 < ary1_.Size()) {
											break;
										}
									}
								}
								
								processStep_ = 1;
								
								select_ = ary1_.IndexOf(mainEquip_);
								
								if (select_ < 0) {
									select_ = 0;
								}
								
								ForceUpdateSlipScroll();
								SlipScrollControl(ary1_.Size(), 6, 24);
							}
							
							return true;
						}
					}
				}
			}
			
			return true;
		}

	}
}
