/*
 * Draws and runs the treasure screens of SubForm: the prize box shown when an item or treasure is
 * obtained, the scrolling two-row list of found treasures, the screen for paying toward a
 * treasure's upgrade, and the dialog shown when an upgrade completes. InitTreasureList builds
 * ary1_, and ProTreasureList and DrawTreasureList read it as the list. Both switch on
 * processStep_: 0 is list browsing, 1 is entering an amount and 2 is the parameter-bonus window.
 * select_ and scrollValue_ pick cells, value1_ holds the amount entered and value2_ the key-repeat
 * count. The level-up dialog reads treasure_, set by CreateTreasureLvUpDialog, and pushes the
 * treasure's follow-up forms after popping itself.
 */
using System;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.graph;
using data;
using game;
using main;
using surface;
using java.io;
using java.util;

namespace form {
	public partial class SubForm : MyFormBase, java.lang.JRunnable {
		/// <summary>宝物取得ボックスの描画</summary>
		private void DrawTreasurePrize(Graphics g){
			// list1_ holds the prize: element 0 is the type code, and the later elements depend on
			// it. Type 0 carries an index and a value, types 2 and 3 carry only a value, and types
			// 4 and 5 carry none, so index and value stay 0.
			int type = list1_[0];
			int index = 0;
			int value = 0;
            if (type == 0){
                index = list1_[1];
                value = list1_[2];
			}
            else if (type == 2){
                value = list1_[1];
            }
            else if (type == 3){
                value = list1_[1];
			}
            else if (type == 4){
			}
            else if (type == 5){
			}
			
			// object_ must be the Treasure whose effect is shown; its name fills the <0> slot of
			// the translated title.
			DrawGetTreasureBox(g, StringUtil.Replace(Language.TranslateText("<0> の効果", true), ((Treasure)object_).name_), type, index, value);
		}
		/// <summary>
		/// Passes mode true, which selects the treasure-effect type codes 0, 2, 3, 4 and 5 in
		/// DrawGetBox.
		/// </summary>
		private void DrawGetTreasureBox(Graphics g, string title, int type, int index, int value){
			DrawGetBox(g, title, true, type, index, value);
		}
		
