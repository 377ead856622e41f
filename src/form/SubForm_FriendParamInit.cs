/*
 * Sets up a parameter-view sub form of type 16 for crew members and draws its command popup and
 * list rows. Each factory fills the shared fields that later drawing and input read. ary1_ holds
 * the humans, value1_ the selected index, mode_ the view, and ary2_ the command or equipment
 * entries. DrawSubCommand draws a popup for one human, with rows chosen by numeric command id.
 * DrawCharLongBox draws one list row in one of five display modes. SetWeaponSituation and
 * ChangeParamDetailEquipTab derive equipment data from apdat_.equipList_ into list2_ and ary2_.
 */
namespace form {
	using System;
	using bririlin.unity.secure;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using java.lang;
	using data;
	using ext.util;
	using game;
	using java.util;
	using main;
	using surface;

	public partial class SubForm : MyFormBase, JRunnable {
		public static SubForm CreateFriendParamNewCrew(Vector vec) {
			// The caller's vector is kept by reference, and selection starts at the first entry.
			// humanCharaIndex_ is set to -1 here, while the detail factory below leaves it
			// untouched.
			SubForm form = new SubForm(16);
			form.ary1_ = vec;
			form.value1_ = 0;
			form.value2_ = 0;
			form.mode_ = 0;
			form.humanCharaIndex_ = -1;
			return form;
		}
		
		public static SubForm CreateFriendParamDetail(int mode, Vector vec, int index) {
			SubForm form = new SubForm(16);
			form.ary1_ = vec;
			// The index is kept only when Lib.CheckLength accepts it for this vector. Otherwise
			// selection falls back to the first human, so a stale index never reaches ElementAt.
			form.value1_ = !Lib.CheckLength(vec, index) ? 0 : index;
			form.value2_ = 0;
			form.mode_ = mode;
			return form;
		}
		
		/// <summary>
		/// Wraps the single human in a one-element list so the shared list-based code can read it
		/// at index 0. The exp value is stored in both value4_ and value5_. The human's current
		/// level goes into select2_, and the form starts at processStep_ 3 in mode 2.
		/// </summary>
		public static SubForm CreateFriendAddExp(Human h, int exp, int page, int pageMax) {
			SubForm form = new SubForm(16);
			form.ary1_ = new Vector();
			form.ary1_.AddElement(h);
			form.value1_ = 0;
			form.mode_ = 2;
			form.value4_ = exp;
			form.value5_ = exp;
			form.select2_ = h.crew_.GetLv();
			form.value3_ = 0;
			form.processStep_ = 3;
			form.pagesNum_ = pageMax;
			form.page_ = page;
			return form;
		}
		
		public static SubForm CreateFriendParamPursuit(Human h) {
			SubForm form = new SubForm(16);
			form.mode_ = 3;
			form.ary1_ = new Vector();
			form.ary1_.AddElement(h);
			form.ary2_ = new Vector();
			// Characters get five commands and monsters two. Any other crew type leaves ary2_
			// empty.
			if(h.crew_ is Character) {
				form.ary2_.AddElement(SubForm.friendCommand[0]);
				form.ary2_.AddElement(SubForm.friendCommand[8]);
				form.ary2_.AddElement(SubForm.friendCommand[1]);
				form.ary2_.AddElement(SubForm.friendCommand[2]);
				form.ary2_.AddElement(SubForm.friendCommand[11]);
			} else if(h.crew_ is Monster) {
				form.ary2_.AddElement(SubForm.friendCommand[8]);
				form.ary2_.AddElement(SubForm.friendCommand[10]);
			}
			return form;
		}
		
