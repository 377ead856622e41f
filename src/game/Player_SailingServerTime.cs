/*
 * Runs a timed pop-up that reveals analysis results one at a time, granting each reward as it is
 * shown and logging it. It also keeps capped battle and result logs and animates and draws the
 * sailing progress panel. It fetches server notices and time, and it reconciles the app clock with
 * the server clock by replaying the elapsed offline seconds into cities, auto-sailing ships and
 * real-time data. Per-second processing advances that clock and pauses while a type 22 SubForm is
 * open. After 1800 seconds it pushes that form again, and the RefreshServerInfo(long) overload
 * then resets the counter. Calendar helpers built on appliUnixTime_ drive login streaks, active
 * campaigns, weekly bonuses and the choice of enemy groups.
 */
using System;
using ext.util;
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.graph;
using bririlin.unity.io;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using Assets.MonkeyScript;

namespace game
{
	using StringUtil = bririlin.unity.util.StringUtil;
	using ResourceManager = bririlin.unity.ui.ResourceManager;
	using TextFormat = bririlin.unity.ui.TextFormat;
	using TextLayout = bririlin.unity.ui.TextLayout;
	using City = data.City;
	using AppData = main.AppData;
	using SubForms = form.SubForm;
	using FormManager = form.FormManager;
	using GameForm = form.GameForm;
	using Language = bririlin.unity.util.Language;
	public partial class Player
	{
		/// <summary>
		/// Advances only the head entry of analyzeTelop_, an object[] of {state int[], info int[],
		/// pending result Vector}. The state array holds phase, x offset, frame counter, animation
		/// frame and sub-phase. Phase 0 slides in, 1 waits, 2 reveals results, and 3 slides out and
		/// dequeues.
		/// </summary>
		public void UpdateAnalyzeTelop()
		{
			if (this.analyzeTelop_.Size() <= 0)
			{
				return;
			}
			object[] array = (object[])this.analyzeTelop_.ElementAt(0);
			int[] array2 = (int[])array[0];
			int[] array3 = (int[])array[1];
			java.util.Vector vector = (java.util.Vector)array[2];
			// The job animation frame moves once per call, not once per step, and wraps at the max
			// frame of seb 43.
			array2[3] = (array2[3] + 1) % Player.apdat_.resBody_.seb[43].GetMaxFrame();
			int num = 1;
			// A backlog speeds things up: more than 4 queued entries adds extra steps per call,
			// capped at 4. For example, 6 entries give 1+2=3 steps and 10 entries give 4.
			if (0 < this.analyzeTelop_.Size() - 4)
			{
				num += this.analyzeTelop_.Size() - 4;
				if (4 < num)
				{
					num = 4;
				}
			}
			int i = 0;
			while (i < num)
			{
				// Phase 0 eases the x offset from 0 to -125 over 12 counter ticks, then pins it at
				// -125 and resets the counter for phase 1.
				if (array2[0] == 0)
				{
					int[] array4 = array2;
					int num2 = 2;
					int num3 = array4[num2] + 1;
					array4[num2] = num3;
					if (num3 < 12)
					{
						array2[1] = -Graph.Easing(0, 125, 12, array2[2], 80);
					}
					else
					{
						array2[2] = 0;
						array2[1] = -125;
						array2[0] = 1;
					}
				}
				else
				{
					// Phase 1 is a 20-tick hold; DrawAnalyzeTelop blinks a marker during it.
					// Leaving it clears the sub-phase so phase 2 begins by checking the queue.
					if (array2[0] == 1)
					{
						int[] array5 = array2;
						int num4 = 2;
						int num5 = array5[num4] + 1;
						array5[num4] = num5;
						if (20 <= num5)
						{
							array2[4] = 0;
							array2[2] = 0;
							array2[0] = 2;
						}
					}
					else if (array2[0] == 2)
					{
						// Sub-phase 0 either starts the next result or, when none remain, moves on
						// to the slide-out phase.
						if (array2[4] == 0)
						{
							array2[2] = 0;
							if (0 < vector.Size())
							{
								array2[4] = 1;
							}
							else
							{
								array2[0] = 3;
							}
						}
						else
						{
							// Sub-phase 1 runs 11 ticks, the counter passing 10, while the result
							// slides into view.
							if (array2[4] == 1)
							{
								int[] array6 = array2;
								int num6 = 2;
								int num7 = array6[num6] + 1;
								array6[num6] = num7;
								if (10 < num7)
								{
									array2[2] = 0;
									array2[4] = 2;
								}
							}
							else
							{
								// Sub-phase 2 holds the result for another 11 ticks, then applies
								// its reward. Result layout is {kind, id, amount}: kind 1 adds to
								// an item, 2 to equipment, 0 adds research points, and 3 adds
								// money.
								if (array2[4] == 2)
								{
									int[] array7 = array2;
									int num8 = 2;
									int num9 = array7[num8] + 1;
									array7[num8] = num9;
									if (10 < num9)
									{
										int[] array8 = (int[])vector.ElementAt(0);
										if (array8[0] == 1)
										{
											Player.apdat_.itemList_[array8[1]].Add(array8[2]);
										}
										else
										{
											if (array8[0] == 2)
											{
												Player.apdat_.equipList_[array8[1]].Add(array8[2]);
											}
											else
											{
												if (array8[0] == 0)
												{
													this.AddResearchPoint(0, array8[1], array8[2]);
													// Research id 1 also sends a coin log record built
													// from the entry's info[2] and the current medal
													// count.
													if (array8[1] == 1)
													{
														MonkeyGameLog.SendPlayerCoinData(0 + string.Empty, array3[2] + string.Empty, apdat_.GetMedal() + string.Empty, "SFUpdateAnalyzeTelop", "1");
													}
												}
												else
												{
													if (array8[0] == 3)
													{
														this.AddMoney(2, array8[1]);
													}
												}
											}
										}
										// Newest result goes first, stamped with the app clock and
										// info[2..4], and the log keeps only the 50 newest
										// entries.
										this.logAnalyzeResult_.InsertElementAt(new object[]
										{
											array8,
											new java.lang.JLong(this.appliUnixTime_.Get()),
											new int[]
											{
												array3[2],
												array3[3],
												array3[4]
											}
										}, 0);
										while (50 < this.logAnalyzeResult_.Size())
										{
											this.logAnalyzeResult_.RemoveElementAt(this.logAnalyzeResult_.Size() - 1);
										}
										// Dropping the shown result and returning to sub-phase 0
										// makes the next tick either start the next result or end
										// the phase.
										vector.RemoveElementAt(0);
										array2[4] = 0;
									}
								}
							}
						}
					}
					else if (array2[0] == 3)
					{
						// Phase 3 eases the offset back from -125 to 0 over 12 ticks.
						int[] array9 = array2;
						int num10 = 2;
						int num11 = array9[num10] + 1;
						array9[num10] = num11;
						if (num11 < 12)
						{
							array2[1] = -Graph.Easing(125, 0, 12, array2[2], 80);
						}
						else
						{
							// Returning at once stops leftover steps from this call running on the
							// next queued entry; that entry starts on the next call.
							this.analyzeTelop_.RemoveElementAt(0);
							return;
						}
					}
				}
				i++;
			}
		}

