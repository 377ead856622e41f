/*
 * Runs several sub-form screens on the shared SubForm state. The first is a scripted sequence
 * where the player receives a first ship at the wharf. The next two are a confirm dialog for
 * sailing to a land search area and the sailing transition that moves crew onto the deck. The last
 * is the item list in its browse, direct-use, team-use, smith and job-change modes. Each screen is
 * a Pro/Draw pair that steps through processStep_ and fadeFrame_ once per frame. Factories set
 * type_, tab_, mode_ and the static useItemHuman_, and Init methods build ary1_ before the first
 * Pro call.
 */
namespace form {
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// State machine called once per frame. Steps 0 and 3 count ten frames and then rebuild the
        /// scene. Steps 1 and 4 count ten more frames. Step 2 runs the ship's queued commands until
        /// none remain. The method returns true to stay open and returns Pop()'s result once step 4
        /// ends.
        /// </summary>
        private bool ProShipGetEvent()
        {
            formMan_.DrawAllForms();
            if (processStep_ == 0)
            {
                // The body below runs on the eleventh frame of the count, when fadeFrame_ first
                // exceeds 10, while the screen is covered by the step-0 fade.
                fadeFrame_++;
                if (10 < fadeFrame_)
                {
                    MyFormBase.apdat_.player_.EventFlagOn(4);
                    MyFormBase.apdat_.player_.EventFlagOn(10);
                    MyFormBase.apdat_.player_.EventFlagOn(9);
                    MyFormBase.apdat_.player_.currentShip_ = game.WorldVehicle.CreatePlayerShip(0);
                    game.Ship ship = MyFormBase.apdat_.player_.currentShip_.GetShip();
                    // The fleet list is replaced rather than appended to, so after this event the
                    // player owns exactly the one ship just created.
                    MyFormBase.apdat_.player_.ships_ = new java.util.Vector();
                    MyFormBase.apdat_.player_.ships_.AddElement(MyFormBase.apdat_.player_.currentShip_);
                    int[] array = ship.deck_.connectPoint_[0];
                    // Converts the deck's first connect point into wharf-relative cells. For
                    // example, connect point (10,5) and port point (2,1) give ax = 10-3-2 = 5 and
                    // ay = 4. The Y passed on below is then pushed down by a quarter of the wharf
                    // map's height.
                    int ax = array[0] - 3 - MyFormBase.apdat_.player_.wharf_.wharfMap_.portPoint_[0];
                    int ay = array[1] - MyFormBase.apdat_.player_.wharf_.wharfMap_.portPoint_[1];
                    int[] array2 = ship.deck_.GetCellPos(ax, ay + MyFormBase.apdat_.player_.wharf_.wharfMap_.GetHeightNum() / 4);
                    MyFormBase.apdat_.player_.wharf_.SetPosition(array2[0], array2[1], 0);
                    MyFormBase.apdat_.player_.UpdataMapInfo();
                    java.util.Vector vector = new java.util.Vector();
                    game.Human human;
                    // Every crew member is reset, moved onto the deck, hidden and queued in vector
                    // so the loops below can hand out positions in list order.
                    for (int i = 0; i < MyFormBase.apdat_.humans_[0].Size(); i++)
                    {
                        human = (game.Human)MyFormBase.apdat_.humans_[0].ElementAt(i);
                        human.state_ = 0;
                        human.ClearScript();
                        human.map_ = ship.deck_;
                        human.SetPosition(0f, 0f, 2);
                        human.hide_ = 1;
                        vector.AddElement(human);
                    }
                    int num = 0;
                    java.util.Vector enemyPos = ship.deck_.GetEnemyPos();
                    // The first crew members take the deck's enemy positions one each, in list
                    // order. This stops when either list runs out. The cursor is centred 120 units
                    // above the first one assigned.
                    while (0 < enemyPos.Size() && 0 < vector.Size())
                    {
                        int[] array3 = (int[])enemyPos.ElementAt(0);
                        game.Human human2 = (game.Human)vector.ElementAt(0);
                        array2 = ship.deck_.GetCellCenter(array3[1], array3[2]);
                        if (num == 0)
                        {
                            MyFormBase.apdat_.player_.SetCursor(array2[0], array2[1] - 120);
                            MyFormBase.apdat_.frmGame_.SetCursor(array2[0], array2[1] - 120);
                        }
                        human2.SetPosition(array2, 2);
                        enemyPos.RemoveElementAt(0);
                        vector.RemoveElementAt(0);
                        num++;
                    }
                    // Crew left over once the enemy positions are used up are all placed at the
                    // centre cell of the ship's first inner map.
                    for (int j = 0; j < vector.Size(); j++)
                    {
                        game.Human human3 = (game.Human)vector.ElementAt(j);
                        human3.SetMap(ship.inMap_[0]);
                        array2 = ship.inMap_[0].GetCellCenter(ship.inMap_[0].GetWidthNum() / 2, ship.inMap_[0].GetHeightNum() / 2);
                        human3.SetPosition(array2, 2);
                    }
                    MyFormBase.apdat_.frmGame_.ResetOffscreen();
                    game.WorldVehicle currentShip_ = MyFormBase.apdat_.player_.currentShip_;
                    game.Wharf wharf_ = MyFormBase.apdat_.player_.wharf_;
                    // The wharf target is one column closer than the setup position above (−2
                    // instead of −3). The queued script moves to that cell at 250, waits 10,
                    // creeps one more cell at 75, opens the slope and sets state 3. Step 2 runs it
                    // until the script is empty.
                    ax = array[0] - 2 - wharf_.wharfMap_.portPoint_[0];
                    ay = array[1] - wharf_.wharfMap_.portPoint_[1];
                    array2 = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_.GetCellPos(ax, ay);
                    currentShip_.AddCommandPlayerWharfMove(array2[0], array2[1], 250, 0);
                    array2 = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_.GetCellPos(ax + 1, ay);
                    currentShip_.AddCommandWait(10);
                    currentShip_.AddCommandPlayerWharfMove(array2[0], array2[1], 75, 1);
                    currentShip_.AddCommandPlayerShipOpenSlope(3);
                    currentShip_.AddCommandState(3);
                    // Passing true to SetMyRoom for every crew member runs after the placement
                    // above, so it sees the humans already on the new ship.
                    for (int k = 0; k < MyFormBase.apdat_.humans_[0].Size(); k++)
                    {
                        game.Human human4 = (game.Human)MyFormBase.apdat_.humans_[0].ElementAt(k);
                        MyFormBase.apdat_.player_.SetMyRoom(human4, true);
                    }
                    MyFormBase.apdat_.player_.currentShip_.arriveCityIndex_ = 0;
                    fadeFrame_ = 0;
                    processStep_ = 1;
                }
            }
            else if (processStep_ == 1)
            {
                fadeFrame_++;
                if (10 < fadeFrame_)
                {
                    MyFormBase.apdat_.frmGame_.SetScale(100);
                    jingle_ = 43;
                    processStep_ = 2;
                }
            }
            else if (processStep_ == 2)
            {
                // Holding key state 1048576 runs four simulation updates per frame instead of one,
                // which fast-forwards the docking script.
                int num2 = (!canvas_.CheckKeyState(1048576)) ? 1 : 4;
                for (int l = 0; l < num2; l++)
                {
                    MyFormBase.apdat_.player_.currentShip_.Update(0);
                    // The wharf can be null. It is only driven when present, and it gets Control
                    // before Update on each tick.
                    if (MyFormBase.apdat_.player_.wharf_ != null)
                    {
                        MyFormBase.apdat_.player_.wharf_.Control(0);
                        MyFormBase.apdat_.player_.wharf_.Update(0);
                    }
                    // As soon as the ship's script is empty the method moves to step 3 and
                    // returns, skipping any remaining fast-forward iterations in this frame.
                    if (MyFormBase.apdat_.player_.currentShip_.script_.Size() == 0)
                    {
                        processStep_ = 3;
                        return true;
                    }
                }
            }
            else if (processStep_ == 3)
            {
                fadeFrame_++;
                if (10 < fadeFrame_)
                {
                    // Map info and the offscreen buffer are refreshed again after the docking
                    // script, because it moved the ship and the wharf.
                    MyFormBase.apdat_.player_.UpdataMapInfo();
                    MyFormBase.apdat_.frmGame_.ResetOffscreen();
                    fadeFrame_ = 0;
                    processStep_ = 4;
                }
            }
            else if (processStep_ == 4)
            {
                fadeFrame_++;
                if (10 < fadeFrame_)
                {
                    return Pop();
                }
            }
            return true;
        }

