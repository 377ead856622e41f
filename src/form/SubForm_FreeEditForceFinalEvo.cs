/*
 * Implements three sub-form screens: free editing of a battle lineup, an in-battle item list, and
 * selection of a monster for final evolution. Each screen follows the same pattern: a static
 * Create method sets the screen type and its input (the battle or a monster vector), Init fills or
 * sorts ary1_, Pro reads input every tick and returns the result of Push or Pop, and Draw renders
 * and registers the touch regions. The screens share the form's fields focus_, select_,
 * processStep_, scrollValue_, camY_, value1_, value3_ and ary1_. A dialog pushed and kept in
 * dialog_ is read on a later Pro call: its type_ and result_ are taken and the field is cleared.
 */
using UnityEngine;
using java.lang;
using java.util;
using ext.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using main;
using data;
using game;
using cfg;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
        private bool ProFreeEditForce()
        {
            formMan_.DrawAllForms();

            // The lineup is an int array whose entries are indices into data.GetForce(), and num
            // is the number of rows per column. DrawFreeEditForce repeats this exact choice, so
            // both methods must pick the same array and num, or the cursor and the drawn slots
            // will not line up.
            int[] force = null;
            int num = apdat_.player_.GetBattleForceLineNum();
            ForceEditData data = ForceEditData.GetInstance();
            if (mode_ == 0)
            {
                force = data.questForce_;
            }
            else
            {
                num = 4;
                force = data.pirateForce_[0];
            }

            // Slots are laid out column by column with num rows each, and columns are drawn right
            // to left because x is negated in the draw code. That is why left adds num (next
            // column) and right subtracts it, while up and down step one slot within the flat
            // index.
            if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
            {
                focus_ += num;
            }
            else if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
            {
                focus_ -= num;
            }
            else if (canvas_.CheckKeyRepeat(Def.KY_UP))
            {
                focus_++;
            }
            else if (canvas_.CheckKeyRepeat(Def.KY_DOWN))
            {
                focus_--;
            }

            // Wrapping uses the flat index, not the column. Example: 9 slots with num 3 and focus_
            // 7: left gives 10, which is past 8, so focus_ becomes 0. With an empty array focus_
            // ends at -1, and the CheckLength guards below then block selection.
            if (focus_ < 0)
            {
                focus_ = force.Length - 1;
            }
            if (force.Length - 1 < focus_)
            {
                focus_ = 0;
            }

            // Step 0 picks the first slot of a swap or opens dialogs and lists. Step 1 picks the
            // slot to swap with.
            if (processStep_ == 0)
            {
                // A type-1 dialog with result 0 clears the edit data, passing true for the quest
                // lineup (mode_ 0). The other two handled dialog types both rebuild the data
                // through data.Init().
                if (dialog_ != null)
                {
                    int result = dialog_.result_;
                    int type = dialog_.type_;
                    dialog_ = null;
                    if (type == 1)
                    {
                        if (result == 0)
                        {
                            ForceEditData.GetInstance().Clear(mode_ == 0);
                        }
                    }
                    else if (type == 16)
                    {
                        data.Init();
                    }
                    else if (type == 15)
                    {
                        data.Init();
                    }
                }
                SetSoftLabel(52, 3);
                if (canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    // select_ keeps the first slot, so that step 1 can swap it with whatever
                    // focus_ points at when the action key is pressed again.
                    if (Lib.CheckLength(force, focus_))
                    {
                        select_ = focus_;
                        processStep_ = 1;
                    }
                }
                else if (apdat_.IsPushSoftLabel(52))
                {
                    dialog_ = MakeDialog(Language.TranslateText("隊列を初期化します", true), BUTTONSTR_HAI_IIE);
                    return Push(dialog_);
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    return Pop();
                }
                else if (canvas_.CheckKeyPulse(1) && Lib.CheckLength(force, focus_))
                {
                    // force[focus_] is an index into GetForce(). Only Character crews get the
                    // parameter detail dialog, which is built from a one-element vector holding
                    // the crew's human_; other crew types do nothing on this key.
                    SearchFighter fighter = data.GetForce().ElementAt(force[focus_]);
                    if (fighter.crew_ is Character)
                    {
                        Vector human_s = new Vector();
                        human_s.Add(fighter.crew_.human_);
                        dialog_ = CreateFriendParamDetail(1, human_s, 0);
                        return Push(dialog_);
                    }
                }
                else if (canvas_.CheckKeyPulse(2))
                {
                    // The monster list opens only if at least one member of the player's search
                    // force is a Character for which IsMonsterMaster() returns true. The loop
                    // stops at the first match; without one, a plain message dialog is pushed
                    // instead.
                    Vector vec = apdat_.player_.GetSearceForce(false);
                    bool b = false;
                    for (int i = 0; i < vec.Size(); i++)
                    {
                        Human human = (Human)vec.ElementAt(i);
                        if (human.crew_ is Character)
                        {
                            if (((Character)human.crew_).IsMonsterMaster())
                            {
                                b = true;
                                break;
                            }
                        }
                    }
                    if (b)
                    {
                        dialog_ = CreateMonsterList();
                        return Push(dialog_);
                    }
                    return Push(MakeDialog(Language.TranslateText("魔物使いがいません", true)));
                }
            }
            else if (processStep_ == 1)
            {
                SetSoftLabel(0, 3);
                if (canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    // Swaps the two slot entries in place, so the change goes straight into the
                    // ForceEditData array. No range check is needed because the wrap above keeps
                    // focus_ in range, and step 1 can only be reached with a valid select_.
                    // Choosing the same slot leaves the array unchanged.
                    int w = force[focus_];
                    force[focus_] = force[select_];
                    force[select_] = w;
                    processStep_ = 0;
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    // Cancel returns to step 0 and leaves the array untouched.
                    processStep_ = 0;
                }
            }
            return true;
        }
        private void DrawFreeEditForce(Graphics g)
        {
            // Everything below is drawn relative to the center origin set here, including the
            // touch regions and the absolute offsets such as 180 and 120f.
            Lib.SetCenterOrigin(g);

            if (mode_ == 0)
            {
                Lib.DrawScaleSeb(g, resEvent_, 120f, 37f, 1, 0, 1.2f, 1.2f);
            }
            else
            {
                Lib.DrawScaleSeb(g, resEvent_, 120f, -3f, 1, 0, 1.2f, 1.5f);
            }

            // Must match the array and num chosen in ProFreeEditForce, because focus_ and select_
            // are flat indices into this same array.
            int[] force = null;
            int num = apdat_.player_.GetBattleForceLineNum();
            ForceEditData data = ForceEditData.GetInstance();
            if (mode_ == 0)
            {
                force = data.questForce_;
            }
            else
            {
                num = 4;
                force = data.pirateForce_[0];
            }

            Vector<SearchFighter> vec = data.GetForce();

            //海賊フォーム
            if (mode_ == 1 && apdat_.player_.currentShip_ != null)
            {
                // Draws the entries of pirateForce_[1] from right to left, each with a cannon. The
                // cannon comes from the current ship's cannonID_ when that index is inside
                // cannonList_, and from cannonList_[0] otherwise.
                for (int i = data.pirateForce_[1].Length - 1; 0 <= i; i--)
                {
                    SearchFighter fighter = vec.ElementAt(data.pirateForce_[1][i]);
                    int x = 180 - i * TYPE_OPEN_LAND_AREA;
                    int y = TYPE_VISIT_CITY_EVENT;
                    fighter.crew_.Draw(g, x, y + 20, 0, fighter.crew_ is Character ? TYPE_GOOD_BYE : 2, 0);
                    Cannon cannon = apdat_.cannonList_[0];
                    if (Lib.CheckLength(apdat_.cannonList_, apdat_.player_.currentShip_.GetShip().cannonID_))
                    {
                        cannon = apdat_.cannonList_[apdat_.player_.currentShip_.GetShip().cannonID_];
                    }
                    cannon.Draw(g, x + 24, y + 20, true, -1);
                }
            }

            //隊列表示
            int iconSpaceW = TYPE_PRIZON_CREW_LIST;
            // force.Length / num is the column count. With six or more columns the spacing drops
            // to 30, and 4 pixels of gap are then added in either case.
            if (6 <= force.Length / num)
            {
                iconSpaceW = 30;
            }
            iconSpaceW += 4;

            int dx = 0;
            int dy = 0;
            SearchFighter drawFramFighter = null;
            // (loopCounter_ / 12) % 2 switches between 0 and 1 every 12 ticks. It is scaled to a
            // 3-pixel bob in step 0 and a 1-pixel bob in step 1.
            int touchAnim = (loopCounter_ / 12) % 2 * (processStep_ != 1 ? 3 : 1);

            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int maxX = int.MinValue;
            int maxY = int.MinValue;
            // This first pass only measures the bounding box of all slot positions so the grid can
            // be centered. Slot i goes to column a = i / num and row b = i % num, with x = -a*w -
            // b*w/num and y = -24*b. Example: num 3, w 34, i 5 gives a 1, b 2, x = -34 - 68/3 =
            // -56 and y = -48. Each row is shifted left, which staggers the grid.
            for (int i = force.Length - 1; 0 <= i; i--)
            {
                int a = (i / num);
                int b = (i % num);
                int x = (a * iconSpaceW * -1) + (b * iconSpaceW / num * -1);
                int y = b * -24;
                if (x < minX) { minX = x; }
                if (y < minY) { minY = y; }
                if (maxX < x) { maxX = x; }
                if (maxY < y) { maxY = y; }
            }
            // Slot 0 sits at the maximum x and y (0), so adding half the span moves the middle of
            // the grid onto the base offset.
            int ox = TYPE_BATTLE_OPTION + (maxX - minX) / 2;
            int oy = TYPE_GET_TAP_JOY + (maxY - minY) / 2;

            // Draws the crew of every slot and remembers the position of the focused slot for the
            // cursor and the info boxes. In step 1 the selected slot is left empty here, because
            // that fighter is drawn lifted at the cursor below. OR-ing i into the id gives each
            // slot its own touch region.
            for (int i = force.Length - 1; 0 <= i; i--)
            {
                int a = (i / num);
                int b = (i % num);
                SearchFighter fighter = vec.ElementAt(force[i]);
                int x = (a * iconSpaceW * -1) + (b * iconSpaceW / num * -1) + ox;
                int y = b * -24 + oy;
                if (focus_ == i)
                {
                    drawFramFighter = fighter;
                    dx = x;
                    dy = y;
                }
                bool b2 = true;
                if (processStep_ == 1 && select_ == i)
                {
                    b2 = false;
                }

                if (b2)
                {
                    fighter.crew_.Draw(g, x, y, 0, 
                        fighter.crew_ is Character ? TYPE_GOOD_BYE : 2, 0);
                }
                AddTouch(g, x - 15, y - 22, 30, 22, Camera(1441792 | i, 0));
            }

            // A separate pass so that this overlay sprite lands on top of every crew sprite,
            // including those of neighbouring slots that overlap.
            for (int i = force.Length - 1; 0 <= i; i--)
            {
                int a = (i / num);
                int b = (i % num);
                int x = (a * iconSpaceW * -1) + (b * iconSpaceW / num * -1) + ox;
                int y = b * -24 + oy;
                apdat_.resGame_.DrawSeb(g, x, y, 10, 1);
            }

            //海賊フォーム
            if (mode_ == 1 && apdat_.player_.currentShip_ != null)
            {
                for (int i = data.pirateForce_[1].Length - 1; 0 <= i; i--)
                {
                    int x = 180 - i * TYPE_OPEN_LAND_AREA;
                    int y = TYPE_VISIT_CITY_EVENT;
                    apdat_.resGame_.DrawSeb(g, x, y + 20, 10, 0);
                    if (processStep_ == 0)
                    {
                        // The pirateForce_[1] slots can only be touched in step 0, not while a
                        // swap is in progress.
                        AddTouch(g, x - 15, y - 22, 30, 22, Camera(2490368 | i, 1));
                    }
                }
            }

            if (processStep_ == 0)
            {
                apdat_.resCom_.DrawSeb(g, dx, dy - 22 + touchAnim, 2);
            }
            else if (processStep_ == 1)
            {
                // Draws the fighter from select_ at the current focus_ position, raised 8 pixels
                // and bobbing. Together with the skip in the slot loop, this makes the selected
                // fighter look carried to the cursor.
                int a = (focus_ / num);
                int b = (focus_ % num);
                SearchFighter fighter = vec.ElementAt(force[select_]);
                int x = (a * iconSpaceW * -1) + (b * iconSpaceW / num * -1) + ox;
                int y = b * -24 + oy;
                fighter.crew_.Draw(g, x, y - 8 + touchAnim, 0, 
                    fighter.crew_ is Character ? TYPE_GOOD_BYE : 2, 0);

                apdat_.resCom_.DrawSeb(g, x, y - 24 + touchAnim, TYPE_AUTO_SAVE);
            }

            apdat_.DrawSubBox(g, 13, 11, 213, 26);
            string s = string.Empty;
            if (processStep_ == 0)
            {
                s = Language.TranslateText("交換するｷｬﾗｸﾀを選択してください", true);
            }
            else
            {
                s = Language.TranslateText("交換先を選択してください", true);
            }
            g.SetColor(255, 255, 255);
            g.DrawString(s, 120f, 18f, 2);

            if (mode_ == 1 && apdat_.player_.currentShip_ != null)
            {
                // effect stays 0 when cannonID_ is outside cannonList_, so a missing cannon and a
                // cannon whose effect_ is 0 show the same warning.
                int effect = 0;
                if (Lib.CheckLength(apdat_.cannonList_, apdat_.player_.currentShip_.GetShip().cannonID_))
                {
                    effect = (int)apdat_.cannonList_[apdat_.player_.currentShip_.GetShip().cannonID_].effect_;
                }
                if (effect == 0)
                {
                    apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
                    g.SetColor(255, 255, 255);
                    g.DrawString(Language.TranslateText("大砲が装備されていません", true), 120f, 46f, 2);
                }
            }

            // drawFramFighter is checked for null before use. It is set only
            // when focus_ matches a slot in the loop above.
            if (drawFramFighter != null)
            {
                DrawParamBox(g, drawFramFighter.crew_, 21, 165, null, 0, true);
            }

            if (drawFramFighter != null)
            {
                // A Character gets the job and ex-skill box, plus a shortcut touch region in step
                // 0 only. A Monster gets a mini box with its base skill name, and any other crew
                // type gets no box.
                if (drawFramFighter.crew_ is Character)
                {
                    DrawJobExSkillBox(g, (Character)drawFramFighter.crew_, 13, 219);
                    if (processStep_ == 0)
                    {
                        AddTouchShortcut(g, 32, 6, 16, view_.GetGameHeight() - 17 - g.GetOriginY(), 0);
                    }
                }
                else if (drawFramFighter.crew_ is Monster)
                {
                    DrawMiniBox(g, 13, 219, 214);
                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    g.DrawString(Language.TranslateText("固有:", true) + drawFramFighter.crew_.GetBaseSkillName(), 120f, 222f, 2);
                }
            }
            if (processStep_ == 0)
            {
                AddTouchShortcut(g, 32, 2, 224, view_.GetGameHeight() - 17 - g.GetOriginY(), 1);
            }
        }

        /// <summary>
        /// Keeps the battle so that ProNetBattleItemList can reach battleBase_.force_[0] for the
        /// item types that act on fighters.
        /// </summary>
        public static SubForm CreateNetBattleItemList(FieldBase battle)
        {
            SubForm obj = new SubForm(TYPE_NET_BATTLE_ITEM_LIST);
            obj.battleBase_ = battle;
            return obj;
        }
        /// <summary>
        /// Lists the items with type_ 2 and a find_ other than 1, leaving out those with allType_ 4
        /// and those for which IsKnowUp() is true.
        /// </summary>
        private void InitNetBattleItemList()
        {
            ary1_ = new Vector();
            for (int i = 0; i < apdat_.itemList_.Length; i++)
            {
                ItemData data = apdat_.itemList_[i];
                if (data.find_ == 1)
                {
                    continue;
                }
                if (data.type_ == 2)
                {
                    if ((int)data.allType_ == 4 || data.IsKnowUp())
                    {
                        continue;
                    }
                    ary1_.Add(data);
                }
            }
            //SORT
            for (int ai = 0; ai < ary1_.Size() - 1; ai++)
            {
                for (int i = ary1_.Size() - 1; ai < i; i--)
                {
                    ItemData data1 = (ItemData)ary1_.ElementAt(ai);
                    ItemData data2 = (ItemData)ary1_.ElementAt(i);
                    if (data1.sortID_ > data2.sortID_)
                    {
                        ary1_.SetElementAt(data2, ai);
                        ary1_.SetElementAt(data1, i);
                    }
                }
            }
        }
        /// <summary>
        /// The row pitch of 24 matches DrawNetBattleItemList's 18 + BOX_H / line = 18 + 42 / 7 =
        /// 24. Seven rows are visible.
        /// </summary>
        private bool ProNetBattleItemList()
        {
            SlipScrollControl(ary1_.Size(), 7, 24);
            // result_ is reset on every tick and only holds an item id on the tick that an item is
            // used.
            result_ = -1;
            if (canvas_.CheckKeyPulse(Def.KY_ACTION) && Lib.CheckLength(ary1_, select_))
            {
                ItemData item = (ItemData)ary1_.ElementAt(select_);
                // An item with a count of 0 does nothing, and the list stays open. A used item is
                // taken off by one and the list closes. Any allType_ other than 0 to 3 still uses
                // up the item without applying an effect.
                if (0 < item.GetNum())
                {
                    result_ = item.id_;
                    item.Add(-1);
                    int matchType = (int)item.allType_;
                    int matchValue = (int)item.allValue_;
                    if (matchType == 0 || matchType == 1)
                    {
                        // Types 0 and 1 restore HP or SP to every living human in humans_[0]. The
                        // amount is param * allValue_ / TYPE_MEDAL_HISTORY, raised to at least 5
                        // and capped at the parameter value (GetParam(0) for HP, GetParam(1) for
                        // SP). Example: a parameter of 40 whose computed share is 3 restores 5,
                        // and a current HP of 38 then stops at 40.
                        for (int i = 0; i < apdat_.humans_[0].Size(); i++)
                        {
                            Human human = (Human)apdat_.humans_[0].ElementAt(i);
                            if (human.crew_.IsDead())
                                continue;

                            int statusIndex = matchType == 0 ? 0 : 1;
                            int statusValue = human.crew_.GetParam(statusIndex);
                            int value = statusValue * matchValue / TYPE_MEDAL_HISTORY;
                            if (value < 5)
                            {
                                value = 5;
                            }
                            if (matchType == 0)
                            {
                                human.crew_.battleHP_ = (XInt)((int)human.crew_.battleHP_ + value);
                                if (statusValue < (int)human.crew_.battleHP_)
                                {
                                    human.crew_.battleHP_ = (XInt)statusValue;
                                }
                            }
                            else if (matchType == 1)
                            {
                                human.crew_.battleSP_ = (XInt)((int)human.crew_.battleSP_ + value);
                                if (statusValue < (int)human.crew_.battleSP_)
                                {
                                    human.crew_.battleSP_ = (XInt)statusValue;
                                }
                            }
                        }
                    }
                    else if (matchType == 2 || matchType == 3)
                    {
                        // Types 2 and 3 act on every fighter in the battle's first force: type 2
                        // starts the aura timer and type 3 sets speedUpTime_ to 200.
                        Vector<SearchFighter> vecForce = battleBase_.force_[0];
                        for (int i = 0; i < vecForce.Size(); i++)
                        {
                            SearchFighter fighter = vecForce.ElementAt(i);
                            if (matchType == 2)
                            {
                                fighter.ForceStartAuraTime();
                            }
                            else if (matchType == 3)
                            {
                                fighter.speedUpTime_ = 200;
                            }
                        }
                    }
                    return Pop();
                }
            }
            else if (apdat_.IsPushSoftLabel(3))
            {
                return Pop();
            }
            return true;
        }
        private void DrawNetBattleItemList(Graphics g)
        {
            int line = 7;
            // BOX_H is 42 for 7 lines. The origin uses a height of 223, and height is then set
            // again to 181 + 42, which gives the same 223 for the window.
            int BOX_H = 6 * line;
            int height = 223;
            g.SetOrigin(MyConfig.SCREEN_WIDTH / 2 - TYPE_LOTTERY, MyConfig.SCREEN_HEIGHT / 2 - height / 2 + WINDOW_OFFSET_Y);
            height = 181 + BOX_H;
            apdat_.DrawWindowBack(g, 0, 0, LIST_WINDOW_W, height - BOX_H / 2);

            DrawTab(g, itemListTab_[1], 0, -17, false, true);
            _drawExItemButton(g, 165, -17, false);

            int boxStartX = TYPE_QUEST_CLEAR, boxStartY = 18, boxWidth = 148, boxHeight = TYPE_AGREE_TO_HIGH_SCORE + BOX_H;
            g.SetColor(254, 252, 245);
            g.DrawRect(boxStartX, boxStartY, boxWidth - 1, boxHeight - 1);
            g.SetColor(221, 201, 137);
            g.DrawRect(boxStartX + 1, boxStartY + 1, boxWidth - 2 - 1, boxHeight - 2 - 1);
            g.SetColor(146, TYPE_GET_OLD_CREW, TYPE_MEDAL_SHOP);
            g.DrawRect(boxStartX + 2, boxStartY + 2, boxWidth - 4 - 1, boxHeight - 4 - 1);
            Lib.FillGradationRectU(g, boxStartX + 3, boxStartY + 3, TYPE_MEDAL_HISTORY, boxHeight - 6,
                Lib.GetColorOfRGB(180, 146, TYPE_WHARF_SHOP_BAR), Lib.GetColorOfRGB(162, TYPE_NEW_GAME_THREAD, 14), 4);
            g.SetColor(190, 151, 4);
            g.FillRect(boxStartX + TYPE_EGG_IN_ITEM_LIST, boxStartY + 3, 42f, boxHeight - 6);

            int drawX = boxStartX + 6, drawY = 4 + boxStartY;
            // Row pitch is 18 + 42 / 7 = 24, the same value ProNetBattleItemList passes to
            // SlipScrollControl. line + 1 rows are handled so that a row partly scrolled into view
            // is still drawn, and the clip cuts it off.
            int height2 = 18 + BOX_H / line;
            AddTouchSlipScroll(g, boxStartX, boxStartY + 4, boxWidth, boxHeight - 6, height2, ary1_.Size(), line + 1);
            DrawSlipScroll(g, 139 + boxStartX, boxStartY + 5, TYPE_MONSTER_LOTTERY + BOX_H, ary1_.Size(), line + 1);
            g.SetClip(boxStartX, boxStartY + 4, boxWidth, boxHeight - 6);

            int focusIndex = -1;

            // Only the visible window of rows is drawn. Each row's y subtracts camY_ to get smooth
            // scrolling between whole rows.
            for (int i = scrollValue_; i < scrollValue_ + line + 1 && i < ary1_.Size(); i++)
            {
                drawY = 4 + boxStartY + (18 + BOX_H / line) * i - (int)camY_;
                ItemData item = (ItemData)ary1_.ElementAt(i);
                AddTouchSlipClick(g, drawX + 17, drawY, TYPE_FINAL_EVO_EXE, 16, 131072 | i, true);
                // The clip is removed while the cursor sprite is drawn so it can sit to the right
                // of the box, and then restored for the following rows.
                if (i == select_)
                {
                    focusIndex = i;
                    g.SetColor(AppData.COLOR_COMMAND_BG);
                    g.FillRect(drawX + 17, drawY, 116f, 16f);
                    g.ClearClip();
                    apdat_.resCom_.DrawSeb(g, drawX + 137 + 4, 10 + drawY - 2, 3);
                    g.SetClip(boxStartX, boxStartY + 4, boxWidth, boxHeight - 6);
                }

                item.DrawIcon(g, boxStartX + 5, drawY);

                // Items with no stock left are drawn in the dimmer color instead of white.
                g.SetColor(0 >= item.GetNum() ? Graphics.GetColorOfRGB(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA) : Graphics.GetColorOfRGB(255, 255, 255));
                g.DrawString(LF("9,,+1"), item.name_, drawX + 18, drawY + 2);
                if (item.IsMaxNum())
                {
                    g.DrawString("×", drawX + TYPE_CAMPAIGN_FRIEND, drawY + 2);
                    apdat_.resCom_.DrawSeb(g, drawX + TYPE_CAMPAIGN_FRIEND + 8, drawY + 2, 10);
                }
                else
                {
                    g.DrawString("" + '×' + item.GetNum(), drawX + TYPE_CAMPAIGN_FRIEND, drawY + 2);
                }
                // Every row that gets drawn has newDelete_ set to 0. Marker sprite 13 is drawn
                // with the clip widened to the left so it can stick out past the box edge.
                item.newDelete_ = 0;
                if (item.new_ == 0)
                {
                    g.SetClip(boxStartX - 20, boxStartY + 4, boxWidth + TYPE_BUILD_INFO, boxHeight - 6);
                    apdat_.resCom_.DrawSeb(g, drawX - 15, drawY + 5, 13);
                    g.SetClip(boxStartX, boxStartY + 4, boxWidth, boxHeight - 6);
                }
            }
            g.ClearClip();

            // focusIndex stays -1 when select_ is not among the drawn rows, so no explanation is
            // shown then. The empty-list message appears only when ary1_ holds no items.
            int deltaY = -4;
            if (MyFormBase.Jp())
            {
                DrawMiniBox(g, 8, 161 + BOX_H + deltaY, 214);
                if (focusIndex != -1)
                {
                    ItemData data = (ItemData)ary1_.ElementAt(focusIndex);
                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    g.DrawString(data.explain_, 114f, 164 + BOX_H + deltaY, 2);
                }
                else if (ary1_.Size() <= 0)
                {
                    g.SetColor(0, 0, 0);
                    g.DrawString("何も持ってません", 114f, 164 + BOX_H + deltaY, 2);
                }
            }
            else
            {
                if (focusIndex != -1)
                {
                    ItemData itemx = (ItemData)ary1_.ElementAt(focusIndex);
                    DrawMiniBox(g, 8, 161 + BOX_H + deltaY, 214, itemx.explain_, AppData.COLOR_FONT_BLACK);
                }
                else if (ary1_.Size() <= 0)
                {
                    DrawMiniBox(g, 8, 161 + BOX_H + deltaY, 214, LT(
                        "何も持ってません"),
                        Graphics.GetColorOfRGB(0, 0, 0));
                }
            }
        }

        /// <summary>
        /// ary1_ holds object arrays whose element 1 is a Monster. InitFinalEvo, ProFinalEvo and
        /// DrawFinalEvo all cast it that way.
        /// </summary>
        private static SubForm CreateFinalEvo(Vector vec)
        {
            SubForm obj = new SubForm(TYPE_FINAL_EVO);
            obj.ary1_ = vec;
            return obj;
        }
        private void InitFinalEvo()
        {
            //SORT
            for (int ai = 0; ai < ary1_.Size() - 1; ai++)
            {
                for (int i = ary1_.Size() - 1; ai < i; i--)
                {
                    object[] fighter1 = (object[])ary1_.ElementAt(ai);
                    object[] fighter2 = (object[])ary1_.ElementAt(i);
                    if (((Monster)fighter1[1]).GetModel().size_ > ((Monster)fighter2[1]).GetModel().size_)
                    {
                        ary1_.SetElementAt(fighter2, ai);
                        ary1_.SetElementAt(fighter1, i);
                    }
                }
            }

            // Sets newDelete_ to 1 on every enemy model. DrawFinalEvo sets it back to 0 for each
            // final-evo model that it shows as found.
            for (int i = 0; i < apdat_.enemyModelList_.Length; i++)
            {
                apdat_.enemyModelList_[i].newDelete_ = 1;
            }
        }
        private bool ProFinalEvo()
        {
            if (processStep_ == 0)
            {
                if (dialog_ != null)
                {
                    int result = dialog_.result_;
                    int type = dialog_.type_;
                    dialog_ = null;
                    // A type-1 dialog with result 0 buys the book entry of the final-evo model at
                    // index value1_. If research point 1 is below the cost, a low-cost dialog is
                    // pushed. Otherwise the cost is deducted, the spend is logged, newFind_ is
                    // set, the game is saved and the monster book entry is opened.
                    if (type == 1)
                    {
                        if (result == 0)
                        {
                            Monster monster = (Monster)((object[])ary1_.ElementAt(select_))[1];
                            EnemyModel model = monster.GetModel().GetFinalEvoMonsterModels().ElementAt((int)value1_);
                            int cost = model.GetBookOpenCost();
                            if (apdat_.player_.GetResearchPoint(1) < cost)
                            {
                                return Push(Player.CreateLowCostDialog(2, cost));
                            }
                            apdat_.player_.AddResearchPoint(0, 1, -cost);
                            Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(0 + "",
                                cost + "", apdat_.GetMedal() + "", "SFFINAL_EVO_STEP_MAIN_SELECT", "2");
                            model.newFind_ = 1;
                            apdat_.AutoSave();
                            Push(CreateOpenMonsterBook(model));
                            return true;
                        }
                    }
                    else if (type == TYPE_FINAL_EVO_EXE)
                    {
                        // Result 0 from a dialog whose type_ is TYPE_FINAL_EVO_EXE closes this
                        // screen.
                        if (result == 0)
                        {
                            return Pop();
                        }
                    }
                }
                // The row height passed here is the same TYPE_BUILD_INFO pitch that DrawFinalEvo
                // uses for its rows.
                SlipScrollControl(ary1_.Size(), 3, TYPE_BUILD_INFO);
                if (canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    // The checks run in this order: a monster still assigned to a human, a stamina
                    // rank below the model's requirement (which runs an event instead of a
                    // dialog), and a non-empty check text. The execute dialog opens only if all
                    // three pass. DrawFinalEvo shades rows using the same rank and check-text
                    // conditions, so the two must stay in step.
                    Monster monster = (Monster)((object[])ary1_.ElementAt(select_))[1];
                    if (monster.human_ != null)
                    {
                        return Push(MakeDialog(StringUtil.Replace(
                            Language.TranslateText("<0>を<br>牧場に戻してください", true),
                            monster.GetName())));
                    }
                    if (apdat_.player_.GetStaminaRank() < monster.GetModel().GetFinalEvoUseStaminaRank())
                    {
                        apdat_.eventList_[TYPE_NET_BATTLE_RANK].ExeEvent();
                        return true;
                    }
                    string text = GetFinalEvoCheckText(monster);
                    if (0 < StringEx.Length(text))
                    {
                        return Push(MakeDialog(text));
                    }
                    dialog_ = CreateFinalEvoExe(monster);
                    return Push(dialog_);
                }
                else if (apdat_.IsPushSoftLabel(19))
                {
                    // Switches value3_ between 0 and 1. DrawFinalEvoMonsterLongBox receives it as
                    // a display mode for each row.
                    value3_ = (XInt)(((int)value3_ + 1) % 2);
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    return Pop();
                }
                else if (canvas_.CheckKeyPulse(2))
                {
                    Monster monster = (Monster)((object[])ary1_.ElementAt(select_))[1];
                    Vector<EnemyModel> vec = monster.GetModel().GetFinalEvoMonsterModels();
                    // Offers the purchase only for a model at a valid value1_ that IsFind()
                    // reports as not found and IsBirth() reports as true. The yes/no dialog that
                    // is pushed comes back to the type-1 branch above.
                    if (Lib.CheckLength((Vector)vec, (int)value1_))
                    {
                        EnemyModel model = vec.ElementAt((int)value1_);
                        if (!model.IsFind() && model.IsBirth())
                        {
                            string message = StringUtil.Replace(
                                Language.TranslateText("メダル <0>枚で<br>No.<1>の情報を開きますか", true),
                                model.GetBookOpenCost() + "\t" + (model.sortID_ + 1));
                            dialog_ = MakeDialog(message, BUTTONSTR_HAI_IIE);
                            Push(dialog_);
                        }
                    }
                }
            }
            return true;
        }

        private void DrawFinalEvo(Graphics g)
        {
            if (processStep_ == 0)
            {
                DrawWindow(g, LIST_WINDOW_W, 141, 0, WINDOW_OFFSET_Y - TYPE_BUILD_INFO - 7, Language.TranslateText("覚醒するﾓﾝｽﾀｰの選択", true), 0, 0, true, true, true);
                DrawWindowSubFrame(g, 4, 14, 216, TYPE_RESTORE);
                AddTouchSlipScroll(g, 2, 16, 219, TYPE_BATTLE_OPTION, TYPE_BUILD_INFO, ary1_.Size(), 4);
                DrawSlipScroll(g, 223, 16, TYPE_MONSTER_LOTTERY, ary1_.Size(), 4);
                g.SetClip(2f, 16f, 219f, 120f);
                // focusIndex falls back to 0 when select_ is not among the drawn rows, and the
                // highlight frame is then drawn at row 0's position.
                int focusIndex = 0;
                for (int i = scrollValue_; i < scrollValue_ + 3 + 1 && i < ary1_.Size(); i++)
                {
                    object[] obj = (object[])ary1_.ElementAt(i);
                    DrawFinalEvoMonsterLongBox(g, 2, 16 + i * TYPE_BUILD_INFO - (int)camY_
                        , (Monster)obj[1], (int)value3_
                        , select_ == i, true);

                    bool bLockColor = false;
                    if (apdat_.player_.GetStaminaRank() < ((Monster)obj[1]).GetModel().GetFinalEvoUseStaminaRank())
                    {
                        bLockColor = true;
                    }
                    if (!bLockColor && 0 < StringEx.Length(GetFinalEvoCheckText((Monster)obj[1])))
                    {
                        bLockColor = true;
                    }

                    if (bLockColor)
                    {
                        Lib.FillAlpha(g, true, Lib.GetColorOfRGB(0, 0, 0),
                            2, 16 + i * TYPE_BUILD_INFO - (int)camY_, 219, TYPE_BUILD_INFO);
                    }

                    AddTouchSlipClick(g, 2, 16 + i * TYPE_BUILD_INFO - (int)camY_, 219, TYPE_BUILD_INFO, 131072 | i);

                    if (select_ == i)
                    {
                        focusIndex = i;
                    }
                }
                int y = focusIndex * TYPE_BUILD_INFO + 16 - 1 - (int)camY_;
                g.SetColor(236, TYPE_MIGRATION_STATE, TYPE_GOOD_BYE);
                g.DrawRect(2f, y, 218f, 42f);
                g.DrawRect(4f, y + 2, 214f, 38f);
                g.SetColor(255, 211, TYPE_QUEST_BATTLE_LIST);
                g.DrawRect(3f, y + 1, 216f, 40f);
                apdat_.resCom_.DrawSeb(g, 8f, y + 24, 4);
                g.ClearClip();

                apdat_.DrawSubBox(g, 0, 142, LIST_WINDOW_W, TYPE_SURVEY_CLEAR);
                Monster monster = (Monster)((object[])ary1_.ElementAt(select_))[1];
                g.SetColor(255, 255, 255);
                g.DrawString(StringUtil.Replace(
                    Language.TranslateText("Lv<0>以上の下記ﾓﾝｽﾀｰが必要です", true),
                    string.Empty + monster.GetModel().GetFinalEvoLv()), 114f, 148f, 2);

                // Collects the farm monsters other than the selected one, because those are the
                // only ones that can act as the required partner.
                Vector<Monster> vec = new Vector<Monster>();
                for (int i = 0; i < apdat_.player_.farmMonsters_.Size(); i++)
                {
                    object[] obj = (object[])apdat_.player_.farmMonsters_.ElementAt(i);
                    if (obj[1] is Monster)
                    {
                        if (obj[1] == monster)
                        {
                            continue;
                        }
                        vec.Add((Monster)obj[1]);
                    }
                }
                Vector<EnemyModel> vecModel = monster.GetModel().GetFinalEvoMonsterModels();
                for (int i = 0; i < vecModel.Size(); i++)
                {
                    EnemyModel model = vecModel.ElementAt(i);
                    int x = 7 + i * TYPE_VISIT_CITY_EVENT;
                    int y2 = 162;
                    int width = TYPE_BUILD_INFO;
                    int height = TYPE_QUEST_CLEAR;
                    DrawPictureBookBox(g, model, x, y2, width, height, (int)value1_ == i, -1);
                    AddTouch(g, x, y2, width, height, Touch_up(917504 | i, 0));
                    if (model.IsFind())
                    {
                        model.newDelete_ = 0;
                    }
                    // Status 3 means none matching. A monster with a nonzero finalEvoFlag_ and the
                    // same sortID_ sets 2. Status 1 is set when such a monster also meets the
                    // level requirement and has no human_, and the scan stops there. A monster
                    // that meets the level but is assigned leaves status at 2 in this icon loop.
                    // Models that are not found always show 3.
                    int status = 3;
                    if (model.IsFind())
                    {
                        for (int j = 0; j < vec.Size(); j++)
                        {
                            Monster fighter = vec.ElementAt(j);
                            if (fighter.finalEvoFlag_ == 0)
                            {
                                continue;
                            }
                            if (fighter.GetModel().sortID_ == model.sortID_)
                            {
                                status = 2;
                                if (monster.GetModel().GetFinalEvoLv() <= fighter.GetLv())
                                {
                                    if (fighter.human_ == null)
                                    {
                                        status = 1;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    apdat_.resCom_.DrawSeb(g, x, y2, 52, status);
                }

                if (Lib.CheckLength((Vector)vecModel, (int)value1_))
                {
                    EnemyModel model = vecModel.ElementAt((int)value1_);
                    string msg = string.Empty;
                    if (model.IsFind())
                    {
                        // This loop also tells apart a monster that meets the level but is
                        // assigned (status 0, remembered in monster2). Once status is 0 it stays 0
                        // unless a free monster turns up, because only status 3 is lowered to 2.
                        // Status 1 leaves msg empty.
                        int status = 3;
                        Monster monster2 = null;
                        for (int i = 0; i < vec.Size(); i++)
                        {
                            Monster fighter = vec.ElementAt(i);
                            if (fighter.finalEvoFlag_ == 0)
                            {
                                continue;
                            }
                            if (fighter.GetModel().sortID_ == model.sortID_)
                            {
                                if (status == 3) status = 2;
                                if (monster.GetModel().GetFinalEvoLv() <= fighter.GetLv())
                                {
                                    if (fighter.human_ == null)
                                    {
                                        status = 1;
                                        break;
                                    }
                                    monster2 = fighter;
                                    status = 0;
                                }
                            }
                        }
                        if (status == 3)
                        {
                            msg = StringUtil.Replace(Language.TranslateText(
                                "<0>は牧場にいません", true), model.name_);
                        }
                        if (status == 2)
                        {
                            msg = StringUtil.Replace(Language.TranslateText(
                                "<0>のレベルが足りません", true), model.name_);
                        }
                        if (status == 0)
                        {
                            msg = StringUtil.Replace(Language.TranslateText(
                                "<0>のレベルが足りません", true), monster2.GetName());
                        }
                    }
                    else if (model.IsBirth())
                    {
                        msg = StringUtil.Replace(Language.TranslateText(
                            "メダル <0>枚でNo.<1>の情報を開きます", true),
                            model.GetBookOpenCost() + "\t" + (model.sortID_ + 1));
                    }
                    else
                    {
                        msg = Language.TranslateText("このモンスターはメダルで情報を開けません", true);
                    }
                    g.SetColor(255, 255, 255);
                    g.DrawString(msg, 114f, 208f, 2);
                }
                else
                {
                    // Clamps an out-of-range value1_ to the last model index. With no final-evo
                    // models this gives -1, and the CheckLength guards then skip the detail text
                    // and the purchase.
                    value1_ = (XInt)(vecModel.Size() - 1);
                }
            }
        }
    }
}
