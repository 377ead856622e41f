/*
 * Per-call input handler for GameForm that acts on the key pulses, key repeats and soft labels
 * seen this frame, branching on state_. State 0 moves the cursor and selects or follows humans.
 * The other states handle placing, moving and tearing down ship chips, drawing roads, map
 * selection and a log view. Fields such as focus_, cameraMode_, buildRoadStartX_/Y_, buildEffect*
 * and replace* carry a multi-press action across calls. The method returns true to stay in this
 * form, or the result of Push when it opens a SubForm.
 */
using game;
using java.lang;
using java.util;
using bririlin;
using main;
using surface;
using System;

using ext.util;

using data;
using game.map;
using form;
using bririlin.unity.util;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		public override bool Key()
		{
            long time = JSystem.CurrentTimeMillis();
            // Runs before any state check, so every call updates the timing. Example: last key at
            // 1000 ms and now 1016 gives 16; a 5 s gap is capped at 1000, and a clock that went
            // backwards gives 0.
            this.diffKeyTime_ = AppData.Clamp(time - lastKeyTime_, 0L, 1000L);
            this.lastKeyTime_ = time;

			if (this.state_ == 0)
			{
				// The cursor position taken here is used later as the point for the human hit
				// test.
				int[] array = GetDrugPos();
				int num = array[0];
				int num2 = array[1];
				if (0 < MyFormBase.apdat_.player_.highSpeedTime_.Get() && this.canvas_.CheckKeyPulse(1 << 10))
				{
					// Flips highSpeedEnable_ between 0 and 1, but only while highSpeedTime_ is
					// positive.
					MyFormBase.apdat_.player_.highSpeedEnable_.Set(MyFormBase.apdat_.player_.highSpeedEnable_.Get() != 0 ? (sbyte)0 : (sbyte)1);
				}
		
				MapChangeShortcut();
				bool flag = MoveCursor();
				game.map.MapBase currentMap = MyFormBase.apdat_.player_.GetCurrentMap();
				// On a base type 2 map (cast to LandMap below) focus and camera follow are
				// cleared. This branch always returns, so none of the ship-side logic that follows
				// runs.
				if (currentMap.baseType_ == 2)
				{
					this.focus_ = null;
					this.cameraMode_ = 0;
					LandChip landChip = (LandChip)GetCursorChip();
					if (this.canvas_.CheckKeyPulse(1 << 20) && landChip != null)
					{
						LandMap landMap = (LandMap)currentMap;
						// Checks run in priority order: within one chip of basePos_ on both axes,
						// then an area to search, then a city, then a pirate, then the net battle
						// point; the first match opens its form.
						if (JMath.Abs(landMap.basePos_[0] - landChip.GetAX()) <= 1 && JMath.Abs(landMap.basePos_[1] - landChip.GetAY()) <= 1)
						{
							return Push(SubForm.CreateCityInfo(null));
						}
						data.LandArea area = landChip.GetArea();
						game.map.LandChip searchParent;
						// A cleared area that is not yet shown opens the search form for its
						// parent chip.
						if (area != null && area.clear_ == 1 && area.show_ == 0)
						{
							searchParent = landMap.GetSearchParent(area);
							return Push(SubForm.CreateLandSearchArea(searchParent));
						}
						// A city opens only when the chip has no area, or the area is neither
						// cleared nor shown.
						if (area == null || (area.clear_ == 0 && area.show_ == 0))
						{
							data.City city = landChip.GetCity();
							if (city != null)
							{
								return Push(SubForm.CreateCityInfo(city));
							}
						}
						for (int i = 0; i < landMap.piratePos_.Length; i++)
						{
							// piratePos_ entries are [x, y], while mapchips_ is indexed [y][x].
							int num3 = landMap.piratePos_[i][0];
							int num4 = landMap.piratePos_[i][1];

							LandChip chip = landMap.mapchips_[num4][num3];
							if (chip.GetEnemyPirate() == null)
							{
								continue;
							}

							// The first pirate within one chip of the cursor in both axes wins;
							// positions with no enemy pirate were skipped above.
							if (JMath.Abs(num3 - landChip.GetAX()) <= 1 && JMath.Abs(num4 - landChip.GetAY()) <= 1)
							{
								return Push(SubForm.CreatePirateShip(chip));
							}
						}
						int[] netBattlePos = MyFormBase.apdat_.player_.netManager_.GetNetBattlePos();
						// The net battle position is only read from mapchips_ ([y][x]) when
						// Lib.CheckLength accepts it and ISForShenHe is false.
						if (!GameDefines.ISForShenHe && Lib.CheckLength(landMap.mapchips_, netBattlePos[0], netBattlePos[1]))
						{
							LandChip netBattleChip = landMap.mapchips_[netBattlePos[1]][netBattlePos[0]];
							if (JMath.Abs(netBattleChip.GetAX() - landChip.GetAX()) <= 1 && JMath.Abs(netBattleChip.GetAY() - landChip.GetAY()) <= 1)
							{
                                // Event 181 runs before the form opens, and the entrance form is
                                // handed to CreateCheckVersion rather than pushed directly.
                                MyFormBase.apdat_.eventList_[181].ExeEvent();

								SubForm sub = SubForm.CreateNetBattleEntrance(netBattleChip);
								return Push(SubForm.CreateCheckVersion(sub));
							}
						}
					}
					return true;
				}

				// A focused human that is no longer visible is dropped. One on another map is
				// either followed by switching storey (camera mode 1) or dropped.
				if (focus_ != null)
				{
					if (!focus_.Visible())
					{
						focus_ = null;
					}
					else if (focus_.map_ != currentMap)
					{
						if (cameraMode_ == 1)
						{
							int num6 = -1;
							if ((object)focus_.map_ is game.map.ShipInMap) 
							{
								// ShipInMap level 0 maps to storey 2 and any other level to 3;
								// DeckMap maps to 1; any other map leaves num6 at -1 and nothing
								// changes.
								num6 = ((game.map.ShipInMap)focus_.map_).level_ != 0 ? 3 : 2;
							}
							else if ((object)focus_.map_ is game.map.DeckMap)
							{
								num6 = 1;
							}
							if (num6 != -1)
							{
								MyFormBase.apdat_.player_.SetShipStorey(num6);
								int[] drawPos = focus_.GetDrawPos();
								// Centres the player cursor on the human's head (draw y minus
								// height), then copies it into the form cursor.
								MyFormBase.apdat_.player_.SetCursor(drawPos[0], drawPos[1] - focus_.GetHeight()[0]);
								int[] cursor = MyFormBase.apdat_.player_.GetCursor();
								SetCursor(cursor[0], cursor[1]);
								ResetOffscreen();
								// Re-read because SetShipStorey changed the current map, and the
								// later checks compare against it.
								currentMap = MyFormBase.apdat_.player_.GetCurrentMap();
							}
						}
						else
						{
							focus_ = null;
							cameraMode_ = 0;
						}
					}
				}
				// MoveCursor reported movement, so the cursor was moved by the player and focus
				// and follow mode end.
				if (flag)
				{
					focus_ = null;
					cameraMode_ = 0;
				}
				// Focus is only re-evaluated while no drag is in progress (both drag positions
				// null).
				if (drugPos_ == null && drugEndPos_ == null)
				{
					bool flag2 = false;
					if (focus_ != null)
					{
						if (focus_.Visible())
						{
							// Focus is kept only if it is still in one of the humans_ lists and
							// visible; otherwise it is cleared below.
							for (int i = 0; i < MyFormBase.apdat_.humans_.Length && !flag2; i++)
							{
								if (MyFormBase.apdat_.humans_[i].IndexOf(focus_) != -1)
								{
									flag2 = true;
								}
							}
						}
						else
						{
							focus_ = null;
							cameraMode_ = 0;
						}
					}
					if (!flag2)
					{
						this.focus_ = null;
					}
					if (this.focus_ == null)
					{
						for (int i = 0; i < MyFormBase.apdat_.humans_.Length && focus_ == null; i++)
						{
							for (int j = 0; j < MyFormBase.apdat_.humans_[i].Size() && focus_ == null; j++)
							{
								game.Human human = (game.Human)MyFormBase.apdat_.humans_[i].ElementAt(j);
								// Deck and wharf maps count as one area, so a human on either can
								// be picked from either; on any other map the human must be on the
								// current map.
								if (currentMap is DeckMap || currentMap is WharfMap)
								{
									if (!(human.map_ is game.map.DeckMap) && !(human.map_ is game.map.WharfMap))
									{
										continue;
									}
								}
								else if (human.map_ != currentMap)
								{
									continue;
								}
								int[] drawPos2 = human.GetDrawPos();
								int num7 = drawPos2[0] - 10;
								int num8 = drawPos2[1] - human.GetHeight()[0] - 30;
								// Hit box is 20 wide and 30 tall, ending at the top of the human.
								// Example: draw (100,200), height 12 gives x 90..110 and y
								// 158..188, so a cursor at (95,170) hits; the bounds themselves
								// miss.
								bool flag3 = num7 < num && num < num7 + 20 && num8 < num2 && num2 < num8 + 30;
								if (flag3 && human.Visible())
								{
									focus_ = human;
                                    // break only leaves the inner loop; the outer loop stops too
                                    // because its condition needs focus_ to be null.
                                    break;
								}
							}
						}
					}
					if (cameraMode_ == 1)
					{
						if (focus_ != null)
						{
							int[] drawPos3 = GetDrugPos();
							int[] drawPos4 = focus_.GetDrawPos();
							int num9 = drawPos4[0] - drawPos3[0];
							int num10 = drawPos4[1] - focus_.GetHeight()[0] - drawPos3[1];
							int num11 = num9 * num9 + num10 * num10;
							// Beyond 8 px (squared distance above 64) the cursor moves halfway per
							// call, otherwise it snaps. Example: dx 20, dy 0 gives 400, so it
							// moves 10; dx 6, dy 4 gives 52 and snaps.
							if (64 < num11)
							{
								MyFormBase.apdat_.player_.SetCursor(drawPos3[0] + num9 / 2, drawPos3[1] + num10 / 2);
							}
							else
							{
								MyFormBase.apdat_.player_.SetCursor(drawPos4[0], drawPos4[1] - focus_.GetHeight()[0]);
							}
							drawPos3 = GetDrugPos();
							// The player cursor was just set, so GetDrugPos returns the new point,
							// which is copied into the form cursor.
							SetCursor(drawPos3[0], drawPos3[1]);
						}
						else
						{
							cameraMode_ = 0;
						}
					}
				}
				if (this.canvas_.CheckKeyPulse(1 << 20))
				{
					// With a focus, the first 1<<20 pulse turns on follow mode and a second one
					// opens the pursuit form; with no focus the pulse acts on the chip under the
					// cursor.
					if (this.focus_ != null)
					{
						if (cameraMode_ == 0)
						{
                            this.cameraMode_ = 1;
						}
						else if (cameraMode_ == 1)
						{
							SubForm sub2 = SubForm.CreateFriendParamPursuit(this.focus_);
							return Push(sub2);
						}
					}
					else
					{
						ChipBase cursorChip = GetCursorChip();
						if (cursorChip == null)
						{
							return true;
						}
						if ((object)cursorChip is game.map.WharfChip)
						{
							// A wharf chip is only acted on when there is no current ship or its
							// state_ is 3, and only for an open area.
							if (MyFormBase.apdat_.player_.currentShip_ == null || MyFormBase.apdat_.player_.currentShip_.state_ == 3)
							{
								data.WharfArea area2 = ((game.map.WharfChip)cursorChip).GetArea();
                                if (area2 == null || !((game.map.WharfChip)cursorChip).IsOpenArea())
                                {
                                    return true;
                                }

								int type = area2.GetBlock().type_;
								// Sets the area's new_ to 1 before choosing a form by block type:
								// 3 opens form 31, 1 shop select, 0 block build, 2 quest.
								area2.new_ = 1;
								if (type == 3)
								{
									SubForm form5 = new SubForm(31);
									return Push(form5);
								}
								if (type == 1)
								{
									SubForm form2 = SubForm.CreateWharfShopSelect(area2);
									return Push(form2);
								}
							
								if (type == 0)
								{
									SubForm form3 = SubForm.CreateBuildWharfBlock(area2);
									return Push(form3);
								}
								if (type == 2)
								{
									// For type 2, a pending form from CheckChangeEventArea takes
									// precedence over the quest form.
									SubForm subForm = MyFormBase.apdat_.player_.CheckChangeEventArea();
									if (subForm != null)
									{
										return Push(subForm);
									}
									SubForm form4 = SubForm.CreateWharfQuest(area2);
									return Push(form4);
								}
							}
						}
						else
						{
							if ((object)cursorChip is game.map.ShipInChip)
							{
								game.map.ShipInChip shipInChip = (game.map.ShipInChip)cursorChip;
								// A chip that fails IsSelectOk swallows the press; prison
								// buildings open form 38 and others open build info.
								if (!shipInChip.IsSelectOk())
								{
									return true;
								}
								if (shipInChip.building_.GetModel().IsPrizon())
								{
									SubForm form7 = new SubForm(38);
									return Push(form7);
								}
								SubForm form6 = SubForm.CreateBuildInfo(shipInChip.building_);
								return Push(form6);
							}
							else if ((object)cursorChip is game.map.DeckChip)
							{
								game.map.DeckChip deckChip = (game.map.DeckChip)cursorChip;
								// Only the parent chip of a building yields a model; other deck
								// chips, and models with a type other than 0 or 1, do nothing.
								data.DeckObjModel deckObjModel = !deckChip.IsBuildParentChip() ? null : deckChip.building_.GetModel();
								if (deckObjModel == null)
								{
									return true;
								}
								int type2 = deckObjModel.type_;
								if (type2 == 0 || type2 == 1)
								{
									SubForm form = new SubForm(MAP_SELECT_W);
									return Push(form);
                                }
							}
						}
					}
				}
			}
			else if (this.state_ == 1)
			{
				// State 1 places buildNo_ on the ship. It needs a base type 1 map, which the casts
				// below rely on, so any other map falls back to state 0.
				if (MyFormBase.apdat_.player_.GetCurrentMap().baseType_ != 1)
				{
					this.ChangeState(0);
					return true;
				}
				this.MoveCursor();
				game.map.ShipInMap shipInMap = (game.map.ShipInMap)MyFormBase.apdat_.player_.GetCurrentMap();
				game.map.ShipInChip shipInChip2 = (game.map.ShipInChip)this.GetCursorChip();
				data.ShipInChipModel shipInChipModel = MyFormBase.apdat_.shipInChipModel_[this.buildNo_];
				if (this.canvas_.CheckKeyPulse(1 << 11))
				{
					// Toggles save flag 14 between 0 and 1; turning it off while a type 4 model is
					// selected shows a hint popup.
					MyFormBase.apdat_.save_.ints[14] = (MyFormBase.apdat_.save_.ints[14] != 0 ? 0 : 1);
                    if (MyFormBase.apdat_.save_.ints[14] == 0 && shipInChipModel.type_ == 4)
                    {
                        MyFormBase.apdat_.RemoveAllPopup();
                        MyFormBase.apdat_.AddPopup(Language.TranslateText("<co=40,160,60>緑枠</co>は立寄りやすい範囲です", true), -1, 80);
                    }
                }
				// A chip where CheckBuild rejects the model is treated like no chip for the rest
				// of this call.
				if (shipInChip2 != null && !shipInMap.CheckBuild(shipInChipModel, shipInChip2.GetAX(), shipInChip2.GetAY()))
				{
					shipInChip2 = null;
				}
				// The build-effect wait ends early once the cursor leaves the chip it was recorded
				// on.
				if (shipInChip2 == null || (this.buildEffectWait_ > 0 && (shipInChip2.GetAX() != this.buildEffectX_ || shipInChip2.GetAY() != this.buildEffectY_)))
				{
					this.buildEffectWait_ = 0;
				}

				if (this.canvas_.CheckKeyPulse(1 << 20) && shipInChip2 != null)
				{
					// Money is checked first, then the stock of limited models (noNumLimit_ 1
					// needs GetNum above 0); either failure shows a popup and builds nothing.
					if (MyFormBase.apdat_.player_.GetMoney() < shipInChipModel.buildCost_.Get())
					{
                        MyFormBase.apdat_.RemoveAllPopup();
                        MyFormBase.apdat_.AddPopup(game.Player.GetLowCostText(0));
					}

					else if (shipInChipModel.noNumLimit_ == 1 && shipInChipModel.GetNum() <= 0)
					{
                        MyFormBase.apdat_.RemoveAllPopup();
                        
						MyFormBase.apdat_.AddPopup(LT("<0>を持っていません ", shipInChipModel.name_));
					}
					else
					{
						MyFormBase.apdat_.PlaySe(34);
						shipInChip2.Build(shipInMap, this.buildNo_, 0);
						MyFormBase.apdat_.player_.UpdataMapInfo();
						// Deducts buildCost_ after the build and map update; limited models also
						// lose one from their stock.
						MyFormBase.apdat_.player_.AddMoney(2, -shipInChipModel.buildCost_.Get());

						if (shipInChipModel.noNumLimit_ == 1)
						{
							shipInChipModel.Add(-1);
						}
						// Room assignment is redone for every human in humans_[0] because the new
						// building may change it.
						for (int i = 0; i < MyFormBase.apdat_.humans_[0].Size(); i++)
						{
							game.Human human = (game.Human)MyFormBase.apdat_.humans_[0].ElementAt(i);
							MyFormBase.apdat_.player_.SetMyRoom(human);
						}
						// Event 124 only queues a camera move while it has not been checked and
						// noRoadChips_ is not empty; the Push result is ignored, so the method
						// goes on.
						if (!MyFormBase.apdat_.eventList_[124].CheckEvent() && 0 < shipInMap.noRoadChips_.Size())
						{
							game.map.ShipInChip shipInChip3 = shipInMap.noRoadChips_.ElementAt(0);
							SubForm form8 = SubForm.CreateCameraMoveToEvent(124, shipInMap, shipInChip3.GetDrawX() + 30, shipInChip3.GetDrawY() + 15);
							Push(form8);
						}
					}
					// Set on every 1<<20 press on a valid chip, whether or not the build went
					// ahead.
					this.buildEffectX_ = shipInChip2.GetAX();
					this.buildEffectY_ = shipInChip2.GetAY();
					this.buildEffectWait_ = 40;
				}
				else if (this.canvas_.CheckKeyPulse(1 << 10))
				{
					// The 1<<10 pulse leaves the mode and opens form 14; soft label 42 only
					// leaves, and 27 and 28 switch to storey 3 and 2 and redraw.
					ChangeState(0);
					SubForm form9 = new SubForm(14);
					return Push(form9);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(42))
				{
					this.ChangeState(0);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(27))
				{
					MyFormBase.apdat_.player_.SetShipStorey(3);
					InitMapChangeEffect();
					ResetOffscreen();
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(28))
				{
					MyFormBase.apdat_.player_.SetShipStorey(2);
					InitMapChangeEffect();
					ResetOffscreen();
				}
			}
			else if (this.state_ == 5)
			{
				this.MoveCursor();
				if (this.canvas_.CheckKeyPulse(1 << 11))
				{
					MyFormBase.apdat_.save_.ints[14] = (MyFormBase.apdat_.save_.ints[14] != 0 ? 0 : 1);
				}
				game.map.ShipInChip shipInChip4 = (game.map.ShipInChip)this.GetCursorChip();
				if (this.canvas_.CheckKeyPulse(1 << 20))
				{
					// State 5 draws a road in two presses: the first stores the start chip (-1
					// means none yet), the second builds along GetBuildRoadList.
					if (this.buildRoadStartX_ == -1)
					{
						if (shipInChip4 != null)
						{
							this.buildRoadStartX_ = shipInChip4.GetAX();
							this.buildRoadStartY_ = shipInChip4.GetAY();
							SetStateSoftLabel();
						}
					}
					else
					{
						int buildRoadPrice = this.GetBuildRoadPrice();
						// With too little money the start point stays set, so a later press can
						// try again.
						if (MyFormBase.apdat_.player_.GetMoney() < buildRoadPrice)
						{
							MyFormBase.apdat_.AddPopup(game.Player.GetLowCostText(0));
						}
						else
						{
							MyFormBase.apdat_.PlaySe(34);
							MyFormBase.apdat_.player_.AddMoney(2, -buildRoadPrice);
							game.map.ShipInMap shipInMap2 = (game.map.ShipInMap)MyFormBase.apdat_.player_.GetCurrentMap();
							java.util.Vector buildRoadList = this.GetBuildRoadList();
							for (int i = 0; i < buildRoadList.Size(); i++)
							{
								int[] array = (int[])buildRoadList.ElementAt(i);
								game.map.ShipInChip shipInChip5 = shipInMap2.mapchips_[array[1]][array[0]];
								// Each list entry is [x, y]; the chips simply take buildNo_ as
								// their model ID, with no per-chip check here.
								shipInChip5.modelID_ = this.buildNo_;
							}
							// Clearing the start to -1 makes the next press begin a new road.
							this.buildRoadStartX_ = -1;
							this.buildRoadStartY_ = -1;
							MyFormBase.apdat_.player_.UpdataMapInfo();
							ResetOffscreen();
						}
					}
				}
				else if (this.canvas_.CheckKeyPulse(1 << 10))
				{
					ChangeState(0);
					SubForm form10 = new SubForm(14);
					return Push(form10);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(42))
				{
					ResetOffscreen();
					this.ChangeState(0);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(27))
				{
					MyFormBase.apdat_.player_.SetShipStorey(3);
					InitMapChangeEffect();
					ResetOffscreen();
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(28))
				{
					MyFormBase.apdat_.player_.SetShipStorey(2);
					InitMapChangeEffect();
					ResetOffscreen();
				}
			}
			else if (this.state_ == 2)
			{
				this.MoveCursor();
				if (this.canvas_.CheckKeyPulse(1 << 11))
				{
					MyFormBase.apdat_.save_.ints[14] = (MyFormBase.apdat_.save_.ints[14] != 0 ? 0 : 1);
				}
				game.map.ShipInMap shipInMap3 = (game.map.ShipInMap)MyFormBase.apdat_.player_.GetCurrentMap();
				game.map.ShipInChip shipInChip6 = (game.map.ShipInChip)this.GetCursorChip();
				// State 2 tears down chips; the wait is reset as in state 1 when the cursor leaves
				// the effect chip.
				if (shipInChip6 == null || (this.buildEffectWait_ > 0 && (shipInChip6.GetAX() != this.buildEffectX_ || shipInChip6.GetAY() != this.buildEffectY_)))
				{
					this.buildEffectWait_ = 0;
				}
				if (this.canvas_.CheckKeyPulse(1 << 20) && shipInChip6 != null)
				{
					// While the wait is positive, a press is ignored, so one quick double press
					// cannot tear down twice.
					if (0 < this.buildEffectWait_)
					{
						return true;
					}
					data.ShipInChipModel model2 = shipInChip6.GetModel();
					// With a road range started, this press sets every chip in the range back to
					// model 0 and clears the start.
					if (this.buildRoadStartX_ != -1)
					{
						MyFormBase.apdat_.PlaySe(35);
						java.util.Vector buildRoadList2 = this.GetBuildRoadList();
						for (int j = 0; j < buildRoadList2.Size(); j++)
						{
							int[] array2 = (int[])buildRoadList2.ElementAt(j);
							game.map.ShipInChip shipInChip7 = shipInMap3.mapchips_[array2[1]][array2[0]];
							shipInChip7.modelID_ = 0;
						}
						this.buildRoadStartX_ = -1;
						this.buildRoadStartY_ = -1;
						MyFormBase.apdat_.player_.UpdataMapInfo();
						ResetOffscreen();
					}
					else
					{
						// Pressing a destructible chip whose model type is 0 starts a range
						// selection instead of destructing it at once.
						if (shipInChip6.IsDestruct() && model2.type_ == 0)
						{
							this.buildRoadStartX_ = shipInChip6.GetAX();
							this.buildRoadStartY_ = shipInChip6.GetAY();
							SetStateSoftLabel();
							return true;
						}
						if (!shipInChip6.IsDestruct())
						{
							return true;
						}
						if (shipInChip6.building_ != null)
						{
							string text = string.Empty;
							// The last warehouse, prison or type 7 building is protected: counts
							// are summed over all storeys and include this chip, so a total of 1
							// or less opens a dialog instead.
							game.map.ShipInMap[] inMap_ = MyFormBase.apdat_.player_.currentShip_.GetShip().inMap_;
							if (shipInChip6.building_.IsWarehouseModel())
							{
								int num = 0;
								for (int i = 0; i < inMap_.Length; i++)
								{
									num += inMap_[i].warehouseChips_.Size();
								}
								if (num <= 1)
								{
									text = Language.TranslateText("倉庫", true);
								}
							}
							else if (shipInChip6.building_.IsPrizonModel())
							{
								int num2 = 0;
								for (int k = 0; k < inMap_.Length; k++)
								{
									num2 += inMap_[k].prisonChips_.Size();
								}
								if (num2 <= 1)
								{
									text = Language.TranslateText("牢屋", true);
								}
							}
							else if (shipInChip6.building_.GetModel().type_ == 7)
							{
								int num3 = 0;
								for (int l = 0; l < inMap_.Length; l++)
								{
									num3 += inMap_[l].analyzeChips_.Size();
								}
								if (num3 <= 1)
								{
									text = LT("解析所");
								}
							}
							if (0 < StringEx.Length(text))
							{
								return Push(SubForm.MakeDialog(LT("", text)));
							}
						}
						// Limited models that are not shops get one back in stock when torn down.
						if (model2.noNumLimit_ == 1 && !model2.IsShop())
						{
							model2.Add(1);
						}
						if (shipInChip6.building_ != null)
						{
							// A building gets one effect per area chip, at draw offset (+30, +14);
							// a bare chip gets one effect.
							for (int m = 0; m < shipInChip6.building_.areaChips_.Length; m++)
							{
								for (int n = 0; n < shipInChip6.building_.areaChips_[m].Length; n++)
								{
									int drawX = shipInChip6.building_.areaChips_[m][n].GetDrawX();
									int drawY = shipInChip6.building_.areaChips_[m][n].GetDrawY();
									MyFormBase.apdat_.AddEffect(0, shipInMap3.baseType_, drawX + 30, drawY + 14, 23);
								}
							}
						}
						else
						{
							MyFormBase.apdat_.AddEffect(0, shipInMap3.baseType_, shipInChip6.GetDrawX() + 30, shipInChip6.GetDrawY() + 14, 23);
						}
						shipInChip6.Destruct();
						MyFormBase.apdat_.PlaySe(35);
						ResetOffscreen();
						MyFormBase.apdat_.player_.AddEffectChipParamUp(shipInMap3, shipInMap3.ColParam(true));
						MyFormBase.apdat_.player_.UpdataMapInfo();
						this.buildEffectX_ = shipInChip6.GetAX();
						this.buildEffectY_ = shipInChip6.GetAY();
						// Records where the effect plays so the next press there waits 40.
						this.buildEffectWait_ = 40;
					}
				}
				else if (this.canvas_.CheckKeyPulse(1 << 10))
				{
					ChangeState(0);
					SubForm form12 = new SubForm(14);
					return Push(form12);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(42))
				{
					this.ChangeState(0);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(27))
				{
					MyFormBase.apdat_.player_.SetShipStorey(3);
					InitMapChangeEffect();
					ResetOffscreen();
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(28))
				{
					MyFormBase.apdat_.player_.SetShipStorey(2);
					InitMapChangeEffect();
					ResetOffscreen();
				}
			}
			else if (this.state_ == 6)
			{
				this.MoveCursor();
				game.map.ShipInMap shipInMap4 = (game.map.ShipInMap)MyFormBase.apdat_.player_.GetCurrentMap();
				game.map.ShipInChip shipInChip8 = (game.map.ShipInChip)this.GetCursorChip();
				if (this.canvas_.CheckKeyPulse(1 << 11))
				{
					MyFormBase.apdat_.save_.ints[14] = (MyFormBase.apdat_.save_.ints[14] != 0 ? 0 : 1);
					// Shows the hint only when replaceModel_ is a valid index, the flag is now 0
					// and the picked model is type 4.
					if (Lib.CheckLength(MyFormBase.apdat_.shipInChipModel_, this.replaceModel_) && MyFormBase.apdat_.save_.ints[14] == 0 && MyFormBase.apdat_.shipInChipModel_[this.replaceModel_].type_ == 4)
					{
                        MyFormBase.apdat_.RemoveAllPopup();
                        MyFormBase.apdat_.AddPopup(LT("<co=40,160,60>緑枠</co>は立寄りやすい範囲です"), -1, 80);
					}
				}
				if (this.canvas_.CheckKeyPulse(1 << 20))
				{
					// State 6 moves a building in two presses; CheckBuild is only applied once a
					// model has been picked (replaceModel_ not -1).
					if (shipInChip8 != null && this.replaceModel_ != -1 && !shipInMap4.CheckBuild(MyFormBase.apdat_.shipInChipModel_[this.replaceModel_], shipInChip8.GetAX(), shipInChip8.GetAY()))
					{
						shipInChip8 = null;
					}
					if (shipInChip8 == null)
					{
						return true;
					}
					// Either press needs at least 20 money, the fixed cost charged when a move
					// completes.
					if (MyFormBase.apdat_.player_.GetMoney() < 20L)
					{
						MyFormBase.apdat_.AddPopup(game.Player.GetLowCostText(0));
					}
					else if (this.replaceModel_ == -1)
					{
						// Only chips whose model has buildNone_ 1 and a type other than 0 can be
						// picked; the source position, storey level and model ID are stored.
						if (shipInChip8.GetModel() != null && shipInChip8.GetModel().buildNone_ == 1 && shipInChip8.GetModel().type_ != 0)
						{
							this.replaceX_ = shipInChip8.GetAX();
							
							this.replaceY_ = shipInChip8.GetAY();
							this.replaceLevel_ = shipInMap4.level_;
							this.replaceModel_ = shipInChip8.GetModelID();
							MyFormBase.apdat_.PlaySe(20);
							int[] curCellLocation = GetCurCellLocation();
							TouchEffect touchEffect = view_.AddEffect(3, 0, 0, -1, null);
							// The touch effect gets the cell location and the picked model ID in
							// arg_.
							touchEffect.arg_ = new int[]
								{
									curCellLocation[0],
									curCellLocation[1],
									this.replaceModel_
								};
						}
					}
					else if (this.replaceX_ != shipInChip8.GetAX() || this.replaceY_ != shipInChip8.GetAY())
					{
						data.ShipInChipModel shipInChipModel5 = MyFormBase.apdat_.shipInChipModel_[this.replaceModel_];
						if (shipInChip8.CheckBuild(shipInChipModel5))
						{
							MyFormBase.apdat_.PlaySe(34);
							// Saves the target's old model ID before Build replaces it, since the
							// source chip is rebuilt from it below.
							int modelID_ = shipInChip8.GetModelID();
							shipInChip8.Build(shipInMap4, this.replaceModel_, 0);
							game.map.ShipInMap shipInMap5 = MyFormBase.apdat_.player_.currentShip_.GetShip().inMap_[this.replaceLevel_];
							game.map.ShipInChip shipInChip9 = shipInMap5.mapchips_[this.replaceY_][this.replaceX_];
							// Reads crew, warehouse items, house human and shop goods from the
							// source building first, because Destruct or Build below replaces it.
							java.util.Vector captureCrew_ = shipInChip9.building_.captureCrew_;
							java.util.Vector<object[]> warehouseItem = shipInChip9.building_.GetWarehouseItem();
							game.Human houseHuman_ = shipInChip9.building_.GetHouseHuman();
							java.util.Vector<int[]> shopGoods_ = shipInChip9.building_.shopGoods_;
							// A target that held a type 0 model leaves the source empty; otherwise
							// the source takes the target's old model, so the two swap.
							if (MyFormBase.apdat_.shipInChipModel_[modelID_].type_ == 0)
							{
								shipInChip9.Destruct();
								int num4 = shipInChip8.GetDrawX() + 30;
								int num5 = shipInChip8.GetDrawY() + 14;
								MyFormBase.apdat_.AddEffect(0, shipInMap4.baseType_, num4, num5, 23);
								this.buildEffectX_ = shipInChip8.GetAX();
								this.buildEffectY_ = shipInChip8.GetAY();
								this.buildEffectWait_ = 40;
							}
							else
							{
								shipInChip9.Build(shipInMap4, modelID_, 0);
							}
							if (houseHuman_ != null)
							{
								// The moved house keeps its occupant, whose home coordinates and
								// level now point at the target chip.
								shipInChip8.building_.humanHouseID_ = houseHuman_.id_;
								houseHuman_.homeX_ = shipInChip8.GetAX();
								houseHuman_.homeY_ = shipInChip8.GetAY();
								houseHuman_.homeLevel_ = shipInMap4.level_;
							}
							shipInChip8.building_.captureCrew_ = captureCrew_;
							shipInChip8.building_.SetWarehouseItem(warehouseItem);
							shipInChip8.building_.shopGoods_ = shopGoods_;
							ResetOffscreen();
							MyFormBase.apdat_.player_.AddEffectChipParamUp(shipInMap4, shipInMap4.ColParam(true));
							MyFormBase.apdat_.player_.UpdataMapInfo();
							MyFormBase.apdat_.player_.AddMoney(2, -20L);
							// All replace fields go back to -1 so the next press starts a new
							// pick.
							this.replaceX_ = -1;
							this.replaceY_ = -1;
							this.replaceLevel_ = -1;
							this.replaceModel_ = -1;
							if (!MyFormBase.apdat_.eventList_[124].CheckEvent() && 0 < shipInMap4.noRoadChips_.Size())
							{
								game.map.ShipInChip shipInChip10 = shipInMap4.noRoadChips_.ElementAt(0);
								SubForm form13 = SubForm.CreateCameraMoveToEvent(124, shipInMap4, shipInChip10.GetDrawX() + 30, shipInChip10.GetDrawY() + 15);
								Push(form13);
							}
						}
					}
				}
				else if (this.canvas_.CheckKeyPulse(1 << 10))
				{
					ChangeState(0);
					SubForm form14 = new SubForm(14);
					return Push(form14);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(42))
				{
					this.ChangeState(0);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(27))
				{
					MyFormBase.apdat_.player_.SetShipStorey(3);
					InitMapChangeEffect();
					ResetOffscreen();
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(28))
				{
					MyFormBase.apdat_.player_.SetShipStorey(2);
					InitMapChangeEffect();
					ResetOffscreen();
				}
			}
			else if (this.state_ == 4)
			{
				// State 4 only returns to state 0 on its first input call.
				this.ChangeState(0);
			}
			else if (this.state_ == 3)
			{
				// The skip flag makes the first call after it is set do nothing and clears it.
				if (this.mapSelectOneFrameSkip_)
				{
					this.mapSelectOneFrameSkip_ = false;
					return true;
				}
				// Arguments come from key repeats of bits 17 and 19, with soft label 27 also
				// counting for the second one.
				ProcessMapChange(this.canvas_.CheckKeyRepeat(1 << 17), this.canvas_.CheckKeyRepeat(1 << 19) || MyFormBase.apdat_.IsPushSoftLabel(27));
				if (this.canvas_.CheckKeyPulse(1 << 20) || this.canvas_.CheckKeyPulse(1 << 18) || this.canvas_.CheckKeyPulse(1 << 16) || MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					if (this.mapSelectDialog_ != null)
					{
						this.mapSelectDialog_.Finish();
					}
					this.mapSelectDialog_ = null;
					// A selected entry of -1 also opens form 21; DecideMapChangeState runs either
					// way after the dialog is finished and cleared.
					if (this.GetMapChangeList()[this.mapSelectFocus_] == -1)
					{
						SubForm form16 = new SubForm(21);
						Push(form16);
					}
					this.DecideMapChangeState();
				}
			}
			else if (this.state_ == 7)
			{
				if (this.logPage_ != null)
				{
					// State 7 updates the log page on each call and leaves on soft label 3.
					this.logPage_.Update();
				}
				if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					this.ChangeState(0);
				}
			}
			else if (this.state_ == 8)
			{
				this.MoveCursor();
				if (this.canvas_.CheckKeyPulse(1 << 11))
				{
					MyFormBase.apdat_.save_.ints[14] = (MyFormBase.apdat_.save_.ints[14] != 0 ? 0 : 1);
				}
				game.map.ShipInMap shipInMap6 = (game.map.ShipInMap)MyFormBase.apdat_.player_.GetCurrentMap();
				game.map.ShipInChip shipInChip11 = (game.map.ShipInChip)this.GetCursorChip();
				if (shipInChip11 == null || (this.buildEffectWait_ > 0 && (shipInChip11.GetAX() != this.buildEffectX_ || shipInChip11.GetAY() != this.buildEffectY_)))
				{
					this.buildEffectWait_ = 0;
				}

				if (this.canvas_.CheckKeyPulse(1 << 20) && shipInChip11 != null)
				{
					if (0 < this.buildEffectWait_)
					{
						return true;
					}
					// State 8 clears a rectangle in two presses: the first stores a corner, the
					// second destructs everything in GetDestructRect.
					if (this.buildRoadStartX_ == -1)
					{
						this.buildRoadStartX_ = shipInChip11.GetAX();
						this.buildRoadStartY_ = shipInChip11.GetAY();
                        SetStateSoftLabel();
					}
					else
					{
						int[] destructRect = GetDestructRect();
						game.map.ShipInChip[][] mapchips_ = shipInMap6.mapchips_;
						game.map.ShipInMap[] inMap_ = MyFormBase.apdat_.player_.currentShip_.GetShip().inMap_;
						// The rect is [x, y, width, height]; for example [2,3,4,2] covers x 2..5
						// and y 3..4, which is 8 chips, and positions outside the map are skipped.
						for (int i = destructRect[1]; i < destructRect[1] + destructRect[3]; i++)
						{
							for (int j = destructRect[0]; j < destructRect[0] + destructRect[2]; j++)
							{
								if (!Lib.CheckLength(mapchips_, j, i))
								{
									continue;
								}
								game.map.ShipInChip shipInChip12 = mapchips_[i][j];
								if (!shipInChip12.IsDestruct())
								{
									continue;
								}
								if (shipInChip12.building_ != null)
								{
									if (shipInChip12.building_.IsWarehouseModel())
									{
										int num6 = 0;
										for (int k = 0; k < inMap_.Length; k++)
										{
											num6 += inMap_[k].warehouseChips_.Size();
										}
										// The last warehouse, prison or type 7 building is skipped
										// without a dialog, unlike the single-chip case in state
										// 2.
										if (num6 <= 1)
										{
											continue;
                                        }
									}
									else if (shipInChip12.building_.IsPrizonModel())
									{
										int num7 = 0;
										for (int l = 0; l < inMap_.Length; l++)
										{
											num7 += inMap_[l].prisonChips_.Size();
										}
										if (num7 <= 1)
										{
											continue;
                                        }
									}
									else if (shipInChip12.building_.GetModel().type_ == 7)
									{
										int num8 = 0;
										for (int m = 0; m < inMap_.Length; m++)
										{
											num8 += inMap_[m].analyzeChips_.Size();
										}
										if (num8 <= 1)
										{
											continue;
                                        }
									}
								}
								data.ShipInChipModel model3 = shipInChip12.GetModel();
								if (model3.noNumLimit_ == 1 && !model3.IsShop())
								{
									model3.Add(1);
								}
								if (shipInChip12.building_ != null)
								{
									for (int num9 = 0; num9 < shipInChip12.building_.areaChips_.Length; num9++)
									{
										for (int num10 = 0; num10 < shipInChip12.building_.areaChips_[num9].Length; num10++)
										{
											int drawX2 = shipInChip12.building_.areaChips_[num9][num10].GetDrawX();
											int drawY2 = shipInChip12.building_.areaChips_[num9][num10].GetDrawY();
											MyFormBase.apdat_.AddEffect(0, shipInMap6.baseType_, drawX2 + 30, drawY2 + 14, 23);
										}
									}
								}
								else
								{
									MyFormBase.apdat_.AddEffect(0, shipInMap6.baseType_, shipInChip12.GetDrawX() + 30, shipInChip12.GetDrawY() + 14, 23);
								}
								shipInChip12.Destruct();
								// The map info is refreshed after each chip, before the next chip
								// in the rectangle is checked.
								shipInMap6.UpdataMapInfo(false);
							}
						}
						MyFormBase.apdat_.PlaySe(35);
						ResetOffscreen();
						MyFormBase.apdat_.player_.AddEffectChipParamUp(shipInMap6, shipInMap6.ColParam(true));
						MyFormBase.apdat_.player_.UpdataMapInfo();
						// Clears the corner so the next press starts a new rectangle, and starts
						// the 40 wait at the pressed chip.
						this.buildRoadStartX_ = -1;
						this.buildRoadStartY_ = -1;
						this.buildEffectX_ = shipInChip11.GetAX();
						this.buildEffectY_ = shipInChip11.GetAY();
						this.buildEffectWait_ = 40;
					}
				}
				else if (this.canvas_.CheckKeyPulse(1 << 10))
				{
					ChangeState(0);
					SubForm form17 = new SubForm(14);
					return Push(form17);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(42))
				{
					this.ChangeState(0);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(27))
				{
					MyFormBase.apdat_.player_.SetShipStorey(3);
					InitMapChangeEffect();
					ResetOffscreen();
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(28))
				{
					MyFormBase.apdat_.player_.SetShipStorey(2);
					InitMapChangeEffect();
					ResetOffscreen();
				}
			}
			// Every state that does not return earlier keeps this form active.
			return true;
		}
	}
}
