/*
 * Draws the dialogs and boxes that show an egg or a monster, the scrollable log of analysis
 * results, and the screen where items are fed to an egg until it hatches. The egg-feeding screen
 * is a step machine driven by processStep_. ProEggInItem advances it once per update, changing the
 * egg, the item counts and frame_. DrawEggInItem reads the same fields (processStep_, frame_,
 * selectX_, selectY_, value1_ to value3_) to decide what to draw. CreateEggInItem must supply the
 * egg and item list before InitEggInItem runs. Drawing helpers save the graphics origin and
 * restore it in finally blocks, so callers keep their own coordinate frame.
 */
namespace form
{
    using System;
    using game;
    using ext.util;
    using data;
    using main;
    using bririlin.unity.ui;
    using bririlin.unity.graph;
    using surface;
    using bririlin.unity.util;
    using bririlin.unity.secure;
    using java.lang;
    using java.util;
    
    
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        
        /// <summary>
        /// Thin wrapper so callers pass a typed Egg; the shared layout and command handling live in
        /// _drawObjDialog.
        /// </summary>
        private void DrawEggDialog(Graphics g, Egg egg, string[] command, string text, int focus, int valueID)
        {
            this._drawObjDialog(g, ((object)(egg)), command, text, focus, valueID);
        }
        
        /// <summary>
        /// Same as DrawEggDialog but for a Monster. The monster is drawn animated rather than as a
        /// still image.
        /// </summary>
        private void DrawMonsterDialog(Graphics g, Monster monster, string[] command, string text, int focus, int valueID)
        {
            this._drawObjDialog(g, ((object)(monster)), command, text, focus, valueID);
        }
        
        /// <summary>
        /// Draws a full-screen dimmed overlay with a horizontal band, the egg or monster on the
        /// left, a column of commands, and an optional caption. The caller's origin is restored in
        /// finally even if drawing throws. An obj that is neither Egg nor Monster gets the band and
        /// commands with no figure.
        /// </summary>
        private void _drawObjDialog(Graphics g, object obj, string[] command, string text, int focus, int valueID)
        {
            int originX = g.GetOriginX();
            int originY = g.GetOriginY();
            try
            {
                // Resets the origin before the full-screen fill so the fill covers the whole
                // screen and not the caller's offset area. The origin is then re-centred for the
                // dialog layout.
                g.SetOrigin(0, 0);
                FillFullAlpha(g);
                ext.util.Lib.SetCenterOrigin(g);
                // shift moves the band up and makes it taller by the same amount. With -20: fillY
                // = 111 - 20 = 91, fillH = 53 + 20 = 73, so the band spans y 91 to 164.
                int shift = -20;
                int fillX = 0;
                int fillY = (111 + shift);
                int fillW = 240;
                int fillH = (53 + Math.Abs(shift));
                ext.util.Lib.FillGradationRectV(g, fillX, fillY, fillW, fillH, ext.util.Lib.GetColorOfRGB(247, 218, 114), ext.util.Lib.GetColorOfRGB(255, 253, 201), 2);
                g.SetColor(214, 152, 41);
                // One-pixel rules along the top and bottom edges of the band, at fillY and fillY +
                // fillH.
                g.FillRect(((float)(fillX)), ((float)(fillY)), ((float)(fillW)), ((float)(1)));
                g.FillRect(((float)(fillX)), ((float)(fillY + fillH)), ((float)(fillW)), ((float)(1)));
                if ((obj is Egg))
                {
                    ((Egg)(obj)).Draw(g, 62f, 153f, 1, 0);
                }
                else
                {
                    // The monster's animation frame is loopCounter_ modulo the frame count of
                    // resEnemy_ seb[2], so it loops continuously while the dialog is shown.
                    if ((obj is Monster))
                    {
                        ((Monster)(obj)).Draw(g, 62, 153, 0, 2, (this.loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame()));
                    }
                }
                // First command row: 115 - 20 + 20/4 = 100. Each later row is 23 + 20/2 = 33
                // pixels lower, so three commands sit at y 100, 133 and 166.
                int cmdY = (115 + shift + (Math.Abs(shift) / 4));
                int cmdLen = command.Length;
                for (int i = 0 ; (i < cmdLen) ; i++)
                {
                    // The touch id is valueID OR-ed with the row index. Rows only get distinct ids
                    // while the low bits of valueID used by the indices are zero. focus picks the
                    // highlighted row; a focus outside 0..cmdLen-1 highlights none.
                    this._drawSelectBox(g, command[i], 106, cmdY, (i == focus), Drug((valueID | i)));
                    cmdY += (23 + (Math.Abs(shift) / 2));
                }
                // A null or empty text skips the caption box entirely.
                if (((text != null) 
                            && (0 < text.Length)))
                {
                    apdat_.DrawSubBox(g, 2, 168, 236, 26);
                    g.SetColor(255, 255, 255);
                    g.DrawString2(text, 120f, 176f, 2);
                }
            }
            finally
            {
                // Restores the caller's origin on every exit path, including exceptions from the
                // draw calls above.
                g.SetOrigin(originX, originY);
            }
        }
        
