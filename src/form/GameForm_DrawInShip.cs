/*
 * Draws the inside of a ship map for the game form. DrawInShip registers map chips, in-view humans
 * and merchants, and effects into a z-sorted list, draws them in depth order, and then layers
 * build previews, range highlights, status icons, cursors and a focus marker on top, chosen by
 * state_. SetHumanViewArea sets the isViewArea_ flags that DrawInShip reads when deciding which
 * characters to register and draw. DrawBottomChipInfo and DrawChipInfoBarOffSet share two
 * five-frame open and close counters that slide an info bar in and out. DrawChipInfo draws that
 * bar with the hovered building's name, floor, resident, knowledge icon and harvest progress.
 */
using System;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using ext.util;
using data;
using game;
using game.map;
using java.util;
using main;
using String = System.String;


namespace form
{
	public partial class GameForm : MyFormBase
	{
		
		/// <summary>
		/// Every drawing call below is clipped to the view rectangle until ClearClip at the end.
		/// The offsets scroll the map, so each chip draw position is shifted by ofsX and ofsY.
		/// </summary>
		public void DrawInShip(Graphics g, bool quality, bool noScene, ShipInMap map, ShipInChip curChip, int ofsX, int ofsY)
		{
			g.SetClip(VIEW_X, VIEW_Y, VIEW_W, VIEW_H);
			map.SetDrawArea(VIEW_X, VIEW_Y, VIEW_W, VIEW_H, -ofsX, -ofsY);
			// Registering must happen before Zsort(0) at the sort step, because the sort only
			// orders what has already been added to the list.
			map.RegistZSort(ofsX, ofsY);
			// humans_ is an array of Vectors. Only humans on this map whose isViewArea_ flag was
			// set are registered. Their index within their own Vector is passed along with them.
			for (int i = 0; i < apdat_.humans_.Length; i++)
			{
				Vector humans = apdat_.humans_[i];
				for (int j = 0; j < humans.Size(); j++)
				{
					Human human = (Human)humans.ElementAt(j);
					if (map != human.map_ || !human.isViewArea_)
					{
						continue;
					}
					human.RegistZSort(map, j, ofsX, ofsY);
				}
			}
			for (int i = 0; i < apdat_.merchants_.Size(); i++)
			{
				Merchant merchant = apdat_.merchants_.ElementAt(i);
				if (merchant.map_ != map || !merchant.isViewArea_)
				{
					continue;
				}
				merchant.RegistZSort(map, i, ofsX, ofsY);
			}
			apdat_.RegistZSortEffect(map, ofsX, ofsY);
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);
			// The quality path adds two extra passes over the sorted list under render mode 1.
			// Each pass is followed by a reset to mode 0, so later drawing is unaffected.
			if (quality)
			{
				g.SetRenderMode(1, 96, 159);
				apdat_.DrawZSortObjects(g, 0, 0x8, false);
				g.SetRenderMode(0, 255, 0);
				g.SetRenderMode(1, 96, 159);
				apdat_.DrawZSortObjects(g, 0, 268435456, false);
				g.SetRenderMode(0, 255, 0);
			}
			g.SetClip(VIEW_X, VIEW_Y, VIEW_W, VIEW_H);
			// This second pass runs after the sorted scene is drawn, so each character's DrawOpt
			// output sits above all z-sorted objects. The same map and view filter is applied
			// here.
			for (int i = 0; i < apdat_.humans_.Length; i++)
			{
				Vector humans = apdat_.humans_[i];
				for (int j = 0; j < humans.Size(); j++)
				{
					Human human = (Human)humans.ElementAt(j);
					if (human.map_ != map || !human.isViewArea_)
					{
						continue;
					}
					human.DrawOpt(g, ofsX, ofsY);
				}
			}
			for (int i = 0; i < apdat_.merchants_.Size(); i++)
			{
				Merchant merchant = apdat_.merchants_.ElementAt(i);
				if (merchant.map_ != map || !merchant.isViewArea_)
				{
					continue;
				}
				merchant.DrawOpt(g, ofsX, ofsY);
			}
			errLine_ = 9;
			// flag controls whether the build overlays below may appear. In state 0 they are
			// suppressed while the camera is tracking or a focus target exists.
			bool flag = curChip != null;
			if (flag)
			{
				if (state_ == 0)
				{
					if (trackingFocus_ || focus_ != null)
					{
						flag = false;
					}
				}
				else if (state_ == 1 || state_ == 6)
				{
					// The blink counter wraps at 20 in state 1 and at 30 in state 6. In state 1
					// the preview shows while the counter is below 10, so it is 10 frames on and
					// 10 off. In state 6 the check constructBlinkWait_/15%2==0 gives frames 0–14
					// on and 15–29 off.
					constructBlinkWait_ = (constructBlinkWait_ + 1) % ((state_ != 1) ? 0x1E : 0x14);
				}
				if (IsBuildState())
				{
					// buildTouchFrame_ cycles 0–19 and drives the pulsing cursor scale and fade
					// further down.
					buildTouchFrame_ = (buildTouchFrame_ + 1) % 0x14;
				}
			}
			errLine_ = 0xA;
			ShipInChipModel model = null;
			// model records which model is being previewed, so the area-effect icons below are
			// drawn only for that model.
			if (flag && buildNo_ != -1 && state_ == 1 && constructBlinkWait_ < 0xA && curChip != null)
			{
				ShipInChipModel shipInChipModel = apdat_.shipInChipModel_[buildNo_];
				DrawCrewActArea(g, map, shipInChipModel, curChip, ofsX, ofsY);
				DrawBuildPreview(g, shipInChipModel, curChip.GetDrawX() + ofsX, curChip.GetDrawY() + ofsY);
				model = shipInChipModel;
			}
			errLine_ = 0xB;
			if (flag && state_ == 6 && replaceModel_ != -1 && constructBlinkWait_ / 15 % 2 == 0 && curChip != null)
			{
				ShipInChipModel shipInChipModel = apdat_.shipInChipModel_[replaceModel_];
				DrawCrewActArea(g, map, shipInChipModel, curChip, ofsX, ofsY);
				shipInChipModel.Draw(g, curChip.GetDrawX() + ofsX, curChip.GetDrawY() + ofsY);
				model = shipInChipModel;
			}
			// GetDestructRect returns {x, y, width, height} in chip units. Each cell inside it is
			// marked. Cells outside the mapchips_ bounds are skipped by Lib.CheckLength.
			if (state_ == 8 && buildRoadStartX_ != -1)
			{
				int[] array = GetDestructRect();
				ShipInChip[][] array2 = map.mapchips_;
				for (int i = array[1]; i < array[1] + array[3]; i++)
				{
					for (int j = array[0]; j < array[0] + array[2]; j++)
					{
						if (!Lib.CheckLength(array2, j, i))
						{
							continue;
						}
						int[] isometric = map.GetIsometric(j, i);
						apdat_.resGame_.DrawSeb(g, (float)(isometric[0] + ofsX), (float)(isometric[1] + ofsY), 71, 0);
					}
				}
			}
			// model is set only when curChip is non-null, so curChip is safe to read here. For
			// each nearby building returned by GetCircleChip, an icon is drawn for each area
			// effect whose first value equals that building's paramType_, but only on param-up
			// chips.
			if (model != null && apdat_.save_.ints[14] == 0)
			{
				Vector vector = new Vector();
				map.GetCircleChip((ShipInBuild)null, (int)curChip.GetAX(), (int)curChip.GetAY(), vector);
				for (int j = 0; j < vector.Size(); j++)
				{
					ShipInBuild building = (ShipInBuild)vector.ElementAt(j);
					for (int k = 0; k < model.areaEffect_.Length; k++)
					{
						int[] array3 = XInt.ToArray(model.areaEffect_[k]);
						ShipInChipModel model2 = building.GetModel();
						if (array3[0] != (int)model2.paramType_ || !model2.IsParamUpChip())
						{
							continue;
						}
						ShipInChip parentChip = building.parentChip_;
						// The icon anchor is the parent chip's draw X plus 24 (30+2-8) and its
						// draw Y minus 16. The param icon sits 4 px left of that point and the
						// second sprite 8 px right of it.
						int num = parentChip.GetDrawX() + ofsX + 30 + 2 - 8;
						int num2 = parentChip.GetDrawY() + ofsY - 16;
						ShipInChipModel.DrawParamIcon(g, array3[0], num - 4, num2);
						apdat_.resCom_.DrawSeb(g, (float)(num + 10 - 2), (float)(num2 + 3), 30, 14);
					}
				}
			}
			if (apdat_.save_.ints[14] == 0)
			{
				// In build-related states 1, 2, 5 and 6, each bedroom with a resident gets an
				// icon. Its frame index is 0 when the resident IsForce() and 1 otherwise.
				if (this.state_ == 1 || this.state_ == 6 || this.state_ == 5 || this.state_ == 2)
				{
					for (int j = 0; j < map.bedRoomChips_.Size(); j++)
					{
						ShipInChip chip = (ShipInChip)map.bedRoomChips_.ElementAt(j);
						Human humanForBed = chip.building_.GetHouseHuman();
						if (humanForBed == null)
						{
							continue;
						}
						int num = chip.GetDrawX() + ofsX + 13;
						int num2 = chip.GetDrawY() + ofsY + 2;
						ResourceManager resWindow_ = apdat_.resWindow_;
						Graphics g2 = g;
						float x = (float)num;
						float y = (float)num2;
						int frame = 32;
						int index;
						if (humanForBed.IsForce())
						{
							index = 0;
						}
						else
						{
							index = 1;
						}
						resWindow_.DrawSeb(g2, x, y, frame, index);
					}
				}
			}
			errLine_ = 0xC;
			if (state_ == 1)
			{
				ShipInChipModel shipInChipModel = apdat_.shipInChipModel_[buildNo_];
				// When noNumLimit_ is 1, the model's count is drawn 71 px right of and 14 px above
				// the cursor chip.
				if (curChip != null && (int)shipInChipModel.noNumLimit_ == 1)
				{
					apdat_.DrawNumImage(g, 54, ":", (long)shipInChipModel.GetNum(), string.Empty, curChip.GetDrawX() + 60 + 11 + ofsX, curChip.GetDrawY() - 14 + ofsY, 2, 4);
				}
			}
			if (state_ == 5 || (state_ == 2 && buildRoadStartX_ != -1))
			{
				Vector buildRoadList = GetBuildRoadList();
				for (int j = 0; j < buildRoadList.Size(); j++)
				{
					int[] array = (int[])buildRoadList.ElementAt(j);
					// mapchips_ is indexed [y][x], so array[1] selects the row and array[0] the
					// column.
					ShipInChip shipInChip = (ShipInChip)map.mapchips_[array[1]][array[0]];
					int num = shipInChip.GetDrawX() + ofsX;
					int num2 = shipInChip.GetDrawY() + ofsY;
					apdat_.resGame_.DrawSeb(g, (float)num, (float)num2, 71, 0);
				}
			}
			bool flag2 = true;
			// The cursor is drawn only when this form is topmost and nothing is focused. flag2 is
			// always true here.
			if (apdat_.IsTopForm(this) && focus_ == null)
			{
				if (flag2)
				{
					if ((state_ == 0 || state_ == 1 || state_ == 2 || state_ == 5 || state_ == 6 || state_ == 8) && curChip != null)
					{
						bool flag3 = false;
						switch (state_)
						{
						case 2:
							// In state 2 the cursor blinks every 8 loop ticks: it is visible while
							// loopCounter_/8 is even.
							flag3 = (loopCounter_ / 8 % 2 == 0);
							break;
						case 6:
							flag3 = true;
							break;
						default:
							// In the other states the cursor is shown while the hide timer is
							// running, a drag is active, or a build state is on. Only state 0 uses
							// this flag. States 1, 5 and 6 draw the cursor regardless of it.
							flag3 = (0 < cursorHideWait_ || drugEndPos_ != null || drugPos_ != null || IsBuildState());
							break;
						}
						if (state_ == 0)
						{
							if (flag3)
							{
								// The animation frame advances once every 8 loop ticks and wraps
								// at the sprite's frame count.
								int num3 = loopCounter_ / 8 % apdat_.resGame_.seb[11].GetMaxFrame();
								apdat_.resGame_.DrawSeb(g, (float)(curChip.GetDrawX() + ofsX), (float)(curChip.GetDrawY() + ofsY), 11, num3);
							}
						}
						else if (state_ == 1 || state_ == 5 || state_ == 6)
						{
							int num3 = loopCounter_ / 8 % apdat_.resGame_.seb[11].GetMaxFrame();
							// num4 is buildTouchFrame_ shifted by 14 in the 20-frame cycle. The
							// scale 1.1+0.02·num4 grows from 1.1 to 1.48 while Graph.Easing moves
							// alpha between 128 and 0. For example, buildTouchFrame_=6 gives
							// num4=0 and scale 1.1, and buildTouchFrame_=5 gives num4=19 and scale
							// 1.48.
							int num4 = (buildTouchFrame_ + 14) % 0x14;
							apdat_.resGame_.DrawSeb(g, (float)(curChip.GetDrawX() + ofsX), (float)(curChip.GetDrawY() + ofsY), 11, num3);
							int[] sprite = apdat_.resGame_.seb[11].GetSprite(num3, 0);
							float num5 = 1.1f + ((float)num4) * 0.02f;
							int num6 = Graph.Easing(128, 0, 0x14, num4, 0);
							int num7 = (int)(sprite[4] * num5);
							int num8 = (int)(sprite[5] * num5);
							g.SetRenderMode(1, num6);
							int num9 = curChip.GetDrawX() + ofsX;
							int num10 = curChip.GetDrawY() + ofsY;
							// Shifting by half the size difference keeps the enlarged copy centred
							// on the chip. For example, a width of 60 scaled to 66 is drawn 3 px
							// further left.
							apdat_.DrawSebScale(g, num9 + (sprite[4] - num7) / 2, num10 + (sprite[5] - num8) / 2, apdat_.resGame_.seb[11], num3, num7, num8);
							g.SetRenderMode();
							if (state_ == 6)
							{
								apdat_.resCom_.DrawSeb(g, (float)(curChip.GetDrawX() + ofsX + 18), (float)(curChip.GetDrawY() + ofsY - 20), 57);
							}
						}
						else if (state_ == 2 || state_ == 8)
						{
							// While a road or demolition drag has started, the same pulse is
							// applied to frame 0 of sprite set 0, followed by the plain cursor.
							if (buildRoadStartX_ != -1)
							{
								int num4 = (buildTouchFrame_ + 14) % 0x14;
								int[] sprite = apdat_.resGame_.seb[0].GetSprite(0, 0);
								float num11 = 1.1f + ((float)num4) * 0.02f;
								int num6 = Graph.Easing(128, 0, 0x14, num4, 0);
								int num7 = (int)(sprite[4] * num11);
								int num8 = (int)(sprite[5] * num11);
								g.SetRenderMode(1, num6);
								int num9 = curChip.GetDrawX() + ofsX;
								int num10 = curChip.GetDrawY() + ofsY;
								apdat_.DrawSebScale(g, num9 + (sprite[4] - num7) / 2, num10 + (sprite[5] - num8) / 2, apdat_.resGame_.seb[0], 0, num7, num8);
								g.SetRenderMode();
							}
							apdat_.resGame_.DrawSeb(g, (float)(curChip.GetDrawX() + ofsX), (float)(curChip.GetDrawY() + ofsY), 0, 0);
						}
					}
				}
			}
			// The pointer icon uses frame 0 when placement is possible and frame 1 when it is not.
			// It is drawn only while dragging or while the hide timer runs, and only when not
			// tracking.
			if (flag2 && apdat_.IsTopForm(this))
			{
				if (cursorHideWait_ > 0 || drugPos_ != null || drugEndPos_ != null)
				{
					if (!trackingFocus_)
					{
						if (noScene)
						{
							if (focus_ == null || (focus_ != null && cameraMode_ == 0))
							{
								int frame = 0;
								if (state_ == 1 || state_ == 2)
								{
									ShipInChipModel shipInChipModel = apdat_.shipInChipModel_[buildNo_];
									// flag4 checks whether the selected build model fits at the
									// cursor chip on this map.
									bool flag4 = curChip != null && map.CheckBuild(shipInChipModel, curChip.GetAX(), curChip.GetAY());
									if (curChip == null)
									{
										frame = 1;
									}
									else if (state_ == 1 && !flag4)
									{
										frame = 1;
									}
									else if (state_ == 2 && !curChip.IsDestruct())
									{
										frame = 1;
									}
								}
								// While buildEffectWait_ is counting down after a build, the
								// pointer is forced back to frame 0.
								if (state_ == 1 && buildEffectWait_ > 0)
								{
									frame = 0;
								}
								// A replacement is marked invalid if the chip rejects the model,
								// if the target is the original spot (same level and coordinates),
								// or if the map check fails.
								if (state_ == 6 && replaceModel_ != -1)
								{
									if (curChip != null && !curChip.CheckBuild(apdat_.shipInChipModel_[replaceModel_]))
									{
										frame = 1;
									}
									if (curChip != null && replaceLevel_ == map.level_ && replaceX_ == curChip.GetAX() && replaceY_ == curChip.GetAY())
									{
										frame = 1;
									}
									if (curChip != null && replaceModel_ != -1 && !map.CheckBuild(apdat_.shipInChipModel_[replaceModel_], curChip.GetAX(), curChip.GetAY()))
									{
										frame = 1;
									}
								}
								else if (state_ == 6 && replaceModel_ == -1 && curChip != null && (curChip.GetModel() == null || curChip.GetModel().buildNone_ == 0 || curChip.GetModel().type_ == 0))
								{
									// With no replacement chosen yet, the pointer is marked
									// invalid over a chip with no model, or with buildNone_ or
									// type_ equal to 0.
									frame = 1;
								}
								int[] drugPos = GetDrugPos();
								apdat_.resCom_.DrawSeb(g, (float)(drugPos[0] + ofsX), (float)(drugPos[1] + ofsY), 1, frame);
							}
						}
					}
				}
			}
			if (focus_ != null)
			{
				int[] drawPos = focus_.GetDrawPos();
				// The focus marker is placed 30 px above the top of the focused object, using
				// GetHeight()[0] as the height.
				apdat_.resCom_.DrawSeb(g, (float)(drawPos[0] + ofsX), (float)(drawPos[1] - 30 + ofsY - focus_.GetHeight()[0]), 2);
			}
			g.ClearClip();
		}
		
