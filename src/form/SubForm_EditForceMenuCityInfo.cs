/*
 * Draws and drives two SubForm screens: the team (force) editor and the city list used to pick a
 * travel destination. DrawEditForce reads the player's force vector and searchForceIndex_ and lays
 * out the list according to processStep_, using the cursor and scroll state (select_, value1_,
 * scrollValue_, camY_) that the input handlers also use. The team editor's popup menu is built by
 * InitEditForceMenu and answered by ProEditForceMenu. CreateCityInfo stores a city id in page_;
 * InitCityInfo then builds the city list in ary1_ and turns that id into a list index, so it has
 * to run before ProCityInfo, which pages through the list and confirms travel in two steps.
 */
using game;
using game.map;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using System.Runtime.CompilerServices;
using ext;
using ext.util;
using java.lang;
using java.util;
using main;
using form;
using Assets.MonkeyScript;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// The layout depends on processStep_. Step 1 draws nothing. Step 0 shows a per-slot
		/// cursor, step 2 frames the teams chosen for the sortie, step 3 highlights a whole row for
		/// picking a subordinate, and step 5 lays a command popup over the list.
		/// </summary>
		private void DrawEditForce(Graphics g)
		{
			if (this.processStep_ == 1)
			{
				return;
			}
			// Step 5 is the only step that turns canTouch off, so the list under the popup
			// registers no touch areas.
			bool canTouch = this.processStep_ != 5;
			Vector singleForce = MyFormBase.apdat_.player_.GetForce();
			// The title counts teams that are not yet effective. For example, 5 teams with 3
			// effective gives 2.
			string title = MyFormBase.LT("戦闘チーム編成　残り <0>ﾁｰﾑ", (long)(singleForce.Size() - MyFormBase.apdat_.player_.GetEffectiveForceNum()));
			if (this.processStep_ == 3)
			{
				title = string.Empty;
			}
			else if (this.processStep_ == 2)
			{
				// Counts only the search entries whose index still points at an existing team;
				// indices past the end of the force vector are skipped.
				int selectedCount = 0;
				int searchCount = MyFormBase.apdat_.player_.searchForceIndex_.Size();
				int i = 0;
				while (i < searchCount)
				{
					int forceIndex = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(i)[0];
					if (Lib.CheckLength(singleForce, forceIndex))
					{
						selectedCount++;
					}
					i++;
				}
				title = MyFormBase.LT("", (long)selectedCount);
			}
			MyFormBase.apdat_.DrawWindow(g, 229, 181, 0, MyFormBase.WINDOW_OFFSET_Y - 30, title, true);
			if (this.processStep_ == 3)
			{
				// Step 3 has no window title. It draws a bordered banner at the top of the window
				// with its prompt instead.
				g.SetColor(39, 240, 0);
				g.DrawRect(37f, -1f, 158f, 21f);
				g.SetColor(124, 171, 129);
				g.DrawRect(38f, 0f, 156f, 19f);
				g.SetColor(236, 255, 233);
				g.FillRect(39f, 1f, 155f, 18f);
				g.SetColor(main.AppData.COLOR_FONT_BLACK);
				g.DrawString(Language.TranslateText("部下を決めてください", true), 116f, 5f, 2);
			}
			// The scroll bar and drag area exist only while browsing. In step 3 the list stays
			// fixed.
			if (canTouch && this.processStep_ != 3)
			{
				this.AddTouchSlipScroll(g, 10, 19, 210, 120, 40, singleForce.Size(), 4);
				this.DrawSlipScroll(g, 222, 19, 119, singleForce.Size(), 4);
			}
			// Clips to the list area so a row that is partly scrolled does not spill outside the
			// window.
			g.SetClip(10f, 19f, 210f, 120f);
			// selectedRow stays 0 when select_ is not one of the visible rows, so the cursor is
			// then drawn at row 0's position.
			int selectedRow = 0;
			// Draws four rows, from scrollValue_ to scrollValue_+3, one more than fits, so a row
			// that is partly scrolled in is still filled. Rows are 40 px apart: row 5 with camY_
			// 120 gets rowY 80.
			for (int j = this.scrollValue_; j < this.scrollValue_ + 3 + 1; j++)
			{
				int rowY = j * 40 - (int)this.camY_;
				if (j == this.select_)
				{
					selectedRow = j;
				}
				if (singleForce.Size() <= j)
				{
					break;
				}
				Vector team = (Vector)singleForce.ElementAt(j);
				// A non-empty team gets one slot per leader level (GetReaderLv). Members fill the
				// first slots and the rest are drawn empty.
				if (0 < team.Size())
				{
					Human leader = (Human)team.ElementAt(0);
					for (int k = 0; k < leader.crew_.GetReaderLv(); k++)
					{
						if (k < team.Size())
						{
							if (this.processStep_ == 3)
							{
								// In step 3 each slot is told whether its row is the selected one.
								// Only slots in the selected row get touch areas.
								this.DrawCharBox(g, (Human)team.ElementAt(k), k != 0 ? 1 : 2, 10 + k * 42, 17 + rowY + 2, 0, this.select_ != j, true);
								if (canTouch && this.select_ == j && this.processStep_ != 2)
								{
									// The touch id carries row and slot as j*100+k, ORed onto a
									// fixed constant; row 2, slot 1 gives 201. This stays
									// unambiguous only while a row has fewer than 100 slots.
									this.AddTouchSlipClick(g, 10 + k * 42, 17 + rowY + 2, 42, 40, 1769472 | j * 100 + k, true);
								}
							}
							else
							{
								this.DrawCharBox(g, (Human)team.ElementAt(k), k != 0 ? 1 : 2, 10 + k * 42, 17 + rowY + 2, 0);
								if (canTouch && this.processStep_ == 0)
								{
									this.AddTouchSlipClick(g, 10 + k * 42, 17 + rowY + 2, 42, 40, 1769472 | j * 100 + k, true);
								}
							}
						}
						else
						{
							this.DrawCharBox(g, null, 1, 10 + k * 42, 17 + rowY + 2, 0);
							g.SetColor(255, 255, 255);
							g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.LT("空き"), (float)(10 + k * 42 + 11 + 10), (float)(17 + rowY + 2 + 14), 2);
							if (this.processStep_ != 2)
							{
								if (0 < team.Size())
								{
									// openSlots is the member count plus one when the leader level
									// leaves room. Only the first free slot accepts touches; later
									// ones are darkened. With leader level 4 and 2 members,
									// openSlots is 3: slot 2 can be touched and slot 3 is shaded.
									int openSlots = team.Size() + ((0 < ((Human)team.ElementAt(0)).crew_.GetReaderLv() - team.Size()) ? 1 : 0);
									if (openSlots <= k)
									{
										Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 10 + k * 42, 17 + rowY + 2, 42, 39);
									}
									else if (canTouch)
									{
										this.AddTouchSlipClick(g, 10 + k * 42, 17 + rowY + 2, 42, 40, 1769472 | j * 100 + k, true);
									}
								}
								else if (canTouch)
								{
									this.AddTouchSlipClick(g, 10 + k * 42, 17 + rowY + 2, 42, 40, 1769472 | j * 100 + k, true);
								}
							}
						}
					}
				}
				else
				{
					// An empty team shows a single free slot in column 0. It can be touched only
					// in step 0, and its id is j*100.
					this.DrawCharBox(g, null, 1, 10, 17 + rowY + 2, 0);
					g.SetColor(255, 255, 255);
					g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.LT("空き"), 31f, (float)(17 + rowY + 2 + 14), 2);
					if (canTouch && this.processStep_ == 0)
					{
						this.AddTouchSlipClick(g, 10, 17 + rowY + 2, 42, 40, 1769472 | j * 100, true);
					}
				}
			}
			// Widens the clip so the cursor frames, which start left of and above the list area,
			// stay visible.
			g.SetClip(0f, 14f, 230f, 130f);
			if (this.processStep_ == 0)
			{
				// A nonzero value6_ also shows the sortie-team frames during step 0.
				if ((int)this.value6_ != 0)
				{
					for (int l = 0; l < MyFormBase.apdat_.player_.searchForceIndex_.Size(); l++)
					{
						int forceIndex = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(l)[0];
						if (Lib.CheckLength(singleForce, forceIndex))
						{
							// The frame's position comes from the team's index in the force
							// vector, with the same 40 px pitch as the rows; the clip hides frames
							// for teams scrolled out of view.
							int frameY = forceIndex * 40 + 17 - 2 + 2 - (int)this.camY_;
							for (int m = 0; m < 3; m++)
							{
								// Three nested rectangles, each inset by 1 px, alternating two
								// shades of orange.
								g.SetColor((m % 2 != 0) ? Graphics.GetColorOfRGB(255, 164, 0) : Graphics.GetColorOfRGB(255, 80, 0));
								g.DrawRect((float)(7 + m), (float)(frameY - 1 + m), (float)(216 - m * 2 - 1), (float)(45 - m * 2 - 1));
							}
						}
					}
				}
				// The cursor's column comes from value1_ at a 42 px slot pitch. It is drawn as
				// five nested rectangles, with the second and third in a lighter colour.
				int cursorX = (int)this.value1_ * 42 + 10 - 2;
				int cursorY = selectedRow * 40 + 17 - 2 + 2 - (int)this.camY_;
				for (int n = 0; n < 5; n++)
				{
					if (n == 1 || n == 2)
					{
						g.SetColor(226, 255, 77);
					}
					else
					{
						g.SetColor(126, 255, 3);
					}
					g.DrawRect((float)(cursorX + n), (float)(cursorY + n), (float)(46 - n * 2 - 1), (float)(43 - n * 2 - 1));
				}
				// The pointer sprite is drawn only while this form is on top, so it does not show
				// through a popup above it.
				if (MyFormBase.apdat_.IsTopForm(this))
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(cursorX + 49 - 3), (float)(cursorY + 23), 3);
				}
			}
			else if (this.processStep_ == 2)
			{
				for (int searchIndex = 0; searchIndex < MyFormBase.apdat_.player_.searchForceIndex_.Size(); searchIndex++)
				{
					int forceIndex = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(searchIndex)[0];
					if (Lib.CheckLength(singleForce, forceIndex))
					{
						int frameY = forceIndex * 40 + 17 - 2 + 2 - (int)this.camY_;
						for (int line = 0; line < 3; line++)
						{
							g.SetColor((line % 2 != 0) ? Graphics.GetColorOfRGB(255, 164, 0) : Graphics.GetColorOfRGB(255, 80, 0));
							g.DrawRect((float)(7 + line), (float)(frameY - 1 + line), (float)(216 - line * 2 - 1), (float)(45 - line * 2 - 1));
						}
					}
				}
				// In step 2 the cursor covers the whole row rather than a single slot.
				int cursorY = selectedRow * 40 + 17 - 2 + 2 - (int)this.camY_;
				for (int w = 0; w < 5; w++)
				{
					if (w == 1 || w == 2)
					{
						g.SetColor(226, 255, 77);
					}
					else
					{
						g.SetColor(126, 255, 3);
					}
					g.DrawRect((float)(8 + w), (float)(cursorY + w), (float)(214 - w * 2 - 1), (float)(43 - w * 2 - 1));
				}
				if (MyFormBase.apdat_.IsTopForm(this))
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, 220f, (float)(cursorY + 23), 3);
				}
				// In step 2 each visible row is one touch area whose id ORs the row number onto a
				// constant. The marker at the left shows whether that row's index is in
				// searchForceIndex_.
				for (int row = this.scrollValue_; row < this.scrollValue_ + 3 + 1 && row < singleForce.Size(); row++)
				{
					int rowY = row * 40 - (int)this.camY_;
					this.AddTouchSlipClick(g, 10, 17 + rowY + 2, 210, 40, 131072 | row, true);
					bool isSearching = false;
					int searchCount = MyFormBase.apdat_.player_.searchForceIndex_.Size();
					for (int s = 0; s < searchCount; s++)
					{
						int forceIndex = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(s)[0];
						if (forceIndex == row)
						{
							isSearching = true;
							break;
						}
					}
					MyFormBase.apdat_.resWindow_.DrawSeb(g, 1f, (float)(17 + rowY + 2 + 12), 83, (!isSearching) ? 0 : 1);
				}
			}
			else if (this.processStep_ == 3)
			{
				int cursorY = selectedRow * 40 + 17 - 2 + 2 - (int)this.camY_;
				for (int w = 0; w < 5; w++)
				{
					if (w == 1 || w == 2)
					{
						g.SetColor(226, 255, 77);
					}
					else
					{
						g.SetColor(126, 255, 3);
					}
					g.DrawRect((float)(8 + w), (float)(cursorY + w), (float)(214 - w * 2 - 1), (float)(43 - w * 2 - 1));
				}
				if (MyFormBase.apdat_.IsTopForm(this))
				{
					// The pointer's x position uses value1_+1 at a 44 px pitch.
					MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(8 + ((int)this.value1_ + 1) * 44 - 2), (float)(cursorY + 23), 3);
				}
			}
			// Clears the clip before drawing the info panel below the list.
			g.ClearClip();
			if (this.processStep_ == 2)
			{
				g.SetColor(116, 171, 255);
				g.DrawRect(17f, 139f, 198f, 53f);
				g.SetColor(12, 78, 230);
				g.FillRect(18f, 140f, 197f, 52f);
				g.SetColor(255, 255, 255);
				int validCount = 0;
				int searchCount = MyFormBase.apdat_.player_.searchForceIndex_.Size();
				for (int s = 0; s < searchCount; s++)
				{
					int forceIndex = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(s)[0];
					if (Lib.CheckLength(singleForce, forceIndex))
					{
						validCount++;
					}
				}
				// searchCount - validCount counts search entries that do not match an existing
				// team. When it is positive, the panel shows that count with a prompt; otherwise
				// it shows the yellow pair of lines instead.
				if (0 < searchCount - validCount)
				{
					g.DrawString(MyFormBase.LT("あと<0>チーム選択して", (long)(searchCount - validCount)), 116f, 152f, 2);
					g.DrawString(Language.TranslateText("出撃部隊を決定して下さい", true), 116f, 170f, 2);
				}
				else
				{
					g.SetColor(255, 234, 0);
					g.DrawString(Language.TranslateText("他のチームを解除してから", true), 116f, 152f, 2);
					g.DrawString(Language.TranslateText("もう一度選択して下さい。", true), 116f, 170f, 2);
				}
				MyFormBase.apdat_.resGame_.DrawSeb(g, 202f, 187f, 4);
			}
			else
			{
				// Both the team index and the slot index are bounds-checked, so an empty slot or a
				// removed team falls through to the summary panel instead of the parameter box.
				Human selectedHuman = null;
				if (Lib.CheckLength(singleForce, this.select_))
				{
					Vector selectedTeam = (Vector)singleForce.ElementAt(this.select_);
					if (Lib.CheckLength(selectedTeam, (int)this.value1_))
					{
						selectedHuman = (Human)selectedTeam.ElementAt((int)this.value1_);
					}
				}
				if (selectedHuman != null)
				{
					this.DrawParamBox(g, selectedHuman, 18, 140);
					// The job and skill box appears only for Character crews and only outside
					// survey editing.
					if (!this.IsSurveyEdit() && (object)selectedHuman.crew_ is Character)
					{
						DrawJobExSkillBox(g, (Character)(object)selectedHuman.crew_, 7, 194);
					}
				}
				else
				{
					g.SetColor(116, 171, 255);
					g.DrawRect(17f, 139f, 198f, 53f);
					g.SetColor(12, 78, 230);
					g.FillRect(18f, 140f, 197f, 52f);
					g.SetColor(255, 255, 255);
					// value1_ equal to 0 (the leader slot) is passed to GetUnbelongedMember as
					// true, and it also picks which hint line is shown.
					g.DrawString(MyFormBase.LT("未所属ﾒﾝﾊﾞｰ:　<0>人", (long)MyFormBase.apdat_.player_.GetUnbelongedMember((int)this.value1_ == 0)), 116f, 152f, 2);
					g.DrawString((int)this.value1_ == 0 ? Language.TranslateText("ﾀｯﾁでﾘｰﾀﾞｰを選出", true) : Language.TranslateText("ﾀｯﾁで部下を配属", true), 116f, 170f, 2);
					MyFormBase.apdat_.resGame_.DrawSeb(g, 202f, 187f, 4);
				}
			}
			// Step 5 popup: each ary1_ entry is object[]{label, int[]{commandId}}, and value3_ is
			// the highlighted row.
			if (this.processStep_ == 5)
			{
				Vector team = (Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
				// Returns early when the slot no longer holds a member. This also skips the survey
				// start button drawn further down.
				if (!Lib.CheckLength(team, (int)this.value1_))
				{
					return;
				}
				Human member = (Human)team.ElementAt((int)this.value1_);
				int originX = g.GetOriginX();
				int originY = g.GetOriginY();
				// Resets the origin for a moment so FillFullAlpha darkens the whole screen, then
				// puts the origin back.
				g.SetOrigin(0, 0);
				MyFormBase.FillFullAlpha(g);
				g.SetOrigin(originX, originY);
				int step = MyFormBase.SELECT_BOX_STEP;
				int padding = step - 18;
				int boxWidth = 132;
				// The height grows by step for each command. With a step of 20 and three commands:
				// padding 2, height 43-20+60+2 = 85.
				int boxHeight = 43 - step + step * this.ary1_.Size() + padding;
				MyFormBase.DrawSelectBox(g, boxWidth, boxHeight);
				// When the highlighted command has id 8, the member-switch arrows are hidden and
				// FillCommandArea gets false for every row.
				bool isLevelUpSelected = ((int[])((object[])this.ary1_.ElementAt((int)this.value3_))[1])[0] == 8;
				bool hasArrows = false;
				// Left and right arrows appear only when the team has more than one member to
				// cycle through.
				if (1 < team.Size() && !isLevelUpSelected)
				{
					this.DrawLRArrow(g, 9, 11, 114);
					hasArrows = true;
				}
				g.SetClip(2f, 2f, 128f, 18f);
				// Crew type 0 animates from the body sprite sheet and type 1 from the enemy sheet;
				// the frame wraps with frame_ modulo that sheet's frame count.
				if (member.crew_.type_ == 0)
				{
					member.crew_.Draw(g, 27, 22, 0, 5, this.frame_ % MyFormBase.apdat_.resBody_.seb[5].GetMaxFrame());
				}
				if (member.crew_.type_ == 1)
				{
					member.crew_.Draw(g, 27, 22, 0, 2, this.frame_ % MyFormBase.apdat_.resEnemy_.seb[2].GetMaxFrame());
				}
				g.SetColor(255, 255, 255);
				// For non-Japanese text the name is clipped to the space between the arrows;
				// PopClip restores the previous clip.
				if (hasArrows && !MyFormBase.Jp())
				{
					g.ClipRect(41f, 5f, 76f, 12f, true);
				}
				g.DrawString(MyFormBase.LF("10,,+1"), member.crew_.GetName(), 41f, 5f);
				if (hasArrows && !MyFormBase.Jp())
				{
					g.PopClip();
				}
				g.ClearClip();
				if (member.crew_.IsLvMax())
				{
					MyFormBase.apdat_.resWindow_.DrawSeb(g, 13f, 0f, 53);
				}
				int levelUpRow = -1;
				for (int row = 0; row < this.ary1_.Size(); row++)
				{
					MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(boxWidth / 2), (float)(24 + row * step - 1), 63);
					this.FillCommandArea(g, row == (int)this.value3_, 17, 22 + row * step + padding / 2, 97, 16, !isLevelUpSelected, MyFormBase.Drug(1048576 | row, 1));
					object[] command = (object[])this.ary1_.ElementAt(row);
					string text = (string)command[0];
					int commandId = ((int[])command[1])[0];
					// Command 7 is drawn in red when value4_ is 1.
					bool isWarning = commandId == 7 && (int)this.value4_ == 1;
					this.DrawSubCommandMenuIcon(g, commandId, 9, 22 + row * step + padding / 2 - 1);
					if (commandId == 8 && 1 < this.ary1_.Size())
					{
						levelUpRow = row;
					}
					// Command 7 takes the other label when the leader slot is selected or the
					// member is in a deck battle. Command 8 takes another label when value5_ is 1.
					if (commandId == 7 && ((int)this.value1_ == 0 || member.IsDeckBattle()))
					{
						text = Language.TranslateText("チーム解散", true);
					}
					else if (commandId == 8 && (int)this.value5_ == 1)
					{
						text = MyFormBase.LT("ﾁｰﾑﾊﾟﾜｰｱｯﾌﾟ");
					}
					if (row == (int)this.value3_)
					{
						g.SetColor((!isWarning) ? Graphics.GetColorOfRGB(200, 119, 41) : Graphics.GetColorOfRGB(255, 0, 0));
						g.DrawStringBold(MyFormBase.LF("10,,+1"), text, (float)(boxWidth / 2), (float)(24 + row * step + padding / 2), Graphics.GetColorOfRGB(253, 244, 235), 2);
					}
					else
					{
						g.SetColor((!isWarning) ? main.AppData.COLOR_FONT_BLACK : Graphics.GetColorOfRGB(255, 0, 0));
						g.DrawString(MyFormBase.LF("10,,+1"), text, (float)(boxWidth / 2), (float)(24 + row * step + padding / 2), 2);
					}
					// Command 2 gets a count badge for masterJob_ placed just after its centred
					// label. With box width 132 and text width 40, badgeX is (132+40)/2+2 = 88.
					if (commandId == 2 && (object)member.crew_ is Character)
					{
						int masterCount = ((Character)(object)member.crew_).masterJob_.Size();
						if (0 < masterCount)
						{
							int badgeY = 24 + row * step + padding / 2 + 1;
							int badgeX = (boxWidth + g.GetFont(null).StringWidth(text)) / 2 + 2;
							MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)badgeX, (float)badgeY, 53);
							MyFormBase.apdat_.DrawNumImage(g, 30, (long)masterCount, badgeX + 10, badgeY, 0, 1);
						}
					}
					// Command 8 is shaded when the member is already at maximum level.
					if (commandId == 8 && member.crew_.IsLvMax())
					{
						Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 6, 18 + row * step + padding / 2, 121, 25);
					}
					if (commandId == 8 && row == (int)this.value3_)
					{
						this.DrawLRArrow(g, 9, 24 + row * step + 6 + padding / 2, 114, false);
					}
				}
				// The row with command 8 gets left and right shortcuts 20 px outside the box
				// edges, but only when more than one command is listed. centerX - halfWidth is 0,
				// so they sit at x -20 and 152, and their ids differ by 1.
				if (levelUpRow != -1)
				{
					int centerX = boxWidth / 2;
					int rowY = 24 + levelUpRow * step;
					int halfWidth = boxWidth / 2;
					this.AddTouchShortcut(g, 16, centerX - halfWidth - 20, rowY + 12, 1966080);
					this.AddTouchShortcut(g, 13, centerX + halfWidth + 20, rowY + 12, 1966081);
				}
			}
			// During survey editing in step 0, the start button is centred on sprite width
			// sprite[4], and mode_ chooses its label.
			if (this.IsSurveyEdit() && this.processStep_ == 0)
			{
				int[] sprite = MyFormBase.apdat_.resWindow_.seb[87].GetSprite(0, 0);
				int buttonX = (229 - sprite[4]) / 2;
				MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)buttonX, 195f, 87);
				g.SetColor(255, 255, 255);
				g.DrawString((this.mode_ != 1) ? Language.TranslateText("戦闘開始", true) : Language.TranslateText("測量開始", true), 114f, 203f, 2);
				surface.GameView.AddTouch(g, 4, buttonX, 195, sprite[4], sprite[5], 22);
			}
		}

		/// <summary>
		/// Registers menu entries 6, 7 and 8, which are the ids ProEditForceMenu reacts to.
		/// </summary>
		private void InitEditForceMenu()
		{
			this.AddMenu(6, 1);
			this.AddMenu(7, 1);
			this.AddMenu(8, 1);
		}

		/// <summary>
		/// Polls FrameMenu each frame. While it returns null no choice has been made, and returning
		/// true keeps the form running. object_ must hold the Human the menu was opened for.
		/// </summary>
		private bool ProEditForceMenu()
		{
			int[] array = this.FrameMenu();
			if (array != null)
			{
				int menuId = array[0];
				Vector vector = new Vector();
				vector.AddElement(this.object_);
				Human human = (Human)this.object_;
				string stateString = human.GetStateString();
				// When the member has a non-empty state string in mode_ 0, entries 6 and 8 are
				// refused with a dialog; entry 7 still goes through.
				if (0 < StringEx.Length(stateString) && this.mode_ == 0)
				{
					string text = string.Empty;
					if (menuId == 6 || menuId == 8)
					{
						text = Language.TranslateText("変更できません", true);
					}
					if (0 < StringEx.Length(text))
					{
						this.Push(MakeDialog(stateString + Language.TranslateText("は", true) + text));
						return MyFormBase.apdat_.RemoveAllMenuForms();
					}
				}
				// Entries 6 and 7 push the detail form with 1 and 0 respectively. Entry 8 only
				// sets result_ to 0. Every choice then closes all menu forms.
				if (menuId == 6)
				{
					this.Push(CreateFriendParamDetail(1, vector, 0));
				}
				else if (menuId == 7)
				{
					this.Push(CreateFriendParamDetail(0, vector, 0));
				}
				else if (menuId == 8)
				{
					this.result_ = 0;
				}
				return MyFormBase.apdat_.RemoveAllMenuForms();
			}
			return true;
		}

		/// <summary>
		/// page_ holds the city id here, or -1 for no city. InitCityInfo later replaces it with a
		/// list index.
		/// </summary>
		public static SubForm CreateCityInfo(data.City city)
		{
			return new SubForm(20)
			{
				page_ = ((city == null) ? -1 : city.id_)
			};
		}

		/// <summary>
		/// The list always starts with cityList_[0]. After it come the country's cities whose port
		/// chip has no area or an area whose clear_ is 0.
		/// </summary>
		private void InitCityInfo()
		{
			this.ary1_ = new Vector();
			data.Land country = MyFormBase.apdat_.player_.GetCountry();
			this.ary1_.AddElement(MyFormBase.apdat_.cityList_[0]);
			for (int i = 0; i < country.citys_.Length; i++)
			{
				data.City city = MyFormBase.apdat_.cityList_[(int)country.citys_[i]];
				LandChip portChip = MyFormBase.apdat_.player_.GetLandMap().GetPortChip(city.id_);
				data.LandArea area = portChip.GetArea();
				if (area == null)
				{
					this.ary1_.AddElement(city);
				}
				else if (area.clear_ == 0)
				{
					this.ary1_.AddElement(city);
				}
			}
			// Replaces the id in page_ with the index of the first city that has it. A page_ of -1
			// falls back to index 0.
			for (int j = 0; j < this.ary1_.Size(); j++)
			{
				data.City city2 = (data.City)this.ary1_.ElementAt(j);
				if (this.page_ == city2.id_)
				{
					this.page_ = j;
					break;
				}
			}
			if (this.page_ == -1)
			{
				this.page_ = 0;
			}
			this.SetEvent(3);
		}

		/// <summary>
		/// Step 0 browses the list; step 1 waits for confirmation before travelling.
		/// </summary>
		private bool ProCityInfo()
		{
			if (this.processStep_ == 0)
			{
				int num = this.ary1_.Size();
				if (this.canvas_.CheckKeyRepeat(Def.KY_LEFT))
				{
					// Left and right wrap around. With 4 entries, pressing left at page 0 gives
					// (0-1+4)%4 = 3.
					this.page_ = (this.page_ - 1 + num) % num;
				}
				if (this.canvas_.CheckKeyRepeat(Def.KY_RIGHT))
				{
					this.page_ = (this.page_ + 1 + num) % num;
				}
				this.ScrollControl(3, 1);
				if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					// Action does nothing while the ship is inside a land area.
					if (MyFormBase.apdat_.player_.currentShip_.GetLandArea() != null)
					{
						return true;
					}
					// Choosing the city the ship is already at does not travel. If the ship's
					// state_ is 3, it switches to storey 1, moves the game cursor to the wharf
					// port, and closes this form.
					if ((object)MyFormBase.apdat_.player_.currentShip_.GetCity() == (object)(data.City)this.ary1_.ElementAt(this.page_))
					{
						if (MyFormBase.apdat_.player_.currentShip_.state_ == 3)
						{
							MyFormBase.apdat_.player_.SetShipStorey(1);
							int[] portPoint_ = MyFormBase.apdat_.player_.wharf_.wharfMap_.portPoint_;
							int[] chipPos = MyFormBase.apdat_.player_.wharf_.wharfMap_.GetChipPos(portPoint_[0], portPoint_[1]);
							MyFormBase.apdat_.frmGame_.SetCursor(chipPos[0], chipPos[1]);
							return this.Pop();
						}
						return true;
					}
					else
					{
						this.processStep_ = 1;
					}
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					return this.Pop();
				}
			}
			else if (this.processStep_ == 1)
			{
				// Redraws every form each frame while waiting for confirmation.
				this.formMan_.DrawAllForms();
				if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					data.City city = (data.City)this.ary1_.ElementAt(this.page_);
					int useStamina = city.GetUseStamina();
					// The event-area check and the stamina check both come before UseStamina, so
					// stamina is spent only when the trip really starts.
					SubForm subForm = MyFormBase.apdat_.player_.CheckChangeEventArea();
					if (subForm != null)
					{
						return this.Push(subForm);
					}
					if (MyFormBase.apdat_.player_.GetStamina() < useStamina)
					{
						return this.Push(Player.CreateLowCostDialog(3, useStamina));
					}
					MyFormBase.apdat_.player_.UseStamina(useStamina);
					MonkeyGameLog.SendPlayerMoney("city", useStamina.ToString(), MyFormBase.apdat_.player_.GetStamina().ToString(), "5", city.GetName(), "2");
					MyFormBase.apdat_.player_.currentShip_.GoCity((data.City)this.ary1_.ElementAt(this.page_));
					// Pops this form before pushing form 28, so the new form replaces it rather
					// than stacking on top.
					this.Pop();
					return this.Push(new SubForm(28));
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					this.processStep_ = 0;
					return true;
				}
			}
			return true;
		}
	}
}
