/*
 * Draws a scrollable list of captured crew or bounty targets with a summary row, per-row check
 * boxes and a recruit-or-settle confirmation overlay. It also builds the one-off notice forms (job
 * change, star up, skill change, capacity increases, rename, recruit) as `SubForm(39)` instances
 * that differ by `mode_`. For recruit modes 0 and 8, `InitDecideNewFriend` prepares the crew and
 * `ProDecideNewFriend` runs a short frame-counted intro in `processStep_` 0. It then moves to step
 * 1, where input confirms the recruit or opens a rename panel. `value1_`, `frame_`, `select_` and
 * `processStep_` are shared between the drawing and processing code.
 */
using Assets.MonkeyScript;
using System;
using ext.util;
using java.lang;
using java.util;
using bririlin.unity.secure;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using main;
using surface;

namespace form {
public partial class SubForm : MyFormBase, JRunnable {

    private void DrawPrizonCrewList(Graphics g)
    {
        // In mode 0 the list only makes sense while the player has a ship, so nothing at all is
        // drawn without one.
        if (mode_ == 0 && apdat_.player_.currentShip_ == null) return;
        string str = string.Empty;
        // The two values are joined by a tab, one per placeholder, giving current prison count and
        // capacity.
        if (mode_ == 0) str = LT("牢屋内の確保者  <0>/<1>人", apdat_.player_.GetPrisonCrewNum() + "\t" + apdat_.player_.prizonCrewMax_);
        if (mode_ == 1 || mode_ == 2) str = Language.TranslateText("賞金首");
        if (mode_ == 3) str = Language.TranslateText("引取出張所");
        DrawWindow(g, LIST_WINDOW_W, 185 - 4, 0, WINDOW_OFFSET_Y, str); 
        g.SetColor(255, 255, 255);
        string stri = string.Empty;
        // The header names the right-hand column chosen by `value2_`; the row loop below draws the
        // matching value for each row.
        if (value2_ == 0) stri = Language.TranslateText("賞金額");
        if (value2_ == 1) stri = Language.TranslateText("ｼﾞｮﾌﾞﾏｽﾀｰ");
        if (value2_ == 2) stri = Language.TranslateText("職業");
        if (Jp()) {
            g.DrawString(stri, 169, 27);
        } else {
            g.DrawString(stri, 213 + 4, 27, 4);
        }
        g.SetColor(0xbfac93);
        g.DrawRect(10, 44, 208, 128);
        g.SetColor(0xdbd0c4);
        g.DrawRect(11, 45, 206, 126);
        g.SetColor(0xf6f7f3);
        g.FillRect(12, 46, 205, 127 - 2);
        // `i2` is the top of the clipped list area (52); each row's y is derived from it, the row
        // index and the camera offset.
        int i0 = 45 + 6;
        int i1 = 0;

        int i2 = i0 + 1;
        int wid = 228;
        int hei = 114;
        if (processStep_ == 0){
            // Touch scrolling and the scroll bar are only active before the confirmation overlay
            // opens; rows are 24 pixels high with 6 visible.
            AddTouchSlipScroll(g, i1, i2, wid, hei, 24, ary1_.Size(), 6);
        }
        if (processStep_ == 0){
            DrawSlipScroll(g, 227 - 6, 44, 128, ary1_.Size(), 6);
        }
        g.SetClip(i1, i2, wid, hei);
        string st3 = string.Empty;
        // Check boxes and left/right arrows are shown only when away from base (`isBase_ == 0`)
        // with a ship.
        bool bol = (isBase_ == 0) && (apdat_.player_.currentShip_ != null);

        // Draws from `scrollValue_` through at most six rows, stopping at the list end.
        for (int gt = scrollValue_; gt < scrollValue_ + 5 + 1 && gt < ary1_.Size(); gt ++) {
            // Example: for row 2 with `camY_` 10, `i0` = 52 + 48 - 10 - 2 = 88.
            i0 = i2 + 24 * gt - (int) camY_ - 2;
            object[] o = (object[]) ary1_.ElementAt(gt);

            if (processStep_ == 0){
                // The row index is OR'd into the touch code so each row reports which entry was
                // touched.
                FillCommandArea(g, select_ == gt, 16, i0 + 1, 196, 15, Camera(0x00020000 | gt));
            }

            // A null entry in slot 0 is the summary row rather than a crew member.
            if (gt == 0 && o == null) {
                string str2 = string.Empty;
                if (isBase_ == 0 || apdat_.player_.currentShip_ == null) {
                    int i4 = 0;
                    int i5 = 0;
                    // Sums prize money over Character entries whose first flag byte is zero, the
                    // same entries drawn with frame 1 of the check-box sprite.
                    for (int i6 = 0; i6 < ary1_.Size(); i6 ++) {
                        object[] o2 = (object[]) ary1_.ElementAt(i6);
                        if (o2 == null) continue;
                        Crew crew = (Crew) o2[0];
                        if (!(crew is Character) || ((sbyte[]) o2[2])[0] != 0) continue;
                        i5 ++;
                        i4 += (int) ((Character) (object) crew).GetPrizePrice();
                    }
                    // With check boxes shown, the summary tells the player to settle the checked
                    // entries, or warns in red when none are checked.
                    if (bol) {
                        if (0 < i5){
                            g.SetColor(128, 128, 128);
                            g.DrawString(Language.TranslateText("ﾁｪｯｸした敵を"), 17, i0 + 3);
                            g.SetColor(255, 255, 255);
                            g.DrawStringBold(LT("<0>G清算", AppData.CommaSeparate(i4)), 213, i0 + 3, Graphics.GetColorOfRGB(128, 128, 255), 4);
                        }else{
                            g.SetColor(255, 255, 255);
                            g.DrawStringBold(Language.TranslateText("チェックされていません"), 114, i0 + 3, Graphics.GetColorOfRGB(255, 128, 128), 2);
                        }
                    }else{
                        g.SetColor(255, 255, 255);
                        g.DrawStringBold(LT("<0>Ｇ清算する", AppData.CommaSeparate(i4)), 114, i0 + 3, Graphics.GetColorOfRGB(128, 128, 255), 2);
                    }
                }else{
                    // At base with a ship, the summary row offers to move everyone to the ship at
                    // once.
                    str2 = Language.TranslateText("まとめて船へ");
                    g.SetColor(255, 255, 255);
                    g.DrawStringBold(str2, 114, i0 + 3, Graphics.GetColorOfRGB(128, 128, 255), 2);
                }
            }

            if (o != null) {
                Crew crew2 = (Crew) o[0];
                // First byte of the flag array in slot 2 picks the check-box frame below.
                sbyte b = ((sbyte[]) o[2])[0];
                int num4 = 2;
                g.ClipRect(21 + num4, i0, 21, 17, true);
                // Only the selected row animates, cycling through the frames of body sprite set 5;
                // other rows hold frame 0.
                crew2.Draw(g, 33 + num4, i0 + 24, 0, 5, (select_ != gt) ? 0 : loopCounter_ % apdat_.resBody_.seb[5].GetMaxFrame());
                g.PopClip();
                if (bol) {
                    apdat_.resWindow_.DrawSeb(g, (float) (7 + num4), (float) (i0 + 0), TYPE_WHARF_SMITH_2, (b != 0) ? 0 : 1);
                    if (processStep_ == 0){
                        GameView.AddTouch(g, 4, 3 + num4, i0 - 4, 24, 24, 0x00250000 | gt);
                    }
                }
                if (crew2 is Character) {
                    apdat_.resWindow_.DrawSeb(g, (float) (TYPE_MEDAL_SHOP + num4), (float) (i0 + 2), 7, 1);
                    apdat_.DrawNumImage(g, TYPE_LOGIN_BONUS, (long) ((Character) (object) crew2).GetReaderLv(), TYPE_OPEN_QUEST + num4, ((i0 + 4) + 8) - 2);
                    g.SetColor(main.AppData.COLOR_FONT_BLACK);
                    g.DrawString(((Character) (object) crew2).GetAnotherName(), (float) (TYPE_SET_SKILL + num4), (float) (i0 + 4));
                    // `value2_` 0 shows prize money, 1 a master-job count icon (only when the
                    // count is above zero), 2 the job name.
                    if (value2_ == 0) {
                        Lib.DrawMoney(g, ((Character) (object) crew2).GetPrizePrice(), 203 + num4, i0 + 4, 4, 1);
                    } else if (value2_ == 1) {
                        int i10 = ((Character) (object) crew2).masterJob_.Size();
                        if (0 < i10){
                            int x = 171;
                            int y = i0 + 4;
                            apdat_.resWindow_.DrawSeb(g, (float) x, (float) y, TYPE_WHARF_SMITH);
                            apdat_.DrawNumImage(g, 30, (long) i10, x + 18, y, 0, 2);
                        }
                    } else if (value2_ == 2) {
                        g.SetColor(main.AppData.COLOR_FONT_BLACK);
                        g.DrawString(((Character) (object) crew2).GetJobName(), 203, i0 + 4, 4);
                    }
                }
                if (bol && gt == select_) {
                    DrawLRArrow(g, 8, i0 + 4 + 4, 213, false);
                }
            } else if (gt != 0 && o == null) {
                g.SetColor(120, 120, 120);
                g.DrawRect(23, i0 + 1, 16, 14);
                g.SetColor(137, 137, 137);
                g.FillRect(24, (i0 + 1) + 1, 15, 13);
                if (Jp()) {
                    g.SetColor(0xffffff);
                    g.DrawString("空", 26, (i0 + 1) + 2);
                } else {
                    g.SetColor(0x787878);
                    g.DrawString(LT("空"), 42, (i0 + 1) + 2);
                }
            }
            g.SetColor(241, 232, 216);
            g.FillRect(12, i0 + 18, 205, 1);
        }
        g.ClearClip();
        DrawMiniBox(g, 8, 177, 214);
        g.SetColor(main.AppData.COLOR_FONT_BLACK);
        if (0 < StringEx.Length(st3)) {
            g.DrawString2(st3, 114, 181, 2);
        } else {
            // Alternates the two hints every 30 frames: `loopCounter_` 45 gives 45 / 30 % 2 = 1,
            // showing the first hint.
            string str4 = ((loopCounter_ / 30 % 2) != 0) ? Language.TranslateText("拠点に戻ると賞金が受け取れます") : Language.TranslateText("仲間にするか逃がすか決めてください");
            // The alternating hint only applies at base with a ship; otherwise a fixed prompt is
            // shown.
            g.DrawString(((isBase_ != 0) && (apdat_.player_.currentShip_ != null)) ? str4 : Language.TranslateText("仲間にするか引き渡すか決めて下さい"), 114, 181, 2);
        }
        // Step 1 overlays the confirmation dialog for the entry at `select_`, drawn with a centred
        // origin after dimming the screen.
        if (processStep_ == 1) {
            g.SetOrigin(0, 0);
            FillFullAlpha(g);
            Lib.SetCenterOrigin(g);
            int num8 = -20;
            apdat_.DrawSubBox(g, 24, TYPE_PIRATE_SHIP + num8, 193, 26);
            object[] o2 = (object[]) ary1_.ElementAt(select_);
            Crew crew = (Crew) o2[0];
            g.SetColor(255, 255, 255);
            g.DrawString(crew.GetName(), 120, TYPE_NET_BATTLE_START + num8, 2);
            int num9 = 0;
            int y = TYPE_FINAL_EVO + num8;
            int width = 240;
            // `num8` shifts the dialog up 20 pixels, and its absolute value is added back to the
            // band height.
            int height = TYPE_WHARF_SMITH + JMath.Abs(num8);
            Lib.FillGradationRectV(g, num9, y, width, height, Lib.GetColorOfRGB(0xf7, 0xda, TYPE_LOTTERY), Lib.GetColorOfRGB(0xff, 0xfd, 0xc9), 2);
            g.SetColor(214, 152, TYPE_QUEST_CLEAR);
            g.FillRect(num9, y, width, 1);
            g.FillRect(num9, y + height, width, 1);
            apdat_.jobList_[0].DrawSample(g, 0, TYPE_LOGIN_BONUS, 159, 5, 0);
            apdat_.jobList_[0].DrawSample(g, 0, TYPE_NET_BATTLE_DATA, 159, 6, 0);
            crew.Draw(g, TYPE_SET_SKILL, 153, 0, TYPE_WHARF_SHOP_BAR, 0);
            data.Balloon.DrawFukidashi(g, 21, TYPE_SET_SKILL, 134);
            // The dialog assumes the selected entry is a Character, as the cast shows.
            int num10 = ((Character) (object) crew).masterJob_.Size();
            if (0 < num10) {
                int num11 = 26;
                int num12 = TYPE_CHEER_CMD_LVUP + num8;
                int num13 = 0;
                if (!Jp()){
                    num13 = m_click_SeeMoveAd;
                }
                apdat_.resWindow_.DrawSeb(g, (float) (num11 + num13), (float) num12, TYPE_NET_BATTLE_RESULT);
                int[] numArray = apdat_.resWindow_.seb[TYPE_NET_BATTLE_RESULT].GetSprite(0, 1);
                if (AppData.isKO()){
                    // Korean builds draw the number one pixel higher.
                    num12--;
                }
                // The count is placed with offsets 6 and 7 of the sprite's data, moved 10 pixels
                // left outside Japanese.
                apdat_.DrawNumImage(g, 30, (long) num10, ((num11 - ((!Jp()) ? 10 : 0)) + numArray[6]) + 1, (num12 + numArray[7]) + 2, 0, 2);
            }

            // Example: first button y = `TYPE_GET_OLD_CREW` - 20 + 5, and each next button is 23 +
            // 10 = 33 pixels lower.
            int num15 = (TYPE_GET_OLD_CREW + num8) + (JMath.Abs(num8) / 4);
            for (int num17 = 0; num17 < 2; num17++) {
                string str3 = (isBase_ != 0) ? Language.TranslateText("逃がす") : Language.TranslateText("清算する");
                // Button 0 is recruit; button 1 releases at base and settles otherwise; `value1_`
                // picks the highlighted one.
                _drawSelectBox(g, (num17 != 0) ? str3 : Language.TranslateText("仲間にひきこむ"), TYPE_CHECK_VERSION, num15, num17 == value1_, Slist(0x000E0000 | num17));
                num15 += 0x17 + (JMath.Abs(num8) / 2);
            }

            apdat_.DrawSubBox(g, 2, 168, 236, 26);
            g.SetColor(255, 255, 255);
            // 拉入会员
            if ((value1_ == 0) || (isBase_ == 1)) {
                // The cost line shows the recruit price whenever button 0 is highlighted or the
                // player is at base; otherwise it shows the settle price.
                Character character = (Character) crew;
                int num18 = character.GetFriendMedalCost();
                long prizeFriendPrice = character.GetPrizeFriendPrice();
                // With a medal cost, the line is built piece by piece: gold text, medal icon,
                // number, then trailing text.
                if (0 < num18) {
                    string str4 = LT("<0>Ｇと", AppData.CommaSeparate(prizeFriendPrice));
                    string str6 = Language.TranslateText("で「仲間」にします");
                    int strWidth = g.GetFont(null).StringWidth(str4);
                    int num21 = g.GetFont(null).StringWidth(str6);
                    int num22 = 18 + (Lib.GetNumWidth(num18) * 8);
                    // Centres the whole line on `TYPE_BATTLE_OPTION`; `num22` is the 18-pixel icon
                    // plus 8 pixels per unit of `Lib.GetNumWidth`, and the 2-pixel gaps match the
                    // advances below.
                    int x = TYPE_BATTLE_OPTION - ((((strWidth + 2) + num22) + 2) + num21) / 2;
                    g.DrawString(str4, (float) x, 176);
                    x += strWidth + 2;
                    apdat_.resCom_.DrawSeb(g, (float) x, 174, TYPE_VISIT_CITY_EVENT, 1);
                    x += 18;
                    apdat_.DrawNumImage(g, 30, (long) num18, x, 177);
                    x += (Lib.GetNumWidth(num18) * 8) + 2;
                    g.DrawString(str6, (float) x, 176);
                } else {
                    g.DrawString2(LT("<0>Ｇで「仲間」にします", AppData.CommaSeparate(prizeFriendPrice)), 120, 176, 2);
                }
            } else {
                g.DrawString2(LT("<0>Ｇで「<co=255,25,25>清算</co>」します", AppData.CommaSeparate(((Character) (object) crew).GetPrizePrice())), 120, 176, 2);
            }
            DrawJobExSkillBox(g, (Character) crew, 14, 198);
        }
    }