		/// <summary>
		/// Passes mode false, which selects the general prize codes (6 to 12, 15 and 17) in
		/// DrawGetBox.
		/// </summary>
		private void DrawGetBox(Graphics g, string title, int type, int index, int value){
			DrawGetBox(g, title, false, type, index, value);
		}
		/// <summary>
		/// The same visual (chip model, numbered icon and so on) has a different type code in each
		/// mode, so each branch tests mode together with type. A type that matches no branch still
		/// gets the frame, animated figures and message text, just with an empty icon area.
		/// </summary>
		private void DrawGetBox(Graphics g, string title, bool mode, int type, int index, int value){
			// Centres a 240 by 240 area in the game view; for example, a game width of 320 gives
			// an x origin of (320 - 240) / 2 = 40.
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
			g.SetColor(255, 255, 255);
			g.DrawString(title, 119f, 46f, 2);
			resEvent_.DrawSeb(g, 0f, 82f, 0);
			apdat_.resWindow_.DrawSeb(g, 81f, 84f, TYPE_PRIZON_CREW_LIST);
			// Treasure type 0 and prize type 7 both draw an entry of shipInChipModel_ chosen by
			// index.
			if ((mode && (type == 0)) || ((!mode) && (type == 7))){
				// With a count above 1, the model is clipped to a 35-wide strip so the multiplier
				// sprite and number fit beside it. A count of 0 or 1 uses the full 69-wide clip
				// and shows no number.
				if (1 < value){
					g.SetClip(85f, 88f, 35f, 69f);
					apdat_.shipInChipModel_[index].Draw(g, TYPE_SUGOROKU_ITEM, TYPE_MONSTER_LOTTERY);
					g.ClearClip();
					apdat_.resCom_.DrawSeb(g, 115f, 122f, 30, 13);
					apdat_.DrawNumImage(g, 30, value, 134, TYPE_UPDATE_INFO);
				} else {
					g.SetClip(85f, 88f, 69f, 69f);
					apdat_.shipInChipModel_[index].Draw(g, TYPE_EDIT_QUEST_FORCE, TYPE_MONSTER_LOTTERY);
					g.ClearClip();
				}
			} else if (((mode && (type == 2))) || ((!mode) && (type == 8))){
				apdat_.resWindow_.DrawSeb(g, 103f, 106f, TYPE_MEDAL_BANK);
				apdat_.resCom_.DrawSeb(g, 107f, 124f, 30, 14);
				apdat_.DrawNumImage(g, 30, value, TYPE_MIGRATION, TYPE_MEDAL_HISTORY_2, 0, 2);
			} else if (((mode && (type == 3))) || ((!mode) && (type == 9))){
				apdat_.resCom_.DrawSeb(g, 92f, 114f, TYPE_VISIT_CITY_EVENT, 0);
				apdat_.resCom_.DrawSeb(g, 87f, 126f, 10);
				apdat_.resCom_.DrawSeb(g, 117f, 122f, 30, 14);
				apdat_.DrawNumImage(g, 30, value, 137, TYPE_UPDATE_INFO, 0, 2);
			} else if ((mode && (type == 4))){
				g.SetClip(85f, 88f, 69f, 69f);
				apdat_.resGame_.DrawSeb(g, 120f, (146 - (up_downTable[(loopCounter_ / 8) % up_downTable.Length] / 2)), TYPE_WHARF_QUEST, 0);
				apdat_.DrawRepeat(g, apdat_.resGame_, 52, 0, TYPE_SELECT_CANNON, 159 + (up_downTable[(loopCounter_ / 5) % up_downTable.Length] / 2), -1, TYPE_SUGOROKU, (loopCounter_ / 2));
				g.ClearClip();
			} else if ((mode && (type == 5))){
				apdat_.jobList_[0].DrawSample(g, 0, TYPE_CHEER_CMD_CHANGE, 145, 26, (loopCounter_ % apdat_.resBody_.seb[26].GetMaxFrame()));
			} else if ((!mode) && (type == 10)){
				// Same layout as the type 0/7 branch, but the model comes from wharfBlockList_.
				if (1 < value){
					g.SetClip(85f, 88f, 35f, 69f);
					apdat_.wharfBlockList_[index].Draw(g, TYPE_SUGOROKU_ITEM, TYPE_CAMPAIGN_FRIEND);
					g.ClearClip();
					apdat_.resCom_.DrawSeb(g, 115f, 122f, 30, 13);
					apdat_.DrawNumImage(g, 30, value, 134, TYPE_UPDATE_INFO);
				} else {
					g.SetClip(85f, 88f, 69f, 69f);
					apdat_.wharfBlockList_[index].Draw(g, TYPE_EDIT_QUEST_FORCE, TYPE_CAMPAIGN_FRIEND);
					g.ClearClip();
				}
			} else if ((!mode) && (type == 6)){
				apdat_.equipList_[index].DrawIcon(g, 92f, 114f, false);
				apdat_.resCom_.DrawSeb(g, 115f, 120f, 30, 13);
				apdat_.DrawNumImage(g, 30, value, 137, TYPE_CHEER_CMD_CHANGE, 0, 2);
			} else if ((!mode) && (type == 12)){
				apdat_.itemList_[index].DrawIcon(g, 92f, 114f);
				apdat_.resCom_.DrawSeb(g, 115f, 120f, 30, 13);
				apdat_.DrawNumImage(g, 30, value, 137, TYPE_CHEER_CMD_CHANGE, 0, 2);
			} else if ((!mode) && (type == 11)){
				apdat_.resCom_.DrawSeb(g, 92f, 116f, TYPE_VISIT_CITY_EVENT, index);
				apdat_.resCom_.DrawSeb(g, 115f, 120f, 30, 13);
				apdat_.DrawNumImage(g, 30, value, 137, TYPE_CHEER_CMD_CHANGE, 0, 2);
			} else if ((!mode) && (type == 15)){
				DrawTreasureBox(g, apdat_.treasureList_[index], TYPE_NET_BATTLE_RESULT, TYPE_NET_BATTLE_ENTRANCE);
			} else if ((!mode) && (type == 17)){
				ext.util.Lib.DrawMoney(g, value, 120f, 120f, 2, 1);
			}
			// These two job-sample figures are drawn for every type; their animation frame wraps
			// at each body sprite's frame count.
			apdat_.jobList_[0].DrawSample(g, 0, TYPE_LOGIN_BONUS, 157, 26, (loopCounter_ % apdat_.resBody_.seb[26].GetMaxFrame()));
			apdat_.jobList_[0].DrawSample(g, 0, 210, 157, 27, (loopCounter_ % apdat_.resBody_.seb[27].GetMaxFrame()));
			apdat_.DrawSubBox(g, 13, 168, 213, TYPE_LOW_COST_DIALOG);
			// The clip height over the message box is scaled by Lib.GetRatio of frame_, so
			// eventText_ and the marker are shown only within that height as frame_ changes.
			g.SetClip(13f, 168f, 213f, ((TYPE_LOW_COST_DIALOG * ext.util.Lib.GetRatio(frame_, 17)) / TYPE_MEDAL_HISTORY));
			TextLayout.Draw(g, eventText_, 13f, 168f, 213f, 66f, Graphics.GetColorOfRGB(255, 255, 255), 4, TYPE_PRIZE_TERM_LIST);
			apdat_.resCom_.DrawSeb(g, 215f, 225f, TYPE_INFORMATION);
			g.ClearClip();
			GameView.AddTouch(4);
		}
		
