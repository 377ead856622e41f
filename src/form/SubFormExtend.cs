/*
 * Implements several SubForm screens (data migration, movie-for-stamina, campaign log viewer,
 * server-time fetch, migration state, ban change, high-score consent), each as Init/Pro/Draw
 * methods driven by processStep_. The Pro methods run each frame: they advance processStep_, push
 * dialogs or child SubForms, and pop themselves when finished. The Draw methods render whichever
 * step is current. Network and save work runs in Run on a JThread and reports back through
 * threadState_, networkErr_, thResult_ and th_, which the Pro methods poll. The file also holds
 * drawing helpers for the weekly bonus box, skill slots and parameter boxes.
 */
using System.Text;
using data;
using ext.util;
using game;
using java.io;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.secure;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.surface;
using main;
using system;
using system.billing.ui;
using system.friend.ui;
using system.tapjoy;
using system.tapjoy.ui;

namespace form
{
    using java.lang;

    using surface;

    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Step 0 draws a window with two selectable rows stacked from the bottom and the migration
        /// instructions filling the space above them. Step 1 shows only the connecting animation.
        /// </summary>
        private void DrawMigration(Graphics g)
        {
            if (processStep_==0){
                var str = Language.TranslateText("◆ ゲームデータの移行方法 ◆");
                var boxRet = DrawWindow(g,218,246,str,8,8,8,WNDFLAG_BOX);
                // boxBottom starts 3px above the window's bottom edge and moves up 21px per row.
                // If the bottom is 300: row 1's rule is at 277 and boxBottom becomes 276; row 0's
                // rule is at 256 and boxBottom ends at 255, which then bounds the text.
                var boxBottom = boxRet[WNDRET_BOX_BOTTOM]-3;
                // Counting j down from 1 puts row 1 (receive) nearest the bottom and row 0 (send)
                // above it.
                for (int j=1; j>=0; --j){
                    g.SetColor(AppData.COLOR_RULED_LINE);
                    g.DrawLine(boxRet[WNDRET_BOX_LEFT]+3,
                        			 boxBottom-20,
                        			 boxRet[WNDRET_BOX_RIGHT]-3,
                        			 boxBottom-20);
                    // 折り目
                    if (j==0){
                        g.SetColor(178,192,TYPE_AGREE_TO_HIGH_SCORE);
                        g.DrawLine(boxRet[WNDRET_BOX_LEFT]+1,
                        			 boxBottom-20-1,
                        			 boxRet[WNDRET_BOX_RIGHT]-1,
                        			 boxBottom-20-1);
                    }
                    var px = boxRet[WNDRET_BOX_LEFT]+5;
                    var py = boxBottom-20+4;
                    g.SetColor(30,30,30);
                    // Only the selected row gets the highlight fill and highlight text colour; the
                    // other row keeps the dark grey set just above.
                    if (j==select_){
                        g.SetColor(AppData.COLOR_SELECT_BG);
                        g.FillRect(boxRet[WNDRET_BOX_LEFT]+4,
                        			 boxBottom-20+1,
                        			 boxRet[WNDRET_BOX_WIDTH]-8-1,
                        			 18);
                        g.SetColor(AppData.COLOR_SELECT_TEXT);
                    }
                    if (j==0){
                        MyFormBase.apdat_.resCom_.DrawSeb(g,px,py-2,TYPE_MEDAL_HISTORY,0);
                        g.DrawString(LT("ゲームデータを送る"),px+TYPE_LOSE,py);
                    } else {
                        MyFormBase.apdat_.resCom_.DrawSeb(g,px,py-2,TYPE_MEDAL_HISTORY,1);
                        g.DrawString(LT("ゲームデータを受け取る"),px+TYPE_LOSE,py);
                    }
                    // Each row's touch area spans the full window width and is 20px high; the ids
                    // differ only by j, so the two rows can be told apart.
                    GameView.AddTouch(g,3,
                        boxRet[WNDRET_BOX_LEFT],
                        boxBottom-20,
                        boxRet[WNDRET_BOX_WIDTH],
                        20,131072|j);
                    if (select_==j){
                        MyFormBase.apdat_.resCom_.seb[4].Draw(g,px-5,py+6,MyFormBase.apdat_.resCom_.img);
                    }
                    boxBottom-=20+1;
                }

                // <0> and <1> in the last translated sentence are filled in below with the
                // platform names.
                var exp = LT("<co=60,100,200>◆ ゲームデータの移行方法 ◆</co>\n\n")
                  					+ LT("① 現在プレイしている端末で\n「ゲームデータを送る」を選び、\n表示されるデータコードをメモします。\n\n")
                  					+ LT("② 移行先の端末でアプリを起動し\n「ゲームデータを受け取る」を選び、\nパスワードを入力してダウンロードします。\n\n")
                  					+ "<co=255,64,0>"
                  					+ LT("データコードの有効期限は1週間です\n移行元の端末ではプレイ出来なくなります\n")
                  					+ LT("<0>から<1>、ver2.00系からver1.00系\n異なる言語版アプリへのデータ移行は出来ません")
                                    + "</co>";
                // The pair is normally the two platform names; when APPLI_TYPE is 3, the first
                // becomes "iOS" and the second a translated phrase instead.
                string s1="Android",s2="iOS";
                if (Config.APPLI_TYPE==3){
                    s1=s2;s2=LT("異なるプラットフォーム");
                }
                exp=StringUtil.Replace(exp,s1+"\t"+s2);

                // The current font size is saved, forced to 10 for the instructions, and restored
                // after TextLayout.Draw so later drawing is unaffected.
                Font font=g.GetFont();
                var size=font.GetSize();
                Lib.SetFontSize(g,font,10);
                g.SetColor(AppData.COLOR_FONT_BLACK);
                // The text area runs from 5px inside the window's top-left corner down to 5px
                // above the top of the upper row.
                TextLayout.Draw(g,exp,
                                boxRet[WNDRET_BOX_LEFT]+5,
                                boxRet[WNDRET_BOX_TOP]+5,
                                boxRet[WNDRET_BOX_WIDTH]-10,
                                boxBottom-5-(boxRet[WNDRET_BOX_TOP]+5),
                                g.GetColor(),
                                4,
                                TYPE_PRIZE_TERM_LIST);
                Lib.SetFontSize(g,font,size);
            }
            else if (processStep_==1){
                DrawConnect(g,Language.TranslateText("通信中"),loopCounter_);
            }
        }

