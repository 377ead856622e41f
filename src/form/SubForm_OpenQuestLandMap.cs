/*
 * Draws the wharf smith screen and runs two other form types: a list that announces newly found
 * quests and a map animation that opens up a land area. Each part follows the form's usual pattern
 * of a Create factory, an Init method, a per-tick Pro method and a Draw method, all driven by
 * processStep_. The shared Vector and array fields (ary1_, ary3_, ary4_, list1_, value1_ and
 * others) mean something different in each form type. The land reveal sorts the area's chips by
 * distance from a starting chip and opens them in rings spreading outward. The last group of
 * factories builds get-event forms with default arguments.
 */
using System;
using java.lang;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using ext.util;
using data;
using game;
using game.map;
using surface;
using main;
using bririlin.unity.graph;
using bririlin.unity.secure;

namespace form 
{
    public partial class SubForm : MyFormBase, JRunnable {
        /// <summary>
        /// Draws one of three smith views picked by processStep_: 0 is the menu, 1 is choosing the
        /// main equipment, 2 is filling material slots, and 3 plays the synthesis result. Steps 0
        /// and 3 share the header, backdrop and scene frame. Steps 1 and 2 shift the origin
        /// themselves and restore it in a finally block.
        /// </summary>
        private void DrawWharfSmith(Graphics g){
            // Step -1 means nothing is drawn this frame, not even the centred origin.
            if( processStep_ == -1 ) return;

            Lib.SetCenterOrigin(g);

            // The header, backdrop and clipped scene below are drawn for both the menu and the
            // result view; each view then adds its own parts.
            if( processStep_ == 0 || processStep_ == 3 ){
                if( processStep_ == 3 ){
                    // Moves everything drawn after this in the result view 20 pixels higher than
                    // in the menu view.
                    g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 20);
                }
                apdat_.DrawSubBox(g, 1*14+0, 1*32, 1*213, 1*26);
                g.SetColor(255,255,255);
                g.DrawString(Language.TranslateText("鍛冶屋", true), 120, 39, 2);
                g.SetColor(247, 239, TYPE_GET_OLD_CREW);
                g.FillRect(0, 65, 240, 133-1);
                g.SetColor(255,255,255);
                g.FillRect(0, 68, 240, 127-1);
                Lib.FillGradationRectV(g, 0, TYPE_WHARF_SHOP_EGG, 240, TYPE_BATTLE_OPTION, Lib.GetColorOfRGB(0xF8,0xF1,0xCC), Lib.GetColorOfRGB(0xEE,0xD9,TYPE_NET_BATTLE), 2);

                g.SetColor(137, TYPE_LOW_COST_DIALOG, 19);
                g.FillRect(72,69, 95-1, 62+2);
                g.FillRect(71,70, 97-1, 60+2);

                g.SetColor(255,255,255);
                g.DrawRect(72,70,93,61);

                // The clip keeps the scene sprite inside the 92x60 frame outlined just above.
                g.SetClip(1*73, 1*71, 1*92, 1*60);
                resEvent_.DrawSeb(g, 0, 0+3+54, 0);
                g.ClearClip();

                if( processStep_ == 3 ){
                    // Taking the loop counter modulo the sprite's frame count makes the animation
                    // repeat endlessly.
                    apdat_.jobList_[TYPE_PRIZON_CREW_LIST].DrawSample(g, 0, TYPE_TEAM_GET_EXP, TYPE_DEBUG_CAMPAIGN_LOG, TYPE_START_GAME, loopCounter_ % apdat_.resBody_.seb[TYPE_START_GAME].GetMaxFrame());

                    g.SetColor(0xFC, 0xF3, 0xDE);
                    g.FillRect(21,24+1*128, 198, 26);

                    g.SetColor(0xFF, 0xE3, 0xA9);
                    g.FillRect(23,26+1*128, 194, 22);

                    mainEquip_.DrawIcon(g, 49, 28+1*128, true);

                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    g.DrawString(mainEquip_.name_,76,33+1*128);
                    // The badge is drawn only while weekly bonus 9 is active for the player.
                    if( apdat_.player_.CheckWeeklyBonus(9) ){
                        apdat_.resGame_.DrawSeb(g, 184,14+1*128, TYPE_PIRATE_SHIP);
                    }

                    // 強化パラメータ
                    Lib.DrawMater(g, apdat_.resWindow_, TYPE_MEDAL_SHOP, 166, 32+1*128, mainEquip_.GetNextExpRatio(), null);

                    // When value1_ is 0, every material icon is drawn as-is inside a clip.
                    // Otherwise each icon's stage in pos[6] decides what is shown.
                    if( value1_ == 0 ){
                        g.SetClip(71, 71, 96, 68);
                        for(int i = 0; i < ary4_.Size(); i++){
                            object[] ary = (object[])ary4_.ElementAt(i);
                            EquipData e = (EquipData)ary[0];
                            int[] pos = (int[])ary[1];
                            e.DrawIcon(g, pos[0], pos[1], true);
                        }
                        g.ClearClip();
                    }else{
                        for(int i = 0; i < ary4_.Size(); i++){
                            object[] ary = (object[])ary4_.ElementAt(i);
                            EquipData e = (EquipData)ary[0];
                            int[] pos = (int[])ary[1];
                            // pos[6] 0 draws the plain icon and 3 draws the strengthening effect.
                            // Any other value draws nothing for that material this frame.
                            switch(pos[6]){
                            case 0:
                                // 通常
                                e.DrawIcon(g, pos[0], pos[1], true);
                                break;
                            case 3:{
                                    // 強化演出
                                    int sx = -35;
                                    g.SetClip(PARAM_BOX_W+sx, 152, 48+95,  26);
                                    // The label slides from 166 to 201 over 10 steps of pos[7] and
                                    // is then offset by sx. On screen it moves from x 131 to x
                                    // 166.
                                    int dx = Graph.Easing(166, 201, 10, pos[7], TYPE_MEDAL_HISTORY)+sx;
                                    apdat_.resCom_.DrawSeb(g, dx, 160, 30, 14);
                                    int exp = mainEquip_.GetSmithExp(e);
                                    // Bonus experience scales with the player's wharf shop level
                                    // at index 8. Integer division drops the remainder, and a
                                    // level of 0 adds nothing, so the shown number is the plain
                                    // smith experience.
                                    int cost = exp * apdat_.player_.wharfShopLv_[8] * 5 / TYPE_MEDAL_HISTORY;
                                    exp += cost;
                                    apdat_.DrawNumImage(g, 30, exp, dx+9, 160+0);
                                    g.ClearClip();
                                    apdat_.DrawEffect(g, pos[0]+8, pos[1]+8, 24, pos[7]);
                                }
                                break;
                            }
                        }
                        // A positive value3_ adds the success sprite on top of the materials.
                        if( 0 < value3_ ){
                            // GJ
                            apdat_.resWindow_.DrawSeb(g, 34,1*142, TYPE_BUILD_WHARF_BLOCK);
                        }
                    }

                    // The parameter box always shows the entry of ary1_ at select_, so select_
                    // must stay a valid index into ary1_.
                    DrawEquipParamBox(g, (EquipData)ary1_.ElementAt(select_), null, null, 12, 199);

                    DrawExButton(g, Language.TranslateText("早送り", true), Graphics.GetColorOfRGB(0xFF,0xFF,0xFF), TYPE_BATTLE_OPTION, 222, 2, true, -1);
                    // Registers touch code 5, the fast-forward button drawn just above.
                    GameView.AddTouch(5);
                }
                if( processStep_ == 0 ){
                    apdat_.jobList_[TYPE_PRIZON_CREW_LIST].DrawSample(g, 0, TYPE_EGG_IN_ITEM_LIST, TYPE_RESTORE, TYPE_START_GAME, loopCounter_ % apdat_.resBody_.seb[TYPE_START_GAME].GetMaxFrame());
                    data.Balloon.DrawFukidashi(g, 30, TYPE_CAMPAIGN_FRIEND, TYPE_SUGOROKU_STAGE_SELECT);
                }
                // The menu has one row for starting synthesis, plus a second row only when the
                // player can do the special strengthening.
                if( processStep_ == 0 ){
                    // OK
                    Vector<string> strList = new Vector<string>();
                    strList.Add(MyFormBase.LT("合成をはじめる"));
                    if( apdat_.player_.IsExtSmith() ) strList.Add(MyFormBase.LT("特殊強化をする"));
                    // Centres the rows in the space for two. With one row, sy is (2-1)*13 = 13,
                    // which moves it down half of the 26-pixel row pitch. With two rows, sy is 0.
                    int sy = (2-strList.Size())*13;
                    for(int i=0; i < strList.Size(); i++){
                        // The row whose index equals value4_ is drawn highlighted. The row index
                        // is ORed into the code passed for that row.
                        FillCommandArea(g, ((int)value4_ == i), TYPE_WHARF_SHOP_EGG, 141+i*26+sy, TYPE_AUTO_SAVE, 15, MyFormBase.Drug(1114112|i));
                        g.SetColor(AppData.COLOR_FONT_BLACK);
                        g.DrawString(LF("11,,"), strList.ElementAt(i), 118, 143+i*26+sy, 2);
                    }
                    // Looks for any held item (GetNum above 0) that is not marked find_ 1 and has
                    // a smith type other than -1. Finding one is the only case that shows the hint
                    // below.
                    bool find = false;
                    for(int i = 0; i < apdat_.itemList_.Length; i++){
                        ItemData itemData = apdat_.itemList_[i];
                        if( itemData.find_ == 1 || itemData.smithType_ == -1 ) continue;
                        if( 0 < itemData.GetNum() ){
                            find = true;
                            break;
                        }
                    }
                    // The hint appears only before special smithing is unlocked. The Japanese
                    // layout draws the raw string in a fixed box, while other languages pass the
                    // translated text to a wider box.
                    if( !apdat_.player_.IsExtSmith() ){
                        if( find ){
                            if( MyFormBase.Jp() ){
                                DrawMiniBox(g, 13, 201, 214);
                                g.SetColor(AppData.COLOR_FONT_BLACK);
                                g.DrawString("鍛冶ﾁｹｯﾄは鍛冶を多くこなすと利用可", 19,205);
                            }else{
                                DrawMiniBox(g, 4, 201, 232, MyFormBase.LT("鍛冶ﾁｹｯﾄは鍛冶を多くこなすと利用可"), AppData.COLOR_FONT_BLACK);
                            }
                        }
                    }
                }
            }else if( processStep_ == 1 ){
                // The original origin is saved so the finally block can restore it even if drawing
                // throws partway through.
                int orgx = g.GetOriginX();
                int orgy = g.GetOriginY();

                try{
                    g.SetOrigin(orgx,orgy - TYPE_INFORMATION);
                    // Ten category tabs. A tab is drawn half-dark when its count in list1_ is 0 or
                    // less, but it still gets a touch area with code 1638400|i.
                    for(int i = 0; i < 10; i++){
                        bool half = (list1_[i] <= 0);
                        if( half ){
                            Lib.SetHalfDarkAlpha(g);
                        }
                        apdat_.DrawSebScale(g, 1+i*24+2, TYPE_BUILD_INFO, apdat_.resCom_.seb[TYPE_EGG_IN_ITEM], i, 18, 18);
                        if( half ){
                            Lib.ClearAlpha(g);
                        }

                        GameView.AddTouch(g, 31, 1+i*24+2, TYPE_BUILD_INFO, 19, 19, 1638400|i);
                    }
                    // Toggles between 0 and 1 every 8 loop ticks. When it is 1 the cursor
                    // rectangle grows by one pixel on each side, which makes it pulse.
                    int changCount = loopCounter_/8%2;
                    for(int i = 0; i < 2; i++){
                        g.SetColor(22, 232, 22);
                        // Two nested outlines, the inner one 1 pixel inset, mark the tab at page_.
                        g.DrawRect(1+page_*24+i+2-changCount, TYPE_BUILD_INFO+i-changCount, (18+1) -i*2 -1 + changCount*2, (18+1) -i*2 -1 + changCount*2);
                    }

                    g.SetColor(244, 235, 199);
                    g.DrawRect(39,70, 162, 145);

                    g.SetColor(221, 201, 137);
                    g.DrawRect(40,71, 160, 143);

                    g.SetColor(155, TYPE_QUEST_BATTLE_LIST, 0);
                    g.DrawRect(41,72, 158, 141);

                    Lib.FillGradationRectU(g, TYPE_LOSE, TYPE_LOG_PAGE, TYPE_QUEST_BATTLE, 140, Lib.GetColorOfRGB(180, 146, TYPE_WHARF_BLOCK_LV_LIMIT), Lib.GetColorOfRGB(0xA4, TYPE_MIGRATION, 0x11), 2);

                    g.SetColor(189, 149, 0);
                    g.FillRect(158,73, 41, 140);

                    // スクロールバー
                    AddTouchSlipScroll(g, TYPE_DECIDE_NEW_FRIEND, TYPE_EGG_IN_ITEM, 163, 138, 24, ary1_.Size(), 7);
                    DrawSlipScroll(g, 195, TYPE_EGG_HATCHIN_EVENT, TYPE_BAN_OFF, ary1_.Size(), 7);

                    int ay = 0;
                    g.SetClip(39,74, 163, 138);
                    // Draws up to seven rows starting at scrollValue_. Each row is 24 pixels below
                    // the last and is moved up by camY_ for smooth scrolling. For example, row 3
                    // with camY_ 48 sits at ay 24.
                    for(int i = scrollValue_; i < scrollValue_+6+1 && i < ary1_.Size(); i++){

                        ay = (16+8)*i - (int)camY_;
                        FillCommandArea(g, (select_ == i), TYPE_OPEN_LAND_AREA, TYPE_EGG_IN_ITEM+ay, TYPE_AGREE_TO_HIGH_SCORE, 16, MyFormBase.Camera(131072|i, (sbyte)0));
                        EquipData data = (EquipData)ary1_.ElementAt(i);
                        data.DrawIcon(g, 44, TYPE_EGG_IN_ITEM+ay, true);
                        // Only non-normal weights get a marker: frame 0 for heavy and frame 1 for
                        // any other non-normal weight.
                        if( data.weight_ != EquipData.WEIGHT_NORMAL ){
                            apdat_.resWindow_.DrawSeb(g, 62, TYPE_EGG_HATCHIN_EVENT+ay, TYPE_VISIT_CITY_EVENT, (data.weight_==EquipData.WEIGHT_HEAVY) ? 0 : 1);
                        }

                        g.SetColor((select_ != i)? Graphics.GetColorOfRGB(0xFF,0xFF,0xFF) : AppData.COLOR_FONT_BLACK);
                        g.DrawString(LF("10,,+1"), data.name_, 84, 77+ay);
                        // mode_ picks the right-hand column. 0 shows the experience meter and a
                        // max-level badge. 1 shows workEquipNum_ and 2 shows the held count, each
                        // only when it is positive.
                        if( mode_ == 0 ){
                            Lib.DrawMater(g, apdat_.resWindow_, TYPE_MEDAL_SHOP, 158, 77+ay, data.GetNextExpRatio(), null);
                            if( data.IsLvMax() ){
                                apdat_.resCom_.DrawSeb(g, 161, TYPE_INSTALL_BONUS+ay, 10);
                            }
                        }else if( 0 < data.workEquipNum_ && mode_ == 1){
                            if( MyFormBase.Jp() ){
                                apdat_.resCom_.DrawSeb(g, 178, 77+ay+1, 30, 21);
                            }
                            apdat_.DrawNumImage(g, 30, data.workEquipNum_, 176, 77+ay, 0, 4);
                        }else if( 0 < data.GetNum() && mode_ == 2){
                            if( MyFormBase.Jp() ){
                                apdat_.resCom_.DrawSeb(g, 178, 77+ay, 30, 22);
                            }
                            apdat_.DrawNumImage(g, 30, data.GetNum(), 176, 77+ay, 0, 4);
                        }
                    }
                    g.ClearClip();

                    // Shows the details of the selected equipment below the list.
                    DrawEquipParamBox(g, (EquipData)ary1_.ElementAt(select_), null, null, 12, 221);

                    int[] sprite = apdat_.resWindow_.seb[TYPE_NET_BATTLE_DATA].GetSprite(0,0);
                    // Centres the button on the 240-pixel width. A sprite 100 pixels wide gives px
                    // = 70.
                    int px = (240-sprite[4])/2;
                    apdat_.resWindow_.DrawSeb(g, px, 243, TYPE_NET_BATTLE_DATA);
                    g.SetColor(255, 255, 255);
                    g.DrawString(Language.TranslateText("装備を選択", true), 120, 251, 2);

                    // Code 20 is registered for the confirm button, at the same place and size as
                    // the sprite.
                    GameView.AddTouch(g, 4, px, 243, sprite[4], sprite[5], 20);
                    DrawLRArrow(g, TYPE_LOGIN_BONUS, 256, 163);

                }finally{
                    // Restores the origin saved before the try.
                    g.SetOrigin(orgx,orgy);
                }
            }else if (processStep_ == 2) {
                int orgx = g.GetOriginX();
                int orgy = g.GetOriginY();

                try {
                    // The whole view is shifted up, and the finally block below undoes it.
                    g.SetOrigin(orgx,orgy - TYPE_PRIZON_CREW_LIST);

                    int n = qary1_.Length;
                    // Tab spacing shrinks as the tab count grows, because TYPE_WHARF_SHOP_BAR is
                    // divided by n using integer division. If qary1_ were empty, this division
                    // would fail.
                    int darea = 16+TYPE_WHARF_SHOP_BAR/n+2+1;    // 間隔
                    for(int i = 0; i < n; i++){
                        // A tab is dimmed when its material list is empty, but it stays touchable
                        // with code 1572864|i.
                        bool half = (qary1_[i].Size() <= 0);

                        if( half ){
                            Lib.SetHalfDarkAlpha(g);
                        }
                        apdat_.DrawSebScale(g, 1+i*darea+2, TYPE_BUILD_INFO, apdat_.resCom_.seb[TYPE_EGG_IN_ITEM], i, 18, 18);
                        if( half ){
                            Lib.ClearAlpha(g);
                        }

                        GameView.AddTouch(g, 31, 1+i*darea+2, TYPE_INFORMATION, 19, 19, 1572864|i);
                    }
                    int changCount = loopCounter_/8%2;
                    for(int i = 0; i < 2; i++){
                        g.SetColor(22, 232, 22);
                        g.DrawRect(1+tab_*darea+i+2-changCount, TYPE_BUILD_INFO+i-changCount, (18+1) -i*2 -1 + changCount*2, (18+1) -i*2 -1 + changCount*2);
                    }

                    g.SetColor(247, 239, TYPE_GET_OLD_CREW);
                    g.FillRect(0, 65, 240, 133-1);

                    g.SetColor(255,255,255);
                    g.FillRect(0,68,240,127-1);

                    Lib.FillGradationRectV(g, 0, TYPE_WHARF_SHOP_EGG, 240, TYPE_BATTLE_OPTION, Lib.GetColorOfRGB(0xF8,0xF1,0xCC),
                                           Lib.GetColorOfRGB(0xEE,0xD9,TYPE_NET_BATTLE), 2);

                    // 合成スロット
                    for(int i = 0; i < GetSmithMaxNum(); i++){
                        // Slot 4, for example, is in column 1 and row 1, so px = 11+25 = 36 and py
                        // = 77+20-8 = 89.
                        int px = 11+ 0 + (i%3)*25;
                        int py = 77+0+(i/3)*20 - 10 +2;
                        g.SetColor(255, 190, TYPE_GOOD_BYE);
                        g.FillRect(px, py, 21+1, 17+1);

                        if( i < ary3_.Size() ){
                            EquipData data = (EquipData)ary3_.ElementAt(i);
                            data.DrawIcon(g, px+3, py+3);
                        }
                    }

                    // 合成スロットのカーソル
                    int ni = (ary3_.Size());
                    // Once every slot is filled, the cursor stays on the last slot instead of
                    // moving past the grid.
                    if( GetSmithMaxNum()-1 < ni ) ni = GetSmithMaxNum()-1;
                    int curX = 11+ 0 + (ni %3)*25;
                    int curY = 77+0+(ni /3)*20 - 8 + 1;
                    g.SetColor(TYPE_CHEER_CMD_LVUP, 242, TYPE_UPDATE_INFO);
                    g.DrawRect(curX-1, curY-1, 21+2, 17+2);
                    g.DrawRect(curX+1, curY+1, 21-2, 17-2);
                    g.SetColor(TYPE_WHARF_QUEST, 205, TYPE_OPEN_LAND_AREA);
                    g.DrawRect(curX, curY, 21, 17);

                    // This second pass runs after the cursor is drawn, so levels and compatibility
                    // marks appear above the cursor outline.
                    for(int i = 0; i < GetSmithMaxNum(); i++){
                        int px2 = 11+ 0 + (i%3)*25;
                        int py2 = 77+0+(i/3)*20 - 10+2;

                        if( i < ary3_.Size() ){
                            EquipData data = (EquipData)ary3_.ElementAt(i);
                            data.DrawLv(g, px2+3, py2+3);

                            int compati = mainEquip_.GetSmithCompatiRatio(data);
                            // Compatibility 0 shows frame 1 and 2 shows frame 3. Value 1 gets no
                            // mark, and the detail box writes it out as text.
                            if( compati == 0 || compati == 2 ){
                                apdat_.resCom_.DrawSeb(g, px2+5, py2 -2, 52, (compati != 0)? 3 : 1);
                            }
                        }
                    }

                    // メイン装備
                    apdat_.resWindow_.DrawSeb(g, 38, 126, TYPE_ADD_SHIP_SIZE);
                    g.SetColor(TYPE_GOOD_BYE, 220, 255);
                    g.FillRect(35,141,24,24);
                    mainEquip_.DrawIcon(g, 39, 145, true);

                    g.SetColor(207, 148, 10);
                    g.DrawRect(2,150+16,88,16);
                    g.SetColor(230,164,12);
                    g.FillRect(3,151+16,87,15);
                    g.SetColor(255,255,255);
                    g.DrawString(mainEquip_.name_, 46,155+13, 2);

                    g.SetColor(155, TYPE_FINAL_EVO_EXE, 8);
                    g.FillRect(2,166+16, 89,13);
                    g.SetColor(255,255,255);
                    g.DrawString(LF("10,,+1"), MyFormBase.LT("価格"), 3,168+15);

                    // The total price is the sum of GetSmithCost over every material in the slots;
                    // with no materials it is 0.
                    int cost = 0;
                    for(int i = 0; i < ary3_.Size(); i++){
                        EquipData data = (EquipData)ary3_.ElementAt(i);
                        cost += data.GetSmithCost();
                    }
                    // The total is negated when the player cannot afford it, so the sign tells
                    // DrawCommaNum about the shortage.
                    if( apdat_.player_.GetMoney() < cost )	cost = -cost;
                    Lib.DrawCommaNum(g, cost, 88, 169+15,
                                     4,
                                     (sbyte)1, (sbyte)0, (sbyte)1);

                    g.SetColor(221, 201, 137);
                    g.DrawRect(94,66, 145, 129);
                    g.SetColor(146, TYPE_GET_OLD_CREW, TYPE_MEDAL_SHOP);
                    g.DrawRect(95,67, 143, 127);
                    Lib.FillGradationRectU(g, TYPE_PICTURE_BOOK, TYPE_MOVE_CAMERA, TYPE_MEDAL_HISTORY, TYPE_GET_TAP_JOY, Lib.GetColorOfRGB(180, 146, TYPE_WHARF_SHOP_BAR), Lib.GetColorOfRGB(0xA2,TYPE_NEW_GAME_THREAD,0x0E), 2);

                    g.SetColor(191, 152, 8);
                    g.FillRect(196,68, 42, 126);

                    // スクロールバー
                    AddTouchSlipScroll(g, TYPE_NET_RANK_UP, TYPE_MOVE_CAMERA, 146, TYPE_GET_TAP_JOY, 21, qary1_[tab_].Size(), 7);
                    int sx = 99+133;
                    DrawSlipScroll(g, sx, TYPE_SUGOROKU_ITEM, TYPE_UPDATE_INFO,
                                   qary1_[tab_].Size(), 7
                                   , focus_
                                   );

                    int ay = 0;
                    g.SetClip(94,68, 146, 126);
                    // Shows up to eight rows, 21 pixels apart, moved up by camY_. The row at
                    // focus_ is highlighted, and each row's touch code carries its index.
                    for(int i = scrollValue_; i < scrollValue_+7+1 && i < qary1_[tab_].Size(); i++){
                        ay = (16+5)*i - (int)camY_;
                        FillCommandArea(g, (focus_ == i), TYPE_WEB, TYPE_SUGOROKU+ay, TYPE_GET_TAP_JOY, 16, MyFormBase.Camera(1441792|i));

                        // Each entry is an object[] holding the EquipData and an int[] whose first
                        // element is the count shown after the multiply sign.
                        object[] ary = (object[])qary1_[tab_].ElementAt(i);
                        EquipData data = (EquipData)ary[0];
                        int su = ((int[])ary[1])[0];

                        data.DrawIcon(g, 94+4, TYPE_MOVE_CAMERA+ay, true);

                        g.SetColor((focus_ != i)? AppData.COLOR_FONT_WHITE: AppData.COLOR_FONT_BLACK);
                        g.DrawString(LF("10,,+1"), data.name_, 94+5+23, TYPE_MOVE_CAMERA+ay+5-2);
                        g.DrawString("×"+su, 201, TYPE_MOVE_CAMERA+ay+5-2);
                    }
                    g.ClearClip();
                    int addOy = -6;
                    apdat_.DrawSubBox(g, 1*13, 206+addOy, 213, 26);
                    // The detail box describes the focused material and uses focus_ as an index
                    // into the current tab's list.
                    object[] aryd = (object[])qary1_[tab_].ElementAt(focus_);
                    if( aryd != null ){
                        EquipData data = (EquipData)aryd[0];

                        g.SetColor(255,255,255);
                        g.DrawString(LF("10,-6,+1"), MyFormBase.LT("相性"), 28, 213+addOy);

                        // Compatibility 1 is written as text, while 0 and 2 reuse the slot marks.
                        // The mark is moved 6 pixels right outside the Japanese layout.
                        int compati = mainEquip_.GetSmithCompatiRatio(data);
                        if( compati == 1 ){
                            g.DrawString(LF("10,+6,+1"), MyFormBase.LT("なし"), 60, 213+addOy);
                        }else{
                            apdat_.resCom_.DrawSeb(g, TYPE_OPEN_LAND_AREA+(MyFormBase.Jp()?0:6), 212+addOy, 52, (compati != 0 ? 3 : 1));
                        }

                        g.DrawString(LF("10,+6,+1"), MyFormBase.LT("価格"), 111, 213+addOy);
                        cost = data.GetSmithCost();
                        // Uses the same negation rule as the slot total, but for this one material
                        // only.
                        if( apdat_.player_.GetMoney() < cost )	cost = -cost;
                        Lib.DrawCommaNum(g, cost, 204+14, 214+addOy, 4,
                                         (sbyte)1, (sbyte)0, (sbyte)1);
                    }


                    int opy = 206+addOy+27;
                    MyFormBase.DrawMiniBox(g, 13, opy, 214);
                    // The placeholder in the translated message is replaced with the number of
                    // empty slots.
                    string mess = Language.TranslateText("あと <co=255,0,0><0>個</co> 投入できます", true);
                    // Empty slots are the maximum minus the slots in use. With a maximum of 6 and
                    // 4 used, sn is 2.
                    int sn = GetSmithMaxNum()-ary3_.Size();
                    mess = StringUtil.Replace(mess, sn+"");
                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    g.DrawString2(mess, 120, opy+4, 2);
                    int[] sprite = apdat_.resWindow_.seb[TYPE_NET_BATTLE_DATA].GetSprite(0,0);
                    int btnX = (240-sprite[4])/2;
                    apdat_.resWindow_.DrawSeb(g, btnX, opy+22, TYPE_NET_BATTLE_DATA);
                    g.SetColor(255, 255, 255);
                    // With no slots left, the button starts synthesis and sends code 21. Otherwise
                    // it adds a material and sends 20.
                    mess = (sn <= 0) ? Language.TranslateText("合成開始", true) : Language.TranslateText("追加する", true);
                    int ltd = (sn <= 0) ? 21 : 20;
                    g.DrawString(mess, 120, opy+22+8, 2);
                    GameView.AddTouch(g, 4, btnX, opy+22, sprite[4], sprite[5], ltd);


                    // The left and right arrows are drawn relative to the detail box position.
                    DrawLRArrow(g, TYPE_LOGIN_BONUS, 206+addOy+TYPE_SET_SKILL, 163);
                }finally{
                    g.SetOrigin(orgx,orgy);
                }                
            }
        }
        // 新クエスト開示
        private static SubForm CreateOpenQuestList(WharfArea area, Vector v){
            // The new form takes ownership of the CourseData vector v. InitOpenQuest shows each
            // entry (hide_ 1) as it builds the display list from it.
            SubForm frm = new SubForm(TYPE_OPEN_QUEST);
            frm.wharfArea_ = area;
            frm.ary2_ = v;
            return frm;
        }
        /// <summary>
        /// Builds one display record per quest in ary2_ and marks each quest as shown with hide_ 1.
        /// The window starts 240 pixels to the left.
        /// </summary>
        private void InitOpenQuest(){

            ary1_ = new Vector();
            for(int i = 0; i < ary2_.Size(); i++){
                data.CourseData cd = (data.CourseData)ary2_.ElementAt(i);
                cd.hide_ = 1;
                // Each record is {course, {delay, progress}}. The delay is 8 ticks per index, so
                // quest 3 starts sliding in after 24 ticks.
                int y = i*8;
                ary1_.AddElement(new object[]{cd, new int[]{y, 0}});
            }
            windowAddX_ = -240;
        }
        /// <summary>
        /// Step 0 runs the staggered slide-in of every quest. Step 1 waits for the action key or
        /// soft label 3 and then pops the form. Otherwise it returns true to keep the form running.
        /// </summary>
        private bool ProOpenQuest(){
            if( processStep_ == 0 ){
                bool next = true;
                for(int i = 0; i < ary1_.Size(); i++){
                    object[] ary = (object[])ary1_.ElementAt(i);
                    int[] info = (int[])ary[1];

                    // The delay keeps falling every tick, even below zero. An entry counts as
                    // started once its delay is 0 or less.
                    info[0] -= 1;
                    if( 0 < info[0] ){
                        next = false;
                    }else{
                        // As each entry starts, select_ moves to it and ScrollUpdate keeps it
                        // within the 3 visible rows.
                        if( select_ <= i ){
                            select_ = i;
                            ScrollUpdate(ary1_.Size(), 3);
                        }
                        // Progress stops at 10. An entry holds up completion until a tick finds it
                        // already at 10 and clamps the increment back. For example, entry 0
                        // reaches 10 on its tenth tick and is finished on the eleventh.
                        info[1] += 1;
                        if( 10 < info[1] ){
                            info[1] = 10;
                        }else{
                            next = false;
                        }
                    }
                }
                // The step advances only after a tick in which every entry had started and reached
                // full progress.
                if( next ){
                    value1_ = (XInt)0;
                    processStep_ = 1;
                }
            }else if( processStep_ == 1 ){
                // In step 1, either input closes the form and the result of Pop is returned.
                if( canvas_.CheckKeyPulse(Def.KY_ACTION)
                    || apdat_.IsPushSoftLabel(3) ){
                    return Pop();
                }
            }
            return true;
        }
        /// <summary>
        /// Draws at most three quest rows in a clipped window. Each row slides in from the right
        /// according to its progress.
        /// </summary>
        private void DrawOpenQuest(Graphics g){
            int type = wharfArea_.GetBlock().type_;
            int shopType = wharfArea_.GetBlock().shopType_;			

            // 枠組
            apdat_.DrawWindow(g, LIST_WINDOW_W, LIST_WINDOW_H , 0, WINDOW_OFFSET_Y,
                              Language.TranslateText("新しいクエストを発見!!", true), 

                              true, true);
            DrawScroll(g, 220, 19+0, 161, ary1_.Size(), 3);


            int yRate = 0;
            g.SetClip(0, 0, 229, 182);
            for(int i = scrollValue_; i < scrollValue_+3 && i < ary1_.Size(); i++){
                object[] ary = (object[])ary1_.ElementAt(i);
                data.CourseData cd = (data.CourseData)ary[0];
                int[] info = (int[])ary[1];

                // Entries still waiting do not use up a row, so visible quests stack from the top
                // without gaps.
                if( 0 < info[0] ) continue;

                // Progress 0 to 10 eases the row from x 246 to x 6.
                int ax = 6 + Graph.Easing(240, 0, 10, info[1], TYPE_MEDAL_HISTORY);
                int ay = (18 + 0) + yRate*TYPE_OPEN_QUEST + 1;

                DrawWharfListSelectBox(g, ax, ay, type, shopType, cd);

                yRate ++;
            }
            g.ClearClip();

            GameView.AddTouch(4);
        }