        /// <summary>
        /// Draws one 219-pixel-wide egg row: a top rule, the egg thumbnail, and then details chosen
        /// by mode. Mode 0 shows rank and price, mode 1 shows the egg's colour values, and any
        /// other mode shows only the rule and thumbnail.
        /// </summary>
        private void DrawEggLongBox(Graphics g, Egg egg, int x, int y, int mode)
        {
            g.SetColor(174, 205, 232);
            g.FillRect(((float)(x)), ((float)(y)), ((float)(219)), ((float)(1)));
            this.DrawEggBox(g, egg, (x + 3), (y + 1));
            if ((mode == 0))
            {
                g.SetColor(AppData.COLOR_FONT_BLACK);
                g.DrawString(Language.TranslateText("ランク", true), ((float)((x 
                                        + 50))), ((float)((y + 5))));
                // Always five rank icons. Icon i uses frame 1 while i is below the egg's rank,
                // otherwise frame 0. A rank of 3 lights icons 0 to 2; ranks above 5 light all
                // five.
                for (int i = 0 ; 5 > i; ++i)
                {
                    apdat_.resWindow_.DrawSeb(g, (x 
                                        + ((i * 14) + 146)), (y + 4), 7, ((i >= egg.GetRank()) ? 0 : 1));
                }
                g.DrawString(Language.TranslateText("価格", true), ((float)((x 
                                        + 50))), ((float)((y + 24))));
                // The price is drawn at x + 215, near the right end of the 219-pixel row.
                ext.util.Lib.DrawMoney(g, egg.GetPrice(), (x + 215), (y + 24 + 1), 4, 1);
            }
            else
            {
                // Colour values are laid out two per column. The column is i / 2, 52 pixels apart;
                // the row is i % 2, 19 pixels apart. Index 3 lands at (x + 105, y + 24).
                if ((mode == 1))
                {
                    int i = 0;
                    int len = egg.color_.Length;
                    while ((i < len))
                    {
                        int dx = (x + (53 + (52 * (i / 2))));
                        int dy = (y + 5 + (19 * (i % 2)));
                        // COLOR_STR is indexed by the same i as color_, so it needs at least as
                        // many entries as the egg has colours. Each entry holds the label string
                        // and a JInteger colour index used for the bold label.
                        object[] colors = Egg.COLOR_STR[i];
                        string colorStr = ((string)(colors[0]));
                        int colorIndex = ((JInteger)(colors[1])).IntValue();
                        g.SetColor(255, 255, 255);
                        g.DrawStringBold(colorStr, ((float)(dx)), ((float)(dy)), colorIndex);
                        apdat_.DrawNumImage(g, 31, ((long)(egg.color_[i])), (dx + 50), (dy + 1), 0, 4);
                        i++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Draws the 41 x 38 thumbnail frame used by DrawEggLongBox. There are two nested outlines
        /// and an inner fill split into a 14-pixel top band and a 21-pixel lower band. The four
        /// colours come in order from charBoxColor[0][0].
        /// </summary>
        private void DrawEggBox(Graphics g, Egg egg, int x, int y)
        {
            int[] _c = SubForm.charBoxColor[0][0];
            g.SetColor(_c[0]);
            g.DrawRect(((float)(x)), ((float)(y)), ((float)(41)), ((float)(38)));
            g.SetColor(_c[1]);
            g.DrawRect(((float)((x + 1))), ((float)((y + 1))), ((float)(39)), ((float)(36)));
            g.SetColor(_c[2]);
            g.FillRect(((float)((x + 2))), ((float)((y + 2))), ((float)(38)), ((float)(14)));
            g.SetColor(_c[3]);
            g.FillRect(((float)((x + 2))), ((float)((y + 16))), ((float)(38)), ((float)(21)));
            // The egg is anchored at x + 21, near the horizontal middle of the box, and at y + 37,
            // the inner bottom edge.
            egg.Draw(g, ((float)((x + 21))), ((float)((y + 37))), 1, 0);
        }
        
        private void InitLogPage()
        {
        }
        
        /// <summary>
        /// Per-update step of the log page. Only the scroll state is updated, using the log length,
        /// a 10-row page and the 16-pixel row height that DrawLogPage also uses. It always returns
        /// true.
        /// </summary>
        private bool ProLogPage()
        {
            this.SlipScrollControl(apdat_.player_.logAnalyzeResult_.Size(), 10, 16);
            return true;
        }
        
        /// <summary>
        /// Draws the analysis log list. Rows are grouped by time[2]: a group header with time, icon
        /// and number is drawn only when time[2] differs from the previous drawn row. Rows
        /// alternate shading by the parity of time[2]. An empty log shows only a message.
        /// </summary>
        private void DrawLogPage(Graphics g)
        {
            // The clip excludes the top 25 pixels of the screen, so the repeated background and
            // panel never draw over that strip.
            g.SetClip(0f, 25f, this.view_.GetGameWidth(), this.view_.GetGameHeight());
            ext.util.Lib.DrawRepeat(g, apdat_.resWindow_, 16, 0, 0, this.view_.GetGameWidth());
            int originX = g.GetOriginX();
            int originY = g.GetOriginY();
            try
            {
                ext.util.Lib.SetCenterOrigin(g);
                g.SetColor(139, 133, 125);
                g.DrawRect(4f, 54f, 227f, 179f);
                g.SetColor(182, 179, 174);
                g.DrawRect(5f, 55f, 225f, 177f);
                ext.util.Lib.FillGradationRectV(g, 6, 56, 224, 176, ext.util.Lib.GetColorOfRGB(83, 83, 83), ext.util.Lib.GetColorOfRGB(131, 131, 131), 4);
                apdat_.DrawSubBox(g, 13, 40, 213, 26);
                g.SetColor(255, 255, 255);
                g.DrawString("解析ログ", 120f, 48f, 2);
                // Empty-log path: returns early after the message. The finally block below still
                // restores the origin.
                if ((apdat_.player_.logAnalyzeResult_.Size() <= 0))
                {
                    g.SetColor(255, 255, 255);
                    g.DrawString(LT("まだログはありません"), 118f, 134f, 2);
                    return;
                }
                Vector logVec = apdat_.player_.logAnalyzeResult_;
                int itemY = 72;
                // Starts at -1 so the first visible row always gets a group header, even when it
                // continues a group that began above the scroll position.
                int prevDate = -1;
                int clipTopY = (itemY - 3);
                // The touch scroll area and the drawn scroll bar both use an 11-row window,
                // matching the loop below, which draws from scrollValue_ to scrollValue_ + 10.
                this.AddTouchSlipScroll(g, 8, clipTopY, 219, 160, 16, logVec.Size(), 11);
                this.DrawSlipScroll(g, 234, 71, 157, logVec.Size(), 11);
                g.SetClip(8f, ((float)(clipTopY)), 219f, 160f);
                // At most 11 rows are drawn: one more than the 10-row page, so a row partly
                // scrolled in by camY_ still appears.
                for (int i = this.scrollValue_ ; ((i < (this.scrollValue_ + 10 + 1)) && (i < logVec.Size())) ; i++)
                {
                    // Row position comes from the absolute index minus the camera offset. Index 3
                    // with camY_ = 20 gives 72 + 48 - 20 = 100.
                    itemY = ((72 + (i * 16)) - ((int)(this.camY_)));
                    // Each log entry is an object array: [0] int[] passed to DrawAnalyzeItem, [1]
                    // a JLong time value, [2] an int[] whose items index the element list, the
                    // drawn number and the grouping key.
                    object[] log = ((object[])(logVec.ElementAt(i)));
                    int[] param = ((int[])(log[0]));
                    long date = ((JLong)(log[1])).LongValue();
                    int[] time = ((int[])(log[2]));
                    // The stored value is multiplied by 1000 before it goes to the calendar, so it
                    // is kept in seconds and the calendar takes milliseconds.
                    JCalendar cal = apdat_.GetCalendar((date * 1000L));
                    if (((time[2] % 2) == 0))
                    {
                        g.SetColor(143, 143, 143);
                        g.FillRect(8f, ((float)((itemY - 3))), ((float)(219)), ((float)(16)));
                    }
                    // Touch ids are 131072 OR-ed with the log index, so each row reports its own
                    // index.
                    this.AddTouchSlipClick(g, 8, (itemY - 3), 219, 16, (131072 | i));
                    if ((i == this.select_))
                    {
                        g.SetColor(AppData.COLOR_COMMAND_BG);
                        g.FillRect(8f, ((float)((itemY - 3))), ((float)(219)), ((float)(16)));
                    }
                    if ((prevDate != time[2]))
                    {
                        prevDate = time[2];
                        // Fields 5, 11 and 12 are the java.util.Calendar day of month, hour of day
                        // and minute, each zero-padded to two digits. A space separates day and
                        // time only when Jp() is false.
                        string timeStr = ((StringUtil.FormatString(("" + cal.Get(5)), 2, '0') + LT("日")) 
                                    + ((!(Jp()) ? " " : "") 
                                    + (StringUtil.FormatString(("" + cal.Get(11)), 2, '0') + (":" + StringUtil.FormatString(("" + cal.Get(12)), 2, '0')))));
                        g.SetColor(((i != this.select_) ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(0, 0, 0)));
                        g.DrawString(LF("8,,+2"), timeStr, 36f, ((float)(itemY)));
                        // The clip is widened 6 pixels upward, and 6 taller overall, just while
                        // the element icon is drawn, because the icon reaches above the list's top
                        // edge. The list clip is restored right after.
                        g.SetClip(8f, ((float)((clipTopY - 6))), 219f, 166f);
                        apdat_.itemElementList_[time[0]].Draw(g, 21, (((itemY + 28) + 2) - 16 + 4));
                        g.SetClip(8f, ((float)(clipTopY)), 219f, 160f);
                        apdat_.resCom_.DrawSeb(g, 12f, ((float)((((itemY + 20) + 2) - 16))), 45, 12);
                        // The number drawn is time[1] + 1, so a stored 0 shows as 1.
                        apdat_.DrawNumImage(g, 45, ((long)((time[1] + 1))), 23, (((itemY + 20) + 2) - 16));
                    }
                    // Every row draws its analysed item. Text is black on the selected row's
                    // highlight and white otherwise, matching the header colour rule above.
                    apdat_.player_.DrawAnalyzeItem(g, param, 91f, (itemY - 2), 1, false, ((i != this.select_) ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(0, 0, 0)), -1);
                }
                g.ClearClip();
            }
            finally
            {
                g.SetOrigin(originX, originY);
            }
        }
        
        /// <summary>
        /// Builds the egg-feeding form (type 74). The first element of vec becomes the item fed
        /// initially, and the whole vector is kept in ary1_.
        /// </summary>
        public static SubForm CreateEggInItem(Egg egg, Vector vec)
        {
            SubForm scr = new SubForm(74);
            scr.eggData_ = egg;
            scr.ary1_ = vec;
            scr.inItemData_ = ((BaseDataExt)(vec.FirstElement()));
            return scr;
        }
        
        /// <summary>
        /// Prepares the egg-feeding screen. value1_ snapshots the egg's image index so a colour
        /// change can be detected after feeding. The crew figure is taken from the first member of
        /// the search force. No items are chosen yet (selectX_ = 0).
        /// </summary>
        private void InitEggInItem()
        {
            this.value1_ = ((XInt)(this.eggData_.GetImgIndex()));
            this.text_ = "";
            this.crew_ = ((Human)(apdat_.player_.GetSearceForce(false).ElementAt(0))).crew_;
            this.selectX_ = 0;
            this.SetEvent(5);
        }
        
        /// <summary>
        /// One update of the egg-feeding step machine. It redraws all forms first. Returns false
        /// only through Pop; every other path returns true. Step 0 waits to open the quantity
        /// picker; 2 to 4 animate the feed results; 5 commits the items and may call DecideMonster;
        /// 6 picks the hatching item; 8 animates the added hatching time; 9 commits it.
        /// </summary>
        private bool ProEggInItem()
        {
            formMan_.DrawAllForms();
            if ((this.processStep_ == 0))
            {
                // Opening the picker preselects the quantity row with a count of 1.
                if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    this.selectY_ = 0;
                    this.selectX_ = 1;
                    this.processStep_ = 1;
                    return true;
                }
                if (apdat_.IsPushSoftLabel(3))
                {
                    return this.Pop();
                }
            }
            else
            {
                // Step 2 is a fixed pause: frame_ runs past 45 (46 updates) and then resets for
                // step 3's animation.
                if ((this.processStep_ == 2))
                {
                    this.frame_++;
                    if ((this.frame_ > 45))
                    {
                        this.frame_ = 0;
                        this.processStep_ = 3;
                    }
                }
                else
                {
                    if ((this.processStep_ == 3))
                    {
                        // Pressing action during step 3 jumps the animation ahead. roop = 20 -
                        // frame_ runs the remaining frames in one update. From frame_ = 5, frames
                        // 5 to 19 run at once and the last frame runs next update. Pressing at
                        // frame 20 gives roop = 0, so that update does nothing.
                        bool skip = this.canvas_.CheckKeyPulse(Def.KY_ACTION);
                        if ((this.frame_ <= 20))
                        {
                            int roop = 1;
                            if (skip)
                            {
                                roop = (20 - this.frame_);
                            }
                            for (int r = 0 ; (r < roop) ; r++)
                            {
                                for (int i = 0 ; (i < this.list1_.Length) ; i++)
                                {
                                    if ((this.frame_ <= 0))
                                    {
                                        continue ;
                                    }
                                    if ((i < this.list1_.Length))
                                    {
                                        // Each frame adds the difference between the eased value
                                        // at frame_ and at frame_ - 1. These differences
                                        // telescope, so over frames 1 to 20 the total added is
                                        // Easing at 20 minus Easing at 0. Frame 0 adds nothing.
                                        int from = Graph.Easing(0, this.list1_[i], 20, (this.frame_ - 1), 0);
                                        int to = Graph.Easing(0, this.list1_[i], 20, this.frame_, 0);
                                        int newPlus = (to - from);
                                        if ((newPlus == 0))
                                        {
                                            continue ;
                                        }
                                        this.eggData_.AddParam(i, newPlus);
                                    }
                                }
                                if ((this.frame_ > 0))
                                {
                                    // The hatching time is shifted by value2_ the same telescoping
                                    // way, alongside the parameter changes in the same frame.
                                    int from = Graph.Easing(0, ((int)(this.value2_)), 20, (this.frame_ - 1), 0);
                                    int to = Graph.Easing(0, ((int)(this.value2_)), 20, this.frame_, 0);
                                    int newPlus = (to - from);
                                    if ((newPlus != 0))
                                    {
                                        this.eggData_.AddHatchingTime(newPlus);
                                    }
                                }
                                this.frame_++;
                            }
                        }
                        else
                        {
                            this.frame_ = 0;
                            // After frame 20, the image index is compared with the snapshot from
                            // before feeding. A change gets step 4's effect and message; otherwise
                            // step 5 follows directly.
                            if ((((int)(this.value1_)) != this.eggData_.GetImgIndex()))
                            {
                                this.text_ = Language.TranslateText("たまごの色が変化した", true);
                                this.processStep_ = 4;
                            }
                            else
                            {
                                this.processStep_ = 5;
                            }
                        }
                    }
                    else
                    {
                        if ((this.processStep_ == 4))
                        {
                            // value1_ is what DrawEggInItem uses to pick the egg image. Updating
                            // it at frame 2 makes the new colour appear just after effect 21
                            // starts instead of before it.
                            if ((this.frame_ == 2))
                            {
                                this.value1_ = ((XInt)(this.eggData_.GetImgIndex()));
                            }
                            // The step ends once frame_ passes the last frame of effect 21, so the
                            // whole effect plays exactly once.
                            if (((apdat_.GetEffectMaxFrame(21) - 1) < this.frame_))
                            {
                                this.frame_ = 0;
                                this.processStep_ = 5;
                                return true;
                            }
                            this.frame_++;
                        }
                        else
                        {
                            if ((this.processStep_ == 5))
                            {
                                if ((this.canvas_.CheckKeyPulse(Def.KY_ACTION) 
                                            || apdat_.IsPushSoftLabel(3)))
                                {
                                    // Only now are the chosen items removed and counted. The count
                                    // grows by selectX_, and the rank change uses the same item
                                    // and quantity.
                                    this.inItemData_.Add(-this.selectX_);
                                    this.eggData_.growItemCount_ = (this.eggData_.growItemCount_ + this.selectX_);
                                    this.eggData_.AddRank(((BaseData)(this.inItemData_)), this.selectX_);
                                    // Fires when growItemCount_ reaches GetGrowItemMaxCount. With
                                    // a max of 10, a count of 9 + 1 = 10 passes 10 - 1 = 9 and the
                                    // monster is decided. From here the screen switches to item
                                    // 61.
                                    if ((this.eggData_.growItemCount_ > (this.eggData_.GetGrowItemMaxCount(((BaseData)(this.inItemData_)), this.selectX_) - 1)))
                                    {
                                        this.eggData_.DecideMonster();
                                        this.inItemData_ = apdat_.itemList_[61];
                                        this.selectY_ = 0;
                                        this.selectX_ = 0;
                                        // value3_ selects the step 6 command. It defaults to 1
                                        // (the second command, which starts hatching). It becomes
                                        // 0 with a quantity of 1 only when item 61 is held.
                                        this.value3_ = ((XInt)(1));
                                        if (0 
                                                    < this.inItemData_.GetNum())
                                        {
                                            this.value3_ = ((XInt)(0));
                                            this.selectX_ = 1;
                                        }
                                        this.processStep_ = 6;
                                        return true;
                                    }
                                    // If items of the current kind remain, the screen returns to
                                    // step 0 for another round; otherwise the form closes.
                                    if ((0 < this.inItemData_.GetNum()))
                                    {
                                        this.selectY_ = 0;
                                        this.selectX_ = 1;
                                        this.processStep_ = 0;
                                    }
                                    else
                                    {
                                        return this.Pop();
                                    }
                                }
                            }
                            else
                            {
                                if ((this.processStep_ == 6))
                                {
                                    this.SetSoftLabel(0, 0);
                                    if ((this.canvas_.CheckKeyRepeat(Def.KY_UP) 
                                                || this.canvas_.CheckKeyRepeat(Def.KY_DOWN)))
                                    {
                                        // Up and down toggle value3_ between 0 and 1, the two rows
                                        // of the step 6 command box.
                                        this.value3_ = ((XInt)((((int)(this.value3_)) + 1) % 2));
                                    }
                                    // Left and right cycle the quantity through 1 to the owned
                                    // count and wrap at both ends. With 3 owned, left from 1 gives
                                    // 3 and right from 3 gives 1.
                                    if ((0 < apdat_.itemList_[61].GetNum()))
                                    {
                                        int maxNum = apdat_.itemList_[61].GetNum();
                                        if (this.canvas_.CheckKeyRepeat(Def.KY_LEFT))
                                        {
                                            this.selectX_--;
                                            if ((1 > this.selectX_))
                                            {
                                                this.selectX_ = maxNum;
                                            }
                                        }
                                        else
                                        {
                                            if (this.canvas_.CheckKeyRepeat(Def.KY_RIGHT))
                                            {
                                                this.selectX_++;
                                                if ((this.selectX_ > maxNum))
                                                {
                                                    this.selectX_ = 1;
                                                }
                                            }
                                        }
                                    }
                                    if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
                                    {
                                        // Choosing the item row sets value2_ to that item's
                                        // hatching time times the chosen quantity and starts step
                                        // 8's animation. With none owned, this row does nothing.
                                        if ((((int)(this.value3_)) == 0))
                                        {
                                            ItemData data = apdat_.itemList_[61];
                                            if ((0 < data.GetNum()))
                                            {
                                                this.selectY_ = 0;
                                                this.value2_ = ((XInt)((((int)(data.eggHatchingTime_)) 
                                                            * this.selectX_)));
                                                this.frame_ = 0;
                                                this.processStep_ = 8;
                                            }
                                        }
                                        else
                                        {
                                            // The other row sets hatchingStart_ to 0 and closes
                                            // the form without using more items.
                                            this.eggData_.hatchingStart_ = 0;
                                            return this.Pop();
                                        }
                                    }
                                }
                                else
                                {
                                    if ((this.processStep_ == 8))
                                    {
                                        this.SetSoftLabel(0, 0);
                                        this.frame_++;
                                        // The first 15 frames only draw the pending amount. The
                                        // hatching time changes from frame 16 on, by the same
                                        // telescoping easing over 20 frames as step 3.
                                        if ((this.frame_ >= 15))
                                        {
                                            int addtime = (this.frame_ - 15);
                                            if ((0 < addtime))
                                            {
                                                int from = Graph.Easing(0, ((int)(this.value2_)), 20, (addtime - 1), 0);
                                                int to = Graph.Easing(0, ((int)(this.value2_)), 20, addtime, 0);
                                                int newPlus = (to - from);
                                                if ((newPlus != 0))
                                                {
                                                    this.eggData_.AddHatchingTime(newPlus);
                                                }
                                                // Step 9 starts once addtime passes 20 (frame 36).
                                                if ((20 < addtime))
                                                {
                                                    this.processStep_ = 9;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if ((this.processStep_ == 9))
                                        {
                                            this.SetSoftLabel(0, 3);
                                            if ((this.canvas_.CheckKeyPulse(Def.KY_ACTION) 
                                                        || apdat_.IsPushSoftLabel(3)))
                                            {
                                                // The hatching items are removed only on
                                                // confirmation. Another round is offered only while
                                                // some remain and the hatching time is above 60;
                                                // otherwise hatchingStart_ is set to 0 and the form
                                                // closes.
                                                this.inItemData_.Add(-this.selectX_);
                                                if (((0 
                                                                < this.inItemData_.GetNum()) 
                                                                && (60 < this.eggData_.GetHatchingTime())))
                                                {
                                                    this.selectX_ = 1;
                                                    this.processStep_ = 6;
                                                }
                                                else
                                                {
                                                    this.eggData_.hatchingStart_ = 0;
                                                    return this.Pop();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Draws the egg-feeding screen from the fields ProEggInItem maintains: window and colour
        /// box, the egg scene, species hints, the hatching time box, and then overlays chosen by
        /// processStep_.
        /// </summary>
        private void DrawEggInItem(Graphics g)
        {
            this.DrawWindow(g, 229, 181, 0, (WINDOW_OFFSET_Y / 2), Language.TranslateText("たまご育成", true), 0, 0, true, false, true);
            // The colour box mode follows the step. Step 2 previews list1_ animated by frame_.
            // Steps 3 to 7 show the egg alone. Other steps preview the effect of selectX_ of the
            // current item.
            if ((this.processStep_ == 2))
            {
                this.DrawEggColorbox(g, this.eggData_, 15, 22, this.list1_, this.frame_, ((BaseDataExt)(null)), 0);
            }
            else
            {
                if ((((this.processStep_ == 3) || (this.processStep_ == 4)) 
                            || (this.processStep_ == 5) || (this.processStep_ == 6) || (this.processStep_ == 7)))
                {
                    this.DrawEggColorbox(g, this.eggData_, 15, 22, ((BaseDataExt)(null)), 0);
                }
                else
                {
                    this.DrawEggColorbox(g, this.eggData_, 15, 22, this.inItemData_, this.selectX_);
                }
            }
            g.SetClip(16f, 76f, 194f, 77f);
            this.resEvent_.DrawSeb(g, 16f, 76f, 0);
            g.ClearClip();
            g.SetColor(167, 94, 66);
            g.DrawRect(16f, 76f, 193f, 76f);
            // The egg is drawn with value1_ as the image index, not the egg's current one. This is
            // why the colour switch waits for step 4.
            this.eggData_.Draw(g, 114f, 146f, ((int)(this.value1_)), 1, 0);
            Vector<EnemyModel> pldat = this.eggData_.GetBornMonster(null);
            bool flg_Newpet = false;
            // The new-species balloon appears if any candidate monster has newFind_ equal to 0.
            for (int p = 0 ; (p < pldat.Size()) ; p++)
            {
                EnemyModel em = pldat.ElementAt(p);
                if ((em.newFind_ == 0))
                {
                    flg_Newpet = true;
                    break;
                }
            }
            this.crew_.Draw(g, 61, 150, 0, 57, (this.loopCounter_ % apdat_.resBody_.seb[57].GetMaxFrame()));
            if (flg_Newpet)
            {
                data.Balloon.DrawFukidashi(g, -50, 60, 121);
                g.SetColor(255, 54, 0);
                g.DrawString(LT("新種かも!?"), 60f, 103f, 2);
            }
            apdat_.resGame_.DrawSeb(g, 172f, 150f, 85, (this.loopCounter_ % apdat_.resGame_.seb[85].GetMaxFrame()));
            data.Balloon.DrawFukidashi(g, -50, 172, 121);
            string str_Encyclopedia = Language.TranslateText("該当 <0>種", true);
            // Replace fills the placeholder in the translated text with the number of candidate
            // monsters.
            str_Encyclopedia = StringUtil.Replace(str_Encyclopedia, ("" + pldat.Size()));
            g.SetColor(8, 92, 196);
            g.DrawString(str_Encyclopedia, 172f, 103f, 2);
            // In step 2 the pending amount shows from frame 30, with its own animation frame
            // counting from 0. In step 8 it shows during the first 15 frames. Otherwise the plain
            // time is drawn.
            if (((this.processStep_ == 2) 
                        && (30 <= this.frame_)))
            {
                this.DrawEggTimeBox(g, this.eggData_.GetHatchingTime(), 64, 78, 100, ((int)(this.value2_)), (this.frame_ - 30));
            }
            else
            {
                if (((this.processStep_ == 8) 
                            && (this.frame_ < 15)))
                {
                    this.DrawEggTimeBox(g, this.eggData_.GetHatchingTime(), 64, 78, 100, ((int)(this.value2_)), this.frame_);
                }
                else
                {
                    this.DrawEggTimeBox(g, this.eggData_.GetHatchingTime(), 64, 78, 100);
                    // The marker for the current item's hatching effect is hidden in steps 3, 4,
                    // 5, 8 and 9. Its frame is 0 for a positive hatching time and 1 for a negative
                    // one. Items that are neither EquipData nor ItemData count as 0 and show no
                    // marker.
                    if ((((((this.processStep_ != 3) 
                                    && (this.processStep_ != 4)) 
                                    && (this.processStep_ != 5)) 
                                    && (this.processStep_ != 8)) 
                                    && (this.processStep_ != 9)))
                    {
                        int eggHatchingTime = 0;
                        if ((((object)(this.inItemData_)) is EquipData))
                        {
                            eggHatchingTime = ((EquipData)((object)(this.inItemData_))).eggHatchingTime_;
                        }
                        else
                        {
                            if ((((object)(this.inItemData_)) is ItemData))
                            {
                                eggHatchingTime = ((int)(((ItemData)((object)(this.inItemData_))).eggHatchingTime_));
                            }
                        }
                        if ((0 != eggHatchingTime))
                        {
                            ext.util.Lib.FillAlpha(g, ext.util.Lib.GetColorOfRGB(0, 0, 0), 164, 78, 25, 19, 32);
                            apdat_.resCom_.DrawSeb(g, 177f, 81f, 67, ((0 < eggHatchingTime) ? 0 : 1));
                        }
                    }
                }
            }
            if (((this.processStep_ == 0) 
                        || (this.processStep_ == 1)))
            {
                this.DrawUseItemNumBox(g, 7, 157, this.inItemData_);
            }
            else
            {
                if ((this.processStep_ == 4))
                {
                    ext.util.Lib.DrawScaleSeb(g, apdat_.resEffect_, 114f, 146f, 21, this.frame_, 2f);
                }
                else
                {
                    if (((this.processStep_ == 5) 
                                || (this.processStep_ == 9)))
                    {
                        GameView.AddTouch(4);
                        if ((this.processStep_ == 5))
                        {
                            g.SetColor(AppData.COLOR_FONT_BLACK);
                            g.DrawString(this.text_, 114f, 161f, 2);
                        }
                        apdat_.resCom_.DrawSeb(g, 202f, 155f, 36);
                    }
                }
            }
            if ((this.processStep_ <= 5))
            {
                DrawMiniBox(g, 7, 183, 214);
                // Remaining items to start hatching counts the pending selectX_ as already fed.
                // With a max of 10, a count of 9 and one selected, the result is 0, but it is
                // shown as 1 while exactly one is selected.
                int restCount = (this.eggData_.GetGrowItemMaxCount(((BaseData)(this.inItemData_)), this.selectX_) - (this.eggData_.growItemCount_ + this.selectX_));
                if (((restCount <= 0) 
                            && (this.selectX_ == 1)))
                {
                    restCount = 1;
                }
                g.SetColor(AppData.COLOR_FONT_BLACK);
                string restStr = Language.TranslateText("あと <co=255,0,0><0>個</co> 投入で孵化開始", true);
                restStr = StringUtil.Replace(restStr, ("" + restCount));
                g.DrawString2(restStr, 114f, 187f, 2);
            }
            if ((this.processStep_ == 0))
            {
                GameView.AddTouch(4);
            }
            else
            {
                if (((this.processStep_ == 1) 
                            || (this.processStep_ == 7)))
                {
                    // Steps 1 and 7 draw the quantity picker over a dimmed full screen. The origin
                    // is reset for the dim fill and restored in finally.
                    int originX = g.GetOriginX();
                    int originY = g.GetOriginY();
                    BaseDataExt itemData = this.inItemData_;
                    g.SetOrigin(0, 0);
                    try
                    {
                        ext.util.Lib.FillAlpha(g, ext.util.Lib.GetColorOfRGB(0, 0, 0), 0, 0, this.view_.GetGameWidth(), this.view_.GetGameHeight());
                        int selBoxStep = SELECT_BOX_STEP;
                        int stepDiff = (selBoxStep - 20);
                        int fullMaxW = 132;
                        // Simplifies to 2 * SELECT_BOX_STEP + 23. With a step of 20, stepDiff is 0
                        // and the box is 63 pixels tall.
                        int h = (((43 
                                        - selBoxStep) 
                                        + (selBoxStep * 2)) 
                                        + stepDiff);
                        DrawSelectBox(g, fullMaxW, h);
                        string title = "";
                        if ((this.processStep_ == 1))
                        {
                            title = Language.TranslateText("あと<0>個で孵化開始", true);
                            // Unlike the line below the scene, this count leaves out the pending
                            // selectX_. It uses the same clamp to 1 when the result is not
                            // positive and one item is selected.
                            int growCount = (this.eggData_.GetGrowItemMaxCount(((BaseData)(this.inItemData_)), this.selectX_) - this.eggData_.growItemCount_);
                            if (((growCount <= 0) 
                                        && (this.selectX_ == 1)))
                            {
                                growCount = 1;
                            }
                            title = StringUtil.Replace(title, ("" + growCount));
                        }
                        else
                        {
                            if ((this.processStep_ == 7))
                            {
                                title = apdat_.itemList_[61].name_;
                            }
                        }
                        g.SetColor(255, 255, 255);
                        g.DrawString(title, ((float)((fullMaxW / 2))), 5f, 2);
                        // The quantity row and the confirm row use touch ids 851968 and 851969.
                        // selectY_ 0 or 1 decides which row is highlighted and whether the
                        // left/right arrows show.
                        FillCommandArea(g, (this.selectY_ == 0), 17, (23 + (stepDiff / 2)), 98, 16, false, Enter(851968));
                        if ((this.selectY_ == 0))
                        {
                            DrawLRArrow(g, 15, (31 + (stepDiff / 2)), 101);
                        }
                        // Shows the chosen quantity and the owned count side by side, with a
                        // separator sprite between them.
                        apdat_.DrawNumImage(g, 30, ((long)(this.selectX_)), 54, (26 + (stepDiff / 2)), 0, 4);
                        apdat_.resCom_.DrawSeb(g, 63f, ((float)((26 + (stepDiff / 2)))), 30, 16);
                        apdat_.DrawNumImage(g, 30, ((long)(itemData.GetNum())), 93, (26 + (stepDiff / 2)), 0, 4);
                        if (Jp())
                        {
                            apdat_.resCom_.DrawSeb(g, 96f, ((float)((26 + (stepDiff / 2)))), 30, 22);
                        }
                        g.SetColor(206, 233, 255);
                        g.FillRect(16f, ((float)((41 + stepDiff))), 100f, ((float)((20 + stepDiff))));
                        FillCommandArea(g, (this.selectY_ == 1), 17, (22 + selBoxStep + 1 + (stepDiff / 2)), 98, 16, Drug(851969));
                        DrawCommandString(g, (this.selectY_ == 1), Language.TranslateText("決定", true), (fullMaxW / 2), (25 + selBoxStep + (stepDiff / 2)), 2, AppData.COLOR_FONT_BLACK);
                    }
                    finally
                    {
                        g.SetOrigin(originX, originY);
                    }
                }
                else
                {
                    // Step 6 shows two commands with value3_ as focus: item 61 with the chosen
                    // quantity, and starting hatching. Below them, a message box shows the text
                    // for the focused command.
                    if ((this.processStep_ == 6))
                    {
                        string[] cmd = new string[] {
                                apdat_.itemList_[61].name_ + "×" + this.selectX_, Language.TranslateText("孵化開始", true)};
                        int[] pos = DrawSubCommandBox(g, "", cmd, ((int)(this.value3_)), 1048576, new int[] {
                                        1,
                                        0});
                        // DrawSubCommandBox returns x, y, width and height in screen terms.
                        // Subtracting the origin puts the message box just under the command box
                        // in the current frame.
                        int x = (pos[0] - g.GetOriginX());
                        int y = ((pos[1] + pos[3]) - g.GetOriginY());
                        int boxWidth = pos[2];
                        // The first message passes item 61's explanation and its owned count,
                        // joined by a tab, as the two placeholder values.
                        string[] mes = new string[] {
                                LT("<0> 残<1>", ((apdat_.itemList_[61].explain_ 
                                                + "\t") 
                                                + apdat_.itemList_[61].GetNum())), Language.TranslateText("孵化を開始します", true)};
                        DrawMiniBox(g, (x + ((boxWidth - 214) / 2)), (y + 4), 214);
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        g.DrawString(mes[((int)(this.value3_))], ((float)((x + (boxWidth / 2)))), ((float)(((y + 4) + 4))), 2);
                    }
                }
            }
        }
        
        /// <summary>
        /// Plain time display with no pending amount; add = 0 selects the clock branch of the full
        /// overload.
        /// </summary>
        private void DrawEggTimeBox(Graphics g, int time, int x, int y, int w)
        {
            this.DrawEggTimeBox(g, time, x, y, w, 0, 0);
        }
        
        /// <summary>
        /// Draws a grey-framed white strip labelled with the time to hatching. A nonzero add
        /// replaces the clock with a signed amount that drops in over frames 0 to 5. Otherwise the
        /// time is split into hours, minutes and seconds, with minutes and seconds padded to two
        /// digits.
        /// </summary>
        private void DrawEggTimeBox(Graphics g, int time, int x, int y, int w, int add, int frame)
        {
            x--;
            y = (y - 59);
            g.SetColor(128, 128, 128);
            g.FillRect(((float)((x - 1))), ((float)((y + 59))), ((float)((w + 2))), 19f);
            g.SetColor(255, 255, 255);
            g.FillRect(((float)(x)), ((float)((y + 60))), ((float)(w)), 17f);
            g.SetColor(255, 255, 255);
            g.DrawStringBold(Language.TranslateText("孵化まで", true), ((float)(((x + 4) - 2))), ((float)(((y + 62) + 1))), Graphics.GetColorOfRGB(128, 128, 128));
            // Example: 3725 seconds gives hour 1, min (3725 - 3600) / 60 = 2 and sec 125 % 60 = 5.
            int hour = (time / 3600);
            int min = ((time - (hour * 3600)) / 60);
            int sec = ((time - (hour * 3600)) % 60);
            // Moves the clock right as the box widens past 80. With w = 100 it shifts by 20.
            int _baseX = (w - 80);
            if ((add != 0))
            {
                int adjHeight = 0;
                // The vertical offset eases from 20 to 0 over the first 5 frames and stays 0
                // afterwards, so the amount slides into place and settles.
                if ((frame <= 5))
                {
                    adjHeight = Graph.Easing(20, 0, 5, frame, 100);
                }
                // Positive or zero amounts use number set 30 and sign frame 14; negative amounts
                // use set 28 and sign frame 15.
                int frameId = ((add >= 0) ? 30 : 28);
                x++;
                y = (y + 59);
                g.ClipRect(((float)(x)), ((float)(y)), ((float)(240)), 17f, true);
                // Wide amounts, with GetNumWidth above 3, shift right by 10 pixels. The sign
                // sprite is placed left of the number by GetNumWidth times 10 pixels.
                if ((3 < ext.util.Lib.GetNumWidth(add)))
                {
                    x = (x + 10);
                }
                apdat_.resCom_.DrawSeb(g, (((((x + w) - 4) - 8) - (ext.util.Lib.GetNumWidth(add) * 10)) - 1), ((((y + 1) + adjHeight) + 1) + 3), frameId, ((add >= 0) ? 14 : 15));
                apdat_.DrawNumImage(g, frameId, ((long)(add)), ((x + w) - 4), (((y + 1) + adjHeight) + 3), 0, 4);
                g.ClearClip();
            }
            else
            {
                y++;
                apdat_.DrawNumImage(g, 56, ((long)(hour)), ((((x + 62) - 15) + 1) + _baseX), (y + 64), 0, 4);
                apdat_.resCom_.DrawSeb(g, ((float)(((((x + 62) - 15) + 1) + _baseX))), ((float)((y + 64))), 56, 10);
                apdat_.DrawNumImage(g, 56, StringUtil.FormatString(("" + min), 2, '0'), (((x + 62) + 1) + _baseX), (y + 64), 0, 4);
                apdat_.resCom_.DrawSeb(g, ((float)((((x + 62) + 1) + _baseX))), ((float)((y + 64))), 56, 10);
                apdat_.DrawNumImage(g, 56, StringUtil.FormatString(("" + sec), 2, '0'), (((x + 77) + 1) + _baseX), (y + 64), 0, 4);
            }
        }
        
        /// <summary>
        /// Draws the colour box with no item preview: no data and an added count of 0.
        /// </summary>
        private void DrawEggColorbox(Graphics g, Egg egg, int x, int y)
        {
            this.DrawEggColorbox(g, egg, x, y, ((BaseDataExt)(null)), 0);
        }
        
        /// <summary>
        /// Forwards to the full overload with no list and frame 0, so only the item preview is
        /// shown and no animated parameter change.
        /// </summary>
        private void DrawEggColorbox(Graphics g, Egg egg, int x, int y, BaseDataExt data, int addNum)
        {
            this.DrawEggColorbox(g, egg, x, y, ((int[])(null)), 0, data, addNum);
        }
    }
}