		/// <summary>
		/// Draws the same head entry that UpdateAnalyzeTelop advances. Its x position adds the
		/// current offset, so the box moves left by up to 125 px as it opens.
		/// </summary>
		public void DrawAnalyzeTelop(Graphics g, int ofsX, int ofsY)
		{
			if (this.analyzeTelop_.Size() <= 0)
			{
				return;
			}
			object[] array = (object[])this.analyzeTelop_.ElementAt(0);
			int[] array2 = (int[])array[0];
			int[] array3 = (int[])array[1];
			java.util.Vector vector = (java.util.Vector)array[2];
			int posFX = array2[1] + ofsX;
			int posFY = ofsY;

			g.SetColor(181, 170, 133);
			g.DrawRect(posFX, posFY, 124f, 32f);
			g.SetColor(146, 125, 110);
			g.DrawRect(posFX + 1, posFY + 1, 122f, 30f);
			g.SetColor(245, 241, 212);
			g.DrawRect(posFX + 2, posFY + 2, 120f, 28f);
			// Three nested rectangles in different colors form a stepped border before the box
			// fill.
			form.SubForm.DrawExBox(g, posFX + 2, posFY + 2, 121, 29);
			// Outside the reveal phase the box shows the info icon, the number info[3]+1 and a job
			// sample animated by state[3]. It also shows the caption, centered for Japanese and
			// laid out in a 65x33 area for other languages.
			if (array2[0] != 2)
			{
                Player.apdat_.itemElementList_[array3[2]].Draw(g, posFX + 16, posFY + 28+2);
                Player.apdat_.resCom_.DrawSeb(g, (float)(posFX + 7), (float)(posFY + 20 + 2), 45, 12);
                Player.apdat_.DrawNumImage(g, 45, (long)(array3[3] + 1), posFX + 18, posFY + 20+2);
                Player.apdat_.jobList_[array3[0]].DrawSample(g, array3[1], posFX + 112 - 3, posFY + 27 + 1, 43, array2[3]);
                g.SetColor(main.AppData.COLOR_FONT_BLACK);
				if (Language.Japanese())
				{
                    g.DrawString(form.MyFormBase.LT("解析完了"), (float)(posFX + 62), (float)(posFY + 12 - 6), 2);
				}
				else
				{
                    int posX = posFX + 30;
					int posY = posFY;
					int num = 65;
					int num2 = 33;
					Graphics graphics = g;
                    string text = form.MyFormBase.LT("解析完了");
					float fPosX = (float)posX;
					float fPosY = (float)posY;
					float fWidth = (float)num;
					float fHeight = (float)num2;
					int color = main.AppData.COLOR_FONT_BLACK;
					TextLayout.Draw(graphics, text, fPosX, fPosY, fWidth, fHeight, color, 0, 34);
				}
			}
            int num3 = -22;
			if (array2[0] == 1)
			{
				// Blink: counter/10 is even for ticks 0-9, so the marker shows then and hides for
				// ticks 10-19.
				if (array2[2] / 10 % 2 == 0)
				{
                    Player.apdat_.resCom_.DrawSeb(g, (float)(posFX + 50), (float)(posFY + 17 + 16 + num3 + 8), 9);
				}
			}
			else
			{
				// During reveal a strip is drawn for the first pending result. In sub-phase 0 the
				// strip stays empty, because the method returns before drawing the item.
				if (array2[0] == 2 && 0 < vector.Size())
				{
					int[] array4 = (int[])vector.ElementAt(0);
					g.SetColor(231, 186, 95);
					g.DrawRect(posFX + 3, posFY + 29 + num3, 118f, 19f);
					g.SetColor(240, 240, 240);
					g.FillRect(posFX + 4, posFY + 30 + num3, 116f, 17f);
					if (array2[4] == 0)
					{
						return;
					}
					if (array2[4] == 1)
					{
						// Sub-phase 1 clips to the strip and eases the item up from 20 px below
						// over 10 ticks. When the counter reaches 10 the offset stays 0.
						num3--;
						g.SetClip(posFX + 3, posFY + 29 + num3, 118f, 19f);
						int num4 = 0;
						if (array2[2] < 10)
						{
							num4 = Graph.Easing(20, 0, 10, array2[2], 80);
						}
                        this.DrawAnalyzeItem(g, array4, (float)(posFX + 62), (float)(posFY + 16 + 16 + num4 + num3), 2, false);
                        g.ClearClip();
					}
					else
					{
						// Sub-phase 2 draws the item at rest plus the seb 9 marker at the strip's
						// right.
						if (array2[4] == 2)
						{
							num3--;
                            this.DrawAnalyzeItem(g, array4, (float)(posFX + 62), (float)(posFY + 16 + 16 + num3), 2, false);
                            Player.apdat_.resCom_.DrawSeb(g, (float)(posFX + 125 - 29), (float)(posFY + 33 - 12 + 1), 9);
                        }
					}
				}
			}
		}

