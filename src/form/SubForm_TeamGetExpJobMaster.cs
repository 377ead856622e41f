/*
 * Runs several pop-up screens of the SubForm state machine: the mailbox list with its detail view,
 * the team experience gain screen, the job master screen, and the pirate ship setup. The
 * experience screen is built by CreateTeamGetQuestExp or CreateTeamAddExp and prepared once by
 * InitTeamGetExp, which splits the crew into pages of ten rows. ProTeamGetExp then advances
 * processStep_ once per tick and DrawTeamGetExp renders whichever step is current. All of these
 * methods share the per-row arrays in qary1_, the filtered lists ary1_ and ary2_, and the counters
 * page_, focus_, frame_ and value1_. The job master screen follows the same Create, Init, Pro and
 * Draw pattern, and can be pushed from the experience screen when a character's job level is at
 * its maximum.
 */
using System.Linq;

namespace form
{
public partial class SubForm : MyFormBase, java.lang.JRunnable
{
    /// <summary>
    /// Draws the mailbox window and its scrolling list; when processStep_ is 2 it also overlays the
    /// detail panel for the mail at select_.
    /// </summary>
    private void DrawMail(bririlin.unity.ui.Graphics g)
    {
        // The touch scroll area and scrollbar are only active in step 1; in step 2 the list is
        // still drawn, but underneath the detail overlay.
        bool isDrawTouchSlip = processStep_ == 1;

        DrawWindowBase(g, 234, 212, 0, 30, LT("邮箱"), 24, true);
		
        // Taking loopCounter_ modulo the frame count loops the icon animation forever.
        apdat_.resWindow_.DrawSeb(g, 42, 4, TYPE_SURVEY_CLEAR, loopCounter_ % apdat_.resWindow_.seb[TYPE_SURVEY_CLEAR].GetMaxFrame());

        System.Collections.Generic.List<Mail> mailList =
            Singleton<Globals>.Instance.MMailManager.InBoxMailList;

        if (isDrawTouchSlip)
        {
            int x_ = 4;
            int y_ = 2;
            int w_ = 217;
            int h_ = 189;

            // Both scroll helpers are given a page size of 4 visible rows and a row height of
            // TYPE_BUILD_WHARF_BLOCK.
            AddTouchSlipScroll(g, x_, y_, w_, h_, TYPE_BUILD_WHARF_BLOCK, mailList.Count, 4);
            DrawSlipScroll(g, x_ + w_ + 3, y_ + 1, h_ - 1, mailList.Count, 4);
        }

        // This draws one row more than the page size so that a partly scrolled row still shows.
        // For example, scrollValue_ 2 draws indices 2 to 6, stopping early at mailList.Count.
        for (int i = (int)scrollValue_; i < scrollValue_ + 4 + 1 && i < mailList.Count; i++)
        {
            // The clip is set again for each row, presumably because DrawMailBox can change it.
            g.SetClip(4, 2, 217, 189);
            // The row's y position is its index times the row height, minus the pixel scroll
            // camY_, so rows above the view fall outside the clip.
            DrawMailBox(g, mailList.ElementAt(i), (4), 2 + (i * TYPE_BUILD_WHARF_BLOCK - (int)camY_), (i == select_), i, null, isDrawTouchSlip, false);
        }
        g.ClearClip();


        // 邮件详情
        if (processStep_ == 2)
        {
            FillFullAlpha(g);
            ext.util.Lib.SetCenterOrigin(g);
            int dy_ = -20;
			
            // select_ must be a valid index into the inbox list here, or ElementAt throws.
            Mail mail = mailList.ElementAt(select_);
            
            apdat_.DrawSubBox(g, 24, 22 + dy_, 193, 26);
            g.SetColor(255, 255, 255);
            g.DrawString(LF("10,,+1"), 
                LT("") + mail.Name, 120, 30 + dy_, 2);
			
            int x_ = 0;
            int y_ = TYPE_WHARF_SHOP_BAR + dy_;
            int w_ = 240;
            int h_ = 153 + java.lang.JMath.Abs(dy_);
            ext.util.Lib.FillGradationRectV(g, x_, y_, w_, h_, 
                ext.util.Lib.GetColorOfRGB(247, 218, TYPE_LOTTERY), 
                ext.util.Lib.GetColorOfRGB(255, 253, 201), 
                2);
            g.SetColor(214, 152, TYPE_QUEST_CLEAR);
            g.FillRect(x_, y_, w_, 1);
            g.FillRect(x_, y_ + h_, w_, 1);

            g.SetColor(0, 0, 0);
            // A '^' in the mail text marks a line break, and each piece is drawn 18 pixels below
            // the one before.
            string[] msgs = mail.Text.Split('^');
            for (int i = 0; i < msgs.Length; i++)
            {
                g.DrawString(msgs[i], 24, 28 + y_ + i * 18, 1);
            }
            string strProp = string.Empty;

            if (mail.IsHaveItem)
            {
                for (int i = 0; i < mail.MailItemList.Count; i++)
                {
                    string strType = string.Empty;
                    // Attachments whose logic ID matches neither case still appear, but with an
                    // empty label before the colon.
                    if (mail.MailItemList[i].nLogicID == TYPE_MEDAL_HISTORY)
                    {
                        strType = "奖牌";
                    }
                    else if (mail.MailItemList[i].nLogicID == TYPE_CAMPAIGN)
                    {
                        strType = "金币";
                    }
                    // Every entry is followed by a run of spaces, so the whole attachment list
                    // fits on one drawn line.
                    strProp += strType + ":" + mail.MailItemList[i].nItemAmount + "      ";
                }

                g.DrawString(LF("9,-1,+2"), "附件：" + strProp, 28, TYPE_PICTURE_BOOK + y_);
            }
            // The first button label is filled in below. The second is always the translated back
            // label.
            string[] msgs2 = new string[] { string.Empty, bririlin.unity.util.Language.TranslateText("もどる", true) };

            if (mail.IsHaveItem)
            {
                // Mails with attachments offer to claim them, and all other mails offer deletion
                // instead.
                msgs2[0] = "获取附件";
            }
            else
            {
                msgs2[0] = "删除邮件";
            }

            for (int i = 0; i < 2; i++)
            {
                // Buttons are spaced TYPE_MONSTER_LOTTERY apart, and the one whose index equals
                // value2_ is highlighted. The button index is ORed into the value passed to Drug.
                _drawSelectBox(g, msgs2[i], 18 + i * TYPE_MONSTER_LOTTERY, y_ + 9 + TYPE_BATTLE_OPTION, i == (int)value2_, Drug(983040 | i));
            }

        }

    }


