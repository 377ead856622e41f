/*
 * Draws a SubForm's royal-hall screen, its prize-condition list and a treasure-reward dialog.
 * DrawRoyalFamily branches on processStep_. The hall steps draw the king, the crew in ary4_, and
 * then either a score table, an award animation taken from the head of ary2_, or a command menu.
 * Step 3 draws a scrollable world map built from worldChips_ and qlist1_, with the lands in ary5_
 * and the selected land at index value3_. For the prize list, the factories fill ary1_;
 * InitPrizeTermList wraps it with per-row animation state that ProPrizeTermList advances each
 * frame and DrawPrizeTermList renders. The treasure dialog picks a message on init and applies its
 * reward when confirmed.
 */
using System;

using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form {
public partial class SubForm
	: MyFormBase
	, java.lang.JRunnable {
#region DrawRoyalFamily
	private void DrawRoyalFamily(Graphics g) {
		// Step 2 draws the hall only when value1_ is 2; for any other step 2 value this method
		// draws nothing.
		if (processStep_ is 0 or 1 || (processStep_ is 2 && (int)value1_ is 2)
				|| processStep_ is 4) {
			// Centers a 240x240 area; for example, a game width of 320 gives an x origin of
			// (320-240)/2 = 40.
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			// The 24 pixel lift matches the 24 pixels the step 1 menu box gains when ShowNetRank
			// adds a fourth command.
			if (ShowNetRank()) { g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 24); }
			apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
			if (processStep_ is 4) {
				g.SetColor(255, 204, 217);
				g.DrawRect(39, 41, 164, 20);
				g.SetColor(252, 255, 213);
				g.FillRect(40, 42, 163, 19);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(Language.TranslateText("ｽｺｱ"), 52, 47);
				ext.util.Lib.DrawCommaNum(g, playPointAll_, 198, 47, 4, 1, 1, 1);
				// Blinks only when playPointAll_ is above sysSave_.lngs[0]: loopCounter_/20%2 is 0
				// for 20 ticks, then not for the next 20.
				if (apdat_.sysSave_.lngs[0] < playPointAll_
						&& loopCounter_ / 20 % 2 is 0) {
					apdat_.resWindow_.DrawSeb(g, 143, 32, TYPE_START_GAME);
				}
				if (apdat_.player_.IsHardMode() || apdat_.player_.IsNightmareMode()) {
					if (!GameDefines.ISForShenHe) {
						bool b = apdat_.player_.IsHardMode();
						// Hard mode and nightmare mode draw different sprites ahead of the same
						// number from GetPlayPointRatio.
						int id = b ? TYPE_EGG_HATCHIN_EVENT : TYPE_SUGOROKU_STAGE_SELECT;
						apdat_.resCom_.DrawSeb(g, 26, 29, id);
						apdat_.resCom_.DrawSeb(g, 64, 34, 30, 13);
						apdat_.DrawNumImage(g, 30, GetPlayPointRatio(), TYPE_LOG_PAGE, 33);
						apdat_.resCom_.DrawSeb(g, 96, 34, 30, 24);
					}
				}
			} else {
				g.SetColor(255, 255, 255);
				g.DrawString(Language.TranslateText("王様の間"), 119, 46, 2);
			}
			resEvent_.DrawSeb(g, 0, 82, 0);
			if (processStep_ != 4) {
				DrawMiniBox(g, TYPE_QUEST_CLEAR, TYPE_MOVE_CAMERA, 165);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LT("勢力  <0>人", AppData.CommaSeparate(
  apdat_.player_.GetWorldPow())), 120, 72, 2);
			}
			game.Player.DrawMyKingAngry(g, 52, 141, false);
			// Steps 0 and 2 keep the default area 20.
			int balloonArea = 20;
			if (processStep_ is 1) { balloonArea = 18; }
			if (processStep_ is 2) { balloonArea = 19; }
			if (processStep_ is 4) { balloonArea = 33; }
			data.Balloon.DrawFukidashi(g, balloonArea, TYPE_WHARF_SHOP_BAR, TYPE_FINAL_EVO);
			// Each ary4_ entry is an object[] of {Human, int[]}; point[0] gives the x and point[2]
			// is passed as the last draw argument.
			for (int fi = 0; fi < ary4_.Size(); fi++) {
				object[] w = (object[])ary4_.ElementAt(fi);
				game.Human h = (game.Human)w[0];
				int[] point = (int[])w[1];
				// Crew type 0 is drawn with 24, every other type with 3.
				h.crew_.Draw(g, point[0], 154, 0, h.crew_.type_ is not 0 ? 3 : 24, point[2]);
			}
			// Step 4 draws two choices, and value4_ marks the focused one: 0 for the first box, 1
			// for the second. Under ISForShenHe only the second box is drawn.
			if (processStep_ is 4) {
				if (!GameDefines.ISForShenHe) {
					_drawSelectBox(
					  g, Language.TranslateText("登録する"), TYPE_INFO, TYPE_CAMPAIGN, (int)value4_ is 0,
					  Drug(0x110000)
					);
				}
				_drawSelectBox(
				  g, Language.TranslateText("もどる"), TYPE_INFO, TYPE_RESTORE, (int)value4_ is 1,
				  Drug(0x110001)
				);
				g.SetColor(0, 220, 252);
				g.FillRect(0, 165, 240, 76);
				// rankName has four entries and is indexed by nlLoop, so playPoint_ must not be
				// longer than four.
				string[] rankName = { Language.TranslateText("ﾗﾝｸ"),
  Language.TranslateText("資金"), Language.TranslateText("秘宝"),
  Language.TranslateText("ｸｴｽﾄｽｺｱ") };
				for (int nlLoop = 0; nlLoop < playPoint_.Length; nlLoop++) {
					int nlPointX = 2;
					// Rows are 18 pixels apart, so with four rows the last row starts at y = 167 +
					// 3*18 = 221.
					int nlPointY = 167 + nlLoop * 18;
					g.SetColor(0, TYPE_AUTO_SAVE, 136);
					g.FillRect(nlPointX, nlPointY, 48, 17);
					g.SetColor(255, 255, 255);
					g.DrawString(LF("8,,+2"), rankName[nlLoop],
					  nlPointX + 6 - 3, nlPointY + 6 + -3);

					nlPointX += TYPE_WHARF_SHOP_BAR;
					g.SetColor(0, 144, 193);
					g.FillRect(nlPointX, nlPointY, 86, 17);
					g.SetColor(255, 255, 255);
					string mText = string.Empty;
					if (nlLoop is 0) {
						mText = string.Empty + apdat_.player_.GetStaminaRank();
					} else if (nlLoop is 1) {
						mText = AppData.CommaSeparate(apdat_.player_.GetMoney()) + "G";
					} else if (nlLoop is 2) {
						// Counts the treasures whose find_ is 0.
						int count = 0;
						for (int i = 0; i < apdat_.treasureList_.Length; i++) {
							if (apdat_.treasureList_[i].find_ is 0) { count++; }
						}
						mText = LT("", count);
					} else if (nlLoop is 3) {
						mText = string.Empty + apdat_.player_.GetTotalQuestScore();
					}
					g.DrawString(mText, nlPointX + TYPE_PIRATE_SHIP, nlPointY + 6 + -3,
					  4);
					// Steps across to the third column, which shows the row's playPoint_ value.
					nlPointX += TYPE_NET_BATTLE_ENTRANCE;

					g.SetColor(0, 144, 193);
					g.FillRect(nlPointX, nlPointY, 98, 17);
					g.SetColor(255, 255, 255);
					g.DrawString(
					  LT("<0>pt", AppData.CommaSeparate(playPoint_[nlLoop])),
					  nlPointX + TYPE_MEDAL_BANK, nlPointY + 6 + -3, 4
					);
				}
			} else {
				if (processStep_ is 1) {
      // The box grows by 24 pixels when ShowNetRank adds the fourth command row below.
      apdat_.DrawSubBox(g, 13, 165, 213, TYPE_EGG_LIST + (ShowNetRank() ? 24 : 0));
				} else {
					apdat_.DrawSubBox(g, 13, 165, 213, TYPE_EGG_LIST);
				}
				if (processStep_ is 2 && (int)value1_ is 2) {
					// Only the first ary2_ entry is shown; workItem[0] is a JInteger mode, where 1
					// is a treasure award and 0 is a medal, money, item or equipment award.
					if (0 < ary2_.Size()) {
						object[] workItem = (object[])ary2_.ElementAt(0);
						int p_mode = ((java.lang.JInteger)workItem[0]).IntValue();
						if (p_mode is 1) {
							int[] point = (int[])workItem[1];
							data.Prize prize = (data.Prize)workItem[2];
							int ey = 0;
							// point[0] 0 slides the box in, easing y from -120 to 0 over 20 ticks
							// of point[1]; point[0] 1 holds still and shows the text.
							if (point[0] is 0) {
								ey = bririlin.unity.graph.Graph.Easing(-120, 0, 20, point[1], TYPE_MEDAL_HISTORY);
							}
							data.Treasure t = null;
							// If point[2] is out of range, t stays null and DrawTreasureBox draws
							// the frame without a casket.
							if (ext.util.Lib.CheckLength(apdat_.treasureList_, point[2])) {
								t = apdat_.treasureList_[point[2]];
							}
							DrawTreasureBox(g, t, TYPE_NET_BATTLE_RESULT + ey, TYPE_NET_BATTLE_ENTRANCE);
							if (point[0] is 1) {
								g.SetColor(144, 220, 255);
								g.DrawString(prize.GetName(),
								  120, 184, 2);

								g.SetColor(255, 255, 255);
								g.DrawString(
								  LT(
				"秘宝 ｢<0>｣ ゲット", apdat_.treasureList_[point[2]].name_
			), 120, 205, 2
								);
								apdat_.resCom_.DrawSeb(g, 213, 225, TYPE_INFORMATION);
							}
						} else if (p_mode is 0) {
							//【メダル】
							int[] mode = (int[])workItem[1];
							int[] work = (int[])workItem[2];
							data.Prize prize = (data.Prize)workItem[3];
							// mode[0] 0 raises the sprite along a Bezier of 204*mode[1] and plays
							// effect 21; mode[0] 1 raises the reward icon; mode[0] 2 holds both
							// still and adds the text.
							if (mode[0] is 0) {
								apdat_.resGame_.DrawSeb(g, 100,
				154 - ext.util.Lib.Bezier(0, 120, 0, 204 * mode[1]), TYPE_INFORMATION, 0, 2
					);
								apdat_.DrawEffect(g, 100, 154, 21, mode[1] / 2);
							} else if (mode[0] is 1 || mode[0] is 2) {
								apdat_.resGame_.DrawSeb(g, 100, 154, TYPE_INFORMATION, 1, 2);
								apdat_.player_.DrawAnalyzeItem(
 g, work, 100,
				154 - (mode[0] is 1 ? ext.util.Lib.Bezier(20, 80, 30, 256 * mode[1]): 30),
				2, false
				);
							}
							if (mode[0] is 2) {
								string dText = string.Empty;
								// work[0] picks the reward kind: 3 money, 0 points, 1 item, 2
								// equipment. work[1] is the type or list index and work[2] the
								// amount.
								if (work[0] is 3) {
									dText = LT("お金 ｢<0>G｣ ゲット", AppData.CommaSeparate(work[1]));
								} else if (work[0] is 0) {
									// In Japanese, the counter word depends on work[1] (1 takes 枚,
									// others 個); elsewhere work[1] 1 uses its own medal sentence.
									if (Jp()) {
										dText = game.Player.GetPointName(work[1]) +
											LT(work[1] != 1 ? " ｢<0>個｣ ゲット" : " ｢<0>枚｣ ゲット",
											  work[2]
				);
									} else if (work[1] is 1) {
										dText = LT("ﾒﾀﾞﾙ <0>枚 がもらえる！", work[2]);
									} else {
				dText = game.Player.GetPointName(work[1])
									  +
									  LT(" ｢<0>個｣ ゲット", work[2]);
									}
								} else if (work[0] is 1) {
									if (Jp()) {
										dText = apdat_.itemList_[work[1]].GetTypeName() +
											LT(
				" ｢<0> <1>個｣ ゲット", apdat_.itemList_[work[1]].name_ + "\t"
				+ work[2]
				);
									} else {
										dText = LT(
											" ｢<0> <1>個｣ ゲット", apdat_.itemList_[work[1]].name_ + "\t"
				+ work[2]
				);
									}
								} else if (work[0] is 2) {
									dText = LT(
				"装備 ｢<0> <1>個｣ ゲット", apdat_.equipList_[work[1]].name_ + "\t" + work[2]
			);
								}
								g.SetColor(144, 220, 255);
								g.DrawString(prize.GetName(),
				120, 184, 2);

								g.SetColor(255, 255, 255);
								g.DrawString(
				  dText, 120, 205, 2
				);
								apdat_.resCom_.DrawSeb(g, 213, 225, TYPE_INFORMATION);
							}
						}
						// Touch input 4 is registered on every frame in which an award entry
						// exists.
						surface.GameView.AddTouch(4);
					}
				}
				if (processStep_ is 1) {
					// Event flag 8 unlocks the full command list; without it a single command is
					// shown.
					if (apdat_.player_.CheckEventFlag(8)) {
						java.util.Vector<string> commands = new java.util.Vector<string>();
						commands.Add(Language.TranslateText("プレイポイントの確認"));
						commands.Add(Language.TranslateText("ごほうびの条件リスト"));
						// ISForShenHe drops the third and fourth commands, so index 2 below is
						// never reached in that build.
						if (!GameDefines.ISForShenHe) {
						commands.Add(Language.TranslateText("他国に行く"));
							if (ShowNetRank()) {
								commands.Add(Language.TranslateText("Net対戦BPランキング"));
							}
						}
					g.SetColor(255, 255, 255);
						// needNewCheck becomes true if any land in ary5_ still has new_ 0.
						bool needNewCheck = false;
					for (int i = 0; i < ary5_.Size(); i++) {
						data.Land land = (data.Land)ary5_.ElementAt(i);
							if (land.new_ is 0) {
								needNewCheck = true;
								break;
							}
						}
					for (int i = 0; i < commands.Size(); i++) {
							// Command rows are 24 pixels apart, starting at y 169; each row's
							// touch tag is 0x160000 plus its index.
							FillCommandArea(g, focus_ == i, TYPE_ADD_SHIP_SIZE, 175 + i * 24 - 6, 155, 16,
							  Drug(0x160000 | i));
							DrawCommandString(g, focus_ == i, commands.ElementAt(i), TYPE_CHEER_CMD_CHANGE,
							  177 + i * 24 - 6, 2);

							if (i is 2) {
								// With fewer than 3 lands the third command gets one marker
								// sprite; otherwise it gets the new marker when some land is new.
								if (ary5_.Size() < 3) {
									apdat_.resCom_.DrawSeb(g,
					TYPE_LOG_PAGE - (!Jp() ? TYPE_PRIZE_TERM_LIST : 0), 175 + i
									    * 24 - 6, TYPE_WHARF_SHOP_EGG
				);
								} else if (needNewCheck) {
									apdat_.resCom_.DrawSeb(g, 33, 175 + i * 24 - 6 + 5, 13);
								}
							}
						}
					} else {
						// The lone command is always drawn focused and shares tag 0x160000 with
						// the first row of the full menu.
						const int x = TYPE_ADD_SHIP_SIZE;
						const int y = 192;
						FillCommandArea(g, true, x, y, 155, 16, Drug(0x160000));
						DrawCommandString(g, true, Language.TranslateText("話をきく"),
						  TYPE_CHEER_CMD_CHANGE, y + 1, 2);
					}
				}
			}
		} else if (processStep_ is 3) {
			// The map step draws nothing until worldChips_ has been built.
			if (worldChips_ is null) {
				return;
			}
			ext.util.Lib.SetCenterOrigin(g);
			int gridY = -3;
			// value3_ indexes ary5_ as the selected land; the title shows it counted from 1, for
			// example value3_ 0 of 5 lands gives "name 1/5".
			data.Land targetLand = (data.Land)ary5_.ElementAt((int)value3_);
			apdat_.DrawSubBox(g, 15, 6 + gridY, 213, 26);
			g.SetColor(255, 255, 255);
			g.DrawString(
			  targetLand.name_ + " " + ((int)value3_ + 1) + "/" + ary5_.Size(),
			  120, 13 + gridY, 2
			);
			DrawLRArrow(g, 27, 20 + gridY, 188);
			ext.util.Lib.DrawWide(g, apdat_.resGame_, 17, 0, 183, 240);

			//地図背景
			for (int x = 0, ws = resWorldMap_.seb[1].GetSprite(0, 0)[4]; x < 240 / ws + 1; x++) {
				 
				// Tiles the background with width ws taken from field 4 of the sprite; 240/ws+1
				// tiles cover the edge, for example ws 64 gives 4 tiles and 256 pixels.
				resWorldMap_.DrawSeb(g, x * ws, 35, 1);
			}

			// The scroll range comes from row 0, while each row is still bounded by its own length
			// below.
			int maxChipWidth = worldChips_[0].Length;
			AddTouchSlipScroll(
			  g, 0, TYPE_TREASURE_LV_UP_DIALOG, 238, 7 * 23, 7, maxChipWidth, TYPE_TREASURE_LV_UP_DIALOG
			);
			DrawHorizontallScroll(g, 5, 30, 230, maxChipWidth, TYPE_TREASURE_LV_UP_DIALOG);
			g.SetClip(0, 35, 238, 7 * 23);
			for (int y = 0; y < worldChips_.Length; y++) {
				// Only the columns from scrollValue_ onward inside the visible window are drawn;
				// chip[0] -1 marks an empty cell, and chip[1] is the frame for a 7 pixel cell.
				for (int x = scrollValue_; x < scrollValue_ + TYPE_PRIZE_TERM_LIST + 1
						&& x < worldChips_[y].Length; x++) {
					int[] chip = worldChips_[y][x];
					if (chip[0] is -1) {
						continue;
					}
					resWorldMap_.DrawSeb(g, 0 + x * 7 - (int)camX_, TYPE_TREASURE_LV_UP_DIALOG + y * 7, 0, chip[1]
					);
				}
			}
			//マス
			for (int i = 0; i < qlist1_.Length; i++) {
				// qlist1_[i] holds x, y, w and h for land i, in the same order as ary5_. x follows
				// camX_, y gets the map offset, and w and h grow by 1 to fit the outline.
				int lx = qlist1_[i][0] - (int)camX_;
				int ly = qlist1_[i][1];
				int lw = qlist1_[i][2];
				int lh = qlist1_[i][3];
				data.Land land = (data.Land)ary5_.ElementAt(i);

				ly += TYPE_TREASURE_LV_UP_DIALOG;
				lw += 1;
				lh += 1;

				// Touch tag 0x100000 plus i identifies the land that was tapped.
				AddTouchSlipClick(g, lx, ly, lw, lh, 0x100000 | i, true);
				if (i == (int)value3_) {
					g.SetColor(TYPE_CAMERA_MOVE_TO_EVENT, 234, 255);
					g.DrawRect(lx, ly, lw - 1, lh - 1);
					g.SetColor(191, 232, 241);
					g.DrawRect(lx + 1, ly + 1, lw - 2 - 1, lh - 2 - 1);
					DrawLRArrow(g, lx - 1, ly + lh / 2, lw + 1, false);
					DrawUDArrow(g, lx + lw / 2, ly - 1, lh + 1, false);
					apdat_.resWindow_.DrawSeb(
					  g, lx + lw / 2, ly + 5, 17
					);
					targetLand.DrawKingWait(g, lx + lw / 2, ly + lh / 2 + 8, false
					);
				}
				// Marks the player's country, moved 30 pixels down when it is also the selected
				// land so it clears the king sprite.
				if (land.id_ == apdat_.player_.countryIndex_) {
					apdat_.resGame_.DrawSeb(
					  g, lx + lw / 2, ly + lh / 2 + 8 + (i != (int)value3_ ? 0 : 30),
					  23
					);
				}
				// Lands that need more world power than the player has get a marker.
				if (apdat_.player_.GetWorldPow() < land.needPow_.Get()) {
					apdat_.resCom_.DrawSeb(
					  g, lx + lw / 2 + (i != (int)value3_ ? 0 : 10),
					  ly + lh / 2 + 8 - 15,
					  TYPE_WHARF_SHOP_EGG
					);
				}
				if (land.new_ is 0) {
					apdat_.resCom_.DrawSeb(g, lx + 2, ly + 2, 13);
				}
			}

			// The clip is cleared so the info box and text below are not cut to the map area.
			g.ClearClip();
			//首都情報
			string pText = LT("勢力  <0>人",
			  AppData.CommaSeparate(apdat_.player_.GetWorldPow()));
			// The box width follows the text: its pixel width plus 18.
			DrawMiniBox(g, 0, TYPE_TREASURE_LV_UP_DIALOG, 18 + g.GetFont(null).StringWidth(pText));
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(pText, 8, 39);
			//国情報
			g.SetColor(255, 255, 255);
			for (int i = 0; i < targetLand.explain_.Length; i++) {
				g.DrawString(targetLand.explain_[i], 120, 206 + i * 16, 2);
			}
		}
	}

	private void DrawTreasureBox(Graphics g, data.Treasure casket, int x, int y) {
		// Shorthand that shows the casket focused and without a level.
		DrawTreasureBox(g, casket, x, y, true, false, true);
	}

	private void DrawTreasureBox(Graphics g, data.Treasure casket, int x, int y, bool showCasket,
			 bool showLv, bool isFocus) {
		g.SetColor(236, 236, 236);
		g.DrawRect(x, y, 56, 67);

		g.SetColor(TYPE_NEW_GAME_THREAD, TYPE_RESTORE, TYPE_UPDATE_INFO);
		g.DrawRect(x + 1, y + 1, 54, 65);

		DrawTreasureBack(g, x + 2, y + 2, TYPE_WHARF_SMITH, TYPE_USE_DRUG_ITEM);
		// A null casket, or showCasket false, leaves only the frame and the tiled background.
		if (showCasket && casket is not null) {
			apdat_.resWindow_.DrawSeb(g, x + 29, y + TYPE_USE_DRUG_ITEM, 29, !isFocus ? 0 : 1);

			if (isFocus) {
				for (int i = 0; i < treasureBoxStars.Length; i++) {
					int[] star = treasureBoxStars[i];
					int p = star[0] is not 0 ? 30 : 29;
					// star[3] offsets the phase; the frame steps every 10 ticks and wraps at the
					// effect's frame count, and a nonzero star[0] selects effect 30 instead of 29.
					int seqNo = (star[3] + loopCounter_) / 10 % apdat_.resEffect_.seb[p].GetMaxFrame();
					apdat_.DrawEffect(g, x + star[1], y + star[2], p, seqNo);
				}
			}
			// A focused casket bobs by up_downTable, changing every 10 ticks; an unfocused one
			// sits 10 pixels lower and still.
			casket.Draw(
			  g, x + 18,
			  y + 5 + (!isFocus ? 0 : up_downTable[
					loopCounter_ / 10 % up_downTable.Length
				])
				+ (!isFocus ? 10 : 0)
			);
			if (showLv) {
				apdat_.resCom_.DrawSeb(g, x + 3, y + 3, TYPE_LOGIN_BONUS, 12);

				if (casket.IsLvMax()) {
					apdat_.resCom_.DrawSeb(g, x + 13, y + 4, TYPE_GOOD_BYE);
				} else {
					// Shows lv_+1, or a max sprite once IsLvMax is true.
					apdat_.DrawNumImage(g, TYPE_LOGIN_BONUS, casket.lv_ + 1, x + 13, y + 3);
				}
			}
		}
	}

	/// <summary>
	/// Tiles the sprite over w by h under a clip; the &lt;= bounds add a final partial tile, for
	/// example w 100 with a 32 wide tile draws columns 0 to 3. ClipRect is paired with PopClip.
	/// </summary>
	private void DrawTreasureBack(Graphics g, int x, int y, int w, int h) {
		int[] back
  = apdat_.resWindow_.seb[TYPE_INFORMATION].GetSprite(0, 0);
		g.ClipRect(x, y, w, h);
		for (int vy = 0; vy <= h / back[5]; vy++) {
			for (int vx = 0; vx <= w / back[4]; vx++) {
				apdat_.resWindow_.DrawSeb(g, x + vx * back[4], y + vy * back[5], TYPE_INFORMATION);
			}
		}
		g.PopClip();
	}

	#endregion
	#region PrizeTermList
	/// <summary>
	/// For modes 1 and 2 the list must hold Prize objects, which InitPrizeTermList then wraps; for
	/// mode 0 the elements are read as Prize directly.
	/// </summary>
	public static SubForm CreatePrizeTermList(int mode, java.util.Vector list) {
		SubForm f = new SubForm(TYPE_PRIZE_TERM_LIST);
		f.mode_ = mode;
		f.ary1_ = list;
		return f;
	}

	/// <summary>
	/// Builds mode 0's list from prizes with find_ 0: those with isGet_ 1 first, then those with
	/// isGet_ 0, each group ordered by sortID_.
	/// </summary>
	public static SubForm CreateShowPrizeTermList() {
		SubForm f = new SubForm(TYPE_PRIZE_TERM_LIST);
		f.mode_ = 0;
		f.ary1_ = new java.util.Vector();
 {
			for (int i = 0; i < apdat_.prizeList_.Length; i++) {
				data.Prize prize = apdat_.prizeList_[i];
				if (prize.find_ is 0 && prize.isGet_ is 1) {
					f.ary1_.AddElement(prize);
				}
			}
			PrizeSort(f.ary1_);
		}
		java.util.Vector orderList = new java.util.Vector();
 {
			for (int i = 0; i < apdat_.prizeList_.Length; i++) {
				data.Prize prize = (data.Prize)apdat_.prizeList_
			[
			i];
				if (prize.find_ is 0 && prize.isGet_ is 0) {
					orderList.AddElement(prize);
				}
			}
			PrizeSort(orderList);

			for (int i = 0; i < orderList.Size(); i++) {
				f.ary1_.Add(orderList.ElementAt(i));
			}
		}
		return f;
	}

	/// <summary>
	/// Ascending exchange sort by sortID_. For each i, j walks down from the end and swaps whenever
	/// slot i holds the larger value, which leaves the minimum at i. For example [3,1,2] gives
	/// [2,1,3], then [1,2,3]. It is not stable, and lists of 0 or 1 elements are left unchanged.
	/// </summary>
	public static void PrizeSort(java.util.Vector v) {
		for (int i = 0; i < v.Size() - 1; i++) {
			for (int j = v.Size() - 1; i < j; j--) {
				data.Prize pi = (data.Prize)v.ElementAt(i);
				data.Prize pj = (data.Prize)v.ElementAt(j);
				if (pi.sortID_ > pj.sortID_) {
					v.SetElementAt(pj, i);
					v.SetElementAt(pi, j);
				}
			}
		}
	}

	/// <summary>
	/// Wraps each Prize as {prize, {state, counter, wait}}, with wait = i*10 to stagger rows, so
	/// row 3 waits 30 ticks. ary1_ must still hold bare Prize objects, so this runs once.
	/// </summary>
	private void InitPrizeTermList() {
		if (mode_ is 1 or 2) {
			java.util.Vector newList = new java.util.Vector();
			for (int i = 0; i < ary1_.Size(); i++) {
				data.Prize prize = (data.Prize)ary1_.ElementAt(i);
				int wait = i * 10;
				newList.AddElement(new object[] { prize, new int[] { 0, 0, wait } });
			}
			ary1_ = newList;
		}
	}

	/// <summary>
	/// Each row moves through states: 0 counts down its wait, 1 slides in, 2 plays effect 24 with a
	/// sound on its first tick, and 3 is done. Mode 2 jumps from 1 straight to 3. Once every row
	/// reaches 3, step 1 enables scrolling and back.
	/// </summary>
	private bool ProPrizeTermList() {
		formMan_.DrawAllForms();

		if (mode_ is 0) {
			int befSelect = select_;
			SlipScrollControl(ary1_.Size(), 8, 18);
			if (befSelect != select_) {
				formMan_.DrawAllForms();
			}
			if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
		} else if (mode_ is 1 or 2) {
			if (processStep_ is 0) {
				bool allClear = true;
				for (int i = 0; i < ary1_.Size(); i++) {
					object[] item = (object[])ary1_.ElementAt(i);
					data.Prize prize = (data.Prize)item[0];
					int[] param = (int[])item[1];
					if (param[0] is not 3) {
						allClear = false;
					}
					if (param[0] is 0) {
						param[2]--;
						if (param[2] < 0) {
							param[1] = 0;
							param[0] = 1;
							// The selection follows the newest row that starts sliding, and only
							// ever moves forward.
							if (select_ <= i) {
								select_ = i;
								SlipScrollUpdate(ary1_.Size(), 8, 18);
							}
						}
					} else if (param[0] is 1) {
						param[1]++;
						// State 1 lasts 17 ticks (counter 1 to 17), while the draw eases over 16
						// of them.
						if (16 < param[1]) {
							param[0] = 2;
							param[1] = 0;
							if (mode_ is 2) {
								param[0] = 3;
							}
						}
					} else if (param[0] is 2) {
						if (param[1] is 0) {
							apdat_.PlaySe(24);
						}
						param[1]++;
						if (apdat_.GetEffectMaxFrame(24) < param[1]) {
							param[0] = 3;
						}
					}
				}
				// An empty list counts as all clear, so the form reaches step 1 on the first tick.
				if (allClear) {
					select_ = 0;
					SlipScrollUpdate(ary1_.Size(), 8, 18);
					processStep_ = 1;
				}
			} else if (processStep_ is 1) {
				SlipScrollControl(ary1_.Size(), 8, 18);
				if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			}
		}
		return true;
	}

	private void DrawPrizeTermList(Graphics g) {
		string title = Language.TranslateText("ご褒美の条件");
		if (mode_ is 1) { title = LT("達成したご褒美条件"); }
		if (mode_ is 2) { title = LT("新しいご褒美条件"); }
		DrawWindowBase(g, LIST_WINDOW_W, 181, 0, WINDOW_OFFSET_Y,  title, 8, true);

		game.Player.DrawMyKingWait(g, TYPE_INFORMATION - (!Jp() ? 10 : 0), 15, false);

		g.SetColor(191, 172, 147);
		g.DrawRect(10, 25, 208, 148);
		g.SetColor(219, 208, 196);
		g.DrawRect(11, 26, 206, 146);
		g.SetColor(246, 247, 243);
		g.FillRect(12, 27, 205, 145);

		const int ary1X = 27;
		const int lineH = 18;
		const int scrollX = -2;
		// The scroll area starts at y 29, two pixels below the first row.
		int scrollY = ary1X + 2;
		const int scrollW = 232;
		const int scrollH = lineH * 8;
		bool softKey = false;
		if (mode_ is 0) {
			softKey = true;
		} else if (mode_ is 1 or 2) {
			if (processStep_ is 1) {
				softKey = true;
			}
		}
		if (softKey) {
			AddTouchSlipScroll(
			  g, scrollX, scrollY, scrollW, scrollH, lineH, ary1_.Size(), 9
			);
		}
		DrawSlipScroll(g, 221, 25, 148, ary1_.Size(), 9);

		data.Prize focusPrize = null;
		// Draws the visible rows plus one more for a partly shown row; row li sits at 27+18*li,
		// less camY_.
		for (int li = scrollValue_; li < scrollValue_ + 8 + 1
				&& li < ary1_.Size(); li++) {
			g.SetClip(scrollX, scrollY, scrollW, scrollH);

			int left = 12;
			int y = ary1X + lineH * li - (int)camY_;
			g.SetColor(241, 232, 216);
			g.FillRect(12, y, 205, 1);

			data.Prize prize = null;
			int[] param = null;
			bool isGet = false;
			bool isDecl = false;
			if (mode_ is 0) {
				prize = (data.Prize)ary1_.ElementAt(li);
				isGet = prize.isGet_ is 0;
				isDecl = true;
			} else if (mode_ is 1 or 2) {
				object[] item = (object[])ary1_.ElementAt(li);
				prize = (data.Prize)item[0];
				param = (int[])item[1];
				if (processStep_ is 0) {
					// Rows still waiting are skipped; sliding rows move in from 205 pixels to the
					// right.
					if (param[0] is 0) {
						continue;
					} else if (param[0] is 1) {
						left += bririlin.unity.graph.Graph.Easing(205, 0, 16, param[1], TYPE_MEDAL_HISTORY);
					} else if (param[0] is 2) {
						isGet = true;
						apdat_.DrawEffect(g, left + 183 + 4, y + 10, 24, param[1]);
					} else if (param[0] is 3) {
						isGet = true;
					}
				} else if (processStep_ is 1) {
					isDecl = true;
					isGet = true;
				}
			}
			// The highlight appears only when the row is interactive (isDecl) and selected.
			FillCommandArea(g, li == select_ && isDecl, 16, y + 2, 196, 15,
			  Camera(0x020000 | li));

			if (li == select_) {
				focusPrize = prize;
			}

			g.ClipRect(12, y, 205, 18);
			apdat_.resWindow_.DrawSeb(
			  g, left + 3, y + 2, 7, 1
			);

			// Prizes with a nonzero isGet_ are drawn black and the rest gray.
			g.SetColor(prize.isGet_ is not 0 ? AppData.COLOR_FONT_BLACK : AppData.COLOR_FONT_GRAY);
			g.DrawString(LF("10,,+1"), prize.GetName(),
			  left + 22, y + 5);

			// The mark beside a row is drawn only in mode 1, for rows in state 2 or later.
			if (isGet && mode_ is 1) {
				apdat_.resWindow_.DrawSeb(
				  g, left + 168, y + 4 - 6, TYPE_TREASURE_LV_UP_DIALOG
				);
			}
			g.PopClip();
			g.ClearClip();
		}
		// Modes 0 and 2 show the focused prize's condition text, passing whether its isGet_ is 0.
		if (focusPrize is not null) {
			if (mode_ is 0 or 2) {
				if (Jp()) {
					DrawMiniBox(g, 8, 177, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(
					  focusPrize.GetPrizeName(focusPrize.isGet_ is 0),
					  120 - 6, 180, 2
					);
				} else {
					DrawMiniBox(g, 8, 177, 214, focusPrize.GetPrizeName(focusPrize.isGet_ is 0), AppData.COLOR_FONT_BLACK);
				}
			}
		}
	}
	#endregion

	#region TreasurePrize
	/// <summary>
	/// list1_[0] gives the reward kind, and list1_[1] and list1_[2] are its target and amount as
	/// read by ProTreasurePrize.
	/// </summary>
	public static SubForm CreateTreasurePrize(data.Treasure t,
	  int[] getList) {
		SubForm f = new SubForm(32);
		f.object_ = t;
		f.list1_ = getList;
		return f;
	}

	private void InitTreasurePrize() {
		int id = 0;
		// Kind 0 uses message 0 when the amount is above 1 and message 1 otherwise; kind 1 and
		// unknown kinds keep id 0.
		if (list1_[0] is 0) {
			if (1 < list1_[2]) {
				id = 0;
			} else {
				id = 1;
			}
		} else if (list1_[0] is 2) {
			id = 5;
		} else if (list1_[0] is 3) {
			id = 3;
		} else if (list1_[0] is 4) {
			id = 4;
		} else if (list1_[0] is 5) {
			id = 2;
		}
		// The message's placeholders are filled from the treasure's GetReplaceParam.
		eventText_ = StringUtil.Replace(apdat_.evMessageList_[id],
			((data.Treasure)object_).GetReplaceParam());
		SetEvent(0);
		jingle_ = 28;
	}

	private bool ProTreasurePrize() {
		formMan_.DrawAllForms();

		frame_++;
		// Input is ignored for the first 17 ticks; from tick 18 a key pulse or soft label 3
		// confirms.
		if (17 < frame_) {
			if (canvas_.CheckKeyPulse(0x100000) || apdat_.IsPushSoftLabel(3)) {
				// Applies the reward for the kind and then pops; kind 1 and unknown kinds apply
				// nothing.
				if (list1_[0] is 0) {
					apdat_.shipInChipModel_[list1_[1]].Add(list1_[2]);
				} else if (list1_[0] is 2) {
					apdat_.player_.AddStaminaExAdd(list1_[1]);
				} else if (list1_[0] is 3) {
					apdat_.player_.resourcesAdd_.Add(list1_[1]);
				} else if (list1_[0] is 4) {
					apdat_.player_.shipAddSpeed_.Add(1);
				} else if (list1_[0] is 5) {
					apdat_.player_.paramAdd_[list1_[1]].Add(list1_[2]);
				}
				return Pop();
			}
		}
		return true;
	}
#endregion
}
}