		/// <summary>
		/// Overloads default the font color to black and numSeb to -1, which the full overload
		/// reads as number sprite set 30.
		/// </summary>
		public void DrawAnalyzeItem(Graphics g, int[] info, float posX, float posY, int anchor, bool bold)
		{
			this.DrawAnalyzeItem(g, info, posX, posY, anchor, bold, main.AppData.COLOR_FONT_BLACK, -1);
		}

		public void DrawAnalyzeItem(Graphics g, int[] info, float posX, float posY, int anchor, bool bold, int numSeb)
		{
			this.DrawAnalyzeItem(g, info, posX, posY, anchor, bold, main.AppData.COLOR_FONT_BLACK, numSeb);
		}

		/// <summary>
		/// Draws one result {kind, id, amount} at an anchor point. Anchor bit 2 centers the drawing
		/// on posX and bit 4 right-aligns it, using a width worked out before drawing.
		/// </summary>
		public void DrawAnalyzeItem(Graphics g, int[] info, float posFX, float posFY, int anchor, bool bold, int fontColor, int numSeb)
		{
            int posX = (int)posFX;
			int posY = (int)posFY;
			try
			{
				int num = info[0];
				// Kind 3 draws only money and returns early.
				if (num == 3)
				{
                    Lib.DrawMoney(g, info[1], posX, posY + 2, anchor, 1);
					return;
				}
				if (num == 0)
				{
					int seb;
					if (numSeb != -1)
					{
						seb = numSeb;
					}
					else
					{
						seb = 30;
					}
					// Width is 29 px of icons plus 8 px per unit of GetNumWidth. If GetNumWidth
					// gives 3, the width is 53 and a centered draw starts 26 px left of posX.
					int num2 = 29 + Lib.GetNumWidth(info[2]) * 8;
					if ((anchor & 2) != 0)
					{
						posX -= num2 / 2;
					}
					else
					{
						if ((anchor & 4) != 0)
						{
							posX -= num2;
						}
					}
                    Player.apdat_.resCom_.DrawSeb(g, (float)posX, (float)(posY + 3 - 2 - 2), 44, info[1]);
					posX += 18;
                    Player.apdat_.resCom_.DrawSeb(g, (float)posX, (float)(posY + 5 + 2 - 4), seb, 13);
					posX += 11;
                    Player.apdat_.DrawNumImage(g, seb, (long)info[2], posX, posY + 4 + 2 - 4);
					return;
				}
				else
				{
					// Kinds 1, 2 and 4 look up item, equipment or sugoroku data by id. An id that
					// yields null draws nothing.
					if (num == 1 || num == 2 || num == 4)
					{
						data.BaseDataExt baseDataExt = null;
                        int color = Graphics.GetColorOfRGB(255, 0, 0);
						if (num == 1)
						{
                            color = Graphics.GetColorOfRGB(255, 0, 0);
                            baseDataExt = Player.apdat_.itemList_[info[1]];
						}
						else
						{
							if (num == 2)
							{
                                color = Graphics.GetColorOfRGB(0, 0, 255);
                                baseDataExt = Player.apdat_.equipList_[info[1]];
							}
							else
							{
								if (num == 4)
								{
                                    color = Graphics.GetColorOfRGB(0, 255, 0);
                                    baseDataExt = Player.apdat_.sugorokuItem_[info[1]];
								}
							}
						}
						if (baseDataExt == null)
						{
							return;
						}
                        int seb2;
						if (numSeb != -1)
						{
							seb2 = numSeb;
						}
						else
						{
							seb2 = 30;
						}
						Font font = g.GetFont(null);
						int size = font.GetSize();
						// Non-Japanese text is measured and drawn at size 8, and the original size
						// is restored after drawing so later text on this Graphics is unaffected.
						if (!Language.Japanese())
						{
                            font.SetSize(8, true);
						}
						// Width covers the 18 px icon, the name, 2 px gaps around the 9 px mark
						// and 8 px per number unit, so centering includes the whole row.
						int num3 = 18 + font.StringWidth(baseDataExt.GetName()) + 2 + 9 + 2 + Lib.GetNumWidth(info[2]) * 8;
						if ((anchor & 2) != 0)
						{
                            posX -= num3 / 2;
                        }
						else
						{
							if ((anchor & 4) != 0)
							{
								posX -= num3;
							}
						}
						if (!Language.Japanese() && (anchor & 2) != 0)
						{
                            posX += 6;
                        }
                        baseDataExt.DrawIcon(g, posX, posY - 1);
						posX += 18;
						if (!Language.Japanese())
						{
							posX--;
						}
						// Bold draws the name in the kind's color with white as the second
						// DrawStringBold color. Otherwise it draws white with grey.
						if (bold)
						{
							g.SetColor(color);
							g.DrawStringBold(TextFormat.Create("8,,+3"), baseDataExt.GetName(), (float)posX, (float)(posY + 5 - 2 - 2 + 1), Graphics.GetColorOfRGB(255, 255, 255));
						}
						else
                        {
							g.SetColor(255, 255, 255);
                            g.DrawStringBold(TextFormat.Create("8,,+3"), baseDataExt.GetName(), (float)posX, (float)(posY + 5 - 2 - 2 + 1), Graphics.GetColorOfRGB(128, 128, 128));
						}
                        posX += font.StringWidth(baseDataExt.GetName()) + 2;
                        Player.apdat_.resCom_.DrawSeb(g, (float)posX, (float)(posY + 5 - 1), seb2, 13);
                        posX += 11;
                        Player.apdat_.DrawNumImage(g, seb2, (long)info[2], posX, posY + 4 - 1);
                        if (!Language.Japanese())
						{
                            font.SetSize(size, true);
                        }
					}
				}
			}
			catch (System.Exception ex)
			{
				// Any failure while drawing is logged with the info values joined by commas, so
				// the bad entry can be identified.
				string text = "";
				for (int i = 0; i < info.Length; i++)
				{
					text = text + info[i] + ",";
				}
				Lib.Log(" err= " + text);
				Log.Info(ex);
			}
		}