    private void DrawInstallBonus(bririlin.unity.ui.Graphics g)
    {
        
    }


    /// <summary>
    /// Quest reward mode 0: value1_ holds the experience that every crew member in v receives.
    /// </summary>
    public static SubForm CreateTeamGetQuestExp(java.util.Vector v, int exp)
    {
        SubForm sub = new SubForm(TYPE_TEAM_GET_EXP);
        sub.ary1_ = v;
        sub.value1_ = (bririlin.unity.secure.XInt)exp;
        sub.mode_ = 0;
        return sub;
    }


    /// <summary>
    /// Item mode 1: the experience and stat gains come from applying num copies of item to each
    /// crew member in v.
    /// </summary>
    public static SubForm CreateTeamAddExp(java.util.Vector v, data.ItemData item, int num)
    {
        SubForm sub = new SubForm(TYPE_TEAM_GET_EXP);
        sub.ary1_ = v;
        sub.object_ = item;
        sub.value3_ = (bririlin.unity.secure.XInt)num;
        sub.mode_ = 1;
        return sub;
    }


    /// <summary>
    /// Builds one row record per crew member, applies the item's stat gains at once, and reuses
    /// value1_ as the animation tick counter.
    /// </summary>
    private void InitTeamGetExp()
    {
        // Rows go into qary1_[i / 10], so a page holds at most ten; the page count comes from
        // GetPageMax.
        qary1_ = new java.util.Vector[ext.util.Lib.GetPageMax(ary1_.Size(), 10)];
        for (int i = 0; i < qary1_.Length; i++)
        {
            qary1_[i] = new java.util.Vector();
        }
        int exp = (int)value1_;

        // In item mode the experience is the item's GetAddExp added up value3_ times; for example,
        // 3 items worth 50 each give 150.
        if (object_ != null)
        {
            exp = 0;
            for (int i = 0; i < (int)value3_; i++)
            {
                data.ItemData item = (data.ItemData)object_;
                exp += item.GetAddExp();
            }
        }

        // value2_ keeps the total for the title line. It is the per-member amount, because every
        // member receives the full sum.
        value2_ = (bririlin.unity.secure.XInt)exp;

        for (int i = 0; i < ary1_.Size(); i++)
        {
            // The slot within a page picks its cell: five rows of 32 pixels in two columns. For
            // example, i 7 gives slot 7, column 1, py 64, and a start delay of 14 ticks.
            int index = i % 10;
            int px = (index / 5) * TYPE_ALL_SIGNAL;
            int py = (index % 5) * 32;
            int ex = index * 2;
            // flag is stored at a[9] and drops to 0 once any stat actually rises, which later puts
            // the row into the stat popup list.
            sbyte flag = 1;
            // Every element of ary1_ must be a game.Human; its crew_ is the one that receives the
            // gains.
            game.Crew crew = ((game.Human)ary1_.ElementAt(i)).crew_;
            // These stats are captured before AddParam below, so the level-up popup's difference
            // also includes the item's stat gain.
            int[] param = new int[6];
            for (int param_i = 0; param_i < param.Length; param_i++)
            {
                param[param_i] = crew.GetParamPlane(param_i);
            }
            int[] addParam = new int[6];
            if (object_ != null)
            {
                data.ItemData item = (data.ItemData)object_;
                for (int k = 0; k < (int)value3_; k++)
                {
                    // Each of the item's addParam_ rows is a random range rolled once per item
                    // copy. The item may have at most six rows, the size of addParam.
                    for (int addParam_i = 0; addParam_i < item.addParam_.Length; addParam_i++)
                    {
                        addParam[addParam_i] += ext.util.Lib.GetRand((int)item.addParam_[addParam_i][0], (int)item.addParam_[addParam_i][1]);
                    }
                }
                for (int addParam_i = 0; addParam_i < item.addParam_.Length; addParam_i++)
                {
                    // This caps the bonus so the crew's total added stat never goes past the
                    // item's limit. For example, limit 10, current 7 and a roll of 5 give dif -2,
                    // so the bonus becomes 3.
                    if (item.GetEffectLimitParam() <= crew.GetAddParam(addParam_i))
                    {
                        addParam[addParam_i] = 0;
                    }
                    else
                    {
                        int dif = item.GetEffectLimitParam() - (crew.GetAddParam(addParam_i) + addParam[addParam_i]);
                        if (0 < dif) { }
                        else { addParam[addParam_i] = item.GetEffectLimitParam() - crew.GetAddParam(addParam_i); }
                    }

                    if (addParam[addParam_i] < 0) { addParam[addParam_i] = 0; }
                    if (0 < addParam[addParam_i]) { flag = 0; }
                    // The gain is applied to the crew here during Init; the animation that follows
                    // only displays it.
                    crew.AddParam(addParam_i, addParam[addParam_i]);
                }
            }
            sbyte flag2 = 1;
            int addExp = exp;
            // In quest mode, a Character passing the extra skill check with id 18 gets double
            // experience, and flag2 (a[10]) drops to 0 to mark it.
            if (mode_ == 0 && crew is game.Character && ((game.Character)crew).CheckExSkill(18))
            {
                addExp = exp * 2;
                flag2 = 0;
            }
            // Row layout: a[0] and a[1] are the cell position, a[2] the slide offset starting at
            // -60, a[3] the start delay, a[4] the easing step, a[5] the pose, a[6] the animation
            // frame, a[7] the experience to add, a[8] the levels gained, a[9] and a[10] the flags.
            qary1_[i / 10].AddElement(new object[] {
				new int[]{px,py,-60,ex,0,0,0,addExp,0,flag,flag2}	,// 0
				crew	,// 1
				param	,// 2
				addParam	// 3	加算値
			});
        }

        if (object_ != null)
        {
            data.ItemData item = (data.ItemData)object_;
            // The item is used up once per copy per member; for example, 3 copies on 4 members
            // removes 12.
            item.Add(-(int)value3_ * ary1_.Size());
        }
        // From here on value1_ is a tick counter that drives the blinking, so the experience
        // amount is only kept in value2_ and a[7].
        value1_ = (bririlin.unity.secure.XInt)0;
    }


