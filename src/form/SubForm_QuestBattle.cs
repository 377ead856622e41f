/*
 * Runs a quest battle screen and draws a scrolling list of past crew members with a recruit
 * confirmation panel. CreateQuestBattle stores a SearchBattle and an optional SearchCourse.
 * InitQuestBattle copies the course's saved cheer state into the battle, resets the cannon stock
 * when the equipped cannon has changed, and builds an offscreen whose callback draws the cheer
 * battle. ProQuestBattle runs the per-frame logic: it settles a returned item dialog, advances the
 * battle, and, when the battle ends, writes the cheer state back to the course and pops the form.
 * DrawQuestBattle composites the offscreen image, fighter boxes, cheer buttons and the cannon
 * panel, and DrawGetOldCrew draws the crew list.
 */
using ext.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.native;
using bririlin.unity.secure;
using bririlin.unity.graphics;
using bririlin.unity.surface;
using bririlin.common.cfg;
using game;
using data;
using surface;
using java.lang;
using java.util;
using main;
namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Only stores references and reads neither argument; cource_ may be null, and both
        /// InitQuestBattle and ProQuestBattle check for that before using it.
        /// </summary>
        public static SubForm CreateQuestBattle(SearchBattle battle, SearchCourse cource)
        {
			var s = new SubForm(TYPE_QUEST_BATTLE);
			s.searchBattle_ = battle;
			s.cource_ = cource;

            return s;
        }

        void InitQuestBattle()
        {
            // Holds one slot per cheer command, indexed like the loop index in ExeBattleCommand. A
            // non-null array also turns on the cheer button area and the extra 4 px offset in
            // DrawQuestBattle.
            searchBattle_.battleCommandEffect_ = new int[MyFormBase.apdat_.player_.GetCheerCommand().Size()];
            SearchBattle sb = searchBattle_;
            // Restores the cheer state that ProQuestBattle saved into the course when an earlier
            // battle ended. With no course or no saved cheer, the battle keeps its own values.
            if (cource_ != null && cource_.cheer_ != null)
            {
                sb.cannonStock_= cource_.cheer_.cannonStock_;
                sb.cannonStockWait_= cource_.cheer_.cannonStockWait_;
                sb.useCannonID_= cource_.cheer_.useCannonID_;
                sb.cheerUpNum_= cource_.cheer_.cheerUpNum_;
                sb.commandPoint_ = cource_.cheer_.commandPoint_;
                sb.commandGauge_ = cource_.cheer_.commandGauge_;
            }
            Cannon cannon = MyFormBase.apdat_.player_.GetCannon();
            // Stock earned with one cannon is dropped when another cannon is equipped. Example:
            // saved useCannonID_ 3 and equipped id 5 gives stock 0, wait 0 and useCannonID_ 5.
            // With no cannon the stock is cleared but the old id is kept.
            if (cannon == null || cannon.id_ != sb.useCannonID_)
            {
                sb.cannonStock_= 0;
                sb.cannonStockWait_= 0;
                if (cannon != null)
                {
                    sb.useCannonID_= cannon.id_;
                }
            }

            // cheerUpNum_ survives only when some cheer command has type 5, the same type that
            // increments it in ExeBattleCommand.
            bool isHaveCheerUp = false;
            for (int i_ = 0; i_ < MyFormBase.apdat_.player_.GetCheerCommand().Size(); i_++)
            {
                data.Cheer cheer_ = MyFormBase.apdat_.player_.GetCheerCommand().ElementAt(i_);
                if (cheer_.type_ == 5)
                {
                    isHaveCheerUp = true;
                }
            }
            if (!isHaveCheerUp)
            {
                searchBattle_.cheerUpNum_ = 0;
            }

            IApplication app = IApplication.GetCurrentApp();

            // Converts the window size using the scale ratio as a percentage. Example: width 1080
            // with ratio 450 gives 1080*100/450 = 240.
            int aw = (int)(app.GetWidth() * 100 / app.GetScaleRatio(false));
            int ah = (int)(app.GetHeight() * 100 / app.GetScaleRatio(false));

            // list1_ gets one entry per pixel of the larger dimension. Each entry is temp_siz +
            // harf plus a random offset between -harf and harf. Example: temp_siz 400 gives harf
            // 200 and values near 600 ± 200.
            int temp_siz = (ah >= aw) ? ah : aw;
            list1_ = new int[temp_siz];
            int harf = temp_siz / 2;
            for (int dd = 0; dd < list1_.Length; dd++)
            {
                list1_[dd] = Lib.GetRand(-harf, harf) + temp_siz + harf;
            }
            // The offscreen takes its size and format from QuestBattleScreenLayout, and its
            // callback draws the battle through QuestBattleRenderScreen.
            offScreen_ = Offscreen.CreateOffscreen(delegate(Graphics g, Offscreen offscreen)
            {

                QuestBattleRenderScreen(g, offscreen);

                return true;
            }, null, QuestBattleScreenLayout, 0, 2);
        }

        /// <summary>
        /// Returns true to keep the form running. When the battle ends it returns whatever Pop()
        /// returns.
        /// </summary>
        bool ProQuestBattle()
        {
            MyFormBase.apdat_.frmGame_.PlayBGM(true);
            // The toggle works only while highSpeedTime_ is positive. A pulse of key 1024 flips
            // highSpeedEnable_ between 0 and 1.
            if (0 < MyFormBase.apdat_.player_.highSpeedTime_.Get() && canvas_.CheckKeyPulse(1024))
            {
                MyFormBase.apdat_.player_.highSpeedEnable_.Set((sbyte)((0 != MyFormBase.apdat_.player_.highSpeedEnable_.Get()) ? 0 : 1));
            }

            // Input and battle updates happen only in step 0. Every path that does not return
            // early ends with DarkFadePro.
            if (processStep_ == 0)
            {
                // dialog_ is the item list that ExeBattleCommand pushed for a type 4 command. It
                // is read once and cleared. Points are charged only when an item was chosen
                // (result not -1), using the cost of the first type 4 command, so a cancelled list
                // costs nothing.
                if (dialog_ != null)
                {
                    int result_ = dialog_.result_;
                    int type_ = dialog_.type_;
                    dialog_ = null;
                    if (type_ == TYPE_NET_BATTLE_ITEM_LIST && result_ != -1)
                    {
                        for (int i_ = 0; i_ < MyFormBase.apdat_.player_.GetCheerCommand().Size(); i_++)
                        {
                            data.Cheer cheer_ = MyFormBase.apdat_.player_.GetCheerCommand().ElementAt(i_);
                            if (cheer_.type_ == 4)
                            {
                                searchBattle_.commandPoint_ -= searchBattle_.GetCommandPoint(cheer_);
                                searchBattle_.AddCommandBattleItem(result_);
                                break;
                            }
                        }
                    }
                }


                // battleStop_ takes effect only in DEBUG builds; otherwise the battle always
                // advances.
                bool isBattleStop = battleStop_;
                if (!Config.DEBUG)
                {
                    isBattleStop = false;
                }

                // A false result from CheerUpdate ends the battle. The cheer values are saved into
                // a new Cheer on the course, which is what InitQuestBattle restores the next time
                // this course is used.
                if (!isBattleStop && !searchBattle_.CheerUpdate(this, canvas_))
                {

                    if (cource_ != null)
                    {
                        SearchCourse.Cheer cheer = cource_.cheer_ = new SearchCourse.Cheer();
                        SearchBattle sb = searchBattle_;
                        cheer.cannonStock_= sb.cannonStock_;
                        cheer.cannonStockWait_= sb.cannonStockWait_;
                        cheer.useCannonID_= sb.useCannonID_;
                        cheer.cheerUpNum_= sb.cheerUpNum_;
                        cheer.commandPoint_ = sb.commandPoint_;
                        cheer.commandGauge_ = sb.commandGauge_;
                    }

                    return Pop();
                }
                if (searchBattle_.IsBattleState())
                {

                    // In DEBUG builds, soft label 53 toggles battleStop_.
                    if (Config.DEBUG)
                    {
                        SetSoftLabel(53, 0);
                        if (MyFormBase.apdat_.IsPushSoftLabel(53))
                        {
                            battleStop_ = !battleStop_ ? true : false;
                        }
                    }
                    else
                    {
                        SetSoftLabel(0, 0);
                    }

                    // Each action key pulse in battle state spends one stored cannon shot and
                    // queues cannon damage. Nothing happens at zero stock.
                    if (0 < searchBattle_.cannonStock_ && canvas_.CheckKeyPulse(Def.KY_ACTION))
                    {
                        searchBattle_.cannonStock_--;
                        searchBattle_.AddCommandCannonDamage();
                    }
                }
                else
                {
                    SetSoftLabel(0, 0);
                }

                // ExeBattleCommand returns true only after pushing the item list. In that case
                // DarkFadePro is skipped for this frame.
                if (ExeBattleCommand(searchBattle_))
                {
                    return true;
                }
            }

            DarkFadePro();
            return true;
        }

        bool ExeBattleCommand(FieldBase field)
        {
            // While a command reservation is pending, no new command is accepted. This early
            // return also skips the zero clamp at the end.
            if (this.cheerCommandReserve_ != -1)
            {
                return false;
            }
            // Each cheer command is checked against its key, CHEER_COMMAND_KEY[i_][1], and against
            // the remaining commandPoint_. The loop does not stop after a match, so every
            // affordable command whose key pulsed is applied, and cheerCommandReserve_ ends on the
            // last one's index.
            if (field.battleCommandEffect_ != null && field.IsBattleState())
            {
                for (int i_ = 0; i_ < MyFormBase.apdat_.player_.GetCheerCommand().Size(); i_++)
                {
                    data.Cheer cheer_ = MyFormBase.apdat_.player_.GetCheerCommand().ElementAt(i_);
                    int point_ = field.GetCommandPoint(cheer_);
                    if (point_ <= field.commandPoint_ && canvas_.CheckKeyPulse(CHEER_COMMAND_KEY[i_][1]))
                    {
                        this.cheerCommandReserve_ = i_;
                        // Type 4 clears the reservation again and spends nothing here.
                        // ProQuestBattle charges the cost once the pushed list returns an item.
                        if (cheer_.type_ == 4)
                        {
                            this.cheerCommandReserve_ = -1;
                            this.dialog_ = CreateNetBattleItemList(field);
                            return Push(dialog_);
                        }
                        else if (cheer_.type_ == 5)
                        {
                            // Example: commandPoint_ 30 and cost 10 leave 20. This slot's effect
                            // is set to 1000 and cheerUpNum_ goes up by one before the command and
                            // a reservation clear are queued.
                            field.commandPoint_ -= point_;
                            field.battleCommandEffect_[i_] = 1000;
                            field.cheerUpNum_++;
                            field.AddCommandBattleCommand(cheer_.type_);
                            field.AddCommandCheerReserveClear();
                        }
                        else
                        {
                            field.commandPoint_ -= point_;
                            field.battleCommandEffect_[i_] = 1000;
                            field.AddCommandBattleCommand(cheer_.type_);
                            field.AddCommandCheerReserveClear();
					}
                }
            }
            }
            // Keeps commandPoint_ at zero or above, for instance after the unchecked subtraction
            // in ProQuestBattle.
            if (field.commandPoint_ < 0)
            {
                field.commandPoint_ = 0;
            }
            return false;
        }

        void QuestBattleScreenLayout(out int width, out int height, out Image.Format format, out Image.Filter filterMode)
        {
            // The offscreen spans the game width but is fixed at 150 px high, with point filtering
            // so pixels stay sharp when scaled.
            width = view_.GetGameWidth();
            height = 150;
            format = Image.Format.ARGB32;
            filterMode = Image.Filter.Point;
        }

        bool QuestBattleRenderScreen(Graphics g, Offscreen offscreen)
        {
            searchBattle_.DrawCheerBattle(g, 0, 0);
            return true;
        }

        void DrawQuestBattle(Graphics g)
        {
            // With darkFadeStep_ at zero only the fade is drawn.
            if (0 < darkFadeStep_)
            {
                // sOff centres a 240 px tall layout vertically. Example: game height 320 gives
                // sOff 40 and sDiv 24, or 28 when the cheer buttons exist.
                int sOff = ((view_.GetGameHeight() - 240) / 2) ;

                int sDiv = 0;
                sDiv = -16 + sOff;
                if (searchBattle_.battleCommandEffect_ != null)
                {
                    sDiv += 4;
                }
                g.DrawImage(offScreen_.Image, 0, (52 + sDiv));
                if (processStep_ == 0 && 0 < darkFadeStep_)
                {
                    // Force 0 is walked from its last fighter backwards. The first box drawn sits
                    // at 120 - 30 + 1 = 91 plus the horizontal centring, and each later box is 30
                    // px further left. Force 1 starts at 120 and steps 30 px right, so both lines
                    // meet at the centre.
                    Vector temp_force = searchBattle_.GetLineFighter((Vector)searchBattle_.force_[0], 0);
                    int ind_ = 0;
                    for (int i_ = temp_force.Size() - 1; 0 <= i_; i_--)
                    {
                        SearchFighter f_ = (SearchFighter)temp_force.ElementAt(i_);
                        int tx = 120 - (ind_ + 1) * 30 + 1 + (view_.GetGameWidth() - 240) / 2;
                        int ty = 1;
                        DrawFighterBox(g, f_, tx, (ty + sOff));
                        ind_++;
                    }
                    temp_force = searchBattle_.GetLineFighter((Vector)searchBattle_.force_[1], 0);
                    ind_ = 0;
                    for (int i_ = temp_force.Size() - 1; 0 <= i_; i_--)
                    {
                        SearchFighter f_ = (SearchFighter)temp_force.ElementAt(i_);
                        int tx = 120 + ind_ * 30 + (view_.GetGameWidth() - 240) / 2;
                        int ty = 1;
                        DrawFighterBox(g, f_, tx, (ty + sOff));
                        ind_++;
                    }

                    // Resets sDiv before adding 4 again, so the offset is not counted twice.
                    sDiv = -16 + sOff;

                    ext.util.Lib.SetCenterOrigin(g);
                    if (searchBattle_.battleCommandEffect_ != null)
                    {
                        g.SetOrigin(g.GetOriginX(), 0);
                        sDiv += 4;

                        DrawCheerButton(g, 4, (186 + sDiv), searchBattle_, false);

                        Cannon cannon = MyFormBase.apdat_.player_.GetCannon();
                        if (cannon != null)
                        {
                            // The cannon panel sits 34 px (0x1e + 4) below the cheer button row.
                            // It is centred on the 240 px layout using the sprite width from
                            // cSprite[4].
                            int cannonCmdY = 186 + sDiv + 0x1e + 4;
                            int[] cSprite = MyFormBase.apdat_.resWindow_.seb[87].GetSprite(0, 0);
                            int CboxW = cSprite[4];
                            MyFormBase.apdat_.resWindow_.DrawSeb(g, (240 - CboxW) / 2, cannonCmdY, 87);
                            cannon.Draw(g, 0x60, cannonCmdY + 0x19, true, -1);
                            MyFormBase.apdat_.resCom_.DrawSeb(g, 0x74, (cannonCmdY + 13) - 4, 0x1e, 0xd);
                            MyFormBase.apdat_.DrawNumImage(g, 0x1e, (long)searchBattle_.cannonStock_, 0x8c, (cannonCmdY + 13) - 4);
                            int xx = 0x84;
                            int yy = (((cannonCmdY + 13) - 4) + 12);
                            int barW = 24;

                            // A full stock shows icon 61. Otherwise a 24 px bar is drawn, for
                            // example ratio 50 gives 12 px of orange over the black track.
                            if (searchBattle_.IsCannonStockMax())
                            {
                                MyFormBase.apdat_.resCom_.DrawSeb(g, (xx + 4), (yy - 1), 61);
                            }
                            else
                            {

                                int ratio = searchBattle_.GetCannonRatio();
                                g.SetColor(0, 0, 0);
                                g.FillRect(xx, yy, barW, 2);
                                int lenw = barW * ratio / 100;
                                if (0 < lenw)
                                {
                                    g.SetColor(0xff, 0x88, 0x28);
                                    g.FillRect(xx, yy, lenw, 2);
                                }
                            }
                        }
                    }
                }

				// Fonts, touch areas and the high-speed button are drawn in a second pass, so they
				// sit above the images from the first pass and reuse its sDiv.
				if (processStep_ == 0 && 0 < darkFadeStep_)
				{
                    g.SetOrigin(0, 0);

                    searchBattle_.DrawFrontInfo(g, 0,52 + sDiv);
                    ext.util.Lib.SetCenterOrigin(g);
                    DrawBattleCommandTelop(g, searchBattle_);
                    g.SetOrigin(g.GetOriginX(), 0);
                    DrawCheerButtonFont(g, 4, (186 + sDiv), searchBattle_);

                    Cannon cannon = MyFormBase.apdat_.player_.GetCannon();
                    if (cannon != null)
                    {
                        int cannonCmdY = 186 + sDiv + 0x1e + 4;
                        int[] cSprite = MyFormBase.apdat_.resWindow_.seb[87].GetSprite(0, 0);
                        int CboxW = cSprite[4];
                        int CboxH = cSprite[5];
                        // The cannon box registers touch area code 4 only in battle state, the
                        // same state in which ProQuestBattle accepts cannon input.
                        if (searchBattle_.IsBattleState())
                        {
                            GameView.AddTouch(g, 4, (240 - CboxW) / 2, cannonCmdY, CboxW, CboxH, 20);
                        }
                    }
					MyFormBase.apdat_.frmGame_.DrawHighSpeedButton(g, -5, 224+sDiv, loopCounter_);
				}

                // The fade is drawn last so it covers everything else.
                DarkFadeDraw(g);
            }
            else
            {
                DarkFadeDraw(g);
            }
        }

        void DrawFighterBox(Graphics g, SearchFighter s, int x, int y)
        {
            // Fighters with groupType_ 0 use fill colour 0 and box colour set 1; all others use
            // fill colour 1 and box colour set 2.
            int mode = (s.groupType_ != 0) ? 2 : 1;
            int[] fillColor1_ = (s.groupType_ != 0) ? fillColor1[1] : fillColor1[0];
            int[] color = charBoxColor[mode][0];
            g.SetColor(color[0]);
            g.DrawRect(x, y, 28, 33);
            g.SetColor(color[1]);
            g.DrawRect(x + 1, y + 1, 26, 31);
            g.SetColor(fillColor1_[0], fillColor1_[1], fillColor1_[2]);
            g.FillRect(x + 2, y + 2, 25, 30);
            g.SetColor(color[2]);
            g.FillRect(x + 2, y + 2, 25, 10);


            int j;
            for (j = 0; j < 2; j++)
            {
                // Row j 0 is an orange-red HP bar and row j 1 a green SP bar, each 21 px wide.
                // Example: ratio 50 gives 10 px. The brighter top line is added only when lenw is
                // above 3.
                int ratio = (j == 0) ? Lib.GetRatio(s.crew_.battleHP_, s.GetParam(0)) : Lib.GetRatio(s.crew_.battleSP_, s.GetParam(1));
                g.SetColor(30, 30, 30);
                g.FillRect(x + 4, y + 4 + j * 4, 0x15, 2);
                int lenw = 0x15 * ratio / 100;
                g.SetColor((j != 0) ? Graphics.GetColorOfRGB(0, 0xc3, 0) : Graphics.GetColorOfRGB(0xff, 0x3e, 0));
                g.FillRect(x + 4, y + 4 + j * 4, lenw, 2);
                if (1 < (lenw - 2))
                {
                    g.SetColor((j != 0) ? Graphics.GetColorOfRGB(0, 0xff, 0) : Graphics.GetColorOfRGB(0xff, 0x7a, 0));
                    g.FillRect(x + 4, y + 4 + j * 4, lenw - 1, 1);
                }
            }

            // Clips to the 25x21 area below the box header so the body sprite is cropped inside
            // the frame.
            g.SetClip(x + 2, y + 2 + 10, 0x19, 0x15);

            // m selects the sprite set from the crew type and group. Crews that are neither
            // Character nor Monster get no body drawn.
            int m = -1;
            if (s.crew_ is Character)
            {
                m = (s.groupType_ != 0) ? 62 : 61;
            }
            else if (s.crew_ is Monster)
            {
                m = (s.groupType_ != 0) ? 3 : 2;
            }
            if (m != -1)
            {
                // Monsters with nightmareFlag_ 0 are drawn through their model in render mode (0,
                // 200, 0), which is reset right after. The height offset goes to the model as its
                // own argument, whereas the other branch adds it to y.
                if (s.crew_ is game.Monster && ((game.Monster)s.crew_).nightmareFlag_ == 0)
                {
					EnemyModel emdl = ((game.Monster)s.crew_).GetModel();
                    g.SetRenderMode(0, 200, 0);
                    emdl.Draw(g, x + 14, y + 34, s.crew_.GetHeightOff(), m, 0);
                    g.SetRenderMode();
                }
                else
                {
                    s.crew_.Draw(g, x + 14, y + 34 + s.crew_.GetHeightOff(), 0, m, 0);
                }
            }

            g.ClearClip();

            // The monster icon is drawn after the clip is cleared, so it is not cropped.
            if (s.crew_ is game.Monster)
            {
                EnemyModel emdl = ((game.Monster)s.crew_).GetModel();
                emdl.DrawIcon(g, x, y + 10);
            }
        }

        void DrawGetOldCrew(Graphics g)
        {
            // Nothing is drawn when no crews have been taken.
            if(MyFormBase.apdat_.player_.takeCrews_.Size()<=0){
		        return;
	        }
            string caption = Language.TranslateText("過去の仲間達", true);
            // The caption alternates every 40 frames (0x28). Example: loopCounter_ 0 to 39 shows
            // the second caption and 40 to 79 the first. This applies only when ISForShenHe is
            // false and there is no subscription bonus.
            if (!GameDefines.ISForShenHe && !MyFormBase.apdat_.IsSubscriptionBonus() && (loopCounter_ / 0x28) % 2 == 0)
            {
                caption = Language.TranslateText("ｺﾞｰﾙﾄﾞﾊﾟｽ加入で8割引き!!", true);
            }
            DrawWindow(g, 229, 181, 0, MyFormBase.WINDOW_OFFSET_Y - 13, caption, 0, 0, true, true, processStep_ == 0);

            if (MyFormBase.apdat_.player_.CheckWeeklyBonus(19))
            {
                MyFormBase.apdat_.resGame_.DrawSeb(g, 114, -23, 0x52);
            }

            DrawWindowSubFrame(g, 4, 14, 216, 164);

	        if(processStep_ == 0){
		        // Rows are 40 px tall (0x28). Scroll touch and the scrollbar exist only in step 0.
		        AddTouchSlipScroll(g,  2, 16, 219, 160,0x28, MyFormBase.apdat_.player_.takeCrews_.Size(), 5);
		        DrawSlipScroll(g,  223, 16, 162, MyFormBase.apdat_.player_.takeCrews_.Size(), 5);
	        }

	        g.SetClip( 2 , 16 , 219, 160);

	        int yy_ = 0;
	        // Draws at most five rows from scrollValue_ onwards. Row y is 16 + i*40 - camY_; for
	        // example, index 3 with camY_ 100 is drawn at 36.
	        for(int i_=scrollValue_;i_<scrollValue_+4+1 && i_<MyFormBase.apdat_.player_.takeCrews_.Size() ;i_ ++){
		        game.Character temp_crew = (Character) MyFormBase.apdat_.player_.takeCrews_.ElementAt(i_);
		        DrawGetOldCrewLongBox(g, temp_crew, 2, 16+i_*40-(int)camY_, (int)value3_, select_==i_);
                if (processStep_ == 0)
                {
			        // The click code packs the row index under 0x20000.
			        AddTouchSlipClick(g,  2, 16+i_*40-(int)camY_, 219, 40, (0x20000|i_) );
		        }
		        // yy_ stays 0 when select_ is not among the drawn rows, and the highlight is then
		        // placed at row 0.
		        if(select_==i_){
			        yy_ = i_;
		        }
	        }

            if (0 < MyFormBase.apdat_.player_.takeCrews_.Size())
            {
		        // Three nested rectangles outline the selected row, starting 1 px above it.
		        int yi_ = yy_ *40+16-1-(int)camY_;
		        g.SetColor( 0xec,0x82,0x3d );
		        g.DrawRect( 2, yi_, 218, 42 );
		        g.DrawRect( 4, yi_+2, 214, 38 );
		        g.SetColor( 0xff,0xd3,0x75 );
		        g.DrawRect( 3, yi_+1, 216, 40 );
                if (processStep_ == 0)
                {
			        MyFormBase.apdat_.resCom_.DrawSeb(g, 8 ,yi_+24,4);
		        }

	        }

	        g.ClearClip();

	        MyFormBase.apdat_.DrawSubBox(g, 8,183,213,26);
	        g.SetColor( 255,255,255);
            // value7_ selects the sort label from CREW_SORT_LIST.
            g.DrawString((string)CREW_SORT_LIST[(int)value7_], 114f, 190f, 2);

            if (processStep_ == 0)
            {
                    DrawLRArrow(g, 0x36, 0xc3, 0x78);
            }

			// Step 1 dims the whole screen and then draws the recruit panel around the centred
			// origin. SLIDE_LEN moves the panel up by 20 px.
			if( processStep_ == 1) {
				g.SetOrigin(0,0);
				MyFormBase.FillFullAlpha(g);

						ext.util.Lib.SetCenterOrigin( g );

					int SLIDE_LEN  = -20;


			         MyFormBase.apdat_.DrawSubBox(g, 0x18,0x51 + SLIDE_LEN, 0xc1, 0x1a);
			         game.Character temp_crew = (Character) MyFormBase.apdat_.player_.takeCrews_.ElementAt(select_);
			         g.SetColor( 255,255,255);
                     g.DrawString(temp_crew.GetName(), 120f, (float)(0x59 + SLIDE_LEN), 2);
						int rectx = (0);
						int recty = (0x6f + SLIDE_LEN);
						int rectw = (240);
						// recth is 0x35 + 20 = 73.
						int recth = (0x35 + ext.util.Lib.Abs(SLIDE_LEN));
						ext.util.Lib.FillGradationRectV(g, rectx, recty, rectw, recth,
								ext.util.Lib.GetColorOfRGB(0xf7, 0xda, 114), ext.util.Lib.GetColorOfRGB(0xff, 0xfd, 0xc9), 2);
						g.SetColor(214,152,41);
						g.FillRect(rectx, recty, rectw, 1);
						g.FillRect(rectx, recty + recth, rectw, 1);

				MyFormBase.apdat_.jobList_[0].DrawSample(g, 0, 0x25, 159, 5, 0);
				MyFormBase.apdat_.jobList_[0].DrawSample(g, 0, 0x57, 159, 6, 0);
				temp_crew.Draw(g, 0x3e, 153, 0, 1, loopCounter_ % (MyFormBase.apdat_.resBody_.seb[1].GetMaxFrame()));


		        // The master count appears only when masterJob_ is non-empty. It shifts 10 px left
		        // for non-Jp text and up 1 px for KO.
		        int masterNum = temp_crew.masterJob_.Size();
		        if (0 < masterNum)
		        {
		            int xx_ = 0x1a;
		            int masterY = 0x76 + SLIDE_LEN;
		            MyFormBase.apdat_.resWindow_.DrawSeb(g, xx_ - (!MyFormBase.Jp() ? 10 : 0), masterY, 92);
		            int[] mSprite = MyFormBase.apdat_.resWindow_.seb[92].GetSprite(0, 1);
		            if (main.AppData.isKO())
		            {
		                masterY--;
		            }
		            MyFormBase.apdat_.DrawNumImage(g, 30, masterNum, xx_ - (!MyFormBase.Jp() ? 10 : 0) + mSprite[6] + 1, masterY + mSprite[7] + 2, 0, 2);
		        }

		        // dv starts at 0x73 - 20 + 5 = 100, and the two buttons are 33 px apart (23 + 10).
		        // value1_ picks the highlighted one, and the selection code is 0xe0000 | index.
		        int dv = 0x73 + SLIDE_LEN + (ext.util.Lib.Abs(SLIDE_LEN) / 4);
		        for(int i_=0;i_<2;i_++){
                    _drawSelectBox(g, (i_ == 0) ? Language.TranslateText("仲間にひきこむ", true) : Language.TranslateText("戻る", true), 0x6a, dv, i_ == (int)value1_, MyFormBase.Slist(0xe0000 | i_, (sbyte)0));
			        dv += 23+ext.util.Lib.Abs(SLIDE_LEN)/2;
		        }

	        	MyFormBase.apdat_.DrawSubBox(g, 2,168,236,26);
		        g.SetColor( 255,255,255);

		        // The cost line is centred on x 120. Its width is the text width + 2 + an 18 px
		        // icon + 8 px per unit of GetNumWidth. The number uses colour 30 when research
		        // point 1 covers the cost and 28 when it does not.
		        int cnum = temp_crew.GetOldCrewCost();
				string tword = Language.TranslateText("で「仲間」にします", true);
				int twordw = g.GetFont( null ).StringWidth(tword);
				int numw = 18 + 8 * ext.util.Lib.GetNumWidth(cnum);
		        int xxx = 120 - ((twordw + 2 + numw) / 2);
		        MyFormBase.apdat_.resCom_.DrawSeb(g, xxx,0xae,0x2c,1);
		        xxx += 18;
		        MyFormBase.apdat_.DrawNumImage(g, MyFormBase.apdat_.player_.GetResearchPoint(1) >= cnum ? 30 : 28, cnum, xxx, 0xb1);
		        xxx += 8 * ext.util.Lib.GetNumWidth(cnum) + 2;
		        g.DrawString(tword, (float)xxx, (float)0xb0);


		        DrawJobExSkillBox(g, temp_crew, 0xe, 0xc6);
			}


        }

        /// <summary>
        /// Each 40 px row has a left portrait box; mode (from value3_) picks the contents: 0 name,
        /// job and cost, 1 six parameters, 2 know levels, 3 job explanation.
        /// </summary>
        void DrawGetOldCrewLongBox(Graphics g, game.Character crew, int x, int y, int mode, bool focus)
        {
	        g.SetColor(174,205,232);
	        g.FillRect(x+2,y, 216,1);
            DrawGetOldCrewBox(g, crew, x + 3, y + 1, focus);
	        if(mode==0){
		        // Dead crews get a red name.
		        g.SetColor(crew.IsDead() ? Graphics.GetColorOfRGB(255,0,0):main.AppData.COLOR_FONT_BLACK);
		        g.DrawString(crew.GetName(), x+50, y+5);

		        crew.DrawReaderStar(g, x+146, y+4);

		        g.SetColor( 107,153,164 );
		        if (crew.IsJobLvMax())
		        {
                    g.DrawString(MyFormBase.LT("<0> マスター", crew.GetJob().name_), x + 50, y + 24);
		        } else
		        {
                    g.DrawString(MyFormBase.LT("<0> Lv<1>", crew.GetJob().name_ + "\t" + crew.lv_), x + 50, y + 24);
		        }
		        MyFormBase.apdat_.resCom_.DrawSeb( g, x+146+16-4, y+24-2, 0x2c, 1);
				int num_c = MyFormBase.apdat_.player_.GetResearchPoint(1) >= crew.GetOldCrewCost() ? 30 : 28;
				MyFormBase.apdat_.DrawNumImage(g, num_c, crew.GetOldCrewCost(), x+146+16+16-4, y+24+3-2);

	        } else if(mode==1){
		        // Mode 1 lays out three columns of two rows each, and columns 1 and 2 get an extra
		        // 12 px. Example: i_ 3 is column 1, row 1, at x+51+53+12 and y+6+17.
		        for(int i_=0;i_<6;i_++){
			        int xx_ = x+51 + (i_/2)*53;
			        int yy_ = y+5+1+ (i_%2)*17;
			        if(2<=i_){
				        xx_ += 12;
			        }
			        MyFormBase.apdat_.resWindow_.DrawSeb( g, xx_-2, yy_, 0x0e, i_ );
			        int num_c = 31;
			        // Colour 28 marks a dying HP value or a low MP value.
			        if(i_==0){
				        if(crew.IsDying()){
					        num_c = 28;
				        }
			        }
			        if(i_==1){
				        if(crew.IsFewMP()){
					        num_c = 28;
				        }
			        }
			        if(2<=i_){
				        int xxx_ = 0;
				        int yyy_ = 0;
				        if(i_==2 || i_==3){
					        // Parameters 2 and 3 move up 1 px when GetNumWidth reports more than
					        // 4.
					        yyy_ = (4 < Lib.GetNumWidth(crew.GetParam(i_))) ? -1 : 0;
					        xxx_ = 3;
				        }
				        MyFormBase.apdat_.DrawNumImage(g, num_c, crew.GetParam(i_) ,xx_+36+10+xxx_, yy_+1+1, yyy_, 4);
					} else {
						MyFormBase.apdat_.DrawNumImage(g, num_c, crew.GetParam(i_) ,xx_+36+2, yy_+1, 0, 2);

				        // Only parameters 0 and 1 get a 43 px bar, scaled by the HP or MP ratio.
				        int lenrate = 0;
				        if(i_==0){
					        lenrate = crew.GetHPRatio();
				        }
				        if(i_==1){
					        lenrate = crew.GetMPRatio();
				        }
				        g.SetColor(44,53,42);
				        g.FillRect( xx_+16,yy_+12,43,2);
				        g.SetColor(255,96,167);
				        g.FillRect( xx_+16,yy_+12 ,43 * lenrate/100 ,2);
			        }
		        }
	        } else if(mode==2){
		        //熟練度
		        for(int i_=0;i_<main.AppData.KNOW_STR_LIST.Length;i_++){
			        // Mode 2 puts two know levels per column, 42 px apart. A level is printed only
			        // when it is above zero, in colour 27 at maximum. The bar is full at maximum
			        // and otherwise shows experience toward the next level.
			        int xx_ = x+48+(i_/2)*42;
			        int yy_ = y+5+ 1 + (i_%2)*17;
			        main.AppData.DrawKnowIcon(g, i_ , xx_,yy_);
			        if(0 < (int)crew.knowLv_[i_]){
				        int num_c = 31;
				        if(crew.IsKnowLvMax(i_)){
					        num_c = 27;
				        }
				        MyFormBase.apdat_.DrawNumImage(g, num_c, (int)crew.knowLv_[i_], xx_+24+2+2,
						        yy_ +(crew.IsKnowLvMax(i_) ? -1 : 0), 0, 2);
			        }
			        g.SetColor(44,53,42);
			        g.FillRect( xx_+16,yy_+12 ,23,2);
			        int ratio = crew.IsKnowLvMax(i_) ? 100 : Lib.GetRatio(crew.knowExp_[i_],crew.GetKnowLvExp(i_));
			        g.SetColor(main.AppData.KNOW_COLOR[i_]);
			        g.FillRect( xx_+16,yy_+12 ,23 * ratio/100 ,2);
		        }
	        } else if(mode==3){
				g.SetColor( 107,153,164 );
		          // Mode 3 shows a fixed label above the job explanation drawn by DrawString2.
		          g.DrawString(Language.TranslateText("特殊技能", true), x+50, y+5);
		          g.SetColor( main.AppData.COLOR_FONT_BLACK );
		          g.DrawString2(crew.GetJobExplain(), x+134, y+24, 2);
	        }
        }

        void DrawGetOldCrewBox(Graphics g, Character crew, int x, int y, bool focus)
        {
	        // Draws a 41x38 portrait using box colour set 0, with a 14 px header above the body
	        // area.
	        int[] col = charBoxColor[0][0];
	        g.SetColor(col[0]);
	        g.DrawRect(x, y, 41, 38);
	        g.SetColor(col[1]);
	        g.DrawRect(x+1, y+1, 39, 36);
	        g.SetColor(col[2]);
	        g.FillRect(x+2, y+2, 38, 14);
	        g.SetColor(col[3]);
	        g.FillRect(x+2, y+16, 38, 21);

			int lv = crew.GetLv();
			int nextRatio = crew.GetNextExpRatio();
			int bsFrame = loopCounter_ % (MyFormBase.apdat_.resBody_.seb[5].GetMaxFrame());

			// The body is clipped to the lower 38x21 area and animates only when the row has
			// focus; otherwise it stays on frame 0.
			g.ClipRect(x+2, y+16, 38, 21, true);
			crew.Draw(g, x + 20, y + 39, 0, 5, focus ? bsFrame : 0);
			g.PopClip();

	        int v_ = 0;
	        // At maximum job level a badge is drawn and the level label shifts 3 px right to make
	        // room.
	        if(crew.IsJobLvMax()){
		        MyFormBase.apdat_.resWindow_.DrawSeb(g, x+2, y+2, 53);
		        v_ = 3;
	        }
	        MyFormBase.apdat_.resCom_.DrawSeb(g, x+9+v_, y+3+1, 37, 12);
            MyFormBase.apdat_.DrawNumImage(g, 37, lv, x + 29 + 5 + v_, y + 3 + 1, 0, 4);
            // The meter under the header shows progress toward the next level from
            // GetNextExpRatio.
            ext.util.Lib.DrawMater(g, MyFormBase.apdat_.resWindow_, 8, x + 10, y + 13, nextRatio, null);
        }
    }
}