		/// <summary>
		/// Draws the command popup for human[humanIndex], with one row per entry of command. Each
		/// entry is read as an object[] whose [0] is the label string and whose [1] is an int[]
		/// holding the command id. focus and humanIndex must be valid indexes, because both are
		/// passed straight to ElementAt. The origin is saved first and restored in finally, so
		/// drawing offsets never leak to the caller.
		/// </summary>
		private void DrawSubCommand(Graphics g, Vector command, int focusType, int focus, Vector human, int humanIndex, bool teamPowerup) {
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			try {
				FillFullAlpha(g);
				int step = SubForm.SELECT_BOX_STEP;
				// margin is the extra height of a row beyond 18 px. Half of it is added above each
				// label and icon to centre them in the row.
				int margin = step - 18;
				int boxW = SubForm.TYPE_AGREE_TO_HIGH_SCORE;
				// The box grows by one step per command. With n commands its height is
				// TYPE_ADD_SHIP_SIZE + (n - 1) * step + margin.
				int boxH = SubForm.TYPE_ADD_SHIP_SIZE - step + step * command.Size() + margin;
				DrawSelectBox(g, boxW, boxH, 0);
				// This is true when the focused entry is the team command, id 8. In that case the
				// header arrows for switching humans are hidden, and FillCommandArea receives
				// false for its flag.
				bool teamFocused = ((int[])((object[])command.ElementAt(focus))[1])[0] == 8;
				Human target = (Human)human.ElementAt(humanIndex);
				bool showArrow = false;
				// Switching arrows only make sense when there is more than one human to cycle
				// through.
				if(1 < human.Size() && !teamFocused) {
					showArrow = true;
					DrawLRArrow(g, 9, 11, SubForm.TYPE_LOTTERY);
				}
				// The portrait is clipped to the header strip. Its animation frame is loopCounter_
				// modulo the sprite's frame count, so it loops forever. Type 0 uses the body
				// resource, and type 1 uses the enemy resource shifted by its height offset.
				g.SetClip(2.0f, 2.0f, 128f, 18f);
				if(target.crew_.type_ == 0) {
					target.crew_.Draw(g, 27, 22, 0, 5, this.loopCounter_ % apdat_.resBody_.seb[5].GetMaxFrame());
				}
				if(target.crew_.type_ == 1) {
					target.crew_.Draw(g, 27, 22 + target.crew_.GetHeightOff(), 0, 2, this.loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame());
				}
				g.SetColor(255, 255, 255);
				// For non-Japanese text, the name is clipped to 76 px so it cannot run under the
				// arrows. ClipRect and PopClip are guarded by the same condition, so they stay
				// paired.
				if(showArrow && !Jp()) {
					g.ClipRect(41.0f, 5.0f, 76f, 12f, true);
				}
				g.DrawString(LF("10,,+1"), target.crew_.GetName(), 41f, 5f);
				if(showArrow && !Jp()) {
					g.PopClip();
				}
				g.ClearClip();
				if(target.crew_.IsLvMax()) {
					apdat_.resWindow_.DrawSeb(g, 13f, 0f, SubForm.TYPE_WHARF_SMITH);
				}
				// Keeps the row of the team command when several humans exist. If id 8 appeared
				// twice, the later row would win.
				int teamIndex = -1;
				for(int index = 0; index < command.Size(); index++) {
					object[] entry = (object[])command.ElementAt(index);
					string label = (string)entry[0];
					int commandId = ((int[])entry[1])[0];
					apdat_.resWindow_.DrawSeb(g, (float)(boxW / 2), (float)(24 + index * step), SubForm.TYPE_JOB_CHANGE);
					FillCommandArea(g, focus == index, 17, 22 + index * step + margin / 2, SubForm.TYPE_PICTURE_BOOK_DETAIL, 16, !teamFocused, MyFormBase.Drug(focusType | index, 1));
					DrawSubCommandMenuIcon(g, commandId, 9, 22 + index * step + margin / 2 - 1);
					if(commandId == 8 && 1 < human.Size()) {
						teamIndex = index;
					}
					if(commandId == 8) {
						// With teamPowerup set, the team label is replaced by a fixed translated
						// text.
						if(teamPowerup) {
							label = LT("ﾁｰﾑﾊﾟﾜｰｱｯﾌﾟ");
						}
					}
					// The toggle command, id 10, gets a state suffix after translation.
					// isExtForce_ equal to 0 shows ON, or 开 for zh-CN, and any other value shows
					// OFF or 关.
					if(commandId == 10) {
						string languageCode = Language.GetLanguageCode();
						if("zh-CN".Equals(languageCode)) {
							label = LT(label) + ((target.isExtForce_ == 0) ? "开" : "关");
						} else {
							label = LT(label) + ((target.isExtForce_ == 0) ? "ON" : "OFF");
						}
					}
					if(index == focus) {
						// Id 6 is always drawn red. Other rows use the highlight colour when
						// focused, or black otherwise.
						g.SetColor((commandId != 6) ? Graphics.GetColorOfRGB(200, 119, 41) : Graphics.GetColorOfRGB(255, 0, 0));
						g.DrawStringBold(LF("10,,+1"), label, (float)(boxW / 2), (float)(24 + index * step + margin / 2), Graphics.GetColorOfRGB(253, 244, 235), 2);
					} else {
						g.SetColor((commandId != 6) ? AppData.COLOR_FONT_BLACK : Graphics.GetColorOfRGB(255, 0, 0));
						g.DrawString(LF("10,,+1"), label, (float)(boxW / 2), (float)(24 + index * step + margin / 2), 2);
					}
					if(commandId == 2 && target.crew_ is Character) {
						int masterNum = ((Character)target.crew_).masterJob_.Size();
						if(0 < masterNum) {
							int numY = 24 + index * step + margin / 2 + 1;
							// Places the badge just past the right edge of the centred label. For
							// example, boxW 200 and a label 40 px wide give numX = (200 + 40) / 2
							// + 2 = 122.
							int numX = (boxW + g.GetFont(null).StringWidth(label)) / 2 + 2;
							apdat_.resWindow_.DrawSeb(g, (float)numX, (float)numY, SubForm.TYPE_WHARF_SMITH);
							apdat_.DrawNumImage(g, 30, (long)masterNum, numX + 10, numY, 0, 1);
						}
					}
					if(commandId == 8 && index == focus && 1 < human.Size()) {
						DrawLRArrow(g, 9, 24 + index * step + 6 + margin / 2, SubForm.TYPE_LOTTERY, false);
					}
					if(commandId == 10) {
						apdat_.resWindow_.DrawSeb(g, 10f, (float)(22 + index * step + margin / 2), SubForm.TYPE_WHARF_SMITH_2, (target.isExtForce_ == 0) ? 1 : 0);
					}
					if(commandId == 8 && target.crew_.IsLvMax()) {
						// The team command row is dimmed with a translucent overlay once the crew
						// member is at max level.
						Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 6, 18 + index * step + margin / 2, SubForm.TYPE_UPDATE_INFO, 25);
					}
				}
				// centerX - halfW is always 0. The two shortcuts therefore sit 20 px left of the
				// box and about 20 px right of boxW, on the team row.
				if(teamIndex != -1) {
					int centerX = boxW / 2;
					int rowY = 24 + teamIndex * step;
					int halfW = boxW / 2;
					this.AddTouchShortcut(g, 16, centerX - halfW - 20, rowY + 12, 1966080);
					this.AddTouchShortcut(g, 13, centerX + halfW + 20, rowY + 12, 1966081);
				}
				if(target.crew_ is Monster) {
					string sortieText = string.Empty;
					if(((Monster)target.crew_).CheckSortie()) {
						// The two counts are joined with a tab into one string, the same form the
						// LT calls in this file use to fill <0> and <1>. A monster that cannot
						// sortie instead shows its required rank from GetSortieCost.
						sortieText = StringUtil.Replace(Language.TranslateText("戦闘参加 <0>/<1>体", true), string.Empty + apdat_.player_.GetBattleMonsterNum() + "\t" + apdat_.player_.GetBattleMonsterMax());
					} else {
						sortieText = StringUtil.Replace(Language.TranslateText("ランク<co=255,0,0><0></co>以上で戦闘に参加できます", true), string.Empty + ((Monster)target.crew_).GetSortieCost());
					}
					DrawMiniBox(g, (boxW - 214) / 2, boxH + 2, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString2(sortieText, (float)((boxW - 214) / 2 + SubForm.TYPE_CAMERA_MOVE_TO_EVENT), (float)(boxH + 2 + 3), 2);
				}
			} finally {
				g.SetOrigin(originX, originY);
			}
		}