    /// <summary>
    /// Advances the experience screen one tick and returns false only through Pop. It walks the
    /// steps open, slide-in, count-up, stat popups, level popups, and next page or finish.
    /// </summary>
    private bool ProTeamGetExp()
    {
        formMan_.DrawAllForms();

        java.util.Vector v = qary1_[page_];
        // The tick count wraps at int.MaxValue instead of overflowing, and DrawTeamGetExp reads it
        // for the 8-tick blink.
        value1_ = (bririlin.unity.secure.XInt)(((int)value1_ + 1) % int.MaxValue);
        for (int i = 0; i < v.Size(); i++)
        {
            object[] o = (object[])v.ElementAt(i);
            int[] a = (int[])o[0];
            game.Crew crew = (game.Crew)o[1];
            // max stays 1 for any crew that is neither a Character nor a Monster, so the modulo
            // below always has a nonzero divisor.
            int max = 1;
            if (crew is game.Character)
            {
                int id = 5;
                // Pose 1 is the level-up pose set in step 2; the sprite index chosen here must
                // match the one DrawTeamGetExp uses.
                if (a[5] == 0) { id = 5; }
                if (a[5] == 1) { id = 26; }
                max = apdat_.resBody_.seb[id].GetMaxFrame();
            }
            else if (crew is game.Monster)
            {
                int id = 2;
                if (a[5] == 0) { id = 2; }
                if (a[5] == 1) { id = 12; }
                max = apdat_.resEnemy_.seb[id].GetMaxFrame();
            }
            a[6] = (a[6] + 1) % max;
        }

        bool pushbtn = canvas_.CheckKeyPulse(game.Def.KY_ACTION)
            || apdat_.IsPushSoftLabel(3);
        if (processStep_ == 0)
        {
            frame_++;
            // 20 / 3 is integer division, so the window opens after 7 ticks unless a press skips
            // ahead.
            if (20 / 3 < frame_ || pushbtn)
            {
                frame_ = 0;
                processStep_++;
            }
        }
        else if (processStep_ == 1)
        {
            // A press snaps every row to its final slide position. Because the check below then
            // passes, the same press also moves on to step 2.
            if (pushbtn)
            {
                for (int i = 0; i < v.Size(); i++)
                {
                    object[] o = (object[])v.ElementAt(i);
                    int[] a = (int[])o[0];
                    a[2] = 0;
                    a[4] = 8;
                }
            }
            else
            {
                for (int i = 0; i < v.Size(); i++)
                {
                    object[] o = (object[])v.ElementAt(i);
                    int[] a = (int[])o[0];
                    // Each row waits out its own a[3] delay, so the rows slide in one after
                    // another, 2 ticks apart.
                    a[3] -= 1;
                    if (a[3] < 0)
                    {
                        a[2] = bririlin.unity.graph.Graph.Easing(-60, 0, 8, a[4], TYPE_JOB_MASTER);
                        a[4]++;
                    }
                }
            }
            bool flag = true;
            for (int i = 0; i < v.Size(); i++)
            {
                object[] o = (object[])v.ElementAt(i);
                int[] a = (int[])o[0];
                if (a[2] != 0) { flag = false; }

            }
            if (flag)
            {
                if (pushbtn)
                {
                    frame_ = 0;
                    processStep_ = 2;
                }
            }
        }
        else if (processStep_ == 2)
        {
            // The count-up runs over frames 1 to 20. Each frame adds the difference between
            // consecutive eased values, so the added amounts sum to the eased value at 20 minus
            // the eased value at 0.
            if (frame_ <= 20)
            {
                int baikasu = 1;
                if (pushbtn)
                {
                    // A press plays all the remaining frames at once. For example, a press at
                    // frame_ 5 runs frames 5 to 19 in this tick, and frame 20 runs on the next
                    // tick.
                    baikasu = 20 - frame_;
                }
                for (int n = 0; n < baikasu; n++)
                {
                    for (int i = 0; i < v.Size(); i++)
                    {

                        // Frame 0 contributes nothing, since there is no previous frame to
                        // subtract.
                        if (frame_ <= 0) { continue; }
                        object[] o = (object[])v.ElementAt(i);
                        int[] a = (int[])o[0];
                        game.Crew crew = (game.Crew)o[1];

                        int getExpB = bririlin.unity.graph.Graph.Easing(0, a[7], 20, frame_ - 1, 0);
                        int getExpA = bririlin.unity.graph.Graph.Easing(0, a[7], 20, frame_, 0);
                        int getExp = getExpA - getExpB;
                        if (getExp < 0) { continue; }

                        int col = a[8];
                        a[8] += crew.AddExp(getExp);

                        // If AddExp returned a nonzero count, the row counts as levelled up; it
                        // switches once to pose 1 and restarts its animation.
                        if (col != a[8] && a[5] != 1) { a[5] = 1; a[6] = 0; }
                    }
                    frame_++;
                }
            }
            else
            {
                blink_ = true;
                if (pushbtn)
                {
                    blink_ = false;
                    ary1_ = new java.util.Vector();
                    ary2_ = new java.util.Vector();
                    frame_ = 0;
                    focus_ = 0;
                    // ary1_ collects the rows whose stats rose (a[9] is 0) and ary2_ the rows that
                    // gained levels. This overwrites the original crew list, but the rows remain
                    // in qary1_.
                    for (int i = 0; i < v.Size(); i++)
                    {
                        object[] o = (object[])v.ElementAt(i);
                        int[] a = (int[])o[0];
                        if (a[9] == 0)
                        {
                            ary1_.Add(o);
                        }
                        if (0 < a[8])
                        {
                            ary2_.Add(o);
                        }
                    }
                    // The stat popups come first, then the level popups, then the page-end wait in
                    // step 7. Steps with empty lists are skipped.
                    if (0 < ary1_.Size())
                    {
                        processStep_ = 3;
                    }
                    else if (0 < ary2_.Size())
                    {
                        processStep_ = 5;
                    }
                    else
                    {
                        processStep_ = 7;
                    }
                }
            }
        }
        else if (processStep_ == 5 || processStep_ == 3)
        {
            frame_++;
            // Steps 3 and 5 only wait for the popup window to finish opening, which takes the same
            // 7 ticks or a press.
            if (20 / 3 < frame_ || pushbtn)
            {
                frame_ = 0;
                if (processStep_ == 3)
                {
                    processStep_ = 4;
                }
                else if (processStep_ == 5)
                {
                    // Sound effect 25 plays only when moving into the level-up popups.
                    apdat_.PlaySe(25);
                    processStep_ = 6;
                }
            }
        }
        else if (processStep_ == 6 || processStep_ == 4)
        {
            frame_ = (frame_ + 1) % int.MaxValue;
            blink_ = 20 < frame_;
            // Until frame 20 the stat numbers are still sliding; a press during that time only
            // jumps frame_ to 20, so a second press is needed to move on.
            if (20 < frame_ && pushbtn != false)
            {
                java.util.Vector v_ = null;
                if (processStep_ == 4)
                {
                    v_ = ary1_;
                }
                else if (processStep_ == 6)
                {
                    v_ = ary2_;
                    object[] o = (object[])v_.ElementAt(focus_);
                    int[] a = (int[])o[0];
                    game.Crew crew = (game.Crew)o[1];
                    // For a levelled Character at maximum job level, the job master screen is
                    // pushed if that job is not yet mastered. If it is mastered and the mastered
                    // jobs number at least the job list length, the all-job screen is pushed
                    // instead.
                    if (crew is game.Character)
                    {
                        game.Character chara = (game.Character)crew;
                        if (chara.IsJobLvMax())
                        {
                            if (!chara.IsMastedJob())
                            {
                                Push(CreateJobMaster(chara));
                            }
                            else if (apdat_.jobList_.Length <= chara.masterJob_.Size())
                            {
                                Push(CreateAllJobMaster(chara));
                            }
                        }
                    }
                }
                focus_++;
                frame_ = 0;
                // After the last row in the list, focus_ resets and the flow moves to the next
                // popup list or to step 7.
                if (v_.Size() - 1 < focus_)
                {
                    focus_ = 0;
                    if (processStep_ == 4)
                    {
                        if (0 < ary2_.Size())
                        {
                            processStep_ = 5;
                        }
                        else
                        {
                            processStep_ = 7;
                        }
                    }
                    else if (processStep_ == 6)
                    {
                        processStep_ = 7;
                    }
                }
            }
            else if (pushbtn)
            {
                frame_ = 20;
            }
        }
        else if (processStep_ == 7)
        {
            blink_ = true;
            if (pushbtn)
            {
                page_++;
                // After the last page, the level-up rows from all pages are gathered for the
                // evolution check in step 8.
                if (qary1_.Length <= page_)
                {
                    ary2_ = new java.util.Vector();
                    for (int pi = 0; pi < qary1_.Length; pi++)
                    {
                        for (int i = 0; i < qary1_[pi].Size(); i++)
                        {
                            object[] o = (object[])qary1_[pi].ElementAt(i);
                            int[] a = (int[])o[0];
                            if (0 < a[8])
                            {
                                ary2_.Add(o);
                            }
                        }
                    }
                }
                // Another page restarts at step 1. Its rows are still at their initial slide
                // values, so they animate in again.
                if (page_ < qary1_.Length)
                {
                    processStep_ = 1;
                }
                else if (0 < ary2_.Size())
                {
                    // page_ is pulled back to the last page so that qary1_[page_] stays a valid
                    // index in later ticks.
                    page_ = qary1_.Length - 1;
                    processStep_ = 8;
                }
                else
                {
                    return Pop();
                }
            }

        }
        else if (processStep_ == 8)
        {

            // The first monster that meets its evolution level, and whose evolution ID is within
            // enemyModelList_, gets the evolution screen pushed, and the method returns.
            for (int i = 0; i < ary2_.Size(); i++)
            {
                object[] o = (object[])ary2_.ElementAt(i);
                int[] a = (int[])o[0];
                game.Crew crew = (game.Crew)o[1];

                if (crew is game.Monster && ((game.Monster)crew).CheckEvolutionLv())
                {
                    game.Monster monster = (game.Monster)crew;
                    int evolutionID = monster.GetEvolutionID();
                    if (ext.util.Lib.CheckLength(apdat_.enemyModelList_, evolutionID))
                    {
                        return Push(CreateEvolution(monster));
                    }
                }
            }
            return Pop();
        }
        return true;
    }