        private void InitMovieStamina()
        {
        }

        /// <summary>
        /// Step 0 asks for confirmation, step 1 starts the ad, and step 2 polls for its outcome.
        /// Two paths exist, chosen by ThirdPartyPlatform.isUseTapJoyMovie: one polls MyTapjoy's
        /// offer state, the other polls ThirdPartyPlatform.MovieADShow.
        /// </summary>
        private bool ProMovieStamina()
        {
            if (processStep_==0)
            {
                // On the first frame the dialog is created and pushed; dialog_ stays set, so the
                // frame after the dialog closes reaches the result check below.
                if (dialog_==null)
                {
                    string desc=LT("動画を見てスタミナ1/4回復と<br>おまけ<0>プレゼント",new object[] { game.Player.GetPointName(1) });
                    dialog_=MakeDialog(desc,BUTTONSTR_HAI_IIE);
                    return Push(dialog_);
                }
                if(ThirdPartyPlatform.isUseTapJoyMovie)
                {
                    // Any result other than 0 closes this form without showing the ad.
                    int res=dialog_.result_;
                    if (res!=0){
                        return Pop();
                    }
                    processStep_=1;
                    // processStep_ is set before the auto-save form is pushed, so this form
                    // resumes at step 1 when that form returns.
                    return Push(new SubForm(TYPE_AUTO_SAVE));
                }
                else
                {
                    int res1=dialog_.result_ ;
                    if (res1!=0){
                        return Pop();
                    }
                    processStep_=1;
                }
            }
            else if (processStep_==1)
            {
                if(ThirdPartyPlatform.isUseTapJoyMovie)
                {
                    MyTapjoy tap=MyTapjoy.GetInstance();
                    // ShowMovie is called once; step 2 then checks GetOfferState every frame.
                    tap.ShowMovie();
                }
                else
                {
                    UnityEngine.Debug.LogError("视频----------006-----------------09-21---------------------");
                    // On this path the outcome comes back through ThirdPartyPlatform.MovieADShow,
                    // which step 2 reads.
                    TalkingDataGA.AndroidMovieAdShow("MovieAD");
                }
                processStep_=2;
            }
            else if (processStep_==2)
            {
                if(ThirdPartyPlatform.isUseTapJoyMovie)
                {
                    MyTapjoy tap=MyTapjoy.GetInstance();
                    system.tapjoy.ui.Tapjoy.OfferState state=tap.GetOfferState();
                    // Any state other than Failed or Complete falls through to return true, so the
                    // form stays in step 2 waiting.
                    if (state==system.tapjoy.ui.Tapjoy.OfferState.Failed){
                        Pop();
                        return Push(MakeDialog(LT("通信に失敗しました")));
                    }else if (state==system.tapjoy.ui.Tapjoy.OfferState.Complete)
                    {
                        // A negative UseStamina restores stamina; integer division gives a quarter
                        // of the maximum, for example 30/4 = 7.
                        apdat_.player_.UseStamina(-1*(apdat_.player_.GetStaminaMax()/4));
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerMoney("tapjoy",(apdat_.player_.GetStaminaMax()/4)+"",apdat_.player_.GetStamina()+"","5","0","1");
                        apdat_.sysSave_.lngs[5]=14400L;
                        Assets.MonkeyScript.MonkeyGameLog.SendGameADData("MovieAD",1);
                        Push(new SubForm(SubForm.TYPE_AUTO_SAVE));
                        return Pop();
                    }
                }
                else
                {
                    // 3 is treated as failure and 2 as success; any other value keeps waiting. The
                    // flag is reset to 0 in both handled cases so the branch cannot fire again on
                    // the next frame.
                    if (ThirdPartyPlatform.MovieADShow==3){
                        ThirdPartyPlatform.MovieADShow=0;
                        Pop();
                        return Push(MakeDialog(LT("通信に失敗しました")));
                    }else if (ThirdPartyPlatform.MovieADShow==2)
                    {
                        ThirdPartyPlatform.MovieADShow=0;
                        int ticket=1;
                        // getMedal is only handed to the get-event display; the medal itself is
                        // credited by the AddMedal call below, using the same ticket count of 1.
                        int[] getMedal=new int[]{ 11, 1, ticket };
                        Push(CretateGetEvent(getMedal,false,1));
                        apdat_.AddMedal(ticket,9, new int[0]);
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(9+"",ticket+"",apdat_.GetMedal()+"","MovieADShow",1+"");

                        apdat_.player_.UseStamina(-1*(apdat_.player_.GetStaminaMax()/4));
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerMoney("MovieAD",(apdat_.player_.GetStaminaMax()/4)+"",apdat_.player_.GetStamina()+"","5","0","1");
                        apdat_.sysSave_.lngs[5]=14400L;
                        Push(new SubForm(SubForm.TYPE_AUTO_SAVE));
                        return Pop();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Steps 0 and 1 draw nothing here; only the waiting step 2 shows the connection indicator.
        /// </summary>
        private void DrawMovieStamina(Graphics g)
        {
            if (processStep_==2)
            {
                system.form.ConnectForm.DrawConnect(g);
            }
        }
        private void InitDebugCampaignLog(){}
        /// <summary>
        /// Step 0 scrolls the campaign log list 11 rows at a time; the action key opens the
        /// selected log in step 1, with focus_ reset to its first entry. The back key in step 1
        /// returns to the list, and in step 0 it closes the form.
        /// </summary>
        private bool ProDebugCampaignLog(){

            if (processStep_==0){
                ScrollControl(apdat_.campaignLog_.Count,11);

                if (canvas_.CheckKeyPulse(Def.KY_ACTION)){  // 開く
                    focus_=0;
                    processStep_=1;
                } else if (apdat_.IsPushSoftLabel(3)){  // 戻る
                    return Pop();
                }
            }
            else if (processStep_==1){
                // select_, left from step 0, picks which log's entries are browsed.
                CampaignLog log=apdat_.campaignLog_[select_];

                focus_=ScrollControl(log.log_.Count,11,focus_);

                if (apdat_.IsPushSoftLabel(3)){  // 戻る
                    // Both steps draw from scrollValue_, so it is re-synced to the list and
                    // select_ before returning to step 0.
                    ScrollUpdate(apdat_.campaignLog_.Count,11,select_);
                    processStep_=0;
                }
            }
            return true;
        }
        /// <summary>
        /// The screen is cleared to a 240x240 black square at the centre origin. Rows are 15px
        /// apart starting at y=20: with scrollValue_ 3, entry 5 is row n=2 at y=50.
        /// </summary>
        private void DrawDebugCampaignLog(Graphics g){
            int y;
            Lib.SetCenterOrigin(g);
            g.SetColor(0,0,0);
            g.FillRect(0,0,240,240);
            if (processStep_==0){
                apdat_.DrawVerticalScroll(g,0,TYPE_QUEST_CLEAR,3,176,scrollValue_,apdat_.campaignLog_.Count-1,11);

                g.SetColor(255,255,255);

                int n=0;y=0+20;
                g.PushFont(11);
                for (int i=scrollValue_; i<scrollValue_+11 && i<apdat_.campaignLog_.Count; ++i)
                {
                    CampaignLog log=(CampaignLog)apdat_.campaignLog_[i];
                    y=20+n*15;
                    g.DrawString(log.GetTime().ToString(),16,y);
                    g.DrawString(log.timeZone_,240,y,Graphics.RIGHT);
                    if (select_==i){
                        g.DrawString("⇒",0,20+n*15);
                    }
                    ++n;
                }
                g.PopFont();
            } else if (processStep_==1){
                CampaignLog log=apdat_.campaignLog_[select_];
                apdat_.DrawVerticalScroll(g,0,TYPE_QUEST_CLEAR,3,176,scrollValue_,log.log_.Count-1,11);

                g.SetColor(255,255,255);

                int n=0;y=0+20;
                g.PushFont(11);
                for (int i=scrollValue_; i<scrollValue_+11 && i<log.log_.Count; ++i){
                    y=20+n*15;
                    // Each log_ entry holds a campaignList_ index, a count and an added count;
                    // count 3 plus 2 added prints "5(3+2)体".
                    string cname=((Campaign)apdat_.campaignList_[log.log_[i][0]]).name_;
                    int cnt=log.log_[i][1];
                    int add=log.log_[i][2];
                    g.DrawString(cname,20,y);
                    g.DrawString((cnt+add)+"("+cnt+"+"+add+")体",240,y,Graphics.RIGHT);
                    if (focus_==i){
                        g.DrawString("⇒",0,20+n*15);
                    }
                    ++n;
                }
                g.PopFont();
            }
            // Touch areas for the soft-key sprites, followed by a drawn "決定" button at 180,210
            // sized 60x30.
            GameView.AddTouch(g,23,20,230,apdat_.resCom_.seb[18],0,16, TouchOption.Create().Margin(20,5,10,10));

            GameView.AddTouch(g,28,TYPE_OPEN_LAND_AREA,230,apdat_.resCom_.seb[18],2,17, TouchOption.Create().Margin(0,0,0,4));
            GameView.AddTouch(g,28,TYPE_MEDAL_HISTORY,220,apdat_.resCom_.seb[18],3,19, TouchOption.Create().Margin(0,0,4,0));
            GameView.AddTouch(g,23,140,230,apdat_.resCom_.seb[18],1,18, TouchOption.Create().Margin(5,20,10,10));

            g.SetColor(AppData.COLOR_COMMAND_BG);
            g.DrawRect(180,210,60,30);
            g.DrawString("決定",210,219,Graphics.HCENTER);

            GameView.AddTouch(g,5,180,210,TYPE_OPEN_LAND_AREA,30);
        }

        /// <summary>
        /// frame_ only feeds the connecting animation in DrawGetTimeToCampaign.
        /// </summary>
        private bool ProGetTimeToCampaign(){
            ++frame_;
            frame_=frame_%int.MaxValue;
            if (processStep_==0){
                processStep_=1;
                // SubForm type 22 is handled by Run's first branch, which fetches the server time
                // and runs the ban check.
                return Push(new SubForm(22));
            } else if (processStep_==1){
                if(!GameDefines.ISForShenHe)
                {
                    // When server time could not be fetched, getServerTime_ stays false, so the
                    // form just closes without opening the campaign screen.
                    Pop();

                    if (apdat_.player_.getServerTime_){
                        return Push(new SubForm(TYPE_CAMPAIGN));
                    }
                }
                else
                {
                    // When ISForShenHe is set, step 1 returns false instead of popping.
                    return false;
                }
            }
            return true;
        }

        private void DrawGetTimeToCampaign(Graphics g){
            DrawConnect(g,Language.TranslateText("時刻取得中"),frame_);
        }

        public static SubForm CreateMigrationState(int state){
            // mode_ carries the migration thread mode that ProMigrationState passes to
            // ThreadStart.
            SubForm form=new SubForm(TYPE_MIGRATION_STATE);
            form.mode_=state;
            return form;
        }


        private void InitMigrationState(){}
        /// <summary>
        /// Step 0 starts the thread with mode_ and sysSave_.strs[8]; Run's migration branch
        /// dispatches on thMode_ and reads thArguments_. Step 1 waits while threadState_ is 1, then
        /// pops this form and reports failure or stores the result.
        /// </summary>
        private bool ProMigrationState(){

            if (processStep_==0){

                processStep_=1;
                ThreadStart(mode_,apdat_.sysSave_.strs[8]);

            } else if (processStep_==1){

                if (threadState_==1) return true;

                Pop();

                if (threadState_==3)
                    return Push(MakeDialog(Language.TranslateText("通信に失敗しました")));

                // データ移行許可状態調査
                if (thMode_==2 || thMode_==3){
                    int state=(int)thResult_;
                    if (state!=apdat_.sysSave_.ints[29]){
                        apdat_.sysSave_.ints[29]=state;
                        apdat_.SaveSystem();
                    }
                }
            }
            return true;
        }

        private void DrawMigrationState(Graphics g){
            DrawConnect(g,Language.TranslateText("通信中"),loopCounter_);
        }

        public static SubForm CreateBanOff(string text,string code,int value,ApplyTask task){
            // text_ is shown first as a dialog; text2_ and value1_ are the key and value sent to
            // the server; task_ is passed to Provisioning after success.
            SubForm form=new SubForm(TYPE_BAN_OFF);
            form.text_=text;
            form.text2_=code;
            form.value1_=value;
            form.task_=task;

            return form;
        }

        private void InitBanOff(){}
        /// <summary>
        /// Step 0 shows text_, step 1 starts a thread whose Run reaches BanOffThread, and step 2
        /// waits for it.
        /// </summary>
        private bool ProBanOff(){

            if (processStep_==0){

                processStep_=1;
                return Push(MakeDialog(text_));

            } else if (processStep_==1){

                th_=new JThread(this);
                th_.Start();

                processStep_=2;

            } else if (processStep_==2){

                // th_ is nulled in Run's finally after both success and failure, so a non-null th_
                // means the thread is still running.
                if (th_!=null) return true;

                if (threadState_==3){
                    if (Config.PRINT) Lib.Log(networkErr_);
                    Pop();
                    return Push(MakeDialog(networkErr_));
                }

                if (threadState_==2){
                    // The server-side value is mirrored locally only after the thread reached
                    // state 2. A value of 0 additionally sets sysSave_.ints[25] and resets the
                    // cheat count.
                    apdat_.ban_.Set(value1_);
                    if (value1_==0){
                        apdat_.sysSave_.ints[25]=1;
                        var ks=BririlinService.GetInstance();
                        ks.ResetCheatCount();
                    }
                    system.billing.MyBilling.GetInstance().Provisioning(task_);

                    Pop();
                    // Ends with AutoSave, so the local changes are persisted.
                    return apdat_.AutoSave();
                }
            }
            return true;
        }

        /// <summary>
        /// Logs in first if needed, then sends one record with key text2_ and value value1_. Any
        /// exception propagates to Run's catch, which sets threadState_ to 3 and fills networkErr_.
        /// </summary>
        private void BanOffThread(){

            var ks=BririlinService.GetInstance();

            // ログイン実行
            if (!ks.IsLogin()){
                ks.ConnectLogin(true,false);
            }

            threadState_=1;
            networkErr_=null;

            var record=new GameDataRecord(0,true);
            record.Add(text2_,value1_);
            record=ks.ConnectGameData(record);

            threadState_=2;
        }


        private void DrawBanOff(Graphics g){
            DrawConnect(g,Language.TranslateText("通信中"),loopCounter_);
        }

        public static SubForm CreateAgreeToHighScore(SentHighScore score){
            // sentHighScore_ is the callback that actually sends the score; ProAgreeToHighScore
            // decides whether and when to call it.
            SubForm form=new SubForm(TYPE_AGREE_TO_HIGH_SCORE);
            form.sentHighScore_=score;

            return form;
        }

        private void InitAgreeToHighScore(){}

        /// <summary>
        /// On iPhone with sysSave_.ints[31] equal to 1, the user is asked first. Result 0 clears
        /// the flag, saves, and sends. Any other result sends nothing. Elsewhere, or once the flag
        /// is cleared, the score is sent at once. The form pops in every path.
        /// </summary>
        private bool ProAgreeToHighScore(){
            if (apdat_.sysSave_.ints[31]==1 && UnityEngine.Application.platform==UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                if (dialog_==null)
                {
                    // 「ハイスコアを送信しますか?」
                    dialog_= MakeDialog(!Jp()?"Sending the high-score ?":"ハイスコアを送信します");
                    dialog_.dialogKiyaku_=true;
                    return Push(dialog_);
                }

                int result=dialog_.result_;
                // dialog_ is cleared after reading so it does not carry over into a later use of
                // this form.
                dialog_=null;
                if (result==0){
                    apdat_.sysSave_.ints[31]=0;
                    apdat_.SaveSystem();
                    sentHighScore_();
                }
                Pop();
            }
            else
            {
                sentHighScore_();
                Pop();
            }

            return true;
        }

        private void DrawAgreeToHighScore(Graphics g){}

        /// <summary>
        /// The background thread body dispatches on type_. Any exception escaping a branch sets
        /// networkErr_ from Http.PopErrorText and threadState_ to 3. The finally block nulls th_ in
        /// all cases, including early returns, which the Pro methods use as the finished signal.
        /// </summary>
        public void Run()
        {
            try
            {
                if (type_==22)
                {
                    networkInfo_=false;
                    apdat_.player_.getServerTime_=false;
                    serverTime_ = Player.GetServerTime();
                    // A server time of 0 is treated as failure, leaving networkInfo_ and
                    // getServerTime_ false.
                    if (serverTime_ != 0L){
                        networkInfo_=true;
                        apdat_.player_.getServerTime_=true;
                        apdat_.player_.RefreshServerInfo(serverTime_);
                    }

                    // Banチェック
                    try{
                        BririlinService ks=BririlinService.GetInstance();
                        // ログイン実行
                        if (!ks.IsLogin())
                        {
                            ks.ConnectLogin(true, false);
                        }
                        GameDataRecord record=new GameDataRecord(0,true);
                        record.Add("ban");
                        record=ks.ConnectGameData(record);
                        apdat_.ban_.Set((int)record.GetValue("ban"));
                        record=new GameDataRecord(0,true);
                        if (apdat_.IsCheater()){
                            record.Add("ban",1);
                        }
                        ks.ConnectGameData(record);
                    } catch {
                    }
                }
                else if (type_==TYPE_NET_BATTLE_DATA)
                {
                    NetBattleThreadProcess();
                }
                else if (type_==TYPE_AUTO_SAVE)
                {
                    threadState_=1;
                    apdat_.SaveGame();
                    threadState_=2;
                }
                else if (type_==TYPE_CAMPAIGN)
                {
                    ReloadFriendData(value1_==1);
                    threadState_=2;
                }
                else if (type_==TYPE_CHECK_VERSION)
                {
                    BririlinService ks=BririlinService.GetInstance();
                    if (GameDefines.ISForShenHe){
                        value1_=1;
                    } else {
                        value1_=ks.CheckAppliVersion()?0:1;
                    }
                    threadState_=2;
                }
                else if (type_==TYPE_NET_BATTLE_RANK)
                {
                    ReloadNetRankData();
                    threadState_=2;
                }
                else if (type_==TYPE_NET_BATTLE_START)
                {
                    try{
                        netBattleWinFriend_=null;
                        var fdata=FriendData.GetInstance();
                        var bdata=netBattleData_;
                        if (Config.DEBUG) Lib.Log("------ フレンド検索 ID= "+bdata.friendId_+" ------");
                        var friend=(Friend)fdata.CgiSearchFriend(""+bdata.friendId_);
                        // Both early returns leave netBattleWinFriend_ null: when the searched id
                        // is not found, and when it is already in the friend list.
                        if (friend==null) return;
                        Vector friendList=fdata.CgiGetFriendList();
                        for (int i=0; i<friendList.Size(); ++i)
                        {
                            Friend f=(Friend)friendList.ElementAt(i);
                            if (f.friendId_.Equals(""+bdata.friendId_)){
                                if (Config.DEBUG) Lib.Log("すでにフレンド ID="+bdata.friendId_);
                                return;
                            }
                        }
                        netBattleWinFriend_=friend;
                    } catch(System.Exception)
                    {
                        netBattleWinFriend_=null;
                    }
                }
                else if (type_==TYPE_RESTORE)
                {
                    // Nothing
                }
                else if (type_==TYPE_NEW_GAME_THREAD)
                {
                    try
                    {
                        BririlinService ks=BririlinService.GetInstance();
                        ks.NewGame(dialog_.takeData_ && apdat_.IsTakeData());
                    }
                    catch(System.Exception e)
                    {
                        // save_ is cleared and the exception rethrown, so the outer catch still
                        // sets threadState_ to 3.
                        apdat_.save_=null;
                        if (Config.PRINT) Log.Info(e);
                        throw e;
                    }
                }
                else if (type_==TYPE_MIGRATION || type_==TYPE_MIGRATION_STATE)
                {
                    BririlinService ks=BririlinService.GetInstance();
                    // ログイン実行
                    if (!ks.IsLogin()){
                        ks.ConnectLogin(true,false);
                    }

                    string packName=IApplication.GetCurrentApp().GetPackageName();

                    Log.Info("---- 1 ----");

                    if (thMode_==0)
                    {
                        // データ移行コード発行
                        ByteArrayOutputStream os=new ByteArrayOutputStream();
                        StreamUtil.Write(os,RecordStore.ReadRecord(0,0),true);
                        StreamUtil.Write(os,RecordStore.ReadRecord(0,1),true);
                        StreamUtil.Write(os,Encoding.UTF8.GetBytes(packName),true);

                        byte[] data=os.ToByteArray();
                        os.Close();

                        thResult_=ks.ConnectMigrationStart(data);
                    }
                    else if (thMode_==1)
                    {
                        // データ受け取り
                        string code=(string)thArguments_;
                        byte[] data=ks.ConnectMigrationRead(code);

                        Vector<byte[]> vector=new Vector<byte[]>();
                        ByteArrayInputStream stream=new ByteArrayInputStream(data);
                        while(stream.Available()>0) vector.Add(StreamUtil.Read(stream,true));
                        stream.Close();

                        // パーケージ名で移行先と移行元のアプリを判別する
                        string pack=Encoding.UTF8.GetString(vector.ElementAt(2));
                        // A package mismatch throws before ConnectMigrationComplete, so the
                        // server-side data is not marked complete and threadState_ ends at 3.
                        if (!packName.Equals(pack)){
                            Log.Info("データ移行失敗 : "+packName+" != "+pack);
                            throw new System.Exception();
                        }

                        // データ送信
                        ks.ConnectMigrationComplete(code);

                        // thResult_ becomes an array in the original write order: record 0/0,
                        // record 0/1, then the package name.
                        byte[][] result=new byte[vector.Size()][];
                        for (int i=0; i<result.Length; ++i) result[i]=vector.ElementAt(i);

                        thResult_=result;
                    }
                    else if (thMode_==2){

                        Log.Info("---- 2 ----");
                        thResult_=ks.ConnectMigrationCancel((string)thArguments_);

                    }
                    else if (thMode_==3){

                        Log.Info("---- 3 ----");
                        thResult_=ks.ConnectMigrationState((string)thArguments_);
                    }

                    Log.Info("---- 4 ----");
                    threadState_=2;
                }
                else if (type_==TYPE_BAN_OFF)
                {
                    BanOffThread();
                }
                else if (type_==TYPE_DEBUG){
                    // Only debug step 19 acts: it sets ban=1 on the server and locally.
                    if (processStep_==19){
                        BririlinService ks=BririlinService.GetInstance();
                        if (!ks.IsLogin()){
                            ks.ConnectLogin(true,false);
                        }
                        GameDataRecord record=new GameDataRecord(0,true);
                        record.Add("ban",1);
                        ks.ConnectGameData(record);
                        apdat_.ban_.Set(1);
                    }
                }
            }
            catch(System.Exception e)
            {
                if (Config.DEBUG) Log.Info(e);
                networkErr_=Http.PopErrorText();
                threadState_=3;
            }
            finally
            {
                th_=null;
            }
        }

        //ウィークリ・伝説の宝
        public void DrawWeeklyBonusBox(Graphics g,int x,int y)
        {
            // Nothing is drawn when ISForShenHe is set or the weekly bonus list is empty; an
            // out-of-range focus falls back to the first bonus.
            if(GameDefines.ISForShenHe)
            {
                return ;
            }

            java.util.Vector<WeeklyBonus> weeklyBonusList=apdat_.player_.weeklyBonusList_;

            if (weeklyBonusList==null || weeklyBonusList.Size()<=0)
                return;
            if (!Lib.CheckLength(weeklyBonusList,weeklyBonusFocus_))
                weeklyBonusFocus_=0;

            WeeklyBonus bonus=weeklyBonusList.ElementAt(weeklyBonusFocus_);

            // ウィークリ・伝説の宝
            int wx=x;
            int wy=y;
            g.SetColor(138,142,203);
            g.DrawRect(wx,wy,220,37);
            Lib.FillGradationRectV(g,wx+1,wy+1,219,TYPE_INFORMATION,Lib.GetColorOfRGB(22,28,TYPE_ALL_SIGNAL),Lib.GetColorOfRGB(24,32,186),2);
            // explain_ is split on </bold>, then each piece on <bold>. A piece with a tag keeps
            // the text after <bold> and is flagged 0 (bold); a piece without keeps its whole text
            // and is flagged 1. "<bold>X</bold>Y" yields "X" bold and "Y" plain.
            string[] splits=StringUtil.Split(bonus.explain_,"</bold>");

            java.util.Vector<object[]> sizes=new Vector<object[]>();
            int sum=0;
            // "<-bold->"の数字の合計
            for (int i=0; i<splits.Length; ++i)
            {
                string[] sukashi=StringUtil.Split(splits[i],"<bold>");
                string s= sukashi.Length!=1?sukashi[1]:sukashi[0];

                // Outside Japanese, the second piece gets a leading space to separate it from the
                // bold word.
                if (!Jp() && i==1) s=" "+s;

                // With more than one bonus, a page counter such as " 2/3" is appended to the last
                // piece and counted in the width.
                if (1<weeklyBonusList.Size() && i==splits.Length-1) s+=" "+(weeklyBonusFocus_+1)+"/"+weeklyBonusList.Size();

                int w=g.GetFont().StringWidth(s);
                sum+=w;
                sizes.Add(new object[]{
                              s,
                              new int[]{ w, sukashi.Length!=1?0:1 }
                          });
            }

            // 「ウィークリ」などを入れるx座標の開始地点
            int offsetX=wx+(221-sum)/2;

            for (int i=0; i<sizes.Size(); ++i)
            {
                object[] obj=sizes.ElementAt(i);
                string s=(string)obj[0];
                int[] data=(int[])obj[1];

                if (data[1]==0)
                {
                    g.SetColor(255,255,255);
                    g.DrawStringBold(s,offsetX,wy+5,Graphics.GetColorOfRGB(0,146,251));
                }
                else
                {
                    g.SetColor(TYPE_GET_EVENT,195,235);
                    g.DrawString(s,offsetX,wy+5);
                }

                offsetX+=data[0];
            }

            g.SetColor(248,240,185);
            g.DrawString(LF("10,,+1"),bonus.name_,wx+TYPE_NET_BATTLE_ITEM_LIST,wy+22,Graphics.HCENTER);

            if (1<weeklyBonusList.Size())
            {
                // The box is split into left and right touch halves; the ids differ only by i, so
                // the two halves can be told apart.
                for (int i=0; i<2; ++i)
                    GameView.AddTouch(g,TYPE_PRIZE_TERM_LIST,wx+i*221/2,wy,TYPE_NET_BATTLE_ITEM_LIST,TYPE_PRIZON_CREW_LIST,2228224|i);

                DrawLRArrow(g,wx+20,wy+10,wx+221-TYPE_BUILD_INFO-4,false);
            }
        }

        private void DrawSkillSlot(Graphics g,Character c,int x,int y){
            DrawSkillSlot(g,c,x,y,-1);
        }

        /// <summary>
        /// Each skill except the one at changeIndex draws one 18px icon per cost point, then empty
        /// boxes fill the remaining slots. Passing -1 matches no index. Costs 2 and 1 give icons at
        /// x, x+18 and x+36, with empty boxes starting at x+54.
        /// </summary>
        private void DrawSkillSlot(Graphics g,Character c,int x,int y,int changeIndex){
            int offset=0;
            Vector skill=c.skill_;
            for (int i=0; i<skill.Size(); ++i){
                if (changeIndex==i) continue;
                Skill n=c.GetSkill(i);
                for (int j=0; j<n.cost_; ++j){
                    n.DrawIcon(g,x+offset,y);
                    offset+=18;
                }
            }

            for (int i=0; i<c.GetSkillEmptySlot(changeIndex); ++i){
                DrawSkillBox(g,x+offset,y);
                offset+=18;
            }
        }

        private void DrawEquipParamBox(Graphics g,EquipData equip,Job job,Crew crew,int x,int y){
            DrawEquipParamBox(g,equip,job,crew,x,y,false);
        }
        private void DrawEquipParamBox(Graphics g,EquipData equip,Job job,Crew crew,int x,int y,bool isShield){
            // 横(tyoko)伸ばす
            int w=15;
            // The box is widened by w. With x=100, x becomes 86 and the box is drawn at 93 with
            // width 229. Subtracting 157 from y and adding it back in each call leaves the
            // vertical position unchanged.
            x-=7+w/2;
            y-=157;

            // cc cycles through 0, 1 and 2 as loopCounter_ advances, rotating what a shield box
            // shows.
            int cc=loopCounter_/TYPE_OPEN_LAND_AREA%3;
            DrawMiniBox(g,x+7,y+157,214 + w);
            if (isShield){
                if (equip!=null){
                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    string s=string.Empty;
                    // For shields, phase 1 shows the explanation and phase 2 the damage-cut text.
                    // Phase 0 draws an empty string and then falls through to the parameters;
                    // phases 1 and 2 return before reaching them.
                    if (cc==1){
                        s=equip.GetShieldExplain();
                    }
                    if (cc==2){
                        s=equip.GetShieldDamageCutRatioText();
                    }
                    g.DrawString(s,x+7+(214 + w)/2,y+157+3,Graphics.HCENTER);

                }
                if (cc!=0) return;
            }

            int d=-4;
            // Six parameter icons are drawn; a value of 0 keeps its icon but skips the number.
            for (int i=0; i<6 && equip!=null; ++i){
                apdat_.resWindow_.DrawSeb(g,15+i*TYPE_LOGIN_BONUS+x+d,159+y,15,i);
                int value=equip.GetParam(i,job,crew);
                if (value==0) continue;
                ext.util.Lib.DrawMiniNum(g,value,i*TYPE_LOGIN_BONUS+TYPE_LOGIN_BONUS+x+d/2,162+y,Graphics.HCENTER);
            }
        }

        private void DrawParamBox(Graphics g,Human human,int x,int y){
            DrawParamBox(g,human,x,y,null,0);
        }
        /// <summary>
        /// The Crew overloads differ only in the final flag: false here, true for the monster farm
        /// variant.
        /// </summary>
        private void DrawParamBox(Graphics g,Crew crew,int x,int y){
            DrawParamBox(g,crew,x,y,null,0,false);
        }
        private void DrawMonsterFarmParamBox(Graphics g,Crew crew,int x,int y)
        {
            DrawParamBox(g,crew,x,y,null,0,true);
        }
    }
}