		//-----------------------------------------------------------
		private void InitTreasureList(){
			//ソート
			ary1_ = new Vector();
			// Bucket 0 collects treasures below max level and bucket 1 those at max level, so
			// upgradable treasures come first in ary1_.
			Vector[] getLv = new Vector[2];
			getLv[0] = new Vector();
			getLv[1] = new Vector();
			for (int i = 0; i < apdat_.treasureList_.Length; i++){
				Treasure treasure = apdat_.treasureList_[i];
				// Every treasure gets newDelete_ = 1, even skipped ones; DrawTreasureList sets it
				// back to 0 for cells it draws with the new badge.
				treasure.newDelete_ = 1;
				// Treasures with find_ == 1 are left out of the list entirely.
				if (treasure.find_ == 1){
					continue;
				}
				getLv[treasure.IsLvMax() ? 1 : 0].AddElement(treasure);
			}
			for (int i = 0; i < getLv.Length; i++){
				// Each bucket is sorted on its own, then appended in order, so the max-level group
				// never mixes with the other.
				TreasureSort(getLv[i]);
				for (int j = 0; j < getLv[i].Size(); j++){
					ary1_.AddElement(getLv[i].ElementAt(j));
				}
			}
			apdat_.eventList_[160].ExeEvent();
		}
		/// <summary>
		/// Sorts the Vector in place by ascending sortID_ by comparing position i with each later
		/// position from the end and swapping when i's sortID_ is larger. For example, [3,1,2]
		/// becomes [2,1,3], then [1,2,3] at i = 0, and i = 1 makes no swap. The order of equal keys
		/// is not kept, and a Vector of size 0 or 1 is left as it is.
		/// </summary>
		private static void TreasureSort(Vector v){
			for (int i = 0; i < (v.Size() - 1); i++){
				for (int j = v.Size() - 1; i < j; j--){
					Treasure b = (Treasure)v.ElementAt(i);
					Treasure h = (Treasure)v.ElementAt(j);
					if (b.sortID_ > h.sortID_){
						v.SetElementAt(h, i);
						v.SetElementAt(b, j);
				   }
				}
			}
		}
		private bool ProTreasureList(){
			formMan_.DrawAllForms();
			if (processStep_ == 0){
				SetSoftLabel(TYPE_MEDAL_SHOP, 3);
				// Cell count for the two-row grid: at least 8, rounded up to even. For example, 5
				// treasures give 8 cells and 9 give 10; cells past ary1_ are empty.
				int maxHorizontallement = ary1_.Size();
				//まず最低限8個は表示する
				if (maxHorizontallement < 8){ maxHorizontallement = 8; }
				if (maxHorizontallement % 2 == 1){ maxHorizontallement++; }
				SlipHorizontallScrollControl(maxHorizontallement, 8, TYPE_CITY_SIZE_UP, 2);
				
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)){
					int index = select_;
					// The cursor can sit on a padding cell with no treasure; Action on it does
					// nothing.
					if (!ext.util.Lib.CheckLength(ary1_, index)){ return true; }
					Treasure treasure = (Treasure)ary1_.ElementAt(index);
					// Only a treasure below max level with lvupStart_ == 1 can take payment;
					// lvupStart_ == 0 is drawn with a running timer in the list.
					if (!treasure.IsLvMax() && treasure.lvupStart_ == 1){
						//お金
						value1_ = (XInt)0;
						processStep_ = 1;
					}
				} else if (apdat_.IsPushSoftLabel(3)){
					// The result of Pop() becomes the return value here; every other path returns
					// true.
					return Pop();
				} else if (apdat_.IsPushSoftLabel(TYPE_MEDAL_SHOP)){
					processStep_ = 2;
					return true;
				}
			} else if (processStep_ == 1){
				SetSoftLabel(33, 3);
				// select_ is used without a bounds check here, since step 1 is entered only after
				// step 0 checked it.
				Treasure treasure = (Treasure)ary1_.ElementAt(select_);
				
				bool decr = false;
				bool incr = false;
				// value2_ counts how long an arrow is held and drops to 0 as soon as neither arrow
				// is held, ending the speed-up.
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT)){ decr = true; }
				else if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)){ incr = true; }
				else { value2_ = (XInt)0; }
				
				long nowNum = 0;
				// costInfo[0] selects the currency: 0 is money, 1 and 2 are research points at
				// index 0 and 1, and 3 is the item at costInfo[1]. Any other code leaves the
				// amount held at 0.
				int[] costInfo = XInt.ToArray(treasure.GetInfo().costInfo_);
				if (costInfo[0] == 0) {
					nowNum = apdat_.player_.GetMoney();
				}else if (1 <= costInfo[0] && costInfo[0] <= 2) {
					nowNum = apdat_.player_.GetResearchPoint(costInfo[0] == 1 ? 0 : 1);
				}else if (costInfo[0] == 3) {
					nowNum = apdat_.itemList_[costInfo[1]].GetNum();
				}
				
				// The most that can be entered is the amount held, capped at GetCostMax().
				nowNum = nowNum >= treasure.GetCostMax() ? treasure.GetCostMax() : nowNum;
				if (apdat_.IsPushSoftLabel(33)){
					value1_ = (XInt)(int)nowNum;
				} else if (decr || incr){
					value2_++;
					// The step grows with hold time: value2_ 1 to 19 gives 0, which is raised to
					// 1, and 45 gives 45 / 20 * 5 = 10. Money steps are also multiplied by
					// TYPE_MEDAL_HISTORY.
					int speed = (int)value2_ / 20 * 5;
					if (speed <= 0){ speed = 1; }
					if (costInfo[0] == 0) { speed *= TYPE_MEDAL_HISTORY; }
					if (decr){
						value1_ = (XInt)((int)value1_ - speed);
					}
					if (incr){
						value1_ = (XInt)((int)value1_ + speed);
					}
					// The amount wraps: going below 0 jumps to the maximum, and going past the
					// maximum goes back to 0.
					if ((int)value1_ < 0){
						value2_ = (XInt)0;
						value1_ = (XInt)(int)nowNum;
					} else if (nowNum < (int)value1_){
						value1_ = (XInt)0;
						value2_ = (XInt)0;
					}
				}
				// Confirming takes value1_ from the chosen resource, adds it to subCost_ and asks
				// the treasure to start its upgrade. A confirmed 0 changes no balance and shows no
				// message, but StartLvUp is still called.
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)){
					string mes = string.Empty;
					if (costInfo[0] == 0) {
						mes = LT("お金\t")+ AppData.CommaSeparate((int)value1_) + (! Jp() ? string.Empty : "G");
						apdat_.player_.AddMoney(2, - (int)value1_);
					}else if (1 <= costInfo[0] && costInfo[0] <= 2) {
						int index = costInfo[0] == 1 ? 0 : 1;
						mes = Player.GetPointName(index) + "\t" + LT("<0>個", (int)value1_);
						apdat_.player_.AddResearchPoint(0, index, - (int)value1_);
						if(costInfo[0] == 2){
							// Only research points of type 2 are reported to the game log, with
							// the amount spent and the current medal count.
							Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(0 + string.Empty, value1_ + string.Empty, apdat_.GetMedal() + string.Empty, "subTREASURE_LIST_LV", "2");
						}
					}else if (costInfo[0] == 3) {
						mes = apdat_.itemList_[costInfo[1]].name_ +"\t"+LT("<0>個", (int)value1_);
						apdat_.itemList_[costInfo[1]].Add( - (int)value1_);
					}
					if (0 < (int)value1_){
						apdat_.eventList_[3].ExeEvent(mes);
					}
					treasure.subCost_ = (XInt)((int)treasure.subCost_ + (int)value1_);
					if (treasure.StartLvUp()){
						// Event 4 runs only when StartLvUp reports that the upgrade began.
						apdat_.eventList_[4].ExeEvent();
					}
					processStep_ = 0;
				} else if (apdat_.IsPushSoftLabel(3)){
					// Cancel goes back to the list without charging; value1_ is reset to 0 the
					// next time Action enters step 1.
					processStep_ = 0;
					return true;
				}
			} else if (processStep_ == 2){
				SetSoftLabel(0, 3);
				if(canvas_.CheckKeyPulse(Def.KY_ACTION) || apdat_.IsPushSoftLabel(3)){
					processStep_ = 0;
					return true;
				}
			}
			return true;
		}
		private void DrawTreasureList(Graphics g){
			// Step 2 draws its own window with one row per paramAdd_ entry, 18 pixels apart, and
			// returns early so the list is not drawn behind it.
			if (processStep_ == 2){
				DrawWindowBase(g, 220, 200, 0, MyFormBase.WINDOW_OFFSET_Y, Language.TranslateText("秘宝の船員への効果", true), 0, true);
				apdat_.DrawBox(g, 12, 27, PARAM_BOX_W, 148);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(Language.TranslateText("全ての仲間の能力に加算されます", true), 110f, 38f, 2);
				for (int i = 0; i < apdat_.player_.paramAdd_.Length; i++){
					apdat_.resWindow_.DrawSeb(g, 81f, (TYPE_GOOD_BYE + (i * 18)), 14, i);
					g.DrawString("+" + apdat_.player_.paramAdd_[i], 142f, (TYPE_SET_SKILL +(i * 18)), 4);
				}
				g.SetColor(AppData.COLOR_COMMAND_BG);
				g.FillRect(59f, 177f, 109f, 18f);
				g.SetColor(255, 255, 255);
				g.DrawString(Language.TranslateText("了解", true), 110f, 180f, 2);
				apdat_.resCom_.DrawSeb(g, 170f, 185f, 3);
				surface.GameView.AddTouch(g, 4, TYPE_RANK_UP, 177, TYPE_NET_BATTLE_RANK, 18);
				return;
			}
			
			ext.util.Lib.SetCenterOrigin(g);
			
			if (processStep_ == 0 || processStep_ == 1){
			   bool firstView = (processStep_ == 0);
				apdat_.DrawSubBox(g, 13, 13, 213, 26);
				string top = LT("入手した秘宝 全<0>種", ary1_.Size());
				g.SetColor(255, 255, 255);
				g.DrawString(top, 119f, 21f, 2);
				
				int maxHorizontallement = ary1_.Size();
				//まず最低限8個は表示する
				if (maxHorizontallement < 8){ maxHorizontallement = 8; }
				if (maxHorizontallement % 2 == 1){ maxHorizontallement++; }
				
				// The scrollbar and cell touch areas are registered only in step 0, so the list
				// behind the amount overlay takes no touches.
				if (firstView){
					AddTouchSlipScroll(g, 4, TYPE_WHARF_SHOP_SELECT, 232, 138, TYPE_CITY_SIZE_UP, maxHorizontallement, 10, 2);
					DrawHorizontallScroll(g, 13, TYPE_QUEST_CLEAR, 213, maxHorizontallement, 10, 2);
				}
				
				g.SetClip(4f, 47f, 232f, 138f);
                // Draws up to 10 cells starting at scrollValue_; cell j is in column j / 2 and row
                // j % 2, shifted left by camX_. For example, j = 5 is column 2, row 1.
                for (int j = scrollValue_; j < scrollValue_ + (8 + 2) && j < maxHorizontallement; j++){
                    Treasure treasure = null;
                    int x = 4 + (((int)((long)j / (long)2))) * TYPE_CITY_SIZE_UP- (int)camX_;
                    int y = TYPE_WHARF_SHOP_SELECT + ((int)((long)j % (long)2)) * TYPE_SUGOROKU;
                    
                    int index2 = j;
                    if (ext.util.Lib.CheckLength(ary1_, index2)) {
                        treasure = (Treasure)ary1_.ElementAt(index2);
                    }
                    // Padding cells pass a null treasure; the highlight is shown only on the
                    // selected cell in step 0.
                    DrawTreasureBox(g, treasure, x, y, true, true, (j == select_ && processStep_ == 0));
                    if (treasure != null && treasure.new_ == 0) {
                        // Drawing the new badge clears newDelete_, which InitTreasureList set to 1
                        // for all treasures.
                        treasure.newDelete_ = 0;
                        apdat_.resCom_.DrawSeb(g, x + TYPE_START_GAME - 20f, y + 3f, 13);
                    }
                    //それぞれに触れる領域設定
                    if (firstView){
                        // The touch id ORs 131072 with the cell index, so the handler can recover
                        // j from the low bits.
                        AddTouchSlipClick(g, x, y, TYPE_START_GAME, TYPE_MOVE_CAMERA, 131072 | j, true);
                    }
                    // A treasure mid-upgrade gets an overlay and three zero-padded two-digit
                    // fields made from lvupTime_: the first is lvupTime_ / 3600, and the next two
                    // use TYPE_OPEN_LAND_AREA as divisor and modulus.
                    if (treasure != null && treasure.lvupStart_ == 0) {
                        g.SetColor(0, TYPE_DECIDE_NEW_FRIEND, 144);
                        g.FillRect(x + 2, y + TYPE_LOSE, 53f, 24f);
                        g.SetColor(14, TYPE_BAN_OFF, 240);
                        g.DrawString(LF("8,,+2"), LT("強化..."), x + 10 + 19f, y + TYPE_ADD_SHIP_SIZE, 2);
                        apdat_.DrawNumImage(g, TYPE_GET_EVENT, StringUtil.FormatString("" + (int)treasure.lvupTime_ / 3600, 2, '0'), x + 10, y + TYPE_GET_EVENT);
                        apdat_.resCom_.DrawSeb(g, x + 20, y + TYPE_GET_EVENT, TYPE_GET_EVENT, 10);
                        apdat_.DrawNumImage(g, TYPE_GET_EVENT, StringUtil.FormatString("" + (int)treasure.lvupTime_ / TYPE_OPEN_LAND_AREA, 2, '0'), x + 25, y + TYPE_GET_EVENT);
                        apdat_.resCom_.DrawSeb(g, x + TYPE_TREASURE_LV_UP_DIALOG, y + TYPE_GET_EVENT, TYPE_GET_EVENT, 10);
                        apdat_.DrawNumImage(g, TYPE_GET_EVENT, StringUtil.FormatString("" + (int)treasure.lvupTime_ % TYPE_OPEN_LAND_AREA, 2, '0'), x + TYPE_BUILD_INFO, y + TYPE_GET_EVENT);
                    }
                }
				if (processStep_ == 0){
					apdat_.resCom_.DrawSeb(g, 4 + ((int)((long)select_ / (long)2)) * TYPE_CITY_SIZE_UP + TYPE_WHARF_SMITH - (int)camX_, TYPE_WHARF_SHOP_SELECT + ((int)((long)select_ % (long)2)) * TYPE_SUGOROKU + TYPE_PRIZON_CREW_LIST, 3);
				}
				g.ClearClip();
				
				apdat_.DrawSubBox(g, 3, 185, 234, TYPE_WHARF_SMITH);
				int cursor = select_;
				if (ext.util.Lib.CheckLength(ary1_, cursor)) {
					Treasure treasure = (Treasure)ary1_.ElementAt(cursor);
					g.SetColor(144, 220, 255);
					g.DrawString(StringUtil.Replace(treasure.GetInfo().explain_, treasure.GetReplaceParam()), 120f, 190f, 2);
					g.SetColor(255, 255, 255);
					g.DrawString(LT("<0>pt", AppData.CommaSeparate((int)treasure.GetInfo().clearPoint_)), 228f, 205f, 4);
					if (treasure.IsLvMax()) {
						g.SetColor(240, 255, 0);
						g.DrawString(Language.TranslateText("レベルは最大に達しています", true), 120f, 220f, 2);
					} else {
						int[] costInfo = XInt.ToArray(treasure.GetInfo().costInfo_);
                       if (costInfo[0] == 0) {
                            // The cost is drawn right-aligned, right to left: the required amount
                            // first, then a separator left of its returned x, then subCost_ (paid
                            // so far) left of that. Each position depends on the width of the
                            // number drawn before it.
                            int[] xy = ext.util.Lib.DrawMoney(g, costInfo[1], 225f, 222f, 4, 1);
                            apdat_.resCom_.DrawSeb(g, xy[0] - 9, 222f, 30, 16);
                            ext.util.Lib.DrawMoney(g, (int)treasure.subCost_, xy[0] - 11, 222f, 4, 1);
                        } else if (1 <= costInfo[0] && costInfo[0] <= 2) {
                            int[] xy2 = ext.util.Lib.DrawCommaNum(g, costInfo[1], 225f, 222f, 4, 1, 1);
                            apdat_.resCom_.DrawSeb(g, xy2[0] - 9, 222f, 30, 16);
                            xy2 = ext.util.Lib.DrawCommaNum(g, (int)treasure.subCost_, xy2[0] - 11, 222f, 4, 1, 1);
                            apdat_.resCom_.DrawSeb(g, xy2[0] - 18, 220f, TYPE_VISIT_CITY_EVENT, (costInfo[0] == 1 ? 0 : 1));
                        } else if (costInfo[0] == 3) {
                            int itemId = costInfo[1];
                            // For items, the required count is costInfo[2], not costInfo[1], which
                            // holds the item id.
                            int itemNum = costInfo[2];
                            int[] xyy = ext.util.Lib.DrawCommaNum(g, itemNum, 225f, 222f, 4, 1, 1);
                            apdat_.resCom_.DrawSeb(g, xyy[0] - 9, 222f, 30, 16);
                            xyy = ext.util.Lib.DrawCommaNum(g, (int)treasure.subCost_, xyy[0] - 11, 222f, 4, 1, 1);
                            apdat_.itemList_[itemId].DrawIcon(g, xyy[0] - 18, 219f);
                        }
					}
				}
			}
			if (processStep_ == 1){
				MyFormBase.FillFullAlpha(g);
				
				int originX = g.GetOriginX();
				int originY = g.GetOriginY();
				Treasure treasure = (Treasure)ary1_.ElementAt(select_);
				try {
					// The overlay is drawn 30 pixels higher; the finally block restores the origin
					// so later drawing is not offset.
					g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 30);
					apdat_.DrawSubBox(g, 24, TYPE_RANK_UP, 193, 26);
					g.SetColor(255, 255, 255);
					// Shows the level the upgrade will reach, lv_ + 1.
					g.DrawString((treasure.name_+ Language.TranslateText("  Lv", true)) + ((int)treasure.lv_+ 1), 120f, 67f, 2);
					
					g.SetColor(191, 145, TYPE_WHARF_BLOCK_LV_LIMIT);
					g.DrawRect(-2f, 89f, 243f, 52f);
					g.SetColor(237, 200, TYPE_NET_BATTLE_GET_CREW);
					g.DrawRect(-1f, 90f, 241f, 50f);
					g.SetColor(255, 246, 198);
					g.FillRect(0f, 91f, 240f, 49f);
					int costType = (int)treasure.GetInfo().costInfo_[0];
					int nowNum = 0;
					long costNum = 0;
					if (costType == 0) {
						costNum = apdat_.player_.GetMoney();
					} else if (1 <= costType && costType <= 2) {
						costNum = apdat_.player_.GetResearchPoint(costType == 1 ? 0 : 1);
					} else if (costType == 3) {
						nowNum = (int)treasure.GetInfo().costInfo_[1];
						costNum = apdat_.itemList_[nowNum].GetNum();
					}
					// Draws the amount held and returns x extents; the labels on both sides are
					// placed from xy[0] and xy[1].
					int[] xy = Treasure.DrawCost(g, costType, nowNum, costNum, TYPE_BATTLE_OPTION, TYPE_PICTURE_BOOK_DETAIL, 2, false);
					string en = Language.TranslateText("現在", true);
					int width = g.GetFont(null).StringWidth(en);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(en, xy[0] - width - 4, 98f);
					g.DrawString(Language.TranslateText("所持", true), xy[1] + 4, 98f);
					g.SetColor(TYPE_GET_EVENT, TYPE_GET_OLD_CREW, 227);
					g.DrawRect(40f, 115f, 163f, 21f);
					g.SetColor(TYPE_DEBUG_CAMPAIGN_LOG, 166, 237);
					g.DrawRect(41f, 116f, 161f, 19f);
					g.SetColor(225, 244, 254);
					g.FillRect(42f, 117f, 160f, 18f);
					g.SetColor(AppData.COLOR_COMMAND_BG);
					g.FillRect(44f, 118f, 156f, 16f);
					g.SetColor(9, TYPE_WHARF_BUILD_END, TYPE_PICTURE_BOOK);
					g.DrawString(Language.TranslateText("投入", true), 48f, 120f);
					Treasure.DrawCost(g, costType, nowNum, (int)value1_, 136, TYPE_CHEER_CMD_CHANGE, 2, true);
					
					DrawLRArrow(g, TYPE_PIRATE_SHIP, TYPE_GET_TAP_JOY, TYPE_NET_BATTLE_ITEM_LIST);
					
				} finally {
					g.SetOrigin(originX, originY);
				}
				int inY = TYPE_LOTTERY;
				int[] resInfo = apdat_.resWindow_.seb[TYPE_NET_BATTLE_DATA].GetSprite(0, 0);
				// Centres the button by its sprite width resInfo[4]; for example, a width of 100
				// gives x = 70.
				int inX = (240 - resInfo[4]) / 2;
				GameView.AddTouch(g, 4, inX, inY, resInfo[4], resInfo[5]);
				apdat_.resWindow_.DrawSeb(g, inX, inY, TYPE_NET_BATTLE_DATA);
				g.SetColor(255, 255, 255);
				g.DrawString(LT("投入"), 120f, inY + 8, 2);
				
				apdat_.DrawSubBox(g, 24, 144, 193, TYPE_EGG_IN_ITEM);
				DrawTreasureBox(g, treasure, TYPE_PRIZE_TERM_LIST, 147, true, true, true);
				treasure.DrawMyCost(g, 152, 158, 2);
				g.SetColor(255, 255, 255);
				g.DrawString(LT("投入すると"), 124f, 178f);
				g.DrawString(LT("改良を始めます"), 112f, 195f);
			}
		}
		
		//-----------------------------------------------------------
		/// <summary>宝物レベルアップダイアログ</summary>
		public static SubForm CreateTreasureLvUpDialog(Treasure t){
			// The dialog reads treasure_ throughout, so it must be created through this factory.
			SubForm s = new SubForm(TYPE_TREASURE_LV_UP_DIALOG);
			s.treasure_ = t;
			return s;
		}
		
		/// <summary>宝Levelアップ</summary>
		private void InitTreasureLvUpDialog(){
			// Starts the window 240 pixels to the left, off screen, for the slide-in in step 0.
			windowAddX_ = -240;
		}
		private bool ProTreasureLvUpDialog(){
			
			formMan_.DrawAllForms();
			if (processStep_ == 0) {
				// value1_ serves as a played-once flag, so the sound plays only on the first
				// frame.
				if ((int)value1_ == 0) {
					value1_ = (XInt)1;
					apdat_.PlaySe(26);
				}
				frame_++;
				// For frames 1 to 9, windowAddX_ eases from -240 toward 0; at frame 10 it snaps to
				// 0 and the dialog waits for input.
				if (frame_ < 10) {
					windowAddX_ = (int)Graph.Easing(-240, 0, 10, frame_, TYPE_MEDAL_HISTORY);
				} else {
					windowAddX_ = 0;
					processStep_ = 1;
				}
			} else {
				if(canvas_.CheckKeyPulse(Def.KY_ACTION) || apdat_.IsPushSoftLabel(3)){
					// Confirming ends the upgrade: lvupStart_ goes back to 1, the timer and paid
					// cost are cleared, and the level goes up by one.
					treasure_.lvupStart_ = 1;
					treasure_.lvupTime_ = (XInt)0;
					treasure_.subCost_ = (XInt)0;
					treasure_.lv_++;
					// The follow-up forms are fetched before Pop(), then pushed last to first, so
					// the element at index 0 is pushed last.
					Vector getEvent = treasure_.GetGetEvent();
					Pop();
					for (int i = getEvent.Size() - 1; 0 <= i; i--){
						Push((SubForm)getEvent.ElementAt(i));
					}
				}
			}
            return true;
		}
		
		private void DrawTreasureLvUpDialog(Graphics g){
			MyFormBase.FillFullAlpha(g);
			DrawWindow(g, 214, TYPE_FREE_EDIT_FORCE, 0, MyFormBase.WINDOW_OFFSET_Y, Language.TranslateText("秘宝のレベルアップ", true));
			apdat_.DrawBox(g, 8, 21, 198, TYPE_PIRATE_SHIP);
			DrawTreasureBox(g, treasure_, 15, 28, true, false, true);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(treasure_.name_, 139f, 34f, 2);
			g.DrawString(Language.TranslateText("秘宝の改良が", true), 139f, 57f, 2);
			g.DrawString(Language.TranslateText("完了しました", true), 139f, 75f, 2);
			apdat_.resCom_.DrawSeb(g, 196f, 92f, 20);
			GameView.AddTouch(4);
		}
		//-----------------------------------------
		private void InitLoginBonus(){
			// The bonus count is 3 plus half the login days, capped at 10. For example, 5 days
			// gives 3 + 2 = 5, and 20 days gives 13, which is capped to 10.
			value2_  = (XInt)(3 + apdat_.player_.loginDays_.Get() / 2);
			if (10 < (int)value2_){ value2_  = (XInt)10; }
		}
	}
}