    /// <summary>
    /// Draws a 101×21 button with a two-tone border, filling it light when selected and dark
    /// otherwise, and registers its touch area. Japanese text is centred at x + 51; other languages
    /// lay text out in a 92×18 box.
    /// </summary>
    private void _drawSelectBox(Graphics g, string s, int x, int y, bool select, int[] touchValue){
        int x2 = x;
        int y2 = y;
        g.SetColor(56, 115, 227);
        g.DrawRect(x2, y2, 101, 21);
        g.SetColor(129, 0xa6, 237);
        g.DrawRect(x2 + 1, y2 + 1, 99, 19);
        g.SetColor(!select ? Graphics.GetColorOfRGB(64, 83, 153) : Graphics.GetColorOfRGB(0xe1, 0xf4, 0xfe));
        g.FillRect(x2 + 2, y2 + 2, 98, 18);

        // The touch area is inset inside the border so taps register on the inner face only.
        FillCommandArea(g, select, x2 + 4, y2 + 3, 92 + 2, 16, touchValue);

        g.SetColor(!select ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(9, 48, 96));
        if (Jp()) {
            g.DrawString(s, x2 + 51, y2 + 5, 2);
        } else {
            TextLayout.Draw(g, s, x2 + 5, y2 + 2, 92, 18, !select ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(9, 48, 96), 0, 34);
        }
    }