		public void AddBattleLog(Crew crew, int state)
		{
			this.AddBattleLog(crew, state, -1, -1);
		}

		/// <summary>
		/// Inserts {crew name, {state, itemID, itemLv}, app time} at the front. The item fields
		/// default to -1, and only the 50 newest entries are kept.
		/// </summary>
		public void AddBattleLog(Crew crew, int state, int itemID, int itemLv)
		{
			this.logBattleInfo_.InsertElementAt(new object[]
			{
				crew.GetName(),
				new int[]
				{
					state,
					itemID,
					itemLv
				},
				new java.lang.JLong(this.appliUnixTime_.Get())
			}, 0);
			while (50 < this.logBattleInfo_.Size())
			{
				this.logBattleInfo_.RemoveElementAt(this.logBattleInfo_.Size() - 1);
			}
		}

		/// <summary>
		/// Resets the open/close animation. Opening (state 0, SAILING_BOTTOM_STATE_OPEN) also clears
		/// the progress so the bar restarts from empty.
		/// </summary>
		public void SailingChangeState(int state)
		{
			this.sailingWindowState_ = state;
			this.sailingWindowFrame_ = 0;
			if (state == 0)
			{
				this.sailingMoveLengthNow_ = 0f;
				this.sailingMoveLengthMax_ = 0f;
			}
		}