		/// <summary>
		/// Maps a command id to a row of a vertical icon strip. Id 0 maps to row 0, ids 8 and 9 to
		/// row 1, id 1 to row 2, id 2 to row 3 and id 11 to row 4. Other ids, such as 6 and 10,
		/// draw no icon.
		/// </summary>
		private void DrawSubCommandMenuIcon(Graphics g, int command, int x, int y) {
			int iconIndex = -1;
			if(command == 0) {
				iconIndex = 0;
			}
			if(command == 8 || command == 9) {
				iconIndex = 1;
			}
			if(command == 1) {
				iconIndex = 2;
			}
			if(command == 2) {
				iconIndex = 3;
			}
			if(command == 11) {
				iconIndex = 4;
			}
			if(iconIndex == -1) {
				return;
			}
			int[] sprite = apdat_.resWindow_.seb[SubForm.TYPE_NET_BATTLE_START].GetSprite(0, 0);
			// The source y is the row height sprite[5] times the row index. For example, id 2
			// selects row 3 and reads from y = 3 * sprite[5].
			g.DrawImage(apdat_.resWindow_.img[sprite[1]], (float)x, (float)y, sprite[2], sprite[5] * iconIndex, sprite[4], sprite[5]);
		}
		
		private void DrawGoodByeCommandBox(Graphics g, string s, int x, int y, bool focus) {
			// Registers a touch area before drawing. The box then gets a two-pixel outline, and
			// its fill and text colours swap depending on focus.
			GameView.AddTouch(4);
			g.SetColor(SubForm.TYPE_GET_EVENT, SubForm.TYPE_GET_OLD_CREW, 227);
			g.DrawRect(x, y, 101f, 21f);
			g.SetColor(SubForm.TYPE_DEBUG_CAMPAIGN_LOG, 166, 237);
			g.DrawRect(x + 1, y + 1, 99f, 19f);
			g.SetColor(!focus ? Graphics.GetColorOfRGB(64, 83, 153) : Graphics.GetColorOfRGB(225, 244, 254));
			g.FillRect(x + 2, y + 2, 98f, 18f);
			if(focus) {
				g.SetColor(AppData.COLOR_COMMAND_BG);
				g.FillRect(x + 4, y + 3, 94f, 16f);
				// Only the focused box gets the inner command background and the cursor marker.
				apdat_.resCom_.DrawSeb(g, (float)(x + SubForm.TYPE_CAMPAIGN_FRIEND + 3), (float)(y + 10), 3);
			}
			g.SetColor(!focus ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(11, 49, 93));
			g.DrawString(s, (float)(x + SubForm.TYPE_WHARF_QUEST), (float)(y + 5), 2);
		}
		
