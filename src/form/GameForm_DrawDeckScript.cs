/*
 * Draws the wharf and ship-deck view for GameForm and keeps the form's state, game clock, cursor
 * and script queue. DrawDeck makes several passes over the z-sort list in apdat_: it registers
 * objects, sorts layer 0, draws, and clears, one pass per group. It then draws overlays
 * (signboards, shop marks, the cursor, the focus marker) directly and returns the deck the cursor
 * is over. ChangeState resets per-state fields and refreshes the soft labels, and ProgressTime
 * advances the clock stored in apdat_.save_.ints. MoveCursor turns key, edge-touch or inertial
 * touch input into cursor and camera moves, and the AddCommand methods append int-array commands
 * to script_.
 */
using System;
using bririlin.common.cfg;
using ext.util;
using game;
using data;
using main;
using bririlin.unity.ui;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.math;
using bririlin.unity.util;
using bririlin.unity.graphics;
using bririlin.unity;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Draws in a fixed order: wharf objects, then ship hulls, ladders, deck chips with the
		/// people on the current deck, then sky and overlays. ofsX/ofsY are added to world
		/// positions to get screen positions, and the Regist* calls get the negated offset as the
		/// view origin. Returns the deck of the last ship in player_.ships_ whose rough hit check
		/// passes at the cursor, or null if none does.
		/// </summary>
		public game.map.MapBase DrawDeck(Graphics g, bool quality, game.map.ChipBase curChip, int ofsX, int ofsY)
		{
			// Stays null unless a ship passes the cursor hit check further down, and that also
			// turns off the wharf shop build markers.
			game.map.MapBase touchDeck = null;
			int[] cursorPos = apdat_.player_.GetCursor();
			bool isTopForm = apdat_.IsTopForm(this);
			if (apdat_.player_.wharf_ != null)
			{
				// The wharf puts its own chips into the shared z-sort list, clipped to the view
				// rectangle shifted by the negated offset.
				apdat_.player_.wharf_.RegistZSort(-ofsX, -ofsY, VIEW_W, VIEW_H);
				game.map.WharfMap wharfMap = apdat_.player_.wharf_.wharfMap_;
				// Only humans standing on the wharf map with isViewArea_ set are registered, so
				// people on other maps or off screen cost nothing.
				for (int i1 = 0; i1 < apdat_.humans_.Length; i1++)
				{
					java.util.Vector vector_ = apdat_.humans_[i1];
					for (int i = 0; i < vector_.Size(); i++)
					{
						game.Human human_ = (game.Human)vector_.ElementAt(i);
						if (wharfMap != human_.map_ || !human_.isViewArea_)
						{
							continue;
						}
						human_.RegistZSort(wharfMap, i, ofsX, ofsY);
					}
				}
				for (int i2 = 0; i2 < apdat_.merchants_.Size(); i2++)
				{
					game.Merchant merchant_ = apdat_.merchants_.ElementAt(i2);
					if (wharfMap != merchant_.map_ || !merchant_.isViewArea_)
					{
						continue;
					}
					merchant_.RegistZSort(wharfMap, i2, ofsX, ofsY);
				}
				apdat_.RegistZSortEffect(wharfMap, ofsX, ofsY);
				apdat_.Zsort(0);
				// Layer 0 is drawn with -1, and in quality mode drawn again with 8 under render
				// mode 1. Render mode 0 is restored right after, so later drawing is not affected.
				apdat_.DrawZSortObjects(g, 0, -1, false);
				if (quality)
				{
					g.SetRenderMode(1, 96, 159);
					apdat_.DrawZSortObjects(g, 0, 8, false);
					g.SetRenderMode(0, 255, 0);
				}
				// The list is cleared so wharf objects are not drawn a second time in the ship
				// pass.
				apdat_.ClearZSortObjects();
				// The DrawOpt passes run after the sorted draw, so these extras sit above every
				// wharf object.
				for (int i3 = 0; i3 < apdat_.humans_.Length; i3++)
				{
					java.util.Vector vector__1 = apdat_.humans_[i3];
					for (int i_1 = 0; i_1 < vector__1.Size(); i_1++)
					{
						game.Human human__1 = (game.Human)vector__1.ElementAt(i_1);
						if (wharfMap != human__1.map_ || !human__1.isViewArea_)
						{
							continue;
						}
						human__1.DrawOpt(g, ofsX, ofsY);
					}
				}
				for (int i4 = 0; i4 < apdat_.merchants_.Size(); i4++)
				{
					game.Merchant merchant__1 = apdat_.merchants_.ElementAt(i4);
					if (wharfMap != merchant__1.map_ || !merchant__1.isViewArea_)
					{
						continue;
					}
					merchant__1.DrawOpt(g, ofsX, ofsY);
				}
			}
			// Each ship enters the list as one object sorted by its y. Its deck's draw area is set
			// here, before the deck chips are registered further down.
			for (int i5 = 0; i5 < apdat_.player_.ships_.Size(); i5++)
			{
				game.Ship ship_ = ((game.WorldVehicle)apdat_.player_.ships_.ElementAt(i5)).GetShip(
					);
				if (ship_ == null)
				{
					continue;
				}
				int x_;
				int y_;
				x_ = (int)ship_.GetX();
				y_ = (int)ship_.GetY();
				ship_.deck_.SetDrawArea(VIEW_X, VIEW_Y, VIEW_W, VIEW_H, -ofsX, -ofsY);
				apdat_.InsertGameObject(0, 9, y_, x_ + ofsX, y_ + ofsY, ship_);
			}
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);
			// Cleared before the ladders so hulls are not drawn again when the deck pass sorts.
			apdat_.ClearZSortObjects();
			// Ladders are drawn after all hulls, so a later hull never covers an earlier ship's
			// ladder.
			for (int i6 = 0; i6 < apdat_.player_.ships_.Size(); i6++)
			{
				game.Ship ship__1 = ((game.WorldVehicle)apdat_.player_.ships_.ElementAt(i6)).GetShip(
					);
				if (ship__1 == null)
				{
					continue;
				}
				ship__1.DrawLadder(g, ofsX, ofsY);
			}
			// touchDeck is overwritten on each hit, so when ships overlap the highest index wins.
			// i7 == 0 passes a flag that is true only for the first ship.
			for (int i7 = 0; i7 < apdat_.player_.ships_.Size(); i7++)
			{
				game.Ship ship__2 = ((game.WorldVehicle)apdat_.player_.ships_.ElementAt(i7)).GetShip(
					);
				if (ship__2 == null)
				{
					continue;
				}
				ship__2.RegistZSort(VIEW_X, VIEW_Y, VIEW_W, VIEW_H, -ofsX, -ofsY);
				if (ship__2.HitCheckRough(cursorPos[0], cursorPos[1], i7 == 0))
				{
					touchDeck = ship__2.deck_;
				}
			}
			// Battle groups join the same list as the deck chips, so they sort together with them.
			apdat_.player_.RegistBattleGroupZSort(-ofsX, -ofsY);
			// Only people on the current ship's deck are registered; decks of other ships show no
			// people.
			if (apdat_.player_.currentShip_ != null)
			{
				game.map.DeckMap deckMap = apdat_.player_.currentShip_.GetShip().deck_;
				for (int i8 = 0; i8 < apdat_.humans_.Length; i8++)
				{
					java.util.Vector vector__2 = apdat_.humans_[i8];
					for (int i_2 = 0; i_2 < vector__2.Size(); i_2++)
					{
						game.Human human__2 = (game.Human)vector__2.ElementAt(i_2);
						if (deckMap != human__2.map_ || !human__2.isViewArea_)
						{
							continue;
						}
						human__2.RegistZSort(deckMap, i_2, ofsX, ofsY);
					}
				}
				for (int i9 = 0; i9 < apdat_.merchants_.Size(); i9++)
				{
					game.Merchant merchant__2 = apdat_.merchants_.ElementAt(i9);
					if (deckMap != merchant__2.map_ || !merchant__2.isViewArea_)
					{
						continue;
					}
					merchant__2.RegistZSort(deckMap, i9, ofsX, ofsY);
				}
			}
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);
			// Sky comes after the sorted deck objects and before the DrawOpt extras and markers,
			// which therefore stay visible above it.
			DrawSky(g);
			if (apdat_.player_.currentShip_ != null)
			{
				game.map.DeckMap deckMap_1 = apdat_.player_.currentShip_.GetShip().deck_;
				for (int i10 = 0; i10 < apdat_.humans_.Length; i10++)
				{
					java.util.Vector vector__3 = apdat_.humans_[i10];
					for (int i_3 = 0; i_3 < vector__3.Size(); i_3++)
					{
						game.Human human__3 = (game.Human)vector__3.ElementAt(i_3);
						if (deckMap_1 != human__3.map_ || !human__3.isViewArea_)
						{
							continue;
						}
						human__3.DrawOpt(g, ofsX, ofsY);
					}
				}
				for (int i11 = 0; i11 < apdat_.merchants_.Size(); i11++)
				{
					game.Merchant merchant__3 = apdat_.merchants_.ElementAt(i11);
					if (deckMap_1 != merchant__3.map_ || !merchant__3.isViewArea_)
					{
						continue;
					}
					merchant__3.DrawOpt(g, ofsX, ofsY);
				}
			}
			for (int i12 = 0; i12 < apdat_.player_.battleGroup_.Length; i12++)
			{
				java.util.Vector vector_1 = apdat_.player_.battleGroup_[i12];
				for (int i_4 = 0; i_4 < vector_1.Size(); i_4++)
				{
					game.BattleGroup battleGroup_ = (game.BattleGroup)vector_1.ElementAt(i_4);
					battleGroup_.DrawOpt(g, ofsX, ofsY);
				}
			}
			// Marks the next script target on the deck. With a survey course, first script ID 2
			// marks bossPos_. Otherwise the current ship's ID 203 marks connectPoint_[1], one
			// column over (j = 1). k is always 0.
			if (apdat_.player_.currentShip_ != null)
			{
				int nextScriptID_;
				nextScriptID_ = -1;
				game.map.DeckMap deckMap_2 = apdat_.player_.currentShip_.GetShip().deck_;
				int[] posValue_ = null;
				int j = 0;
				int k = 0;
				if (apdat_.player_.surveyCourse_ != null)
				{
					nextScriptID_ = apdat_.player_.surveyCourse_.GetFirstScriptID();
					if (nextScriptID_ == 2)
					{
						posValue_ = deckMap_2.bossPos_;
					}
				}
				else
				{
					nextScriptID_ = apdat_.player_.currentShip_.GetFirstScriptID();
					if (nextScriptID_ == 203)
					{
						posValue_ = deckMap_2.connectPoint_[1];
						j = 1;
					}
				}
				if (posValue_ != null)
				{
					// Example: posValue_ (5,3) with j = 1 takes the center of cell (6,3), but the
					// height h below comes from the chip at (5,3).
					int[] drawPos_ = deckMap_2.GetCellCenter(posValue_[0] + j, posValue_[1] 
						+ k);
					int h = 0;
					game.map.DeckChip chip_ = deckMap_2.GetAryChip(posValue_[0], posValue_[1]);
					if (chip_ != null)
					{
						h = chip_.GetHeight();
					}
					// Screen y is the cell center plus ofsY, minus 25, minus the chip height, plus
					// 36. A chip of height 10 gives centerY + ofsY + 1.
					apdat_.resGame_.DrawSeb(g, drawPos_[0] + ofsX, drawPos_[1] + ofsY - 25
						 - h + (42 - 6), 74);
				}
			}
			// The wharf origin stays 0 when there is no wharf, so later sums fall back to plain
			// chip positions.
			int wharfX_ = 0;
			int wharfY_ = 0;
			if (isTopForm)
			{
				if (apdat_.player_.wharf_ != null)
				{
					wharfX_ = (int)apdat_.player_.wharf_.x_;
					wharfY_ = (int)apdat_.player_.wharf_.y_;
				}
				// Build markers for open areas are drawn only when the cursor is not over any ship
				// deck.
				if (isTopForm && touchDeck == null)
				{
					if (apdat_.player_.wharf_ != null)
					{
						java.util.Vector toolShops_ = apdat_.player_.wharf_.wharfMap_.parentChips_;
						for (int index = 0; index < toolShops_.Size(); index++)
						{
							game.map.WharfChip toolShopParent_ = (game.map.WharfChip)toolShops_.ElementAt(
								index);
							if (!toolShopParent_.IsOpenArea())
							{
								continue;
							}
							// Screen position is chip draw position plus wharf origin plus offset,
							// raised by the chip height. The same formula is reused below.
							int x_ = toolShopParent_.GetDrawX() + wharfX_ + ofsX;
							int y_ = toolShopParent_.GetDrawY() + wharfY_ + ofsY - toolShopParent_.
								GetHeight();
							apdat_.resGame_.DrawSeb(g, x_ + 30, y_ + 15, 61);
							data.WharfArea area_ = toolShopParent_.GetArea();
							if (area_ != null)
							{
								area_.DrawBuildTime(g, x_ + 17, y_ + 14);
							}
						}
					}
				}
				// A DeckChip under the cursor draws nothing here. A WharfChip draws the signboard
				// and shop info of its areaParent_.
				if (curChip != null)
				{
					if (curChip is game.map.DeckChip)
					{
					}
					else if (curChip is game.map.WharfChip)
					{
						DrawWharfBlockSignboard(g, curChip, ofsX, ofsY);
						game.map.WharfChip shopParentX_ = ((game.map.WharfChip)curChip).areaParent_;
						data.WharfArea shopAreaX_ = shopParentX_ != null ? shopParentX_.GetArea() : null;
						if (shopParentX_ != null && shopParentX_.IsOpenArea() && shopAreaX_ != null)
						{
							int x_1 = shopParentX_.GetDrawX() + wharfX_ + ofsX;
							int y_1 = shopParentX_.GetDrawY() + wharfY_ + ofsY - shopParentX_.GetHeight(
								);
							// Shop info goes 56 pixels above the parent's raised top.
							shopAreaX_.DrawShopInfo(g, x_1 + 30, y_1 - 29 - 15 - 12, true, false);
						}
					}
				}
				if (apdat_.player_.wharf_ != null)
				{
					java.util.Vector chips_;
					chips_ = apdat_.player_.wharf_.wharfMap_.parentChips_;
					bool hasWeeklyBonus_0_;
					bool hasWeeklyBonus_1_;
					bool hasWeeklyBonus_2_;
					bool hasWeeklyBonus_3_;
					bool hasWeeklyBonus_4_;
					bool hasWeeklyBonus_5_;
					bool hasWeeklyBonus_6_;
					// Each weekly bonus is checked once per frame, not once per chip.
					hasWeeklyBonus_0_ = apdat_.player_.CheckWeeklyBonus(7);
					hasWeeklyBonus_1_ = apdat_.player_.CheckWeeklyBonus(9);
					hasWeeklyBonus_2_ = apdat_.player_.CheckWeeklyBonus(10);
					hasWeeklyBonus_3_ = apdat_.player_.CheckWeeklyBonus(16);
					// When GameDefines.ISForShenHe is set, hasWeeklyBonus_3_ is forced off, so
					// showMilitaryShopMark_ never becomes true.
					if (GameDefines.ISForShenHe)
					{
						hasWeeklyBonus_3_ = false;
					}
					hasWeeklyBonus_4_ = apdat_.player_.CheckWeeklyBonus(15);
					hasWeeklyBonus_5_ = apdat_.player_.CheckWeeklyBonus(17);
					hasWeeklyBonus_6_ = apdat_.player_.CheckWeeklyBonus(19);
					for (int j_1 = 0; j_1 < chips_.Size(); j_1++)
					{
						game.map.WharfChip wharfChip_ = (game.map.WharfChip)chips_.ElementAt(j_1);
						if (!wharfChip_.IsOpenArea())
						{
							continue;
						}
						data.WharfArea area__1 = wharfChip_.GetArea();
						if (area__1 != null)
						{
							int type_ = area__1.GetBlock().type_;
							int shopType_ = area__1.GetBlock().shopType_;
							// Blocks of type 2 or 3 get a signboard every frame. While
							// searchState_ is nonzero, they also get a resWindow_ mark if the
							// area's course_ list holds the search course id.
							if (type_ == 3 || type_ == 2)
							{
								DrawWharfBlockSignboard(g, wharfChip_, ofsX, ofsY);
								if (apdat_.player_.searchState_ != 0)
								{
									bool showMark_ = false;
									data.CourseData course_ = apdat_.player_.GetSearchCourse(
										);
									if (course_ != null)
									{
										for (int index = 0; index < area__1.course_.Length; index++)
										{
											if (area__1.course_[index] == course_.id_)
											{
												showMark_ = true;
												break;
											}
										}
									}
									if (showMark_)
									{
										int x_2 = wharfChip_.GetDrawX() + wharfX_ + ofsX + 30;
										int y_2 = wharfChip_.GetDrawY() + wharfY_ + ofsY - wharfChip_.
											GetHeight() + 29;
										apdat_.resWindow_.DrawSeb(g, x_2, y_2, 25);
									}
								}
							}
							// Each mark flag joins one weekly bonus with a block type and
							// shopType_ test. If any of them is true, one mark is drawn.
							bool showQuestMarkShopSignboard_ = shopType_ == 8 && type_ == 1 && hasWeeklyBonus_1_;
							bool showRepairShopMark_ = type_ == 0 && hasWeeklyBonus_0_;
							bool showSaleShopMark_ = hasWeeklyBonus_2_ && area__1.GetBlock().
								IsSaleShop();
							bool showMilitaryShopMark_ = hasWeeklyBonus_3_ && type_ == 1 && shopType_ ==
								10;
							bool showEquipmentShopMark_ = hasWeeklyBonus_4_ && type_ == 1 && shopType_ ==
								7;
							bool showSpecialShopMark_ = hasWeeklyBonus_5_ && type_ == 1 && shopType_ ==
								12;
							bool showPubMark_ = hasWeeklyBonus_6_ && type_ == 1 && shopType_ == 0;
							if (showQuestMarkShopSignboard_ || showRepairShopMark_ || showSaleShopMark_ ||
								 showMilitaryShopMark_ || showEquipmentShopMark_ || showSpecialShopMark_ ||
								 showPubMark_)
							{
								// dy_ starts at 20, below the anchor. It becomes -20 when the
								// hovered chip's parent is this chip, and 12 more is taken off
								// when DrawShopInfo returns true. A hovered chip with shown info
								// gives -32.
								int dy_ = 20;
								int x__1 = wharfChip_.GetDrawX() + wharfX_ + ofsX + 30;
								int y__1 = wharfChip_.GetDrawY() + wharfY_ + ofsY - wharfChip_.GetHeight(
									) - 29 - 15;
								if (curChip != null && curChip is game.map.WharfChip)
								{
									game.map.WharfChip shopParent_ = ((game.map.WharfChip)curChip).areaParent_;
									if (shopParent_ == wharfChip_)
									{
										dy_ = -20;
									}
									// DrawShopInfo is called for every marked chip whenever the
									// cursor chip is a WharfChip, not only for the hovered one.
									if (area__1.DrawShopInfo(g, x__1, y__1, true, true))
									{
										dy_ -= 12;
									}
								}
								// Only one mark is drawn. The quest signboard beats equipment, and
								// every other flag uses the same sprite.
								if (showQuestMarkShopSignboard_)
								{
									apdat_.resGame_.DrawSeb(g, x__1, y__1 + dy_, 81);
								}
								else if (showEquipmentShopMark_)
								{
									apdat_.resGame_.DrawSeb(g, x__1, y__1 + dy_, 84);
								}
								else
								{
									apdat_.resGame_.DrawSeb(g, x__1, y__1 + dy_, 82);
								}
							}
						}
					}
				}
				// The cursor sprite needs all of these: no scene mode and no fade, top form,
				// recent cursor activity or a pending drag, no focus tracking, and either no focus
				// or camera mode 0.
				bool isCouchForm = !sceneMode_;
				if (fadeType_ != -1)
				{
					isCouchForm = false;
				}
				if (apdat_.IsTopForm(this))
				{
					if (cursorHideWait_ > 0 || drugPos_ != null || drugEndPos_ != null)
					{
						if (!trackingFocus_)
						{
							if (isCouchForm)
							{
								if (focus_ == null || (focus_ != null && cameraMode_ == 0
									))
								{
									int perType_ = 0;
									apdat_.resCom_.DrawSeb(g, cursorPos[0] + ofsX, cursorPos[1] 
										+ ofsY, 1, perType_);
								}
							}
						}
					}
				}
			}
			// The focus marker is drawn outside the top-form check, 30 pixels above the focus
			// object's first height value.
			if (focus_ != null)
			{
				int[] drawPos_1 = focus_.GetDrawPos();
				apdat_.resCom_.DrawSeb(g, drawPos_1[0] + ofsX, drawPos_1[1] - 30 + ofsY - focus_
					.GetHeight()[0], 2);
			}
			return touchDeck;
		}

		/// <summary>
		/// Draws the animated sign and name plate for the chip's areaParent_. It does this only
		/// with a wharf, and only when there is no current ship or that ship's state_ is 3. Callers
		/// pass a WharfChip, since the chip is cast to one.
		/// </summary>
		private void DrawWharfBlockSignboard(Graphics g, game.map.ChipBase chip, int ofsX, int
			 ofsY)
		{
			if (apdat_.player_.wharf_ == null)
			{
				return;
			}
			int wharfX_ = (int)apdat_.player_.wharf_.x_;
			int wharfY_ = (int)apdat_.player_.wharf_.y_;
			if (apdat_.player_.currentShip_ == null || apdat_.player_.currentShip_.state_ == 3)
			{
				game.map.WharfChip shopParentX_ = ((game.map.WharfChip)chip).areaParent_;
				if (shopParentX_ != null && shopParentX_.IsOpenArea())
				{
					// The sign advances one frame every 8 loop ticks and wraps at the frame count.
					// With loopCounter_ 50 and 4 frames, 50/8 = 6 and 6 % 4 gives frame 2.
					int perType_ = loopCounter_ / 8 % apdat_.resGame_.seb[32].GetMaxFrame();
					apdat_.resGame_.DrawSeb(g, shopParentX_.GetDrawX() + wharfX_ + ofsX, shopParentX_
						.GetDrawY() + wharfY_ + ofsY - shopParentX_.GetHeight(), 32, perType_);
					data.WharfArea shopAreaX_ = shopParentX_.GetArea();
					if (shopAreaX_ != null)
					{
						// The plate is the name's pixel width plus 20 on each side.
						int width_ = 20 + g.GetFont(null).StringWidth(shopAreaX_.name_) + 20;
						int x__1 = shopParentX_.GetDrawX() + wharfX_ + ofsX + 30;
						int y__1 = shopParentX_.GetDrawY() + wharfY_ + ofsY - shopParentX_.GetHeight(
							) - 29 - 15;
						// A plate that would start above the view top moves down 29 pixels so it
						// stays visible.
						if (y__1 < VIEW_Y)
						{
							y__1 += 29;
						}
						Lib.DrawWide(g, apdat_.resGame_, 59, x__1, y__1, width_
							, 2);
						shopAreaX_.DrawQuestNum(g, x__1 - 37, y__1 - 12);
					}
				}
			}
		}

		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		/// <summary>
		/// Destroys the blur_ Unity object and disposes offGameScreen_, then nulls both so a second
		/// call skips them.
		/// </summary>
		public override bool Finish()
		{
			base.Finish();
			if (blur_ != null)
			{
				UnityEngine.Object.Destroy(blur_);
			}
			blur_ = null;
			if (offGameScreen_ != null)
			{
				offGameScreen_.Dispose();
			}
			offGameScreen_ = null;
			return true;
		}

		/// <summary>
		/// Drag positions are cleared only on a real state change. The soft labels are set from the
		/// new state before state_ is assigned. mode_ becomes 1 for state 4 and 0 for state 0, and
		/// other states keep it. State 7 opens a fresh log page. Exceptions are swallowed and
		/// logged only when Config.DEBUG is set.
		/// </summary>
		public void ChangeState(int state)
		{
			try
			{
				if (state_ != state)
				{
					drugPos_ = null;
					drugEndPos_ = null;
				}
				SetStateSoftLabel(state);
				int oldState_ = state_;
				frame_ = 0;
				dialog_ = null;
				state_ = state;
				sceneMode_ = false;
				cameraMode_ = 0;
				focus_ = null;
				InitMapSelectParam();
				if (logPage_ != null)
				{
					logPage_.Finish();
				}
				logPage_ = null;
				int oldMode_ = mode_;
				if (state_ == 4)
				{
					mode_ = 1;
				}
				else if (state_ == 0)
				{
					mode_ = 0;
				}
				else if (state_ == 7)
				{
					logPage_ = new SubForm(73);
					logPage_.Init();
				}
			}
			catch (System.Exception e)
			{
				if (Config.DEBUG)
				{
					Log.Info(e);
				}
			}
		}

		public void SetStateSoftLabel()
		{
			SetStateSoftLabel(state_);
		}

		/// <summary>
		/// Does nothing during a fade, or for state 3 when this form is not on top. A null row in
		/// the per-state table leaves the labels unchanged. The left index can be replaced: by 7
		/// for state 0 without event flag 4, and by 27 or 28 (by ShipInMap level) for states 1, 2,
		/// 5, 6 and 8. For states 5 and 8 it becomes 0 while buildRoadStartX_ is set.
		/// </summary>
		public void SetStateSoftLabel(int state)
		{
			if (fadeType_ != -1)
			{
				return;
			}
			if (!apdat_.IsTopForm(this) && state == 3)
			{
				return;
			}
			int[] softLabels_ = GameForm.softLabels_[state];
			if (softLabels_ != null)
			{
				int left_ = softLabels_[0];
				int right_ = softLabels_[1];
				game.map.MapBase map_ = apdat_.player_.GetCurrentMap();
				if (state == 0 && !apdat_.player_.CheckEventFlag(4))
				{
					left_ = 7;
				}
				if (state == 1 || state == 2 || state == 6 || state == 5 || state == 8)
				{
					if (map_ is game.map.ShipInMap)
					{
						if (((game.map.ShipInMap)map_).level_ == 0)
						{
							left_ = 27;
						}
						else
						{
							left_ = 28;
						}
						if (state == 5 || state == 8)
						{
							if (buildRoadStartX_ != -1)
							{
								left_ = 0;
							}
						}
					}
				}
				SetSoftLabel(main.AppData.softLabels_[left_], main.AppData.softLabels_[right_], null, null
					);
			}
		}

		/// <summary>
		/// save_.ints[3] holds seconds into the day, ints[2] the day, and ints[1] rises each time
		/// the day resets. errFunc_/errLine_ record progress. Always returns false.
		/// </summary>
		public bool ProgressTime(int @add, int frameCount)
		{
			errFunc_ = 10;
			errLine_ = 0;
			int oldSec_ = apdat_.save_.ints[3];
			int oldHour_ = oldSec_ / (60 * 60);
			int oldMin_ = (oldSec_ - (oldHour_ * 60 * 60)) / 60;
			int oldDay_ = apdat_.save_.ints[2];
			errLine_ = 10000;
			apdat_.save_.ints[3] += @add;
			errLine_ = 1;
			// Example: day 12 at 86000 seconds plus 1000 gives 87000. That rolls to day 13 at 600,
			// and 13 % 13 == 0 resets the day to 1 and adds one to ints[1].
			while (apdat_.save_.ints[3] >= 24 * 60 * 60)
			{
				apdat_.save_.ints[2]++;
				apdat_.save_.ints[3] -= 24 * 60 * 60;
				if (apdat_.save_.ints[2] % 13 == 0)
				{
					apdat_.save_.ints[2] = 1;
					apdat_.save_.ints[1]++;
				}
			}
			errLine_ = 2;
			int sec_ = apdat_.save_.ints[3];
			int hour_ = sec_ / (60 * 60);
			int min_ = (sec_ - (hour_ * 60 * 60)) / 60;
			// These are deltas between old and new clock readings. proSec_ goes negative across
			// midnight, proMin_ wraps (10:50 to 11:05 gives 5 - 50 = -45, then 15), and proHour_
			// is not wrapped.
			proSec_ = sec_ - oldSec_;
			proMin_ = min_ - oldMin_;
			if (proMin_ < 0)
			{
				proMin_ = 60 + proMin_;
			}
			proHour_ = hour_ - oldHour_;
			return false;
		}

		/// <summary>
		/// Returns whether the cursor position changed. Speed depends on how long the key has been
		/// held: cursorAccel_ = diffKeyTime_/50 clamped to 1..2 scales both the tier limits and the
		/// step sizes.
		/// </summary>
		public bool MoveCursor()
		{
			cursorAccel_ = main.AppData.Clamp(diffKeyTime_ / 50.0f, 1.0f, 2.0f);
			int dx_ = 0;
			int dy_ = 0;
			int offset_;
			int diff_;
			// At accel 1, presses up to 3 step 3 (diagonal 4), up to 20 step 6 (diagonal 8), and
			// later 12 (diagonal 10). At accel 2 the limits become 1 and 10.
			if (cursorPressCnt_ <= (int)(3.0f / cursorAccel_))
			{
				offset_ = (int)(3.0f * cursorAccel_);
				diff_ = (int)(4.0f * cursorAccel_);
			}
			else if (cursorPressCnt_ <= (int)(20.0f / cursorAccel_))
			{
				offset_ = (int)(6.0f * cursorAccel_);
				diff_ = (int)(8.0f * cursorAccel_);
			}
			else
			{
				offset_ = (int)(12.0f * cursorAccel_);
				diff_ = (int)(10.0f * cursorAccel_);
			}
			bool left_ = canvas_.CheckKeyState(0x00020000);
			bool down_ = canvas_.CheckKeyState(0x00080000);
			bool up_ = canvas_.CheckKeyState(0x00010000);
			bool right_ = canvas_.CheckKeyState(0x00040000);
			bool fixedForNormalFlowers = false;
			if (left_ || down_ || up_ || right_)
			{
				drugEndPos_ = null;
			}
			// In build state, a held touch within 24 pixels of a view edge (bottom edge 22 higher)
			// acts like a key press. This also switches on the bounded cursor-and-camera scroll
			// below.
			if (!left_ && !down_ && !up_ && !right_ && IsBuildState() && view_.CheckFirstTouch
				(17) && !isBuildTrack_ && touchBuildDrag_)
			{
				int viewX_ = view_.lastTouchX;
				int viewY_ = view_.lastTouchY;
				int viewW_ = VIEW_W;
				int viewH_ = VIEW_H - 22;
				if (viewY_ < VIEW_Y + 24)
				{
					left_ = true;
				}
				if (viewX_ > VIEW_X + viewW_ - 24)
				{
					right_ = true;
				}
				if (viewY_ > VIEW_Y + viewH_ - 24)
				{
					down_ = true;
				}
				if (viewX_ < VIEW_X + 24)
				{
					up_ = true;
				}
				fixedForNormalFlowers = (left_ || right_ || down_ || up_);
			}
			// Two-flag pairs give diagonal steps with dy half of diff_; with diff_ 8, right and
			// down give (8, 4). A single flag moves offset_ along one axis.
			if (right_ && left_)
			{
				dx_ = diff_ / 1;
				dy_ = -diff_ / 2;
			}
			else if (right_ && down_)
			{
				dx_ = diff_ / 1;
				dy_ = diff_ / 2;
			}
			else if (up_ && left_)
			{
				dx_ = -diff_ / 1;
				dy_ = -diff_ / 2;
			}
			else if (up_ && down_)
			{
				dx_ = -diff_ / 1;
				dy_ = diff_ / 2;
			}
			else if (left_)
			{
				dy_ = -offset_;
			}
			else if (down_)
			{
				dy_ = offset_;
			}
			else if (right_)
			{
				dx_ = offset_;
			}
			else if (up_)
			{
				dx_ = -offset_;
			}
			int check_x_;
			int check_y_;
			if (mode_ == 1)
			{
				check_x_ = mapCursorX_;
				check_y_ = mapCursorY_;
			}
			else
			{
				int[] cursorPos = apdat_.player_.GetCursor();
				check_x_ = cursorPos[0];
				check_y_ = cursorPos[1];
			}
			int old_x_ = check_x_;
			int old_y_ = check_y_;
			// With no input, the press count resets and touch inertia runs. Speed is added to a
			// fractional accumulator and divided by 1.75, and components under 0.5 are zeroed.
			// Only whole units move, and the remainder is kept for the next call.
			if (dx_ == 0 && dy_ == 0)
			{
				cursorPressCnt_ = 0;
				if (touchCameraSpeed_.GetX() != 0 || touchCameraSpeed_.GetZ() != 0)
				{
					touchCameraDecimal_.Add(touchCameraSpeed_);
					touchCameraSpeed_.Set(touchCameraSpeed_.GetX() / 1.75f, 
						touchCameraSpeed_.GetY() / 1.75f, touchCameraSpeed_.GetZ
						() / 1.75f);
					if (java.lang.JMath.Abs(touchCameraSpeed_.GetX()) < 0.5f
						)
					{
						touchCameraSpeed_.SetX(0);
					}
					if (java.lang.JMath.Abs(touchCameraSpeed_.GetZ()) < 0.5f
						)
					{
						touchCameraSpeed_.SetZ(0);
					}
					dx_ = (int)touchCameraDecimal_.GetX();
					dy_ = (int)touchCameraDecimal_.GetZ();
					touchCameraDecimal_.Add(-dx_, 0, -dy_);
					if (IsBuildState())
					{
						int[] currentPos_ = apdat_.player_.GetCursor();
						int[] revisionValue_ = AddBuildCursor(currentPos_[0], currentPos_[1], dx_, dy_);
						if (revisionValue_ != null)
						{
							SetCursor(currentPos_[0] + revisionValue_[0], currentPos_[1] + revisionValue_[1
								]);
						}
						else
						{
							SetCursor(currentPos_[0] + dx_, currentPos_[1] + dy_);
						}
					}
					else
					{
						SetCameraPosition(camX_ + dx_, camY_ + dy_);
					}
					// Returns early, so cursorHideWait_ is not updated on inertial frames.
					return true;
				}
			}
			else
			{
				cursorPressCnt_++;
				// Edge scrolling moves the cursor and camera together, both clamped to the map's
				// bounding box.
				if (fixedForNormalFlowers)
				{
					game.map.MapBase map_ = apdat_.player_.GetCurrentMap();
					int cursorMaxX_ = map_.bboxX_ + map_.bboxW_;
					int cursorMaxY_ = map_.bboxY_ + map_.bboxH_;
					int[] currentPos_ = apdat_.player_.GetCursor();
					int ncx_ = main.AppData.Clamp(currentPos_[0] + dx_, map_.bboxX_, cursorMaxX_);
					int ncy_ = main.AppData.Clamp(currentPos_[1] + dy_, map_.bboxY_, cursorMaxY_);
					apdat_.player_.SetCursor(ncx_, ncy_);
					camX_ = main.AppData.Clamp(camX_ + dx_, map_.viewX_, cursorMaxX_ - GetGameWidth
						());
					camY_ = main.AppData.ClampMin(camY_ + dy_, map_.viewY_);
					camY_ = main.AppData.ClampMax(camY_, cursorMaxY_ - GetGameHeight());
				}
				else
				{
					// touchCursorRevision_ first recenters the cursor on the camera view, once,
					// before the step is applied.
					if (touchCursorRevision_)
					{
						SetCursor(camX_ + GetGameWidth() / 2, camY_ + GetGameHeight() / 2);
						touchCursorRevision_ = false;
					}
					SetCursor(check_x_ + dx_, check_y_ + dy_);
				}
				// Key or edge movement cancels any leftover touch inertia.
				touchCameraSpeed_.Set(0, 0, 0);
			}
			if (mode_ == 1)
			{
				check_x_ = mapCursorX_;
				check_y_ = mapCursorY_;
			}
			else
			{
				int[] cursorPos = apdat_.player_.GetCursor();
				check_x_ = cursorPos[0];
				check_y_ = cursorPos[1];
			}
			bool isCursorMove_ = old_x_ != check_x_ || old_y_ != check_y_;
			// A move keeps the cursor shown for 40 calls. Otherwise the wait counts down to 0, and
			// DrawDeck reads it to decide whether to show the cursor.
			if (isCursorMove_)
			{
				cursorHideWait_ = 40;
			}
			else
			{
				cursorHideWait_ = main.AppData.ClampMin(cursorHideWait_ - 1, 0);
			}
			return isCursorMove_;
		}

		/// <summary>
		/// Inside the bounding box, returns the requested step if the target is still inside, else
		/// {0,0}. Outside, it ignores the step and returns the shift back to the nearest edge. With
		/// bbox x 0..100 and x 110, revisionX_ is -10.
		/// </summary>
		private int[] AddBuildCursor(int x, int y, int addX, int addY)
		{
			game.map.MapBase map_ = apdat_.player_.GetCurrentMap();
			if (BririlinMath.CheckHitPointRect(x, y, map_.bboxX_, map_.bboxY_, map_.bboxW_, map_
				.bboxH_))
			{
				if (BririlinMath.CheckHitPointRect(x + addX, y + addY, map_.bboxX_, map_.bboxY_, map_
					.bboxW_, map_.bboxH_))
				{
					return new int[] { addX, addY };
				}
				return new int[2];
			}
			int revisionX_ = 0;
			int revisionY_ = 0;
			if (x < map_.bboxX_)
			{
				revisionX_ = map_.bboxX_ - x;
			}
			if (map_.bboxX_ + map_.bboxW_ < x)
			{
				revisionX_ = (map_.bboxX_ + map_.bboxW_) - x;
			}
			if (y < map_.bboxY_)
			{
				revisionY_ = map_.bboxY_ - y;
			}
			if (map_.bboxY_ + map_.bboxH_ < y)
			{
				revisionY_ = (map_.bboxY_ + map_.bboxH_) - y;
			}
			return new int[] { revisionX_, revisionY_ };
		}

		/// <summary>
		/// script_ entries are int arrays with a kind code first: 0 event, 1 wait, 2 scene, 3 fade,
		/// 4 change form, 5 special. This peeks without removing and gives null when empty.
		/// </summary>
		public int[] GetFirstScript()
		{
			if (script_.Size() == 0)
			{
				return null;
			}
			return (int[])script_.FirstElement();
		}

		public void ClearScript()
		{
			script_.RemoveAllElements();
		}

		public void AddCommandWait(int wait)
		{
			script_.AddElement(new int[] { 1, wait });
		}

		public void AddCommandEvent(int evtId)
		{
			script_.AddElement(new int[] { 0, evtId });
		}

		public void AddCommandScene(int on)
		{
			script_.AddElement(new int[] { 2, on });
		}

		public void AddCommandFade(int fadeType)
		{
			script_.AddElement(new int[] { 3, fadeType });
		}

		public void AddCommandChangeForm(int formId)
		{
			script_.AddElement(new int[] { 4, formId });
		}

		/// <summary>
		/// A null arg is treated as empty and gives just {5}. Otherwise the args follow the code 5
		/// in their original order.
		/// </summary>
		public void AddCommandSpecial(int[] arg)
		{
			if (arg == null)
			{
				arg = new int[0];
			}
			int[] newArg_ = new int[arg.Length + 1];
			newArg_[0] = 5;
			if (arg.Length > 0)
			{
				java.lang.JSystem.Arraycopy(arg, 0, newArg_, 1, arg.Length);
			}
			script_.AddElement(newArg_);
		}
	}
}
