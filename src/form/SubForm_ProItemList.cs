/*
 * Runs the item list screen of this form: reading input, drawing, and building the list of owned
 * equipment, items and materials, plus two factory methods and the setup of the build menu.
 * ProItemList4 handles keys each frame, DrawItemList paints the same state, and GetItemList fills
 * ary1_ with two-element entries of a JInteger kind (0 equipment, 1 item, 2 material) and the data
 * object. They share tab_, value3_, list2_, select_, scrollValue_, camY_, mode_ and ary1_, and
 * ary1_ must be rebuilt through GetItemList whenever tab_ changes, which ProItemList4 does before
 * any drawing can use a stale list. InitBuild instead fills buildList_ and buildCategory_ from the
 * ship-in chip models according to mode_.
 */
using System;

using java.lang;
using java.util;

using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.surface;
using bririlin.unity.util;
using bririlin.unity;

using ext.util;

using game;
using game.map;
using data;
using cfg;
using main;
using surface;

namespace form {
    public partial class SubForm : MyFormBase, JRunnable {

        /// <summary>
        /// Per-frame input step for the tabbed list: cycles the tab, scrolls, and on the action key
        /// opens a detail form or dialog for the selected entry. It returns the result of Push or
        /// Pop when one is called, otherwise true.
        /// </summary>
        private bool ProItemList4() {
            // Saved so a tab change can be detected after the left/right keys are applied.
            int oldTab = tab_;

            // value3_ is an index into list2_ that wraps at both ends: with three tabs, 0 - 1 + 3
            // = 2, so left from the first tab goes to the last.
            if (canvas_.CheckKeyRepeat(Def.KY_LEFT)) {
                value3_ = (XInt)(((int)value3_ - 1 + list2_.Length) % list2_.Length);
            }
            if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)) {
                value3_ = (XInt)(((int)value3_ + 1 + list2_.Length) % list2_.Length);
            }
            // tab_ holds the tab number taken from list2_, not the index, so list2_ decides which
            // tabs appear and in what order.
            tab_ = list2_[(int)value3_];
            // Selection is reset and the list rebuilt only on a real change; GetItemList also
            // resets the slip camera.
            if (tab_ != oldTab) {
                select_ = 0;
                ary1_ = GetItemList(tab_);
            }