    /// <summary>
    /// Draws the current step of the experience screen. Step 8 draws nothing, because it only
    /// pushes other screens or closes.
    /// </summary>
    private void DrawTeamGetExp(bririlin.unity.ui.Graphics g)
    {
        if (processStep_ == 8)
        {
            return;
        }
        // dbgLine records how far drawing got, so the error log below can show where an exception
        // happened.
        int dbgLine = 0;
        try
        {
            java.util.Vector v = qary1_[page_];
            surface.GameView.AddTouch(4);

            string title = LT("経験値<0>ゲット!", main.AppData.CommaSeparate((int)value2_));
            // With several pages the title gets a counter such as " 2/3".
            if (1 < qary1_.Length) { title += " " + (page_ + 1) + "/" + qary1_.Length; }
            dbgLine = 1;
            if (processStep_ == 0)
            {
                DrawMoveWindow(g, title, 0, 190, 187, frame_, 6, false);
            }
            else if (processStep_ == 1 ||
                      processStep_ == 2 ||
                        processStep_ == 3 ||
                          processStep_ == 4 ||
                            processStep_ == 5 ||
                              processStep_ == 6 ||
                                processStep_ == 7)

            {
                int[] rect = DrawMoveWindow(g, title, 0, 190, 187, false);
                g.SetOrigin(rect[0], rect[1]);

                for (int i = 0; i < v.Size(); i++)
                {
                    dbgLine = 2;
                    object[] o = (object[])v.ElementAt(i);
                    int[] a = (int[])o[0];
                    game.Crew crew = (game.Crew)o[1];
                    // The clip keeps the portrait cell fixed while the background and sprite are
                    // shifted by the slide offset a[2].
                    g.SetClip(a[0] + 10, a[1] + 20, 30, 30);
                    g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(153, 172, 237));
                    g.FillRect(a[0] + a[2] + 10, a[1] + 20, 30, 30);
                    dbgLine = 3;
                    int id = 0;
                    if (crew is game.Character)
                    {
                        if (a[5] == 0) { id = 5; }
                        if (a[5] == 1) { id = 26; }
                    }
                    else if (crew is game.Monster)
                    {
                        if (a[5] == 0) { id = 2; }
                        if (a[5] == 1) { id = 12; }
                    }
                    // The pose sprite index comes from the crew type and a[5], matching the
                    // frame-count lookup in ProTeamGetExp; a[6] is the frame to draw.
                    crew.Draw(g, a[0] + a[2] + 15 + 10, a[1] + 20 + 30 - 2 + crew.GetHeightOff(), 0, id, a[6]);
                    g.ClearClip();

                    dbgLine = 4;
                    // At the page end each row shows its level: number style 31 if it gained none
                    // and 30 if it levelled up.
                    if (processStep_ == 7)
                    {
                        apdat_.resWindow_.DrawSeb(g, a[0] + 10 + 32, a[1] + 20 + 10, 13);
                        apdat_.DrawNumImage(g, 0 >= a[8] ? 31 : 30, crew.GetLv(),
                            a[0] + 10 + TYPE_WHARF_BUILD_END, a[1] + 20 + 9);

                    }
                    else
                    {
                        dbgLine = 5;
                        int ratio = crew.GetNextExpRatio();
						
                        g.SetClip(a[0] + 10 + 31, a[1] + 20 + 8, 50, 20);
                        // This is the same easing as the slide-in, but over 50 pixels, so the
                        // numbers and gauge follow the portrait in.
                        int difX = bririlin.unity.graph.Graph.Easing(-50, 0, 8, a[4], TYPE_JOB_MASTER);
                        if (crew.IsLvMax())
                        {
                            apdat_.resCom_.DrawSeb(g, a[0] + 10 + 31 + 9 + difX - 12 + 12 + 3, a[1] + 20 + 10, 10);
                        }
                        else if (processStep_ == 1)
                        {
                            int type = 30;
                            // The gained amount is drawn in style 30 when doubled (a[10] is 0) and
                            // in style 31 otherwise. The backing sprite is offset left by 8 pixels
                            // per digit.
                            if (a[10] != 0) { type = 31; }
                            int numX = a[0] + 10 + 31 + difX + TYPE_WHARF_SHOP_BAR;
                            int numY = a[1] + 20 + 10;
                            int numWidth = ext.util.Lib.GetNumWidth(a[7]);
                            apdat_.resCom_.DrawSeb(g, numX - numWidth * 8 - 10, numY + 1, type, 14);
                            apdat_.DrawNumImage(g, type, a[7], numX, numY, 0, 4);
                        }
                        else
                        {
                            // From step 2 onward the row shows the experience still needed for the
                            // next level, which shrinks as the count-up adds experience.
                            apdat_.DrawNumImage(g, 31, crew.GetNextExp(), a[0] + 10 + 31 + difX + TYPE_WHARF_SHOP_BAR, a[1] + 20 + 10, 0, 4);
                        }

                        dbgLine = 6;
                        difX = bririlin.unity.graph.Graph.Easing(-50, 0, 8, a[4], TYPE_JOB_MASTER);
                        ext.util.Lib.DrawMater(g, apdat_.resWindow_,
                            TYPE_EGG_LIST, a[0] + 10 + 31 + difX, a[1] + 20 + 20,
                            ratio, null);

                        g.ClearClip();
                        dbgLine = 7;
                        // In step 2 the level-up marker blinks for rows that have gained a level:
                        // shown for 8 ticks, then hidden for 8.
                        if (processStep_ == 2 && (int)value1_ / 8 % 2 == 0 && 0 < a[8])
                        {
                            apdat_.resWindow_.DrawSeb(g, a[0] + 10 + 32, a[1] + 20 +0, TYPE_BUILD_WHARF_BLOCK);
                        }
                    }
                }
                if (processStep_ == 2 || processStep_ == 7)
                {
                    if (blink_ && (int)value1_ / 8 % 2 == 0)
                    {
                        apdat_.resCom_.DrawSeb(g, 178, 178, 12, 3);

                    }
                }
                g.SetOrigin(0, 0);
                java.util.Vector p = null;
                // mode 1 styles the stat popup and mode 0 the level popup; p is the list that
                // focus_ indexes.
                int mode = 0;
                if (processStep_ == 3 || processStep_ == 4) { mode = 1; p = ary1_; }
                else if (processStep_ == 5 || processStep_ == 6) { mode = 0; p = ary2_; }

                if (processStep_ == 5 || processStep_ == 3)
                {
                    dbgLine = 6;
                    object[] o = (object[])p.ElementAt(focus_);
                    int[] a = (int[])o[0];
                    game.Crew crew = (game.Crew)o[1];
                    DrawMoveWindow(g, crew.GetName(), 0, 190, TYPE_FREE_EDIT_FORCE, frame_, 6, false, mode);
                }
                else if (processStep_ == 6 || processStep_ == 4)
                {
                    dbgLine = 7;
                    object[] o = (object[])p.ElementAt(focus_);
                    int[] a = (int[])o[0];
                    game.Crew crew = (game.Crew)o[1];
                    int[] param = (int[])o[2];
                    int[] addParam = (int[])o[3];
                    rect = DrawMoveWindow(g, crew.GetName(), 0, 190, TYPE_FREE_EDIT_FORCE, false, mode);
                    g.SetOrigin(rect[0], rect[1]);
					
                    // The six stats are laid out in two columns and three rows, 17 pixels apart.
                    int[] indexList = new int[] { 0, 1, 2, 3, 4, 5 };
                    g.SetColor(255, 255, 255);
					
                    string str = string.Empty;
                    if (processStep_ == 4)
                    {
                        str = bririlin.unity.util.Language.TranslateText("パラメータがアップした", true);
                    }
                    else if (processStep_ == 6)
                    {
                        // a[8] is the number of levels gained, so the old level is the current
                        // level minus a[8].
                        str = LT("LV <0> → <1>になった", (crew.GetLv() - a[8]) + "\t" + crew.GetLv());
                    }
                    g.DrawString(str, 95, 19, 2);

                    dbgLine = 8;
                    int[] curParam = crew.GetParamPlane();
                    for (int i = 0; i < indexList.Length; i++)
                    {
                        int dx = (i % 2) * TYPE_SOFUKO_SHOP;
                        int dy = (i / 2) * 17;

                        g.SetColor(170, PARAM_BOX_W, 255);
                        apdat_.resWindow_.DrawSeb(g, 23 + dx, TYPE_INFORMATION + dy - 2, 14, indexList[i]);

                        int diff = 0;
                        if (processStep_ == 4)
                        {
                            diff = addParam[i];
                        }
                        else if (processStep_ == 6)
                        {
                            // The level popup shows the current stats minus the snapshot from
                            // Init, so any item stat gain is included as well.
                            diff = curParam[indexList[i]] - param[indexList[i]];
                        }
                        // Stats that did not rise show only their icon, with no number.
                        if (diff <= 0) { continue; }

                        g.SetClip(TYPE_JOB_CHANGE + dx, 30 + dy, 41, 20);
                        // Each number drops into place from an offset of 20 pixels times its
                        // position, so the later stats move further and arrive as the 20 frames
                        // finish.
                        int sinX = bririlin.unity.graph.Graph.Easing((i + 1) * 20, 0, 20, frame_, TYPE_JOB_MASTER);
                        ext.util.Lib.DrawCommaNum(g, diff, TYPE_DEBUG + dx,
                            (TYPE_INFORMATION + dy + sinX), 1, (sbyte)0, (sbyte)1);

                        g.ClearClip();
                    }

                    // The continue prompt blinks only after frame 20, once blink_ has been set.
                    if (blink_ && (int)value1_ / 8 % 2 == 0)
                    {
                        apdat_.resCom_.DrawSeb(g, 179, 100, 20);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any drawing exception is logged with the last dbgLine reached, and the frame is left
            // partly drawn.
            ext.util.Lib.Log("----- err=" + (dbgLine) + "  -----");
            bririlin.unity.util.Log.Info(ex);
        }
    }


    /// <summary>
    /// Stores the character whose job has reached its maximum level; the Pro and Draw methods cast
    /// crew_ to game.Character.
    /// </summary>
    public static SubForm CreateJobMaster(game.Crew c)
    {
        SubForm sub = new SubForm(TYPE_JOB_MASTER);
        sub.crew_ = c;
        return sub;
    }


    private void InitJobMaster()
    {
        // Sets the jingle, then starts event 0, which supplies the resEvent_ graphics that
        // DrawJobMaster uses.
        jingle_ = TYPE_VISIT_CITY_EVENT;
        SetEvent(0);
    }
	

    private bool ProJobMaster()
    {
        formMan_.DrawAllForms();

        if (processStep_ == 0)
        {
            // Step 0 waits for a single press, then opens the master bonus window.
            if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)
               || apdat_.IsPushSoftLabel(3))
            {
                processStep_ = 1;
            }
        }
        else if (processStep_ == 1)
        {
            frame_++;
            // The 20-tick wait stops a press from closing the bonus window before its numbers have
            // finished animating.
            if (20 < frame_)
            {
                if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)
                          || apdat_.IsPushSoftLabel(3))
                {
                    apdat_.eventList_[TYPE_EGG_IN_ITEM_LIST].ExeEvent();

                    ((game.Character)crew_).AddJobMasterBonus();

                    // Mastering the last job pushes the all-job screen before this form is popped.
                    if (apdat_.jobList_.Length <= ((game.Character)crew_).masterJob_.Size())
                    {
                        Push(CreateAllJobMaster((game.Character)crew_));
                    }
                    return Pop();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Draws the job master scene in steps 0 and 1. Step 1 adds the master bonus window on top
    /// after dimming the scene.
    /// </summary>
    private void DrawJobMaster(bririlin.unity.ui.Graphics g)
    {
        if (processStep_ == 0 || processStep_ == 1)
        {
            surface.GameView.AddTouch(4);

            ext.util.Lib.SetCenterOrigin(g);
            game.Character chara2 = (game.Character)crew_;

            apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);

            g.SetColor(255, 255, 255);
            g.DrawString(chara2.GetName(),
                119, 46, 2);

            resEvent_.DrawSeb(g,0, 82);

            apdat_.jobList_[0].DrawSample(g, 0, TYPE_LOGIN_BONUS, 157, 26,
                loopCounter_ % apdat_.resBody_.seb[26].GetMaxFrame());
            apdat_.jobList_[0].DrawSample(g, 0, 210, 157, 27,
                loopCounter_ % apdat_.resBody_.seb[27].GetMaxFrame());

            apdat_.resWindow_.DrawSeb(g, 81, 84, 38);
            chara2.Draw(g,
                    TYPE_BATTLE_OPTION, 153, 0, TYPE_GOOD_BYE,
                    loopCounter_ % apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());
            data.Balloon.DrawFukidashi(g, TYPE_TREASURE_LV_UP_DIALOG,
                 TYPE_BATTLE_OPTION, TYPE_MIGRATION_STATE);

            MyFormBase.DrawMiniBox(g, TYPE_START_GAME, TYPE_MEDAL_BANK, TYPE_GET_TAP_JOY);
            g.SetColor(main.AppData.COLOR_FONT_BLACK);
            g.DrawString(LF("10,-4,+2"),
                chara2.GetJobName(),
                67, 96);

            // The Jp() checks shift these sprites by a few pixels when the language is not
            // Japanese.
            apdat_.resWindow_.DrawSeb(g, TYPE_NEW_GAME_THREAD + (!Jp() ? 6 : 0), TYPE_PICTURE_BOOK_DETAIL + (Jp() ? 0 : 1), 13);
            apdat_.resCom_.DrawSeb(g, 147 + (!Jp() ? 4 : 0), TYPE_PICTURE_BOOK + (Jp() ? 0 : 1), 10);

            // The line announcing the learned skill is drawn only when CheckLearnSKill returns
            // false.
            if (!chara2.CheckLearnSKill())
            {
                apdat_.DrawSubBox(g, 22, 173, 193, 26);
                g.SetColor(255, 255, 255);
                g.DrawString(LT("ｽｷﾙ:<0>を習得!", chara2.GetJob().GetSkillName()),
                    120, 181, 2);
            }
        }
        if (processStep_ == 1)
        {
            surface.GameView.AddTouch(4);
            game.Character chara = (game.Character)crew_;
            data.Job job = chara.GetJob();
            g.SetOrigin(0, 0);
            FillFullAlpha(g);
            int[] rect = DrawMoveWindow(g, bririlin.unity.util.Language.TranslateText("マスターボーナス", true), 0, 190, TYPE_FREE_EDIT_FORCE, frame_, 6, false);
            // Stat rows appear once the window has opened, after 6 frames, and the prompt appears
            // after 20 frames, the same wait that ProJobMaster uses.
            if (6 < frame_)
            {
                g.SetOrigin(rect[0], rect[1]);
               
                int[] indexList = new int[] { 0, 1, 2, 3, 4, 5 };
                for (int i = 0; i < indexList.Length; i++)
                {
                    int dx = (i % 2) * TYPE_SOFUKO_SHOP;
                    int dy = (i / 2) * 17;

                    g.SetColor(170, PARAM_BOX_W, 255);
                    apdat_.resWindow_.DrawSeb(g, 23 + dx, TYPE_INFORMATION + dy - 2, 14, indexList[i]);

                    // Only the stats with a positive master bonus get a number; the easing is the
                    // same as in the experience popup.
                    int diff = (int)job.masterBonus_[indexList[i]];
                    if (diff <= 0) { continue; }

                    g.SetClip(TYPE_JOB_CHANGE + dx, 30 + dy, 41, 20);
                    int sinX = bririlin.unity.graph.Graph.Easing((i + 1) * 20, 0, 20, frame_, TYPE_JOB_MASTER);
                    ext.util.Lib.DrawCommaNum(g, (int)job.masterBonus_[indexList[i]],
                        TYPE_DEBUG + dx, (TYPE_INFORMATION + dy + sinX), 1, (sbyte)0, (sbyte)1);

                    g.ClearClip();
                }

                if (20 < frame_)
                {
                    apdat_.resCom_.DrawSeb(g, 179, 100, 20);
                }
            }
        }
    }


    /// <summary>
    /// Mode 0 keeps the map chip of the ship; modes 1 and 2 below keep ship data instead.
    /// </summary>
    public static SubForm CreatePirateShip(game.map.LandChip shipChip)
    {
        SubForm sub = new SubForm(TYPE_PIRATE_SHIP);
        sub.landChip_ = shipChip;
        sub.mode_ = 0;
        return sub;
    }


    public static SubForm CreatePirateDestroyShip(data.ShipData ship)
    {
        SubForm sub = new SubForm(TYPE_PIRATE_SHIP);
        sub.shipData_ = ship;
        sub.mode_ = 1;
        return sub;
    }


    public static SubForm CreatePirateBattleStart(data.ShipData ship)
    {
        SubForm sub = new SubForm(TYPE_PIRATE_SHIP);
        sub.shipData_ = ship;
        sub.mode_ = 2;
        return sub;
    }


    private void InitPirateShip()
    {
        if (mode_ == 1)
        {
            // Only the destroy-ship mode sets a jingle. Every mode starts event 3.
            jingle_ = TYPE_LOGIN_BONUS;
        }
        SetEvent(3);
    }
	
	
}
}