		/// <summary>
		/// Only models with type_ 4 show this area, and only while save_.ints[14] is 0. Every chip
		/// within distance 14 of the cursor is tinted, and the tint weakens with distance.
		/// </summary>
		private void DrawCrewActArea(Graphics g, ShipInMap map, ShipInChipModel model, ShipInChip curChip, int ofsX, int ofsY)
		{
			if (model == null || map == null || curChip == null)
			{
				return;
			}
			if (model.type_ == 4 && apdat_.save_.ints[14] == 0)
			{
				ShipInChip[][] array = map.mapchips_;
				int chipX = curChip.GetAX();
				int chipY = curChip.GetAY();
				for (int i = 0; i < array.Length; i++)
				{
					for (int j = 0; j < array[i].Length; j++)
					{
						int num3 = (int)Lib.Length(chipX, chipY, j, i);
						if (0 < 75 - num3 * 5)
						{
							// The isometric position is x=(j−i)·30 and y=(i+j)·15 before
							// scrolling.
							int num4 = j * 30 - i * 30;
							int num5 = i * 15 + j * 15;
							int num6 = 100 - Lib.GetRatio(num3 * 5, 75);
							// The percentage is truncated to a multiple of 10 before being turned
							// into alpha, so the fade happens in bands. For example, 87 becomes
							// 80, which gives alpha 204.
							num6 = num6 / 10 * 10;
							Lib.SetAlpha(g, 255 * num6 / 100);
							apdat_.resGame_.DrawSeb(g, (float)(num4 + ofsX), (float)(num5 + ofsY), 71, 0);
							Lib.ClearAlpha(g);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// While the cursor is shown or dragging over a building, the open counter runs. For 5
		/// frames the bar offset eases from 22 to 0 (sliding in), then stays at 0. Otherwise the
		/// close counter eases it from 0 to 22 and then stops drawing. Each counter is clamped at
		/// 5.
		/// </summary>
		private void DrawBottomChipInfo(Graphics g, int ofsX, int ofsY, ShipInChip chip)
		{
			if (0 < cursorHideWait_ || drugPos_ != null || drugEndPos_ != null)
			{
				if (chip != null && chip.building_ != null)
				{
					drawBottomChipInfoCloseFrame_ = 0;
					drawBottomChipInfoOpenFrame_++;
					if (drawBottomChipInfoOpenFrame_ <= 5)
					{
						DrawChipInfo(g, chip, ofsX, ofsY, Graph.Easing(22, 0, 5, drawBottomChipInfoOpenFrame_, 80));
						return;
					}
					drawBottomChipInfoOpenFrame_ = 5;
					DrawChipInfo(g, chip, ofsX, ofsY, 0);
					return;
				}
			}
			drawBottomChipInfoOpenFrame_ = 0;
			drawBottomChipInfoCloseFrame_++;
			if (drawBottomChipInfoCloseFrame_ <= 5)
			{
				DrawChipInfo(g, chip, ofsX, ofsY, Graph.Easing(0, 22, 5, drawBottomChipInfoCloseFrame_, 80));
				return;
			}
			drawBottomChipInfoCloseFrame_ = 5;
		}
		
		/// <summary>
		/// The result is −22 when fully open and 0 when fully closed, based on the same counters.
		/// Its open test looks only at cursorHideWait_ and the building, not at the drag positions.
		/// </summary>
		private int DrawChipInfoBarOffSet()
		{
			ChipBase chip = GetCursorChip();
			if (chip is ShipInChip)
			{
				ShipInChip chip2 = (ShipInChip)chip;
				if (0 < cursorHideWait_ && chip2.building_ != null)
				{
					return Graph.Easing(22, 0, 5, drawBottomChipInfoOpenFrame_, 80) - 22;
				}
				return Graph.Easing(0, 22, 5, drawBottomChipInfoCloseFrame_, 80) - 22;
			}
			return 0;
		}
		
		/// <summary>
		/// The drawing origin is moved to the bottom band, 240 px tall, where the bar is 22 px tall
		/// and barOffset pushes it down. The original origin is restored in finally.
		/// </summary>
		private void DrawChipInfo(Graphics g, ShipInChip chip, int ofX, int ofY, int barOffset)
		{
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			g.SetOrigin(view_.GetSideSoftWidth(false), view_.GetGameHeight() - 240);
			int num = 22;
			int wOff = 0;
			int num2 = 240 - num + barOffset;
			int num3 = view_.GetGameWidth() - view_.GetSideSoftWidth(false) * 2;
			// The bar's resulting Y is published through the static MyFormBase.BAR_OFF_Y.
			MyFormBase.BAR_OFF_Y = num2;
			float sideViewRatio = GetSideViewRatio();
			int num4 = 0;
			// With a side view, the bar is scaled by the ratio inside a local coordinate space,
			// fixed at 240 px wide. Text is then nudged down 1 px through num4.
			if (0f < sideViewRatio)
			{
				num2 += (int)((float)num * (1f - sideViewRatio)) + 1;
				g.PushMatrix(Matrix.Scale(sideViewRatio, sideViewRatio, 0f, 0f));
				g.BeginLocalCoordination(ref wOff, ref num2);
				num3 = 240;
				num4 = 1;
			}
			try
			{
				Lib.DrawWide(g, apdat_.resGame_, 9, 0, num2, num3);
				if (chip != null)
				{
					if (chip.building_ != null)
					{
						g.SetColor(0xFF, 0xFF, 0xFF);
						// The font spec strings and the order of floor label and building name
						// both differ when AppData.isTH() is true.
						string fstr = (!AppData.isTH()) ? "8,-2,+2" : "10,-2,+1";
						// One of two labels is chosen depending on whether the player's
						// shipStorey_ is 2.
						string text = ((apdat_.player_.shipStorey_ != 2) ? Language.TranslateText("\u4E0B\u968E", true) : Language.TranslateText("\u4E0A\u968E", true));
                        string text2;
                        if (main.AppData.isTH()) {
                            text2 = chip.GetModel().name_ + " " + text;
                        } else {
                            text2 = text + " " + chip.GetModel().name_;
                        }
                        g.DrawString(LF(fstr), text2, 8f, (float)(GetBarY(223 + barOffset) + num4));
						Human humanForBed = chip.building_.GetHouseHuman();
						if (humanForBed != null)
						{
							ResourceManager resWindow_ = apdat_.resWindow_;
							Graphics g2 = g;
							float x = (float)(92 - ((!Jp()) ? 2 : 0));
							float y = (float)GetBarY(224 + barOffset);
							int frame = 32;
							int index;
							if (humanForBed.IsForce())
							{
								index = 0;
							}
							else
							{
								index = 1;
							}
							resWindow_.DrawSeb(g2, x, y, frame, index);
							// The resident's portrait is clipped to a 26×17 box. It shifts 2 px
							// right when Jp() is false.
							g.SetClip((float)(123 + ((!Jp()) ? 2 : 0)), (float)GetBarY(220 + barOffset), 26f, 17f);
                            if (humanForBed.crew_ is Character)
                            {
                                humanForBed.crew_.Draw(g, 135 + ((!Jp()) ? 2 : 0), GetBarY(243 + barOffset), 0, 61, 0);
                            }
                            else if (humanForBed.crew_ is Monster)
                            {
                                // Monsters are lowered by the EnemyModel.SIZE_OFF entry for their
                                // model's size_.
                                humanForBed.crew_.Draw(g, 135 + ((!Jp()) ? 2 : 0), GetBarY(238 + barOffset + EnemyModel.SIZE_OFF[((Monster)humanForBed.crew_).GetModel().size_]), 0, 2, 0);
                            }

							g.ClearClip();
							int x2 = 149;
							int num5 = GetBarY(223 + barOffset);
							int width = 88;
							int height = 14;
							// The resident's name is clipped to 88×14 so long names cannot overrun
							// the bar.
							g.SetClip(x2, num5, width, height);
							g.SetColor(0xFF, 0xFF, 0xFF);
							fstr = ((!AppData.isTH()) ? "8,,+2" : "10,,+1");
							g.DrawString(LF(fstr), humanForBed.crew_.GetName(), (float)(149 + ((!Jp()) ? 2 : 0)), (float)(GetBarY(224 + barOffset) + num4));
							g.ClearClip();
						}
						int num6 = 0;
						if (chip.GetModel().IsGetKnowChip())
						{
							fstr = ((!AppData.isTH()) ? "8,+5,+2" : "10,+5,+1");
							g.DrawString(LF(fstr), LT("\u7372\u5F97\u77E5\u8B58"), (float)ANCRX(212), (float)(GetBarY(225 + barOffset - 2) + num4), 4);
							AppData.DrawKnowIcon(g, (int)chip.GetModel().getKnow_[0], ANCRX(220), GetBarY(225 + barOffset - 2 - 1));
							// When a knowledge icon is shown, num6 moves the harvest label and
							// meter 80 px left so both fit.
							num6 = -80;
						}
						if (chip.GetModel().IsHarvestChip())
						{
							g.SetColor(0xFF, 0xFF, 0xFF);
							fstr = ((!AppData.isTH()) ? "8,+3,+2" : "10,+3,+1");
							g.DrawString(LF(fstr), LT("\u53CE\u7A6B\u307E\u3067"), (float)ANCRX(204 + num6), (float)(GetBarY(225 + barOffset - 2) + num4), 4);
							// The meter shows harvestWorkTime_ as a ratio of the model's
							// harvestTime_.
							Lib.DrawMater(g, 29, ANCRX(208 + num6), GetBarY(225 + barOffset), Lib.GetRatio((long)chip.building_.harvestWorkTime_, (long)(int)chip.GetModel().harvestTime_), null);
						}
					}
				}
			}
			finally
			{
				// This undoes the scale and local coordinates even if drawing throws, so the
				// transform stack stays balanced.
				if (0f < sideViewRatio)
				{
					g.EndLocalCoordination();
					g.PopMatrix();
				}
				g.SetOrigin(originX, originY);
			}
		}
		
		/// <summary>
		/// Each character gets a 40×60 box, centred horizontally on its draw position, whose bottom
		/// edge is at the top of its head (y − GetHeight()[0]). For example, position (100, 200)
		/// with height 50 and no offset gives x 80–120 and y 90–150.
		/// </summary>
		private void SetHumanViewArea(int ofsX, int ofsY)
		{
			int w = GetGameWidth();
			int h = GetGameHeight();
			int w2 = 40;
			int h2 = 60;
			int num = 0;
			for (int x = 0; x < apdat_.humans_.Length; x++)
			{
				Vector allPointHuman = apdat_.humans_[x];
				for (int x2 = 0; x2 < allPointHuman.Size(); x2++)
				{
					Human human = (Human)allPointHuman.ElementAt(x2);
					human.isViewArea_ = false;
					int[] array = human.GetDrawPos();
					int num2 = array[0] - w2 / 2;
					int num3 = array[1] - human.GetHeight()[0] - h2;
					num2 += ofsX;
					num3 += ofsY;
					// Edges are inclusive, so a box that only touches the view counts as visible.
					// Each flag is cleared first, so characters that leave the view are dropped.
					if (num2 <= VIEW_X + w && num3 <= VIEW_Y + h && num2 + w2 >= VIEW_X && num3 + h2 >= VIEW_Y)
					{
						human.isViewArea_ = true;
						num++;
					}
				}
			}
			for (int x = 0; x < apdat_.merchants_.Size(); x++)
			{
				Merchant merchant = apdat_.merchants_.ElementAt(x);
				merchant.isViewArea_ = false;
				int[] array = merchant.GetDrawPos();
				int num2 = array[0] - w2 / 2;
				int num3 = array[1] - merchant.GetHeight()[0] - h2;
				num2 += ofsX;
				num3 += ofsY;
				if (num2 <= VIEW_X + w && num3 <= VIEW_Y + h && num2 + w2 >= VIEW_X && num3 + h2 >= VIEW_Y)
				{
					merchant.isViewArea_ = true;
					num++;
				}
			}
		}
	}
}