            // The equipment tab shows 6 rows and the others 7, matching listMax in DrawItemList
            // when mode_ is not 3; the row pitch is 24 pixels in both.
            if (tab_ == 0) {
                SlipScrollControl(ary1_.Size(), 6, 24);
            } else {
                SlipScrollControl(ary1_.Size(), 7, 24);
            }
            // The size check keeps an empty list, or a selection past its end, from being read.
            if (canvas_.CheckKeyPulse(Def.KY_ACTION) && select_ < ary1_.Size()) {
                // Each entry is { JInteger kind, BaseData }, as built by GetItemList.
                object[] good = (object[])ary1_.ElementAt(select_);
                int type = ((JInteger)good[0]).IntValue();
                BaseData base_ = (BaseData)good[1];
                // Kind 2 is a material entry; it opens the parameter detail only while at least
                // one is owned, otherwise control reaches the final return true.
                if (type == 2) {
                    if (0 < ((ItemData)base_).GetNum()) {
                        Vector hs = new Vector();
                        hs.AddElement(useItemHuman_);
                        // The detail form gets a one-element list holding useItemHuman_ and the
                        // material as its object.
                        SubForm subForm = CreateFriendParamDetail(2, hs, 0);
                        subForm.object_ = (ItemData)base_;
                        subForm.processStep_ = -1;
                        subForm.selectX_ = 1;
                        subForm.selectY_ = 0;
                        return Push(subForm);
                    }
                } else if (type == 1) {
                    ItemData item = (ItemData)base_;
                    // An item with none left does nothing on the action key.
                    if (item.GetNum() <= 0) {
                        return true;
                    }
                    // item.type_ chooses the action: 0 cannot be used, 2 is used on crew, 3 on
                    // friends; other types do nothing.
                    if (item.type_ == 0) {
                        // 使えないアイテム
                        return Push(MakeDialog(
                            Language.TranslateText("このアイテムは使えません", true)
                        ));
                    } else if (item.type_ == 2) {
                        // クルーに使うアイテム
                        if (item.allType_ == 4 || item.IsKnowUp()) {
                            // Items with allType_ 4 or a knowledge-up item go through the crew
                            // parameter detail form instead of a yes/no dialog.
                            Vector hs = new Vector();
                            hs.Add(useItemHuman_);
                            SubForm subForm = CreateFriendParamDetail(2, hs, 0);
                            subForm.object_ = item;
                            // For a knowledge-up item the detail form starts on its second row and
                            // scrolls to show it.
                            if (item.IsKnowUp()) {
                                subForm.select_ = 1;
                                subForm.ScrollUpdate(2, 1);
                            }
                            return Push(subForm);
                        }
                        // Other crew items ask for confirmation; the item id is stored on the
                        // dialog so the answer can be tied to the item.
                        dialog_ = MakeDialog(
                            LT("<0>を使用しますか", item.name_),
                            BUTTONSTR_HAI_IIE
                        );
                        dialog_.value1_ = (XInt)item.id_;
                        return Push(dialog_);
                    } else if (item.type_ == 3) {
                        // フレンドに使うアイテム
                        dialog_ = CreateUseItemFriendList(useItemHuman_, (ItemData)base_);
                        return Push(dialog_);
                    }
                }
            } else if (apdat_.IsPushSoftLabel(3)) {
                // Soft label 3 closes the form, but it is only checked when the action key did not
                // lead into the block above.
                return Pop();
            }
            return true;
        }

        /// <summary>
        /// Draws the item list window: the tab header chosen by mode_, the framed scrolling list of
        /// ary1_, the description box for the selected entry and the touch areas. Rows and touch
        /// ids match the ones ProItemList4 and the slip scroll read.
        /// </summary>
        private void DrawItemList(Graphics g) {
            // eb_ selects the shorter six-row layout, used in mode 3 or on the equipment tab.
            bool eb_ = mode_ == 3 || tab_ == 0;

            int listMax = !eb_ ? 7 : 6;
            // tabHeight is 36 for six rows and 42 for seven, and every height below grows with it.
            int tabHeight = 6 * listMax;

            int h = 223;
            // The origin is centered for a fixed height of 223 before h is recomputed, so the
            // window top does not move between layouts.
            g.SetOrigin(cfg.MyConfig.SCREEN_WIDTH / 2 - LIST_WINDOW_W / 2, cfg.MyConfig.SCREEN_HEIGHT / 2 - h / 2 + WINDOW_OFFSET_Y);
            
            // Six rows give 181 + 36 - 24 = 193 and a back window of 193 - 18 = 175; seven rows
            // give 223 and 223 - 21 = 202.
            h = 181 + tabHeight + (!eb_ ? 0 : -24);
            apdat_.DrawWindowBack(g, 0, 0, LIST_WINDOW_W, h - tabHeight / 2);

            string s;
            // Modes 1, 2 and 4 show one wide title tab, mode 5 the tabs listed in list2_, and any
            // other mode every tab in itemListTab_.
            if (mode_ == 1 || mode_ == 2 || mode_ == 4) {
                if (mode_ == 1) {
                    s = itemListTab_[2];

                } else if (mode_ == 2) {
                    // The title puts ary2_'s size and value1_ into the text's two slots, joined by
                    // a tab character.
                    s = LT("ﾁｰﾑﾊﾟﾜｰｱｯﾌﾟ <0>人 × <1>", "" + ary2_.Size() + "\t" + value1_);

                } else if (mode_ == 4) {
                    s = Language.TranslateText("特殊アイテム", true);
                } else {
                    s = String.Empty;
                }
                DrawTab(g, s, 0, -17, tab_ == 2, true);

                // Passing false always draws the maximum-holding box next to the tabs.
                _drawExItemButton(g, 165, -17, false);

                if (mode_ == 2) {
                    this.DrawLRArrow(g, 14, 1, 138);
                }

            } else if (mode_ == 5) {
                // Tabs are spaced 56 pixels apart from x 29; tab i is highlighted when it matches
                // value3_, the index ProItemList4 moves.
                for (int i = 0; i < list2_.Length; i++) {
                    DrawTab(g, itemListTab_[list2_[i]], 29 + i * 56, -17, (int)value3_ == i, false);
                    // The touch id ORs the tab index into a fixed high value, so the index can be
                    // read back from the low bits.
                    surface.GameView.AddTouch(g, 31, 29 + i * 56, -17, 61, 22, 1048576 | i, bririlin.unity.surface.TouchOption.Create().Margin(0, 0, 10, 0));
                }
                _drawExItemButton(g, 29 + list2_.Length * 56, -17, false);
                // The arrows mark the selected tab's slot using the same 56-pixel spacing.
                DrawLRArrow(g, 29 + (int)value3_ * 56, 0, 56, false);

            } else {
                // Tabs here are highlighted by tab_ itself, since every tab in itemListTab_ is
                // shown in order.
                for (int i = 0; i < itemListTab_.Length; i++) {
                    DrawTab(g, itemListTab_[i], i * 56, -17, tab_ == i, false);
                    surface.GameView.AddTouch(g, 31, i * 56, -17, 56, 33, 1572864 | i, bririlin.unity.surface.TouchOption.Create().Margin(0, 0, 10, 0));
                }
                _drawExItemButton(g, itemListTab_.Length * 56, -17, false);
                DrawLRArrow(g, tab_ * 56, 0, 56, false);
            }

            ///////////////////////////////////
            // 画面描画

            int w = 148;

            // Inner list height: 144 for six rows, 174 for seven.
            int y = 132 + tabHeight + (!eb_ ? 0 : -24);

            g.SetColor(254, 252, 245);
            g.DrawRect(41, 18, w - 1, y - 1);

            g.SetColor(221, 201, 137);
            g.DrawRect(42, 19, w - 3, y - 3);

            g.SetColor(146, 115, 45);
            g.DrawRect(43, 20, w - 5, y - 5);

            // Three nested outlines frame a gradient fill on the left and a flat strip on the
            // right for the scroll bar.
            Lib.FillGradationRectU(g, 44, 21, 100, y - 6, Lib.GetColorOfRGB(180, 146, 50), Lib.GetColorOfRGB(162, 125, 14), 4);

            g.SetColor(190, 151, 4);
            g.FillRect(144, 21, 42, y - 6);

            // スクロールバー
            int x = 47;
            // Since tabHeight is 6 * listMax, this row pitch is always 18 + 6 = 24, the same as
            // the value passed to SlipScrollControl.
            y = 18 + tabHeight / listMax;
            int unitLine = listMax;
            int unitX = 41;
            int unitH = 22;
            int unitW = 148;
            // unitMaxH equals the inner list height minus 6, giving the clip area for the rows.
            int unitMaxH = 132 + tabHeight + (!eb_ ? 0 : -24) - 6;

            // One more line than listMax is given to the scroll, so a partly shown row below the
            // last full row can still scroll into view.
            this.AddTouchSlipScroll(g, unitX, unitH, unitW, unitMaxH, y, ary1_.Size(), unitLine + 1);
            DrawSlipScroll(g, 180, 23, 122 + tabHeight + (!eb_ ? 0 : -24), ary1_.Size(), unitLine + 1);

            // Rows are clipped to the list area so the partial row and rows moved by camY_ do not
            // spill outside.
            g.SetClip(unitX, unitH, unitW, unitMaxH);

            int sc = -1;
            // Only rows from scrollValue_ up to listMax + 1 further are drawn, and none beyond the
            // list end.
            for (int i = scrollValue_; i < scrollValue_ + listMax + 1 && i < ary1_.Size(); i++) {
                // Example: row 3 with camY_ 10 is at 22 + 24 * 3 - 10 = 84.
                y = 22 + (18 + tabHeight / listMax) * i - (int)camY_;

                object[] good = (object[])ary1_.ElementAt(i);
                int type = ((JInteger)good[0]).IntValue();
                BaseData base_ = (BaseData)good[1];

                // The click id ORs the row index into a fixed high value, so a touch maps back to
                // index i.
                this.AddTouchSlipClick(g, x + 17, y, 112, 16, 0x00020000 | i, false);
                // sc records the selected row only if it is among the drawn rows; otherwise it
                // stays -1 and no description is shown.
                if (i == select_) {
                    sc = i;
                    g.SetColor(AppData.COLOR_COMMAND_BG);
                    g.FillRect(x + 17, y, 17 + 116 - 17, 16);

                    // The clip is lifted to draw the marker right of the list, then restored for
                    // the remaining rows.
                    g.ClearClip();
                    apdat_.resCom_.DrawSeb(g, x + 137 + 4, 10 + y - 2, 3);
                    g.SetClip(unitX, unitH, unitW, unitMaxH);
                }

                // 装備の描画
                if (type == 0) {
                    EquipData pk = (EquipData)base_;
                    pk.DrawIcon(g, x - 1, y, true);
                    // Equipment with a count of zero or less is drawn in grey.
                    g.SetColor(
                        pk.GetNum() <= 0 ? Graphics.GetColorOfRGB(128, 128, 128) : Graphics.GetColorOfRGB(255, 255, 255)
                    );
                    g.DrawString(pk.name_, x + 18, y + 2);
                    // value2_ 0 shows the owned count or a max mark, and value2_ 1 shows how many
                    // crew have it equipped, only when that is above zero.
                    if (value2_ == 0) {
                        if (pk.IsMaxNum()) {
                            g.DrawString("×", x + 102, y + 2);
                            apdat_.resCom_.DrawSeb(g, x + 102 + 8, y + 2, 10);
                        } else {
                            g.DrawString("×" + pk.GetNum(), x + 102, y + 2);
                        }
                    } else if (value2_ == 1 && 0 < pk.workEquipNum_) {
                        // 何個装備済みか数値で表示
                        if (MyFormBase.Jp()) {
                            MyFormBase.apdat_.resCom_.DrawSeb(g, x + 139 - 15, y + 2, 30, 21);
                        }
                        MyFormBase.apdat_.DrawNumImage(g, 30, (long)pk.workEquipNum_, x + 137 - 15, y + 2, 0, 4);
                    }
                    // Drawing a row clears newDelete_, and the new marker is drawn only while new_
                    // is 0.
                    pk.newDelete_ = 0;
                    if (pk.new_ == 0) {
                        // The clip is widened by 20 pixels to the left so the marker at x - 15 is
                        // not cut off.
                        g.SetClip(unitX - 20, unitH, unitW + 40, unitMaxH);
                        apdat_.resCom_.DrawSeb(g, x - 15, y + 5, 13);
                        g.SetClip(unitX, unitH, unitW, unitMaxH);
                    }
                }
                // アイテム or 甲板備品の描画
                else if (type == 1 || type == 2) {
                    ItemData item = (ItemData)base_;
                    item.DrawIcon(g, 46, y);

                    // In mode 2 the name turns red when the needed amount, ary2_'s size times
                    // value1_, is more than owned: 3 members × 2 needs 6, so 5 owned is red.
                    if (mode_ == 2) {
                        g.SetColor(
                            (ary2_.Size() * (int)value1_) > item.GetNum() ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(255, 255, 255)
                        );
                    } else {
                        g.SetColor(
                            0 >= item.GetNum() ? Graphics.GetColorOfRGB(128, 128, 128) : Graphics.GetColorOfRGB(255, 255, 255)
                        );
                    }
                    // Name, count and new marker follow the same rules as the equipment rows.
                    g.DrawString(LF("9,,+1"), item.name_, x + 18, y + 2);
                    if (item.IsMaxNum()) {
                        g.DrawString("×", x + 102, y + 2);
                        apdat_.resCom_.DrawSeb(g, x + 102 + 8, y + 2, 10);
                    } else {
                        g.DrawString("×" + item.GetNum(), x + 102, y + 2);
                    }

                    item.newDelete_ = 0;
                    if (item.new_ == 0) {
                        g.SetClip(unitX - 20, unitH, unitW + 40, unitMaxH);
                        apdat_.resCom_.DrawSeb(g, x - 15, y + 5, 13);
                        g.SetClip(unitX, unitH, unitW, unitMaxH);
                    }
                }
            }
            // The clip is cleared before the boxes below, which lie outside the list area.
            g.ClearClip();

            // Mode 3 shows no description box or shortcuts.
            if (mode_ == 3) {
                return;
            }

            // 説明ボックス
            if (tab_ == 0) {
                // On the equipment tab the box shows the parameter box and text lines of the
                // selected equipment.
                apdat_.DrawSubBox(g, 8, 183, 214, 34);

                object[] good;
                int type;
                // The description follows the selected row only when it was drawn this frame.
                if (sc != -1) {
                    good = (object[])ary1_.ElementAt(sc);
                    type = ((JInteger)good[0]).IntValue();
                    BaseData base_ = (BaseData)good[1];
                    if (type == 0) {
                        EquipData pk = (EquipData)base_;
                        DrawEquipParamBox(g, pk, null, null, 8, 163);
                        // class_ 1 shows the shield explanation and damage-cut text, class_ 0 the
                        // weapon type and explanation, any other class one centered line.
                        if (pk.class_ == 1) {
                            String[] s_ = new String[2];
                            s_[0] = pk.GetShieldExplain();
                            s_[1] = pk.GetShieldDamageCutRatioText();
                            g.SetColor(255, 255, 255);
                            for (int i = 0; i < s_.Length; i++) {
                                g.DrawString(s_[i], 115, 187 + i * 16, 2);
                            }
                        } else {
                            g.SetColor(255, 255, 255);
                            if (pk.class_ == 0) {
                                g.DrawString(EquipData.GetWeaponTypeExplain(pk.type_), 115, 187, 2);
                                g.DrawString(pk.explain_, 115, 203, 2);
                            } else {
                                g.DrawString(pk.explain_, 115, 200, 34);
                            }
                        }
                    }
                }
                else if (ary1_.Size() <= 0) {
                    // With an empty list a "nothing owned" message takes the place of the
                    // description.
                    g.SetColor(255, 255, 255);
                    g.DrawString(LT("何も持ってません"), 115, 200, 34);
                }

                // The shortcut y is measured from the bottom of the game area relative to the
                // current origin and raised above the side soft buttons on small side views.
                int originY = view_.GetGameHeight() - 17 - g.GetOriginY();
                if (this.IsSmallSideView() == true)
                {
                    originY -= view_.GetSideSoftHeight(false);

                    if (this.tab_ == 0)
                    {
                        originY -= 18;
                    }
                }
                // Adds the touch shortcut for the equipment tab at the computed height.
                this.AddTouchShortcut(g, 6, 16, originY, 2031622);

            } else {
                // Other tabs place a mini box just under the list, moved by tabHeight so it
                // follows the list height.
                int uy = -4;

                if (sc != -1) {
                    object[] good = (object[])ary1_.ElementAt(sc);
                    int type = ((JInteger)good[0]).IntValue();
                    BaseData base_ = (BaseData)good[1];
                    // In Japanese both kinds draw the explanation as one line; otherwise items use
                    // the mini box overload that lays out the text itself.
                    if (Jp()) {
                        MyFormBase.DrawMiniBox(g, 8, 161 + tabHeight + uy, 214);
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        if (type == 0) {
                            g.DrawString(((EquipData)base_).explain_, 114, 164 + tabHeight + uy, 2);
                        }
                        else if (type == 1 || type == 2) {
                            g.DrawString(((ItemData)base_).explain_, 114, 164 + tabHeight + uy, 2);
                        }
                    }
                    else if (type == 0) {
                        MyFormBase.DrawMiniBox(g, 8, 161 + tabHeight + uy, 214);
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        g.DrawString(((EquipData)base_).explain_, 114, 164 + tabHeight + uy, 2);
                    }
                    else if (type == 1 || type == 2) {
                        MyFormBase.DrawMiniBox(g, 8, 161 + tabHeight + uy, 214, ((ItemData)base_).explain_, AppData.COLOR_FONT_BLACK);
                    }
                }
                else if (ary1_.Size() <= 0) {
                    // The empty-list message uses the same mini box position as the descriptions.
                    MyFormBase.DrawMiniBox(g, 8, 161 + tabHeight + uy, 214);
                    g.SetColor(0, 0, 0);
                    g.DrawString(LT("何も持ってません"), 114, 164 + tabHeight + uy, 2);
                }
            }
            int sideSoftW = view_.GetSideSoftWidth(false);
            bool menuButtonFlag = false;
            // The menu shortcut is added if any medal of type 6 is listed up.
            for (int i = 0; i < MyFormBase.apdat_.medalList_.Length; i++) {
                MedalItem medal = MyFormBase.apdat_.medalList_[i];
                if (medal.type_ == 6 && medal.IsListUp()) {
                    menuButtonFlag = true;
                }
            }
            if (menuButtonFlag) {
                int originY = view_.GetGameHeight() - 17 - g.GetOriginY();
                if (this.IsSmallSideView() == true)
                {
                    originY -= view_.GetSideSoftHeight(false);

                    if (this.tab_ == 0)
                    {
                        originY -= 18;
                    }
                }
                // Same height rule as the shortcut above, with its own id and x position.
                this.AddTouchShortcut(g, 1, 213, originY, 1);
            }
        }

        /// <summary>
        /// Draws the maximum-holding box: when mode is true nothing is drawn, and every call in
        /// this file passes false.
        /// </summary>
        private void _drawExItemButton(Graphics g, int x, int y, bool mode) {
            if (mode) {return;} 

            _drawExItemButton(g, x, y);

            g.SetColor(255,255,255);
            g.DrawString(LF("10,,+1"), MyFormBase.LT("最大所持"), x+30, y + 4, 2);
            
            // The player's item limit is formatted by StringUtil.FormatString to width 4 with
            // spaces and placed after the per-item prefix.
            String num = MyFormBase.LT("各") + StringUtil.FormatString(""+MyFormBase.apdat_.player_.GetItemMaxNum(), 4, ' ');
            g.DrawStringBold(LF("10,,+1"), num, x+30, y + 17, Graphics.GetColorOfRGB(30,30,30), 2);
        }

        /// <summary>
        /// Draws the 64 by 33 pixel box background: two outlines and a fill.
        /// </summary>
        private static void _drawExItemButton(Graphics g, int x, int y) {
            g.SetColor(33, 97, 99);
            g.DrawRect(x, y, 63, 32);
            g.SetColor(115, 219, 231);
            g.DrawRect(x + 1, y + 1, 61, 30);
            g.SetColor(74, 142, 247);
            g.FillRect(x + 2, y + 2, 60, 29);
        }

        /// <summary>
        /// Draws one tab: 57 pixels wide, or 165 for the single title tab when direct is true,
        /// always 33 high, with the text at its center.
        /// </summary>
        private static void DrawTab(Graphics g, String s, int x, int y, bool focus, bool direct) {
            int w = !direct ? 57 : 165;
            int h = 33;
            g.SetColor(42, 146, 222);
            g.DrawRect(x, y, w - 1, h - 1);
            g.SetColor(!focus ? Graphics.GetColorOfRGB(68, 91, 140) : Graphics.GetColorOfRGB(72, 252, 230));
            g.DrawRect(x + 1, y + 1, w - 2 - 1, h - 2 - 1);
            g.SetColor(!focus ? Graphics.GetColorOfRGB(111, 137, 185) : Graphics.GetColorOfRGB(206, 254, 248));
            g.DrawRect(x + 2, y + 2, w - 4 - 1, h - 4 - 1);
            g.SetColor(111, 167, 187);
            g.FillRect(x + 3, y + 3, w - 6, h - 6);
            // A focused tab gets brighter outlines and bold text; unfocused tabs use plain text in
            // the same light color.
            if (focus) {
                g.SetColor(AppData.COLOR_FONT_BLACK);
                g.DrawStringBold(LFs("10,,+1"), s, x + w / 2, y + h / 2, Graphics.GetColorOfRGB(252, 232, 183), 34);
            } else {
                g.SetColor(252, 232, 183);
                g.DrawString(LFs("10,,+1"), s, x + w / 2, y + h / 2, 34);
            }
        }

        /// <summary>
        /// Builds the list of entries for a tab as { JInteger kind, data } pairs in sortID_ order.
        /// Tab 0 gives equipment, 1 items, 2 materials, and any other value an empty list.
        /// </summary>
        private Vector GetItemList(int tab) {
            // Resetting the camera here means every rebuild starts the view at the top.
            ResetSlipCameraValue();

            Vector ary = new Vector();
            if (tab == 0) {
                for (int i = 0; i < MyFormBase.apdat_.equipList_.Length; i++) {
                    EquipData pk = MyFormBase.apdat_.equipList_[i];
                    // Entries with find_ 1 are left out on every tab.
                    if (pk.find_ == 1) {
                        continue;
                    }
                    ary.AddElement(new object[] { new JInteger(0), pk });
                }
                // workEquipNum_ is recounted on each rebuild as the number of characters in
                // humans_[0] whose CheckEquip accepts the equipment; DrawItemList shows it when
                // value2_ is 1.
                for (int i = 0; i < ary.Size(); i++) {
                    object[] good = (object[])ary.ElementAt(i);
                    EquipData pk = (EquipData)good[1];
                    pk.workEquipNum_ = 0;
                    // Only crew members of type Character are counted.
                    for (int j_ = 0; j_ < MyFormBase.apdat_.humans_[0].Size(); j_++) {
                        Human h = (Human)MyFormBase.apdat_.humans_[0].ElementAt(j_);
                        if (!(h.crew_ is Character)) {
                            continue;
                        }
                        if (((Character)h.crew_).CheckEquip(pk)) {
                            pk.workEquipNum_++;
                        }
                    }
                }
                Vector vec = ary;
                // Exchange sort by ascending sortID_: for each slot i, any later element with a
                // smaller sortID_ is swapped into i, so ties may change order.
                for (int i = 0; i < vec.Size() - 1; i++) {
                    for (int j = vec.Size() - 1; j > i; j--) {
                        object[] good1 = (object[])vec.ElementAt(i);
                        object[] good2 = (object[])vec.ElementAt(j);
                        if (((EquipData)good1[1]).sortID_ > ((EquipData)good2[1]).sortID_) {
                            vec.SetElementAt(good2, i);
                            vec.SetElementAt(good1, j);
                        }
                    }
                }
            } else if (tab == 1) {
                // 持ち物（全部）
                for (int i = 0; i < MyFormBase.apdat_.itemList_.Length; i++) {
                    ItemData item = MyFormBase.apdat_.itemList_[i];
                    if (item.find_ == 1) {
                        continue;
                    }
                    // Items of types 0, 2, 3, 4 and 5 go on this tab; type 1 items are materials
                    // and appear on tab 2.
                    if (item.type_ == 0 || item.type_ == 2 || item.type_ == 3 || item.type_ == 4 || item.type_ == 5) {
                         ary.AddElement(new object[] { new JInteger(1), item });
                    }
                }
                Vector vec = ary;
                for (int i = 0; i < vec.Size() - 1; i++) {
                    for (int j = vec.Size() - 1; j > i; j--) {
                        object[] good1 = (object[])vec.ElementAt(i);
                        object[] good2 = (object[])vec.ElementAt(j);

                        int sortID1 = ((ItemData)good1[1]).sortID_;
                        int sortID2 = ((ItemData)good2[1]).sortID_;

                        // In mode 5 knowledge-up items have 10000 taken from their sort key, so
                        // they sort ahead of the others: sortID 50 becomes -9950, before a plain
                        // item with 30.
                        if (mode_ == 5) {
                            if (((ItemData)good1[1]).IsKnowUp()) {
                                 sortID1 -= 10000;
                            }
                            if (((ItemData)good2[1]).IsKnowUp()) {
                                 sortID2 -= 10000;
                            }
                        }

                        if (sortID1 > sortID2) {
                            vec.SetElementAt(good2, i);
                            vec.SetElementAt(good1, j);
                        }
                    }
                }

                if (mode_ == 3) {
                    // Removing from the end keeps the indexes of the elements still to be checked
                    // valid; in mode 3 items with id 61 are dropped.
                    for (int i = vec.Size() - 1; 0 <= i; i--) {
                        object[] item = (object[])vec.ElementAt(i);
                        ItemData item2 = ((ItemData)item[1]);
                        if (item2.id_ == 61) {
                            vec.RemoveElementAt(i);
                        }
                    }
                }

            } else if (tab == 2) {
                // 素材
                Vector[] temp = new Vector[2];
                // Materials are collected in two passes, owned first and then those with a count
                // of zero or less, each sorted by sortID_, so owned ones always come first.
                for (int j_ = 0; j_ < temp.Length; j_++) {
                    temp[j_] = new Vector();
                    for (int i = 0; i < MyFormBase.apdat_.itemList_.Length; i++) {
                        ItemData item = MyFormBase.apdat_.itemList_[i];
                        if (item.find_ == 1) {
                            continue;
                        }
                        if (item.type_ == 1) {
                            if (j_ == 0) {
                                // 所持しているアイテム
                                if (0 < item.GetNum()) {
                                    temp[j_].AddElement(new object[] { new JInteger(2), item });
                                }
                            } else if (j_ == 1) {
                                // 所持していないアイテム
                                if (item.GetNum() <= 0) {
                                    temp[j_].AddElement(new object[] { new JInteger(2), item });
                                }
                            }
                        }
                    }
                    Vector vec = temp[j_];
                    for (int i = 0; i < vec.Size() - 1; i++) {
                        for (int j = vec.Size() - 1; j > i; j--) {
                            object[] good1 = (object[])vec.ElementAt(i);
                            object[] good2 = (object[])vec.ElementAt(j);
                            if (((ItemData)good1[1]).sortID_ > ((ItemData)good2[1]).sortID_) {
                                vec.SetElementAt(good2, i);
                                vec.SetElementAt(good1, j);
                            }
                        }
                    }
                }
                // The two sorted groups are appended into the result in order.
                for (int k_ = 0; k_ < temp.Length; k_++) {
                    for (int i = 0; i < temp[k_].Size(); i++) {
                        ary.AddElement(temp[k_].ElementAt(i));
                    }
                }
            }
            // Entry kinds match ProItemList4: 0 equipment, 1 item, 2 material.
            return ary;
        }

        //////////////////////////////

        public static SubForm CreateShipInAffinity(Crew crew) {
            // Creates form 14 in mode 2 for the given crew, the mode in which InitBuild lists that
            // crew's good chips.
            SubForm subForm = new SubForm(14);
            subForm.crew_ = crew;
            subForm.mode_ = 2;
            return subForm;
        }

        /// <summary>
        /// Creates form 14 in mode 1 with a wharf area; InitBuild then only resets the step and
        /// runs an event.
        /// </summary>
        public static SubForm CreateBririlinShop(WharfArea area) {
            SubForm subForm = new SubForm(14);
            subForm.mode_ = 1;
            subForm.wharfArea_ = area;
            return subForm;
        }

        /// <summary>
        /// Prepares the build menu for mode_: mode 2 lists the crew's good chips, mode 1 resets the
        /// step, and any other mode lists every buildable model by menu category. buildCategory_ is
        /// set to 0 in every mode.
        /// </summary>
        private void InitBuild()
        {
            Vector vec = new Vector();
            // One list of model indexes per category, holding JInteger values.
            Vector[] temp = new Vector[ShipInChipModel.CATEGORY_STR.Length];
            for (int j_ = 0; j_ < temp.Length; j_++)
            {
                temp[j_] = new Vector();
            }

            if (mode_ == 2) {
                Character crew = (Character)crew_;
                Vector<ShipInChipModel> chips = crew.GetGoodChips();
                for (int j = 0; j < apdat_.shipInChipModel_.Length; j++)
                {
                    // All models are flagged before SetNearModelFlag runs, which receives the
                    // chips and the crew's house chip.
                    apdat_.shipInChipModel_[j].workFlag_ = 1;
                }
                ShipInChip people = crew.human_.GetHouseChip();
                // Without a house chip the near-model flagging is skipped.
                if (people != null)
                {
                    ShipInMap map = apdat_.player_.currentShip_.GetShip().inMap_[people.level_];
                    map.SetNearModelFlag(chips, people);
                }
                for (int i = 0; i < chips.Size(); i++)
                {
                    // In mode 2 all chips go into category 0, so the other categories stay empty.
                    temp[0].Add(new JInteger(chips.ElementAt(i).id_));
                }

                for (int j_ = 0; j_ < temp.Length; j_++)
                {
                    vec = temp[j_];
                    // Bubble sort by sortID_ through the model table, swapping neighbors that are
                    // out of order.
                    for (int i = 0; i < vec.Size() - 1; i++)
                    {
                        for (int j = vec.Size() - 1; j > i; j--)
                        {
                            if (apdat_.shipInChipModel_[((JInteger)vec.ElementAt(j - 1)).IntValue()].sortID_ > apdat_.shipInChipModel_[((JInteger)vec.ElementAt(j)).IntValue()].sortID_)
                            {
                                object value = vec.ElementAt(j);
                                vec.SetElementAt(vec.ElementAt(j - 1), j);
                                vec.SetElementAt(value, j - 1);
                            }
                        }
                    }
                }

                buildList_ = new int[ShipInChipModel.CATEGORY_STR.Length][][];
                for (int j_ = 0; j_ < temp.Length; j_++)
                {
                    int addition = 0;
                    // Each built entry is { model count, model index }.
                    buildList_[j_] = new int[temp[j_].Size() + addition][];
                    for (int i = 0; i < temp[j_].Size(); i++)
                    {
                        int id = ((JInteger)temp[j_].ElementAt(i)).IntValue();
                        buildList_[j_][i + addition] = new int[] { apdat_.shipInChipModel_[id].GetNum(), id };
                    }
                }
            }
            else if (mode_ == 1) {
                // Mode 1 builds no list and only resets the step and value3_ before running event
                // 148.
                processStep_ = -1;
                value3_ = (XInt)0;
                apdat_.eventList_[148].ExeEvent();
            } else {
                apdat_.eventList_[152].ExeEvent();
    
                // houseId stays -1 if no model has id 0; the special entries below carry it.
                int houseId = -1;
                for (int i = 0; i < apdat_.shipInChipModel_.Length; i++) {
                    ShipInChipModel model = apdat_.shipInChipModel_[i];
                    if (model == null) {
                        continue;
                    }
                    // The model with id 0 is only remembered for the special entries and is never
                    // listed as a normal entry.
                    if (model.id_ == 0) {
                        houseId = i;
                        continue;
                    }
                    if (model.find_ == 1) {
                        continue;
                    }
                    if (model.buildNone_ == 0) {
                        continue;
                    }
                    if (model.IsShop()) {
                        continue;
                    }
                    // Models with type 4 are listed only when CheckBedType(0) holds.
                    if (model.type_ == 4 && !model.CheckBedType(0)) {
                        continue;
                    }
                    // Each model goes into the category named by its menuPos_.
                    temp[model.menuPos_].AddElement(new JInteger(i));
                }

                for (int j_ = 0; j_ < temp.Length; j_++) {
                    vec = temp[j_];
                    for (int i = 0; i < vec.Size() - 1; i++) {
                        for (int j = vec.Size() - 1; j > i; j--) {
                            if (apdat_.shipInChipModel_[((JInteger)vec
                                    .ElementAt(j - 1)).IntValue()].sortID_ > apdat_.shipInChipModel_[((JInteger)vec
                                        .ElementAt(j)).IntValue()].sortID_) {
                                object value = vec.ElementAt(j);
                                vec.SetElementAt(vec.ElementAt(j - 1), j);
                                vec.SetElementAt(value, j - 1);
                            }
                        }
                    }
                }

                bool insertCoin = true;

                buildList_ = new int[ShipInChipModel.CATEGORY_STR.Length][][];
                for (int j_ = 0; j_ < temp.Length; j_++) {
                    int addition = 0;
                    int addition2 = 0;
                    // With insertCoin true, category 0 gets three extra slots: two before the
                    // models and one at the end.
                    if (j_ == 0) {
                        addition2 = 1;
                        if (insertCoin) {
                            addition = 2;
                        } else {
                            addition = 1;
                        }
                    }
                    // Models are stored from index 2 on, leaving the first two slots open for the
                    // rearrangement below.
                    buildList_[j_] = new int[temp[j_].Size() + addition + addition2][];
                    for (int i = 0; i < temp[j_].Size(); i++) {
                        int id = ((JInteger)temp[j_].ElementAt(i)).IntValue();
                        buildList_[j_][i + addition] = new int[] { apdat_.shipInChipModel_[id].GetNum(), id };
                    }
                }
                // Example with models A, B, C in category 0: the array starts as empty, empty, A,
                // B, C, empty and ends as A, {-1}, B, {-2}, C, {-3}, the special entries holding
                // houseId.
                if (insertCoin) {
                    buildList_[0][0] = buildList_[0][2];
                    buildList_[0][1] = new int[] { -1, houseId };
                    buildList_[0][2] = buildList_[0][3];
                    buildList_[0][3] = new int[] { -2, houseId };
                    buildList_[0][buildList_[0].Length - 1] = new int[] { -3, houseId };
                } else {
                    buildList_[0][0] = buildList_[0][1];
                    buildList_[0][1] = new int[] { -1, houseId };
                }
            }
            // Every mode starts with the first category selected.
            buildCategory_ = 0;
        }
    }
}