    private static SubForm CreateNameChange(Crew crew, string old, string now) {
        // Each factory builds form type 39 and differs only in `mode_` and the text or crew it
        // stores; `ProDecideNewFriend` branches on that mode.
        SubForm form = new SubForm(39);
        form.mode_ = 7;
        string str = Language.TranslateText("<0>は<br><1>に<br>改名しました");
        // `old` and `now` are tab-joined to fill the two placeholders in the rename message.
        form.eventText_ = StringUtil.Replace(str, old + "\t" + now);
        form.crew_ = crew;
        return form;
    }

    private static SubForm CreateFarmSizeUp(int old, int now) {
        SubForm form = new SubForm(39);
        form.mode_ = 6;
        string str = Language.TranslateText("牧場の最大数が<br><0> ⇒ <1>に<br>なりました");
        form.eventText_ = StringUtil.Replace(str, old + "\t" + now);
        // The displayed crew is taken from the first entry of the player's search force, cast to
        // Human.
        form.crew_ = ((Human) apdat_.player_.GetSearceForce(false).ElementAt(0)).crew_;
        return form;
    }

    public static SubForm CreateItemMaxAdd(int old, int now) {
        SubForm form = new SubForm(39);
        form.mode_ = 5;
        string str = Language.TranslateText("アイテムや装備の所持最大数が<br><0>個 ⇒ <1>個に<br>なりました");
        form.eventText_ = StringUtil.Replace(str, old + "\t" + now);
        form.crew_ = ((Human) apdat_.player_.GetSearceForce(false).ElementAt(0)).crew_;
        return form;
    }