		private void DrawCharLongBox(Graphics g, Human human, int x, int y, bool focus, int mode, int frame, ItemData item) {
			g.SetColor(174, 205, 232);
			g.FillRect(x + 2, y, 216f, 1f);
			// The character box gets the animation frame only when focused. Unfocused rows pass 0.
			this.DrawCharBox(g, human, 0, x + 3, y + 1, !focus ? 0 : frame);
			// A null human draws only the separator line and the empty character box.
			if(human != null) {
				Crew crew = human.crew_;
				if(crew is Monster) {
					// Monsters have only modes 0 and 1. Mode 2 becomes 0, mode 3 becomes 1 and
					// mode 4 becomes 0, so the Character-only branches below never see a monster.
					mode %= 2;
				}
				if(mode == 0) {
					g.SetColor(!crew.IsDead() ? AppData.COLOR_FONT_BLACK : Graphics.GetColorOfRGB(255, 0, 0));
					if(!Jp()) {
						g.ClipRect(x + SubForm.TYPE_WHARF_SHOP_BAR, y + 5, 94f, 14f, true);
					}
					if(crew is Character) {
						g.DrawString(crew.GetName(), (float)(x + SubForm.TYPE_WHARF_SHOP_BAR), (float)(y + 5));
					} else if(crew is Monster) {
						g.DrawString(crew.GetName(), (float)(x + SubForm.TYPE_WHARF_SHOP_BAR + 12), (float)(y + 5));
						((Monster)crew).GetModel().DrawIcon(g, x + SubForm.TYPE_WHARF_SHOP_BAR - 1, y + 5);
					}
					if(!Jp()) {
						g.PopClip();
					}
					crew.DrawReaderStar(g, x + 146, y + 4);
					if(crew.type_ == 0) {
						// The job line and the build line share the y + 24 slot, so wharf builders
						// skip the job text.
						if(!human.IsWharfBuilder()) {
							g.SetColor(SubForm.TYPE_CAMERA_MOVE_TO_EVENT, 153, 164);
							Character character = (Character)crew;
							if(character.IsJobLvMax()) {
								g.DrawString(MyFormBase.LT("<0> マスター", ((Character)crew).GetJob().name_), (float)(x + SubForm.TYPE_WHARF_SHOP_BAR), (float)(y + 24));
							} else {
								g.DrawString(MyFormBase.LT("<0> Lv<1>", ((Character)crew).GetJob().name_ + "\t" + ((Character)crew).lv_), (float)(x + SubForm.TYPE_WHARF_SHOP_BAR), (float)(y + 24));
							}
						}
					} else if(crew.type_ == 1) {
						g.SetColor(SubForm.TYPE_CAMERA_MOVE_TO_EVENT, 153, 164);
						g.DrawString(Language.TranslateText("モンスター Lv", true) + crew.GetLv(), (float)(x + SubForm.TYPE_WHARF_SHOP_BAR), (float)(y + 24));
					}
					if(human.IsWharfBuilder()) {
						// The font is temporarily set to size 10 for the build text, then restored
						// to its saved size. wharfBuildAreaID_ indexes apdat_.wharfAreaList_
						// directly.
						Font font = g.GetFont(null);
						int size = font.GetSize();
						Lib.SetFontSize(g, font, 10);
						WharfArea wharfArea = apdat_.wharfAreaList_[human.wharfBuildAreaID_];
						int x2 = x + SubForm.TYPE_WHARF_SHOP_BAR - 4;
						int y2 = y + 24 - 2;
						int width = 170;
						int height = 14;
						g.SetColor(AppData.COLOR_FONT_BLACK);
						TextLayout.Draw(g, wharfArea.GetCity().GetName() + MyFormBase.LT("<co=25,25,255><0></co>建築中", wharfArea.GetBlock().name_), (float)x2, (float)y2, (float)width, (float)height, AppData.COLOR_FONT_BLACK, 0, SubForm.TYPE_PRIZE_TERM_LIST);
						Lib.SetFontSize(g, font, size);
					} else if(human.IsForce()) {
						apdat_.resWindow_.DrawSeb(g, (float)(x + 180 - 20), (float)(y + 24), 32, 0);
						if(human.crew_ is Character) {
							// The force number is drawn 1-based, so forceID_ 0 shows as 1. It is
							// drawn only for characters.
							apdat_.DrawNumImage(g, 30, (long)(human.forceID_ + 1), x + 180 + 20, y + 24 + 1);
						}
					} else {
						apdat_.resWindow_.DrawSeb(g, (float)(x + 180 - ((!Jp()) ? 4 : 0)), (float)(y + 24), 32, 1);
					}
				} else if(mode == 1) {
					// Lays out six stats in a three-column by two-row grid: column = index / 2 and
					// row = index % 2. Columns after the first are shifted 12 px. For example,
					// index 3 lands in column 1, row 1, at y + 23.
					int index = 0;
					while(index < 6) {
						int paramX = x + SubForm.TYPE_WHARF_QUEST + index / 2 * SubForm.TYPE_WHARF_SMITH;
						int paramY = y + 6 + index % 2 * 17;
						if(2 <= index) {
							paramX += 12;
						}
						apdat_.resWindow_.DrawSeb(g, (float)(paramX - 2), (float)paramY, 14, index);
						int numColor = 31;
						// HP turns colour 28 when the crew member is dying, and MP when it is low.
						if(index == 0 && crew.IsDying()) {
							numColor = 28;
						}
						if(index == 1 && crew.IsFewMP()) {
							numColor = 28;
						}
						if(2 <= index) {
							int offsetX = 0;
							int spacing = 0;
							if(index == 2 || index == 3) {
								// For params 2 and 3, digit spacing tightens to -1 when the number
								// is wider than 4 digits.
								spacing = ((Lib.GetNumWidth(crew.GetParam(index)) > 4) ? -1 : 0);
								offsetX = 3;
							}
							apdat_.DrawNumImage(g, numColor, (long)crew.GetParam(index), paramX + SubForm.TYPE_INFORMATION + 10 + offsetX, paramY + 1 + 1, spacing, 4);
						} else {
							apdat_.DrawNumImage(g, numColor, (long)crew.GetParam(index), paramX + SubForm.TYPE_INFORMATION + 2, paramY + 1, 0, 2);
							// HP and MP get a gauge scaled from a 0–100 ratio. The filled width is
							// TYPE_ADD_SHIP_SIZE * ratio / 100, drawn over a 43 px background.
							int ratio = 0;
							if(index == 0) {
								ratio = crew.GetHPRatio();
							}
							if(index == 1) {
								ratio = crew.GetMPRatio();
							}
							g.SetColor(44, 53, 42);
							g.FillRect(paramX + 16, paramY + 12, 43f, 2f);
							g.SetColor(255, 96, 167);
							g.FillRect(paramX + 16, paramY + 12, SubForm.TYPE_ADD_SHIP_SIZE * ratio / 100, 2f);
						}
						index++;
					}
				} else if(mode == 2) {
					// Draws one knowledge icon per KNOW_STR_LIST entry in a grid. column = know /
					// 2 and row = know % 2.
					for(int know = 0; know < AppData.KNOW_STR_LIST.Length; know++) {
						int knowX = x + SubForm.TYPE_WHARF_BUILD_END + know / 2 * SubForm.TYPE_LOSE;
						int knowY = y + 6 + know % 2 * 17;
						bool visible = true;
						if(item != null && item.IsKnowUp()) {
							if(item.GetKnowUpType() == know || item.IsAllKnowUp()) {
								// An icon raised by the item, or all icons for an all-knowledge
								// item, blinks. It is visible for 12 frames and hidden for 12, so
								// frames 0–11 show and frames 12–23 hide.
								visible = (frame / 12 % 2 == 0);
							}
						}
						if(visible) {
							AppData.DrawKnowIcon(g, know, knowX, knowY);
						}
						if(0 < (int)crew.knowLv_[know]) {
							int numColor;
							if(visible) {
								numColor = 31;
								// Levels are shown only above 0. A maxed level uses colour 27 and
								// is raised 1 px.
								if(crew.IsKnowLvMax(know)) {
									numColor = 27;
								}
								apdat_.DrawNumImage(g, numColor, (int)crew.knowLv_[know], knowX + 26 + 2, knowY + ((!crew.IsKnowLvMax(know)) ? 0 : -1), 0, 2);
							}
						}
						g.SetColor(44, 53, 42);
						g.FillRect(knowX + 16, knowY + 12, 23f, 2f);
						// The bar shows exp toward the next level as a percentage of a 23 px
						// width. A maxed level uses a fixed ratio instead of dividing.
						int ratio = (!crew.IsKnowLvMax(know)) ? Lib.GetRatio((long)((int)crew.knowExp_[know]), (long)crew.GetKnowLvExp(know)) : SubForm.TYPE_MEDAL_HISTORY;
						g.SetColor(AppData.KNOW_COLOR[know]);
						g.FillRect(knowX + 16, knowY + 12, 23 * ratio / 100, 2f);
					}
				} else if(mode == 3) {
					int boxX = x + SubForm.TYPE_WHARF_BLOCK_LV_LIMIT;
					int boxY = y + 3;
					int frameColor = Graphics.GetColorOfRGB(50, 142, 95);
					int innerColor = Graphics.GetColorOfRGB(197, 244, 255);
					int innerColor2 = Graphics.GetColorOfRGB(197, 244, 255);
					g.SetColor(frameColor);
					g.DrawRect(boxX, boxY, 40f, 35f);
					g.SetColor(innerColor);
					g.DrawRect(boxX + 1, boxY + 1, 38f, 33f);
					g.SetColor(innerColor2);
					g.DrawRect(boxX + 2, boxY + 2, 37f, 32f);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					int fontSize = (!AppData.isTH()) ? 10 : 9;
					g.DrawString(LF(fontSize.ToString() + ",,"), "寝室", (float)(boxX + 20), (float)(boxY + 4), 2);
					// A human without a house chip shows a red "none" text. Otherwise the icon
					// frame is chosen by homeLevel_.
					if(human.GetHouseChip() == null) {
						g.SetColor(255, 0, 0);
						g.DrawString(Language.TranslateText("なし", true), (float)(boxX + 20), (float)(boxY + 4 + 18), 2);
					} else {
						apdat_.resWindow_.DrawSeb(g, (float)(boxX + 4), (float)(boxY + 20), SubForm.TYPE_WEB, (int)human.homeLevel_);
					}
					g.SetColor(AppData.COLOR_FONT_BLACK);
					for(int work = 0; work < Human.CREW_WORK_LIST.Length; work++) {
						string workName = (string)Human.CREW_WORK_LIST[work][2];
						int workId = ((JInteger)Human.CREW_WORK_LIST[work][1]).IntValue();
						// Work flags are laid out in two columns: column = work % 2 and row = work
						// / 2, 18 px apart. The check icon frame is 1 when CheckWork returns true.
						int workX = x + SubForm.TYPE_NET_BATTLE + work % 2 * SubForm.TYPE_SET_SKILL + 6;
						int workY = y + 6 + work / 2 * 18 - 2;
						apdat_.resWindow_.DrawSeb(g, workX, workY, SubForm.TYPE_WHARF_SMITH_2, (!human.CheckWork(workId, false)) ? 0 : 1);
						g.DrawString(LF("9,-7,+2"), workName, (float)(workX + 17 + 8), (float)(workY + 2));
					}
				} else if(mode == 4) {
					g.SetColor(SubForm.TYPE_CAMERA_MOVE_TO_EVENT, 153, 164);
					g.DrawString(MyFormBase.LT("特殊技能"), (float)(x + SubForm.TYPE_WHARF_SHOP_BAR), (float)(y + 5));
					int x3 = x + SubForm.TYPE_WHARF_SHOP_SELECT;
					int y3 = y + 23;
					int width2 = 167;
					int height2 = 14;
					g.SetColor(AppData.COLOR_FONT_BLACK);
					// The cast to Character holds because monsters were reduced to mode 0 or 1
					// above.
					TextLayout.Draw(g, ((Character)crew).GetJobExplain(), (float)x3, (float)y3, (float)width2, (float)height2, AppData.COLOR_FONT_BLACK, 0, SubForm.TYPE_PRIZE_TERM_LIST);
				}
			}
		}
		