        private void DrawShipGetEvent(bririlin.unity.ui.Graphics g)
        {
            // The fade is drawn only in the counting steps. The flag is true for steps 0 and 3,
            // which end in a scene rebuild, and false for steps 1 and 4, which follow one. Step 2
            // draws nothing extra.
            if (processStep_ == 0 || processStep_ == 3 || processStep_ == 1 || processStep_ == 4)
            {
                FadeEffect(g, processStep_ == 0 || processStep_ == 3, fadeFrame_);
            }
        }

        /// <summary>
        /// Builds the type-27 form for one land chip. The chip is stored in landChip_ and read back
        /// through GetArea() by the Init, Pro and Draw methods.
        /// </summary>
        public static SubForm CreateLandSearchArea(game.map.LandChip chip)
        {
            SubForm subForm = new SubForm(27);
            subForm.landChip_ = chip;
            return subForm;
        }

        /// <summary>
        /// Marks every land area with newDelete_ = 1 and then clears it on the selected chip's
        /// area. Afterwards exactly one area, the one being viewed, has 0.
        /// </summary>
        private void InitLandSearchArea()
        {
            Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("openSelSea");
            for (int i = 0; i < MyFormBase.apdat_.landAreaList_.Length; i++)
            {
                data.LandArea area = MyFormBase.apdat_.landAreaList_[i];
                area.newDelete_ = 1;
            }
            landChip_.GetArea().newDelete_ = 0;
        }