    public static SubForm CreateChangeSkill(Crew crew) {
        SubForm form = new SubForm(39);
        form.crew_ = crew;
        string str = Language.TranslateText("特殊技能が<br><0>に<br>なりました");
        string jobExplain = ((Character) crew).GetJobExplain();
        // Strips colour markup tags such as `<co=...>` and `</co>` so the skill explanation shows
        // as plain text in the notice.
        jobExplain = System.Text.RegularExpressions.Regex.Replace(jobExplain, @"(<co=[0-9a-fA-F,]+>|</co>)", string.Empty);
        form.eventText_ = StringUtil.Replace(str, jobExplain);
        form.mode_ = 4;
        return form;
    }

    public static SubForm CreateStarUp(Crew crew) {
        SubForm form = new SubForm(39);
        form.crew_ = crew;
        form.eventText_ = StringUtil.Replace(apdat_.evMessageList_[12], crew.GetName());
        form.mode_ = 2;
        return form;
    }

    public static SubForm CreateJobChange(Crew crew, int oldJobID) {
        SubForm form = new SubForm(39);
        form.crew_ = crew;
        string str = crew.GetName() + "\t" + apdat_.jobList_[oldJobID].name_ + "\t" + crew.GetJobName();
        form.eventText_ = StringUtil.Replace(apdat_.evMessageList_[8], str);
        form.mode_ = 1;
        return form;
    }

