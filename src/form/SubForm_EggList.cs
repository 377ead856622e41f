/*
 * Draws and drives the farm and egg-list screens of SubForm, plus the crew work-type check box.
 * DrawWharfShopEgg draws one of several layouts chosen by processStep_: the shop menu in step 0,
 * then the farm slot grid in steps 1 to 9 with a different dialog per step. DrawEggShopBox draws
 * one grid slot by looking its entry up in a slice of farm data. CreateEggListModeSale and
 * CreateEggListModeSelect set mode_, and that decides what ProEggList does once an egg is
 * confirmed: it either sells the egg or removes it from the ship warehouse and leaves it in
 * object_. DrawEggList shows the matching dialog.
 */
using System;
using java.lang;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using ext.util;
using main;
using game;
using game.map;
namespace form
{
	public partial class SubForm : MyFormBase, JRunnable {
        /// <summary>
        /// Step 0 draws the mode menu with a description for mode_. Steps 1 to 9 draw the farm grid
        /// with a parameter panel for the selected slot, the capacity panel, and a dialog for the
        /// current step. Steps 1 and 9 are the only ones that register touch areas for the list.
        /// </summary>
        private void DrawWharfShopEgg(Graphics g)
        {
            if (processStep_ == 0)
            {
                string[] modes = new string[EGG_SHOP_MODE.Length];
                for (int i = 0; i < EGG_SHOP_MODE.Length; i++)
                {
                    modes[i] = EGG_SHOP_MODE[i];
                    // Entry 3 gets the red discount markup only while weekly bonus 18 is active.
                    // It is also shown only on even 12-tick halves of loopCounter_, so the label
                    // blinks between the plain and the marked text.
                    if (i == 3 && apdat_.player_.CheckWeeklyBonus(18) && loopCounter_ / 12 % 2 == 0)
                    {
                        modes[i] = LT("<co=255,0,0>本日</co><0><co=255,0,0>割引</co>", modes[i]);
                    }
                }
                // The menu is drawn 20 px higher by shifting the shared WINDOW_OFFSET_Y. It is
                // restored right after the call, so other windows drawn later are unaffected.
                WINDOW_OFFSET_Y -= 20;
                int[] box = DrawSubCommandBox(g, wharfArea_.GetBlock().name_, modes, mode_, 1507328);
                WINDOW_OFFSET_Y += 20;
                int originX = g.GetOriginX();
                int originY = g.GetOriginY();
                // The description box is placed in screen coordinates from the returned box
                // rectangle, so the origin is reset to 0,0 and restored afterwards.
                g.SetOrigin(0, 0);
                DrawMiniBox(g, box[0] - 31, box[1] + box[3] + 4, 196);
                g.SetColor(AppData.COLOR_FONT_BLACK);
                string desc = Language.TranslateText("ﾓﾝｽﾀｰを世話します", true);
                if (mode_ == 1)
                {
                    desc = Language.TranslateText("牧場内のﾓﾝｽﾀｰを入替ます", true);
                }
                else if (mode_ == 2)
                {
                    desc = Language.TranslateText("Lv50以上の改ﾓﾝｽﾀｰを覚醒します", true);
                }
                else if (mode_ == 3)
                {
                    desc = Language.TranslateText("何がでるかおたのしみ", true);
                }
                g.DrawString(desc, (float)((view_.GetGameWidth() - 240) / 2 + TYPE_BATTLE_OPTION), (float)(box[1] + box[3] + 4 + 4), 2);
                g.SetOrigin(originX, originY);
            }
            else if (1 <= processStep_ && processStep_ <= 9)
            {
                // Only the browsing step and the exchange step (9) accept touches on the grid and
                // show the pulsing arrows and the cursor pointer. The other steps draw the grid
                // frozen behind their dialog.
                bool listActive = processStep_ == 1 || processStep_ == 9;
                int eggNum = apdat_.player_.GetWarehouseEggNum();
                string title = StringUtil.Replace(LT("ﾓﾝｽﾀｰ牧場         ﾀﾏｺﾞ <0>個所持"), string.Empty + eggNum);
                if (processStep_ == 9)
                {
                    // In step 9, value2_ is -1 until a source slot has been picked. After that,
                    // the title switches to the prompt for the destination.
                    title = (int)value2_ != -1 ? LT("交換先を選択") : LT("交換元を選択");
                }
                DrawWindow(g, LIST_WINDOW_W, LIST_WINDOW_H, 0, WINDOW_OFFSET_Y - 20, title, 0, 0, true, true, true);
                int widen = 0;
                if (!Jp())
                {
                    widen = 8;
                }
                if (processStep_ == 1)
                {
                    AddTouch(g, TYPE_GET_TAP_JOY - widen, -9, TYPE_SOFUKO_SHOP + widen, 16, Click(21));
                }
                int farmMax = apdat_.player_.GetFarmMax();
                if (listActive)
                {
                    AddTouchSlipScroll(g, 10, 22, 208, TYPE_NET_BATTLE_RANK, TYPE_LOSE, farmMax, 12, 2);
                    DrawHorizontallScroll(g, 10, 14, 208, farmMax, 12, 2);
                }
                // Twelve slots are fetched from scrollValue_ on, six columns of two rows. The loop
                // below also stops at farmMax, so slots past the farm size are never drawn.
                Vector<object[]> farm = apdat_.player_.GetFarmMonsters(scrollValue_, scrollValue_ + 10 + 2);
                g.SetColor(255, 0, 0);
                g.SetClip(10f, 22f, 208f, 108f);
                for (int n = scrollValue_; n < scrollValue_ + 10 + 2 && n < farmMax; n++)
                {
                    // Slots fill columns top to bottom. For example, n = 5 lands in column 2, row
                    // 1, shifted left by camX_ for the horizontal scroll.
                    int boxX = 10 + n / 2 * TYPE_LOSE - (int)camX_;
                    int boxY = 22 + n % 2 * TYPE_GET_EVENT;
                    int boxW = TYPE_BUILD_INFO;
                    DrawEggShopBox(g, farm, n, boxX, boxY, n == select_);
                    if (listActive)
                    {
                        AddTouchSlipClick(g, boxX, boxY, boxW, 52, 131072 | n, true);
                    }
                }
                int selX = 10 + select_ / 2 * TYPE_LOSE - (int)camX_;
                int selY = 22 + select_ % 2 * TYPE_GET_EVENT;
                // The cursor is five nested rectangles, each inset by one pixel. Rings 1 and 2 use
                // a second colour, giving a bordered highlight around slot select_.
                for (int u = 0; u < 5; u++)
                {
                    if (u == 1 || u == 2)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(226, 255, 77));
                    }
                    else
                    {
                        g.SetColor(Graphics.GetColorOfRGB(TYPE_GET_TAP_JOY, 255, 3));
                    }
                    g.DrawRect(selX + u, selY + u, TYPE_BUILD_INFO - u * 2 - 1, 52 - u * 2 - 1);
                }
                g.ClearClip();
                // While the player picks the exchange destination, a marker stays on the source
                // slot stored in value2_. It uses the same column and row layout as the grid.
                if (processStep_ == 9 && (int)value2_ != -1)
                {
                    g.SetClip(0f, 2f, 228f, 108f);
                    int fromX = 10 + (int)value2_ / 2 * TYPE_LOSE - (int)camX_;
                    int fromY = 22 + (int)value2_ % 2 * TYPE_GET_EVENT;
                    apdat_.resCom_.DrawSeb(g, (float)(fromX + 20), (float)(fromY + 10), TYPE_AUTO_SAVE);
                    g.ClearClip();
                }
                if (listActive)
                {
                    g.SetClip(0f, 22f, 228f, 108f);
                    apdat_.resCom_.DrawSeb(g, (float)(selX + TYPE_BUILD_INFO), (float)(selY + 26), 3);
                    g.ClearClip();
                }
                if (listActive)
                {
                    // The arrow alpha follows Lib.Sin of loopCounter_ * 12, scaled by 100 and
                    // mapped onto 0 to 255. The arrows are skipped on ticks where the wave gives
                    // zero or less.
                    int wave = (TYPE_MEDAL_HISTORY - (int)(Lib.Sin(loopCounter_ * 12) * 100f)) / 2;
                    int alpha = 255 * wave / TYPE_MEDAL_HISTORY;
                    if (0 < alpha)
                    {
                        g.SetRenderMode(1, alpha, 255 - alpha);
                        apdat_.DrawSebScale(g, 0, 22, apdat_.resGame_.seb[TYPE_SUGOROKU_ITEM], 3, 10, TYPE_NET_BATTLE_RANK);
                        apdat_.resGame_.DrawSeb(g, 0f, 76f, TYPE_SUGOROKU, 3);
                        apdat_.DrawSebScale(g, LIST_WINDOW_W, 22, apdat_.resGame_.seb[TYPE_SUGOROKU_ITEM], 1, 10, TYPE_NET_BATTLE_RANK);
                        apdat_.resGame_.DrawSeb(g, 229f, 76f, TYPE_SUGOROKU, 1);
                        g.SetRenderMode();
                    }
                }
                // Each farm entry holds an int[] whose first value is the kind: 0 for an egg and 1
                // for a monster. An empty slot gives -1 here.
                object[] selected = apdat_.player_.GetFarmMonster(select_);
                int kind = selected != null ? ((int[])selected[0])[0] : -1;
                if (kind == 0)
                {
                    DrawEggColorbox(g, (Egg)selected[1], 16, TYPE_OPEN_MAIL);
                }
                else if (kind == 1)
                {
                    DrawMonsterFarmParamBox(g, (Monster)selected[1], 16, TYPE_OPEN_MAIL);
                }
                else if (processStep_ != 9)
                {
                    // This is reached for an empty slot outside step 9, prompting the player to
                    // place an egg there.
                    apdat_.DrawSubBox(g, 8, TYPE_OPEN_MAIL, 213, TYPE_MEDAL_SHOP);
                    g.SetColor(255, 255, 255);
                    g.DrawString(Language.TranslateText("タッチでたまご配置", true), 114f, 155f, TYPE_PRIZE_TERM_LIST);
                }
                if (processStep_ != 9)
                {
                    g.SetColor(33, TYPE_PICTURE_BOOK_DETAIL, TYPE_WEB);
                    g.DrawRect(0f, 183f, 57f, 32f);
                    g.SetColor(TYPE_GET_OLD_CREW, 219, 231);
                    g.DrawRect(1f, 184f, 55f, 30f);
                    g.SetColor(TYPE_EGG_IN_ITEM, 142, 247);
                    g.FillRect(2f, 185f, 54f, 29f);
                    g.SetColor(255, 255, 255);
                    g.DrawString(LF("10,,+1"), LT("最大所持"), 5f, 187f);
                    g.DrawStringBold(LT("<0>体", (long)apdat_.player_.GetFarmMax()), 51f, 200f, Graphics.GetColorOfRGB(30, 30, 30), 4);
                    g.SetColor(33, TYPE_PICTURE_BOOK_DETAIL, TYPE_WEB);
                    g.DrawRect(59f, 183f, 169f, 32f);
                    g.SetColor(TYPE_GET_OLD_CREW, 219, 231);
                    g.DrawRect(60f, 184f, 167f, 30f);
                    g.SetColor(TYPE_EGG_IN_ITEM, 142, 247);
                    g.FillRect(61f, 185f, 166f, 29f);
                    // When weekly bonus 15 is active, the expansion line moves up 6 px to make
                    // room for the speed-up notice. That notice is drawn at 199 + 6 + 2 = 207.
                    int bonusOffset = !apdat_.player_.CheckWeeklyBonus(15) ? 0 : -6;
                    if (apdat_.player_.IsFarmSizeMax())
                    {
                        g.SetColor(255, 255, 255);
                        g.DrawString(Language.TranslateText("これ以上拡張できません", true), 144f, (float)(199 + bonusOffset), TYPE_PRIZE_TERM_LIST);
                    }
                    else
                    {
                        g.SetColor(255, 255, 255);
                        g.DrawString(Language.TranslateText("+20体拡張", true), 67f, (float)(199 + bonusOffset), 32);
                        // The expansion price is passed negated when the player holds less than
                        // 300000, so DrawCommaNum receives a negative value in that case.
                        int price = 300000;
                        if (apdat_.player_.GetMoney() < 300000L)
                        {
                            price = -price;
                        }
                        Lib.DrawCommaNum(g, (long)price, 220f, (float)(195 + bonusOffset), 4, (sbyte)1, (sbyte)0, (sbyte)1);
                        if (listActive)
                        {
                            AddTouch(g, TYPE_USE_DRUG_ITEM, 191 + bonusOffset, 160, 17, Click(1));
                        }
                    }
                    // The speed-up notice appears only while the bonus offset is in effect, and
                    // only on even 20-tick halves, so it blinks.
                    if (bonusOffset != 0 && loopCounter_ / 20 % 2 == 0)
                    {
                        g.SetColor(255, 255, 255);
                        g.DrawString(Language.TranslateText("本日孵化スピードアップ中", true), 144f, (float)(199 - bonusOffset + 2), TYPE_PRIZE_TERM_LIST);
                    }
                }
                if (processStep_ == 2)
                {
                    string[] commands = new string[] { Language.TranslateText("育成する", true), Language.TranslateText("売却する", true) };
                    string header = Language.TranslateText("あと<0>個で孵化開始", true);
                    Egg egg = (Egg)selected[1];
                    // The header shows how many grow items are still needed. For example, a
                    // maximum of 5 with growItemCount_ 2 shows 3.
                    header = StringUtil.Replace(header, string.Empty + (egg.GetGrowItemMaxCount() - egg.growItemCount_));
                    int[] box = DrawSubCommandBox(g, header, commands, focus_, 1441792);
                    int originX = g.GetOriginX();
                    int originY = g.GetOriginY();
                    g.SetOrigin(0, 0);
                    DrawMiniBox(g, box[0] - 31, box[1] + TYPE_CAMERA_MOVE_TO_EVENT, 196);
                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    g.DrawString(Language.TranslateText("ｱｲﾃﾑや装備でたまごが強化されます", true), (float)(box[0] - 31 + 3), (float)(box[1] + TYPE_CAMERA_MOVE_TO_EVENT + 4));
                    g.SetOrigin(originX, originY);
                }
                else if (processStep_ == 3 || processStep_ == 4)
                {
                    string[] commands = new string[] { string.Empty, Language.TranslateText("戻る", true) };
                    string message = string.Empty;
                    if (processStep_ == 3)
                    {
                        commands[0] = Language.TranslateText("開始する", true);
                        message = Language.TranslateText("育成、売却はできなくなります", true);
                    }
                    else
                    {
                        commands[0] = Language.TranslateText("売却する", true);
                        message = LT("<0>Ｇで売却します", AppData.CommaSeparate(((Egg)selected[1]).GetPrice()));
                    }
                    // Steps 3 and 4 use value1_ as the dialog cursor, while the other dialogs in
                    // this method use focus_.
                    DrawEggDialog(g, (Egg)selected[1], commands, message, (int)value1_, 917504);
                }
                if (processStep_ == 5)
                {
                    string[] commands = new string[] { Language.TranslateText("連れていく", true), Language.TranslateText("別れる", true) };
                    string header = LT("船内 <0>/<1>体", string.Empty + apdat_.player_.GetKeepMonsterNum() + "\t" + apdat_.player_.GetKeepMonsterMax());
                    int[] box = DrawSubCommandBox(g, header, commands, focus_, 1441792);
                    // When the monster cannot sortie, a hint box with its sortie cost is drawn
                    // under the command box. It is positioned relative to the box origin and
                    // centred on the box width.
                    if (!((Monster)selected[1]).CheckSortie())
                    {
                        string hint = StringUtil.Replace(Language.TranslateText("ランク<co=255,0,0><0></co>以上で戦闘に参加できます", true), string.Empty + ((Monster)selected[1]).GetSortieCost());
                        int originX = g.GetOriginX();
                        int originY = g.GetOriginY();
                        g.SetOrigin(box[0], box[1]);
                        DrawMiniBox(g, (box[2] - 214) / 2, box[3] + 2, 214);
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        g.DrawString2(hint, (float)((box[2] - 214) / 2 + TYPE_CAMERA_MOVE_TO_EVENT), (float)(box[3] + 2 + 3), 2);
                        g.SetOrigin(originX, originY);
                    }
                }
                else if (processStep_ == 6)
                {
                    string[] commands = new string[] { Language.TranslateText("ﾓﾝｽﾀｰを牧場へ", true), Language.TranslateText("たまごを配置", true) };
                    string header = string.Empty;
                    // The header follows the highlighted command. Focus 0 shows ship occupancy and
                    // focus 1 shows the size of GetEggList.
                    if (focus_ == 0)
                    {
                        header = LT("船内 <0>/<1>体", string.Empty + apdat_.player_.GetKeepMonsterNum() + "\t" + apdat_.player_.GetKeepMonsterMax());
                    }
                    else if (focus_ == 1)
                    {
                        header = LT("たまご <0>個", (long)GetEggList().Size());
                    }
                    DrawSubCommandBox(g, header, commands, focus_, 1441792);
                }
                else if (processStep_ == 7)
                {
                    string[] commands = new string[] { Language.TranslateText("別れる", true), Language.TranslateText("戻る", true) };
                    string message = LT("<0>Ｇで売却します", AppData.CommaSeparate(((Monster)selected[1]).GetSalePrice()));
                    DrawMonsterDialog(g, (Monster)selected[1], commands, message, focus_, 1441792);
                }
                else if (processStep_ == 8)
                {
                    string[] commands = new string[] { Language.TranslateText("船内から牧場へ", true), Language.TranslateText("戻る", true) };
                    DrawMonsterDialog(g, (Monster)selected[1], commands, Language.TranslateText("船内のﾓﾝｽﾀｰを牧場に送ります", true), focus_, 1441792);
                }
            }
        }
        /// <summary>
        /// Passing a null human selects the all-crew layout: one extra confirm row, rows 2 px
        /// tighter, and the given flag word used as the check state.
        /// </summary>
        private void DrawSubCommandAllCrewCheckBox(Graphics g, string title, int flag, int focus, int valueID)
        {
            DrawSubCommandCheckBox(g, title, (Human)null, flag, focus, valueID);
        }
        private void DrawSubCommandCheckBox(Graphics g, string title, Human human, int focus, int valueID)
        {
            // With no human, the check state is 0, so every box is drawn unchecked.
            int workType = 0;
            if (human != null)
            {
                workType = human.crewWorkType_;
            }
            DrawSubCommandCheckBox(g, title, human, workType, focus, valueID);
        }
        private void DrawSubCommandCheckBox(Graphics g, string title, Human human, int humanFlag, int focus, int valueID)
        {
            int originX = g.GetOriginX();
            int originY = g.GetOriginY();
            // The origin is reset to 0,0 for drawing. The finally block puts the caller's origin
            // back even if drawing throws.
            try
            {
                g.SetOrigin(0, 0);
                FillFullAlpha(g);
                // The extra row exists only in the all-crew form and is the confirm command drawn
                // by the else branch below.
                int rows = Human.CREW_WORK_LIST.Length + (human != null ? 0 : 1);
                int step = SELECT_BOX_STEP + (human != null ? 0 : -2);
                int height = TYPE_BUILD_INFO + step * rows;
                DrawSelectBox(g, 152, height, 0);
                // A title takes priority over the crew header. With no title, the crew's figure
                // and name are drawn instead, and the animation set depends on crew_.type_.
                if (title != null)
                {
                    g.SetColor(255, 255, 255);
                    g.DrawString(title, 76f, 5f, 2);
                }
                else if (human != null)
                {
                    DrawLRArrow(g, 9, 11, 134);
                    g.SetClip(2f, 2f, 128f, 18f);
                    if (human.crew_.type_ == 0)
                    {
                        human.crew_.Draw(g, 27, 22, 0, 5, loopCounter_ % apdat_.resBody_.seb[5].GetMaxFrame());
                    }
                    if (human.crew_.type_ == 1)
                    {
                        human.crew_.Draw(g, 27, 22 + human.crew_.GetHeightOff(), 0, 2, loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame());
                    }
                    g.SetColor(255, 255, 255);
                    g.DrawString(human.crew_.GetName(), 41f, 5f);
                    g.ClearClip();
                }
                string hint = string.Empty;
                for (int i = 0; i < rows; i++)
                {
                    // Row spacing is step + 4 for one crew member and step + 1 for all crew.
                    // Because step is already 2 smaller in the all-crew form, its rows pack
                    // closer.
                    int rowStep = step + (human != null ? 4 : 1);
                    int rowOffset = human != null ? 2 : 1;
                    apdat_.resWindow_.DrawSeb(g, 76f, (float)(24 + i * rowStep + 3 + rowOffset), TYPE_JOB_CHANGE);
                    if (i < Human.CREW_WORK_LIST.Length)
                    {
                        string label = (string)Human.CREW_WORK_LIST[i][0];
                        int flag = ((JInteger)Human.CREW_WORK_LIST[i][1]).IntValue();
                        if (focus == i)
                        {
                            hint = LT("", label);
                        }
                        FillCommandArea(g, focus == i, 27, 32 + i * rowStep + rowOffset, TYPE_PICTURE_BOOK_DETAIL, 16, Drug(valueID | i, (sbyte)1));
                        DrawCommandStringE(LF("10,+6,+1"), g, focus == i, label, TYPE_EGG_HATCHIN_EVENT, TYPE_PRIZE_TERM_LIST + i * rowStep + rowOffset, 2, AppData.COLOR_FONT_BLACK);
                        // Each work row's box shows frame 1 when humanFlag has that row's bit set
                        // and frame 0 otherwise.
                        apdat_.resWindow_.DrawSeb(g, 25f, 32 + i * rowStep + rowOffset, TYPE_WHARF_SMITH_2, !Lib.BitCheck(humanFlag, flag) ? 0 : 1);
                    }
                    else
                    {
                        // The confirm row registers through Slist rather than Drug, and its hint
                        // replaces the one set for work rows.
                        FillCommandArea(g, focus == i, 27, 32 + i * rowStep + rowOffset, TYPE_PICTURE_BOOK_DETAIL, 16, Slist(valueID | i, (sbyte)0));
                        DrawCommandStringE(LF("10,+6,+1"), g, focus == i, LT("決定"), TYPE_EGG_HATCHIN_EVENT, TYPE_PRIZE_TERM_LIST + i * rowStep + rowOffset, 2, AppData.COLOR_FONT_BLACK);
                        if (focus == i)
                        {
                            hint = LT("船員に反映します");
                        }
                    }
                }
                DrawMiniBox(g, -31, height + 4, 214);
                g.SetColor(AppData.COLOR_FONT_BLACK);
                g.DrawString(hint, 76f, (float)(height + 4 + 4), 2);
            }
            finally
            {
                g.SetOrigin(originX, originY);
            }
        }
        private void DrawEggShopBox(Graphics g, Vector<object[]> list, int index, int x, int y, bool isFocus)
        {
            object[] entry = null;
            // The fetched list holds only the occupied slots in the window. Each entry is found by
            // matching info[1] against the slot index, and a slot with no match is treated as
            // empty.
            for (int i = 0; i < list.Size(); i++)
            {
                object[] item = list.ElementAt(i);
                int[] info = (int[])item[0];
                if (info[1] == index)
                {
                    entry = item;
                    break;
                }
            }
            bool isMonster = false;
            // Empty slots get a grey frame and egg slots a light frame. Monster slots use
            // charBoxColor[1][0] and add a 14 px header band for the level row drawn after the
            // clip.
            if (entry == null || ((int[])entry[0])[0] == 0)
            {
                g.SetColor(entry != null ? Graphics.GetColorOfRGB(249, 252, 253) : Graphics.GetColorOfRGB(163, 163, 163));
                g.DrawRect(x, y, 39f, 51f);
                g.SetColor(entry != null ? Graphics.GetColorOfRGB(149, PARAM_BOX_W, 255) : Graphics.GetColorOfRGB(TYPE_BAN_OFF, TYPE_BAN_OFF, TYPE_BAN_OFF));
                g.DrawRect(x + 1, y + 1, 37f, 49f);
                g.SetColor(entry != null ? Graphics.GetColorOfRGB(TYPE_SUGOROKU_STAGE_SELECT, 225, 235) : Graphics.GetColorOfRGB(TYPE_NET_BATTLE_RANK, TYPE_NET_BATTLE_RANK, TYPE_NET_BATTLE_RANK));
                g.FillRect(x + 2, y + 2, 36f, 48f);
            }
            else if (((int[])entry[0])[0] == 1)
            {
                isMonster = true;
                int[] colors = charBoxColor[1][0];
                g.SetColor(colors[0]);
                g.DrawRect(x, y, 39f, 51f);
                g.SetColor(colors[1]);
                g.DrawRect(x + 1, y + 1, 37f, 49f);
                g.SetColor(colors[2]);
                g.FillRect(x + 2, y + 2, 36f, 14f);
                g.SetColor(colors[3]);
                g.FillRect(x + 2, y + 16, 36f, 35f);
            }
            // For monsters, the clip starts below the header band and is 14 px shorter, so the
            // figure cannot cover the level and experience display.
            g.ClipRect(x + 2, y + 2 + (!isMonster ? 0 : 14), 36f, TYPE_WHARF_BUILD_END + (!isMonster ? 0 : -14), true);
            if (entry == null)
            {
                g.SetColor(255, 255, 255);
                g.DrawString(Language.TranslateText("空き", true), (float)(x + 20), (float)(y + 26), TYPE_PRIZE_TERM_LIST);
            }
            else
            {
                int[] info = (int[])entry[0];
                if (info[0] == 0)
                {
                    Egg egg = (Egg)entry[1];
                    egg.Draw(g, (float)(x + 20), (float)(y + 52 - 4), 1, 0);
                    // An egg with hatchingStart_ 0 shows its hatching time as hours, minutes and
                    // seconds. Otherwise it shows the number of grow items still needed.
                    if (egg.hatchingStart_ == 0)
                    {
                        int time = egg.GetHatchingTime();
                        int hours = time / 3600;
                        // Minutes and seconds are split from the remainder after whole hours,
                        // using TYPE_OPEN_LAND_AREA as the divisor. Both are zero-padded to two
                        // digits.
                        int minutes = (time - hours * 3600) / TYPE_OPEN_LAND_AREA;
                        int seconds = (time - hours * 3600) % TYPE_OPEN_LAND_AREA;
                        int numX = x + 9;
                        int numY = y + TYPE_LOSE;
                        apdat_.DrawNumImage(g, TYPE_GET_EVENT, (long)hours, numX, numY, 0, 4);
                        apdat_.resCom_.DrawSeb(g, (float)numX, (float)numY, TYPE_GET_EVENT, 10);
                        apdat_.DrawNumImage(g, TYPE_GET_EVENT, StringUtil.FormatString(string.Empty + minutes, 2, '0'), numX + 15, numY, 0, 4);
                        apdat_.resCom_.DrawSeb(g, (float)(numX + 15), (float)numY, TYPE_GET_EVENT, 10);
                        apdat_.DrawNumImage(g, TYPE_GET_EVENT, StringUtil.FormatString(string.Empty + seconds, 2, '0'), numX + 30, numY, 0, 4);
                        g.SetColor(4, TYPE_PRIZE_TERM_LIST, TYPE_UPDATE_INFO);
                        g.DrawString(LF("7,,+2"), LT("孵化中"), (float)(x + 3 + 17), (float)(y + 5), 2);
                    }
                    else
                    {
                        // This is the same remaining count as in the step 2 header. The Jp()
                        // layout adds a suffix image after the number and uses a different
                        // alignment value.
                        int remain = egg.GetGrowItemMaxCount() - egg.growItemCount_;
                        if (Jp())
                        {
                            apdat_.DrawNumImage(g, 31, (long)remain, x + 17 + 2, y + 6, 0, 4);
                            apdat_.resCom_.DrawSeb(g, (float)(x + 19 + 2), (float)(y + 6), 31, 22);
                        }
                        else
                        {
                            apdat_.DrawNumImage(g, 31, (long)remain, x + 17 + 2, y + 6, 0, 2);
                        }
                    }
                }
                else if (info[0] == 1)
                {
                    Monster monster = (Monster)entry[1];
                    int frame = 0;
                    // Only the focused monster animates and lifts by 4 px. Unfocused ones hold
                    // frame 0.
                    if (isFocus)
                    {
                        frame = loopCounter_ % apdat_.resEnemy_.seb[3].GetMaxFrame();
                    }
                    int offsetY = !isFocus ? 0 : -4;
                    // For a monster with a human_ set, model sizes 0, 1 and 2 override the focus
                    // lift with fixed offsets. The slot is then labelled with a band at the
                    // bottom.
                    if (monster.human_ != null)
                    {
                        int size = monster.GetModel().size_;
                        if (size == 0)
                        {
                            offsetY = -12;
                        }
                        if (size == 1)
                        {
                            offsetY = -6;
                        }
                        if (size == 2)
                        {
                            offsetY = 12;
                        }
                    }
                    monster.Draw(g, x + 20, y + 52 - 4, offsetY, 3, frame);
                    if (monster.human_ != null)
                    {
                        g.SetColor(200, 200, 200);
                        g.FillRect(x, y + 52 - 16, 40f, 16f);
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        g.DrawString(Language.TranslateText("船内", true), (float)(x + 20), (float)(y + 52 - 14), 2);
                    }
                }
            }
            g.PopClip();
            if (entry != null && entry[1] is Monster)
            {
                Monster monster = (Monster)entry[1];
                int shift = 0;
                // When the level is wider than three digits (for example 1000), the icon and
                // marker shift left and the number shifts right. This keeps four digits inside the
                // 40 px slot.
                if (3 < Lib.GetNumWidth(monster.GetLv()))
                {
                    shift = 1;
                }
                monster.GetModel().DrawIcon(g, x + 1 - shift, y + 2);
                apdat_.resCom_.DrawSeb(g, (float)(x + 12 - shift * 2), (float)(y + 4), TYPE_LOGIN_BONUS, 12);
                apdat_.DrawNumImage(g, TYPE_LOGIN_BONUS, (long)monster.GetLv(), x + TYPE_LOGIN_BONUS + shift, y + 4, 0, 4);
                Lib.DrawMater(g, apdat_.resWindow_, 8, x + 11 - 1 - 1, y + 13, monster.GetNextExpRatio(), (int[])null);
            }
        }
        /// <summary>
        /// Both factories put the given list in ary1_. mode_ 0 makes a confirm sell the egg, and
        /// mode_ 1 makes it take the egg out for placement.
        /// </summary>
        public static SubForm CreateEggListModeSale(Vector list)
        {
            SubForm form = new SubForm(TYPE_EGG_LIST);
            form.ary1_ = list;
            form.mode_ = 0;
            return form;
        }
        public static SubForm CreateEggListModeSelect(Vector list)
        {
            SubForm form = new SubForm(TYPE_EGG_LIST);
            form.ary1_ = list;
            form.mode_ = 1;
            return form;
        }
        private void InitEggList()
        {
        }
        /// <summary>
        /// Step 0 browses the list, and confirm opens step 1 in sale mode or step 2 in select mode.
        /// Each of those steps returns to step 0 on confirm, whatever the choice, or on the back
        /// label.
        /// </summary>
        private bool ProEggList()
        {
            formMan_.DrawAllForms();
            if (processStep_ == 0)
            {
                SetSoftLabel(19, 3);
                SlipScrollControl(ary1_.Size(), 4, TYPE_BUILD_INFO);
                if (canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    focus_ = 0;
                    if (mode_ == 0)
                    {
                        processStep_ = 1;
                    }
                    else if (mode_ == 1)
                    {
                        processStep_ = 2;
                    }
                }
                else
                {
                    if (apdat_.IsPushSoftLabel(3))
                    {
                        return Pop();
                    }
                    if (apdat_.IsPushSoftLabel(19))
                    {
                        // Soft label 19 toggles value1_ between 0 and 1. DrawListWindow passes it
                        // to every DrawEggLongBox row.
                        value1_ = (XInt)(((int)value1_ + 1) % 2);
                    }
                }
            }
            else if (processStep_ == 1)
            {
                SetSoftLabel(0, 3);
                if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
                {
                    // With two choices, both direction keys toggle focus_ between 0 and 1.
                    focus_ = (focus_ + 1 + 2) % 2;
                }
                if (canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    if (focus_ == 0)
                    {
                        object[] entry = (object[])ary1_.ElementAt(select_);
                        int[] pos = (int[])entry[0];
                        Egg egg = (Egg)entry[1];
                        // The entry's int[] locates the warehouse building. pos[0] picks the inner
                        // map, and pos[2] and pos[1] index the chip by row and then column.
                        ShipInChip chip = apdat_.player_.currentShip_.GetShip().inMap_[pos[0]].mapchips_[pos[2]][pos[1]];
                        Vector<object[]> items = chip.building_.GetWarehouseItem();
                        // Only warehouse items whose first value is 1 are compared, and the match
                        // is by reference to the listed egg. Searching from the end means removing
                        // at index i cannot shift an index still to be visited.
                        for (int i = items.Size() - 1; 0 <= i; i--)
                        {
                            object[] item = items.ElementAt(i);
                            int kind = ((JInteger)item[0]).IntValue();
                            if (kind != 1)
                            {
                                continue;
                            }
                            Egg stored = (Egg)item[1];
                            if ((object)egg == (object)stored)
                            {
                                apdat_.player_.AddMoney(2, egg.GetPrice());
                                items.RemoveElementAt(i);
                                ary1_.RemoveElementAt(select_);
                                // The list has shrunk, so scroll control is run again to keep the
                                // scroll position and selection within its new size. An empty list
                                // closes the form and shows a dialog instead.
                                SlipScrollControl(ary1_.Size(), 4, TYPE_BUILD_INFO);
                                if (ary1_.Size() <= 0)
                                {
                                    Pop();
                                    return Push(MakeDialog(Language.TranslateText("船内倉庫に<br>たまごがありません", true)));
                                }
                                break;
                            }
                        }
                    }
                    // If no warehouse item matched, nothing is sold, but the step still returns to
                    // browsing.
                    processStep_ = 0;
                    return true;
                }
                if (apdat_.IsPushSoftLabel(3))
                {
                    processStep_ = 0;
                    return true;
                }
            }
            else if (processStep_ == 2)
            {
                SetSoftLabel(0, 3);
                if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
                {
                    focus_ = (focus_ + 1 + 2) % 2;
                }
                if (canvas_.CheckKeyPulse(Def.KY_ACTION))
                {
                    if (focus_ == 0)
                    {
                        object[] entry = (object[])ary1_.ElementAt(select_);
                        int[] pos = (int[])entry[0];
                        Egg egg = (Egg)entry[1];
                        ShipInChip chip = apdat_.player_.currentShip_.GetShip().inMap_[pos[0]].mapchips_[pos[2]][pos[1]];
                        Vector<object[]> items = chip.building_.GetWarehouseItem();
                        for (int i = items.Size() - 1; 0 <= i; i--)
                        {
                            object[] item = items.ElementAt(i);
                            int kind = ((JInteger)item[0]).IntValue();
                            if (kind != 1)
                            {
                                continue;
                            }
                            Egg stored = (Egg)item[1];
                            // In select mode, the egg leaves the warehouse and is stored in
                            // object_ before the form is popped.
                            if ((object)egg == (object)stored)
                            {
                                items.RemoveElementAt(i);
                                object_ = egg;
                                return Pop();
                            }
                        }
                    }
                    // Choosing back, or finding no matching warehouse item, returns to browsing
                    // without changes.
                    processStep_ = 0;
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    processStep_ = 0;
                    return true;
                }
            }
            return true;
        }
        private void DrawEggList(Graphics g)
        {
            string title = string.Empty;
            if (mode_ == 0)
            {
                title = Language.TranslateText("売却するたまごを選択", true);
            }
            if (mode_ == 1)
            {
                title = Language.TranslateText("たまごを選択", true);
            }
            // Touch and scroll areas are registered only while browsing. Steps 1 and 2 draw the
            // same list under the dialog, which reuses focus_ as its cursor.
            DrawListWindow(g, title, processStep_ == 0);
            if (processStep_ == 1 || processStep_ == 2)
            {
                object[] entry = (object[])ary1_.ElementAt(select_);
                Egg egg = (Egg)entry[1];
                string[] commands = null;
                string message = string.Empty;
                if (processStep_ == 1)
                {
                    commands = new string[] { Language.TranslateText("売却する", true), Language.TranslateText("戻る", true) };
                    message = LT("<0>Ｇで売却します", AppData.CommaSeparate(egg.GetPrice()));
                }
                else if (processStep_ == 2)
                {
                    commands = new string[] { Language.TranslateText("設置する", true), Language.TranslateText("戻る", true) };
                    message = Language.TranslateText("牧場に設置します", true);
                }
                DrawEggDialog(g, egg, commands, message, focus_, 1441792);
            }
        }
	}
}