		/// <summary>
		/// Advances the sailing window animation by one frame. Open state eases the width 0→105 and
		/// other states ease 105→0 over 20 frames. It returns true once the target is reached and
		/// holds the frame at 20.
		/// </summary>
		public bool ProSailing()
		{
			// Zeroing oldRatio_ makes the next DrawSailing take the current progress directly
			// instead of easing toward it.
			this.oldRatio_ = 0;
			this.sailingWindowFrame_++;
			int num;
			int num2;
			if (this.sailingWindowState_ != 0)
			{
				num = 105;
				num2 = 0;
			}
			else
			{
				num = 0;
				num2 = 105;
			}
			if (this.sailingWindowFrame_ < 20)
			{
				this.sailingWindowWidth_ = Graph.Easing(num, num2, 20, this.sailingWindowFrame_, 80);
			}
			else
			{
				this.sailingWindowWidth_ = num2;
				this.sailingWindowFrame_ = 20;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Draws the sailing panel sliding in with sailingWindowWidth_. At width 0 it frees the
		/// panel resources and returns false; they are loaded again when the width grows.
		/// </summary>
		private bool DrawSailing(Graphics g, int ofsX, int ofsY)
		{
			if (this.sailingWindowWidth_ == 0)
			{
				if (this.resSail_ != null)
				{
					this.resSail_.Dispose();
				}
				this.resSail_ = null;
				return false;
			}
			if (this.resSail_ == null)
			{
				this.resSail_ = new ResourceManager("img" + StringUtil.FormatString(""+3, 2, '0') + ".inf", "seb.inf", null, null, null, null, null);
				this.resSail_.Load(RecordStore.ReadRecord(1, 24), 3);
			}
			// Shifting by width-105 places the panel fully left of ofsX when closed and at ofsX
			// when fully open.
			ofsX += this.sailingWindowWidth_ - 105;
			// Progress is in hundredths of a percent and is smoothed by moving 1/8 of the gap each
			// draw. For example, old 2000 and new 4000 give 2250, shown as 22%.
			int num = Lib.GetRatio((double)this.sailingMoveLengthNow_, (double)this.sailingMoveLengthMax_, 10000);
			if (this.oldRatio_ == 0)
			{
				this.oldRatio_ = num;
			}
			this.oldRatio_ += (num - this.oldRatio_) / 8;
			num = this.oldRatio_ / 100;
			Player.DrawSearchBack(g, this.resSail_, ofsX, ofsY, num, Player.drawSailingAnime_ / 4, Language.TranslateText("航行中", true));
			g.SetClip(ofsX + 2, ofsY + 18, 101f, 32f);
			// The ship's x follows the percentage across the 105 px panel. Its y bobs 1 px,
			// alternating every 20 animation ticks.
			int num2 = ofsX + 105 * num / 100;
			int num3 = ofsY + LOG_MAX + Player.drawSailingAnime_ / 20 % 2;
            Player.apdat_.resGame_.DrawSeb(g, (float)num2, (float)num3, 51, 1);
			g.SetClip(ofsX + 2, ofsY + 18 + Player.drawSailingAnime_ / 20 % 2, 101f, 18f);

            Player.apdat_.jobList_[0].DrawSample(g, 0, num2 + 13, num3 - 9, 5, 0);
			g.SetClip(ofsX + 2, ofsY + 18, 101f, 32f);
			int num4 = ofsX + 2;
			int num5 = ofsY + 18;
			// The scrolling background repeats under the clip and moves with drawSailingAnime_/8.
			Player.apdat_.DrawRepeat(g, this.resSail_, 0, 0, num4, num5 - 16 + Player.drawSailingAnime_ / 20 % 2 - 20, 1, 102, Player.drawSailingAnime_ / 8);
            g.ClearClip();
			return 0 < this.sailingWindowWidth_;
		}

		public static void DrawSearchBack(Graphics g, ResourceManager res, int ofsX, int ofsY, int ratio, int camX, string title)
		{
			Player.DrawSearchBack(g, res, ofsX, ofsY, ratio, camX, title, 0);
		}

		public static void DrawSearchBack(Graphics g, ResourceManager res, int ofsX, int ofsY, int ratio, int camX, int casketNum)
		{
			Player.DrawSearchBack(g, res, ofsX, ofsY, ratio, camX, null, casketNum);
		}

		/// <summary>
		/// Shared panel frame for both public overloads. A non-null title draws that text;
		/// otherwise a sprite and casketNum are shown. Both show the ratio number and a repeated
		/// background scrolled by camX.
		/// </summary>
		private static void DrawSearchBack(Graphics g, ResourceManager res, int ofsX, int ofsY, int ratio, int camX, string title, int casketNum)
		{
			g.SetColor(132, 74, 65);
			g.DrawRect(ofsX, ofsY, 104f, 51f);
			Player.apdat_.resGame_.DrawSeb(g, (float)ofsX, (float)ofsY, 34);
			g.SetColor(255, 255, 255);
			g.DrawRect(ofsX + 1, ofsY + 17, 102f, 33f);
			g.SetColor(97, 54, 47);
			g.FillRect(ofsX, ofsY + 53 - 1, 105f, 1f);
			Player.apdat_.DrawNumImage(g, 11, (long)ratio, ofsX + 25, ofsY + 5, 0, 4);
			Player.apdat_.resCom_.DrawSeb(g, (float)(ofsX + 26), (float)(ofsY + 5), 11, 10);
			if (title != null)
			{
				g.SetColor(255, 255, 255);
				g.DrawString(title, (float)(ofsX + 40 + 32), (float)(ofsY + 3), 2);
			}
			else
			{
				Player.apdat_.resGame_.DrawSeb(g, (float)(ofsX + 53), (float)(ofsY + 5), 57);
				Player.apdat_.resCom_.DrawSeb(g, (float)(ofsX + 67), (float)(ofsY + 5), 30, 13);
				Player.apdat_.DrawNumImage(g, 30, (long)casketNum, ofsX + 76, ofsY + 5);
			}
			int i = ofsX + 2;
			int j = ofsY + 18;
			g.SetClip(ofsX + 2, ofsY + 18, 101f, 32f);
			Player.apdat_.DrawRepeat(g, res, 0, 0, i, j - 16, 0, 102, camX);
			g.ClearClip();
		}

		public static string GetServerNotify()
		{
            // The response is split on "|", and the second field is the notice. Fewer than two
            // fields give an empty string.
            string[] array = StringUtil.Split(JString.New(Lib.ConnectPHP("get_server_notify.php?pid=" + GameDefines.GAME_ID)), "|");
			if (array != null && 1 < array.Length)
			{
				return array[1];
			}
			return string.Empty;
		}

		public static long GetServerTime()
		{
            // The response is split on newlines: field 2 is stored as the server time zone and
            // field 1 is parsed as the time. A short or non-numeric response throws.
            string[] array = StringUtil.Split(JString.New(Lib.ConnectPHP("get_time.php")), "\n");
			GameDefines.SERVER_TIME_ZONE = array[2];
			return JLong.ParseLong(JString.New(array[1]));
		}

		/// <summary>
		/// Falls back to the player's local time when the server request or parsing throws.
		/// </summary>
		public static long GetServerTime2()
		{
			long result;
			try
			{
				result = Player.GetServerTime();
			}
			catch (System.Exception)
			{
				result = AppData.GetInstance().player_.GetTime();
			}
			return result;
		}

		/// <summary>
		/// Pushes a type 22 SubForm. RealTimeProcess stops counting while such a form is on the
		/// stack.
		/// </summary>
		public bool RefreshServerInfo()
		{
			FormManager instance = FormManager.GetInstance();
			SubForms f = new SubForms(22);
			return instance.Push(f);
		}

		/// <summary>
		/// Syncs the app clock to a server time and replays the elapsed seconds into game state. A
		/// time of 0 counts as a failed fetch.
		/// </summary>
		public bool RefreshServerInfo(long time)
		{
			this.serverUnixTime_.Set(time);
			this.refreshUnixTime_.Set(0L);
			this.realTime_ = 0L;
			this.suspend_ = false;
			if (this.serverUnixTime_.Get() == 0L)
			{
				// On failure, the current app time is kept in save lngs[1] once, if it is not set
				// yet, so a later success can measure from it.
				if (Player.apdat_.save_.lngs[1] == 0L && this.appliUnixTime_.Get() != 0L)
				{
					Player.apdat_.save_.lngs[1] = this.appliUnixTime_.Get();
					Log.Info("[ set failure time : " + Player.apdat_.save_.lngs[1] + " ]", null);
				}
				return false;
			}
			// First successful sync adopts the server time as both app and login time and starts
			// the login streak at 1.
			if (this.appliUnixTime_.Get() == 0L)
			{
				this.appliUnixTime_.Set(this.serverUnixTime_.Get());
				this.loginTime_.Set(this.appliUnixTime_.Get());
				this.loginDays_.Set(1);
			}
			else
			{
				// Elapsed time is normally server minus app time. A stored failure time takes
				// precedence and is then cleared, and negative gaps count as 0.
				long num = this.serverUnixTime_.Get() - this.appliUnixTime_.Get();
				this.appliUnixTime_.Set(this.serverUnixTime_.Get());
				if (0L < Player.apdat_.save_.lngs[1])
				{
					num = this.serverUnixTime_.Get() - Player.apdat_.save_.lngs[1];
					Player.apdat_.save_.lngs[1] = 0L;
					Log.Info("[ use failure time : " + num + " ]", null);
				}
				if (num <= 0L)
				{
					num = 0L;
				}
				Log.Info("[ RefreshServerInfo : " + num + " ]", null);
				// Each city's merchant timer gains the elapsed seconds and is capped at 3600.
				for (int i = 0; i < Player.apdat_.cityList_.Length; i++)
				{
					City city = Player.apdat_.cityList_[i];
					city.merchantTime_.Add((int)num);
					if (3600 <= city.merchantTime_.Get())
					{
						city.merchantTime_.Set(3600);
					}
				}
				try
				{
					if (this.currentShip_ != null)
					{
						for (int j = 0; j < this.ships_.Size(); j++)
						{
							WorldVehicle worldVehicle = (WorldVehicle)this.ships_.ElementAt(j);
							// Ships in state 1 are stepped 20 times per elapsed second while still
							// auto-sailing, and the wharf steps along with them. For example, a 30
							// s gap allows up to 600 updates per ship.
							if (worldVehicle.state_ == 1)
							{
								long num3 = 0L;
								while (num3 < num * 20L)
								{
									if (!worldVehicle.IsAutoSail())
									{
										break;
									}
									worldVehicle.Update(j);
									if (this.wharf_ != null)
									{
										this.wharf_.wharfMap_.Frame();
										this.wharf_.Control(0);
										this.wharf_.Update(0);
									}
									num3 += 1L;
								}
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					if (Config.DEBUG)
					{
						Log.Info(ex);
					}
				}
				// The enemy timer counts down by the elapsed time and is floored at 0.
				this.upperEnemyTime_.Add(-num);
				if (this.upperEnemyTime_.Get() < 0L)
				{
					this.upperEnemyTime_.Set(0L);
				}
				this.UpdateRealTimeData(num, false);
			}
			return true;
		}

		/// <summary>
		/// Updates the login streak against a 04:00 day boundary. It returns true only when the
		/// streak is extended, and it needs server time and a non-zero app clock.
		/// </summary>
		public bool LoginBonus()
		{
			if (!this.getServerTime_)
			{
				return false;
			}
			if (this.appliUnixTime_.Get() == 0L)
			{
				return false;
			}
			if (this.loginTime_.Get() == 0L)
			{
				this.loginTime_.Set(this.appliUnixTime_.Get());
				this.loginDays_.Set(1);
			}
			else
			{
				// A value of 0 or less means the first 04:00 after the last login has passed. For
				// example, last login D 10:00 and now D+1 20:00 give -16 h, which extends the
				// streak.
				long num = this.GetNextDay4HourSec(this.loginTime_.Get());
				if (num <= 0L)
				{
					this.loginTime_.Set(this.appliUnixTime_.Get());
					if (JMath.Abs(num) < 86400L)
					{
						this.loginDays_.Add(1);
						return true;
					}
					// When a whole day or more has passed since that boundary, save ints[18] is
					// decremented. A positive result still extends the streak; otherwise it is set
					// to -1 and the streak restarts at 1.
					int[] array = Player.apdat_.save_.ints;
					int num2 = 18;
					array[num2]--;
					int[] array2 = Player.apdat_.save_.ints;
					int num3 = 18;
					int num4 = array2[num3];
					if (0 < num4)
					{
						if (Config.DEBUG)
						{
							Lib.Log("follow=" + Player.apdat_.save_.ints[18]);
						}
						this.loginDays_.Add(1);
						return true;
					}
					Player.apdat_.save_.ints[18] = -1;
					this.loginDays_.Set(1);
				}
			}
			return false;
		}

		public int GetRealDate()
		{
			java.util.JCalendar instance = Player.apdat_.GetCalendar(this.appliUnixTime_.Get() * 1000L);
			return instance.Get(5);
		}

		/// <summary>
		/// Returns the seconds of midnight 1-7 days ahead, never today. Day-of-week values step mod
		/// 7 until they hit 1: a start of 7 takes 2 steps and a start of 2 takes 7.
		/// </summary>
		public long GetNextWeekMondaySec()
		{
			java.util.JCalendar instance = Player.apdat_.GetCalendar(this.appliUnixTime_.Get() * 1000L);
			int num = instance.Get(1);
			int num2 = instance.Get(2);
			int num3 = instance.Get(5);
			int num5 = instance.Get(7);
			num5--;
			int num6 = 0;
			for (;;)
			{
				num5 = (num5 + 1) % 7;
				num6++;
				if (num5 == 1)
				{
					break;
				}
			}
			// Adding days beyond the month end relies on the calendar rolling the date over.
			instance.Set(num, num2, num3 + num6, 0, 0, 0);
			return instance.GetTimeInMillis() / 1000L;
		}

		/// <summary>
		/// Seconds from the app clock to the first 04:00 after the given time; the result is
		/// negative once that boundary is behind the app clock.
		/// </summary>
		public long GetNextDay4HourSec(long time)
		{
			long timeInMillis = this.GetNextDay4Hour(time).GetTimeInMillis();
			long num = timeInMillis / 1000L;
			return num - this.appliUnixTime_.Get();
		}

		public java.util.JCalendar GetNextDay4Hour(long time)
		{
			java.util.JCalendar instance = Player.apdat_.GetCalendar(time * 1000L);
			int num = instance.Get(1);
			int month = instance.Get(2);
			int num2 = instance.Get(5);
			int num3 = instance.Get(11);
			// Hours 0-3 use 04:00 the same day and later hours use 04:00 the next day. For
			// example, 02:30 maps to 04:00 the same day and 10:00 to 04:00 the next.
			if (0 <= num3 && num3 < 4)
			{
				instance.Set(num, month, num2, 4, 0, 0);
			}
			else
			{
				instance.Set(num, month, num2 + 1, 4, 0, 0);
			}
			return instance;
		}

		/// <summary>
		/// The list is rebuilt only when the day of month changes, and is sorted with the highest
		/// sortID_ first. The cached vector itself is returned, so callers share it. The day check
		/// compares only the day of month, so the same date in another month keeps the old list.
		/// Without the time (while it is fetched again) the list is emptied, and rebuilt once it is had.
		/// </summary>
		public java.util.Vector<data.Campaign> GetActiveCampaign()
		{
			if (Player.apdat_.player_.GetTime() == 0L || !this.getServerTime_)
			{
				this.getActiveCampaignTmp_.RemoveAllElements();
				this.getActiveCampaignOldDay_ = -1;
				return this.getActiveCampaignTmp_;
			}
			java.util.JCalendar instance = Player.apdat_.GetCalendar(this.appliUnixTime_.Get() * 1000L);
			int num = instance.Get(1);
			int num2 = instance.Get(2);
			int num3 = instance.Get(5);
			int num4 = instance.Get(7);
			if (this.getActiveCampaignOldDay_ != num3)
			{
				this.getActiveCampaignOldDay_ = num3;
				this.getActiveCampaignTmp_.RemoveAllElements();
				for (int i = 0; i < Player.apdat_.campaignList_.Length; i++)
				{
					data.Campaign campaign = Player.apdat_.campaignList_[i];
					if (campaign.IsActive(num, num2, num3, num4))
					{
						this.getActiveCampaignTmp_.Add(campaign);
					}
				}
				java.util.Vector<data.Campaign> vector = this.getActiveCampaignTmp_;
				// For each slot j, the scan from the end swaps in any later campaign with a higher
				// sortID_, so slot j ends up holding the highest of the remaining campaigns.
				for (int j = 0; j < vector.Size() - 1; j++)
				{
					for (int k = vector.Size() - 1; j < k; k--)
					{
						data.Campaign campaign2 = vector.ElementAt(j);
						data.Campaign campaign3 = vector.ElementAt(k);
						if (campaign2.sortID_ < campaign3.sortID_)
						{
							vector.SetElementAt(campaign3, j);
							vector.SetElementAt(campaign2, k);
						}
					}
				}
			}
			return this.getActiveCampaignTmp_;
		}

		/// <summary>
		/// Returns a new vector of groups whose upperID_ matches. A group whose campaign index is
		/// in range is kept only while that campaign is active, and groups with an out-of-range
		/// index are always kept.
		/// </summary>
		public java.util.Vector<data.EnemyGroup> GetEnemyGroup(int targetID)
		{
			java.util.Vector<data.Campaign> activeCampaign = Player.apdat_.player_.GetActiveCampaign();
			java.util.Vector<data.EnemyGroup> vector = new java.util.Vector<data.EnemyGroup>();
			for (int i = 0; i < Player.apdat_.enemyGroupList_.Length; i++)
			{
				data.EnemyGroup enemyGroup = Player.apdat_.enemyGroupList_[i];
				if (enemyGroup.upperID_ == targetID)
				{
					if (Lib.CheckLength(Player.apdat_.campaignList_, enemyGroup.campaign_))
					{
						if (activeCampaign.IndexOf(Player.apdat_.campaignList_[enemyGroup.campaign_]) < 0)
						{
							continue;
						}
					}
					vector.AddElement(Player.apdat_.enemyGroupList_[i]);
				}
			}
			return vector;
		}

		/// <summary>
		/// Picks a random matching group and keeps it when a Lib.Random(101) draw is at most its
		/// upperRatio_, so higher ratios win more often. After 1000 rejections it picks one without
		/// the check.
		/// </summary>
		public data.EnemyGroup GetChoiceEnemyGroup(int targetID)
		{
			java.util.Vector<data.EnemyGroup> enemyGroup = this.GetEnemyGroup(targetID);
			for (int i = 0; i < 1000; i++)
			{
				data.EnemyGroup enemyGroup2 = enemyGroup.ElementAt((int)Lib.Random(enemyGroup.Size()));
				if (Lib.Random(101) <= enemyGroup2.upperRatio_)
				{
					return enemyGroup2;
				}
			}
			return enemyGroup.ElementAt((int)Lib.Random(enemyGroup.Size()));
		}

		public void RealTimeProcess()
		{
			// Search flags are cleared on every human and then set only on members of the current
			// search force.
			for (int i = 0; i < Player.apdat_.humans_.Length; i++)
			{
				for (int j = 0; j < Player.apdat_.humans_[i].Size(); j++)
				{
					Human human = (Human)Player.apdat_.humans_[i].ElementAt(j);
					human.isSearchFlag_ = false;
				}
			}
			java.util.Vector searceForce = this.GetSearceForce(true);
			if (searceForce != null)
			{
				for (int k = 0; k < searceForce.Size(); k++)
				{
					((Human)searceForce.ElementAt(k)).isSearchFlag_ = true;
				}
			}
			FormManager instance = FormManager.GetInstance();
			bool flag = false;
			for (int l = 0; l < instance.GetFormsNum(); l++)
			{
				FormBase form = instance.GetForm(l);
				if (form is SubForms && ((SubForms)form).type_ == 22)
				{
					flag = true;
					break;
				}
			}
			// While suspended or while a type 22 form is open, realTime_ is zeroed, so the paused
			// span is never counted once counting resumes.
			if (this.suspend_ || flag)
			{
				this.realTime_ = 0L;
				return;
			}
			if (this.realTime_ == 0L)
			{
				this.realTime_ = JSystem.CurrentTimeMillis();
			}
			// Whole seconds only: the difference is cast before dividing. Resetting realTime_
			// drops the fraction, so 1.9 s counts as 1.
			int num = (int)(JSystem.CurrentTimeMillis() - this.realTime_) / 1000;
			if (0 < num)
			{
				this.realTime_ = JSystem.CurrentTimeMillis();
				for (int m = 0; m < num; m++)
				{
					int[] array = Player.apdat_.save_.ints;
					int num2 = 17;
					array[num2]++;
				}
				// High-speed mode doubles the real-time update only on the main GameForm state or
				// a type 116 SubForm. The app clock still advances by real seconds.
				int num3 = 1;
				if (this.IsHighSpeedMode())
				{
					if (instance.GetTopForm() is GameForm)
					{
						GameForm gameForm = (GameForm)instance.GetTopForm();
						if (gameForm.IsMainState())
						{
							num3 = 2;
						}
					}
					else
					{
						if (instance.GetTopForm() is SubForms)
						{
							SubForms subForms = (SubForms)instance.GetTopForm();
							if (subForms.type_ == 116)
							{
								num3 = 2;
							}
						}
					}
				}
				this.UpdateRealTimeData(num * num3, true);
				if (this.appliUnixTime_.Get() != 0L)
				{
					this.appliUnixTime_.Add((int)num);
					this.refreshUnixTime_.Add((int)num);
					this.RefreshWeeklyBonus();
					// After 1800 counted seconds the refresh form is pushed.
					// RefreshServerInfo(long) resets this counter.
					if (1800L <= this.refreshUnixTime_.Get())
					{
						this.RefreshServerInfo();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the current weekly bonus list from the app clock's year, 1-based month, day and
		/// weekday. With no clock, every bonus is marked unused and the list is emptied.
		/// </summary>
		public void RefreshWeeklyBonus()
		{
			int num;
			if (this.appliUnixTime_.Get() == 0L)
			{
				for (num = 0; num < Player.apdat_.weeklyBonusList_.Length; num++)
				{
					Player.apdat_.weeklyBonusList_[num].Unuse();
				}
				this.weeklyBonusList_.RemoveAllElements();
				return;
			}
			java.util.JCalendar instance = Player.apdat_.GetCalendar(this.appliUnixTime_.Get() * 1000L);
			int num2 = instance.Get(1);
			int num3 = instance.Get(2) + 1;
			int num4 = instance.Get(5);
			int num5 = instance.Get(7);
			// Rebuilding is skipped while weeklyBonusOldDay_ equals the current day of month.
			if (this.weeklyBonusOldDay_ != num4)
			{
				this.weeklyBonusList_.RemoveAllElements();
				for (num = 0; num < Player.apdat_.weeklyBonusList_.Length; num++)
				{
					data.WeeklyBonus weeklyBonus = Player.apdat_.weeklyBonusList_[num];
					if (weeklyBonus.Check(num2, num3, num4, num5))
					{
						this.weeklyBonusList_.Add(weeklyBonus);
					}
				}
			}
		}

		/// <summary>
		/// Returns true when any bonus in the current list has the given type.
		/// </summary>
		public bool CheckWeeklyBonus(int type)
		{
			for (int i = 0; i < this.weeklyBonusList_.Size(); i++)
			{
				data.WeeklyBonus weeklyBonus = this.weeklyBonusList_.ElementAt(i);
				if (weeklyBonus.type_ == type)
				{
					return true;
				}
			}
			return false;
		}
	}
}