    public static SubForm CreateAllJobMaster(Crew crew) {
        SubForm form = new SubForm(39);
        form.crew_ = crew;
        string str = StringUtil.Replace(apdat_.evMessageList_[13], crew.GetName());
        // `<br>` becomes a newline so the message splits into lines; `ProDecideNewFriend` pages
        // through them three at a time.
        str = StringUtil.Replace(str, "<br>", "\n");
        form.textAry_ = StringUtil.Split(str, "\n");
        form.mode_ = 3;
        ((Character) crew).masterJob_.RemoveAllElements();
        return form;
    }

    public static SubForm CreateDecideNewFriend(Crew crew) {
        SubForm form = new SubForm(39);
        form.crew_ = crew;
        form.mode_ = 0;
        return form;
    }

    public static SubForm CreateDecideGetOldFriend(Crew crew){
        SubForm form = new SubForm(39);
        form.crew_ = crew;
        form.mode_ = 8;
        return form;
    }

    private void InitDecideNewFriend() {
        // Only recruit modes are prepared here; `SetEvent` and the jingle below run for every
        // mode.
        if (mode_ == 0 || mode_==8) {
            apdat_.player_.AddWharfCrew(crew_);
            Character character;
			if (crew_ is Character) {
                character = (Character) crew_;
                // Recruited crew are marked as net battlers and their net-battle team, equipment
                // and extra parameters are cleared.
                character.isNetBattler_ = 1;
                character.netBattleAddParam_ = null;
                character.netBattleTeamName_ = string.Empty;
                character.netEquip_ = null;
                // Unnamed crew get a random name: family name first in Japanese, given name then
                // family name with a space otherwise.
                if (character.GetName() == null || StringEx.Length(character.GetName()) <= 0) {
                    if (Jp()) {
                        character.SetName(NameData.CreateLastName(character.gender_) + NameData.CreateFirstName(character.gender_));
                    } else {
                        character.SetName(NameData.CreateFirstName(character.gender_) + " " + NameData.CreateLastName(character.gender_));
                    }
                }
                character.GetJob().find_ = 0;
                // Equipment slot 1 is emptied when the crew lacks set skill 28.
                if (character.GetSetSkill(28) == null && character.GetEquip(1) != null) {
                    character.Equip( 1, null);
                }
                // Clears the `find_` flag on every equipped item, as was done for the job.
                for (int j = 0; j < EquipData.classList.Length; j ++) {
                    EquipData equipParam = character.GetEquip(j);
                    if (equipParam != null) equipParam.find_ = 0;
                }
            }
			// Only newly captured crew (mode 0) lose level: level is divided by 3, capped at a
			// third of max level, and raised to at least 1.
			if (mode_ == 0) {
                Crew local1 = crew_;
                // Example: level 50 with max 99 gives 16, which is under the cap of 33; level 2
                // gives 0 and is then raised to 1.
                local1.lv_ = (XInt) ((int) local1.lv_ / 3);
                if ((crew_.GetLvMax() / 3) < (int) crew_.lv_) {
                    crew_.lv_ = (XInt) (crew_.GetLvMax() / 3);
                }
                if ((int) crew_.lv_ < 1) {
                    crew_.lv_ = 1;
                }
                // Experience is reset to the amount for the new level so level and exp stay
                // consistent.
                crew_.exp_ = (XInt) crew_.GetLvExp((int) crew_.lv_);
            }
			// HP and SP are refilled to the crew's full parameters.
			crew_.battleHP_ = (XInt) crew_.GetParam(0);
            crew_.battleSP_ = (XInt) crew_.GetParam(1);
            string[] strArray = new string[] { Language.TranslateText("例:<0>番目に好きなｱﾆﾒｷｬﾗの名前"), Language.TranslateText("例:<0>番目に好きな漫画ｷｬﾗの名前"), Language.TranslateText("例:<0>番目に好きなｱｲﾄﾞﾙの名前"), Language.TranslateText("例:<0>番目に好きな作家の名前"), Language.TranslateText("例:<0>番目に好きな芸能人の名前"), Language.TranslateText("例:<0>番目に好きな有名人の名前"), Language.TranslateText("例:<0>番目に好きな歌手の名前"), Language.TranslateText("例:<0>番目に好きな選手の名前"), Language.TranslateText("例:<0>番の友達の名前"), Language.TranslateText("例:最近会わない知り合いの名前"), Language.TranslateText("例:幼なじみの友達の名前"), Language.TranslateText("例:兄弟・姉妹・家族の名前"), Language.TranslateText("例:学校のクラスメイトの名前"), Language.TranslateText("例:あこがれの名前"), Language.TranslateText("例:子供につけたい名前") };
            // Picks one of the fifteen naming hints and fills its placeholder with a random rank
            // from 1 to 5.
            text_ = strArray[Lib.Random(strArray.Length)];
            text_ = StringUtil.Replace(text_, string.Empty + (Lib.Random(5) + 1));
        }
        SetEvent(0);
        jingle_ = 28;
    }

