/*
 * Draws the sugoroku board screen and runs the card list sub-screen, both as parts of SubForm.
 * DrawSugoroku picks its content from processStep_ and, while playing, from the id of the command
 * at the head of script_, which SugorkuScript advances every frame. DrawDiceMap renders the board
 * strip, the character and the cell numbers from the shared pose array list1_ and from camX_. The
 * card list is built by CreateUseSugorokuItem or CreateLockSugorokuItem, filled by
 * InitSugorokuItem, driven by ProSugorokuItem and drawn by DrawSugorokuItem. Using a card rewrites
 * the dice and script of the board form it was opened from. The egg-shop helpers copy crew
 * monsters into the farm list.
 */
using System;
using data;
using ext.util;
using game;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using surface;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Renders one frame of the board form. Step 1 shows the board behind the opening window
        /// animation, step 2 the play menu and step 4 the free camera scroll. Step 3 is active
        /// play, with overlays chosen by the head command and the flying dice drawn on top.
        /// </summary>
        private void DrawSugoroku(Graphics g)
        {
            Lib.SetCenterOrigin(g);
            string str = Language.TranslateText("海賊すごろく", true);
            if (apdat_.player_.dice_ != null)
            {
                // The stored level is zero-based, so level_ 0 is shown as Lv 1.
                str += Language.TranslateText(" Lv", true) + (apdat_.player_.dice_.level_ + 1);
            }
            // During the play prompt (script head id 0), the header shows the count of free throws
            // left instead of the title.
            if (processStep_ == 3 && GetFirstScriptID() == 0)
            {
                str = Language.TranslateText("あと<0>回振れます", true);
                // StringUtil.Replace fills the <0> placeholder with the count. Joining several
                // values with tabs fills <0>, <1>, <2> in turn, as the date line below does.
                str = StringUtil.Replace(str, string.Empty + GetDicePlayNum());
            }
            // Step 2 draws its own title inside the select box, so the shared header is left out
            // there.
            if (processStep_ != 2)
            {
                apdat_.DrawSubBox(g, 44, 29, 152, 26);
                g.SetColor(255, 255, 255);
                g.DrawString(str, 120, 36, 2);
            }

            // Step 0 only runs the one-time setup in ProSugoroku and draws nothing.
            if (processStep_ == 0)
            {
            }
            else if (processStep_ == 1)
            {
                DrawDiceMap(g, apdat_.player_.dice_, list1_, 0, 80, 0, true, -1);
                // ProSugoroku counts frame_ up while value1_ is 1, so window sprite 23 plays its
                // opening over the board. Steps 2 and 4 hold it at its last frame.
                apdat_.resWindow_.DrawSeb(g, 0, 80, 23, frame_);
            }
            else if (processStep_ == 2)
            {
                DrawDiceMap(g, apdat_.player_.dice_, list1_, 0, 80, 0, true, -1);
                apdat_.resWindow_.DrawSeb(g, 0, 80, 23, apdat_.resWindow_.seb[23].GetMaxFrame() - 1);
                FillFullAlpha(g);
                // Rows are SELECT_BOX_STEP apart, and r centres the text in a row. The height 43 -
                // step + step × count + (step - 18) reduces to 25 + step × count. For example, a
                // 30-pixel step with three commands gives 25 + 90 = 115.
                int m_txW = SELECT_BOX_STEP;
                int r = m_txW - 18;
                int m_txW2 = 132;
                int m_txH = 43 - m_txW + (m_txW * sgPlayCommandStr_.Length) + r;
                DrawSelectBox(g, m_txW2, m_txH, 0);
                // flag is true while free throws remain. It decides the title line, the label of
                // the first command, and whether the cost and date panels appear.
                bool flag = 0 < GetDicePlayNum();
                g.SetColor(255, 255, 255);
                if (0 < GetDicePlayNum())
                {
                    string text = Language.TranslateText("あと<0>回振れます", true);
                    text = StringUtil.Replace(text, string.Empty + GetDicePlayNum());
                    g.DrawString(text, (float)(m_txW2 / 2), 5, 2);
                }
                else
                {
                    g.DrawString(str, (float)(m_txW2 / 2), 5, 2);
                }
                for (int i = 0; i < sgPlayCommandStr_.Length; i++)
                {
                    string command = sgPlayCommandStr_[i];
                    apdat_.resWindow_.DrawSeb(g, (float)(m_txW2 / 2), (float)(24 + (i * m_txW) - 1), 63);
                    // 1441792 has zero low 16 bits, so the OR adds the row index. A tap on row i
                    // reports id + i. FillCommandArea highlights the row whose index equals
                    // focus_.
                    FillCommandArea(g, focus_ == i, 17, 22 + (i * m_txW) + r / 2, 97, 16, true, Drug(1441792 | i, 1));
                    int m_choiceSize = 0;
                    // Only the first command is relabelled. With free throws it gets the throw
                    // label. When CheckThrowDice refuses a paid throw it gets another fixed label.
                    // Otherwise the stored label is shifted 13 pixels right to make room for the
                    // cost icon and number.
                    if (i == 0)
                    {
                        if (flag)
                        {
                            command = Language.TranslateText("ｻｲｺﾛを振る", true);
                        }
                        else if (!CheckThrowDice())
                        {
                            command = Language.TranslateText("また明日!", true);
                        }
                        else
                        {
                            m_choiceSize = 13;
                        }
                    }
                    if (i == focus_)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(200, 119, 41));
                        g.DrawStringBold(command, (float)(m_txW2 / 2 + m_choiceSize), (24 + (i * m_txW) + r / 2), Graphics.GetColorOfRGB(0xfd, 0xf4, 0xeb), 2);
                    }
                    else
                    {
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        g.DrawString(command, (float)(m_txW2 / 2 + m_choiceSize), (24 + (i * m_txW) + r / 2), 2);
                    }
                    // The cost shows only for a paid throw: no free throws left and CheckThrowDice
                    // allowing one. The number comes from GetSugorokuCost, the same amount
                    // ProSugoroku deducts when the throw is confirmed.
                    if (((i == 0) && !flag) && CheckThrowDice())
                    {
                        apdat_.resCom_.DrawSeb(g, 15, (24 + (i * m_txW) + r / 2) - 2, 44, 1);
                        apdat_.DrawNumImage(g, 30, (long)GetSugorokuCost(), 0x1f, (24 + (i * m_txW) + r / 2) + 1);
                    }
                }
                apdat_.player_.DrawBririlinPointBox(g, 20, 120);
                // With no free throws left, a gradient panel shows the month and day from the
                // player's clock, plus sugorokuSetNum_ as the third value.
                if (!flag)
                {
                    g.SetColor(0xda, 0xe4, 0xff);
                    g.DrawRect(-7, 148, 0x8f, 28);
                    g.SetColor(0xb2, 0xc6, 0xff);
                    g.DrawRect(-6, 149, 0x8d, 0x1a);
                    Lib.FillGradationRectV(g, -5, 150, 140, 0x19, Lib.GetColorOfRGB(0x2c, 0x5b, 0xac), Lib.GetColorOfRGB(20, 0x35, 149), 2);
                    // GetTime is multiplied by 1000 to give the milliseconds the calendar takes.
                    // Get(2) is the zero-based month field of the Java calendar convention, hence
                    // the +1. Get(5) is the day of month.
                    java.util.JCalendar calendar = apdat_.GetCalendar(apdat_.player_.GetTime() * ((long)1000));
                    int m_data = calendar.Get(2) + 1;
                    int day = calendar.Get(5);
                    string dateText = Language.TranslateText("<0>月<1>日  本日あと<2>回", true);
                    dateText = StringUtil.Replace(dateText, ((m_data + "\t" + day + "\t") + apdat_.player_.sugorokuSetNum_));
                    g.SetColor(255, 255, 255);
                    g.DrawString(dateText, 65, 156, 2);
                }
            }
            else if (processStep_ == 4)
            {
                // camDef is false here, so the camX_ scrolled by ProSugoroku is used directly as a
                // negative offset and is not recentred on the character.
                DrawDiceMap(g, apdat_.player_.dice_, list1_, 0, 80, -((int)camX_), false, -1);
                apdat_.resWindow_.DrawSeb(g, 0, 80, 23, apdat_.resWindow_.seb[23].GetMaxFrame() - 1);
                int boundingRect = this.resEvent_.seb[0].GetBoundingRect()[3];
                // wave follows the sine term. When Lib.Sin returns 0, wave is 50 and alpha is 127.
                // When the sine term reaches 100, wave and alpha are 0 and the edge sprites are
                // skipped for that frame, which makes them blink.
                int wave = ((100 - ((int)(Lib.Sin((this.loopCounter_ * 12)) * 100))) / 2);
                int alpha = ((0xff * wave) / 100);
                if (0 < alpha)
                {
                    g.SetRenderMode(1, alpha, 0xff - alpha);
                    // The same sprite pair is drawn at both edges of the strip, x 0 and x 240,
                    // scaled to the background height, with frame 3 on the left and frame 1 on the
                    // right.
                    apdat_.DrawSebScale(g, 0, 87, apdat_.resGame_.seb[70], 3, -1, boundingRect);
                    apdat_.resGame_.DrawSeb(g, 0, (float)((80 + (boundingRect / 2)) + 7), 69, 3);
                    apdat_.DrawSebScale(g, 240, 87, apdat_.resGame_.seb[70], 1, -1, boundingRect);
                    apdat_.resGame_.DrawSeb(g, 240, (float)((80 + (boundingRect / 2)) + 7), 69, 1);
                    g.SetRenderMode();
                }
                // Touch area 0x11 covers the whole strip for dragging. Only while CheckFirstTouch
                // reports the first touch does the option also carry Flag(40).
                if (this.view_.CheckFirstTouch(0x11))
                {
                    GameView.AddTouch(g, 0x11, 0, 87, 240, boundingRect, 0, bririlin.unity.surface.TouchOption.Drag(1, 1).Flag(40));
                }
                else
                {
                    GameView.AddTouch(g, 0x11, 0, 87, 240, boundingRect, 0, bririlin.unity.surface.TouchOption.Drag(1, 1));
                }
            }
            else if (processStep_ == 3)
            {
                // The overlays depend on the head command. Id 0 is the play prompt, 3 shows the
                // remaining steps, 9 shows point text, 11 shows move text, and 6 shows the prize
                // box once the prize has been granted (sub-state 1).
                int firstScriptID = GetFirstScriptID();
                int[] firstScript = GetFirstScript();
                // frame_ is passed on only during the landing motion (command 4). The object under
                // the character then animates with the effect frame that command 4 counts in its
                // last sub-state.
                DrawDiceMap(g, apdat_.player_.dice_, list1_, 0, 80, 0, true, (firstScriptID == 4) ? frame_ : -1);
                int maxFrame = (apdat_.resWindow_.seb[0x17].GetMaxFrame() - 1);
                // During a map change (command 8), the window animation runs backwards by the
                // command's counter. It closes as command[2] rises and reopens as the counter
                // falls, and the frame is clamped at 0.
                if (firstScriptID == 8)
                {
                    maxFrame -= firstScript[2];
                    if (maxFrame < 0)
                    {
                        maxFrame = 0;
                    }
                }
                apdat_.resWindow_.DrawSeb(g, 0, 80, 0x17, maxFrame);
                apdat_.player_.DrawBririlinPointBox(g, 150, 61);
                // Play prompt: two fixed options 0x1d pixels apart. The option matching select_ is
                // drawn bold, and the touch ids 0x20000 | j report the option index.
                if (firstScriptID == 0)
                {
                    string[] commands = new string[] { Language.TranslateText("ｻｲｺﾛを振る", true), Language.TranslateText("カードを使う", true) };
                    for (int j = 0; j < commands.Length; j++)
                    {
                        string command = commands[j];
                        apdat_.resWindow_.DrawSeb(g, 120, (170 + (j * 0x1d)) - 1, 63);
                        FillCommandArea(g, select_ == j, 71, 0xa8 + (j * 0x1d) + 5, 0x61, 16, true, Drug(0x20000 | j, 1));
                        int offsetX = 0;
                        if (j == select_)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(200, 119, 41));
                            g.DrawStringBold(command, (float)(120 + offsetX), (float)(170 + (j * 0x1d) + 5), Graphics.GetColorOfRGB(0xfd, 0xf4, 0xeb), 2);
                        }
                        else
                        {
                            g.SetColor(AppData.COLOR_FONT_BLACK);
                            g.DrawString(command, (float)(120 + offsetX), (float)(170 + (j * 0x1d) + 5), 2);
                        }
                    }
                }
                else if (firstScriptID == 3)
                {
                    apdat_.DrawSubBox(g, 0x2c, 180, 0x98, 0x1a);
                    g.SetColor(255, 255, 255);
                    // Shows totalMoveNum_, which each completed hop lowers by one.
                    g.DrawString(MyFormBase.LT(string.Empty, (long)this.totalMoveNum_), 120, 188, 2);
                }
                else if (firstScriptID == 9)
                {
                    apdat_.DrawSubBox(g, 0x2c, 180, 0x98, 0x1a);
                    g.SetColor(255, 255, 255);
                    // text_ holds the gain or loss written by command 9. A marker sprite and
                    // AddTouch(4) are added while that command waits.
                    g.DrawString2(this.text_, 120, 188, 2);
                    apdat_.resCom_.DrawSeb(g, 186, 0xc6, 0x24);
                    GameView.AddTouch(4);
                }
                else if (firstScriptID == 11)
                {
                    // Command 11 writes text_ when it starts. The box is drawn only while the text
                    // is non-empty.
                    if ((this.text_ != null) && (0 < java.lang.StringEx.Length(this.text_)))
                    {
                        apdat_.DrawSubBox(g, 0x2c, 180, 0x98, 0x1a);
                        g.SetColor(255, 255, 255);
                        g.DrawString(this.text_, 120, 188, 2);
                    }
                }
                else if (((firstScriptID == 6) && (firstScript[1] == 1)) && (this.text_ != null))
                {
                    // The box width is the text width plus 15 pixels on each side. A goal prize
                    // (firstScript[3] == 0) adds a heading line and doubles the height. For
                    // example, y = 180 + (26 - 52) / 2 = 167 keeps the taller box centred on the
                    // single-line position.
                    GameView.AddTouch(4);
                    int boxWidth = ((15 + g.GetFont(null).StringWidth(this.text_)) + 15);
                    int m_txH = (26 * ((firstScript[3] != 0) ? 1 : 2));
                    int x = (120 - (boxWidth / 2));
                    int y = (180 + ((26 - m_txH) / 2));
                    string[] lines = null;
                    if (firstScript[3] == 0)
                    {
                        lines = new string[] { Language.TranslateText("ゴールボーナス", true), this.text_ };
                    }
                    else
                    {
                        lines = new string[] { this.text_ };
                    }
                    apdat_.DrawSubBox(g, x, y, boxWidth, m_txH);
                    g.SetColor(255, 255, 255);
                    for (int k = 0; k < lines.Length; k++)
                    {
                        g.DrawString(lines[k], 120, (float)((y + 8) + (k * 0x12) + ((firstScript[3] != 0) ? 0 : 2)), 2);
                    }
                    apdat_.resCom_.DrawSeb(g, (float)((x + boxWidth) - 10), (float)((y + m_txH) - 8), 0x24);
                }
                // Each entry of dice_ is an int array that command 1 of the script moves. Once
                // die[5] is set, the die rests on frame die[0] - 1. Until then it spins at one
                // frame per die[6] loop counts, and die[6] grows at each path segment, so the spin
                // slows down. Adding i gives each die its own phase.
                for (int i = 0; i < this.dice_.Size(); i++)
                {
                    int[] die = this.dice_.ElementAt(i);
                    if (die[5] == 1)
                    {
                        apdat_.resWindow_.DrawSeb(g, (float)die[1], (float)die[2], 0x3b, die[0] - 1);
                    }
                    else
                    {
                        apdat_.resWindow_.DrawSeb(g, (float)die[1], (float)die[2], 0x3b, ((this.loopCounter_ + i) / die[6]) % apdat_.resWindow_.seb[0x3b].GetMaxFrame());
                    }
                }
            }
        }

        /// <summary>
        /// Draws the board strip in layered passes over the same cells: background, point markers,
        /// cell bases with back objects, front objects, the character, then cell numbers. Cells
        /// start 25 pixels from the left plus the camera offset and are 28 pixels apart. A cell
        /// whose x falls outside 0..240 is skipped but still advances the position. In c, [0]
        /// indexes jobList_, [2] and [3] are the hop offset, [4] and [5] go to DrawSample, and [6]
        /// offsets the object under the character.
        /// </summary>
        private void DrawDiceMap(Graphics g, Dice dice, int[] c, int x, int y, int camX, bool camDef, int getFrame)
        {
            if ((apdat_.player_.dice_ == null) || (this.resEvent_ == null))
            {
                return;
            }
            // This centres the character. For example, pos_ 5 with no hop offset gives 25 + 5 × 28
            // = 165, which is past the 120 centre, so the strip shifts by -45. Positions up to 120
            // keep offset 0. The field camX_ is only clamped to 0..GetSugorokuCameraMax here.
            if (camDef)
            {
                int playerX = (((x + 0x19) + (dice.pos_ * 0x1c)) + c[2]);
                if (120 < playerX)
                {
                    camX = -(playerX - 120);
                    if (this.GetSugorokuCameraMax() < this.camX_)
                    {
                        this.camX_ = this.GetSugorokuCameraMax();
                    }
                    if (this.camX_ < 0f)
                    {
                        this.camX_ = 0f;
                    }
                }
            }
            // The clip leaves 20 pixels of room above and below the background height.
            g.ClipRect((float)x, (float)((y + 7) - 20), (float)240, (float)(this.resEvent_.seb[0].GetBoundingRect()[3] + 40), true);
            apdat_.DrawRepeat(g, this.resEvent_, 0, 0, x, y + 7, 0, 240, camX);
            java.util.Vector<object[]> vector = dice.GetSheet();
            int m_top = x + camX + 0x19;
            int rowY = y + 66;
            bool flag = true;
            // Pass one draws point markers for every visible cell except the cell at index 0.
            for (int i = 0; i < vector.Size(); i++)
            {
                if (flag && ((m_top < 0) || (240 < m_top)))
                {
                    m_top += 0x1c;
                }
                else if (i == 0)
                {
                    m_top += 0x1c;
                }
                else
                {
                    dice.DrawBririlinPoint(g, vector.ElementAt(i), m_top, rowY);
                    m_top += 0x1c;
                }
            }
            m_top = x + camX + 0x19;
            // Pass two draws the cell bases. Index 0 gets frame 0 of sprite 0x3d, and the last
            // cell gets frame 1 above its object. Only the cell at pos_ receives c[6] and
            // getFrame.
            for (int j = 0; j < vector.Size(); j++)
            {
                if (flag && ((m_top < 0) || (240 < m_top)))
                {
                    m_top += 0x1c;
                    continue;
                }
                apdat_.resWindow_.DrawSeb(g, (float)m_top, (float)rowY, 60);
                if (j == 0)
                {
                    apdat_.resWindow_.DrawSeb(g, (float)m_top, (float)(rowY - 48), 0x3d, 0);
                    m_top += 0x1c;
                }
                else
                {
                    int m_tilt = 0;
                    int frame = 0;
                    if (dice.pos_ == j)
                    {
                        m_tilt = c[6];
                        frame = getFrame;
                    }
                    dice.DrawObject(g, vector.ElementAt(j), m_top, rowY, m_tilt, frame, false);
                    if (j == (vector.Size() - 1))
                    {
                        apdat_.resWindow_.DrawSeb(g, (float)m_top, (float)(rowY - 48), 0x3d, 1);
                    }
                    m_top += 0x1c;
                }
            }
            m_top = x + camX + 0x19;
            // Pass three draws every object again with the final flag true, after all bases, so
            // that layer lies over neighbouring cells' bases.
            for (int k = 0; k < vector.Size(); k++)
            {
                if (flag && ((m_top < 0) || (240 < m_top)))
                {
                    m_top += 0x1c;
                }
                else if (k == 0)
                {
                    m_top += 0x1c;
                }
                else
                {
                    int m_length = 0;
                    int frame = 0;
                    if (dice.pos_ == k)
                    {
                        m_length = c[6];
                        frame = getFrame;
                    }
                    dice.DrawObject(g, vector.ElementAt(k), m_top, rowY, m_length, frame, true);
                    m_top += 0x1c;
                }
            }
            // The character stands on cell pos_, shifted by c[2] and c[3]. Script command 3 moves
            // this offset along an arc 28 pixels wide, exactly one cell, before pos_ advances.
            m_top = ((x + camX) + 0x19) + (dice.pos_ * 0x1c);
            rowY = y + 66;
            apdat_.jobList_[c[0]].DrawSample(g, c[1], m_top + c[2], rowY + c[3], c[4], c[5]);
            if (!flag)
            {
                apdat_.DrawRepeat(g, this.resEvent_, 0, 0, x, y + 7, 1, 240, ((camX * 15) / 10));
            }
            m_top = x + camX + 0x19;
            rowY = y + 66;
            // Cell numbers are drawn last so they sit above the character. Index 0 gets no number.
            for (int m = 0; m < vector.Size(); m++)
            {
                if (flag && ((m_top < 0) || (240 < m_top)))
                {
                    m_top += 0x1c;
                    continue;
                }
                if (m == 0)
                {
                    m_top += 0x1c;
                    continue;
                }
                apdat_.DrawNumImage(g, 86, (long)m, m_top, rowY + 2, 0, 2);
                m_top += 0x1c;
            }
            g.ClearClip();
        }

        /// <summary>
        /// Form kind 71, holding the wharf area it was opened for.
        /// </summary>
        public static SubForm CreateWharfShopEgg(WharfArea area)
        {
            SubForm form = new SubForm(71);
            form.wharfArea_ = area;
            return form;
        }


        /// <summary>
        /// True once the shop level at index 7 reaches 12.
        /// </summary>
        private bool IsEggShopFinalEvo()
        {
            return (0xc <= apdat_.player_.wharfShopLv_[7]);
        }

        /// <summary>
        /// For each crew member whose crew_ is a Monster, looks for a farm entry with state 1 bound
        /// to that same human. If there is none and IsAddFarmMonster allows more, the monster is
        /// added, so repeated calls do not add it twice. A farm entry is an object array: an int
        /// array of state and farm index, then the Monster. processStep_ is then set to -1.
        /// </summary>
        private void InitWharfShopEgg()
        {
            for (int i = 0; i < apdat_.humans_[0].Size(); i++)
            {
                Human human = (Human)apdat_.humans_[0].ElementAt(i);
                if (human.crew_ is Monster)
                {
                    int farmIndex = -1;
                    for (int j = 0; j < apdat_.player_.farmMonsters_.Size(); j++)
                    {
                        object[] entry = (object[])apdat_.player_.farmMonsters_.ElementAt(j);
                        int state = (entry != null) ? ((int[])entry[0])[0] : -1;
                        if (state == 1)
                        {
                            Monster monster = (Monster)entry[1];
                            if (((monster.human_ != null) && (monster.human_ == human)) && state == 1)
                            {
                                farmIndex = ((int[])entry[0])[1];
                                break;
                            }
                        }
                    }
                    if ((farmIndex == -1) && apdat_.player_.IsAddFarmMonster())
                    {
                        apdat_.player_.AddFarmMonster(human.crew_);
                    }
                }
            }
            this.processStep_ = -1;
        }


        #region Methods

        /// <summary>
        /// Kind 70 in mode 1: cards can be bought but not used. The use buttons are dimmed and get
        /// no touch area.
        /// </summary>
        private static SubForm CreateLockSugorokuItem()
        {
            SubForm form = new SubForm(70);
            form.mode_ = 1;
            return form;
        }

        /// <summary>
        /// Kind 70 in mode 0. It keeps the board form so that using a card can replace that form's
        /// dice and its waiting play-start command.
        /// </summary>
        private static SubForm CreateUseSugorokuItem(SubForm form)
        {
            SubForm form2 = new SubForm(70);
            form2.mode_ = 0;
            form2.sugorokuForm_ = form;
            return form2;
        }

        /// <summary>
        /// Copies the card catalogue into ary1_ in order, so row i is sugorokuItem_[i].
        /// </summary>
        private void InitSugorokuItem()
        {
            this.ary1_ = new Vector();
            for (int i = 0; i < apdat_.sugorokuItem_.Length; i++)
            {
                ary1_.AddElement(apdat_.sugorokuItem_[i]);
            }
            this.result_ = -1;
        }

        /// <summary>
        /// Per-frame input for the card list. A pending confirmation in dialog_ is handled first
        /// and then cleared. Otherwise up and down move the cursor, the scroll is updated, and
        /// confirm opens a buy or use confirmation whose answer arrives in a later call. Result 0
        /// is the first dialog button.
        /// </summary>
        private bool ProSugorokuItem()
        {
            if (this.dialog_ != null)
            {
                int result = this.dialog_.result_;
                this.dialog_ = null;
                if (result == 0)
                {
                    SugorokuItem item = (SugorokuItem)this.ary1_.ElementAt(this.select_);
                    // Buying adds one card and takes the price from research point type 1, the
                    // same balance the check below reads, then saves.
                    if (this.focus_ == 0)
                    {
                        item.Add(1);
                        apdat_.player_.AddResearchPoint(0, 1, -((int)item.price_));
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(0 + string.Empty, item.price_ + string.Empty, apdat_.GetMedal() + string.Empty, "SFProSugorokuItem", "2");
                        apdat_.AutoSave();
                    }
                    else if (this.focus_ == 1)
                    {
                        // Using removes one card before its effect is applied.
                        item.Add(-1);
                        bool flag = false;
                        // Effect 8 zeroes field 2 of every cell state whose field 1 is 0, the same
                        // change command 4 makes to the cell it lands on. It then replaces this
                        // form with a message and leaves the board script as it is.
                        if (((int)item.effect_) == 8)
                        {
                            Vector<object[]> sheet = apdat_.player_.dice_.GetSheet();
                            for (int j = 0; j < sheet.Size(); j++)
                            {
                                object[] cell = sheet.ElementAt(j);
                                int[][] values = (int[][])cell[0];
                                int[] chest = values[1];
                                if (chest[1] == 0)
                                {
                                    chest[2] = 0;
                                }
                            }
                            this.Pop();
                            this.Push(MakeDialog(Language.TranslateText("現在のレベルの<br>宝箱を全て開きました", true)));
                            return apdat_.AutoSave();
                        }
                        // Effects 0 to 5 give one die of power effect + 1; for example, effect 2
                        // throws a die of power 3. What CreateDice returns becomes the board's
                        // totalMoveNum_.
                        if (((((int)item.effect_) == 0) || (((int)item.effect_) == 1)) || ((((int)item.effect_) == 2) || (((int)item.effect_) == 3)) || ((((int)item.effect_) == 4) || (((int)item.effect_) == 5)))
                        {
                            this.sugorokuForm_.totalMoveNum_ = this.sugorokuForm_.CreateDice(new int[] { ((int)item.effect_) + 1 });
                            flag = true;
                        }
                        else if ((((int)item.effect_) == 6) || (((int)item.effect_) == 7))
                        {
                            // Effects 6 and 7 give two or three dice. They reuse the player's
                            // stored dicePow_ values and pad with power 1 where there are fewer.
                            int diceCount = (((int)item.effect_) == 6) ? 2 : 3;
                            int[] powers = new int[diceCount];
                            for (int k = 0; k < powers.Length; k++)
                            {
                                if (k < apdat_.player_.dice_.dicePow_.Length)
                                {
                                    powers[k] = apdat_.player_.dice_.dicePow_[k];
                                }
                                else
                                {
                                    powers[k] = 1;
                                }
                            }
                            this.sugorokuForm_.totalMoveNum_ = this.sugorokuForm_.CreateDice(powers);
                            flag = true;
                        }
                        // The board form waits in its play-start command at the head of its
                        // script. Outside a script run, AddCommand appends, so the throw goes to
                        // the end, and removing index 0 drops that waiting command.
                        if (flag)
                        {
                            this.sugorokuForm_.AddCommandThrowDice();
                            this.sugorokuForm_.script_.RemoveElementAt(0);
                        }
                        return this.Pop();
                    }
                }
                return true;
            }
            if (canvas_.CheckKeyRepeat(0x20000))
            {
                // Up and down walk one list of buttons: buy, use, buy, use. For example, focus 0
                // on row 2 pressing up gives focus (0 - 1 + 2) % 2 = 1 on row 1, the use button
                // above. The row index wraps around the list.
                this.focus_ = ((((this.focus_ - 1) + 2) % 2));
                if (this.focus_ == 1)
                {
                    this.select_ = ((((this.select_ - 1) + this.ary1_.Size()) % this.ary1_.Size()));
                }
            }
            else if (canvas_.CheckKeyRepeat(0x80000))
            {
                this.focus_ = (((this.focus_ + 1) + 2) % 2);
                if (this.focus_ == 0)
                {
                    this.select_ = (((this.select_ + 1) + this.ary1_.Size()) % this.ary1_.Size());
                }
            }
            // Keeps select_ in view with 4 rows of 0x29 pixels, the same row height
            // DrawSugorokuItem uses.
            base.SlipScrollUpdate(this.ary1_.Size(), 4, 0x29);
            if (canvas_.CheckKeyPulse(0x100000))
            {
                SugorokuItem selectedItem = (SugorokuItem)this.ary1_.ElementAt(this.select_);
                if (this.focus_ == 0)
                {
                    // Buying checks the balance first, then the card's maximum through AddCheck,
                    // before asking to confirm.
                    if (apdat_.player_.GetResearchPoint(1) < (int)selectedItem.price_)
                    {
                        return this.Push(game.Player.CreateLowCostDialog(2, (int)selectedItem.price_));
                    }
                    if (!selectedItem.AddCheck(1))
                    {
                        return this.Push(MakeDialog(Language.TranslateText("最大数を超えてしまいます", true)));
                    }
                    this.dialog_ = MakeDialog(StringUtil.Replace(Language.TranslateText("<0>を購入しますか", true), selectedItem.name_), BUTTONSTR_HAI_IIE);
                    return this.Push(this.dialog_);
                }
                // Use is offered only in mode 0 and only when at least one card is held.
                if ((this.focus_ == 1) && (this.mode_ == 0))
                {
                    if (selectedItem.GetNum() <= 0)
                    {
                        return this.Push(MakeDialog(StringUtil.Replace(Language.TranslateText("<0>を持っていません", true), selectedItem.name_)));
                    }
                    this.dialog_ = MakeDialog(StringUtil.Replace(Language.TranslateText("<0>を使用しますか", true), selectedItem.name_), BUTTONSTR_HAI_IIE);
                    return this.Push(this.dialog_);
                }
            }
            else if (apdat_.IsPushSoftLabel(3))
            {
                // Soft label 3 closes the list.
                return this.Pop();
            }
            return true;
        }

        /// <summary>
        /// Draws the card list in a centred 227 × 188 panel: a title bar, a scroll bar, and up to
        /// five rows from scrollValue_. Each row is 41 pixels tall and shifted up by camY_.
        /// </summary>
        private void DrawSugorokuItem(Graphics g)
        {
            // For example, a game width of 240 gives an origin x of (240 - 227) / 2 = 6.
            int originX = (view_.GetGameWidth() - 0xe3) / 2;
            int originY = (view_.GetGameHeight() - 0xbc) / 2;
            g.SetOrigin(originX, originY);
            g.SetColor(0xce, 0xeb, 0xff);
            g.FillRect((float)0, (float)0, (float)0xe3, (float)0xbc);
            g.SetColor(0x5a, 0x9a, 0xd6);
            g.DrawRect((float)1, (float)1, (float)0xe0, (float)0xb9);
            g.SetColor(0x5a, 0x75, 0xff);
            g.FillRect((float)2, (float)2, (float)0xdf, (float)18);
            g.SetColor(0xff, 0xff, 0xff);
            g.DrawString((this.mode_ != 0) ? Language.TranslateText("カードを見る", true) : Language.TranslateText("カードを使う", true), (float)0x71, (float)5, 2);
            int rowY = 0x15;
            rowY = 0x15;
            int x = 6;
            int y = rowY;
            this.AddTouchSlipScroll(g, x, y, 0xd6, 0xa4, 0x29, this.ary1_.Size(), 5);
            this.DrawSlipScroll(g, 220, 0x15, 0xa3, this.ary1_.Size(), 5);
            g.SetClip((float)x, (float)y, (float)0xd6, (float)0xa4);
            for (int i = this.scrollValue_; (i < (this.scrollValue_ + 4 + 1)) && (i < this.ary1_.Size()); i++)
            {
                rowY = ((0x15 + (i * 0x29)) - ((int)this.camY_));
                // The row is carried as i × 100 in the low bits of the touch id. Because i × 100
                // is even, | 1 adds one: row 3 gives 300 for buy and 301 for use.
                this.AddTouchSlipClick(g, 0x80, rowY + 1, 0x54, 20, 0x1d0000 | (i * 100), true);
                if (this.mode_ == 0)
                {
                    this.AddTouchSlipClick(g, 0x80, rowY + 0x15, 0x54, 20, 0x1d0001 | (i * 100), true);
                }
                g.SetColor(0x71, 0xa7, 0xd6);
                g.DrawRect((float)6, (float)rowY, (float)0xd1, (float)0x27);
                g.SetColor(0x5a, 0xbe, 0xff);
                g.DrawRect((float)7, (float)(rowY + 1), (float)0xcf, (float)0x25);
                SugorokuItem item = (SugorokuItem)this.ary1_.ElementAt(i);
                int m_left = 0;
                int m_top = 0;
                // Icons for effects 6, 7 and 8 are nudged so they line up with the others.
                if (((int)item.effect_) == 6)
                {
                    m_left = 2;
                }
                else if (((int)item.effect_) == 7)
                {
                    m_left = 2;
                    m_top = 5;
                }
                else if (((int)item.effect_) == 8)
                {
                    m_left = -2;
                }
                item.DrawIcon(g, (float)(0x11 + m_left), (float)((((rowY + 10) + 2) + m_top)));
                g.SetColor(AppData.COLOR_FONT_BLACK);
                g.DrawString(item.name_, (float)0x2c, (float)(((rowY + 12) - 4) + 8 - 1));
                apdat_.resWindow_.DrawSeb(g, (float)0x80, (float)(rowY + 1), 0x41, 0);
                g.SetColor(0xff, 0xff, 0xff);
                g.DrawString(Language.TranslateText("購入", true), (float)0x92, (float)(rowY + 5));
                apdat_.resCom_.DrawSeb(g, (float)0xb1, (float)(rowY + 3), 0x2c, 1);
                apdat_.DrawNumImage(g, 30, (long)(int)item.price_, 0xc1, (int)(rowY + 5));
                // Mode 1 draws the use button and the owned count half-dark.
                bool flag = this.mode_ == 1;
                if (flag)
                {
                    Lib.SetHalfDarkAlpha(g);
                }
                apdat_.resWindow_.DrawSeb(g, (float)0x80, (float)(rowY + 0x15), 0x41, 1);
                // The count sprite moves 8 pixels left per extra digit so it stays next to the
                // number.
                apdat_.resCom_.DrawSeb(g, (float)(0xb5 - ((Lib.GetNumWidth(item.GetNum()) - 1) * 8)), (float)((rowY + 0x17) + 3), 0x1e, 13);
                apdat_.DrawNumImage(g, 30, (long)item.GetNum(), 0xc9, (int)(rowY + 0x19), 0, 4);
                if (flag)
                {
                    Lib.ClearAlpha(g);
                }
                g.SetColor(0xff, 0xff, 0xff);
                g.DrawString(Language.TranslateText("使う", true), (float)0x92, (float)(rowY + 0x19));
                // The cursor marks the selected row, 20 pixels lower when focus_ is on the use
                // button.
                if (i == this.select_)
                {
                    apdat_.resCom_.DrawSeb(g, (float)0xd2, (float)((rowY + 11) + (this.focus_ * 20)), 3);
                }
            }
            g.ClearClip();
        }

        #endregion
    }
}
