/*
 * Runs four wharf screens on a SubForm: a block investment or level-up event, a bar list of crew
 * tiers, a quest list, and an item and equipment shop for buying and selling. Each static Create
 * method passes a number to the SubForm constructor and attaches the WharfArea that the other
 * methods read. Init methods build the working list in ary1_ and set processStep_ or the event
 * text. Pro methods run once per frame: they read keys and soft labels, move through processStep_
 * values, and push or pop forms. Draw methods render from the same shared fields (mode_, select_,
 * frame_, processStep_, ary1_), so those fields must be set before drawing.
 */
namespace form
{
    using data;
    using ext.util;
    using bririlin.unity.secure;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using System;
    using System.Runtime.CompilerServices;
    using game;
    using java.lang;
    using java.util;
    using java;

    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Builds eventText_ for the two block event variants chosen by mode_, then starts the
        /// sound and event 5. In both branches the values are joined with tabs into one string and
        /// passed to StringUtil.Replace with a template. Mode 0 fills template 6 of evMessageList_
        /// with the block name, its unlockLv_ and the count of blockInfo_ entries. Mode 1 fills a
        /// translated level-up template with the city name, the block name, the new level and the
        /// power gained. Any other mode_ leaves eventText_ as it was.
        /// </summary>
        private void InitWharfBlockLvLimit()
        {
            WharfBlock block = this.wharfArea_.GetBlock();
            if (this.mode_ == 0)
            {
                string str2 = this.wharfArea_.GetBlock().name_ + "\t" + block.unlockLv_ + "\t" + block.blockInfo_.Length;
                this.eventText_ = StringUtil.Replace(MyFormBase.apdat_.evMessageList_[6], str2);
            }
            else if (this.mode_ == 1)
            {
                this.wharfArea_.lv_.Add(-1);
                int power = this.wharfArea_.GetPower();
                this.wharfArea_.lv_.Add(1);
                int num2 = this.wharfArea_.GetPower() - power;
                this.eventText_ = Language.TranslateText("<0>の<1>が<br>レベル<2>になりました!<br>勢力 +<3>人", true);
                // The displayed level is the stored value plus one, so a stored 2 is shown as 3.
                // CommaSeparate formats the power gain.
                this.eventText_ = StringUtil.Replace(this.eventText_, MyFormBase.apdat_.player_.currentShip_.GetCity().GetName() + "\t" + this.wharfArea_.GetBlock().name_ + "\t" + (this.wharfArea_.lv_.Get() + 1) + "\t" + main.AppData.CommaSeparate(num2));
            }
            // The sound calls come before SetEvent(5), so they start in the same call that
            // switches to the event.
            MyFormBase.apdat_.PlayBgm(-1);
            MyFormBase.apdat_.PlaySe(0x2c);
            this.SetEvent(5);
        }

        /// <summary>
        /// Per-frame handler for the block event, and it returns true on every path. frame_ counts
        /// frames shown. Input is ignored until frame_ passes 0x11 (17), which is the same count
        /// the text reveal in DrawWharfBlockLvLimit uses. After that, key 0x100000 or soft label 3
        /// closes the event. Without input it closes on its own once frame_ passes 100.
        /// </summary>
        private bool ProWharfBlockLvLimit()
        {
            this.formMan_.DrawAllForms();
            this.frame_++;
            if (0x11 < this.frame_)
            {
                if ((this.canvas_.CheckKeyPulse(0x100000) || MyFormBase.apdat_.IsPushSoftLabel(3)) || (100 < this.frame_))
                {
                    // Pop runs first, and the mode 1 follow-up runs after it. For a level-up,
                    // UpdateWharfShopLv is called after the pop. Event 0x68 runs only when the
                    // area is at max level, because the && short-circuits. If ExeEvent returns
                    // true, the method returns without calling AutoSave. Otherwise AutoSave runs,
                    // and it also runs in mode 0.
                    this.Pop();
                    if (this.mode_ == 1)
                    {
                        MyFormBase.apdat_.player_.UpdateWharfShopLv();
                    }
                    if (((this.mode_ == 1) && this.wharfArea_.IsLvMax()) && MyFormBase.apdat_.eventList_[0x68].ExeEvent())
                    {
                        return true;
                    }
                    MyFormBase.apdat_.AutoSave();
                }
            }
            return true;
        }