    private bool ProDecideNewFriend() {
        // All forms are redrawn every frame before this form handles its step.
        formMan_.DrawAllForms();
        if (processStep_ == 0) {
            // Step 0 is a timed intro: `value1_` goes 0→1→2→3 after 21, 6 and 11 ticks, then step
            // 1 starts 3 ticks later, 41 ticks in total.
            if (value1_ == 0) {
                frame_ ++;
                if (20 < frame_) {
                    frame_ = 0;
                    value1_ = (XInt) 1;
                }
            } else if (value1_ == 1) {
                frame_ ++;
                if (5 < frame_) {
                    frame_ = 0;
                    value1_ = (XInt) 2;
                }
            } else if (value1_ == 2) {
                frame_ ++;
                if (10 < frame_) {
                    frame_ = 0;
                    value1_ = (XInt) 3;
                }
            } else if (value1_ == 3) {
                frame_ ++;
                if (2 < frame_) {
                    // `frame_` is not reset here, so modes 1 to 7 start counting input delay from
                    // 3.
                    loopCounter_ = 0;
                    processStep_ = 1;
                }
            }
        } else if (processStep_ == 1) {
            if (mode_ == 0 || mode_ == 8) {
                if (canvas_.CheckKeyRepeat(0x00020000) || canvas_.CheckKeyRepeat(0x00080000)) {
                    // (select_ + 3) % 2 flips between 0 and 1, so either key toggles the choice.
                    select_ = (((select_ + 1) + 2) % 2);
                }
                if (canvas_.CheckKeyPulse(0x00100000)) {
                    Vector ary1;
                    // Choice 0 confirms; choice 1 falls through to the rename panel and keeps this
                    // form open.
                    if (select_ == 0) {
                        if (mode_ == 0){
                            ary1 = new Vector();
                            ary1.AddElement(crew_.human_);
                            // The game is saved before the crew parameter form is pushed.
                            apdat_.AutoSave(this);
                            Push(CreateFriendParamNewCrew(ary1));
                            // The full-crew event starts once only, when it has not been seen, the
                            // player has a ship and crew count has reached the maximum.
                            if (! apdat_.eventList_[TYPE_MEDAL_HISTORY_2].CheckEvent()){
                                if (apdat_.player_.currentShip_ != null){
                                    if (apdat_.player_.GetCrewMax() <= apdat_.player_.GetCrewNum()) {
                                        apdat_.StartEvent(TYPE_MEDAL_HISTORY_2);
                                    }
                                }
                            }
                        } else {
                            Character concreteCrew = (Character) crew_;
                            // Mode 8 charges the old crew cost as a negative research-point
                            // change, logs it, and removes the crew from `takeCrews_` before
                            // saving.
                            apdat_.player_.AddResearchPoint(0, 1, -concreteCrew.GetOldCrewCost());
                            Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData("" + 0, "" + concreteCrew.GetOldCrewCost(), "" + apdat_.GetMedal(), "subDECIDE_NEW_FRIEND_SELECT", "2");
                            apdat_.player_.takeCrews_.RemoveElement(concreteCrew);
                            BririlinBase bririlinBase = BririlinBase.GetInstance();
                            bririlinBase.AccessCounter(0, "oldcrew");
                            apdat_.AutoSave(this);
                        }
                        return Pop();
                    }
                    int theMinWordNum = 0;
                    // A limit of 6 words is passed to the panel doubled, as 12.
                    int theMaxWordNum = 3 * 2;
                    string theTitle = Language.TranslateText("仲間の名前");
                    string theContent = crew_.GetName();
                    kfw.panel.MainPanel panel = new kfw.panel.MainPanel(theTitle, theContent, theMaxWordNum * 2);
                    // The callback runs when the panel closes; a null name leaves the current
                    // name, and a banned word pushes a message instead of renaming.
                    panel.Show(canvas_, (string name) => {
                        if (name != null) {
                            StreamingData data = StreamingData.GetInstance();
                            if (data.CheckIfHaveBanWord(name)) {
                                Push("不可使用禁用词，请重试");
                            } else {
                                crew_.SetName(name);
                            }
                        }
                    });
                    
                    return true;
                }
            } else if (((((mode_ == 1) || (mode_ == 2)) || ((mode_ == 3) || (mode_ == 4))) || ((mode_ == 5) || (mode_ == 6))) || (mode_ == 7)) {
                frame_ ++;
                // Notice modes ignore input until `frame_` passes 17, so a held key doesn't
                // dismiss the notice at once.
                if (0x11 < frame_) {
                    if (canvas_.CheckKeyPulse(0x00100000) || apdat_.IsPushSoftLabel(3)) {
                        if (mode_ == 3) {
                            page_ ++;
                            // Mode 3 shows three lines per page; example: six lines give two
                            // pages, so the second press pops.
                            if (page_ < (textAry_.Length / 3)) {
                                frame_ = 0;
                                return true;
                            }
                            return Pop();
                        }
                        return Pop();
                    }
                }
            }
        }
        return true;
    }
} //class
} //namespace