        /// <summary>
        /// Runs the sail confirmation. On the action key the checks run in order: a pending
        /// area-change event first, then stamina. Only when both pass is stamina spent and the
        /// voyage started.
        /// </summary>
        private bool ProLandSearchArea()
        {
            formMan_.DrawAllForms();
            if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
            {
                data.LandArea area = landChip_.GetArea();
                // A non-null form from CheckChangeEventArea takes priority. It is pushed instead
                // of sailing, and no stamina is spent.
                SubForm subForm = MyFormBase.apdat_.player_.CheckChangeEventArea();
                if (subForm != null)
                {
                    return Push(subForm);
                }
                // When stamina is too low, a low-cost dialog for the area's cost is pushed, and
                // this form stays open under it.
                if (MyFormBase.apdat_.player_.GetStamina() < area.GetUseStamina())
                {
                    return Push(game.Player.CreateLowCostDialog(3, area.GetUseStamina()));
                }
                // Stamina is deducted before the money log call, so the logged remaining value is
                // the balance after spending.
                MyFormBase.apdat_.player_.UseStamina(area.GetUseStamina());
                Assets.MonkeyScript.MonkeyGameLog.SendPlayerMoney("area", area.GetUseStamina().ToString(), MyFormBase.apdat_.player_.GetStamina().ToString(), "5", area.id_.ToString(), "2");
                MyFormBase.apdat_.player_.currentShip_.GoSearchArea(landChip_);
                MyFormBase.apdat_.eventList_[TYPE_FINAL_EVO_EXE].ExeEvent();
                // The type-28 form is pushed before this dialog pops. Returning Pop() therefore
                // closes the dialog, and the sailing form started by GoSearchArea runs next.
                Push(new SubForm(28));
                Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("runsea");
                return Pop();
            }
            // Returns true while soft label 3 is not pressed. When it is pressed, the form closes
            // and Pop()'s result is returned.
            return !MyFormBase.apdat_.IsPushSoftLabel(3) || Pop();
        }

        private void DrawLandSearchArea(bririlin.unity.ui.Graphics g)
        {
            data.LandArea area = landChip_.GetArea();
            // Passes no city, so the dialog shows the area badge path. isNew is true when the
            // area's new_ flag is 0, and a zero enemy level hides the level text.
            _drawSailDialog(g, null, area.GetNameA(false), (int)area.enemyLv_, area.GetUseStamina(), loopCounter_, area.new_ == 0);
        }