		/// <summary>
		/// Acts only for type 16 in mode 1, at processStep_ 1, with value2_ equal to 0, and only
		/// when change is true. It rebuilds ary2_ with equipment of class 0 or 1 whose find_ is not
		/// 1 and whose type matches tab_.
		/// </summary>
		private void ChangeParamDetailEquipTab(bool change) {
			if(this.type_ != 16) {
				return;
			}
			if(this.mode_ != 1) {
				return;
			}
			if(this.processStep_ != 1) {
				return;
			}
			if((int)this.value2_ != 0) {
				return;
			}
			if(change) {
				Crew crew = ((Human)this.ary1_.ElementAt((int)this.value1_)).crew_;
				this.ary2_ = new Vector();
				this.select_ = 0;
				global::data.EquipData equip = ((Character)crew).GetEquip(0);
				for(int index = 0; index < apdat_.equipList_.Length; index++) {
					global::data.EquipData equipData = apdat_.equipList_[index];
					if(equipData.find_ != 1 && (equipData.class_ == 0 || equipData.class_ == 1) && equipData.type_ == this.tab_) {
						// The cursor starts on the item currently in equip slot 0, matched by
						// reference. If that item is not in the list, the cursor stays at 0.
						if(equip != null && equip == equipData) {
							this.select_ = this.ary2_.Size();
						}
						this.ary2_.AddElement(equipData);
					}
				}
			}
		}
		
		
		private void InitFriendParamDetail() {
			// Fills list2_ before SetEvent(1) runs.
			this.SetWeaponSituation();
			this.SetEvent(1);
		}
		
		
		/// <summary>
		/// Builds seven per-type flags. Each starts at 1 and becomes 0 when at least one held item
		/// of that type has class 0 or 1 and find_ not 1. Types outside 0–6 are skipped by
		/// CheckLength. For example, holding only type 2 items gives {1,1,0,1,1,1,1}. Unlike the
		/// tab list above, this also requires GetNum() &gt; 0.
		/// </summary>
		private void SetWeaponSituation() {
			this.list2_ = new int[7];
			for(int index = 0; index < this.list2_.Length; index++) {
				this.list2_[index] = 1;
			}
			for(int index = 0; index < apdat_.equipList_.Length; index++) {
				global::data.EquipData equipData = apdat_.equipList_[index];
				if(equipData.find_ != 1 && equipData.GetNum() > 0 && (equipData.class_ == 0 || equipData.class_ == 1) && Lib.CheckLength(this.list2_, equipData.type_)) {
					this.list2_[equipData.type_] = 0;
				}
			}
		}
	}
}
