/*
 * Drives a wharf destination screen and the city and list panels drawn beside it, all on the
 * shared state of this partial SubForm. InitWharfDestSelect rebuilds ary1_ from the open wharf
 * chips. ProWharfDestSelect reads input each update: it scrolls a two-column grid and, on the
 * action key, pops this form and pushes the follow-up form picked by the chosen area's block type.
 * DrawWharfDestSelect paints that grid from the same ary1_, select_, scrollValue_ and camY_.
 * DrawCityInfo reads ary1_ at page_ as a City and draws either its info page or a sail dialog,
 * depending on processStep_. DrawWharfDestSelectListWindow and DrawWharfListSelectBox draw
 * scrolling row lists of courses, crew offers or cannons.
 */
using ext.util;
using java.lang;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Does all its drawing inside processStep_ 0 or 1; any other step draws nothing. In step
		/// 0, select_ 0 shows the city detail view and select_ 1 shows the in-island destination
		/// list. Both views then share the bottom action button and the weekly bonus box.
		/// </summary>
		private void DrawCityInfo(Graphics g)
		{
			if (processStep_ == 0)
			{
				surface.GameView.AddTouch(4);
				// Needs page_ to be a valid index into ary1_ and the element at that index to be a
				// City, or the cast fails.
				global::data.City city = (global::data.City)ary1_.ElementAt(page_);
				DrawWindow(g, LIST_WINDOW_W, LIST_WINDOW_H, 0, WINDOW_OFFSET_Y - 28, city.GetName(), page_, ary1_.Size());
				DrawScroll(g, 221, 20, 156, 2, 1);
				if (select_ == 0)
				{
					g.SetClip(11f, (float)22, 208f, 80f);
					resEvent_.DrawSeb(g, 11f, (float)22, 0);
					g.ClearClip();
					apdat_.resWindow_.DrawSeb(g, 6f, 23f, 38);
					apdat_.resWindow_.DrawSeb(g, 44f, 89f, 47, 0);
					city.DrawIcon(g, 34, 61, loopCounter_);
					g.SetClip((float)10, 64f, 69f, 32f);
					// The wave offset advances one table entry every 8 frames and wraps with the
					// modulo, while the horizontal scroll advances every 4 frames. For example,
					// loopCounter_ 40 with a 4-entry table gives index 40/8 = 5, and 5 % 4 = 1.
					apdat_.DrawRepeat(g, apdat_.resGame_, 52, 0, 10, 97 + waveTable_[(loopCounter_ / 8 % waveTable_.Length)] + 1, -1, (int)240, loopCounter_ / 4);
					g.ClearClip();
					g.SetColor((int)50, (int)50, (int)255);
					g.DrawStringBold(LF("7,,+3"), LT("活力"), (float)9, (float)83, Graphics.GetColorOfRGB((int)byte.MaxValue, (int)byte.MaxValue, (int)byte.MaxValue));
					// The meter shows merchantTime_ as a ratio of 3600.
					Lib.DrawMater(g, 38, 34, 84, Lib.GetRatio((long)city.merchantTime_.Get(), 3600L), null);
					// Sets the y of the enemy rows. It stays 47 unless the player's own block is
					// drawn above them, which pushes it to 66.
					int num = 47;
					if (city.isArraive_ == 0 || city.IsBase())
					{
						num = 66;
						int num2;
						// A base city shifts the whole player block down 14 px.
						if (city.IsBase())
						{
							num2 = (int)14;
						}
						else
						{
							num2 = 0;
						}
						int num3 = num2;
						// In non-Jp layouts, the king clip and sprite move 8 px left.
						g.SetClip(109 - (!Jp() ? 8 : 0), (int)22 + num3, (float)20, (float)22);
						game.Player.DrawMyKingWait(g, 119 - (!Jp() ? 8 : 0), (int)50 + num3, false);
						g.ClearClip();
						g.SetClip(128 - (!Jp() ? 8 : 0), (int)30 + num3, (float)98, (float)12);
						g.SetColor(main.AppData.COLOR_FONT_BLACK);
						g.DrawString(LF("10,-8,+1"), apdat_.player_.GetMyLandName(), (float)128, (float)((int)30 + num3));
						g.ClearClip();
						DrawMiniBox(g, (int)84, 45 + num3, 134);
						g.SetColor(main.AppData.COLOR_FONT_BLACK);
						if (city.IsBase())
						{
							g.DrawString(LF("8,-7,+2"), LT("全勢力"), 93f, (float)(48 + num3));
						}
						else
						{
							g.DrawString(LF("10,-5,+1"), LT("勢力"), 93f, (float)(48 + num3));
						}
						int num4;
						// A base city shows the player's world power and any other city shows its
						// own power, each under its own label.
						if (city.IsBase())
						{
							num4 = apdat_.player_.GetWorldPow();
						}
						else
						{
							num4 = city.GetPower();
						}
						// The returned positions place an icon 9 px left of the first digit. That
						// icon appears only for positive power. In non-Jp layouts, the number's
						// right edge moves 10 px right.
						int[] numPos = Lib.DrawCommaNum(g, (long)num4, (float)(203 + (!Jp() ? 10 : 0)), (float)(49 + num3), (int)4, (sbyte)1, (sbyte)1, (sbyte)1);
						if (0 < num4)
						{
							apdat_.resCom_.DrawSeb(g, (float)(numPos[0] - 9), (float)((int)50 + num3), 30, 14);
						}
						if (Jp())
						{
							apdat_.resCom_.DrawSeb(g, 204f, (float)((int)50 + num3), 30, 21);
						}
					}
					if (!city.IsBase())
					{
						// Enemy level and interval appear only for non-base cities, and only when
						// both the port chip and its area exist; otherwise the rows are skipped.
						game.map.LandChip portChip = apdat_.player_.GetLandMap().GetPortChip(city.id_);
						if (portChip != null && portChip.GetArea() != null)
						{
							global::data.LandArea area = portChip.GetArea();
							g.SetColor((int)255, (int)255, (int)255);
							g.DrawStringBold(LF("10,-5,+1"), LT("敵のつよさ…"), 92f, (float)num, Graphics.GetColorOfRGB(88, 128, 242));
							apdat_.resWindow_.DrawSeb(g, 174f, (float)(num + 1), (int)13);
							apdat_.DrawNumImage(g, (int)31, (long)area.enemyLv_, (int)200, num, 0, (int)2);
							g.SetColor((int)255, (int)255, (int)255);
							g.DrawStringBold(LF("10,-5,+1"), LT("敵の出現\u3000…"), 92f, (float)(num + 18), Graphics.GetColorOfRGB(88, 128, 242));
							g.SetColor(main.AppData.COLOR_FONT_BLACK);
							g.DrawString(LF("10,+10,+1"), area.GetEnemyIntervalStr(), 169f, (float)(num + 18));
						}
					}
					apdat_.DrawSubBox(g, 11, 103, 207, 57);
					g.SetColor((int)255, (int)255, (int)255);
					city.DrawCityInfo(g, 0, 0, (int)LIST_WINDOW_W, true, false);
				}
				else if (select_ == 1)
				{
					apdat_.DrawSubBox(g, 11, 22, 207, 138);
					// The header rows sit 2 px higher than nominal. The building rows below use a
					// 4 px lift instead.
					int num5 = -2;
					g.SetColor((int)194, (int)194, (int)194);
					g.DrawString(LF("10,,+1"), LT("島内の行き先"), (float)35, (float)(28 + num5));
					g.DrawString(LF("10,-5,+1"), LT("勢力"), 163f, (float)(28 + num5));
					if (city.isArraive_ == 0 || city.IsBase())
					{
						Vector shopBuilding = city.GetShopBuilding(true);
						g.SetColor((int)255, (int)255, (int)255);
						num5 = -4;
						// Rows are 15 px apart. Only buildings of block type 1 get a level and a
						// power figure. The level shows the stored value plus one, so a stored 0
						// reads "Lv1".
						for (int i = 0; i < shopBuilding.Size(); i++)
						{
							global::data.WharfArea wharfArea = (global::data.WharfArea)shopBuilding.ElementAt(i);
							int type_ = wharfArea.GetBlock().type_;
							g.DrawString(LF("10,-3,+1"), wharfArea.GetBlock().name_, (float)22, (float)(46 + i * (int)15 + num5));
							if (type_ == 1)
							{
								g.DrawString(LF("10,+10,+1"), LT("Lv") + (!Jp() ? " " : "") + (wharfArea.lv_.Get() + 1), (float)120, (float)(46 + i * (int)15 + num5), (int)4);
								int power = wharfArea.GetPower();
								int[] powerPos = Lib.DrawCommaNum(g, (long)power, (float)(199 + (!Jp() ? 10 : 0)), (float)(46 + i * (int)15 + num5), (int)4, (sbyte)1, (sbyte)1, (sbyte)1);
								if (0 < power)
								{
									apdat_.resCom_.DrawSeb(g, (float)(powerPos[0] - 9), (float)(47 + i * (int)15 + num5), 30, 14);
								}
								if (Jp())
								{
									apdat_.resCom_.DrawSeb(g, 200f, (float)(47 + i * (int)15 + num5), 30, 21);
								}
							}
						}
					}
				}
				DrawMiniBox(g, 11, 161, 207);
				g.SetColor(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA);
				string text = LT("出航する");
				// The button text defaults to "set sail". It changes to a surveying message when
				// the current ship has a land area. Otherwise, if the ship's city is this same
				// City instance, it reads "touch to enter" for ship state_ 3 and "sailing" for any
				// other state.
				global::data.City city2 = apdat_.player_.currentShip_.GetCity();
				if (apdat_.player_.currentShip_.GetLandArea() != null)
				{
					text = LT("<0>を測量中です", new object[]
					{
						apdat_.player_.currentShip_.GetLandArea().GetNameA()
					});
				}
				else if (city2 == city)
				{
					if (apdat_.player_.currentShip_.state_ == 3)
					{
						text = LT("ﾀｯﾁで島内へ");
					}
					else
					{
						text = LT("航行中です");
					}
				}
				g.SetColor(30, 30, (int)255);
				g.DrawStringBold(text, 114f, (float)164, Graphics.GetColorOfRGB((int)byte.MaxValue, (int)byte.MaxValue, (int)byte.MaxValue), 2);
				DrawWeeklyBonusBox(g, 4, 184);
				return;
			}
			else if (processStep_ == 1)
			{
				// Enemy level and stamina stay 0 unless both the port chip and its area exist.
				// Stamina is only queried in that case.
				global::data.City city3 = (global::data.City)ary1_.ElementAt(page_);
				game.map.LandChip portChip2 = apdat_.player_.GetLandMap().GetPortChip(city3.id_);
				int enemyLv = 0;
				int num6 = 0;
				if (portChip2 != null)
				{
					global::data.LandArea area2 = portChip2.GetArea();
					if (area2 != null)
					{
						enemyLv = (int)area2.enemyLv_;
						num6 = city3.GetUseStamina();
					}
				}
				_drawSailDialog(g, city3, city3.GetName(), enemyLv, num6, loopCounter_, false);
			}
		}

		/// <summary>
		/// Resets to step 0 and rebuilds ary1_ from the open parent chips in chip order. Any area
		/// of block type 3 goes first. Because num is overwritten, only the last open type-3 area
		/// is kept. For example, open chips of types [1, 3, 2] give [type3, type1, type2].
		/// </summary>
		private void InitWharfDestSelect()
		{
			processStep_ = 0;
			ary1_ = new Vector();
			Vector parentChips_ = apdat_.player_.wharf_.wharfMap_.parentChips_;
			int num = -1;
			for (int i = 0; i < parentChips_.Size(); i++)
			{
				game.map.WharfChip wharfChip = (game.map.WharfChip)parentChips_.ElementAt(i);
				if (wharfChip.IsOpenArea())
				{
					if (wharfChip.GetArea().GetBlock().type_ == 3)
					{
						num = i;
					}
					else
					{
						ary1_.AddElement(wharfChip.GetArea());
					}
				}
			}
			if (num != -1)
			{
				ary1_.InsertElementAt(((game.map.WharfChip)parentChips_.ElementAt(num)).GetArea(), 0);
			}
		}

		/// <summary>
		/// Returns true at once when not updating. Otherwise it redraws every form, then returns
		/// either the Push/Pop result or whether processStep_ is unchanged from its value on entry.
		/// </summary>
		private bool ProWharfDestSelect(bool update)
		{
			if (!update)
			{
				return true;
			}
			formMan_.DrawAllForms();
			int num = processStep_;
			if (processStep_ == 0)
			{
				// Pads the cell count to at least 4 and to an even number, so the two columns
				// always fill whole rows. For example, 5 entries become 6 and 2 become 4.
				// DrawWharfDestSelect must pad the same way, or the scroll ranges disagree.
				int num2 = ary1_.Size();
				if (num2 < 4)
				{
					num2 = 4;
				}
				if (num2 % 2 == 1)
				{
					num2++;
				}
				SlipScrollControl(num2, 4, 80, 2);
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					// The padded grid lets select_ land on an empty cell. CheckLength rejects that
					// case, and the key press is ignored.
					int index = select_;
					if (!Lib.CheckLength(ary1_, index))
					{
						return true;
					}
					global::data.WharfArea wharfArea = (global::data.WharfArea)ary1_.ElementAt(index);
					int type_ = wharfArea.GetBlock().type_;
					// Marks the area as seen and closes this form before pushing the next one.
					// Block type 3 opens SubForm(31), type 1 opens the shop list, type 0 the build
					// screen, and type 2 a pending event-area form if there is one, else the quest
					// list. Any other type falls through to the final return after the Pop.
					wharfArea.new_ = (sbyte)1;
					Pop();
					if (type_ == 3)
					{
						return Push(new SubForm(31));
					}
					if (type_ == 1)
					{
						return Push(CreateWharfShopSelect(wharfArea));
					}
					if (type_ != 0)
					{
						if (type_ == 2)
						{
							SubForm subForm = apdat_.player_.CheckChangeEventArea();
							if (subForm != null)
							{
								return Push(subForm);
							}
							return Push(CreateWharfQuest(wharfArea));
						}
					}
					else
					{
						return Push(CreateBuildWharfBlock(wharfArea));
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			return processStep_ == num;
		}

		private void DrawWharfDestSelect(Graphics g, bool current)
		{
			if (processStep_ == 0)
			{
				DrawWindowBase(g, LIST_WINDOW_W, 191, 0, WINDOW_OFFSET_Y, LT("行き先を選択してください"), 8, true);
				// Must match the padding in ProWharfDestSelect so that touch scrolling and the
				// drawn scrollbar cover the same range.
				int num2 = ary1_.Size();
				if (num2 < 4)
				{
					num2 = 4;
				}
				if (num2 % 2 == 1)
				{
					num2++;
				}
				// Only the frontmost form registers touch areas and draws the scrollbar.
				if (current)
				{
					AddTouchSlipScroll(g, 21, 18, 212, 164, 80, num2, 6, 2);
					DrawSlipScroll(g, 212, 20, 160, num2, 6, select_, scrollValue_, 2);
				}
				g.SetClip(21f, (float)18, 212f, 164f);
				// Draws the entries from scrollValue_ through scrollValue_ + 5 and skips indexes
				// past the end. Entry i sits in column i % 2 and row i / 2 with an 80 px row
				// pitch, offset by camY_. For example, i = 3 lands at x 127, y 100 - camY_.
				for (int i = scrollValue_; i < scrollValue_ + 4 + 2; i++)
				{
					if (ary1_.Size() > i)
					{
						global::data.WharfArea area = (global::data.WharfArea)ary1_.ElementAt(i);
						DrawWharfDestSelectBox(g, area, 25 + i % 2 * 102, 20 + i / 2 * 80 - (int)camY_, false, i, current);
					}
				}
				g.ClearClip();
				if (current)
				{
					g.SetClip(21f, (float)18, 212f, 164f);
					// The cursor uses the same cell layout as the entries. Its two nested
					// rectangles make a 2 px frame, and an arrow sprite sits at the cell's right.
					int num3 = select_ % 2 * 102;
					int num4 = select_ / 2 * 80 - (int)camY_;
					g.SetColor((int)TYPE_EGG_IN_ITEM_LIST, (int)255, (int)TYPE_WHARF_SMITH_2);
					g.DrawRect((float)(23 + num3), (float)(18 + num4), 83f, 79f);
					g.DrawRect((float)(24 + num3), (float)(19 + num4), 81f, 77f);
					apdat_.resCom_.DrawSeb(g, (float)(25 + num3 + 86), (float)(20 + num4 + 46), 3);
					g.ClearClip();
					apdat_.DrawSubBox(g, 8, 178, 213, 26);
					// The explanation line shows only when select_ points at a real entry.
					if (Lib.CheckLength(ary1_, select_))
					{
						global::data.WharfArea wharfArea = (global::data.WharfArea)ary1_.ElementAt(select_);
						g.SetColor((int)255, (int)255, (int)255);
						g.DrawString(wharfArea.GetBlock().explain_, (float)114, (float)185, 2);
					}
				}
				// When another form is in front, a banner is drawn instead and the whole view
				// becomes one touch area with id 4.
				if (!current)
				{
					g.SetColor((int)172, (int)163, (int)163);
					g.DrawRect(22f, 87f, 185f, 21f);
					g.SetColor((int)12, 78, (int)230);
					g.FillRect((float)23, (float)88, (float)184, (float)20);
					g.SetColor((int)255, (int)255, (int)255);
					g.DrawString(Language.TranslateText("ﾀｯﾁで島の施設を利用", true), 115f, 93f, 2);
					g.SetOrigin(0, 0);
					surface.GameView.AddTouch(g, 4, GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H, (int)20);
				}
			}
		}

		/// <summary>
		/// The header depends on the block type. Quest blocks (type 2) show the name and quest
		/// count, placed differently for Jp. Other blocks show their name, plus the crew count and
		/// maximum for shop type 0 of block type 1.
		/// </summary>
		private void DrawWharfDestSelectListWindow(Graphics g, global::data.WharfArea area, Vector vec, bool front)
		{
			int type_ = area.GetBlock().type_;
			int shopType_ = area.GetBlock().shopType_;
			if (type_ == 2)
			{
				apdat_.DrawWindow(g, LIST_WINDOW_W, LIST_WINDOW_H, 0, WINDOW_OFFSET_Y - 26 + 5, string.Empty, true, true);
				g.SetColor((int)255, (int)255, (int)255);
				if (Jp())
				{
					g.DrawString(area.GetBlock().name_, (float)38, (float)-2);
					area.DrawQuestNum(g, 120, 0, false);
				}
				else
				{
					g.DrawString(LF("10,,+1"), area.GetBlock().name_, 120f, -1f, (int)4);
					area.DrawQuestNum(g, (int)TYPE_GET_TAP_JOY, 0, false);
				}
			}
			else
			{
				string text = area.GetBlock().name_;
				if (type_ == 1 && shopType_ == 0)
				{
					text += LT("     <0>/<1>名", apdat_.player_.GetCrewNum() + "\t" + apdat_.player_.GetCrewMax());
				}
				apdat_.DrawWindow(g, LIST_WINDOW_W, LIST_WINDOW_H, 0, WINDOW_OFFSET_Y, text, true, true);
				// The modulo wraps the block type into the sprite's frame range, so larger type
				// values reuse earlier frames.
				apdat_.resWindow_.DrawSeb(g, 51f, 15f, (int)22, type_ % apdat_.resWindow_.seb[22].GetMaxFrame());
				if (type_ == 1 && shopType_ == 0 && apdat_.player_.CheckWeeklyBonus(19))
				{
					apdat_.resGame_.DrawSeb(g, 114f, -23f, (int)TYPE_SURVEY_CLEAR);
				}
			}
			if (front)
			{
				// Rows have no fixed count here: the scroll length is vec.Size(), with 4 rows
				// visible.
				AddTouchSlipScroll(g, 6, 19, 223, 162, (int)TYPE_OPEN_QUEST, vec.Size(), 4);
				DrawSlipScroll(g, 220, 19, 161, vec.Size(), 4);
			}
			g.SetClip(6f, 19f, 223f, 162f);
			// Draws at most 4 rows starting at scrollValue_ and stops at the end of vec.
			for (int i = scrollValue_; i < scrollValue_ + 3 + 1; i++)
			{
				if (vec.Size() <= i)
				{
					break;
				}
				int y = 18 + i * (int)TYPE_OPEN_QUEST + 1 - (int)camY_;
				DrawWharfListSelectBox(g, 6, y, type_, shopType_, vec.ElementAt(i));
				if (front)
				{
					// The touch id sets bit 17 and carries the row index i in the lower bits.
					AddTouchSlipClick(g, 13 + 50, y, 154, (int)TYPE_OPEN_LAND_MAP, 131072 | i);
				}
				bool flag = false;
				// Only course rows in quest lists can show the danger warning.
				if (type_ == 2 && vec.ElementAt(i) is global::data.CourseData)
				{
					flag = ((global::data.CourseData)vec.ElementAt(i)).IsNightmare();
					if (flag)
					{
						g.SetColor((int)byte.MaxValue, 0, 0);
						g.DrawString(Language.TranslateText("とても危険な状態です", true), 140f, (float)(y + 28 + 7), 2);
					}
				}
				if (i == select_ && front)
				{
					// The selection frame is 5 nested rectangles, each 1 px smaller on every side.
					// The second and third use a different colour from the rest.
					for (int j = 0; j < 5; j++)
					{
						int color = Graphics.GetColorOfRGB((int)TYPE_GET_TAP_JOY, (int)byte.MaxValue, 3);
						if (j == 1 || j == 2)
						{
							color = Graphics.GetColorOfRGB((int)226, (int)byte.MaxValue, (int)77);
						}
						g.SetColor(color);
						g.DrawRect((float)(13 + 50 + j), (float)(y + j - 1), (float)(154 - j * 2 - 1), (float)(55 - j * 2 - 1));
					}
					if (front)
					{
						apdat_.resCom_.DrawSeb(g, 219f, (float)(y + 27 + 1), (int)3);
					}
				}
			}
			g.ClearClip();
			if (type_ == 2)
			{
				// The weekly bonus sprite for quest lists is hidden when ISForShenHe is set.
				if (!GameDefines.ISForShenHe && apdat_.player_.CheckWeeklyBonus(4))
				{
					apdat_.resGame_.DrawSeb(g, 33f, 26f, 80);
				}
				DrawWeeklyBonusBox(g, 3, (int)LIST_WINDOW_H);
			}
		}

		/// <summary>
		/// Reuses the row drawer with block type -1, which marks data as a Cannon. The mode is
		/// passed through as the shop type.
		/// </summary>
		private void DrawCannonListSelectBox(Graphics g, int x, int y, object data, int mode)
		{
			DrawWharfListSelectBox(g, x, y, -1, mode, data);
		}

		/// <summary>
		/// Draws one row: a 53x52 icon cell at x and a 157x52 text cell 55 px to its right. The
		/// type of data follows blockType. It is a Cannon for -1 and CourseData for 2. For block
		/// type 1 with shop type 0 it is an int[] whose [0] is a frame index and [1] a cost. num
		/// picks the cost icon and num2 holds the cost.
		/// </summary>
		private void DrawWharfListSelectBox(Graphics g, int x, int y, int blockType, int shopType, object data)
		{
			int num = 0;
			int num2 = 0;
			if (blockType == 2)
			{
				num2 = ((global::data.CourseData)data).GetCost();
				// A costType other than 0 or 1 leaves the icon choice at 0.
				if (((global::data.CourseData)data).costType_ == 0)
				{
					num = 0;
				}
				if (((global::data.CourseData)data).costType_ == 1)
				{
					num = 1;
				}
			}
			else if (blockType == 1 && shopType == 0)
			{
				num = 2;
				num2 = ((int[])data)[1];
			}
			int num3 = x;
			int num4 = y;
			g.SetColor((int)TYPE_NET_BATTLE_GET_CREW, (int)TYPE_SOFUKO_SHOP, 7);
			g.DrawRect((float)x, (float)y, 53f, 52f);
			Lib.FillGradationRectV(g, x + 1, y + 1, 52, 51, Lib.GetColorOfRGB((int)246, (int)246, (int)246), Lib.GetColorOfRGB((int)169, (int)169, (int)169), (int)2);
			g.SetColor((int)TYPE_MONSTER_LOTTERY, (int)TYPE_MONSTER_LOTTERY, (int)TYPE_MONSTER_LOTTERY);
			g.FillRect((float)(x + 2), (float)(y + 2), 50f, 49f);
			g.SetColor((int)232, (int)195, (int)155);
			g.DrawRect((float)(x + 3), (float)(y + 3), 47f, 30f);
			g.SetColor((int)255, (int)227, (int)170);
			g.FillRect((float)(x + 4), (float)(y + 4), 46f, 29f);
			// The cost and its icon appear only for a positive cost. Icon kinds 0 and 2 use
			// resCom_ frames 0 and 1, and kind 1 uses a resGame_ sprite.
			if (0 < num2)
			{
				int num5 = 30;
				if (num == 0 || num == 2)
				{
					int num6;
					if (num == 0)
					{
						num6 = 0;
					}
					else
					{
						num6 = 1;
					}
					int num7 = num6;
					apdat_.resCom_.DrawSeb(g, (float)(x + 6), (float)(y + 36), 44, num7);
				}
				else if (num == 1)
				{
					apdat_.resGame_.DrawSeb(g, (float)(x + 5 - (!Jp() ? 2 : 0)), (float)(y + 40), 26, 1);
				}
				apdat_.DrawNumImage(g, num5, num2, x + 35 + (!Jp() ? 7 : 0), y + 38, 0, (int)2);
			}
			if (blockType == -1)
			{
				global::data.Cannon cannon = (global::data.Cannon)data;
				apdat_.resDeckObj_.DrawSeb(g, (float)(num3 + 27), (float)(num4 + 32), (int)cannon.battleRSeb_);
				g.SetColor((int)255, (int)255, (int)255);
				g.DrawString(LF("9,,+2"), cannon.name_, (float)(num3 + 27), (float)(num4 + 38), 2);
				if (cannon.id_ == apdat_.player_.currentShip_.GetShip().cannonID_)
				{
					g.SetColor((int)20, (int)20, (int)255);
					g.DrawStringBold(LF("10,,+1"), LT("装備中"), (float)(num3 + 27), (float)(num4 + 2), Graphics.GetColorOfRGB((int)byte.MaxValue, (int)byte.MaxValue, (int)byte.MaxValue), 2);
				}
			}
			else if (blockType == 2)
			{
				global::data.CourseData courseData = (global::data.CourseData)data;
				courseData.DrawIcon(g, num3 + 13, num4 + 7);
				// Drawing a course clears its newDelete_ flag as a side effect.
				courseData.newDelete_ = (sbyte)0;
				if (courseData.new_ == 0)
				{
					apdat_.resCom_.DrawSeb(g, (float)(num3 + 4), (float)(num4 + 4), (int)13);
				}
				if (courseData.IsRankLock())
				{
					// Centres the rank-lock badge on x + 27. Its width is 34 plus 8 per digit, and
					// the next parts follow at +14 and +20. For example, costRank_ 12 has 2
					// digits, so the width is 50 and the badge starts at x + 2.
					int num8 = 34 + Lib.GetNumWidth((int)courseData.costRank_) * 8;
					int num9 = num3 + 27 - num8 / 2;
					apdat_.resCom_.DrawSeb(g, (float)num9, (float)(num4 + 10), (int)71);
					num9 += 14;
					apdat_.resGame_.DrawSeb(g, (float)num9, (float)(num4 + 17), 27);
					num9 += 20;
					apdat_.DrawNumImage(g, 28, (long)courseData.costRank_, num9, num4 + 16);
				}
				if (courseData.infinity_ == 0)
				{
					apdat_.resWindow_.DrawSeb(g, (float)(num3 + 37), (float)(num4 + 4), (int)49);
				}
				// Infinite courses that are already cleared get a dark overlay on both cells.
				if (courseData.infinity_ == 1 && courseData.IsClear())
				{
					Lib.FillAlpha(g, Lib.GetColorOfRGB((int)0, (int)0, (int)0), num3, num4, (int)54, (int)53);
				}
				if (courseData.IsClear())
				{
					apdat_.resWindow_.DrawSeb(g, (float)(num3 + 13 - 5), (float)(num4 + 13 - 4), (int)35);
				}
			}
			else if (blockType == 1 && shopType == 0)
			{
				int num10 = ((int[])data)[0];
				apdat_.resWindow_.DrawSeb(g, (float)(num3 + 10), (float)(num4 + 5), (int)21);
				apdat_.resCom_.DrawSeb(g, (float)(num3 + 23), (float)(num4 + 10), (int)58, num10);
			}
			int num11 = x + 55;
			int num12 = y;
			g.SetColor((int)148, (int)TYPE_NET_BATTLE_GET_CREW, (int)25);
			g.DrawRect((float)num11, (float)num12, 157f, 52f);
			g.SetColor((int)248, (int)235, (int)204);
			g.FillRect((float)(num11 + 1), (float)(num12 + 1), 156f, 51f);
			apdat_.DrawBoxCorner(g, num11, num12, 158, (int)53);
			if (blockType == -1)
			{
				global::data.Cannon cannon2 = (global::data.Cannon)data;
				if (shopType == 0)
				{
					// A cannon not yet bought gets a "strengthen" label, except id 0. A bought one
					// shows its price, passed negated when the player's money is below it.
					if (cannon2.buy_ == 0)
					{
						if (cannon2.id_ != 0)
						{
							g.SetColor(255, 240, 0);
							g.DrawStringBold(Language.TranslateText("強化する", true), (float)(num11 + 114 - 8), (float)(num12 + 12), Graphics.GetColorOfRGB((int)176, (int)75, (int)0));
						}
					}
					else
					{
						int num13 = (int)cannon2.price_;
						if (apdat_.player_.GetMoney() < num13)
						{
							num13 = -num13;
						}
						Lib.DrawCommaNum(g, (long)num13, (float)(num11 + 148 + 2), (float)(num12 + 12), (int)4, (sbyte)1, (sbyte)0, (sbyte)1);
					}
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					g.DrawString(cannon2.explain_, (float)(num11 + 79), (float)(num12 + 31), 2);
				}
				else if (shopType == 1 && cannon2.id_ != 0)
				{
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					g.DrawString(LT(global::data.Cannon.STATE_LIST[0]) + " " + cannon2.GetState(0), (float)(num11 + 12), (float)(num12 + 12));
					g.DrawString(LT(global::data.Cannon.STATE_LIST[2]) + " " + cannon2.GetState(2), (float)(num11 + 12), (float)(num12 + 12 + 18));
					g.DrawString(LT(global::data.Cannon.STATE_LIST[1]) + " " + cannon2.GetState(1), (float)(num11 + 106 - (!Jp() ? 12 : 0)), (float)(num12 + 12));
				}
			}
			else if (blockType == 2)
			{
				global::data.CourseData courseData2 = (global::data.CourseData)data;
				int rank = courseData2.GetRank();
				// Splits the rank into a frame (rank / 10) and rank % 10 small markers 8 px apart.
				// num15 tracks the offset so the next sprite follows the markers. For example,
				// rank 23 gives frame 2, three markers, num15 = 25, and the sprite at num11 + 42.
				int num14 = rank % 10;
				apdat_.resCom_.DrawSeb(g, (float)(num11 + 7), (float)(num12 + 4), (int)58, rank / 10);
				int num15 = 1;
				for (int i = 0; i < num14; i++)
				{
					apdat_.resCom_.DrawSeb(g, (float)(num11 + 7 + 9 + 1 + i * 8), (float)(num12 + 4 + 3), 31, 14);
					num15 += 8;
				}
				apdat_.resGame_.DrawSeb(g, (float)(num11 + 17 + num15), (float)(num12 + 6), 27);
				g.SetColor(main.AppData.COLOR_FONT_GRAY);
				g.DrawString(LF("10,-4,+1"), courseData2.name_, (float)(num11 + 12), (float)(num12 + 21));
				// The score shows only when it is positive.
				if (0 < courseData2.questScore_.Get())
				{
					g.DrawString(LF("10,+12,+1"), LT("<0>pt", new object[]
					{
						main.AppData.CommaSeparate(courseData2.questScore_.Get())
					}), (float)(num11 + 136), (float)(num12 + 21), (int)4);
				}
				if (courseData2.infinity_ == 1 && courseData2.IsClear())
				{
					Lib.FillAlpha(g, Lib.GetColorOfRGB((int)0, (int)0, (int)0), num11, num12, 158, 53);
				}
			}
			else if (blockType == 1 && shopType == 0)
			{
				int num16 = ((int[])data)[0];
				apdat_.resCom_.DrawSeb(g, (float)(num11 + 28), (float)(num12 + 11), (int)58, num16);
				g.SetColor(main.AppData.COLOR_FONT_GRAY);
				g.DrawString(LF("10,,+1"), LT("ランクの人材紹介"), (float)(num11 + 39), (float)(num12 + 11));
			}
		}
	}
}
