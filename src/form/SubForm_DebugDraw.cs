/*
 * Draws the debug screen of SubForm, one of twenty layouts chosen by processStep_ 0 through 19,
 * onto a black 240 by 240 area. Most steps are scrolling lists. Each draws a scrollbar from the
 * last index, then up to 11 rows (8 on step 5) starting at scrollValue_, 15 pixels apart, with an
 * arrow beside the row matching focus_, or select_ on step 0. The rows come from shared fields:
 * object_, ary1_, list1_, value1_ to value11_ and the game data on apdat_. Only ary3_ is written,
 * rebuilt on step 18. After the layout, the same four arrow touch areas and a confirm button are
 * registered on every step.
 */
using system;
using system.coin;
using system.coin.ui;
namespace form
{
    using Balloon = data.Balloon;
    using data;
    using ext.util;
    using game;
    using java.lang;
    using java.util;
    using bririlin.common.cfg;
    using bririlin.unity;
    using bririlin.unity.secure;
    using bririlin.unity.system;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using main;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;

    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Renders one frame of the debug form and registers its touch areas, so it runs once per
        /// draw pass rather than once per state change.
        /// </summary>
        private void DrawDebug(bririlin.unity.ui.Graphics g)
        {
            // Returns before drawing anything or registering any touch area, so with DEBUG off
            // this screen shows nothing and takes no taps.
            if (!Config.DEBUG)
            {
                return;
            }
            // Sets the origin first so the black fill and every fixed coordinate below are
            // measured from it.
            Lib.SetCenterOrigin(g);
            g.SetColor(0, 0, 0);
            g.FillRect(0f, 0f, 240f, 240f);
            // Step 0 is the top menu: object_ holds an array of rows, each an object[] of a label
            // string and an int[] whose first element is the row's kind.
            if (processStep_ == 0)
            {
                object[][] menuRows = (object[][])object_;
                // The scrollbar gets the last index (Length - 1) and the same visible count of 11
                // that bounds the loop, so bar and rows move together.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, menuRows.Length - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                // Draws a window of at most 11 rows starting at scrollValue_. With scrollValue_ =
                // 5 and 30 rows, i runs 5 to 15, and i = 7 is the third row, at y = 20 + 2 * 15 =
                // 50.
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < menuRows.Length; i++)
                {
                    int y = top + row * 15;
                    object[] entry = menuRows[i];
                    string label = (string)entry[0];
                    // The kind picks which live value is drawn at the right of the row; a kind
                    // with no branch below shows only its label.
                    int kind = ((int[])entry[1])[0];
                    g.DrawString(label, 20f, (float)y);
                    if (kind == 0)
                    {
                        // Money is shown with comma grouping from AppData.CommaSeparate between
                        // left and right arrows, which mark values changed from this menu.
                        g.DrawString("← " + main.AppData.CommaSeparate(MyFormBase.apdat_.player_.GetMoney()) + "G →", 240f, (float)y, 4);
                    }
                    else if (kind == 1)
                    {
                        g.DrawString("← " + MyFormBase.apdat_.player_.GetResearchPoint(0) + "個 →", 240f, (float)y, 4);
                    }
                    else if (kind == 2)
                    {
                        // Shows research point 1 together with medalBank_, so this row carries two
                        // counters in one string.
                        g.DrawString(string.Concat("← ", MyFormBase.apdat_.player_.GetResearchPoint(1), "枚/ﾊﾞﾝｸ ", MyFormBase.apdat_.player_.medalBank_, "枚→"), 240f, (float)y, 4);
                    }
                    else if (kind == 5)
                    {
                        g.DrawString("← " + MyFormBase.apdat_.player_.GetWorldPow() + "人 →", 240f, (float)y, 4);
                    }
                    else if (kind == 8)
                    {
                        g.DrawString("← " + MyFormBase.apdat_.player_.shipAddSpeed_ + " →", 240f, (float)y, 4);
                    }
                    else if (kind == 10)
                    {
                        g.DrawString("← " + MyFormBase.apdat_.player_.GetStaminaMax() + " →", 240f, (float)y, 4);
                    }
                    else if (kind == 11)
                    {
                        // DEBUG_STAMINA_MODE is shown as a two-state switch: any nonzero value
                        // gives the first label, zero the second.
                        g.DrawString("← " + ((DEBUG_STAMINA_MODE != 0) ? "急速" : "普通") + " →", 240f, (float)y, 4);
                    }
                    else if (kind == 12)
                    {
                        g.DrawString("← " + MyFormBase.apdat_.player_.GetStaminaRank() + " →", 240f, (float)y, 4);
                    }
                    else if (kind == 14)
                    {
                        g.DrawString("← " + MyFormBase.apdat_.player_.GetBririlinPoint() + " →", 240f, (float)y, 4);
                    }
                    else if (kind == 17)
                    {
                        // value1_ is shown with a minutes unit and no arrows.
                        g.DrawString(value1_ + "分", 240f, (float)y, 4);
                    }
                    else if (i == 18)
                    {
                        g.DrawString("ランク " + ((int)value2_ + 1), 240f, (float)y, 4);
                    }
                    else if (kind == 19)
                    {
                        // value3_ is used as an index into jobList_, so it must stay within the
                        // job list's bounds to draw.
                        g.DrawString("←" + MyFormBase.apdat_.jobList_[(int)value3_].name_ + "→", 240f, (float)y, 4);
                    }
                    else if (kind == 30)
                    {
                        g.DrawString("←" + MyFormBase.apdat_.player_.smithCountExp_ + "→", 240f, (float)y, 4);
                    }
                    else if (kind == 33)
                    {
                        // Both subscription rows index the same DEBUG_SUBSCRIPTION_LIST, one by
                        // DEBUG_SUBSCRIPTION_MODE and one by DEBUG_AD_OFF_MODE.
                        g.DrawString("←" + cfg.MyConfig.DEBUG_SUBSCRIPTION_LIST[cfg.MyConfig.DEBUG_SUBSCRIPTION_MODE] + "→", 240f, (float)y, 4);
                    }
                    else if (kind == 34)
                    {
                        g.DrawString("←" + cfg.MyConfig.DEBUG_SUBSCRIPTION_LIST[cfg.MyConfig.DEBUG_AD_OFF_MODE] + "→", 240f, (float)y, 4);
                    }
                    else if (kind == 37)
                    {
                        // value5_ indexes AppData.BGM, which maps to a slot in resSound_.sound for
                        // the name; the position is shown 1-based, so value5_ = 0 with 12 tracks
                        // reads "name 1/12".
                        g.DrawString(string.Concat("←", MyFormBase.apdat_.resSound_.sound[main.AppData.BGM[(int)value5_]].GetName(), " ", (int)value5_ + 1, "/", main.AppData.BGM.Length, "→"), 240f, (float)y, 4);
                    }
                    else if (kind == 38)
                    {
                        // Same layout as the BGM row, but value6_ indexes AppData.SE.
                        g.DrawString(string.Concat("←", MyFormBase.apdat_.resSound_.sound[main.AppData.SE[(int)value6_]].GetName(), " ", (int)value6_ + 1, "/", main.AppData.SE.Length, "→"), 240f, (float)y, 4);
                    }
                    else if (kind == 42)
                    {
                        g.DrawString("←" + MyFormBase.apdat_.player_.netManager_.netBattleRank_ + "→", 240f, (float)y, 4);
                    }
                    else if (kind == 47)
                    {
                        // value7_ picks one of these three difficulty names, so only 0, 1 and 2
                        // draw.
                        string[] difficulties = new string[3]
                        {
                            "ノーマル",
                            "ハード",
                            "ナイトメア"
                        };
                        g.DrawString("←" + difficulties[(int)value7_] + "→", 240f, (float)y, 4);
                    }
                    else if (kind == 52)
                    {
                        g.DrawString("← [" + value8_ + "] →", 240f, (float)y, 4);
                    }
                    else if (kind == 53)
                    {
                        // Shows the raw integer in system save slot 11 next to arrows.
                        g.DrawString("← " + MyFormBase.apdat_.sysSave_.ints[11] + " →", 240f, (float)y, 4);
                    }
                    else if (kind == 56)
                    {
                        // Formats the long in system save slot 5 with Lib.GetTimeStr.
                        g.DrawString(Lib.GetTimeStr(MyFormBase.apdat_.sysSave_.lngs[5]), 240f, (float)y, 4);
                    }
                    else if (kind == 57)
                    {
                        g.DrawString((long)MyFormBase.apdat_.player_.GetAnalysisUp(), 240f, (float)y, 4);
                    }
                    else if (kind == 58)
                    {
                        g.DrawString(MyFormBase.apdat_.campaignLog_.Count + "件", 240f, (float)y, 4);
                    }
                    else if (kind == 59)
                    {
                        // The counter shows value9_ against the last valid balloon index, so a
                        // list of 40 balloons reads "n/39".
                        int maxBalloon = MyFormBase.apdat_.fukidashiList_.Length - 1;
                        g.DrawString(value9_.ToString() + "/" + maxBalloon, 150f, (float)y, 4);
                        // Draws a preview of the chosen balloon at x 210, offset down by top from
                        // the row.
                        Balloon.DrawFukidashi(g, (int)value9_, 210, y + top);
                        // Drawing the balloon can change the current colour, so white is restored
                        // for the rows that follow.
                        g.SetColor(255, 255, 255);
                    }
                    else if (kind == 61)
                    {
                        int maxChar = MyFormBase.apdat_.charList_.Length - 1;
                        // value10_ picks a character from charList_, used for the index readout, a
                        // sprite drawn at x 225 and its anotherName_ text.
                        string anotherName = MyFormBase.apdat_.charList_[(int)value10_].anotherName_;
                        g.DrawString(value10_.ToString() + "/" + maxChar, 100f, (float)y, 4);
                        MyFormBase.apdat_.charList_[(int)value10_].Draw(g, 225f, y + 12, 58, 0);
                        g.DrawString(anotherName, 200f, (float)y, 4);
                    }
                    else if (kind == 62)
                    {
                        int maxPrize = MyFormBase.apdat_.prizeList_.Length - 1;
                        // Only the index of value11_ against the last prize index is shown here;
                        // step 18 renders that prize.
                        g.DrawString(value11_.ToString() + "/" + maxPrize, 100f, (float)y, 4);
                    }
                    else if (kind == 63)
                    {
                        BririlinService service = BririlinService.GetInstance();
                        // Reads the cheat counter from the BririlinService singleton each frame.
                        g.DrawString(service.GetCheatCount() + "回", 240f, (float)y, 4);
                    }
                    else if (kind == 64)
                    {
                        g.DrawString("" + app_.GetResolutionScaleRatio(), 240f, (float)y, 4);
                    }
                    else if (kind == 65)
                    {
                        BririlinBase bririlinBase = BririlinBase.GetInstance();
                        // Shows the friend id from the BririlinBase singleton next to the current
                        // value of ban_.
                        g.DrawString(bririlinBase.GetFriendId() + "   BAN:" + MyFormBase.apdat_.ban_.Get(), 240f, (float)y, 4);
                    }
                    // Step 0 marks the row matching select_, unlike the other steps, which use
                    // focus_.
                    if (select_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 1)
            {
                // Step 1 lists the WharfBlock entries in ary1_ with their counts.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, ary1_.Size() - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < ary1_.Size(); i++)
                {
                    int y = top + row * 15;
                    // ary1_ is an untyped Vector, so each element is cast to the type this step
                    // expects; it must be filled with WharfBlock objects before this step is
                    // drawn.
                    WharfBlock wharfBlock = (WharfBlock)ary1_.ElementAt(i);
                    g.DrawString(wharfBlock.name_, 20f, (float)y);
                    g.DrawString("← " + wharfBlock.GetNum() + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 2)
            {
                // Step 2 has the same layout as step 1, but ary1_ holds ShipInChipModel entries.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, ary1_.Size() - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < ary1_.Size(); i++)
                {
                    int y = top + row * 15;
                    ShipInChipModel shipInChipModel = (ShipInChipModel)ary1_.ElementAt(i);
                    g.DrawString(shipInChipModel.name_, 20f, (float)y);
                    g.DrawString("← " + shipInChipModel.GetNum() + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 3 || processStep_ == 4)
            {
                // Steps 3 and 4 share one list layout; step 3 shows itemList_ and step 4 shows
                // equipList_, both read as BaseDataExt.
                BaseDataExt[] source;
                if (processStep_ == 3)
                {
                    source = MyFormBase.apdat_.itemList_;
                }
                else
                {
                    source = MyFormBase.apdat_.equipList_;
                }
                BaseDataExt[] items = source;
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, items.Length - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < items.Length; i++)
                {
                    int y = top + row * 15;
                    BaseDataExt baseDataExt = items[i];
                    g.DrawString(baseDataExt.GetName(), 20f, (float)y);
                    g.DrawString("← " + baseDataExt.GetNum() + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 5)
            {
                // Step 5 lists enemy models in a window of 8 rows instead of 11, which leaves the
                // lower area for three egg boxes.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, MyFormBase.apdat_.enemyModelList_.Length - 1, 8);
                g.SetColor(255, 255, 255);
                // The evolution stage follows the level in value1_: below 25 gives 0, 25 to 49
                // gives 1, and 50 or more gives 2, so value1_ = 60 passes both checks and shows 2.
                int evolution = 0;
                if (25 <= (int)value1_)
                {
                    evolution = 1;
                }
                if (50 <= (int)value1_)
                {
                    evolution = 2;
                }
                g.DrawString("← Lv" + value1_ + " 進化" + evolution + "→", 120f, 2f, 2);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 8 && i < MyFormBase.apdat_.enemyModelList_.Length; i++)
                {
                    int y = top + row * 15;
                    EnemyModel enemyModel = MyFormBase.apdat_.enemyModelList_[i];
                    // sortID_ is shown 1-based after "ID".
                    g.DrawString("ID" + (enemyModel.sortID_ + 1) + ":" + enemyModel.name_, 20f, (float)y);
                    // The size label comes from EnemyModel.SIZE_STR indexed by the model's size_.
                    g.DrawString(EnemyModel.SIZE_STR[enemyModel.size_], 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
                // All three boxes show the focused model and differ only in the index n passed in
                // and their x positions 45, 95 and 145.
                for (int n = 0; n < 3; n++)
                {
                    EnemyModel eggModel = MyFormBase.apdat_.enemyModelList_[focus_];
                    DrawDebugEggShopBox(g, eggModel, 45 + n * 50, 160, n);
                }
            }
            else if (processStep_ == 6)
            {
                // Step 6 lists item elements; the level is drawn only on the focused row and is
                // value4_ shown 1-based.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, MyFormBase.apdat_.itemElementList_.Length - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < MyFormBase.apdat_.itemElementList_.Length; i++)
                {
                    int y = top + row * 15;
                    g.DrawString(MyFormBase.apdat_.itemElementList_[i].name_, 20f, (float)y);
                    if (focus_ == i)
                    {
                        g.DrawString("← Lv" + ((int)value4_ + 1) + " →", 240f, (float)y, 4);
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 7)
            {
                // Step 7 fetches the active campaigns fresh each frame and shows each one's total
                // against its targetNum_.
                Vector<Campaign> activeCampaign = MyFormBase.apdat_.player_.GetActiveCampaign();
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, activeCampaign.Size() - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < activeCampaign.Size(); i++)
                {
                    int y = top + row * 15;
                    Campaign campaign = activeCampaign.ElementAt(i);
                    g.DrawString(campaign.name_, 20f, (float)y);
                    g.DrawString("← " + campaign.GetTotalNum() + "/" + campaign.targetNum_ + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 8)
            {
                // Step 8 lists sugorokuItem_ names with their counts.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, MyFormBase.apdat_.sugorokuItem_.Length - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < MyFormBase.apdat_.sugorokuItem_.Length; i++)
                {
                    int y = top + row * 15;
                    g.DrawString(MyFormBase.apdat_.sugorokuItem_[i].name_, 20f, (float)y);
                    g.DrawString("← " + MyFormBase.apdat_.sugorokuItem_[i].GetNum() + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 9)
            {
                // Step 9 is a crew creation form. list1_ holds the field values and labels
                // supplies the row names, with rows starting at y 40 under a headcount line.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, list1_.Length - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 40;
                string[] labels = new string[5]
                {
                    "ランク",
                    "職業",
                    "ｼﾞｮﾌﾞﾏｽﾀｰ数",
                    "性別",
                    "作成"
                };
                // Headcount line: the size of humans_[0] against the player's crew maximum.
                g.DrawString(MyFormBase.apdat_.humans_[0].Size() + "/" + MyFormBase.apdat_.player_.GetCrewMax() + "人", 10f, 20f);
                int jobCount = MyFormBase.apdat_.jobList_.Length;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < list1_.Length; i++)
                {
                    int y = top + row * 15;
                    g.DrawString(labels[i], 20f, (float)y);
                    string value = string.Empty;
                    if (i == 0)
                    {
                        // list1_[0] is the rank, shown 1-based.
                        value = "← " + (list1_[0] + 1) + " →";
                    }
                    if (i == 1)
                    {
                        // list1_[1] is an index into jobList_; the same index picks the
                        // explanation text and the sample sprite below.
                        value = "← " + MyFormBase.apdat_.jobList_[list1_[1]].name_ + " →";
                    }
                    if (i == 2)
                    {
                        // list1_[2] is split by the job count into a lap count and a remainder;
                        // with 20 jobs, 45 reads "2周5".
                        value = "← " + list1_[2] / jobCount + "周" + list1_[2] % jobCount + " →";
                    }
                    if (i == 3)
                    {
                        // list1_[3] is 0 for one sex label and any other value for the other; it
                        // is also the value passed to DrawSample.
                        value = "← " + ((list1_[3] != 0) ? "女" : "男") + " →";
                    }
                    // The fifth row, the create entry, never sets value, so the empty-string check
                    // leaves its right side blank.
                    if (0 < StringEx.Length(value))
                    {
                        g.DrawString(value, 240f, (float)y, 4);
                    }
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
                // Removes <co=...> and </co> colour tags from the job explanation before drawing
                // it as plain text.
                string explain = Regex.Replace(MyFormBase.apdat_.jobList_[list1_[1]].explain_, "(<co=[0-9a-fA-F,]+>|</co>)", string.Empty);
                g.DrawString(explain, 120f, 145f, 2);
                // The sample animation frame is loopCounter_ modulo the frame count of body sprite
                // 57, so it loops as the counter rises.
                MyFormBase.apdat_.jobList_[list1_[1]].DrawSample(g, list1_[3], 120, 200, 57, loopCounter_ % MyFormBase.apdat_.resBody_.seb[57].GetMaxFrame());
            }
            else if (processStep_ == 10)
            {
                // Step 10 lists fixed events in ary1_; each element is an object[] of a FixEvent
                // and an int[] holding a kind and a parameter.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, ary1_.Size() - 1, 11);
                g.SetColor(255, 255, 255);

                int row = 0;
                int top = 20;

                for (int i = scrollValue_; i < scrollValue_ + 11 && i < ary1_.Size(); i++)
                {
                    int y = top + row * 15;
                    object[] entry = (object[])ary1_.ElementAt(i);
                    FixEvent fixEvent = (FixEvent)entry[0];
                    int kind = ((int[])entry[1])[0];
                    int param = ((int[])entry[1])[1];
                    // Kind 3 shows the parameter as a pier ID inside a red colour tag; every other
                    // kind shows the sea-area label.
                    string place = (kind != 3) ? "海域" : ("<co=255,0,0>桟橋非表示ID=</co>" + param);
                    if (kind == 14)
                    {
                        // For kind 14 the parameter is an index into landAreaList_, and that
                        // area's name is appended.
                        place = place + ":" + MyFormBase.apdat_.landAreaList_[param].GetNameA();
                    }

                    g.SetColor(255, 255, 255);
                    g.DrawString2("ID:" + fixEvent.id_ + " " + place, 20f, (float)y);

                    g.SetColor(255, 255, 255);
                    // exeNum_ is shown between arrows.
                    g.DrawString("← " + fixEvent.exeNum_ + " →", 240f, (float)y, 4);

                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 11)
            {
                // Step 11 lists ary1_ entries as object[] pairs of a Prize and its Treasure,
                // showing the prize id, the treasure name and whether isGet_ is set.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, ary1_.Size() - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < ary1_.Size(); i++)
                {
                    int y = top + row * 15;
                    object[] entry = (object[])ary1_.ElementAt(i);
                    Prize prize = (Prize)entry[0];
                    Treasure treasure = (Treasure)entry[1];
                    g.SetColor(255, 255, 255);
                    g.DrawString2("ID:" + prize.id_ + ":" + treasure.name_, 20f, (float)y);
                    g.SetColor(255, 255, 255);
                    g.DrawString("← " + Lib.GetYesNoStr(prize.isGet_) + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 12)
            {
                // Step 12 lists FixEvent objects straight from ary1_ with their exeNum_; unlike
                // the other list steps it draws no scrollbar.
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < ary1_.Size(); i++)
                {
                    int y = top + row * 15;
                    FixEvent fixEvent = (FixEvent)ary1_.ElementAt(i);
                    g.SetColor(255, 255, 255);
                    g.DrawString2("ID:" + fixEvent.id_, 20f, (float)y);
                    g.SetColor(255, 255, 255);
                    g.DrawString("← " + fixEvent.exeNum_ + " →", 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 13)
            {
                // Step 13 shows the time left until the next login bonus, computed from the stored
                // login time, and the current game time.
                long nextDay4HourSec = MyFormBase.apdat_.player_.GetNextDay4HourSec(MyFormBase.apdat_.player_.loginTime_.Get());
                g.SetColor(255, 255, 255);
                g.DrawString("ログインボーナスまで:" + Lib.GetTimeStr(nextDay4HourSec), 20f, 20f);
                g.DrawString("現在:" + Lib.GetRealTimeStr(MyFormBase.apdat_.player_.GetTime()), 20f, 35f);
                string[] units = new string[4]
                {
                    "秒",
                    "分",
                    "時間",
                    "日"
                };
                // Four fixed rows for the time units of seconds, minutes, hours and days, at y 50
                // to 95, with no scrolling; focus_ picks the marked unit.
                for (int i = 0; i < units.Length; i++)
                {
                    g.DrawString(units[i], 20f, (float)(50 + i * 15));
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(50 + i * 15));
                    }
                }
            }
            else if (processStep_ == 14)
            {
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, MyFormBase.apdat_.medalList_.Length - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < MyFormBase.apdat_.medalList_.Length; i++)
                {
                    int y = top + row * 15;
                    g.DrawString(MyFormBase.apdat_.medalList_[i].name_, 20f, (float)y);
                    // Unlisted medals get three full-width spaces instead of the on-sale label.
                    string status = "　　　";
                    if (MyFormBase.apdat_.medalList_[i].IsListUp())
                    {
                        status = "販売中";
                    }
                    // buyCount_ is shown with a times suffix, followed by the on-sale status.
                    g.DrawString("← " + MyFormBase.apdat_.medalList_[i].buyCount_ + "回 → " + status, 240f, (float)y, 4);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 15)
            {
                g.SetColor(255, 255, 255);
                // Step 15 shows the current time and netManager_.nextWeekMonday_, the second with
                // arrows.
                g.DrawString("　現在:" + Lib.GetRealTimeStr(MyFormBase.apdat_.player_.GetTime()), 20f, 35f);
                g.DrawString("←次回:" + Lib.GetRealTimeStr(MyFormBase.apdat_.player_.netManager_.nextWeekMonday_) + "→", 20f, 50f);
            }
            else if (processStep_ == 16)
            {
                // Step 16 lists FixEvent entries from ary1_ with their run counts.
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, ary1_.Size() - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < ary1_.Size(); i++)
                {
                    int y = top + row * 15;
                    FixEvent fixEvent = (FixEvent)ary1_.ElementAt(i);
                    g.DrawString("ID:" + fixEvent.id_, 20f, (float)y);
                    g.DrawString(fixEvent.exeNum_ + "回", 240f, (float)y, 4);
                    // row + scrollValue_ equals i here, so this marks the same row as the other
                    // steps do.
                    if (focus_ == row + scrollValue_)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 17)
            {
                // Step 17 lists the coin sets from the MyCoin singleton as item id, count and
                // remaining days.
                List<CoinSet> coinList = MyCoin.GetInstance().GetCoinList();
                MyFormBase.apdat_.DrawVerticalScroll(g, 0, 41, 3, 176, scrollValue_, coinList.Count - 1, 11);
                g.SetColor(255, 255, 255);
                int row = 0;
                int top = 20;
                for (int i = scrollValue_; i < scrollValue_ + 11 && i < coinList.Count; i++)
                {
                    int y = top + row * 15;
                    CoinSet coinSet = coinList[i];
                    g.DrawString("ID:" + coinSet.ItemId + " : " + coinSet.Num + " : " + coinSet.RemainDays, 20f, (float)y);
                    if (focus_ == i)
                    {
                        g.DrawString("⇒", 0f, (float)(top + row * 15));
                    }
                    row++;
                }
            }
            else if (processStep_ == 18)
            {
                // Step 18 rebuilds ary3_ on every draw from the prize chosen by value11_, then
                // reads the entry back and renders it as a reward card.
                ary3_ = new Vector();
                Prize prize = MyFormBase.apdat_.prizeList_[(int)value11_];
                int prizeType = (int)prize.prize_[0];
                // Prize type 5 is a treasure and uses layout 1; every other type uses layout 0.
                int layout = (prizeType != 5) ? 0 : 1;
                if (prizeType == 5)
                {
                    // Layout 1 entry: the layout flag, an int[] whose slot 2 holds the treasure
                    // index from prize_[1], and the Prize.
                    ary3_.AddElement(new object[3]
                    {
                new JInteger(layout),
                new int[3]
                {
                    0,
                    0,
                    (int)prize.prize_[1]
                },
                prize
                    });
                }
                else
                {
                    // reward is encoded as a leading category followed by its details; types
                    // outside 0 to 4 leave it null.
                    int[] reward = null;
                    if (prizeType == 0)
                    {
                        // Type 0 becomes category 3, money, with prize_[1] as the amount.
                        reward = new int[2]
                        {
                    3,
                    (int)prize.prize_[1]
                        };
                    }
                    else if (prizeType == 4 || prizeType == 3)
                    {
                        // Types 3 and 4 become category 0, points, with a point kind of 0 for type
                        // 4 and 1 for type 3, then the amount.
                        reward = new int[3]
                        {
                    0,
                    (prizeType != 4) ? 1 : 0,
                    (int)prize.prize_[1]
                        };
                    }
                    else if (prizeType == 1)
                    {
                        // Type 1 becomes category 1, an item, with the item index and count from
                        // prize_[1] and prize_[2].
                        reward = new int[3]
                        {
                    1,
                    (int)prize.prize_[1],
                    (int)prize.prize_[2]
                        };
                    }
                    else if (prizeType == 2)
                    {
                        // Type 2 becomes category 2, equipment, with the same index and count
                        // layout.
                        reward = new int[3]
                        {
                    2,
                    (int)prize.prize_[1],
                    (int)prize.prize_[2]
                        };
                    }
                    // Layout 0 entry: the layout flag, a fixed int[] of 0, 0, 0, 1, the reward
                    // array and the Prize.
                    ary3_.AddElement(new object[4]
                    {
                new JInteger(layout),
                new int[4]
                {
                    0,
                    0,
                    0,
                    1
                },
                reward,
                prize
                    });
                }
                // The card is drawn only from element 0 of ary3_, the single entry just added.
                object[] entry = (object[])ary3_.ElementAt(0);
                int layoutType = ((JInteger)entry[0]).IntValue();
                if (layoutType == 1)
                {
                    int[] treasureInfo = (int[])entry[1];
                    Prize shownPrize = (Prize)entry[2];
                    Treasure treasure = null;
                    // Lib.CheckLength checks the treasure index against treasureList_ before the
                    // lookup; a failed check leaves treasure null, and null is what gets passed to
                    // DrawTreasureBox.
                    if (Lib.CheckLength(MyFormBase.apdat_.treasureList_, treasureInfo[2]))
                    {
                        treasure = MyFormBase.apdat_.treasureList_[treasureInfo[2]];
                    }
                    DrawTreasureBox(g, treasure, 92, 88);
                    g.SetColor(144, 220, 255);
                    // The prize name is drawn in light blue, then colour returns to white for the
                    // message line.
                    g.DrawString(shownPrize.GetName(), 120f, 160f, 2);
                    g.SetColor(255, 255, 255);
                    g.DrawString(MyFormBase.LT("秘宝 ｢<0>｣ ゲット", MyFormBase.apdat_.treasureList_[treasureInfo[2]].name_), 120f, 181f, 2);
                    MyFormBase.apdat_.resCom_.DrawSeb(g, 213f, 225f, 36);
                }
                else if (layoutType == 0)
                {
                    int[] rewardInfo = (int[])entry[2];
                    Prize shownPrize = (Prize)entry[3];
                    string message = string.Empty;
                    // The message template follows the reward category; money is comma-grouped.
                    if (rewardInfo[0] == 3)
                    {
                        message = MyFormBase.LT("お金 ｢<0>G｣ ゲット", main.AppData.CommaSeparate(rewardInfo[1]));
                    }
                    else if (rewardInfo[0] == 0)
                    {
                        if (MyFormBase.Jp())
                        {
                            // In Japanese, point kind 1 takes a different counter word from other
                            // point kinds; the point name comes from Player.GetPointName.
                            message = Player.GetPointName(rewardInfo[1]) + MyFormBase.LT((rewardInfo[1] != 1) ? " ｢<0>個｣ ゲット" : " ｢<0>枚｣ ゲット", rewardInfo[2]);
                        }
                        else if (rewardInfo[1] == 1)
                        {
                            // Outside Japanese, point kind 1 uses its own medal template without
                            // the point name.
                            message = MyFormBase.LT("ﾒﾀﾞﾙ <0>枚 がもらえる！", rewardInfo[2]);
                        }
                        else
                        {
                            message = Player.GetPointName(rewardInfo[1]) + MyFormBase.LT(" ｢<0>個｣ ゲット", rewardInfo[2]);
                        }
                    }
                    else if (rewardInfo[0] == 1)
                    {
                        if (MyFormBase.Jp())
                        {
                            // Item messages pass one string, the item name and count joined by a
                            // tab, while the template has two placeholders; in Japanese the item's
                            // type name comes first.
                            message = MyFormBase.apdat_.itemList_[rewardInfo[1]].GetTypeName() + MyFormBase.LT(" ｢<0> <1>個｣ ゲット", MyFormBase.apdat_.itemList_[rewardInfo[1]].name_ + "\t" + rewardInfo[2]);
                        }
                        else
                        {
                            message = MyFormBase.LT(" ｢<0> <1>個｣ ゲット", MyFormBase.apdat_.itemList_[rewardInfo[1]].name_ + "\t" + rewardInfo[2]);
                        }
                    }
                    else if (rewardInfo[0] == 2)
                    {
                        // Equipment uses the same name-and-count string, looked up in equipList_.
                        message = MyFormBase.LT("装備 ｢<0> <1>個｣ ゲット", MyFormBase.apdat_.equipList_[rewardInfo[1]].name_ + "\t" + rewardInfo[2]);
                    }
                    g.SetColor(144, 220, 255);
                    g.DrawString(shownPrize.GetName(), 120f, 160f, 2);
                    g.SetColor(255, 255, 255);
                    g.DrawString(message, 120f, 181f, 2);
                }
            }
            else if (processStep_ == 19)
            {
                // Step 19 shows only the translated connecting message, animated by loopCounter_.
                DrawConnect(g, Language.TranslateText("通信中", true), loopCounter_);
            }
            // These four arrow-image touch areas are registered on every step, after the
            // step-specific drawing. Each uses sprite 18 of resCom_ with its own frame, key value
            // and margins.
            surface.GameView.AddTouch(g, 23, 20, 230, MyFormBase.apdat_.resCom_.seb[18], 0, 16, bririlin.unity.surface.TouchOption.Create().Margin(20, 5, 10, 10));
            surface.GameView.AddTouch(g, 28, 60, 230, MyFormBase.apdat_.resCom_.seb[18], 2, 17, bririlin.unity.surface.TouchOption.Create().Margin(0, 0, 0, 4));
            surface.GameView.AddTouch(g, 28, 100, 220, MyFormBase.apdat_.resCom_.seb[18], 3, 19, bririlin.unity.surface.TouchOption.Create().Margin(0, 0, 4, 0));
            surface.GameView.AddTouch(g, 23, 140, 230, MyFormBase.apdat_.resCom_.seb[18], 1, 18, bririlin.unity.surface.TouchOption.Create().Margin(5, 20, 10, 10));
            // The confirm button is outlined in the command background colour at 180, 210, 60 by
            // 30 and gets a touch area of the same rectangle.
            g.SetColor(main.AppData.COLOR_COMMAND_BG);
            g.DrawRect(180f, 210f, 60f, 30f);
            g.DrawString("決定", 210f, 219f, 2);
            surface.GameView.AddTouch(g, 5, 180, 210, 60, 30);
        }
    }
}