        /// <summary>
        /// Draws the block event window. The title shows the block name in mode 0 and a level-up
        /// line in mode 1. It then draws the block image clipped to a window, two animated sample
        /// sprites, and the message box, whose text reveal grows with frame_.
        /// </summary>
        private void DrawWharfBlockLvLimit(Graphics g)
        {
            surface.GameView.AddTouch(4);
            Lib.SetCenterOrigin(g);
            MyFormBase.apdat_.DrawSubBox(g, 13, 0x27, 0xd5, 0x1a);
            g.SetColor(0xff, 0xff, 0xff);
            if (this.mode_ == 0)
            {
                g.DrawString(StringUtil.Replace(Language.TranslateText("<0> へ投資", true), this.wharfArea_.GetBlock().name_), 119f, 46f, 2);
            }
            else if (this.mode_ == 1)
            {
                g.DrawString(Language.TranslateText("レベルアップ!", true), 119f, 46f, 2);
            }
            this.resEvent_.DrawSeb(g, 0f, 82f, 0);
            MyFormBase.apdat_.resWindow_.DrawSeb(g, 81f, 84f, 0x26);
            // The 67x67 clip keeps the block drawing inside its window frame. ClearClip must
            // follow before anything else is drawn.
            g.SetClip(86f, 89f, 67f, 67f);
            this.wharfArea_.GetBlock().Draw(g, 0x58, 0x68);
            g.ClearClip();
            // The animation frame is loopCounter_ modulo the frame count of sprite 0x1a. For
            // example, with 8 frames a loopCounter_ of 21 draws frame 5. The next line does the
            // same with sprite 0x1b.
            MyFormBase.apdat_.jobList_[0].DrawSample(g, 0, 0x25, 0x9d, 0x1a, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[0x1a].GetMaxFrame());
            MyFormBase.apdat_.jobList_[0].DrawSample(g, 0, 0xd2, 0x9d, 0x1b, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[0x1b].GetMaxFrame());
            MyFormBase.apdat_.DrawSubBox(g, 13, 0xa8, 0xd5, 0x42);
            g.SetClip(13f, 168f, 213f, (float) ((0x42 * Lib.GetRatio((long) this.frame_, 0x11L)) / 100L));
            TextLayout.Draw(g, this.eventText_, 13f, 168f, 213f, 66f, Graphics.GetColorOfRGB(0xff, 0xff, 0xff), 4, 0x22);
            MyFormBase.apdat_.resCom_.DrawSeb(g, 215f, 225f, 0x24);
            g.ClearClip();
        }

        /// <summary>
        /// Creates the bar form for the given area. InitWharfShopBar reads wharfArea_ only
        /// indirectly through the shared draw methods.
        /// </summary>
        public static SubForm CreateWharfShopBar(WharfArea area)
        {
            return new SubForm(50) { 
                wharfArea_ = area
            };
        }

        /// <summary>
        /// Builds ary1_ as the list of crew tiers that can be selected, each stored as int[] {tier,
        /// price}, with the highest tier first. It also chooses the starting step: 0 (the two-item
        /// command box) when the player has takeCrews_ entries, otherwise 1 (the tier list
        /// directly).
        /// </summary>
        private void InitWharfShopBar()
        {
            Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("clickhotel");

            MyFormBase.apdat_.player_.UpdateWharfShopLv();
            // The top tier is half of wharfShopLv_[0], except that level 10 maps straight to 6 and
            // every result is capped at 6. For example, level 7 gives tier 3, so the list has 4
            // rows. The cap keeps k at most 6, the last index of the 7-entry price table.
            int wharfShopLv = MyFormBase.apdat_.player_.wharfShopLv_[0] / 2;
            if (MyFormBase.apdat_.player_.wharfShopLv_[0] == 10)
            {
                wharfShopLv = 6;
            }
            if (6 <= wharfShopLv)
            {
                wharfShopLv = 6;
            }
            this.ary1_ = new Vector();
            int[] numArray = new int[] { 2, 3, 5, 7, 10, 20, 30 };
            // Weekly bonus 0x13 scales each price to 90% with integer division, with a floor of 1.
            // The table {2,3,5,7,10,20,30} becomes {1,2,4,6,9,18,27}.
            if (MyFormBase.apdat_.player_.CheckWeeklyBonus(0x13))
            {
                for (int i = 0; i < numArray.Length; i++)
                {
                    numArray[i] = (numArray[i] * 0x5a) / 100;
                    if (numArray[i] < 1)
                    {
                        numArray[i] = 1;
                    }
                }
            }
            for (int k = 0; k <= wharfShopLv; k++)
            {
                this.ary1_.AddElement(new int[] { k, numArray[k] });
            }
            // An exchange sort that orders entries by tier in descending order. Since the entries
            // were added in ascending tier order, the result is the reverse order, so select_ 0 is
            // the highest tier.
            for (int j = 0; j < (this.ary1_.Size() - 1); j++)
            {
                for (int m = this.ary1_.Size() - 1; m > j; m--)
                {
                    int[] numArray2 = (int[]) this.ary1_.ElementAt(j);
                    int[] numArray3 = (int[]) this.ary1_.ElementAt(m);
                    if (numArray2[0] < numArray3[0])
                    {
                        this.ary1_.SetElementAt(numArray3, j);
                        this.ary1_.SetElementAt(numArray2, m);
                    }
                }
            }
            if (0 < MyFormBase.apdat_.player_.takeCrews_.Size())
            {
                this.processStep_ = 0;
            }
            else
            {
                this.processStep_ = 1;
            }
        }