        // 陸地開拓特殊地図
        public static SubForm CreateOpenLandMap(LandArea landArea){
            SubForm frm = new SubForm(TYPE_OPEN_LAND_MAP);
            frm.landArea_ = landArea;
            return frm;
        }
        /// <summary>
        /// Records every chip of the area with its Manhattan distance from the starting chip, then
        /// sorts the records by that distance for ProOpenLandMap.
        /// </summary>
        private void InitOpenLandMap(){
            Vector v = apdat_.player_.GetLandMap().GetAreaChips(landArea_);

            // 開拓地の起点を発見
            LandChip man = null;
            // The starting chip is the first chip in the list whose searchParent_ is 0.
            for(int j = 0; j < v.Size(); j++){
                LandChip chip = (LandChip)v.ElementAt(j);
                if( chip.searchParent_ == 0 ){
                    man = chip;
                    break;
                }
            }

            ary1_ = new Vector();
            for(int a = 0; a < v.Size(); a++){
                LandChip chip = (LandChip)v.ElementAt(a);
                int x = chip.GetDrawX();
                int y = chip.GetDrawY();
                int h = chip.GetHeight();
                int ax = chip.GetAX();
                int ay = chip.GetAY();

                // Uses Manhattan distance. A start at (3,5) and a chip at (6,4) give 3 + 1 = 4.
                int lx = JMath.Abs(man.GetAX() - ax);
                int ux = JMath.Abs(man.GetAY() - ay);
                int empDist = lx + ux;

                // Record layout: index 1-3 are draw x, draw y and height, 7 is the chip's frame
                // counter, 8 and 9 are the map column and row, and 10 is the distance.
                ary1_.AddElement(new int[]{0, x, y, h, 0, 0, 200, 0, ax, ay, empDist});
            }


            // An exchange sort into ascending distance. Chips at equal distance may end up in any
            // order.
            for(int i = 0; i < ary1_.Size()-1; i++){
                for(int j = ary1_.Size()-1; i < j ; j--){
                    int[] ary1 = (int[])ary1_.ElementAt(i);
                    int[] ary2 = (int[])ary1_.ElementAt(j);

                    if(ary1[10] > ary2[10]){
                        // 逆順
                        ary1_.SetElementAt(ary2, i);
                        ary1_.SetElementAt(ary1, j);
                    }
                }
            }

            // Clears backAlpha_ for this form, which ProOpenLandMap relies on since it redraws
            // every form itself each tick.
            backAlpha_ = false;
        }
        /// <summary>
        /// Step 0 runs the first fade, and at its end resets the ship storey and centres the cursor
        /// on the ship. Step 1 runs the second fade. Step 2 opens chips ring by ring and then pops
        /// the form.
        /// </summary>
        private bool ProOpenLandMap(){
            // Every form is redrawn each tick so the map changes appear behind this effect.
            this.formMan_.DrawAllForms();

            // Step 0 lasts 11 ticks, because the step changes once fadeFrame_ passes 10.
            if( processStep_ == 0 ){
                fadeFrame_ ++;
                if( 10 < fadeFrame_ ){
                    // The storey and cursor are set at the end of the first fade, before the
                    // second fade begins.
                    apdat_.player_.SetShipStorey(0);
                    apdat_.frmGame_.SetCursor((int)apdat_.player_.currentShip_.x_, (int)apdat_.player_.currentShip_.y_);
                    fadeFrame_ = 0;
                    processStep_ = 1;
                }
            }else if( processStep_ == 1 ){
                // fadeFrame_ was reset on entry, so this fade also lasts 11 ticks.
                fadeFrame_ ++;
                if( 10 < fadeFrame_ ){
                    processStep_ = 2;
                }
            }else if( processStep_ == 2 ){
                // The offscreen buffer is reset each tick so the changed chips are drawn again.
                apdat_.frmGame_.ResetOffscreen();
                // 開拓処理
                int empDist = 0;
                bool allDel = false;
                LandChip[][] mapchips = apdat_.player_.GetLandMap().mapchips_;
                for(int i = 0; i < ary1_.Size(); i++){  // 全てのマップチップに対し開拓を行っていく
                    int[] ary = (int[])ary1_.ElementAt(i);
                    // Only chips whose distance is within the current limit advance one frame this
                    // tick.
                    if( ary[10] <= empDist ){
                        ary[7] ++;
                        LandChip chip = mapchips[ary[9]][ary[8]];

                        // 開拓済みへの閾値設定
                        int state = chip.openState_;
                        // Frames 1-7 need two more steps (state 2), frames 8-11 need one (state
                        // 1), and frame 12 onward is fully open (state 0).
                        if( 12 <= ary[7] ){     // 12F過ぎたら開拓済み
                            state = 0;
                        }else if( 8 <= ary[7] ){    // 8F過ぎたら後１ＦＰ開拓が必要な状態へ
                            state = 1;
                        }else{                                      //　それ以外は１ＦＰ開拓が必要な状態
                            state = 2;
                        }

                        // 開拓状態の更新処理
                        if( state < chip.openState_ ){
                            chip.openState_ = (sbyte)state;
                        }

                        // 距離条件による分段開拓更新
                        if( 2 < ary[7] ){    // 開始から2F超えた
                            empDist = ary[10] + 1;  // 距離が増えれば開始から2Ｆ過ぎた時点で開始する
                        }

                        // The reveal ends when the farthest chip, the last one after sorting,
                        // reaches frame 12 and is opened.
                        if( i == ary1_.Size()-1 && 11 < ary[7] ){
                            allDel = true;
                        }
                    }
                }


                // 開拓終了
                if( allDel ){
                    // エリアフラグの立て直し
                    landArea_.clear_ = 0;
                    // These three flags are cleared together with clear_ just above, before the
                    // map recomputes its open state and info.
                    landArea_.open_ = 0;
                    landArea_.show_ = 0;

                    // エリアの計算し直し
                    apdat_.player_.GetLandMap().UpdateOpenState(true);
                    // Map info is refreshed after UpdateOpenState, and then the form pops.
                    apdat_.player_.GetLandMap().UpdataMapInfo();

                    return Pop();
                }
            }
            return true;
        }
        /// <summary>
        /// Only the two fade steps draw anything. The flag is true during step 0 and false during
        /// step 1.
        /// </summary>
        private void DrawOpenLandMap(Graphics g){
            if( processStep_ == 0 || processStep_ == 1 ){
                FadeEffect(g, (processStep_ == 0), fadeFrame_);
            }
        }
        /// <summary>
        /// Shorter overloads default save to false and mode to 0.
        /// </summary>
        public static SubForm CretateGetEvent(int[] scr){
            return CretateGetEvent(scr, false);
        }
        public static SubForm CretateGetEvent(int[] scr, bool save){
            return CretateGetEvent(scr, save, 0);
        }
        public static SubForm CretateGetEvent(int[] scr, bool save, int mode){
            SubForm sf = new SubForm(TYPE_GET_EVENT);
            sf.list1_ = scr;
            sf.text_ = string.Empty;
            // value1_ is 1 when save was requested and 0 otherwise. text_ starts empty.
            sf.value1_ = (save ? (XInt)1 : 0);
            sf.mode_ = mode;
            return sf;
        }
    }
}
