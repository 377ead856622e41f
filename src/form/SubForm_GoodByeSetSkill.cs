/*
 * Runs several SubForm screens: opening a hidden land area, a crew member leaving the ship,
 * viewing or editing a character's skill slots, and building the job-change list. Each screen has
 * a static Create method that sets the form type and its input fields, an optional Init that
 * prepares state, a per-frame Pro method and a Draw method. The Pro and Draw methods share
 * processStep_, frame_, page_, focus_, select_ and ary1_, so Draw always reflects the step that
 * Pro last set. Pro methods return Pop() to close the form and true to keep it open.
 */
using Balloon = data.Balloon;
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.graph;
using bririlin.unity.util;
using ext.util;

using main;

using game;
using game.map;
using data;

using java.lang;
using java.util;
using bririlin;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Per-frame step machine. Step 0 fades for 11 frames and moves the map view to the ship.
		/// Step 1 waits another 11 frames. Step 2 slides the cursor to the area's parent chip over
		/// 15 frames. Step 3 reveals the tiles in ary1_ and closes the form when they are done.
		/// </summary>
		private bool ProOpenLandArea()
		{
			formMan_.DrawAllForms();
			if (processStep_ == 0) {
				// An area whose show_ is already 0 needs no reveal, so the form closes on its
				// first frame.
				if (landArea_.show_ == 0) {
					return Pop();
				}
				fadeFrame_++;
				// The test passes on the 11th increment. fadeFrame_ is reset so step 1 counts from
				// 0 again, and DrawOpenLandArea then draws the fade with the other direction flag.
				if (10 < fadeFrame_) {
					apdat_.frmGame_.ChangeState(0);
					apdat_.player_.SetShipStorey(0);
					apdat_.player_.landMap_.UpdateMapChipView(true);
					apdat_.frmGame_.SetCursor((int)apdat_.player_.currentShip_.x_, (int)apdat_.player_.currentShip_.y_, false);
					fadeFrame_ = 0;
					processStep_ = 1;
				}
			} else if (processStep_ == 1) {
				fadeFrame_++;
				if (10 < fadeFrame_) {
					frame_ = 0;
					processStep_ = 2;
				}
			} else if (processStep_ == 2) {
				apdat_.frmGame_.ResetOffscreen();
				frame_++;
				// Frames 1 to 15 each set an eased cursor position. Frame 16 only switches to step
				// 3, so the cursor stays where frame 15 put it.
				if (frame_ <= 15) {
					LandChip parent = apdat_.player_.GetLandMap().GetSearchParent(landArea_);
					// Both axes ease from the ship's current position toward the parent chip's
					// draw position, using the same 15-frame length as the frame_ check above.
					int cursorX = Graph.Easing((int)apdat_.player_.currentShip_.x_, parent.GetDrawX(), 15,
					                           frame_, 100);
					int cursorY = Graph.Easing((int)apdat_.player_.currentShip_.y_, parent.GetDrawY(), 15,
					                           frame_, 100);
					apdat_.frmGame_.SetCursor(cursorX, cursorY, false);
					apdat_.frmGame_.ResetOffscreen(false);
				} else {
					processStep_ = 3;
				}
			} else if (processStep_ == 3) {
				apdat_.frmGame_.ResetOffscreen();
				bool finish = false;
				int nextFrameAdd = 0;
				// Each int[] holds draw offsets in [0] and [1], a frame counter in [2], a display
				// state in [3] and a group number in [6]. An entry advances only while its group
				// is at most nextFrameAdd. Once an advanced entry's counter passes 2, the next
				// group is allowed to start. For example, with groups 0, 0, 1 in list order, the
				// group-1 entry starts in the same pass in which a group-0 counter reaches 3.
				for (int i = 0; i < ary1_.Size(); i++) {
					int[] ary2 = (int[])ary1_.ElementAt(i);
					if (ary2[6] <= nextFrameAdd) {
						ary2[2]++;
						int state = ary2[3];
						// Counter 0–7 gives state 0, 8–11 gives state 1, and 12 or more gives
						// state 2. The comparison below only raises [3], so a tile never goes back
						// to a lower state.
						if (12 <= ary2[2]) {
							state = 2;
						} else if (8 <= ary2[2]) {
							state = 1;
						} else {
							state = 0;
						}
						if (ary2[3] < state) {
							ary2[3] = state;
						}
						if (2 < ary2[2]) {
							nextFrameAdd = ary2[6] + 1;
						}
						// Only the last list entry decides the end, once its counter reaches 9.
						// Tiles still in earlier states at that moment are not waited for.
						if (i == ary1_.Size() - 1) {
							if (8 < ary2[2]) {
								finish = true;
							}
						}
					}
				}
				if (finish) {
					apdat_.frmGame_.ResetOffscreen();
					// show_ is cleared before UpdateOpenState and UpdataMapInfo run, so both see
					// the area as open.
					landArea_.show_ = 0;
					apdat_.player_.landMap_.UpdateOpenState(true);
					apdat_.player_.UpdataMapInfo();
					return Pop();
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the fade during steps 0 and 1, then the revealed tiles clipped to the map view.
		/// Tiles are placed at their map offsets shifted by the view origin minus the camera.
		/// </summary>
		private void DrawOpenLandArea(Graphics g)
		{
			if (processStep_ == 0 || processStep_ == 1) {
				FadeEffect(g, processStep_ == 0, fadeFrame_);
			}
			g.SetClip(GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W,
			          GameForm.VIEW_H);
			int x = GameForm.VIEW_X - apdat_.frmGame_.camX_;
			int y = GameForm.VIEW_Y - apdat_.frmGame_.camY_;
			for (int i = 0; i < ary1_.Size(); i++) {
				int[] ary2 = (int[])ary1_.ElementAt(i);
				// State 0 tiles are not drawn yet. State 2 uses frame key 0 and state 1 uses key
				// 1.
				if (ary2[3] == 0) {
					continue;
				}
				int keyTop;
				if (ary2[3] == 2) {
					keyTop = 0;
				} else {
					keyTop = 1;
				}
				apdat_.resLandMap_.DrawSeb(g, ary2[0] + x, ary2[1] + y,
				                           11, keyTop);
			}
			g.ClearClip();
		}

		/// <summary>
		/// Stores only the leaving human. InitGoodBye does the actual departure work when the form
		/// starts.
		/// </summary>
		public static SubForm CreateGoodBye(Human h)
		{
			SubForm sf = new SubForm(SubForm.TYPE_GOOD_BYE);
			sf.goodByeHuman_ = h;
			return sf;
		}

		/// <summary>
		/// Applies the departure at once: it calls the crew's GoodBye, clears the human and frees
		/// the house building it lived in. It builds the title text_ and the pages in textAry_,
		/// hands knowledge to items and adds GoodByePow to the world power. The human stays in
		/// humans_[0] until ProGoodBye finishes.
		/// </summary>
		private void InitGoodBye()
		{
			goodByeHuman_.crew_.GoodBye();
			goodByeHuman_.Clear();
			ShipInChip inChip = goodByeHuman_.GetHouseChip();
			if (inChip != null) {
				inChip.building_.humanHouseID_ = -1;
			}
			text_ = StringUtil.Replace(Language.TranslateText("<0>は船から降りた…", true),
			                           "" + goodByeHuman_.crew_.GetName());
			Vector temp = new Vector();
			string temp2 = StringUtil.Replace(Language.TranslateText("装備をそっと返し…<br>新しい人生を歩み始めました。<br>勢力 +<0>", true),
			                                  "" + goodByeHuman_.crew_.GoodByePow());
			temp.AddElement(temp2);
			bool bonus = false;
			// Each knowledge index i gives pow = knowLv_[i] / 4 by integer division. A level of 7
			// gives 1, and a level of 3 gives 0 and is skipped. Every know-up item whose type
			// equals i gets pow added.
			for (int i = 0; i < goodByeHuman_.crew_.knowLv_.Length; i++) {
				int pow = goodByeHuman_.crew_.knowLv_[i] / 4;
				if (pow <= 0) {
					continue;
				}
				for (int j = 0; j < apdat_.itemList_.Length; j++) {
					ItemData id = apdat_.itemList_[j];
					if (!id.IsKnowUp()) {
						continue;
					}
					if (id.GetKnowUpType() != i) {
						continue;
					}
					bonus = true;
					id.Add(pow);
				}
			}
			// The second page is added only if at least one item received knowledge, so textAry_
			// has either one or two pages.
			if (bonus) {
				string temp3 = StringUtil
					.Replace(
						Language.TranslateText("<0>は<br>自身の知識の一部を書き残し<br>アイテムに追加した", true),
						goodByeHuman_.crew_.GetName());
				temp.AddElement(temp3);
			}
			textAry_ = new string[temp.Size()];
			for (int i = 0; i < textAry_.Length; i++) {
				textAry_[i] = (string)temp.ElementAt(i);
			}
			apdat_.player_.worldPow_.Add(goodByeHuman_.crew_.GoodByePow());

			// The log call is wrapped so that any exception from it is discarded and cannot stop
			// the departure.
			try {
				Assets.MonkeyScript.MonkeyGameLog.SendGameSHILIData("InitGoodBye()", goodByeHuman_.crew_.GoodByePow(), apdat_.player_.worldPow_.Get());
			}
			catch (System.Exception) {
			}

			SetEvent(3);
		}

		/// <summary>
		/// Step 0 types out text_ one character every two frames. For a 10-character title it moves
		/// on when frame_/2 exceeds 13, which is at frame 28. Step 1 reveals the current page over
		/// 17 frames, and after that the confirm input turns the page.
		/// </summary>
		private bool ProGoodBye()
		{
			formMan_.DrawAllForms();
			if (processStep_ == 0) {
				frame_++;
				if (StringEx.Length(text_) - 1 + 4 < frame_ / 2) {
					frame_ = 0;
					processStep_ = 1;
				}
			} else if (processStep_ == 1) {
				frame_++;
				if (17 <= frame_) {
					if (canvas_.CheckKeyPulse(Def.KY_ACTION)
					    || apdat_.IsPushSoftLabel(3)) {
						page_++;
						// If another page exists, frame_ is reset so the page reveal in
						// DrawGoodBye plays again for it.
						if (Lib.CheckLength(textAry_, page_)) {
							frame_ = 0;
						} else {
							// The human is removed before the log call, so the crew count sent
							// reflects the removal. AutoSave then stores the ship without this
							// member.
							apdat_.humans_[0].RemoveElement(goodByeHuman_);
							apdat_.eventList_[TYPE_NET_BATTLE_GET_CREW]
								.ExeEvent();
							
							// A missing crew or character is logged with id 0 instead of
							// dereferencing null.
							int crewId = goodByeHuman_.crew_ != null ? goodByeHuman_.crew_.modelID_ : 0;
							int jobID = goodByeHuman_.GetCharacter() == null ? 0
								: goodByeHuman_.GetCharacter().jobID_;
							Assets.MonkeyScript.MonkeyGameLog.SendPlayerCharacterData(jobID, crewId, Assets.MonkeyScript.MonkeyGameLog.CharacterDoType.del, Assets.MonkeyScript.MonkeyGameLog.CharacterGetType.menu, "ProGoodBye", apdat_.humans_[0].Size(),apdat_.GetHumanSizeByZhiye(jobID));
							
							main.AppData.GetInstance().AutoSave();
							return Pop();
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// During step 0 only the first frame_/2 characters of text_ are shown. The x position is
		/// computed from the full text_ width, so the line stays in place as it grows.
		/// </summary>
		private void DrawGoodBye(Graphics g)
		{
			surface.GameView.AddTouch(4);
			Lib.SetCenterOrigin(g);
			apdat_.DrawSubBox(g, 13, 39, 213, 26);
			string text = text_;
			if (processStep_ == 0 && frame_ / 2 < StringEx.Length(text)) {
				text = StringEx.SubstringJ(text, 0, frame_ / 2);
			}
			g.SetColor(255, 255, 255);
			g.DrawString(text,
			             (120 - g.GetFont(null).StringWidth(text_) / 2), 46.0F);
			resEvent_.DrawSeb(g, 0.0F, 82.0F, 0);
			apdat_.resWindow_.DrawSeb(g, 120.0F, 148.0F, 52);
			// The body animation loops by taking loopCounter_ modulo the frame count of body
			// sprite 62.
			goodByeHuman_.crew_.Draw(g, 121, 145, 0, 62, loopCounter_
			                         % apdat_.resBody_.seb[62].GetMaxFrame());
			Balloon.DrawFukidashi(g, 34, 119, 122);
			apdat_.DrawSubBox(g, 13, 168, 213, 66);
			if (1 <= processStep_) {
				// The clip height grows with frame_ toward 17, the same count ProGoodBye waits for
				// before accepting input, so the page is fully shown when it can be turned.
				g.SetClip(13.0F, 168.0F, 213.0F, 66 * Lib
				          .GetRatio(frame_, 17L) / 100);
				TextLayout.Draw(g, textAry_[page_], 13.0F, 168.0F, 213.0F,
				                66.0F, Graphics.GetColorOfRGB(
				                	255, 255, 255), 4, 34);
				apdat_.resCom_.DrawSeb(g, 215.0F, 225.0F, 36);
				g.ClearClip();
			}
		}

		/// <summary>
		/// Same setup as CreateSetSkill except for mode_ 1, which makes the screen read-only. An
		/// index outside v falls back to page 0.
		/// </summary>
		public static SubForm CreateLookSkill(Vector v, int index)
		{
			SubForm sf = new SubForm(62);
			sf.ary1_ = v;
			sf.page_ = index;
			if (!Lib.CheckLength(v, index)) {
				sf.page_ = 0;
			}
			sf.mode_ = 1;
			return sf;
		}

		/// <summary>
		/// mode_ 0 enables editing. ary1_ holds the Human entries that can be browsed with left and
		/// right.
		/// </summary>
		public static SubForm CreateSetSkill(Vector v, int index)
		{
			SubForm sf = new SubForm(62);
			sf.ary1_ = v;
			sf.page_ = index;
			if (!Lib.CheckLength(v, index)) {
				sf.page_ = 0;
			}
			sf.mode_ = 0;
			return sf;
		}

		private void InitSetSkill()
		{
			apdat_.eventList_[159].ExeEvent();
		}

		/// <summary>
		/// Step 0 browses characters and their slotted skills. Step 1 is a list of learned skills
		/// that replaces the focused slot. The same equipment check runs before removing a skill
		/// and before replacing one.
		/// </summary>
		private bool ProSetSkill()
		{
			if (processStep_ == 0) {
				SetSoftLabel(15, 3);
				int temp = page_;
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT)) {
					// Adding Size() before the modulo keeps the index non-negative. With 3
					// entries, left from page 0 gives (0 - 1 + 3) % 3 = 2. A page change resets
					// focus_ because the new character may have fewer rows.
					page_ = (page_ - 1 + ary1_.Size()) % ary1_.Size();
				}
				if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)) {
					page_ = (page_ + 1 + ary1_.Size()) % ary1_.Size();
				}
				if (temp != page_) {
					focus_ = 0;
				}
				
				Crew c = ((Human)ary1_.ElementAt(page_)).crew_;
				if (c is Character) {
					Character chara = (Character)c;
					// In edit mode an extra row for adding a skill exists when a slot is empty.
					// With 2 skills and a free slot, MAX is 3 and focus_ 2 is the add row.
					int MAX = chara.skill_.Size();
					if (mode_ == 0) {
						MAX += (0 < chara.GetSkillEmptySlot()) ? 1 : 0;
					}
					if (0 < MAX) {
						if (canvas_.CheckKeyRepeat(Def.KY_UP)) {
							focus_ = (focus_ - 1 + MAX) % MAX;
						}
						if (canvas_.CheckKeyRepeat(Def.KY_DOWN)) {
							focus_ = (focus_ + 1 + MAX) % MAX;
						}
					}
					if (mode_ == 0 && canvas_.CheckKeyPulse(Def.KY_ACTION)) {
						if (0 < chara.learnSkill_.Size()) {
							select_ = 0;
							// On an existing skill, the list opens on that skill's entry in
							// learnSkill_. On the add row, or if no entry matches, it opens on
							// entry 0. ScrollUpdate then brings select_ into the 7 visible rows.
							if (Lib.CheckLength(chara.skill_, focus_)) {
								int id = ((int[])chara.skill_.ElementAt(focus_))[0];
								for (int i = 0; i < chara.learnSkill_.Size(); i++) {
									int ld = ((int[])chara.learnSkill_
									          .ElementAt(i))[0];
									if (id == ld) {
										select_ = i;
										break;
									}
								}
							}
							ScrollUpdate(chara.learnSkill_.Size(), 7, select_);
							processStep_ = 1;
							return true;
						}
						else {
							apdat_.eventList_[TYPE_NET_BATTLE_ITEM_LIST]
								.ExeEvent();
							return true;
						}
					}
					if (mode_ == 0 && apdat_.IsPushSoftLabel(15)) {
						EquipData ed = chara.GetEquip(1);
						if (ed != null) {
							Skill bs = chara.GetBaseSkill();
							// Equipment slot 1 is handed back only if neither the base skill nor
							// any other slotted skill has type 28. The focused slot is skipped
							// because it is the one being removed.
							if (bs == null || bs.type_ != 28) {
								bool shieldCountUp = false;
								for (int i = 0; i < chara.skill_.Size(); i++) {
									if (i == focus_) {
										continue;
									}
									int skillId = ((int[])chara.skill_.ElementAt(i))[0];
									if (Lib
									    .CheckLength(
									    	apdat_.skillList_,
									    	skillId)) {
										if (apdat_.skillList_[skillId].type_ == 28) {
											shieldCountUp = true;
											break;
										}
									}
								}
								if (!shieldCountUp) {
									// If the item cannot be added back, a dialog is pushed and the
									// method returns before RemoveSkill, so the skill stays.
									if (!ed.AddCheck(1)) {
										return Push(MakeDialog(StringUtil.Replace(
										Language.TranslateText("<co=0,0,255><0></co>を外そうとしましたが<br><co=0,0,255><1></co>の所持上限を<br>超えてしまいます",
										                       true), Skill.GetEquipShieldName()
										                       + "\t" + ed.name_)));
									}
									Push(MakeDialog(StringUtil.Replace(
										Language.TranslateText("<co=0,0,255><0></co>が外れ<br><co=0,0,255><1></co>が外されました",
										                       true), Skill.GetEquipShieldName()
										                       + "\t" + ed.name_)));
									// The notice is pushed first, but the unequip and the removal
									// below still happen in this same frame.
									chara.Equip(1, null);
								}
							}
						}
						chara.RemoveSkill(focus_);
					}
				}
				// Soft label 3 closes the whole form only from step 0. In step 1 it only cancels
				// the list.
				if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else if (processStep_ == 1) {
				formMan_.DrawAllForms();
				SetSoftLabel(0, 3);
				
				Crew c = ((Human)ary1_.ElementAt(page_)).crew_;
				// The cast holds because step 1 is entered only from the Character branch, and
				// page_ cannot change while in step 1.
				Character chara = (Character)c;
				SlipScrollControl(chara.learnSkill_.Size(), 7, 18);
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					int id = ((int[])chara.learnSkill_.ElementAt(select_))[0];
					Skill s = apdat_.skillList_[id];
					// A result of 0 applies the change and returns to step 0. A result of 2 runs
					// an event and stays in the list, and DrawSetSkill shows the overflow label
					// for that case. Any other result does nothing.
					int ret = chara.CheckSkill(s, focus_);
					if (ret == 0) {
						EquipData ed = chara.GetEquip(1);
						if (ed != null) {
							bool shieldCountUp = false;
							Skill bs = chara.GetBaseSkill();
							if (bs == null || bs.type_ != 28) {
								for (int i = 0; i < chara.skill_.Size(); i++) {
									if (i == focus_) {
										continue;
									}
									int skillId = ((int[])chara.skill_
									               .ElementAt(i))[0];
									if (Lib
									    .CheckLength(
									    	apdat_.skillList_,
									    	skillId)) {
										if (apdat_.skillList_[skillId].type_ == 28) {
											shieldCountUp = true;
											break;
										}
									}
								}
								if (!shieldCountUp) {
									if (!ed.AddCheck(1)) {
										return Push(MakeDialog(StringUtil.Replace(
										Language.TranslateText("<co=0,0,255><0></co>を外そうとしましたが<br><co=0,0,255><1></co>の所持上限を<br>超えてしまいます",
										                       true), Skill.GetEquipShieldName()
										                       + "\t" + ed.name_)));
									}
									Push(MakeDialog( StringUtil.Replace(
										Language.TranslateText("<co=0,0,255><0></co>が外れ<br><co=0,0,255><1></co>が外されました",
										                       true), Skill.GetEquipShieldName()
										                       + "\t" + ed.name_)));
									chara.Equip(1, null);
								}
							}
						}
						chara.ChangeSkill(s, focus_);
						processStep_ = 0;
						return true;
					} else if (ret == 2) {
						apdat_.eventList_[109].ExeEvent();
						return true;
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					processStep_ = 0;
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the character header, the slotted skills and, in step 1, an overlay with a slot
		/// preview and a scrolling list of learned skills.
		/// </summary>
		private void DrawSetSkill(Graphics g)
		{
			bool active = processStep_ == 0;
			int listQ;
			if (mode_ == 0) {
				listQ = 181;
			} else {
				listQ = 181;
			}
			DrawWindow(g, 229, listQ, 0, WINDOW_OFFSET_Y, ((mode_ == 0) ? Language.TranslateText("スキルの設定", true) : Language.TranslateText("スキルを見る", true)), page_, ary1_.Size(), true, true, true);
			Crew c = ((Human)ary1_.ElementAt(page_)).crew_;
			g.SetColor(193, 226, 255);
			g.DrawRect(8.0F, 19.0F, 213.0F, 17.0F);
			g.SetColor(12, 78, 230);
			g.FillRect(9.0F, 20.0F, 212.0F, 16.0F);
			g.SetColor(255, 255, 255);
			// Outside Japanese the name is clipped to 74 pixels so a long name does not overlap
			// the star display. The clip is popped right after.
			if (!Jp()) {
				g.ClipRect(12.0F, 22.0F, 74.0F, 14.0F, true);
			}
			g.DrawString(LF("10,-1,+1"), c.GetName(), 13.0F, 22.0F);
			if (!Jp()) {
				g.PopClip();
			}
			c.DrawReaderStar(g, 88, 20);
			if (c is Character) {
				g.SetColor(255, 255, 255);
				if (Jp()) {
					g.DrawString(LT("習得:") + ((Character)c).learnSkill_.Size(), 176f, 22f);
				}
				else {
					g.DrawString(LF("10,,+1"), LT("習得:") + ((Character)c).learnSkill_.Size(), 218.0F,
					             22.0F, 4);
				}
			}
			g.SetColor(153, 177, 181);
			g.DrawRect(7.0F, 38.0F, 214.0F, 38.0F);
			g.SetColor(246, 247, 243);
			g.FillRect(8.0F, 39.0F, 213.0F, 37.0F);
			DrawCharBox(g, c.human_, 0, 7, 38, loopCounter_);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(Language.TranslateText("職業:", true) + c.GetJobName(), 54.0F, 44.0F);
			if (c is Character && ((Character)c).CheckLearnSKill()) {
				g.DrawString2(Language.TranslateText("<co=0,0,255>習得</co>:", true)
				              + c.GetBaseSkillName(), 54.0F, 60.0F);
			} else {
				g.DrawString(Language.TranslateText("固有:", true) + c.GetBaseSkillName(),
				             54.0F, 60.0F);
			}
			Skill s = c.GetBaseSkill();
			if (s != null && 0 < s.GetUseSP()) {
				s.DrawCost(g, 156, 58);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LF("10,,+1"), AppData.PARAM_LIST[1] + " " + s.GetUseSP(), 180.0F, 60.0F);
			}
			
			g.SetColor(191, 172, 147);
			g.DrawRect(7.0F, 79.0F, 214.0F, 96.0F);
			g.SetColor(219, 208, 196);
			g.DrawRect(8.0F, 80.0F, 212.0F, 94.0F);
			g.SetColor(246, 247, 243);
			g.FillRect(9.0F, 81.0F, 211.0F, 93.0F);
			if (c is Character) {
				Character chara = (Character)c;
				Vector skill = chara.skill_;
				// temp advances 18 pixels for each skill row, so the add row lands just below the
				// last skill at 85 + 18 × count.
				int temp = 85;
				for (int i = 0; i < skill.Size(); i++) {
					if (mode_ == 0 && processStep_ == 0) {
						if (active) {
							FillCommandArea(g, focus_ == i && processStep_ == 0, 16,
							                83 + i * 18, 196, 16, Slist(1441792 | i, 0));
							
						}
					}
					int sid = ((int[])skill.ElementAt(i))[0];
					Skill ss = apdat_.skillList_[sid];
					ss.DrawIcon(g, 20, 84 + i * 18);
					
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(ss.name_, 39.0F, 85 + i * 18);
					ss.DrawCost(g, 155, 83 + i * 18);
					if (0 < ss.GetUseSP()) {
						g.DrawString(LF("10,,+1"), AppData.PARAM_LIST[1] + " " + ss.GetUseSP(), 180.0F, 85 + i * 18);
					}
					temp += 18;
				}
				if (mode_ == 0 && 0 < chara.GetSkillEmptySlot()) {
					if (active) {
						FillCommandArea(g, focus_ == skill.Size() && processStep_ == 0, 16,
						                temp - 2, 196, 16, Slist(1441792 | skill.Size(), 0));
						
					}
					g.SetColor(0, 0, 255);
					g.DrawString(Language.TranslateText("スキルを追加する", true), 114.0F,
					             temp, 2);
				}
			} else {
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(Language.TranslateText("変更できません", true), 114.0F, 85.0F, 2);
			}

			if (mode_ == 0) {
				DrawMiniBox(g, 8, 177, 214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(Language.TranslateText("ﾀｯﾁでスキルを設定", true), 114.0F, 181.0F, 2);
			}

			if (processStep_ == 1) {
				// The origin is saved here and restored in each finally block, so the offsets of
				// one block do not carry into the next.
				int origX = g.GetOriginX();
				int origY = g.GetOriginY();
				Character chara = (Character)c;

				FillFullAlpha(g);
				try {
					g.SetOrigin(g.GetOriginX() + 9 - 13, g.GetOriginY() + 4
					            - TYPE_VISIT_CITY_EVENT);
					DrawMiniBox(g, 13, 44, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(Language.TranslateText("ｽｷﾙｽﾛｯﾄ", true), 59.0F, 47.0F);
					DrawSkillSlot(g, chara, 122, 46, focus_);
					Skill selected = apdat_.skillList_[((int[])chara.learnSkill_
					                             .ElementAt(select_))[0]];
					int ret = chara.CheckSkill(selected, focus_);
					// The preview of the chosen skill blinks, shown for 8 loops and hidden for 8.
					// It draws cost_ icons from the focused slot's position, one 18-pixel step
					// each.
					if ((loopCounter_ / 8) % 2 == 0) {
						if (ret == 0) {
							for (int i = 0; i < selected.cost_; i++) {
								selected.DrawIcon(g, 122 + chara.GetSkillSlot(focus_)
								           * 18 + i * 18, 46);
							}
						}
					}
					string str;
					if (ret == 2) {
						str = Language.TranslateText("ｽﾛｯﾄｵｰﾊﾞｰ", true);
					} else {
						str = "";
					}
					if (0 < StringEx.Length(str)) {
						int width, height, x, y;
						width = (g.GetFont(null).StringWidth(str) + 12);
						y = TYPE_MEDAL_SHOP;
						height = 17;
						x = 162 - width / 2;
						g.SetColor(254, 170, 97);
						g.DrawRect(x, y, width - 1, height - 1);
						g.SetColor(254, 249, 245);
						g.DrawRect(x + 1, y + 1, width - 2 - 1,
						           height - 2 - 1);
						g.SetColor(255, 220, 110);
						g.FillRect(x + 2, y + 2, width - 4,
						           height - 4);
						g.SetColor(255, 0, 0);
						g.DrawString(str, (x + 6), (y + 3));
					}
				} finally {
					g.SetOrigin(origX, origY);
				}
				Skill current = null;
				try {
					g.SetOrigin(g.GetOriginX() + 19, g.GetOriginY() + 27);
					
					g.SetColor(244, 236, 198);
					g.DrawRect(0.0F, 0.0F, 195.0F, 131.0F);
					g.SetColor(221, 201, 137);
					g.DrawRect(1.0F, 1.0F, 193.0F, 129.0F);
					g.SetColor(146, 115, 45);
					g.DrawRect(2.0F, 2.0F, 191.0F, 127.0F);
					Lib.FillGradationRectU(g, 3, 3, 117, 126,
					                       Lib.GetColorOfRGB(180, 146, 50), Lib
						.GetColorOfRGB(162, 125, 14), 2);
					Lib.FillGradationRectU(g, 120, 3, 73, 126,
					                       Lib.GetColorOfRGB(192, 154, 12), Lib
						.GetColorOfRGB(189, 149, 0), 2);
					
					int yy = 0;

					AddTouchSlipScroll(g, -2, 4, 200, 126, 18, chara.learnSkill_.Size(), 8);
					DrawSlipScroll(g, 188, 4, 124, chara.learnSkill_.Size(),
					               8);
					g.SetClip(-2.0F, 4.0F, 200.0F, 126.0F);
					// Draws one row beyond the 7 visible, so a row partly scrolled into view is
					// still drawn. Row y is 18 × i minus camY_, and the clip hides anything
					// outside the list area.
					for (int i = scrollValue_; i < scrollValue_ + 7 + 1
					     && i < chara.learnSkill_.Size(); i++) {
						int l = ((int[])chara.learnSkill_.ElementAt(i))[0];
						
						yy = 18 * i - (int)camY_;
						FillCommandArea(g, i == select_, 4, 4 + yy, 183, 16, false, Camera(131072 | i, 0));
						
						// A green frame marks a learned skill already in a slot, and a blue frame
						// marks the base skill.
						for (int j = 0; j < chara.skill_.Size(); j++) {
							int sl = ((int[])chara.skill_.ElementAt(j))[0];
							if (sl == l) {
								g.SetColor(0, 255, 0);
								g.DrawRect(4.0F, 4 + yy, 182.0F, 15.0F);
								apdat_.resWindow_.DrawSeb(g, 4.0F,
								                          4 + yy, 83, 1);
							}
						}
						if (chara.GetBaseSkill() != null
						    && chara.GetBaseSkill().id_ == l) {
							g.SetColor(0, 0, 255);
							g.DrawRect(4.0F, 4 + yy, 182.0F, 15.0F);
							apdat_.resWindow_.DrawSeb(g, 0.0F, 5 + yy,
							                          90);
						}
						if (i == select_) {
							apdat_.resCom_
								.DrawSeb(g, 190.0F, 12 + yy, 3);
						}
						int ax = 13;
						Skill learned = apdat_.skillList_[l];
						if (i == select_) {
							// current records the selected skill, whose explain_ text is drawn in
							// the box at the bottom.
							current = learned;
						}
						learned.DrawIcon(g, 14 + ax, 5 + yy);
						
						g
							.SetColor((select_ != i) ? Graphics.GetColorOfRGB(
							                                                 255, 255, 255) : AppData.COLOR_FONT_BLACK);
						g.DrawString(LF("10,,+1"), learned.name_, ax + 35, 7
						             + yy);
						learned.DrawCost(g, 132, 7 + yy - 3);
						if (0 < learned.GetUseSP()) {
							g.DrawString(LF("10,-2,+1"), AppData.PARAM_LIST[1] + " " + learned.GetUseSP(), 120 + 36, 7 + yy);
						}
					}
					g.ClearClip();
				} finally {
					g.SetOrigin(origX, origY);
				}
				g.SetOrigin(g.GetOriginX() + 7 - 12 + 1, g.GetOriginY()
				            + 167 - 208);
				DrawMiniBox(g, 12, 167 + 41, 214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				if (current != null) {
					g.DrawString(current.explain_, (120), 41 + 170, 2);
				}
			}
		}

		/// <summary>
		/// Stores the character. InitJobChange builds the list from it.
		/// </summary>
		public static SubForm CreateJobChange(Character charcter)
		{
			SubForm sf = new SubForm(63);
			sf.jobChangeChar_ = charcter;
			return sf;
		}

		/// <summary>
		/// Fills ary1_ from the shared jobList_. The find_ flags it sets stay on those job objects
		/// after this form closes. The list shows 10 rows, and page_ starts on the character's
		/// current job.
		/// </summary>
		private void InitJobChange()
		{
			ary1_ = new Vector();
			for (int i = 0; i < apdat_.jobList_.Length; i++) {
				// Jobs the character can take (CheckJobChange -1) become found (find_ 0). Jobs
				// still unknown (find_ 1) are left out of the list.
				if (jobChangeChar_.CheckJobChange(apdat_.jobList_[i]) == -1) {
					apdat_.jobList_[i].find_ = 0;
				}
				if (apdat_.jobList_[i].find_ == 1) {
					continue;
				}
				
				if (jobChangeChar_.GetJob().id_ == apdat_.jobList_[i].id_) {
					// page_ is taken before the job is added, so it equals that job's index in
					// ary1_. If the current job is filtered out, page_ keeps its previous value.
					page_ = ary1_.Size();
				}
				ary1_.AddElement(apdat_.jobList_[i]);
			}
			ScrollUpdate(ary1_.Size(), 10, page_);
			apdat_.eventList_[157].ExeEvent();
			SetEvent(1);
		}
	}

}