        /// <summary>
        /// Per-frame handler for the bar. Step 0 is the two-choice command box, whose choice is
        /// held in mode_. Step 1 is the tier list. Any other step does nothing and returns true.
        /// </summary>
        private bool ProWharfShopBar()
        {
            this.formMan_.DrawAllForms();
            if (this.processStep_ == 0)
            {
                // If takeCrews_ has become empty while at step 0, the form switches to the list on
                // this frame and skips input.
                if (MyFormBase.apdat_.player_.takeCrews_.Size() <= 0)
                {
                    this.processStep_ = 1;
                    return true;
                }
                if (this.canvas_.CheckKeyRepeat(0x20000) || this.canvas_.CheckKeyRepeat(0x80000))
                {
                    // Keys 0x20000 and 0x80000 both toggle mode_ between 0 and 1, because there
                    // are only two choices.
                    this.mode_ = (this.mode_ + 1) % 2;
                }
                if (this.canvas_.CheckKeyPulse(0x100000))
                {
                    if (this.mode_ == 0)
                    {
                        this.processStep_ = 1;
                        return true;
                    }
                    // Choice 1 pushes either a refusal dialog when IsCrewAddCheck fails, or the
                    // CreateGetOldCrew form. Choice 0 moves to the tier list.
                    if (!MyFormBase.apdat_.player_.IsCrewAddCheck())
                    {
                        return this.Push(MakeDialog(Language.TranslateText("これ以上船員を増やせません", true)));
                    }
                    return this.Push(CreateGetOldCrew());
                }
                if (MyFormBase.apdat_.IsPushSoftLabel(3))
                {
                    return this.Pop();
                }
                return true;
            }
            if (this.processStep_ != 1)
            {
                return true;
            }
            // SlipScrollControl moves select_ within the ary1_ entries. The selected entry's price
            // is compared against research point 1. No points are deducted here. The tier and
            // price are passed to CreateBarSelectNewCrew.
            this.SlipScrollControl(this.ary1_.Size(), 3, 0x36);
            if (this.canvas_.CheckKeyPulse(0x100000))
            {
                int[] numArray = (int[]) this.ary1_.ElementAt(this.select_);
                if (MyFormBase.apdat_.player_.GetResearchPoint(1) < numArray[1])
                {
                    return this.Push(game.Player.CreateLowCostDialog(2, numArray[1]));
                }
                Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("callcrew");
                return this.Push(CreateBarSelectNewCrew(numArray[0], numArray[1]));
            }
            if (!MyFormBase.apdat_.IsPushSoftLabel(3))
            {
                return true;
            }
            // Soft label 3 from the list returns to the command box when takeCrews_ has entries.
            // Otherwise there is no step 0 to return to, so the form pops.
            if (0 < MyFormBase.apdat_.player_.takeCrews_.Size())
            {
                this.processStep_ = 0;
                return true;
            }
            return this.Pop();
        }

        /// <summary>
        /// Draws the command box with mode_ as the cursor at step 0, or the list window for ary1_
        /// at step 1. Any other step draws nothing.
        /// </summary>
        private void DrawWharfShopBar(Graphics g)
        {
            if (this.processStep_ == 0)
            {
                string[] items = new string[] { Language.TranslateText("仲間を集める", true), Language.TranslateText("過去の仲間達", true) };
                this.DrawSubCommandBox(g, Language.TranslateText("酒場", true), items, this.mode_, 0x170000);
            }
            else if (this.processStep_ == 1)
            {
                this.DrawWharfDestSelectListWindow(g, this.wharfArea_, this.ary1_, true);
            }
        }

        /// <summary>
        /// Creates the quest form for the given area. InitWharfQuest reads this area's course_
        /// indices.
        /// </summary>
        public static SubForm CreateWharfQuest(WharfArea area)
        {
            return new SubForm(0x33) { 
                wharfArea_ = area
            };
        }

        /// <summary>
        /// Builds ary1_ as the quest list for the area's course_ indices. Courses with hide_ equal
        /// to 0 are skipped. The remaining courses go into three groups: not cleared; cleared with
        /// infinity_ 0; cleared with infinity_ 1. A cleared course with any other infinity_ value
        /// keeps index 0 and joins the first group. Only the second group is sorted, by lv_ in
        /// descending order. The groups are then appended in order 0, 1, 2, so uncleared courses
        /// come first in course_ order.
        /// </summary>
        private void InitWharfQuest()
        {

            Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("openWharfQuest");

            this.ary1_ = new Vector();
            this.select_ = 0;
            this.value1_ = (XInt) 0;
            int[] course = this.wharfArea_.course_;
            Vector[] vectorArray = new Vector[] { new Vector(), new Vector(), new Vector() };
            for (int j = 0; j < course.Length; j++)
            {
                CourseData data = MyFormBase.apdat_.courseDataList_[course[j]];
                if (data.hide_ != 0)
                {
                    int index = 0;
                    if (!data.IsClear())
                    {
                        index = 0;
                    }
                    else if (data.infinity_ == 0)
                    {
                        index = 1;
                    }
                    else if (data.infinity_ == 1)
                    {
                        index = 2;
                    }
                    vectorArray[index].Add(data);
                }
            }
            // An exchange sort on group 1 that puts the highest lv_ first. For example, levels 3,
            // 7, 5 become 7, 5, 3.
            for (int k = 0; k < (vectorArray[1].Size() - 1); k++)
            {
                for (int m = vectorArray[1].Size() - 1; m > k; m--)
                {
                    CourseData data2 = (CourseData) vectorArray[1].ElementAt(k);
                    CourseData data3 = (CourseData) vectorArray[1].ElementAt(m);
                    if ((int) data2.lv_ < (int) data3.lv_)
                    {
                        vectorArray[1].SetElementAt(data3, k);
                        vectorArray[1].SetElementAt(data2, m);
                    }
                }
            }
            for (int i = 0; i < vectorArray.Length; i++)
            {
                for (int n = 0; n < vectorArray[i].Size(); n++)
                {
                    this.ary1_.Add(vectorArray[i].ElementAt(n));
                }
            }
            this.SetEvent(6);
        }

