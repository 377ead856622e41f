/*
 * Runs one frame of a sub-form that shows a list of friends (`ary1_`) and lets the player change
 * equipment, use items on a friend, or pick actions from a menu. `mode_` chooses which of four
 * screens runs, and `processStep_` is the sub-state inside each screen. The steps share these
 * fields across frames: `value1_` (the selected friend), `value2_` (the equipment slot), `ary2_`
 * (the candidate or menu list), and the `value3_` to `value6_` counters. `Pop` and `Push` change
 * the form stack, and the method returns their result, or true or false, to end the frame.
 */
using System;
using bririlin.unity.util;
using game;
using ext.util;
using bririlin.common.cfg;
using bririlin.unity.secure;

namespace form {
	public partial class SubForm : MyFormBase , java.lang.JRunnable {
		
		/// <summary>
		/// Called once per frame. Branches that open or close a form return right away, so the rest
		/// of the frame's input handling is skipped.
		/// </summary>
		private bool ProFriendParamDetail() {
			// Every later branch indexes `ary1_` or takes a modulo by its size, so an empty or
			// null list closes the form first.
			if(ary1_ == null || ary1_.Size() <= 0) {
				return Pop();
			}
			
			// A positive `value6_` is an effect frame counter. It wraps at the effect's max frame
			// and then becomes -1 to mark it finished. Example: with a max of 10, 9 goes to 10 %
			// 10 = 0, which becomes -1.
			if(0 < (int)value6_) {
				value6_ = (int)value6_ + 1;
				value6_ %= (int)apdat_.GetEffectMaxFrame(effect.GHT_EFFECT_TYPE.UI_T_DAMEGE_IMG);
				if((int)value6_ == 0) value6_ = -1;
			}
			
			// Keeps `frame_` from overflowing: the value int.MaxValue - 1 wraps back to 0.
			frame_ = (frame_ + 1) % int.MaxValue;
			
			java.util.Vector friend = ary1_;
			
			formMan_.DrawAllForms();
			if(mode_ == 0) {
				if(humanCharaIndex_ == -1 && processStep_ == 0) {
					// With no human index set and step 0, left or right only toggles `selectX_`
					// between 0 and 1. Otherwise the same keys move through the friends.
					if(canvas_.CheckKeyRepeat(canvas_.KEY_LEFT) || canvas_.CheckKeyRepeat(canvas_.KEY_RIGHT)) {
						selectX_ = (selectX_ + 1) % 2;
					}
				} else {
					if(canvas_.CheckKeyRepeat(canvas_.KEY_LEFT)) {
						// Adding the size before the modulo keeps the index non-negative. Example:
						// with `value1_` at 0 and 3 friends, (0 - 1 + 3) % 3 = 2.
						value1_ = ((int)value1_- 1 + friend.Size()) % friend.Size();
					}
					if(canvas_.CheckKeyRepeat(canvas_.KEY_RIGHT)) {
						value1_ = ((int)value1_+ 1 + friend.Size()) % friend.Size();
					}
				}
				Crew c = ((Human)friend.ElementAt((int)value1_)).crew_;
				if(c.type_ == 0) {
					ScrollControl(2, 1);
				}
				// The soft label shown depends on `c.type_`, so the set of label presses that can
				// arrive here changes with the selected friend.
				SetSoftLabel((c.type_ == 0) ? 19/*登用所*/: 0/*装備変更*/, 3/*エリア*/);
				// The form is popped before form 17 is pushed, so the new form replaces this one
				// instead of stacking on top of it.
				if(humanCharaIndex_ == -1 && canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					Pop();
					if(selectX_ == 0) Push(new SubForm(17/*エリア.メッセージ履歴*/));
					return true;
				}
				// Label 19 flips `processStep_` between 0 and 1.
				if(apdat_.IsPushSoftLabel(19/*登用所*/)) {
					processStep_ = (processStep_ + 1) % 2;
				} else if(apdat_.IsPushSoftLabel(3/*エリア*/)) {
					return Pop();
				}
			} else if(mode_ == 1) {
				formMan_.DrawAllForms();
				
				Crew crew = ((Human)friend.ElementAt((int)value1_)).crew_;
				// A crew that is not a `Character` gets label 0.
				int selline = 0;
				if(crew is Character) {
					if(processStep_ == 0) {
						selline = TYPE_QUEST_CLEAR/*推奨装備*/;
					}
					if(processStep_ == 1) {
						selline = 15/*装備を外す*/;
					}
				}
				SetSoftLabel(selline, 3/*3:戻る*/);
				
				
				// Unequipping only applies to type 0 crews. If one more of the item cannot be
				// added back (`AddCheck(1)` is false), a dialog is shown and the item stays
				// equipped.
				if(crew.type_ == 0 && apdat_.IsPushSoftLabel(15/*装備を外す*/)) {
					data.EquipData equip = ((Character)crew).GetEquip((int)value2_);
					if(equip != null && !equip.AddCheck(1)) {
						return Push(MakeDialog(LT("<0>の最大数をこえ<br>外すことができません", equip.name_)));
					}
					((Character)crew).Equip((int)value2_, null);
					SetWeaponSituation();
					
				} else if(apdat_.IsPushSoftLabel(TYPE_QUEST_CLEAR/*推奨装備*/)) {
					RecommendedEquip(crew);
					return true;
				}
				
				if(processStep_ == 0) {
					if(canvas_.CheckKeyRepeat(canvas_.KEY_LEFT)) {
						value1_ = ((int)value1_- 1 + friend.Size()) % friend.Size();
					}
					if(canvas_.CheckKeyRepeat(canvas_.KEY_RIGHT)) {
						value1_ = ((int)value1_+ 1 + friend.Size()) % friend.Size();
					}
					// `value2_` cycles over the `classList.Length` slots. Example: with 5 classes,
					// pressing up from 0 gives 4.
					int MAX_TAB = data.EquipData.classList.Length;
					if(canvas_.CheckKeyRepeat(canvas_.KEY_UP)) {
						value2_ = ((int)value2_- 1 + MAX_TAB) % MAX_TAB;
					}
					if(canvas_.CheckKeyRepeat(canvas_.KEY_DOWN)) {
						value2_ = ((int)value2_+ 1 + MAX_TAB) % MAX_TAB;
					}
					// Confirming on a `Character` rebuilds `ary2_` with the items allowed in slot
					// `value2_`.
					if(canvas_.CheckKeyPulse(Def.KY_ACTION) && crew is Character) {
						// `step` marks how far the list building got, so the catch block can log
						// it before rethrowing.
						int step = 0;
						try {
							int classIndex = (int)value2_;
							// Slot 1 only opens when `GetSetSkill(28)` returns something.
							// Otherwise the press does nothing.
							if(classIndex == 1 && ((Character)crew).GetSetSkill(28) == null) {
								return true;
							}
							step = 1;
							ary2_ = new java.util.Vector();
							select_ = 0;
							tab_ = 0;
							// For slot 0, if a weapon is equipped, only items of its `type_` with
							// `class_` 0 or 1 and `find_` not 1 are listed. If none is equipped,
							// each `WEAPON_TYPE` is tried in order until one yields items.
							if(classIndex == 0) {
								step = 2;
								data.EquipData now = ((Character)crew).GetEquip(classIndex);
								int weaponType = -1;
								step = 3;
								if(now != null) {
									step = 4;
									weaponType = (int)now.type_;
									for(int i=0;i<apdat_.equipList_.Length;i++) {
										data.EquipData equip = apdat_.equipList_[i];
										step = 5;
										if(equip.find_ == 1) continue;
										if(equip.class_ != 0 && equip.class_ != 1) continue;
										if((int)equip.type_ != (int)now.type_) continue;
										step = 6;
										ary2_.AddElement(equip);
									}
								} else {
									step = 7;
									for(int w=0;w<data.EquipData.WEAPON_TYPE.Length;w++) {
										step = 8;
										weaponType = data.EquipData.WEAPON_TYPE[w];
										// The list is cleared for each weapon type tried, so it
										// only ever holds items of a single type.
										ary2_.RemoveAllElements();
										step = 9;
										for(int i=0;i<apdat_.equipList_.Length;i++) {
											step = 10;
											data.EquipData equip = apdat_.equipList_[i];
											if(equip.find_ == 1) continue;
											if(equip.class_ != 0 && equip.class_ != 1) continue;
											if((int)equip.type_ != weaponType) continue;
											step = 11;
											ary2_.AddElement(equip);
										}
										step = 12;
										if(0 < ary2_.Size()) break;
									}
								}
								step = 13;
								// `tab_` becomes the type that was listed. If `WEAPON_TYPE` is
								// empty, it stays -1.
								tab_ = weaponType;
							} else {
								// Every other slot lists items whose `class_` equals the slot
								// index and whose `find_` is not 1.
								step = 14;
								for(int i=0;i<apdat_.equipList_.Length;i++) {
									data.EquipData equip = apdat_.equipList_[i];
									if(equip.find_ == 1 || equip.class_ != classIndex) continue;
									ary2_.AddElement(equip);
								}
							}
							step = 15;
							// When something is equipped, the cursor moves to its entry and the
							// scroll is updated. The last match wins if an item appears more than
							// once. An empty list instead shows a dialog naming the slot's class.
							if(0 < ary2_.Size()) {
								step = 16;
								data.EquipData act = ((Character)crew).GetEquip(classIndex);
								if(act != null) {
									for(int i=0;i<ary2_.Size();i++) {
										if(ary2_.ElementAt(i) == act) select_ = i;
									}
									ScrollUpdate(ary2_.Size(), 7, select_);
								}
								SetWeaponSituation();
								processStep_ = 1;
								return false;
							}
							return Push(MakeDialog(LT("<0>に装備できる物が<br>ありません", data.EquipData.classList[(int)value2_])));
						} catch(Exception ex) {
							Lib.Log("----- err=" + step + " -----");
							throw ex;
						}
					}
					// Key pulse codes 1, 2, 4 and 8 open, in turn: the job-change item use, the
					// job change (or the wharf builder dialog), skill setting, and a detail form
					// for this single human.
					if(apdat_.IsPushSoftLabel(3/*エリア*/)) {
						return Pop();

					} else if(canvas_.CheckKeyPulse(1)) {
						return Push(CreateDirectUseJobChangeItem(crew.human_, 2));

					} else if(canvas_.CheckKeyPulse(2) && crew is Character) {
						if(crew.human_ != null && crew.human_.IsWharfBuilder()){
							return crew.human_.PushWharfBuilderDialog(this);
						}

						return Push(CreateJobChange((Character)crew));

					} else if(canvas_.CheckKeyPulse(4)) {
						java.util.Vector friendChara = new java.util.Vector();
						friendChara.Add(crew.human_);
						return Push(CreateSetSkill(friendChara, 0));

					} else if(canvas_.CheckKeyPulse(8)) {
						java.util.Vector friendChara = new java.util.Vector();
						friendChara.Add(crew.human_);
						return Push(CreateFriendParamDetail(0, friendChara, 0));
					}
					
				} else if(processStep_ == 1) {
					// In slot 0, left and right cycle `tab_` through 7 tabs.
					// `ChangeParamDetailEquipTab` is told whether the tab actually changed.
					if((int)value2_ == 0) {
						int befTab = tab_;
						if(canvas_.CheckKeyRepeat(canvas_.KEY_LEFT)) {
							tab_ = (tab_ - 1 + 7) % 7;
						}
						if(canvas_.CheckKeyRepeat(canvas_.KEY_RIGHT)) {
							tab_ = (tab_ + 1 + 7) % 7;
						}
						ChangeParamDetailEquipTab(befTab != tab_);
					}
					SlipScrollControl(ary2_.Size(), 7, 20/*スクロールバーあり文字位置*/);
					
					// The choice is ignored when the stock is 0 or less, or when it has the same
					// id as the equipped item. If the old item cannot be added back, a dialog is
					// shown instead of swapping.
					if(canvas_.CheckKeyPulse(Def.KY_ACTION) && Lib.CheckLength(ary2_, select_)) {
						data.EquipData equip = (data.EquipData)ary2_.ElementAt(select_);

						if(crew.type_ != 0) return true;

						data.EquipData act = ((Character)crew).GetEquip((int)value2_);
						if(equip.GetNum() <= 0 || (act != null && equip.id_ == act.id_)) {
							return true;
						}

						if(act != null && !act.AddCheck(1)) {
							return Push(MakeDialog(LT("<0>の最大数をこえ<br>外すことができません", act.name_)));
						}
						
						((Character)crew).Equip((int)value2_, equip);
						processStep_ = 0;
						
						// After equipping, a failed weight check runs the guidance event at
						// `TYPE_LOTTERY`.
						if(!((Character)crew).GetJob().CheckWeight(equip, crew)) {
							apdat_.eventList_[TYPE_LOTTERY/*装備変更で重さがかさむときのガイダンス*/].ExeEvent();
							return true;
						}
					} else if(apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
						processStep_ = 0;
					}
				}
			} else if(mode_ == 2) {
				// The action key is read once here, and every item-use step below reuses that
				// value.
				bool push = canvas_.CheckKeyPulse(Def.KY_ACTION);
				if(processStep_ == 0) {
					int step = 0;
					try {
						// Any exception in this step pops the form. The step number and exception
						// are logged only when `Config.DEBUG` is set.
						if(!Lib.CheckLength(friend, (int)value1_)) return Pop();
						ScrollControl(2, 1);
						int befValue1 = (int)value1_;
						if(canvas_.CheckKeyRepeat(canvas_.KEY_LEFT)) {
							value1_ = ((int)value1_- 1 + friend.Size()) % friend.Size();
						}
						if(canvas_.CheckKeyRepeat(canvas_.KEY_RIGHT)) {
							value1_ = ((int)value1_+ 1 + friend.Size()) % friend.Size();
						}
						step = 1;
						result_ = (int)value1_;
						// Forms are redrawn only when the selected friend changed this frame.
						if(befValue1 != (int)value1_) {
							formMan_.DrawAllForms();
						}
						Crew c = ((Human)friend.ElementAt((int)value1_)).crew_;
						if(c == null) return Pop();
						step = 2;
						itemUseHuman_ = (Human)friend.ElementAt((int)value1_);
						if(itemUseHuman_ == null) return Pop();
						step = 3;
						// `object_` holds the item being used. For a type 3 item on a `Character`,
						// a matching `birthJobID_` shows "no effect". Otherwise one item is
						// consumed, this form is popped if the stock runs out, and the
						// change-skill form is pushed.
						if(push) {
							data.ItemData itemData = (data.ItemData)object_;
							if(itemData == null) return Pop();
							if(itemData.type_ == 3 && c is Character) {
								if(((Character)c).birthJobID_ == itemData.birthJobID_) {
									return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("効果がありません", true)));
								}
								itemData.Add(-1);
								if(itemData.GetNum() <= 0) Pop();
								((Character)c).birthJobID_ = itemData.birthJobID_;
								return Push(CreateChangeSkill(c));
							} else if(itemData.type_ == 2 && (int)itemData.allType_ == 4) {
								step = 4;
								if(c.IsReaderLvMax()) {
									return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("これ以上増やせません", true)));
								}
								step = 5;
								c.AddReaderLv();
								itemData.Add(-1);
								if(itemData.GetNum() <= 0) Pop();
								return Push(CreateStarUp(c));
							} else if(itemData.IsKnowUp()) {
								step = 6;
								if(c.IsKnowLvMax(itemData.GetKnowUpType())) {
									return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("これ以上増やせません", true)));
								}
								value6_ = 1;
								select_ = 1;
								scrollValue_ = 1;
								apdat_.PlaySe(24);
								processStep_ = TYPE_MEDAL_HISTORY;
							} else {
								select_ = 0;
								scrollValue_ = 0;
								processStep_ = -1;
								selectX_ = 1;
								selectY_ = 0;
							}
						} else if(apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
							return Pop();
						}
					} catch(Exception ex) {
						if(Config.DEBUG) {
							Lib.Log("----- err=" + step + " ------");
							bririlin.unity.util.Log.Info(ex);
						}
						return Pop();
					}
				} else if(processStep_ == -1) {
					formMan_.DrawAllForms();
					data.ItemData itemData = (data.ItemData)object_;
					// Up or down toggles between the count row (0) and the confirm row (1). On the
					// count row, `selectX_` wraps within 1 to `GetNum()`. Example: with 3 in
					// stock, pressing left from 1 gives 3.
					if(canvas_.CheckKeyRepeat(canvas_.KEY_UP) || canvas_.CheckKeyRepeat(canvas_.KEY_DOWN)) {
						selectY_ = (selectY_ + 1) % 2;
					}
					if(selectY_ == 0) {
						if(canvas_.CheckKeyRepeat(canvas_.KEY_LEFT)) {
							selectX_--;
							if(selectX_ < 1) selectX_ = itemData.GetNum();
						} else if(canvas_.CheckKeyRepeat(canvas_.KEY_RIGHT)) {
							selectX_++;
							if(itemData.GetNum() < selectX_) selectX_ = 1;
						}
					}
					if(push) {
						processStep_ = -2;
					} else if(apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
						processStep_ = 0;
						return true;
					}
				} else if(processStep_ == -2) {
					// Confirming on the count row only moves the cursor to the confirm row, so
					// using items takes two confirms.
					if(selectY_ == 0) {
						selectY_ = 1;
						processStep_ = -1;
						return false;
					} else if(selectY_ == 1) {
						processStep_ = 1;
						value3_ = 0;
						data.ItemData itemData = (data.ItemData)object_;
						Crew c = ((Human)friend.ElementAt((int)value1_)).crew_;
						list1_ = new int[6/*パラメータの数だけ*/];
						int addExp = 0;
						// Each of the `selectX_` items adds a random value between
						// `addParam_[i][0]` and `addParam_[i][1]` to each parameter, and adds
						// `GetAddExp()` to the total exp.
						for(int l=0;l<selectX_;l++) {
							for(int i=0;i<itemData.addParam_.Length;i++) {
								list1_[i] += Lib.GetRand(itemData.addParam_[i][0], itemData.addParam_[i][1]);
							}
							addExp += itemData.GetAddExp();
						}
						
						
						// Gains are clamped so no parameter passes the limit. Example: with a
						// limit of 100, a current value of 95 and a roll of 8, the balance is -3,
						// so the gain becomes 5. A parameter already at the limit gains 0.
						for(int i=0;i<itemData.addParam_.Length;i++) {
							if(itemData.GetEffectLimitParam() <= c.GetAddParam(i)) {
								list1_[i] = 0;
							} else {
								int balance = itemData.GetEffectLimitParam() - (c.GetAddParam(i) + list1_[i]);
								if(0 < balance) continue;
								list1_[i] = itemData.GetEffectLimitParam() - c.GetAddParam(i);
							}
						}
						
						// `value5_` keeps the total exp for the easing curve, and `value4_` counts
						// down as exp is paid out.
						value5_ = value4_ = addExp;
						bool exists = false;
						for(int i=0;i<list1_.Length;i++) {
							if(0 < list1_[i]) exists = true;
						}
						// With no parameter gain, the flow jumps straight to the exp step, since
						// `value3_` is already 0.
						if(!exists) {
							processStep_ = 3;
						}
						select2_ = ((Human)friend.ElementAt((int)value1_)).crew_.GetLv();
					}
				} else if(processStep_ == 1) {
					// Waits until `value3_` passes `TYPE_MEDAL_SHOP`, or the action key is
					// pressed, before animating the parameters.
					value3_++;
					if(TYPE_MEDAL_SHOP < (int)value3_ || push) {
						value3_ = 0;
						processStep_ = 2;
					}
				} else if(processStep_ == 2) {
					// Over 20 ticks, each parameter gets the difference between the eased values
					// at this tick and the previous one. Pressing the action key runs all the
					// remaining ticks in a single frame.
					if((int)value3_ <= 20) {
						int count = 1;
						if(push) count = 20 - (int)value3_;
						Crew c = ((Human)friend.ElementAt((int)value1_)).crew_;
						for(int loop=0;loop<count;loop++) {
							for(int i=0;i<list1_.Length;i++) {
								// Tick 0 adds nothing; it only advances the counter.
								if((int)value3_ <= 0) continue;
								if(i < list1_.Length) {
									int bef = bririlin.unity.graph.Graph.Easing(0, list1_[i], 20, (int)value3_ - 1, 0);
									int nex = bririlin.unity.graph.Graph.Easing(0, list1_[i], 20, (int)value3_, 0);
									int aft = nex - bef;
									if(aft < 0) continue;
									c.AddParam(i, aft);
								}
							}
							value3_++;
						}
					} else {
						select2_ = ((Human)friend.ElementAt((int)value1_)).crew_.GetLv();
						value3_ = 0;
						processStep_ = 3;
					}
				} else if(processStep_ == 3) {
					// Exp is paid out the same way over 30 ticks. When `AddExp` returns a positive
					// value, a sound plays and the effect counter restarts. A `Monster` that
					// reaches its evolution level, and whose `GetEvolutionID()` is a valid index
					// into `enemyModelList_`, gets the evolution form pushed.
					if((int)value3_ <= 30) {
						int count = 1;
						if(push) count = 30 - (int)value3_;
						Crew c = ((Human)friend.ElementAt((int)value1_)).crew_;
						for(int loop=0;loop<count;loop++) {
							if((int)value3_ <= 0) {
								value3_++;
							} else {
								int bef = bririlin.unity.graph.Graph.Easing(0, value5_, 30, (int)value3_ - 1, 0);
								int nex = bririlin.unity.graph.Graph.Easing(0, value5_, 30, (int)value3_, 0);
								int aft = nex - bef;
								if(aft < 0) continue;
								value4_ = (int)value4_ - aft;
								if(0 < c.AddExp(aft)) {
									apdat_.PlaySe(24);
									value6_ = 1;
									if(c is Monster && ((Monster)c).CheckEvolutionLv()) {
										int nextID = ((Monster)c).GetEvolutionID();
										if(ext.util.Lib.CheckLength(apdat_.enemyModelList_, nextID)) {
											return Push(CreateEvolution((Monster)c));
										}
									}
								}
								value3_++;
							}
						}
					} else if(push || apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
						if(object_ != null) {
							data.ItemData itemData = (data.ItemData)object_;
							itemData.Add(-selectX_);
						}
						value3_ = 0;
						processStep_ = 0;
						Human human = ((Human)friend.ElementAt((int)value1_));
						if(human.crew_ is Character) {
							Character c = (Character)human.crew_;
							if(c.IsJobLvMax() && !c.IsMastedJob()) {
								Push(CreateJobMaster(c));
							} else if(c.IsJobLvMax() && apdat_.jobList_.Length <= c.masterJob_.Size()) {
								Push(CreateAllJobMaster(c));
							}
						}
						// The form closes when there is no item, the stock is used up, or
						// `value7_` is 1.
						if(object_ == null || ((data.ItemData)object_).GetNum() <= 0 || value7_ == 1) {
							return Pop();
						}
					}
				} else if(processStep_ == TYPE_MEDAL_HISTORY && (int)value6_ == -1) {
					data.ItemData itemData = (data.ItemData)object_;
					itemData.Add(-1);
					Crew c = ((Human)friend.ElementAt((int)value1_)).crew_;
					if(itemData.IsAllKnowUp()) {
						for(int i = 0; i < c.knowLv_.Length; i++) {
							c.knowLv_[i]++;
							if(20 <= c.knowLv_[i]) c.knowLv_[i] = 20;
							c.knowExp_[i] = 0;
						}
					}
					else {
						c.knowLv_[itemData.GetKnowUpType()]++;
						c.knowExp_[itemData.GetKnowUpType()] = 0;
					}
					if(itemData.GetNum() <= 0) return Pop();
					processStep_ = 0;
					return true;
				}
			} else if(mode_ == 3) {
				if(processStep_ == 0) {
					// The label depends only on whether the first friend is a `Character`. Label
					// 19 flips `page_` between 0 and 1.
					if(((Human)friend.ElementAt(0)).crew_ is Character) {
						SetSoftLabel(19/*登用所*/, 3/*3:戻る*/);
					} else {
						SetSoftLabel(0/*装備変更*/, 3/*3:戻る*/);
					}
					ScrollControl(2, 1);
					if(canvas_.CheckKeyPulse(Def.KY_ACTION)) {
						processStep_ = 1;
						return true;
					} else if(apdat_.IsPushSoftLabel(19/*登用所*/)) {
						page_ = (page_ + 1) % 2;
					} else if(apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
						return Pop();
					}
				} else if(processStep_ == 1) {
					SetSoftLabel(0/*装備変更*/, 3/*3:戻る*/);
					formMan_.DrawAllForms();
					// `focus_` wraps through the menu entries in `ary2_`. Each entry is an
					// `object[]` holding a key string and an `int[]` whose first element is the
					// action mode.
					if(canvas_.CheckKeyRepeat(canvas_.KEY_UP)) {
						focus_ = (focus_ - 1 + ary2_.Size()) % ary2_.Size();
					}
					if(canvas_.CheckKeyRepeat(canvas_.KEY_DOWN)) {
						focus_ = (focus_ + 1 + ary2_.Size()) % ary2_.Size();
					}
					if(canvas_.CheckKeyPulse(Def.KY_ACTION)) {
						object[] objAry = (object[])ary2_.ElementAt(focus_);
						string key = (string)objAry[0];
						int  mode = ((int[])objAry[1])[0];
						SubForm form = null;
						// `index` is always 0, so every menu action targets the first friend.
						int index = 0;
						if(mode == 0) {
							form = CreateFriendParamDetail(1, friend, index);
						} else if(mode == 1) {
							form = CreateSetSkill(friend, index);
						} else if(mode == 2) {
							Human human = ((Human)friend.ElementAt(index));
							if(human.crew_ is Character){

								if(human.IsWharfBuilder()){
									return human.PushWharfBuilderDialog(this);
								}

								form = CreateJobChange((Character)((Human)friend.ElementAt(index)).crew_);
							}
							else {
								return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("モンスターは\nｼﾞｮﾌﾞﾁｪﾝｼﾞできません", true)));
							}
						} else if(mode == 3) {
							form = CreateFriendParamDetail(0, friend, index);
						} else if(mode == 5) {
							java.util.Vector friendChara = new java.util.Vector();
							friendChara.AddElement(friend.ElementAt(index));
							form = CreateLookSkill(friendChara, 0);
						} else if(mode == 8) {
							form = CreateDirectUseItem((Human)friend.ElementAt(index));
						} else if(mode == 11) {
							// Mode 11 opens the work list at its first entry.
							value8_ = 0;
							processStep_ = 2;
							return true;
						} else if(mode == 10) {
							// Mode 10 toggles `isExtForce_`: 1 means the friend is left out of
							// battle, and 0 means it is included. A `Monster` that cannot sortie
							// is forced to 1. Switching a monster on is refused when
							// `CheckBattleMonsterAdd(1)` fails.
							String stateStr = apdat_.player_.GetMonsterStateStr();
							if(stateStr != null) {
								return Push(MakeDialog(stateStr));
							}
							Human human = ((Human)friend.ElementAt(index));
							if(human.crew_ is Monster) {
								if(!((Monster)human.crew_).CheckSortie()) {
									human.isExtForce_ = 1;
									return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("船団ランクがたりないため<br>戦闘に参加できません", true)));
								}
								if(!apdat_.player_.CheckBattleMonsterAdd(1) && human.isExtForce_ == 1) {
									return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("戦闘参加が最大です<br>他のﾓﾝｽﾀｰの設定を<br>OFFにしてください", true)));
								}
							}
							// Before switching a friend out, the first group in `battleGroup_[0]`
							// with `playerForceID_` -99 that holds this human is removed, and both
							// sides' target links are cleared first.
							if(human.isExtForce_ == 0) {
								BattleGroup delGroup = null;
								for(int i = 0; i < apdat_.player_.battleGroup_[0].Size(); i++) {
									BattleGroup group = (BattleGroup)apdat_.player_.battleGroup_[0].ElementAt(i);
									if(group.playerForceID_ != -99) continue;
									if(group.GetDeckFighter(human) != null || group.IsInDeadFighter(human)) {
										delGroup = group;
										break;
									}
								}
								if(delGroup != null) {
									apdat_.player_.RemoveBattleGroupProcess(delGroup, human);
									if(delGroup.targetGroup_ != null) {
										delGroup.targetGroup_.targetGroup_ = null;
									}
									delGroup.targetGroup_ = null;
									apdat_.player_.battleGroup_[0].RemoveElement(delGroup);
								}
							}
							human.isExtForce_ = (human.isExtForce_ == 0) ? (sbyte)1: (sbyte)0;
							return true;
						}
						// Opening a sub-form resets the menu to step 0, so the player returns to
						// the summary screen afterwards.
						if(form != null) {
							processStep_ = 0;
							return Push(form);
						}
					} else if(apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
						processStep_ = 0;
						return true;
					}
				} else if(processStep_ == 2) {
					SetSoftLabel(0/*決定*/, 3/*3:戻る*/);
					Human h = ((Human)friend.ElementAt(0));
					// `value8_` cycles through `CREW_WORK_LIST`. Confirming passes the entry's
					// second element, as an int, to the first friend's `ChangeWorkFlag`.
					if(canvas_.CheckKeyRepeat(canvas_.KEY_UP)) {
						value8_ = ((int)value8_ - 1 + game.Human.CREW_WORK_LIST.Length) % game.Human.CREW_WORK_LIST.Length;
					}
					if(canvas_.CheckKeyRepeat(canvas_.KEY_DOWN)) {
						value8_ = ((int)value8_ + 1 + game.Human.CREW_WORK_LIST.Length) % game.Human.CREW_WORK_LIST.Length;
					}
					if(canvas_.CheckKeyPulse(Def.KY_ACTION) && Lib.CheckLength(game.Human.CREW_WORK_LIST, (int)value8_)) {
						int work = ((java.lang.JInteger)game.Human.CREW_WORK_LIST[value8_][1]).IntValue();
						h.ChangeWorkFlag(work);
					}
					if(apdat_.IsPushSoftLabel(3/*3:戻る*/)) {
						processStep_ = 0;
						return true;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Only `Character` crews are changed. `ChoiceGoodEquip` is called once for each slot index
		/// of `equip_`.
		/// </summary>
		void RecommendedEquip(Crew crew) {
			if(!(crew is Character)) return;
			Character c = (Character)crew;
			for(int t=0;t<c.equip_.Length;t++) {
				c.ChoiceGoodEquip(t);
			}
		}
	}
}