        /// <summary>
        /// Draws a shared sail dialog, 24 units above screen centre: a title box, a panel with an
        /// icon over animated water, a sail button and a stamina cost box. A city, if given,
        /// supplies the icon. Without a city the new badge can appear.
        /// </summary>
        private void _drawSailDialog(bririlin.unity.ui.Graphics g, data.City city, string name, int enemyLv, int stamina, int frame, bool isNew)
        {
            ext.util.Lib.SetCenterOrigin(g);
            g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 24);
            MyFormBase.apdat_.DrawSubBox(g, 24, 69, 193, 26);
            g.SetColor(255, 255, 255);
            // With a positive enemy level the name and level share one line. In Japanese this is a
            // direct centred string; other languages use TextLayout with a 185-wide box so longer
            // translations fit.
            if (0 < enemyLv)
            {
                int num = 28;
                int num2 = 76;
                int iMaxWidth = 185;
                int bANCHOR_HCENTER = 14;
                if (MyFormBase.Jp())
                {
                    g.DrawString(name + "  敵の強さ Lv" + enemyLv, 120f, 77f, 2);
                }
                else
                {
                    bririlin.unity.ui.TextLayout.Draw(g, name + MyFormBase.LT("  敵の強さ Lv") + enemyLv, (float)num, (float)num2, (float)iMaxWidth, (float)bANCHOR_HCENTER, main.AppData.COLOR_FONT_WHITE, 0, 34);
                }
            }
            else
            {
                g.DrawString(name, 120f, 77f, 2);
            }
            g.SetColor(191, 145, 49);
            g.FillRect(0f, 99f, 240f, 55f);
            g.SetColor(237, 200, 105);
            g.FillRect(0f, 100f, 240f, 53f);
            DrawExBox(g, -2, 99, 244, 53);
            g.SetColor(227, 239, 254);
            g.DrawRect(37f, 98f, 63f, 57f);
            g.SetColor(151, 197, 255);
            g.FillRect(38f, 99f, 62f, 56f);
            // The clip limits the icon, badge and water to the 62×56 inner panel, and the clip is
            // cleared after the water strip is drawn.
            g.SetClip(38f, 99f, 62f, 56f);
            MyFormBase.apdat_.resWindow_.DrawSeb(g, 71f, 143f, 47, (city == null) ? 1 : 0);
            if (city != null)
            {
                city.DrawIcon(g, 61, 121, frame);
            }
            else if (isNew)
            {
                MyFormBase.apdat_.resCom_.DrawSeb(g, 39f, 100f, 13);
            }
            // The water strip bobs by waveTable_[frame/8 % length]+1 and scrolls by frame/4. For
            // example, frame 20 reads table index 2 (taken mod the table length) and scrolls 5.
            MyFormBase.apdat_.DrawRepeat(g, MyFormBase.apdat_.resGame_, 52, 0, 38, 154 + waveTable_[frame / 8 % waveTable_.Length] + 1, -1, 240, frame / 4);
            g.ClearClip();
            _drawSelectBox(g, bririlin.unity.util.Language.TranslateText("出航する", true), 106, 114, true, MyFormBase.Click());
            MyFormBase.apdat_.DrawSubBox(g, 24, 158, 193, 26);
            g.SetColor(255, 255, 255);
            // A zero or negative stamina cost shows the no-cost message instead of a number. The
            // weekly bonus icon only appears next to a real cost.
            if (0 < stamina)
            {
                g.DrawString(MyFormBase.LT("", (long)stamina), 120f, 165f, 2);
                if (MyFormBase.apdat_.player_.CheckWeeklyBonus(3))
                {
                    MyFormBase.apdat_.resGame_.DrawSeb(g, 120f, 146f, 84);
                }
            }
            else
            {
                g.DrawString(bririlin.unity.util.Language.TranslateText("ｽﾀﾐﾅはかかりません", true), 120f, 165f, 2);
            }
            DrawWeeklyBonusBox(g, 9, 189);
        }

        /// <summary>
        /// Clears backAlpha_ when the sailing form opens.
        /// </summary>
        private void InitSail()
        {
            backAlpha_ = false;
        }

        /// <summary>
        /// Sailing transition. Step 0 counts ten frames and then moves wharf crew onto the deck and
        /// redraws the map. Step 1 counts ten more frames and calls SailCall on type-7 buildings.
        /// Step 2 waits for walking crew, auto-saves and pops.
        /// </summary>
        private bool ProSail()
        {
            formMan_.DrawAllForms();
            if (processStep_ == 0)
            {
                fadeFrame_++;
                if (10 < fadeFrame_)
                {
                    game.map.DeckMap deck_ = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_;
                    java.util.Vector vector = new java.util.Vector();
                    ary1_ = new java.util.Vector();
                    // flag is true when the second battle group has members. In that case no one
                    // is placed on deck and nobody is waited for in step 2.
                    bool flag = 0 < MyFormBase.apdat_.player_.battleGroup_[1].Size();
                    if (MyFormBase.apdat_.player_.wharf_ != null)
                    {
                        for (int i = 0; i < MyFormBase.apdat_.humans_[0].Size(); i++)
                        {
                            game.Human human = (game.Human)MyFormBase.apdat_.humans_[0].ElementAt(i);
                            // Only humans in state 12 or standing on a wharf map are collected.
                            // Type-0 crew walk onto the deck with animation 27 unless flag is set;
                            // everyone else is sent home.
                            if (human.state_ == 12 || human.map_ is game.map.WharfMap)
                            {
                                human.Clear();
                                if (human.crew_.type_ == 0 && !flag)
                                {
                                    human.SetMap(deck_);
                                    human.AddCommandAnimation(27, 0, MyFormBase.apdat_.resBody_.seb[27].GetMaxFrame());
                                }
                                else
                                {
                                    human.GoHome(true);
                                }
                                human.ChangeState(0);
                                vector.AddElement(human);
                                ary1_.AddElement(human);
                            }
                        }
                    }
                    if (flag)
                    {
                        ary1_.RemoveAllElements();
                    }
                    else
                    {
                        // Empty deck chips whose coordinates match an enemy position entry are
                        // removed first, so the random placement below never puts a crew member on
                        // an enemy spot.
                        java.util.Vector enemyPos = deck_.GetEnemyPos();
                        java.util.Vector emptyChip = deck_.GetEmptyChip();
                        for (int j = 0; j < enemyPos.Size(); j++)
                        {
                            int[] array = (int[])enemyPos.ElementAt(j);
                            for (int num = emptyChip.Size() - 1; 0 <= num; num--)
                            {
                                game.map.DeckChip deckChip = (game.map.DeckChip)emptyChip.ElementAt(num);
                                if (array[0] == deckChip.GetAX() && array[1] == deckChip.GetAY())
                                {
                                    emptyChip.RemoveElementAt(num);
                                }
                            }
                        }
                        // Crew fill enemy positions first, in list order. The rest are dropped on
                        // random remaining empty chips. If chips run out, the leftover humans keep
                        // whatever position they already had.
                        while (0 < enemyPos.Size() && 0 < vector.Size())
                        {
                            int[] array2 = (int[])enemyPos.ElementAt(0);
                            game.Human human2 = (game.Human)vector.ElementAt(0);
                            int[] cellCenter = deck_.GetCellCenter(array2[1], array2[2]);
                            human2.SetPosition(cellCenter, 2);
                            enemyPos.RemoveElementAt(0);
                            vector.RemoveElementAt(0);
                        }
                        while (0 < vector.Size() && 0 < emptyChip.Size())
                        {
                            int index = ext.util.Lib.Random(emptyChip.Size());
                            game.map.DeckChip deckChip2 = (game.map.DeckChip)emptyChip.ElementAt(index);
                            game.Human human3 = (game.Human)vector.ElementAt(0);
                            int[] cellCenter2 = deck_.GetCellCenter((int)deckChip2.GetAX(), (int)deckChip2.GetAY());
                            human3.SetPosition(cellCenter2, 2);
                            emptyChip.RemoveElementAt(index);
                            vector.RemoveElementAt(0);
                        }
                    }
                    MyFormBase.apdat_.player_.SetShipStorey(1);
                    // The cursor is centred on each type-7 object chip at draw position +30 X and
                    // −105 Y. If there are several such chips, the last one in objChips_ wins.
                    for (int k = 0; k < deck_.objChips_.Size(); k++)
                    {
                        game.map.DeckChip deckChip3 = (game.map.DeckChip)deck_.objChips_.ElementAt(k);
                        if (deckChip3.GetObjModel().type_ == 7)
                        {
                            MyFormBase.apdat_.player_.SetCursor(deckChip3.GetDrawX() + 60 - 30, deckChip3.GetDrawY() - 120 + 15);
                            MyFormBase.apdat_.frmGame_.SetCursor(deckChip3.GetDrawX() + 60 - 30, deckChip3.GetDrawY() - 120 + 15);
                        }
                    }
                    MyFormBase.apdat_.merchants_.RemoveAllElements();
                    MyFormBase.apdat_.player_.UpdataMapInfo();
                    MyFormBase.apdat_.frmGame_.ResetOffscreen();
                    fadeFrame_ = 0;
                    processStep_ = 1;
                }
            }
            else if (processStep_ == 1)
            {
                fadeFrame_++;
                if (10 < fadeFrame_)
                {
                    game.map.DeckMap deck_2 = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_;
                    for (int l = 0; l < deck_2.objChips_.Size(); l++)
                    {
                        game.map.DeckChip deckChip4 = (game.map.DeckChip)deck_2.objChips_.ElementAt(l);
                        if (deckChip4.GetObjModel().type_ == 7)
                        {
                            deckChip4.building_.SailCall();
                        }
                    }
                    // value1_ is reused here as a frame counter for step 2.
                    value1_ = (bririlin.unity.secure.XInt)0;
                    processStep_ = 2;
                }
            }
            else if (processStep_ == 2)
            {
                // Each frame advances the ship once and runs one script step for each human
                // collected in ary1_. flag2 stays true only if every one of them has an empty
                // script.
                MyFormBase.apdat_.player_.currentShip_.GetShip().Update(0);
                bool flag2 = true;
                for (int m = 0; m < ary1_.Size(); m++)
                {
                    game.Human human4 = (game.Human)ary1_.ElementAt(m);
                    human4.Script(0);
                    if (0 < human4.script_.Size())
                    {
                        // Humans still walking after more than 10 frames show bubble 7. Finished
                        // humans have their bubble cleared to −1.
                        if (10 < (int)value1_)
                        {
                            human4.fukidashiNo_ = 7;
                        }
                        flag2 = false;
                    }
                    else
                    {
                        human4.fukidashiNo_ = -1;
                    }
                }
                value1_++;
                // The form closes only after more than 20 frames and once all collected crew are
                // idle. When ary1_ was emptied, it closes at frame 21.
                if (20 < (int)value1_ && flag2)
                {
                    MyFormBase.apdat_.AutoSave();
                    return Pop();
                }
            }
            return true;
        }

        private void DrawSail(bririlin.unity.ui.Graphics g)
        {
            if (processStep_ == 0 || processStep_ == 1)
            {
                FadeEffect(g, processStep_ == 0, fadeFrame_);
            }
        }

        /// <summary>
        /// Opens the item list at a given tab in mode 0, plain browsing. InitItemList clears the
        /// static useItemHuman_ in this mode.
        /// </summary>
        public static SubForm CreateItemList(int page)
        {
            SubForm subForm = new SubForm(29);
            subForm.tab_ = page;
            subForm.mode_ = 0;
            return subForm;
        }

        /// <summary>
        /// Opens tab 2 in mode 1 for using an item on one human. The human goes into the static
        /// useItemHuman_, which is shared by all SubForm instances until it is replaced.
        /// </summary>
        public static SubForm CreateDirectUseItem(game.Human human)
        {
            SubForm subForm = new SubForm(29);
            subForm.tab_ = 2;
            subForm.mode_ = 1;
            SubForm.useItemHuman_ = human;
            return subForm;
        }

        /// <summary>
        /// Mode 5 targets one human on the given tab. InitItemList looks the tab up in list2_ {1,2}
        /// to set value3_.
        /// </summary>
        public static SubForm CreateDirectUseJobChangeItem(game.Human human, int tab)
        {
            SubForm subForm = new SubForm(29);
            subForm.tab_ = tab;
            subForm.mode_ = 5;
            SubForm.useItemHuman_ = human;
            return subForm;
        }

        /// <summary>
        /// Mode 2 uses items across a team. The members are kept in ary2_, and value1_ starts at 1
        /// as the count per member.
        /// </summary>
        public static SubForm CreateTeamUseItem(java.util.Vector v)
        {
            SubForm subForm = new SubForm(29);
            subForm.tab_ = 2;
            subForm.mode_ = 2;
            subForm.ary2_ = v;
            subForm.value1_ = (bririlin.unity.secure.XInt)1;
            return subForm;
        }

        /// <summary>
        /// Mode 4 lists smith materials on tab 1 and is handled by ProItemList3.
        /// </summary>
        public static SubForm CreateSmithUseItem()
        {
            SubForm subForm = new SubForm(29);
            subForm.mode_ = 4;
            subForm.tab_ = 1;
            return subForm;
        }

        /// <summary>
        /// Builds ary1_ as a list of {JInteger kind, data} pairs. Mode 4 builds its own list; every
        /// other mode asks GetItemList for the current tab.
        /// </summary>
        private void InitItemList()
        {
            if (mode_ == 0)
            {
                useItemHuman_ = null;
            }
            if (mode_ == 4)
            {
                ary1_ = new java.util.Vector();
                for (int i = 0; i < MyFormBase.apdat_.itemList_.Length; i++)
                {
                    data.ItemData itemData = MyFormBase.apdat_.itemList_[i];
                    // Mode 4 keeps items whose find_ is not 1 and whose smithType_ is not −1, and
                    // tags each one as kind 1.
                    if (itemData.find_ != 1 && (int)itemData.smithType_ != -1)
                    {
                        ary1_.AddElement(new object[]
                        {
                            new java.lang.JInteger(1),
                            itemData
                        });
                    }
                }
                java.util.Vector vector = ary1_;
                // Exchange sort into ascending sortID_. Each later element is compared with
                // position j, and they are swapped when position j holds the larger ID. For
                // example, sortIDs 5,2,7 become 2,5,7.
                for (int j = 0; j < vector.Size() - 1; j++)
                {
                    for (int k = vector.Size() - 1; k > j; k--)
                    {
                        object[] array = (object[])vector.ElementAt(j);
                        object[] array2 = (object[])vector.ElementAt(k);
                        if (((data.ItemData)array[1]).sortID_ > ((data.ItemData)array2[1]).sortID_)
                        {
                            vector.SetElementAt(array2, j);
                            vector.SetElementAt(array, k);
                        }
                    }
                }
            }
            else
            {
                ary1_ = GetItemList(tab_);
            }
            if (mode_ == 5)
            {
                list2_ = new int[]
                {
                    1,
                    2
                };
                // If tab_ is neither 1 nor 2, value3_ is left unchanged.
                for (int l = 0; l < list2_.Length; l++)
                {
                    if (list2_[l] == tab_)
                    {
                        value3_ = (bririlin.unity.secure.XInt)l;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the list only for form types 29 or 103, in step 0, when change is true. It
        /// resets the selection, reloads the tab and sets scrolling to 6 visible rows for tab 0 or
        /// mode 3 and 7 otherwise.
        /// </summary>
        private void ChangeItemList(bool change)
        {
            if ((type_ == 29 || type_ == 103) && processStep_ == 0 && change)
            {
                select_ = 0;
                ary1_ = GetItemList(tab_);
                ScrollControl(ary1_.Size(), (tab_ != 0 && mode_ != 3) ? 7 : 6);
            }
        }

        /// <summary>
        /// Runs the item list each frame. Any exception inside closes the form through Pop() in the
        /// catch. errLine_ is set to the last branch reached before that happens.
        /// </summary>
        private bool ProItemList()
        {
            try
            {
                formMan_.DrawAllForms();
                errLine_ = 0;
                if (mode_ != 3)
                {
                    bool flag = false;
                    // If any type-6 medal item is listed, key pulse 2 opens the billing form that
                    // raises the item cap. Mode 3 skips this.
                    for (int i = 0; i < MyFormBase.apdat_.medalList_.Length; i++)
                    {
                        data.MedalItem medalItem = MyFormBase.apdat_.medalList_[i];
                        if (medalItem.type_ == 6 && medalItem.IsListUp())
                        {
                            flag = true;
                        }
                    }
                    if (flag && canvas_.CheckKeyPulse(2))
                    {
                        return Push(system.form.BillingForm.CreateItemMaxUp());
                    }
                }
                errLine_ = 1;
                // Modes 3, 4 and 5 go to their own handlers. Modes 0, 1 and 2 share the logic
                // below.
                if (mode_ == 3)
                {
                    errLine_ = 2;
                    return ProItemList2();
                }
                if (mode_ == 4)
                {
                    errLine_ = 3;
                    return ProItemList3();
                }
                if (mode_ == 5)
                {
                    errLine_ = 4;
                    return ProItemList4();
                }
                if (processStep_ == 0)
                {
                    // When a child dialog pushed earlier has returned, its values are copied into
                    // locals and dialog_ is cleared first, so each result is handled only once.
                    if (dialog_ != null)
                    {
                        int result_ = dialog_.result_;
                        int dialogType = dialog_.type_;
                        int num = (int)dialog_.value1_;
                        game.Human human = dialog_.itemUseHuman_;
                        int dialogMode = dialog_.mode_;
                        dialog_ = null;
                        // After a type-16 dialog in mode 1, every equip entry's workEquipNum_ is
                        // recounted as the number of characters currently wearing it.
                        if (dialogType == 16 && dialogMode == 1)
                        {
                            errLine_ = 5;
                            for (int j = 0; j < ary1_.Size(); j++)
                            {
                                object[] obj = (object[])ary1_.ElementAt(j);
                                if (obj[1] is data.EquipData)
                                {
                                    data.EquipData equipData = (data.EquipData)obj[1];
                                    equipData.workEquipNum_ = 0;
                                    for (int k = 0; k < MyFormBase.apdat_.humans_[0].Size(); k++)
                                    {
                                        game.Human human2 = (game.Human)MyFormBase.apdat_.humans_[0].ElementAt(k);
                                        if (human2.crew_ is game.Character && ((game.Character)human2.crew_).CheckEquip(equipData))
                                        {
                                            equipData.workEquipNum_++;
                                        }
                                    }
                                }
                            }
                        }
                        else if (dialogType == 15)
                        {
                            SubForm.useItemHuman_ = human;
                        }
                        else if (dialogType == 1 && result_ == 0)
                        {
                            errLine_ = 6;
                            Pop();
                            return Push(SubForm.CreateUseDrugItem(MyFormBase.apdat_.itemList_[num]));
                        }
                    }
                    int num2 = tab_;
                    if (mode_ == 0)
                    {
                        if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
                        {
                            // Tabs wrap in both directions. With 4 tabs, left from 0 gives
                            // (0−1+4)%4 = 3, and right from 3 gives (3+1+4)%4 = 0.
                            tab_ = (tab_ - 1 + itemListTab_.Length) % itemListTab_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
                        {
                            tab_ = (tab_ + 1 + itemListTab_.Length) % itemListTab_.Length;
                        }
                        // Tab 0 shows soft label 19 in slot 3, and every other tab shows label 0.
                        if (tab_ == 0)
                        {
                            SetSoftLabel(19, 3);
                        }
                        else
                        {
                            SetSoftLabel(0, 3);
                        }
                    }
                    else if (mode_ == 2)
                    {
                        // The per-member count wraps between 1 and the item cap divided by the
                        // team size. For example, a cap of 99 and 3 members gives 33, so left from
                        // 1 jumps to 33.
                        int num3 = MyFormBase.apdat_.player_.GetItemMaxNum() / ary2_.Size();
                        if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
                        {
                            value1_--;
                            if ((int)value1_ < 1)
                            {
                                value1_ = (bririlin.unity.secure.XInt)num3;
                            }
                        }
                        else if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
                        {
                            value1_++;
                            if (num3 < (int)value1_)
                            {
                                value1_ = (bririlin.unity.secure.XInt)1;
                            }
                        }
                    }
                    // Switching tabs resets the selection and reloads ary1_. Tab 0 scrolls 6 rows
                    // and other tabs scroll 7.
                    if (tab_ != num2)
                    {
                        select_ = 0;
                        ary1_ = GetItemList(tab_);
                    }
                    if (tab_ == 0)
                    {
                        SlipScrollControl(ary1_.Size(), 6, 24);
                    }
                    else
                    {
                        SlipScrollControl(ary1_.Size(), 7, 24);
                    }
                    // The action key only counts while the selection points at a real row, so an
                    // empty list ignores it.
                    if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) && select_ < ary1_.Size())
                    {
                        errLine_ = 7;
                        object[] array = (object[])ary1_.ElementAt(select_);
                        int intValue = ((java.lang.JInteger)array[0]).IntValue();
                        data.BaseData baseData = (data.BaseData)array[1];
                        errLine_ = 8;
                        if (intValue == 2)
                        {
                            if (mode_ == 2)
                            {
                                errLine_ = 9;
                                // Team use needs enough stock for every member. With 3 members and
                                // 5 each, at least 15 must be held; otherwise the press does
                                // nothing.
                                if (ary2_.Size() * (int)value1_ <= ((data.ItemData)baseData).GetNum())
                                {
                                    return Push(SubForm.CreateTeamAddExp(ary2_, (data.ItemData)baseData, (int)value1_));
                                }
                            }
                            else if (0 < ((data.ItemData)baseData).GetNum())
                            {
                                // Direct use opens the detail view for the single human, with
                                // processStep_ −1 and the held count passed in selectX_.
                                if (mode_ == 1)
                                {
                                    errLine_ = 10;
                                    java.util.Vector vector = new java.util.Vector();
                                    vector.AddElement(SubForm.useItemHuman_);
                                    SubForm subForm = SubForm.CreateFriendParamDetail(2, vector, 0);
                                    subForm.object_ = (data.ItemData)baseData;
                                    subForm.processStep_ = -1;
                                    subForm.selectX_ = ((data.ItemData)baseData).GetNum();
                                    subForm.selectY_ = 0;
                                    return Push(subForm);
                                }
                                errLine_ = 11;
                                dialog_ = SubForm.CreateUseItemFriendList(SubForm.useItemHuman_, (data.ItemData)baseData);
                                return Push(dialog_);
                            }
                        }
                        else if (intValue == 1)
                        {
                            errLine_ = 12;
                            data.ItemData itemData = (data.ItemData)baseData;
                            // Kind-1 entries do nothing when none are held, refuse type 0 with a
                            // message, and otherwise branch by item type.
                            if (itemData.GetNum() <= 0)
                            {
                                return true;
                            }
                            if (itemData.type_ == 0)
                            {
                                return Push(SubForm.MakeDialog(bririlin.unity.util.Language.TranslateText("このアイテムは使えません", true)));
                            }
                            if (itemData.type_ == 2)
                            {
                                bool flag2 = itemData.IsKnowUp();
                                // Type-2 items with allType_ 4, or ones that pass IsKnowUp, open
                                // the friend picker. For a know-up item used on a character,
                                // value3_ is set to 2 on that picker. Other type-2 items ask
                                // yes/no, and the answer is handled as dialog type 1 above.
                                if ((int)itemData.allType_ == 4 || flag2)
                                {
                                    errLine_ = 13;
                                    dialog_ = SubForm.CreateUseItemFriendList(SubForm.useItemHuman_, (data.ItemData)baseData);
                                    if (flag2 && SubForm.useItemHuman_ != null && SubForm.useItemHuman_.crew_ is game.Character)
                                    {
                                        dialog_.value3_ = (bririlin.unity.secure.XInt)2;
                                    }
                                    return Push(dialog_);
                                }
                                errLine_ = 14;
                                dialog_ = SubForm.MakeDialog(SubForm.LT("<0>を使用しますか", itemData.name_), SubForm.BUTTONSTR_HAI_IIE);
                                dialog_.value1_ = (bririlin.unity.secure.XInt)itemData.id_;
                                return Push(dialog_);
                            }
                            else if (itemData.type_ == 3)
                            {
                                errLine_ = 15;
                                dialog_ = SubForm.CreateUseItemFriendList(SubForm.useItemHuman_, (data.ItemData)baseData);
                                return Push(dialog_);
                            }
                            else if (itemData.type_ == 4)
                            {
                                errLine_ = 16;
                                // Type-4 items are refused while surveying, during a pirate
                                // battle, or while whistleTime_ is still positive. Only then is
                                // the yes/no confirmation asked.
                                if (MyFormBase.apdat_.player_.surveyCourse_ != null)
                                {
                                    return Push(SubForm.MakeDialog(bririlin.unity.util.Language.TranslateText("測量中は追加できません", true)));
                                }
                                if (MyFormBase.apdat_.player_.currentShip_ != null && MyFormBase.apdat_.player_.currentShip_.IsPirateBattle())
                                {
                                    return Push(SubForm.MakeDialog(bririlin.unity.util.Language.TranslateText("対戦中は追加できません", true)));
                                }
                                if (0 < MyFormBase.apdat_.player_.whistleTime_.Get())
                                {
                                    return Push(SubForm.MakeDialog(bririlin.unity.util.Language.TranslateText("効果がありません", true)));
                                }
                                errLine_ = 17;
                                dialog_ = SubForm.MakeDialog(SubForm.LT("<0>を使用しますか", itemData.name_), SubForm.BUTTONSTR_HAI_IIE);
                                dialog_.value1_ = (bririlin.unity.secure.XInt)itemData.id_;
                                return Push(dialog_);
                            }
                            else if (itemData.type_ == 5)
                            {
                                errLine_ = 18;
                                dialog_ = SubForm.CreateUseItemFriendList(SubForm.useItemHuman_, (data.ItemData)baseData);
                                return Push(dialog_);
                            }
                        }
                        else if (intValue == 0)
                        {
                            // For equipment, all characters wearing it are gathered. The detail
                            // view opens if any are found; otherwise a message names the item.
                            data.EquipData equipData2 = (data.EquipData)baseData;
                            java.util.Vector vector2 = new java.util.Vector();
                            for (int l = 0; l < MyFormBase.apdat_.humans_[0].Size(); l++)
                            {
                                game.Human human3 = (game.Human)MyFormBase.apdat_.humans_[0].ElementAt(l);
                                if (human3.crew_ is game.Character && ((game.Character)human3.crew_).CheckEquip(equipData2))
                                {
                                    vector2.Add(human3);
                                }
                            }
                            if (0 < vector2.Size())
                            {
                                dialog_ = SubForm.CreateFriendParamDetail(1, vector2, 0);
                                return Push(dialog_);
                            }
                            return Push(SubForm.MakeDialog(SubForm.LT("<0>を<br>装備している人はいません", equipData2.name_)));
                        }
                    }
                    else
                    {
                        if (MyFormBase.apdat_.IsPushSoftLabel(3))
                        {
                            return Pop();
                        }
                        // Soft label 19 toggles value2_ between 0 and 1.
                        if (MyFormBase.apdat_.IsPushSoftLabel(19))
                        {
                            value2_ = (bririlin.unity.secure.XInt)(((int)value2_ + 1) % 2);
                        }
                    }
                }
                else if (processStep_ == 1)
                {
                    // Step 1 opens one detail form per member of ary2_, using frame_ as the index.
                    // Each return here pushes the next member, and when all are done the form goes
                    // back to step 0.
                    if (frame_ < ary2_.Size())
                    {
                        object[] array2 = (object[])ary1_.ElementAt(select_);
                        int intValue2 = ((java.lang.JInteger)array2[0]).IntValue();
                        data.BaseData baseData2 = (data.BaseData)array2[1];
                        java.util.Vector vector3 = new java.util.Vector();
                        vector3.AddElement(ary2_.ElementAt(frame_));
                        SubForm subForm2 = SubForm.CreateFriendParamDetail(2, vector3, 0);
                        subForm2.object_ = (data.ItemData)baseData2;
                        subForm2.processStep_ = -2;
                        subForm2.selectX_ = (int)value1_;
                        subForm2.selectY_ = 1;
                        subForm2.value7_ = (bririlin.unity.secure.XInt)1;
                        subForm2.page_ = frame_;
                        subForm2.pagesNum_ = ary2_.Size();
                        frame_++;
                        return Push(subForm2);
                    }
                    frame_ = 0;
                    processStep_ = 0;
                    return true;
                }
            }
            catch (System.Exception)
            {
                return Pop();
            }
            return true;
        }

        /// <summary>
        /// Mode 3 closes the list immediately.
        /// </summary>
        private bool ProItemList2()
        {
            return Pop();
        }

        /// <summary>
        /// Runs the smith material list. An empty list closes this form and shows a message in its
        /// place. Otherwise it scrolls 7 rows, and the action key opens the wharf smith for the
        /// chosen item if at least one is held.
        /// </summary>
        private bool ProItemList3()
        {
            if (ary1_.Size() <= 0)
            {
                Pop();
                return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("特殊なアイテムが必要です", true)));
            }
            SlipScrollControl(ary1_.Size(), 7, 24);
            if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
            {
                object[] array = (object[])ary1_.ElementAt(select_);
                int intValue = ((java.lang.JInteger)array[0]).IntValue();
                data.ItemData itemData = (data.ItemData)array[1];
                if (itemData.GetNum() <= 0)
                {
                    return true;
                }
                return Push(CreateWharfSmith2(itemData));
            }
            return !MyFormBase.apdat_.IsPushSoftLabel(3) || Pop();
        }
    }
}