        private bool ProWharfQuest()
        {

            if (this.ary1_.Size() <= 0)
            {
                this.Push(MakeDialog(Language.TranslateText("クエストが<br>発見されていません", true)));
                return this.Pop();
            }
            if (this.dialog_ != null)
            {
                int result = this.dialog_.result_;
                this.dialog_ = null;
                if (result == 0)
                {
                    CourseData data = (CourseData) this.ary1_.ElementAt(this.select_);
                    // The cost is checked again before anything is spent. costType_ 0 uses
                    // research point 0 and costType_ 1 uses stamina. Any other cost type is
                    // neither checked nor charged.
                    if ((int) data.costType_ == 0)
                    {
                        if (MyFormBase.apdat_.player_.GetResearchPoint(0) < data.GetCost())
                        {
                            return this.Push(game.Player.CreateLowCostDialog(1, data.GetCost()));
                        }
                    }
                    else if (((int) data.costType_ == 1) && (MyFormBase.apdat_.player_.GetStamina() < data.GetCost()))
                    {
                        return this.Push(game.Player.CreateLowCostDialog(3, data.GetCost()));
                    }
                    // At least one search-force member is required. The check for a living member
                    // only blocks departure when event flag 4 is set. Without that flag, a force
                    // whose members are all dead can still leave.
                    Vector vector = MyFormBase.apdat_.player_.GetSearceForce(false);
                    if (vector.Size() <= 0)
                    {
                        return this.Push(MakeDialog(Language.TranslateText("クエストメンバーがいません", true)));
                    }
                    bool flag = false;
                    for (int i = 0; i < vector.Size(); i++)
                    {
                        if (!((Human) vector.ElementAt(i)).crew_.IsDead())
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (MyFormBase.apdat_.player_.CheckEventFlag(4) && !flag)
                    {
                        return this.Push(MakeDialog(Language.TranslateText("メンバー全員が大ケガで\n出発できません", true)));
                    }
                    Vector ary = MyFormBase.apdat_.player_.GetForce();
                    // Each searchForceIndex_ entry names a group in GetForce(). Lib.CheckLength
                    // guards the index before that group is removed from battle duty, so a stale
                    // index is skipped.
                    for (int j = 0; j < MyFormBase.apdat_.player_.searchForceIndex_.Size(); j++)
                    {
                        int index = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(j)[0];
                        if (Lib.CheckLength(ary, index))
                        {
                            MyFormBase.apdat_.player_.RemoveBattleGroup((Vector) ary.ElementAt(index));
                        }
                    }
                    // The cost is deducted only after all checks pass. The stamina path also sends
                    // a play-data log record with the cost, the remaining stamina and the course
                    // name.
                    if ((int) data.costType_ == 0)
                    {
                        MyFormBase.apdat_.player_.AddResearchPoint(0, 0, -data.GetCost());
                    }
                    else if ((int) data.costType_ == 1)
                    {
                        MyFormBase.apdat_.player_.UseStamina(data.GetCost());
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerMoney("Wharf", data.GetCost().ToString(), MyFormBase.apdat_.player_.GetStamina().ToString(), "5", data.name_, "2");
                    }
                    // GoSearchArea is called before Pop. The departure event form is pushed last,
                    // and its result is returned.
                    MyFormBase.apdat_.player_.GoSearchArea(data);
                    this.Pop();
                    return this.Push(CreateDepartureEvent(data.name_));
                }
            }
            // Only step 0 handles list input. Confirming a cleared course with infinity_ 1 does
            // nothing.
            if (this.processStep_ == 0)
            {
                this.SlipScrollControl(this.ary1_.Size(), 3, 0x36);
                if (this.canvas_.CheckKeyPulse(0x100000))
                {
                    CourseData data2 = (CourseData) this.ary1_.ElementAt(this.select_);
                    if ((data2.infinity_ == 1) && data2.IsClear())
                    {
                        return true;
                    }
                    // Checks run in a fixed order: a pending area-change form, then the rank lock
                    // (event 0x6c), then the cost. If an earlier check fires, the later ones are
                    // not evaluated on that frame.
                    SubForm form = MyFormBase.apdat_.player_.CheckChangeEventArea();
                    if (form != null)
                    {
                        return this.Push(form);
                    }
                    if (data2.IsRankLock())
                    {
                        MyFormBase.apdat_.eventList_[0x6c].ExeEvent();
                        return true;
                    }
                    if ((int) data2.costType_ == 0)
                    {
                        if (MyFormBase.apdat_.player_.GetResearchPoint(0) < data2.GetCost())
                        {
                            return this.Push(game.Player.CreateLowCostDialog(1, data2.GetCost()));
                        }
                    }
                    else if (((int) data2.costType_ == 1) && (MyFormBase.apdat_.player_.GetStamina() < data2.GetCost()))
                    {
                        return this.Push(game.Player.CreateLowCostDialog(3, data2.GetCost()));
                    }
                    // Event 0xb3 runs at most until CheckEvent reports it. It runs only when there
                    // is more than one force and more than one battle force line.
                    if ((1 < MyFormBase.apdat_.player_.GetForce().Size()) && (1 < MyFormBase.apdat_.player_.GetBattleForceLineNum()))
                    {
                        if (!MyFormBase.apdat_.eventList_[0xb3].CheckEvent())
                        {
                            MyFormBase.apdat_.eventList_[0xb3].ExeEvent();
                        }
                    }
                    this.dialog_ = CreateEditQuestForce(data2.name_, Language.TranslateText("出発", true), true, true);
                    return this.Push(this.dialog_);
                }
                if (MyFormBase.apdat_.IsPushSoftLabel(3))
                {
                    return this.Pop();
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Draws the quest list, with the selection shown as active when processStep_ is 0. Unless
        /// GameDefines.ISForShenHe is set, it also draws a 240-pixel-wide banner from three nested
        /// filled bars. On the banner is a centered line naming today's active attribute, with its
        /// icon and a colour tag.
        /// </summary>
        private void DrawWharfQuest(Graphics g)
        {
            this.DrawWharfDestSelectListWindow(g, this.wharfArea_, this.ary1_, this.processStep_ == 0);
            if (!GameDefines.ISForShenHe)
            {
                Lib.SetCenterOrigin(g);
                g.SetColor(0xcf, 0x9f, 0x53);
                g.FillRect(0f, 0f, 240f, 18f);
                g.SetColor(0xff, 0xfb, 0xd6);
                g.FillRect(0f, 1f, 240f, 16f);
                g.SetColor(0xff, 0xf6, 0x9f);
                g.FillRect(0f, 2f, 240f, 14f);
                int idx = EnemyModel.GetActiveAttribute();
                int[] numArray = EnemyModel.ATTRIBUTE_STR_COLOR_LIST[idx];
                string str = Language.TranslateText("今日は", true);
                string str2 = Language.TranslateText(EnemyModel.ATTRIBUTE_STR_LIST[idx], true);
                // The attribute name is wrapped in a <co=r,g,b> tag that uses the RGB triple from
                // ATTRIBUTE_STR_COLOR_LIST. The closing tag comes from the translated suffix.
                string str3 = "<co=" + numArray[0] + "," + numArray[1] + "," + numArray[2] + ">" + str2.Trim() + Language.TranslateText("</co>属性の強さ25%UP", true);
                int num = Lib.TagStringWidth(g, str, string.Empty);
                int num2 = Lib.TagStringWidth(g, str3, string.Empty);
                // The total width is the first text, a 2-pixel gap, the 12-pixel icon, another
                // 2-pixel gap and the tagged text. If the text widths are 40 and 100, the total is
                // 156, x starts at (240-156)/2 = 42, the icon is at 84 and the second text is at
                // 98.
                int num3 = num + 2 + 12 + 2 + num2;
                int x = (240 - num3) / 2;
                int y = 3;
                g.SetColor(main.AppData.COLOR_FONT_BLACK);
                g.DrawString2(str, (float) x, (float) y);
                x += num + 2;
                EnemyModel.DrawIcon(g, x, y, idx);
                x += 14;
                g.DrawString2(str3, (float) x, (float) y);
            }
        }

        /// <summary>
        /// Creates the item shop form for the given area. SetShopList reads the shop type of this
        /// area's block.
        /// </summary>
        public static SubForm CreateWharfItem(WharfArea area)
        {
            return new SubForm(0x34) { 
                wharfArea_ = area
            };
        }

        /// <summary>
        /// Fills ary2_ with every entry from the groups that GetFriendList returns, except group
        /// index 2. The flat list is what the detail form pushed from the shop lists receives.
        /// UpdateWharfShopLv runs here, before any SetShopList call in ProWharfShopItem reads
        /// wharfShopLv_.
        /// </summary>
        private void InitWharfShopItem()
        {
            this.ary2_ = new Vector();
            Vector[] vectorArray = this.GetFriendList();
            for (int i = 0; i < vectorArray.Length; i++)
            {
                if (i != 2)
                {
                    for (int j = 0; j < vectorArray[i].Size(); j++)
                    {
                        this.ary2_.AddElement(vectorArray[i].ElementAt(j));
                    }
                }
            }
            MyFormBase.apdat_.player_.UpdateWharfShopLv();
        }

        /// <summary>
        /// Returns entries of the form object[] {int[] {tag}, data}. Tag 0 means EquipData and tag
        /// 1 means ItemData; new int[1] holds a 0. ProWharfShopItem casts using this tag. For
        /// buying, a block shopType_ of 1 lists items, and any other value lists equipment with the
        /// same shopType_. Either way, an entry is listed only when its shopLv_ is not -1 and is at
        /// most wharfShopLv_[shopType]. For example, at shop level 3, shopLv_ 2 is listed and 4 is
        /// not. For selling, every owned equipment comes first, then every owned item.
        /// </summary>
        private Vector SetShopList(bool buy)
        {
            Vector vector = new Vector();
            if (buy)
            {
                int shopType = this.wharfArea_.GetBlock().shopType_;
                if (shopType == 1)
                {
                    for (int j = 0; j < MyFormBase.apdat_.itemList_.Length; j++){
                        ItemData data = MyFormBase.apdat_.itemList_[j];
                        if (data.shopLv_ != -1)
                        {
                            if (MyFormBase.apdat_.player_.wharfShopLv_[shopType] >= data.shopLv_)
                            {
                                vector.AddElement(new object[] { new int[] { 1 }, data });
                            }
                        }
                    }
                    return vector;
                }
                for (int i = 0; i < MyFormBase.apdat_.equipList_.Length; i++)
                {
                    EquipData data2 = MyFormBase.apdat_.equipList_[i];
                    if ((int) data2.shopType_ == shopType)
                    {
                        if ((int) data2.shopLv_ != -1)
                        {
                            if (MyFormBase.apdat_.player_.wharfShopLv_[shopType] >= (int) data2.shopLv_)
                            {
                                vector.AddElement(new object[] { new int[1], data2 });
                            }
                        }
                    }
                }
                return vector;
            }
            for (int k = 0; k < MyFormBase.apdat_.equipList_.Length; k++)
            {
                EquipData data3 = MyFormBase.apdat_.equipList_[k];
                if (data3.GetNum() > 0)
                {
                    vector.AddElement(new object[] { new int[1], data3 });
                }
            }
            for (int l = 0; l < MyFormBase.apdat_.itemList_.Length; l++)
            {
                ItemData data4 = MyFormBase.apdat_.itemList_[l];
                if (data4.GetNum() > 0)
                {
                    vector.AddElement(new object[] { new int[] { 1 }, data4 });
                }
            }
            return vector;
        }

        /// <summary>
        /// Per-frame handler for the shop. The steps are: 0 for the buy/sell menu, 1 for the buy
        /// list, 2 for the sell list, 3 for the buy quantity and 4 for the sell quantity. A
        /// non-empty text_ is cleared once value1_ passes 20 frames. value4_ counts down each frame
        /// and is held at 0. It is set to 20 after each purchase or sale, along with value5_ (the
        /// quantity) and value6_ (the row).
        /// </summary>
        private bool ProWharfShopItem()
        {
            this.formMan_.DrawAllForms();
            if (this.text_ != null)
            {
                if (0 < StringEx.Length(this.text_))
                {
                    this.value1_++;
                    if (20 < (int) this.value1_)
                    {
                        this.value1_ = (XInt) 0;
                        this.text_ = null;
                    }
                }
            }
            this.value4_--;
            if ((int) this.value4_ < 0)
            {
                this.value4_ = (XInt) 0;
            }
            switch (this.processStep_)
            {
                case 0:
                    // At the menu, select_ is reset to 0 before the list is rebuilt, so the cursor
                    // always starts at the top row. Choosing to sell with nothing owned shows a
                    // dialog and leaves the step at 0.
                    this.SetSoftLabel(0, 3);
                    if (this.canvas_.CheckKeyRepeat(0x20000) || this.canvas_.CheckKeyRepeat(0x80000))
                    {
                        this.mode_ = (this.mode_ + 1) % 2;
                    }
                    if (this.canvas_.CheckKeyPulse(0x100000))
                    {
                        this.select_ = 0;
                        if (this.mode_ == 0)
                        {
                            this.processStep_ = 1;
                            this.ary1_ = this.SetShopList(true);
                        }
                        else
                        {
                            this.ary1_ = this.SetShopList(false);
                            if (this.ary1_.Size() <= 0)
                            {
                                return this.Push(MakeDialog(Language.TranslateText("売るものがありません", true)));
                            }
                            this.processStep_ = 2;
                        }
                        return false;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(3))
                    {
                        return this.Pop();
                    }
                    break;

                case 1:
                    this.SetSoftLabel(0x1f, 3);
                    this.SlipScrollControl(this.ary1_.Size(), 5, 0x16);
                    if (this.canvas_.CheckKeyPulse(0x100000))
                    {
                        // The tag in objArray2[0] decides the cast. Result 1 means the money is
                        // short. Result 2 means the cap is reached: equipment checks GetNum()+1
                        // against GetMaxNum(), so owning 9 of a maximum of 9 blocks the purchase,
                        // while items use AddCheck(1). A passing entry opens the quantity step
                        // with quantity 1 and focus 0.
                        object[] objArray2 = (object[]) this.ary1_.ElementAt(this.select_);
                        int num4 = ((int[]) objArray2[0])[0];
                        int index = -1;
                        int num6 = 0;
                        if (num4 == 0)
                        {
                            EquipData data = (EquipData) objArray2[1];
                            if (MyFormBase.apdat_.player_.GetMoney() < data.GetBuyPrice())
                            {
                                index = 1;
                            }
                            else if (data.GetMaxNum() < (data.GetNum() + 1))
                            {
                                index = 2;
                            }
                            else
                            {
                                index = 0;
                                num6 = data.GetBuyPrice();
                            }
                        }
                        else if (num4 == 1)
                        {
                            ItemData data2 = (ItemData) objArray2[1];
                            if (MyFormBase.apdat_.player_.GetMoney() < data2.GetBuyPrice())
                            {
                                index = 1;
                            }
                            else if (!data2.AddCheck(1))
                            {
                                index = 2;
                            }
                            else
                            {
                                index = 0;
                                num6 = data2.GetBuyPrice();
                            }
                        }
                        if (index == 0)
                        {
                            this.processStep_ = 3;
                            this.value2_ = (XInt) 1;
                            this.value3_ = (XInt) 0;
                            return true;
                        }
                        if (index == 1)
                        {
                            this.SetShopFukidashi(Language.TranslateText("お金が足りないよ", true));
                        }
                        else if (index == 2)
                        {
                            this.SetShopFukidashi(Language.TranslateText("これ以上持てないよ", true));
                        }
                        break;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(3))
                    {
                        this.processStep_ = 0;
                        return true;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(0x1f))
                    {
                        return this.Push(CreateFriendParamDetail(1, this.ary2_, 0));
                    }
                    break;

                case 2:
                    if (this.dialog_ != null)
                    {
                        this.dialog_ = null;
                        this.ary1_ = this.SetShopList(false);
                        if (this.ary1_.Size() <= 0)
                        {
                            this.processStep_ = 0;
                            return this.Push(MakeDialog(Language.TranslateText("売るものがありません", true)));
                        }
                    }
                    this.SetSoftLabel(0x1f, 3);
                    this.SlipScrollControl(this.ary1_.Size(), 5, 0x16);
                    if (this.canvas_.CheckKeyPulse(0x100000))
                    {
                        object[] objArray3 = (object[]) this.ary1_.ElementAt(this.select_);
                        int num7 = ((int[]) objArray3[0])[0];
                        // The sell list is not rebuilt after a sale, so a row can remain at zero
                        // owned. That row is refused here with a speech balloon.
                        string text = Language.TranslateText("所持していないよ", true);
                        bool flag = true;
                        if (num7 == 0)
                        {
                            EquipData data3 = (EquipData) objArray3[1];
                            flag = 0 < data3.GetNum();
                        }
                        else if (num7 == 1)
                        {
                            ItemData data4 = (ItemData) objArray3[1];
                            flag = 0 < data4.GetNum();
                        }
                        if (!flag)
                        {
                            this.SetShopFukidashi(text);
                            return true;
                        }
                        this.value2_ = (XInt) 1;
                        this.value3_ = (XInt) 0;
                        this.processStep_ = 4;
                        return true;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(3))
                    {
                        this.processStep_ = 0;
                        return true;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(0x1f))
                    {
                        this.dialog_ = CreateFriendParamDetail(1, this.ary2_, 0);
                        return this.Push(this.dialog_);
                    }
                    break;

                // Buy quantity step. value2_ is the quantity and value3_ is the focus: 0 for the
                // quantity and 1 for confirm, toggled by key 0x20000 or 0x80000.
                case 3:
                {
                    if (this.canvas_.CheckKeyRepeat(0x20000) || this.canvas_.CheckKeyRepeat(0x80000))
                    {
                        this.value3_ = (XInt) (((int) this.value3_ + 1) % 2);
                    }
                    object[] objArray4 = (object[]) this.ary1_.ElementAt(this.select_);
                    int num = ((int[]) objArray4[0])[0];
                    int price = 0;
                    int num9 = 0;
                    int maxNum = 0;
                    if (num == 0)
                    {
                        EquipData data5 = (EquipData) objArray4[1];
                        price = data5.GetBuyPrice();
                        num9 = data5.GetNum();
                        maxNum = data5.GetMaxNum();
                    }
                    else if (num == 1)
                    {
                        ItemData data6 = (ItemData) objArray4[1];
                        price = data6.GetBuyPrice();
                        num9 = data6.GetNum();
                        maxNum = data6.GetMaxNum();
                    }
                    // Key 0x10000 lowers the quantity, with a floor of 1. Key 0x40000 raises it
                    // only while the total price fits the money and the owned count plus the
                    // quantity stays within maxNum. With price 150, money 500, 3 owned and a
                    // maximum of 5, the quantity can reach 2 but not 3.
                    if (((int) this.value3_) == 0)
                    {
                        if (this.canvas_.CheckKeyRepeat(0x10000))
                        {
                            this.value2_--;
                            if ((int) this.value2_ < 1)
                            {
                                this.value2_ = (XInt) 1;
                            }
                        }
                        else if (this.canvas_.CheckKeyRepeat(0x40000))
                        {
                            if (((price * ((int) this.value2_ + 1)) <= MyFormBase.apdat_.player_.GetMoney()) && ((((int) this.value2_ + 1) + num9) <= maxNum))
                            {
                                this.value2_++;
                            }
                        }
                        else if (this.canvas_.CheckKeyPulse(0x100000))
                        {
                            // The same key press that moves focus to confirm does not buy, because
                            // the else-if below is skipped on that frame, so a second press is
                            // needed.
                            this.value3_ = (XInt) 1;
                        }
                    }
                    else if ((((int) this.value3_) == 1) && this.canvas_.CheckKeyPulse(0x100000))
                    {
                        // The money is reduced by quantity times price through AddMoney with type
                        // 2. Then the stock is increased and the form returns to the buy list with
                        // select_ kept.
                        MyFormBase.apdat_.player_.AddMoney(2, -(int) this.value2_ * price);
                        if (num == 0)
                        {
                            EquipData data7 = (EquipData) objArray4[1];
                            data7.Add((int) this.value2_);
                        }
                        else if (num == 1)
                        {
                            ItemData data8 = (ItemData) objArray4[1];
                            data8.Add((int) this.value2_);
                        }
                        this.value4_ = (XInt) 20;
                        this.value5_ = this.value2_;
                        this.value6_ = (XInt) this.select_;
                        MyFormBase.apdat_.PlaySe(0x18);
                        this.processStep_ = 1;
                        return true;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(3))
                    {
                        this.processStep_ = 1;
                        return true;
                    }
                    break;
                }

                // Sell quantity step. Unlike buying, the quantity wraps: below 1 it jumps to the
                // owned count, and above that count it returns to 1. With 4 owned, pressing
                // 0x10000 at 1 gives 4, and pressing 0x40000 at 4 gives 1.
                case 4:
                {
                    object[] objArray5 = (object[]) this.ary1_.ElementAt(this.select_);
                    int num = ((int[]) objArray5[0])[0];
                    int num10 = 0;
                    int num11 = 0;
                    if (num == 0)
                    {
                        EquipData data9 = (EquipData) objArray5[1];
                        num10 = data9.GetSalePrice();
                        num11 = data9.GetNum();
                    }
                    else if (num == 1)
                    {
                        ItemData data10 = (ItemData) objArray5[1];
                        num10 = data10.GetSalePrice();
                        num11 = data10.GetNum();
                    }
                    if (this.canvas_.CheckKeyRepeat(0x20000) || this.canvas_.CheckKeyRepeat(0x80000))
                    {
                        this.value3_ = (XInt) (((int) this.value3_ + 1) % 2);
                    }
                    if (((int) this.value3_) == 0)
                    {
                        if (this.canvas_.CheckKeyRepeat(0x10000))
                        {
                            this.value2_--;
                            if ((int) this.value2_ < 1)
                            {
                                this.value2_ = (XInt) num11;
                            }
                        }
                        else if (this.canvas_.CheckKeyRepeat(0x40000))
                        {
                            this.value2_++;
                            if (num11 < (int) this.value2_)
                            {
                                this.value2_ = (XInt) 1;
                            }
                        }
                        else if (this.canvas_.CheckKeyPulse(0x100000))
                        {
                            this.value3_ = (XInt) 1;
                        }
                    }
                    else if ((((int) this.value3_) == 1) && this.canvas_.CheckKeyPulse(0x100000))
                    {
                        // The sale adds quantity times GetSalePrice and removes that many from
                        // stock. Then the form returns to the sell list. The list is not rebuilt
                        // there because dialog_ is still null.
                        MyFormBase.apdat_.player_.AddMoney(2, (int) this.value2_ * num10);
                        if (num == 0)
                        {
                            EquipData data11 = (EquipData) objArray5[1];
                            data11.Add(-(int) this.value2_);
                        }
                        else if (num == 1)
                        {
                            ItemData data12 = (ItemData) objArray5[1];
                            data12.Add(-(int) this.value2_);
                        }
                        MyFormBase.apdat_.PlaySe(20);
                        this.value4_ = (XInt) 20;
                        this.value5_ = this.value2_;
                        this.value6_ = (XInt) this.select_;
                        this.processStep_ = 2;
                        return true;
                    }
                    if (MyFormBase.apdat_.IsPushSoftLabel(3))
                    {
                        this.processStep_ = 2;
                        return true;
                    }
                    break;
                }
            }
            // Every case that does not return earlier ends here with true after its break.
            return true;
        }
    }
}
