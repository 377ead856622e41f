/*
 * Draws the overlay layer of the main play view: status prompts, labels, signboards and buttons on
 * top of the already rendered map image, with the choice made by form state and the current map's
 * base type. DrawMainArea copies the off-screen game image into the view first. It then takes one
 * of three paths: a ship-interior path for base type 1 (build prompts, drag hints, chip info), a
 * land-map path for base type 2 (city, pirate and net-battle labels), or a wharf/deck path when
 * this form is on top and the type is 0 or 3. The static VIEW_* rectangle, the graphics origin,
 * the clip and the font are all shared with other drawing code, so each is saved and restored
 * around the steps that change it. DrawLandMap is separate: it fills z-sort list 0 with map chips
 * and the current ship, then sorts and draws that list.
 */
using data;

using form;
using game;
using game.map;
using ext.util;
using java.lang;
using java.util;
using bririlin.unity;
using bririlin.unity.graph;
using bririlin.unity.graphics;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using System.Runtime.CompilerServices;
using Balloon = data.Balloon;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		private void DrawMainArea
		(
			Graphics g
		)
		{
			// State 7 shows only the log, so none of the map overlays are drawn.
			if (this.state_ == 7)
			{
				this.DrawLog(g);
				return;
			}
			MapBase currentMap = MyFormBase.apdat_.player_.GetCurrentMap();
			ChipBase cursorChip = this.GetCursorChip();
			// num and num2 turn map coordinates into screen coordinates (view origin minus
			// camera); with VIEW_X 0 and camX_ 100, a chip at map x 150 lands at screen x 50.
			int num = GameForm.VIEW_X - this.camX_;
			int num2 = GameForm.VIEW_Y - this.camY_;
			bool flag = !this.sceneMode_;
			if (this.fadeType_ != -1)
			{
				flag = false;
			}
			bool flag2 = MyFormBase.apdat_.CheckQuality();
			// Fills the view rectangle with the off-screen game buffer, scaling between the view
			// size and the game size.
			g.DrawScaledImage(this.offGameScreen_.Image, GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H, GameForm.VIEW_X, GameForm.VIEW_Y, this.GetGameWidth(), this.GetGameHeight());
			// For base types 0 and 3, sprite 0 of seb entry 99 is stretched across the view unless
			// save slot 6 holds 2.
			if ((currentMap.baseType_ == 0 || currentMap.baseType_ == 3) && MyFormBase.apdat_.save_.ints[6] != 2)
			{
				int[] sprite = MyFormBase.apdat_.resGame_.seb[99].GetSprite(0, 0);
				Image image = MyFormBase.apdat_.resGame_.img[sprite[1]];
				g.DrawScaledImage(image, GameForm.VIEW_X, GameForm.VIEW_Y, this.view_.GetGameWidth() - GameForm.VIEW_X, this.view_.GetGameHeight() - GameForm.VIEW_Y, sprite[2], sprite[3], sprite[4], sprite[5]);
			}
			// The branches below run when this form is not on top or the map is not type 0/3; the
			// else branch handles the top-form wharf/deck case.
			if (!MyFormBase.apdat_.IsTopForm(this) || (currentMap.baseType_ != 0 && currentMap.baseType_ != 3))
			{
				if (currentMap.baseType_ == 1)
				{
					// Drag hint: the frame counter rises by one per draw; alpha stays 255 for 20
					// frames, then eases from 255 toward 0 over the next 20, so frame 30 is
					// partway faded.
					if (this.IsBuildState() && this.view_.CheckFirstTouch(17) && !this.isBuildTrack_ && this.touchBuildDrag_)
					{
						this.touchBuildDragFrame_++;
						int num3 = 255;
						if (this.touchBuildDragFrame_ > 20)
						{
							num3 = Graph.Easing(255, 0, 20, this.touchBuildDragFrame_ - 20, 0);
						}
						// Once alpha reaches 0 the four arrow sprites are no longer drawn, but the
						// edge indicators below still are.
						if (num3 > 0)
						{
							ChipBase shipInChip = this.GetCursorChip();
							if (shipInChip != null)
							{
								g.SetRenderMode(1, num3);
								// The chip position plus the map step offset is taken relative to
								// the camera and scaled by GetScale percent; chip x 200, STEP_X
								// 16, camX_ 100 and scale 150 give VIEW_X + 174.
								int num4 = GameForm.VIEW_X + ((int)shipInChip.GetDrawX() + currentMap.STEP_X - this.camX_) * this.GetScale() / 100;
								int num5 = GameForm.VIEW_Y + ((int)shipInChip.GetDrawY() + currentMap.STEP_Y - this.camY_) * this.GetScale() / 100;
								MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(num4 + 60), (float)(num5 - 30), 68, 0);
								MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(num4 + 60), (float)(num5 + 30), 68, 1);
								MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(num4 - 60), (float)(num5 + 30), 68, 2);
								MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(num4 - 60 - 2), (float)(num5 - 30 - 7), 68, 3);
								// Called with no arguments after the four sprites, so the alpha
								// mode set above covers only them.
								g.SetRenderMode();
							}
						}
						// When the last touch is within 24 px of an edge, that edge gets a bar
						// (seb 70) and an arrow (seb 69), using frame 0 for top, 1 right, 2 bottom
						// and 3 left; the usable height leaves out 22 px.
						int lastTouchX = this.view_.lastTouchX;
						int lastTouchY = this.view_.lastTouchY;
						int w = GameForm.VIEW_W;
						int num6 = GameForm.VIEW_H - 22;
						if (lastTouchY < GameForm.VIEW_Y + 24)
						{
							MyFormBase.apdat_.DrawSebScale(g, GameForm.VIEW_X, GameForm.VIEW_Y, MyFormBase.apdat_.resGame_.seb[70], 0, w, -1);
							MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(GameForm.VIEW_X + w / 2), (float)GameForm.VIEW_Y, 69, 0);
						}
						if (lastTouchX > GameForm.VIEW_X + w - 24)
						{
							MyFormBase.apdat_.DrawSebScale(g, GameForm.VIEW_X + w, GameForm.VIEW_Y, MyFormBase.apdat_.resGame_.seb[70], 1, -1, num6);
							MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(GameForm.VIEW_X + w), (float)(GameForm.VIEW_Y + num6 / 2), 69, 1);
						}
						if (lastTouchY > GameForm.VIEW_Y + num6 - 24)
						{
							MyFormBase.apdat_.DrawSebScale(g, GameForm.VIEW_X, GameForm.VIEW_Y + num6, MyFormBase.apdat_.resGame_.seb[70], 2, w, -1);
							MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(GameForm.VIEW_X + w / 2), (float)(GameForm.VIEW_Y + num6), 69, 2);
						}
						if (lastTouchX < GameForm.VIEW_X + 24)
						{
							MyFormBase.apdat_.DrawSebScale(g, GameForm.VIEW_X, GameForm.VIEW_Y, MyFormBase.apdat_.resGame_.seb[70], 3, -1, num6);
							MyFormBase.apdat_.resGame_.DrawSeb(g, (float)GameForm.VIEW_X, (float)(GameForm.VIEW_Y + num6 / 2), 69, 3);
						}
					}
					// The build-assist button appears only in states 1, 2, 5 and 6.
					if (this.state_ == 1 || this.state_ == 6 || this.state_ == 5 || this.state_ == 2)
					{
						this.DrawBuildAssistButton(g);
					}
					// A focused human takes the place of the chip information panel.
					if (this.focus_ != null)
					{
						this.DrawHumanInfo(g, this.focus_);
						this.DrawDetailsButton(g);
					}
					else
					{
						ChipBase chipBase = cursorChip;
						ShipInChip shipInChip2 = chipBase as ShipInChip;
						if (shipInChip2 != null)
						{
							ShipInMap shipInMap = (ShipInMap)currentMap;
							// States 6, 5, 2 and 8 get a prompt bar with optional price; any other
							// state shows the bottom chip information for the ship chip under the
							// cursor.
							if (this.state_ == 6 || this.state_ == 5 || this.state_ == 2 || this.state_ == 8)
							{
								string text = string.Empty;
								int num7 = 0;
								bool flag3 = false;
								if (this.state_ == 6)
								{
									text = ((this.replaceX_ == -1) ? bririlin.unity.util.Language.TranslateText("交換元を選択してください", true) : bririlin.unity.util.Language.TranslateText("交換先を選択してください", true));
									num7 = 20;
									// The bounds check guards replaceModel_ before it is read;
									// flag3 records whether that model's type is 4, which gates
									// the knowledge icons below.
									if (Lib.CheckLength(MyFormBase.apdat_.shipInChipModel_, this.replaceModel_))
									{
										flag3 = (MyFormBase.apdat_.shipInChipModel_[this.replaceModel_].type_ == 4);
									}
								}
								else if (this.state_ == 5)
								{
									text = bririlin.unity.util.Language.TranslateText("どこから", true) + MyFormBase.apdat_.shipInChipModel_[this.buildNo_].name_ + bririlin.unity.util.Language.TranslateText("を敷きますか", true);
									if (this.buildRoadStartX_ != -1)
									{
										text = bririlin.unity.util.Language.TranslateText("どこまで敷きますか?", true);
									}
									// State 5 shows the road price from GetBuildRoadPrice; state 6
									// uses a fixed 20; states 2 and 8 leave 0, so no price is
									// drawn.
									num7 = this.GetBuildRoadPrice();
								}
								else if (this.state_ == 2)
								{
									if (shipInChip2 != null)
									{
										text = bririlin.unity.util.Language.TranslateText("『", true) + shipInChip2.GetModel().name_ + bririlin.unity.util.Language.TranslateText("』を撤去", true);
									}
									if (this.buildRoadStartX_ != -1)
									{
										text = bririlin.unity.util.Language.TranslateText("どこまで撤去しますか?", true);
									}
								}
								else if (this.state_ == 8)
								{
									text = ((this.buildRoadStartX_ == -1) ? bririlin.unity.util.Language.TranslateText("始点を選択してください", true) : bririlin.unity.util.Language.TranslateText("終点を選択してください", true));
								}
								int originX = g.GetOriginX();
								int originY = g.GetOriginY();
								// The origin moves to the bottom bar, so the coordinates below
								// (around 218–224) are relative to it; finally puts the origin
								// back even if a draw throws.
								g.SetOrigin(this.view_.GetSideSoftWidth(false), this.view_.GetGameHeight() - 240);
								try
								{
									Lib.DrawWide(g, MyFormBase.apdat_.resGame_, 9, 0, 218, this.view_.GetGameWidth() - this.view_.GetSideSoftWidth(false) * 2);
									// The knowledge icons blink: constructBlinkWait_/15 % 2 is 0
									// for counts 0–14 and 1 for 15–29. They are drawn only when
									// save slot 14 is 0 and the model type is 4.
									if (this.state_ == 6 && MyFormBase.apdat_.save_.ints[14] == 0 && flag3 && this.constructBlinkWait_ / 15 % 2 == 0)
									{
										g.SetColor(201, 220, 104);
										Vector knowList = shipInMap.GetKnowList(MyFormBase.apdat_.shipInChipModel_[this.replaceModel_], (ShipInChip)this.GetCursorChip());
										if (knowList != null)
										{
											// The start x depends on the icon count, so three
											// icons pass 187 to ANCRX; each icon is then drawn 17
											// px to the right of the last.
											int num8 = this.ANCRX(220 - knowList.Size() * 17 + 18);
											g.DrawString(MyFormBase.LT("知識"), (float)(num8 - 31 + 24 + 2), 223f, 4);
											for (int i = 0; i < knowList.Size(); i++)
											{
												main.AppData.DrawKnowIcon(g, ((int[])knowList.ElementAt(i))[0], num8, 223);
												num8 += 17;
											}
											Balloon.DrawFukidashi(g, 48, this.ANCRX(180), 222);
										}
									}
									else if (this.state_ == 2)
									{
										g.SetColor(255, 255, 255);
										g.DrawString(text, 8f, 223f);
									}
									else
									{
										g.SetColor(255, 255, 255);
										g.DrawString(text, (float)this.ANCRX(232), 223f, 4);
									}
									// If the player's money is below the price, a balloon is shown
									// and the number is negated before drawing: price 500 with 300
									// money draws -500.
									if (0 < num7)
									{
										if (MyFormBase.apdat_.player_.GetMoney() < num7)
										{
											Balloon.DrawFukidashi(g, 4, 32, 221);
											num7 = -num7;
										}
										MyFormBase.apdat_.resCom_.DrawSeb(g, 10f, 223f, 60);
										Lib.DrawCommaNum(g, (long)num7, 28f, 224f, 1, 1, 0, 1);
									}
								}
								finally
								{
									g.SetOrigin(originX, originY);
								}
							}
							else
							{
								this.DrawBottomChipInfo(g, 0, 0, shipInChip2);
							}
						}
					}
				}
				else if (currentMap.baseType_ == 2)
				{
					// Weak devices return before the try block, so no VIEW_* value has been
					// changed yet and there is nothing to restore.
					if (this.IsWeakDevice())
					{
						return;
					}
					// VIEW_H is a static shared by other drawing code. It is shrunk by 57 for the
					// bottom panel, and the saved width and height are written back in finally.
					int vIEW_W = GameForm.VIEW_W;
					int vIEW_H = GameForm.VIEW_H;
					GameForm.VIEW_H -= 57;
					try
					{
						// The four corner sprites of seb 3 are clipped to the reduced view; the
						// clip is cleared again before the cursor and panel are drawn.
						g.SetClip(GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H);
						MyFormBase.apdat_.resLandMap_.DrawSeb(g, (float)GameForm.VIEW_X, (float)GameForm.VIEW_Y, 3, 0);
						MyFormBase.apdat_.resLandMap_.DrawSeb(g, (float)(GameForm.VIEW_X + this.view_.GetGameWidth()), (float)GameForm.VIEW_Y, 3, 1);
						MyFormBase.apdat_.resLandMap_.DrawSeb(g, (float)GameForm.VIEW_X, (float)(GameForm.VIEW_Y + GameForm.VIEW_H), 3, 2);
						MyFormBase.apdat_.resLandMap_.DrawSeb(g, (float)(GameForm.VIEW_X + this.view_.GetGameWidth()), (float)(GameForm.VIEW_Y + GameForm.VIEW_H), 3, 3);
						g.ClearClip();
						int[] cursor = MyFormBase.apdat_.player_.GetCursor();
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(cursor[0] + num), (float)(cursor[1] + num2), 1, 0);
						Lib.DrawWide(g, MyFormBase.apdat_.resGame_, 17, GameForm.VIEW_X, GameForm.VIEW_Y + GameForm.VIEW_H, this.view_.GetGameWidth());
						LandChip landChip = (LandChip)cursorChip;
						LandMap landMap = (LandMap)currentMap;
						// num9 is the panel's top offset, raised by the battle height only in
						// state 0; num10 centres a 240-wide panel, so a 480-wide game gives 120.
						int num9 = this.view_.GetGameHeight() - 240 - ((this.state_ != 0) ? 0 : MyFormBase.apdat_.player_.GetBattleHeight());
						int num10 = (this.view_.GetGameWidth() - 240) / 2;
						LandChip landChip2 = null;
						if (landChip != null)
						{
							LandArea area = landChip.GetArea();
							g.SetColor(255, 229, 159);
							City city = null;
							// A cursor within one cell of the base on both axes shows the first
							// city in cityList_.
							if (JMath.Abs(landMap.basePos_[0] - landChip.GetAX()) <= 1 && JMath.Abs(landMap.basePos_[1] - landChip.GetAY()) <= 1)
							{
								city = MyFormBase.apdat_.cityList_[0];
								MyFormBase.apdat_.cityList_[0].DrawCityInfo(g, 0 + num10, 80 + num9, this.view_.GetGameWidth(), false);
							}
							else if (area != null && area.clear_ == 1 && area.show_ == 0)
							{
								g.DrawString(area.GetNameA(), (float)(120 + num10), (float)(207 + num9), 2);
							}
							else if (area == null || (area.clear_ == 0 && area.show_ == 0))
							{
								// An unknown or unrevealed area falls back to the chip's own city,
								// and otherwise to a nearby net-battle spot.
								city = landChip.GetCity();
								if (city != null)
								{
									city.DrawCityInfo(g, 0 + num10, 80 + num9, this.view_.GetGameWidth(), false);
								}
								else if (!GameDefines.ISForShenHe)
								{
									int[] netBattlePos = MyFormBase.apdat_.player_.netManager_.GetNetBattlePos();
									// If the net-battle spot is within one cell of the cursor, its
									// chip is kept for the label below. The panel shows the
									// opponent's name, rank and record when data is valid, or the
									// search prompt when it is not.
									LandChip landChip3 = (LandChip)landMap.GetAryBaseChip(netBattlePos[0], netBattlePos[1]);
									if (landChip3 != null && JMath.Abs(landChip3.GetAX() - landChip.GetAX()) <= 1 && JMath.Abs(landChip3.GetAY() - landChip.GetAY()) <= 1)
									{
										NetBattleData netBattleData_ = MyFormBase.apdat_.netBattleData_;
										int gameWidth = this.view_.GetGameWidth();
										int gameHeight = this.view_.GetGameHeight();
										landChip2 = landChip3;
										if (netBattleData_.IsEffectiveData())
										{
											string inString = string.Concat(new object[]
											{
												netBattleData_.GetName(),
												bririlin.unity.util.Language.TranslateText("  Net海賊ﾗﾝｸ  ", true),
												netBattleData_.rank_,
												"<br>"
											});
											// The win and lose counts, joined by a tab, are the
											// replacement argument for the <0>/<1> template.
											inString += StringUtil.Replace(bririlin.unity.util.Language.TranslateText("通算 <0>勝 <1>敗", true), netBattleData_.GetTotalWin() + "\t" + netBattleData_.GetTotalLose());
											Lib.DrawString2(g, inString, gameWidth / 2, GameForm.VIEW_Y + GameForm.VIEW_H + 28, 34, 8);
										}
										else
										{
											g.DrawString(bririlin.unity.util.Language.TranslateText("対戦相手を探す", true), (float)(gameWidth / 2), (float)(GameForm.VIEW_Y + GameForm.VIEW_H + 28), 34);
										}
									}
								}
							}
							// Label target: for a city, its port chip, or the base chip when city
							// 0 has no port; otherwise the first nearby pirate chip in an
							// unrevealed area, then the net-battle chip.
							LandChip landChip4 = null;
							string text2 = string.Empty;
							if (city != null)
							{
								landChip4 = MyFormBase.apdat_.player_.GetLandMap().GetPortChip(city.id_);
								text2 = city.GetName();
								if (landChip4 == null && city.id_ == 0)
								{
									landChip4 = (LandChip)MyFormBase.apdat_.player_.GetLandMap().GetAryBaseChip(landMap.basePos_[0], landMap.basePos_[1]);
								}
							}
							else if (!GameDefines.ISForShenHe)
							{
								// Pirate scan: chips without an enemy pirate are skipped by
								// continue, and break keeps the first match in piratePos_ order.
								for (int j = 0; j < landMap.piratePos_.Length; j++)
								{
									int num11 = landMap.piratePos_[j][0];
									int num12 = landMap.piratePos_[j][1];
									if (JMath.Abs(num11 - landChip.GetAX()) <= 1 && JMath.Abs(num12 - landChip.GetAY()) <= 1)
									{
										LandChip landChip5 = landMap.mapchips_[num12][num11];
										LandArea area2 = landChip5.GetArea();
										if (landChip5.GetEnemyPirate() == null)
										{
											continue;
										}
										if (area2 == null || (area2.clear_ == 0 && area2.show_ == 0))
										{
											text2 = MyFormBase.LT("Lv") + ((!MyFormBase.Jp()) ? " " : string.Empty) + landChip5.GetEnemyPirate().enemyLv_ + " " + landChip5.GetEnemyPirate().name_;
											landChip4 = landChip5;
											break;
										}
									}
								}
								// Assigned after the loop, so a nearby net-battle spot overrides
								// any pirate label.
								if (landChip2 != null)
								{
									landChip4 = landChip2;
									text2 = bririlin.unity.util.Language.TranslateText("Net対戦", true);
								}
							}
							g.SetClip(GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H);
							int[] netBattlePos2 = MyFormBase.apdat_.player_.netManager_.GetNetBattlePos();
							// The bonus badge is drawn only when the net-battle position lies
							// inside mapchips_ and a bonus exists; the first int of bonus entry 0
							// indexes netBonusList_.
							if (!GameDefines.ISForShenHe && Lib.CheckLength(landMap.mapchips_, netBattlePos2[0], netBattlePos2[1]) && MyFormBase.apdat_.player_.netManager_.netBattleBonus_ != null)
							{
								int num13 = ((int[])MyFormBase.apdat_.player_.netManager_.netBattleBonus_[0])[0];
								if (Lib.CheckLength(MyFormBase.apdat_.netBonusList_, num13))
								{
									LandChip landChip6 = landMap.mapchips_[netBattlePos2[1]][netBattlePos2[0]];
									int num14 = (int)(landChip6.GetDrawX() + num - 30) + 12;
									int num15 = (int)(landChip6.GetDrawY() + num2 - 16) + 3;
									// The frame is read before drawing, so the text offsets
									// (fields 6 and 7 of part 1) come from the same frame that is
									// drawn.
									int curFrame = MyFormBase.apdat_.resGame_.seb[90].GetCurFrame();
									MyFormBase.apdat_.resGame_.DrawSeb(g, (float)num14, (float)num15, 90);
									int[] sprite2 = MyFormBase.apdat_.resGame_.seb[90].GetSprite(curFrame, 1);
									g.SetColor(52, 23, 23);
									// Japanese text is drawn directly; other languages are fitted
									// into a 58×15 box by TextLayout.
									if (MyFormBase.Jp())
									{
										g.DrawString(MyFormBase.apdat_.netBonusList_[num13].name_, (float)(num14 + (int)sprite2[6]), (float)(num15 + (int)sprite2[7]), 2);
									}
									else
									{
										int num16 = num14 + 1;
										int num17 = num15 + (int)sprite2[7];
										int width = 58;
										int height = 15;
										TextLayout.Draw(g, MyFormBase.apdat_.netBonusList_[num13].name_, (float)num16, (float)num17, (float)width, (float)height, Graphics.GetColorOfRGB(52, 23, 23), 0, 34);
									}
								}
							}
							if (landChip4 != null)
							{
								// The label box is the text width plus 20 px on each side, placed
								// above the chip by its height plus 54 px.
								int num18 = 20 + g.GetFont(null).StringWidth(text2) + 20;
								int num19 = (int)(landChip4.GetDrawX() + num + 10);
								int num20 = (int)(landChip4.GetDrawY() + num2 - landChip4.GetHeight() - 9 - 5 - 40);
								Lib.DrawWide(g, MyFormBase.apdat_.resGame_, 59, num19, num20, num18, 2);
								g.SetColor(74, 49, 16);
								g.DrawString(text2, (float)num19, (float)(num20 + 6), 2);
							}
						}
					}
					finally
					{
						// The restore runs on every path through the try, including when there is
						// no cursor chip.
						GameForm.VIEW_W = vIEW_W;
						GameForm.VIEW_H = vIEW_H;
						g.ClearClip();
					}
				}
			}
			else
			{
				g.SetClip(GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H);
				if (cursorChip != null && cursorChip is WharfChip)
				{
					WharfChip wharfChip = (WharfChip)cursorChip;
					WharfChip wharfChip2 = wharfChip.areaParent_;
					// Block types 2 and 3 are signed by the loop below for each open parent chip,
					// so the cursor signboard is skipped for them.
					bool flag4 = true;
					if (wharfChip2 != null && wharfChip2.IsOpenArea())
					{
						WharfArea area3 = wharfChip2.GetArea();
						if (area3 != null)
						{
							int type_ = area3.GetBlock().type_;
							if (type_ == 3 || type_ == 2)
							{
								flag4 = false;
							}
						}
					}
					if (flag4)
					{
						this.DrawWharfBlockSignboardFont(g, cursorChip, num, num2);
					}
				}
				if (MyFormBase.apdat_.player_.wharf_ != null)
				{
					Vector parentChips_ = MyFormBase.apdat_.player_.wharf_.wharfMap_.parentChips_;
					for (int k = 0; k < parentChips_.Size(); k++)
					{
						WharfChip wharfChip3 = (WharfChip)parentChips_.ElementAt(k);
						if (wharfChip3.IsOpenArea())
						{
							WharfArea area4 = wharfChip3.GetArea();
							if (area4 != null)
							{
								WharfBlock block_ = area4.GetBlock();
								int type_2 = block_.type_;
								if (type_2 == 3 || type_2 == 2)
								{
									this.DrawWharfBlockSignboardFont(g, wharfChip3, num, num2);
								}
							}
						}
					}
				}
				// Only humans whose map is the current ship's deck are drawn, with the same camera
				// offsets.
				if (MyFormBase.apdat_.player_.currentShip_ != null)
				{
					DeckMap deck_ = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_;
					for (int l = 0; l < MyFormBase.apdat_.humans_.Length; l++)
					{
						Vector vector = MyFormBase.apdat_.humans_[l];
						for (int m = 0; m < vector.Size(); m++)
						{
							Human human = (Human)vector.ElementAt(m);
							if (human.map_ == deck_)
							{
								human.DrawOpt(g, num, num2, true);
							}
						}
					}
				}
				if (this.focus_ != null)
				{
					this.DrawHumanInfo(g, this.focus_);
					this.DrawDetailsButton(g);
				}
				g.ClearClip();
			}
		}
		private void DrawWharfBlockSignboardFont
		(
			Graphics g,
			ChipBase chip,
			int ofsX,
			int ofsY
		)
		{
			// Locals named like the camera fields take the wharf position, which is added to the
			// caller's offsets.
			int camX_ = (int)MyFormBase.apdat_.player_.wharf_.x_;
			int camY_ = (int)MyFormBase.apdat_.player_.wharf_.y_;
			// Signboards draw only when there is no current ship or the ship is in state 3.
			if (chip is WharfChip && (MyFormBase.apdat_.player_.currentShip_ == null || MyFormBase.apdat_.player_.currentShip_.state_ == 3))
			{
				WharfChip wharfChip = ((WharfChip)chip).areaParent_;
				if (wharfChip != null && wharfChip.IsOpenArea())
				{
					WharfArea area = wharfChip.GetArea();
					if (area != null)
					{
						int num = 20 + g.GetFont(null).StringWidth(area.name_) + 20;
						int num2 = (int)(wharfChip.GetDrawX() + camX_ + ofsX + 30);
						// The board sits 44 px above the chip's top; if that goes above the view
						// it moves down 29 px.
						int num3 = wharfChip.GetDrawY() + camY_ + ofsY - wharfChip.GetHeight() - 29 - 15;
						if (num3 < GameForm.VIEW_Y)
						{
							num3 += 29;
						}
						int num4 = num3;
						int size = g.GetFont(null).GetSize();
						Font font = g.GetFont(null);
						int height = font.GetHeight();
						// The font size becomes its height times scale percent (16 at 150 gives
						// 24); the old size is saved and set back at the end.
						font.SetSize(font.GetHeight() * this.GetScale() / 100, true);
						g.SetFont(font);
						num2 = num2 * this.GetScale() / 100;
						num3 = (num3 + ((!AppData.isTH()) ? 0 : -2)) * this.GetScale() / 100;
						// num5 offsets the text by the height lost or gained plus 600/scale;
						// height 16 at scale 150 gives 16 − 24 + 4 = −4.
						int num5 = height - g.GetFont(null).GetHeight();
						num5 += 600 / this.GetScale();
						g.SetColor(74, 49, 16);
						if (MyFormBase.Jp())
						{
							g.DrawString(area.GetBlock().name_, (float)num2, (float)(num3 + num5), 2);
						}
						else
						{
							// The non-Japanese box is 58×12 scaled by GetScale and centred on the
							// scaled x.
							int num6 = 58 * this.GetScale() / 100;
							int num7 = 12 * this.GetScale() / 100;
							TextLayout.Draw(g, area.GetBlock().name_, (float)(num2 - num6 / 2), (float)(num3 + num5), (float)num6, (float)num7, Graphics.GetColorOfRGB(74, 49, 16), 0, 34);
						}
						font.SetSize(size, true);
						g.SetFont(font);
					}
				}
			}
		}
		private void DrawDetailsButton
		(
			Graphics g
		)
		{
			if (this.state_ == 0)
			{
				// With side soft keys present the button moves 20 px higher.
				int num = (this.view_.GetSideSoftWidth(false) == 0) ? 0 : -20;
				int gameHeight = this.view_.GetGameHeight();
				int gameWidth = this.view_.GetGameWidth();
				int battleHeight = gameHeight - MyFormBase.apdat_.player_.GetBattleHeight();
				int num2 = gameHeight - 22 - 4 - 42 + num;
				int[] sprite = MyFormBase.apdat_.resCom_.seb[88].GetSprite(0, 0);
				// The button moves up so its bottom stays above the battle panel: height 640,
				// battle 100, sprite height 40 gives 572 + 40 > 540, so y becomes 500.
				if (battleHeight < num2 + (int)sprite[5])
				{
					num2 -= num2 + (int)sprite[5] - battleHeight;
				}
				this.DrawTouchButton(g, bririlin.unity.util.Language.TranslateText("詳細", true), gameWidth - 71 - 4, num2, 88, 20);
			}
		}
		public void DrawLandMap
		(
			Graphics g,
			bool quality,
			LandMap map,
			LandChip curChip,
			int ofsX,
			int ofsY
		)
		{
			// Order matters: the draw area is set, then chips and ship are registered into z-sort
			// list 0, then the list is sorted and drawn.
			map.SetDrawArea(GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H, -ofsX, -ofsY);
			map.RegistZSort(ofsX, ofsY, curChip);
			if (MyFormBase.apdat_.player_.currentShip_ != null)
			{
				MyFormBase.apdat_.player_.currentShip_.RegistZSort(ofsX, ofsY);
			}
			MyFormBase.apdat_.Zsort(0);
			MyFormBase.apdat_.DrawZSortObjects(g, 0, -1, false);
		}
	}
}
