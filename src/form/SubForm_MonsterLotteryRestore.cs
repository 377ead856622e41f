/*
 * Runs several SubForm screens, each as an Init/Pro/Draw trio: the Pro method is called once per
 * frame, changes fields and returns the result of Push, Pop or a form change (otherwise true), and
 * the Draw method renders from those same fields. The monster lottery moves through processStep_ 0
 * to 7: pay medals, animate the window, pick an egg, crack it, then keep or rename the monster.
 * The medal history shows either the coin sets gathered by InitMedalHistory2 or the coin log, on
 * two pages. The new-game and migration screens start a JThread, then poll th_ and threadState_ on
 * later frames; ThreadStart and ThreadInterrupt manage that thread.
 */
using ext.util;
using game;
using data;
using ext;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.io;
using bririlin.unity.secure;
using bririlin.unity.system;
using form.panel;
using surface;
using JLib = java.lang;
using System;
using mycom = system.coin;
using miui = system.billing.ui;
using system;
using System.Collections.Generic;
using Assets.MonkeyScript;
using JEncoding = System.Text.Encoding;

namespace form
{
	public partial class SubForm : MyFormBase,java.lang.JRunnable
	{
		private bool ProMonsterLottery()
		{
			// Redraws the forms underneath first, so the lottery is shown over the current scene
			// every frame.
			formMan_.DrawAllForms();

			// The soft label is offered only in step 0; that is the only step where pressing it
			// pops the form.
			SetSoftLabel(0, processStep_ != 0 ? 0 : 3);

			// Once step 6 sets value2_ to 1, it grows by one every frame from here.
			// DrawMonsterLottery turns it into 256 per frame, capped at 4096.
			if(value2_!=0){
				value2_++;
			}

			// result_ stays 1 unless the monster is accepted in step 7, which sets it to 0 just
			// before popping.
			result_ = 1;
			if(processStep_ == 0)
			{
//				処理0 ガチャ開始を待つ
				if( canvas_.CheckKeyPulse(MyCanvas.KEY_ENTER) )
				{
					// Either failed check pushes a dialog and leaves processStep_ at 0, so nothing
					// is charged: first medals against the cost, then room on the farm.
					int cost = GetLotteryCost();
					if(apdat_.player_.GetResearchPoint(game.Player.RP_IDX_MEDAL) < cost){
						return Push(game.Player.CreateLowCostDialog(2,cost));
					}else if(!apdat_.player_.IsAddFarmMonster()){
						return Push(MakeDialog(Language.TranslateText("ﾓﾝｽﾀｰ牧場が一杯です")));
					}

					// Medals are taken only after both checks pass. AutoSave then persists the
					// payment together with lotteryStep_ 1.
					apdat_.player_.AddResearchPoint(0, game.Player.RP_IDX_MEDAL, -cost);

					MonkeyGameLog.SendPlayerCoinData(0+"",cost+"",apdat_.GetMedal()+"","SFMONSTER_LOTTERY_PRO_PAY","2");

					
					// Resets the player's lottery state before marking step 1. Later steps read
					// lotteryList_ and lotteryIndex_ from the player.
					apdat_.player_.InitLotteryState();
					apdat_.player_.lotteryStep_ = 1;


					BririlinBase ks = BririlinBase.GetInstance();
					ks.AccessCounter(0, "lottery");

					apdat_.AutoSave();
					processStep_ = 1;
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if(processStep_ == 1)
			{
				// Egg index 2 starts highlighted when selection opens in step 4.
				select_ = 2;
				processStep_ = 2;
			}
			else if(processStep_ == 2)
			{
				// Step 2 counts frame_ down until it goes negative, then clamps it to 0. Step 3
				// counts up to the last frame of resWindow_.seb[23]. The Draw method shows that
				// seb at frame_, so the window animates back, then forward.
				frame_ -- ;
				if(frame_ < 0 )
				{
					frame_ = 0;
					processStep_ = 3;
				}
			}
			else if(processStep_ == 3)
			{
				frame_ ++ ;
				if(apdat_.resWindow_.seb[23].GetMaxFrame() -1 < frame_ )
				{
					frame_ = apdat_.resWindow_.seb[23].GetMaxFrame() -1 ;
					processStep_ = 4;
				}
			}
			else if(processStep_ == 4)
			{
				// Selection wraps both ways. With 3 eggs and select_ 0, UP gives (0-1+3)%3 = 2;
				// from 2, RIGHT gives (2+1+3)%3 = 0.
				int max_item_num = apdat_.player_.lotteryList_.Length;
				if( canvas_.CheckKeyRepeat(MyCanvas.UP) )
				{
					select_ = (select_ -1 + max_item_num ) % max_item_num ;
				}

				if( canvas_.CheckKeyRepeat(Def.KY_RIGHT) )
				{
					select_ = (select_ +1 + max_item_num ) % max_item_num  ;
				}

				if( canvas_.CheckKeyPulse(MyCanvas.KEY_ENTER) )
				{
//					框を閉じて演出へ移行
					apdat_.player_.lotteryStep_ = 2;
					// The chosen index is saved with lotteryStep_ 2 before the crack animation
					// starts.
					apdat_.player_.lotteryIndex_ = select_ ;
					apdat_.AutoSave();

					processStep_ = 5;
				}
			}
			else if(processStep_ == 5)
			{
				// Step 5 waits until value1_ passes TYPE_BUILD_INFO frames while the egg cracks,
				// then plays sound 35 and restarts the counter for step 6.
				value1_++; 
				if(TYPE_BUILD_INFO < value1_ )
				{
					apdat_.PlaySe(35);
					value1_ = 0;
					processStep_ = 6;
				}
			}
			else if(processStep_ == 6)
			{
				value1_ ++;
				// When value1_ reaches 2, value2_ becomes 1 and starts counting at the top of
				// ProMonsterLottery. From that point the Draw method shows the monster instead of
				// the egg.
				if(value1_ ==2){
					value2_++;
				}
				// Step 6 lasts the item-drop effect length plus 10 frames. For a 20-frame effect
				// it ends when value1_ passes 29. It then takes the model's name as the default
				// nickname and sets the jingle.
				if(apdat_.GetEffectMaxFrame(game.GameConstants.EFFECT_ITEM_DROP) +10-1 < value1_)
				{
					text_=apdat_.enemyModelList_[apdat_.player_.lotteryList_[apdat_.player_.lotteryIndex_]].name_;
					jingle_ = 28;
					value1_ = 0;
					processStep_ = 7;
				}
			}
			else if(processStep_ == 7 )
			{
				if( canvas_.CheckKeyPulse(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN) )
				{
					// value3_ toggles between keep (0) and rename (1). An UP pulse and a DOWN
					// repeat both flip it.
					value3_ = (value3_+1) % 2 ;
				}

				if( canvas_.CheckKeyPulse(MyCanvas.KEY_ENTER) )
				{
					if(0==value3_){
						int enemy_id = apdat_.player_.lotteryList_[apdat_.player_.lotteryIndex_];

						// Builds the monster from the chosen enemy model with the given 50 and 2,
						// marks the model as newly found, and applies the nickname held in text_.
						game.Monster person = new game.Monster(apdat_.enemyModelList_[enemy_id],50,2);	
						apdat_.enemyModelList_[enemy_id].newFind_ = 1;
						person.Evolutioned();

						person.SetName(text_);

						apdat_.player_.AddFarmMonster(person);

						// The lottery state is cleared and saved only after the monster is on the
						// farm.
						apdat_.player_.InitLotteryState();
						apdat_.AutoSave();
						
						result_  = 0;
						return Pop();
					}
					else if(1==value3_)
					{
						// Soft labels are blanked before the text panel opens. The name may be up
						// to maxNum*2 = 12 characters.
						SetSoftLabel("","");
						canvas_.UpdateSoftLabel();
						int maxNum = 6;
						string label = Language.TranslateText("仲間の名前");
						string defaultText = text_;
						MainPanel mainPanel = new MainPanel( label ,defaultText ,maxNum*2 );
						// A null name means the entry was cancelled. A name with a banned word
						// pushes a message and keeps the old text_. Either way the screen stays in
						// step 7.
						mainPanel.Show( canvas_ , delegate(string name){
							if(name!=null){
								
								data.StreamingData ps=data.StreamingData.GetInstance();
								if(ps.CheckIfHaveBanWord(name)){
									Push("不可使用禁用词，请重试");
								}else{
									text_ =  name;
								}
							}
						});
						return true;
					}
				}
			}
			return true;
		}

		private void DrawMonsterLottery(bririlin.unity.ui.Graphics g)
		{
			Lib.SetCenterOrigin(g);

			// The header box and title; during egg selection the title switches to its prompt
			// text.
			apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
			g.SetColor(255,255,255);
			string ms=Language.TranslateText("モンスターおみくじ");
			if(processStep_ == 4){
				ms=Language.TranslateText("たまごを選んでね");
			}
			g.DrawString(ms,	120 , 46,Graphics.HCENTER);
			resEvent_.DrawSeb(g,0,82,0,0);

			// Steps 0 to 2 show the resident figure with a speech balloon; steps 3 to 7 show the
			// row of eggs.
			if( processStep_ == 0 || processStep_ == 1 || processStep_ == 2  )
			{
				apdat_.residentList_[13].Draw(g,TYPE_BATTLE_OPTION,155);
				string  message= Language.TranslateText("何が出るかな？");
				data.Balloon.DrawFukidashi(g,  -g.GetFont(null).StringWidth(message) , TYPE_BATTLE_OPTION , TYPE_NEW_GAME_THREAD , -4 , -4 );
				g.SetColor( main.AppData.COLOR_FONT_BLACK );
				g.DrawString( message ,	120 , 107 , Graphics.HCENTER);
			}

			if(processStep_ == 3 || processStep_ == 4 
				|| processStep_ == 5 || processStep_ == 6 || processStep_ == 7)
			{
				for(int i = 0;i<apdat_.player_.lotteryList_.Length;i++){
					// Eggs sit TYPE_VISIT_CITY_EVENT apart starting at x 32. Odd-numbered eggs sit
					// 12 pixels lower (i%2*12).
					int x = 32+i*TYPE_VISIT_CITY_EVENT;
					int y = i%2*12+TYPE_SURVEY_CLEAR+TYPE_SUGOROKU_ITEM-6;

					data.EnemyModel em=apdat_.enemyModelList_[apdat_.player_.lotteryList_[i]];
					// The egg colour index is 6 by default and 1 for evoRank_ 1. It becomes 7 for
					// evoRank_ 2 or for models that fail IsBirth, and that later check wins.
					int colIdx=6;
					if(em.evoRank_==1){
						colIdx=1;
					}
					if(em.evoRank_==2 || !em.IsBirth()){
						colIdx = 7;
					}

					if(select_ == i ){
						if(processStep_ == 5)
						{
							// The crack frame is value1_/10, clamped to the last frame. For
							// example, value1_ 35 gives frame 3.
							int animFrame =  value1_/10;
							if(apdat_.resEgg_.seb[game.Egg.ANIM_CRACK].GetMaxFrame()-1<animFrame){
								animFrame = apdat_.resEgg_.seb[game.Egg.ANIM_CRACK].GetMaxFrame()-1;
							}

							game.Egg.DrawEgg(g,x,y,colIdx,game.Egg.ANIM_CRACK,animFrame); 

						}else if(processStep_ == 6){
							if(value1_<=2){
								game.Egg.DrawEgg(g,x,y,colIdx,game.Egg.ANIM_CRACK,
									apdat_.resEgg_.seb[game.Egg.ANIM_CRACK].GetMaxFrame()-1); 
							}else{
								// st rises 256 per value2_ step up to 4096 and is passed through
								// Lib.Bezier as the third argument of em.Draw.
								int st=256*value2_;
								if(4096<st){
									st = 4096;
								}


								em.Draw(g,x,y,Lib.Bezier(0, -100, 0, st), 3,0);
							}

							Lib.DrawScaleSeb(g,apdat_.resEffect_,x,y,game.GameConstants.EFFECT_ITEM_DROP,value1_,2);
						}else if(processStep_ == 7){
							em.Draw(g,x,y,0, 3,0);
							
						}else{
							game.Egg.DrawEgg(g,x,y,colIdx,game.Egg.ANIM_IDLING,0); 
						}
					}else{
						game.Egg.DrawEgg(g,x,y,colIdx,game.Egg.ANIM_IDLING,0); 
					}


					g.SetColor(30,30,255);

					g.DrawStringBold( data.EnemyModel.SIZE_STR[em.size_]  ,	x-12+2+2,y-8,bririlin.unity.ui.Graphics.GetColorOfRGB(255,255,255) );
					data.EnemyModel.DrawIcon(g,x,y-8,em.attribute_);

					if(processStep_ == 4 ){
						// Touch regions of 30x40 above each egg exist only while choosing. Each id
						// combines 131072 with the egg index.
						surface.GameView.AddTouch( g , 31 , x -15 ,y -40 , 30 , 40 ,131072|i );
						if(i==select_){
							apdat_.resCom_.DrawSeb(g,x,y-40+(loopCounter_/2)%4,Graphics.HCENTER);
						}
					}
				}
			}

			// The window seb is drawn every frame at frame_, the value that steps 2 and 3 animate.
			apdat_.resWindow_.DrawSeb( g  , 0 , 82 , 23 , frame_ );

			if( processStep_ == 0 )
			{
				// Uses the same comparison as step 0 of ProMonsterLottery: the cost is drawn in
				// colour 30, or 28 when medals are short.
				int cost = GetLotteryCost();
				int col = 30;
				if(apdat_.player_.GetResearchPoint(game.Player.RP_IDX_MEDAL) < cost){
					col = 28;
				}

				DrawExButton(g,"",bririlin.unity.ui.Graphics.GetColorOfRGB(255,255,255),120,176,2,true,20);
				g.DrawString(Language.TranslateText("卵を選択"),108,184,Graphics.HCENTER);

				apdat_.resCom_.DrawSeb(g,132,182,44,1);
				apdat_.DrawNumImage(g,col,cost,148,184);




			}else if(processStep_ == 4){
				DrawExButton(g,Language.TranslateText("孵化する"),  bririlin.unity.ui.Graphics.GetColorOfRGB(255,255,255),120,176,2,true,20);
			}
			else if(processStep_ == 7)
			{
				apdat_.DrawSubBox(g, 13, 165, 213, TYPE_EGG_LIST);
				g.SetColor(255,255,255);
				g.DrawString( LT("",text_),		120 ,170,Graphics.HCENTER);

				// Two command rows 24 pixels apart. The row equal to value3_ is highlighted: row 0
				// keeps the name, row 1 renames, matching step 7.
				for( int i = 0 ; i < 2 ; i ++ )
				{
					FillCommandArea(g, i == value3_ ,
					                TYPE_ADD_SHIP_SIZE,
									185 + i*24 - 6 +12,
					                155,
									16,
					                Drug(MyCanvas.KEY_ENTER|i));
					g.SetColor(255,255,255);
					g.DrawString( 
					             i!=0?Language.TranslateText("名前を変えちゃう"):Language.TranslateText("よろしく") ,
					             119 ,
					             187 + i*24- 6 +12,
					             Graphics.HCENTER);
				}
			}
		}


		private void InitMedalHistory2()
		{
			// Collects every coin set except those with ItemId -1 into ary1_. value1_ sums their
			// Num, and value2_ sums provision plus bonus; page 0 shows the two as value1_/value2_.
			// Both totals are added to the current field values.
			mycom.MyCoin cms=mycom.MyCoin.GetInstance();
			system.billing.MyBilling bill=system.billing.MyBilling.GetInstance();

			List<mycom.ui.CoinSet > al=cms.GetCoinList();
			ary1_=new java.util.Vector();
			for(int i=0;i<al.Count;i++){
				mycom.ui.CoinSet cs=al[i];
				if(cs.ItemId==-1)continue;
				miui.BillingItem item=bill.GetItem(cs.ItemId);
				value1_ += cs.Num;
				value2_ += (item.GetProvisionValue()+cs.GetBonusValue());
				ary1_.Add(al[i]);
			}
		}

		private bool ProMedalHistory2()
		{
			// page_ flips between 0 and 1. A change of page resets the selection and the scroll.
			int pbk=page_;
			if( canvas_.CheckKeyRepeat(MyCanvas.UP))
			{
				page_ = (page_ -1 + 2 ) % 2;
			}else if(canvas_.CheckKeyRepeat(Def.KY_RIGHT)){
				page_ = (page_ +1 + 2 ) % 2;
			}
			if(pbk!=page_){
				select_=scrollValue_=0;
			}
			// The 7 and 18 match the Draw loop's visible row count and its 18-pixel row spacing.
			if(page_==0){
				SlipScrollControl(ary1_.Size(),7,18);
			}else{
				SlipScrollControl(mycom.MyCoin.GetInstance().GetLog().Count,7,18);
			}
			SetSoftLabel(0, 3);

			

			if( apdat_.IsPushSoftLabel( 3 ) )
			{
				return Pop();
			}

			// This soft label replaces the history with a RestoreForm: Pop first, then Push.
			if(apdat_.IsPushSoftLabel( TYPE_OPEN_QUEST ) )
			{
				Pop();
				return Push(new system.form.RestoreForm(this));
				
			}
			return true;
		}

		private void DrawMedalHistory2(bririlin.unity.ui.Graphics g)
		{
			String title=page_==0?LT("ﾒﾀﾞﾙの購入履歴"):LT("ﾒﾀﾞﾙの増減状況");
			int[] w = DrawWindow(g, 
			                     218,
			                     PARAM_BOX_W, 
			                     system.BririlinText.LT(title),
			                     9,
			                     24,
			                     21,
			                     WNDFLAG_BOX,page_,Graphics.HCENTER );

			int x=w[WNDRET_BOX_LEFT]+10;
			int y=GetBoxHeaderY(w[WNDRET_BOX_TOP]);

			g.SetColor(60,100,200);

			// Log rows are shown newest first: row i reads list[Count-1-i].
			List<mycom.ui.CoinLogRecord> list=mycom.MyCoin.GetInstance().GetLog();
			int num = 0;
			if(page_==0){
				g.SetColor(60,100,200);
				g.DrawString("合計",w[WNDRET_BOX_LEFT]+10,y );
				g.SetColor(30,30,30);
				g.DrawString(value1_+"/"+value2_+(En()?"":"枚"),
					w[WNDRET_BOX_LEFT]+TYPE_BUILD_INFO,y);
			
				g.SetColor(60,100,200);
				g.DrawString(BririlinText.LT("購入日"),w[WNDRET_BOX_RIGHT]-10,y,Graphics.RIGHT);
				num=ary1_.Size();
			}else{
				g.SetColor(60,100,200);
				g.DrawString("直近のﾒﾀﾞﾙの取得・使用履歴",109,y,Graphics.HCENTER);
				num=list.Count;
			}

			system.billing.MyBilling bill=system.billing.MyBilling.GetInstance();
			mycom.MyCoin cms=mycom.MyCoin.GetInstance();
			// Today's date is kept in ymd so that log rows from today can show a time instead of a
			// date.
			int[] ymd=Lib.ArrayCopy(apdat_.GetCalendar2());

			int sx=w[WNDRET_BOX_LEFT];
			int sy=w[WNDRET_BOX_TOP];
			int sw=w[WNDRET_BOX_WIDTH];
			int sh=w[WNDRET_BOX_HEIGHT];

			AddTouchSlipScroll(g, sx, sy, sw, sh,18, num,8);
			DrawSlipScroll(g,211,TYPE_WHARF_BLOCK_LV_LIMIT,TYPE_BATTLE_OPTION , num,8);

			g.SetClip(sx-10,sy, sw + 20, sh - 4);

			// Draws rows scrollValue_ through scrollValue_+7, so one partial row is visible,
			// offset by camY_ and clipped to the box.
			for(int i=scrollValue_ ; i < scrollValue_ +7+1;i++){
				if(i>= num)break;

				y = w[WNDRET_BOX_TOP]+9 + (i*18) -(int)camY_;
				if(select_==i){
					g.SetColor( main.AppData.COLOR_SELECT_BG );
					g.FillRect( x-1 , y -1 , w[WNDRET_BOX_RIGHT]-10 -x +2 , 14 );
				}
				AddTouchSlipClick(g, x-1 , y-1 , w[WNDRET_BOX_RIGHT]-10 -x +2 , 14,131072|i,false);

				if(page_==0){

					mycom.ui.CoinSet ks=(mycom.ui.CoinSet)ary1_.ElementAt(i);
					miui.BillingItem item=bill.GetItem(ks.ItemId);

					// Sets that are expired or have Num of 0 or less are drawn grey; the selected
					// row uses the selection colour instead.
					int col=(ks.Expiration || ks.Num<=0 ?bririlin.unity.ui.Graphics.GetColorOfRGB(128,128,128):bririlin.unity.ui.Graphics.GetColorOfRGB(30,30,30));
					col = ( select_ != i ? col : main.AppData.COLOR_SELECT_TEXT );
					g.SetColor(col);
					DrawMedalIcon(g,w[WNDRET_LEFT]+20,y-2);

					// The item name must contain a "|": the medal text goes between its two
					// halves. Provision 100 with bonus 20 gives ss[0] + " 100+20" + ss[1].
					String[] ss=	bririlin.unity.util.StringUtil.Split(item.GetName(),"|");

					int xx=w[WNDRET_LEFT]+20+18;
					String medal=""+item.GetProvisionValue();
					int bonus=ks.GetBonusValue();
					if(0<bonus){
						medal+="+"+bonus;
					}
					g.DrawString(LF("10,,+1"),ss[0]+" "+medal+ss[1],xx,y,Graphics.LEFT);

					// PurchaseTime is in seconds. It is cast to long before multiplying by 1000,
					// so the millisecond value cannot overflow int.
					int[] ns=apdat_.GetCalendar2((long)ks.PurchaseTime*1000,false);
					g.DrawString(ns[0]+"/"+Format(ns[1],2,'0')+"/"+Format(ns[2],2,'0'),w[WNDRET_BOX_RIGHT]-10,y,Graphics.RIGHT);
				}else{
					mycom.ui.CoinLogRecord r0g=list[list.Count-1-i];

					int col=bririlin.unity.ui.Graphics.GetColorOfRGB(30,30,30);
					col = ( select_ != i ? col : main.AppData.COLOR_SELECT_TEXT );
					// Rows where the medal count went down are drawn red; this overrides the
					// selection colour.
					if(r0g.Before>r0g.After){
						col=bririlin.unity.ui.Graphics.GetColorOfRGB(255,0,0);
					}
					g.SetColor(col);

					int[] ns=apdat_.GetCalendar2((long)r0g.Time,false);
					// Entries from today show hour:minute (ns[4], ns[5]); older ones show
					// month/day.
					if(ymd[0]==ns[0] && ymd[1]==ns[1] && ymd[2]==ns[2]){
						g.DrawString(LF("10,,+1"),Format(ns[4],2)+":"+Format(ns[5],2,'0'),x,y);
					}else{
						g.DrawString(LF("10,,+1"),Format(ns[1],2)+"/"+Format(ns[2],2,'0'),x,y);
					}
					g.DrawString(LF("10,,+1"),mycom.MyCoin.MEDAL_ADD_LIST[r0g.Type],x+TYPE_BUILD_INFO,y);
					int xx=w[WNDRET_BOX_RIGHT]-TYPE_JOB_MASTER;
					DrawMedalIcon(g,xx-1,y-2);
					g.DrawString(r0g.Before+"⇒"+r0g.After,xx+14,y);
				}

				if(select_==i){
					apdat_.resCom_.DrawSeb(g,x-10,y+6,Graphics.RIGHT);
				}
			}
			g.ClearClip();
			y = GetBoxFooterY(w[WNDRET_BOX_BOTTOM]);
			if(page_==0){
				if(ary1_.Size()==0){
					g.SetColor(60,100,200);
					g.DrawString(LT("履歴はありません"),120,y,Graphics.HCENTER);
				}
			}else{
				// The footer of page 1 shows the paid coin total.
				int total=cms.GetPayCoin();
				g.SetColor(60,100,200);
				g.DrawString("有料",w[MyFormBase.WNDRET_BOX_LEFT]+15,y);
				g.SetColor(30,30,30);
				g.DrawString(total+(En()?"":" 枚"),105,y,Graphics.RIGHT);
			}
		}

		private void DrawMedalIcon(Graphics g,int x,int y){
			apdat_.resCom_.DrawSeb(g,x,y,44,1);
		}

		public static SubForm CreateRestore(bool fundSettlement=false,SubForm form=null)
		{
			return null;
		}

		private void InitRestore()
		{
		}

		private bool ProRestore()
		{
			return true;
		}

		private void DrawRestore(bririlin.unity.ui.Graphics g)
		{
		}

		public static SubForm CreateNewGameThread(int selectSave ,SubForm form)
		{
			// Keeps the calling form in dialog_ and the save slot in value1_. ProNewGameThread
			// later reads the names, take data, start mode and values from that form.
			SubForm sbf = new SubForm(TYPE_NEW_GAME_THREAD);
			sbf.dialog_ = form;
			sbf.value1_ = selectSave;

			return sbf;
		}

		private void InitNewGameThread()
		{
		}

		private bool ProNewGameThread()
		{
			// Step 0 starts the worker with this form as its runnable. Later frames wait until th_
			// is null.
			if(processStep_ == 0){
				th_ = new java.lang.JThread( this );
				th_.Start();
				processStep_ = 1;
			} else if (th_ == null){
				// The form pops itself before showing the error dialog, or before the current form
				// is changed.
				Pop();
				if(threadState_ == 3)
				{
					return Push(MakeDialog( LT( "ゲーム開始に失敗しました")));
				}
				try{
					apdat_.NewGame((int)value1_, dialog_.textAry_[0] ,
						dialog_.textAry_[1], dialog_.takeData_ ,dialog_.startMode_ , (int)(dialog_.value2_) ,(int)(dialog_.value1_));
				}catch(System.Exception ex){
					// If NewGame throws, save_ is cleared and the error is logged and shown.
					apdat_.save_ = null;
					bririlin.unity.util.Log.Info( ex );
					return Push(MakeDialog( LT( "ゲーム開始に失敗しました") ));
				}

				// On success a new GameForm replaces the current form.
				apdat_.frmGame_ = new form.GameForm();
				return formMan_.ChangeCurrentForm(apdat_.frmGame_);
			}
			return true;
		}

		private void DrawNewGameThread(bririlin.unity.ui.Graphics g)
		{
			DrawConnect(g ,Language.TranslateText("通信中") , loopCounter_);
		}

		private void InitGetTapJoy()
		{}

		private bool ProGetTapJoy()
		{
			// The form pops at once. Pending points in sysSave_.ints[24] are granted only when the
			// bottom form is a GameForm. The counter is zeroed before SaveGame, so the points
			// cannot be granted twice.
			Pop();
			Log.Info("[ ProGetTapJoy : 1 ]");
			Log.Info("[ form : "+formMan_.GetCurrentForm()+" ]");
			if(formMan_.GetForm(0) is GameForm)
			{
				bririlin.unity.util.Log.Info("[ ProGetTapJoy : 2 ]");
				if(0 < apdat_.sysSave_.ints[ 24 ])
				{
					bririlin.unity.util.Log.Info("[ ProGetTapJoy : 3 ]");
					int point = apdat_.sysSave_.ints[ 24 ];
					int[] reward = {11,1,point};
					Push(CretateGetEvent(reward, false, 1));
					
					apdat_.AddMedal(point, GameHistory.TYPE_TAP_JOY);

					apdat_.sysSave_.ints[ 24 ] = 0;
					apdat_.SaveGame();

					MonkeyGameLog.SendPlayerCoinData(GameHistory.TYPE_TAP_JOY+"",point+"",apdat_.GetMedal()+"","SFGetTapJoy",1+"");
				}
			}
			return true;
		}

		private void DrawGetTapJoy(bririlin.unity.ui.Graphics g)
		{}

		public void ThreadStart(int thMode, object arg)
		{
			// Any running thread is stopped before the new one starts. threadState_ is set to 1
			// before Start, so pollers such as step 1 of ProMigration see the work as busy.
			SetSoftLabel(0,0);
			
			ThreadInterrupt(); 

			thException_ = null;

			thMode_ = thMode;
			threadState_ = 1;
			thArguments_ = arg;
			th_ = new java.lang.JThread(this);
			th_.Start();
		}

		public void ThreadInterrupt()
		{
			// Interrupts the thread, then waits for th_ to become null, up to 10 sleeps of 100 ms
			// (about one second). After that it returns even if th_ is still set. Exceptions are
			// ignored.
			try
			{
				 if (th_ != null)
				 {
					th_.Interrupt();
				 }
			}
			catch (System.Exception)
			{
			}

			int count = 0 ;
		 	while (th_ != null)
		 	{
		 		try
		 		{
		 			java.lang.JThread.Sleep(100);
				}
				catch(System.Exception)
				{
				}

		 		count ++;
		 		if(10<=count)
		 		{
		 			break;
		 		}
			}
		}

		
		private void InitMigration()
		{}

		private bool ProMigration()
		{
			if(processStep_ == 0 )
			{
				// A confirmation dialog pushed on an earlier frame is read here once. Result 0
				// starts thread mode 0.
				if(dialog_ != null ){

					int result = dialog_.result_;
					dialog_ = null;

					if(result == 0){
						processStep_ = 1;
						ThreadStart(0 , null);
						return true;
					}
				}

				if( canvas_.CheckKeyRepeat( Def.KY_UP ) )
				{
					select_ = ( select_ - 1 +2 )%2;
				}
				if( canvas_.CheckKeyRepeat( Def.KY_DOWN ) )
				{
					select_ = ( select_ + 1 +2 )%2;
				}

				if( canvas_.CheckKeyPulse( MyCanvas.KEY_ENTER ))
				{
					if(select_==0){
						String message = LT( "ゲームデータの移行を始めます" );
						dialog_ = MakeDialog( message , BUTTONSTR_HAI_IIE );
						return Push( dialog_ );
					}else{
						// The data-code option accepts up to 12 characters. A code with no banned
						// word starts thread mode 1 with the code as its argument.
						int maxSize=12;
						String message = LT( "ﾃﾞｰﾀｺｰﾄﾞを入力して下さい" );
						MainPanel mainPanel = new MainPanel( message , "" , maxSize );
						mainPanel.Show( canvas_ , delegate(String code){
							if(code!=null){
								data.StreamingData ps=data.StreamingData.GetInstance();
								if(ps.CheckIfHaveBanWord(code)){
									Push("不可使用禁用词，请重试");
								}else{
									processStep_ = 1;
									ThreadStart(1 , code);
								}
							}
						});
						return true;
					}
				}

				if( apdat_.IsPushSoftLabel( 3 ) )
				{
					return Pop();
				}
			}
			else if(processStep_ == 1 )
			{
				// Step 1 waits while threadState_ is 1. A state of 3 pops the form and reports the
				// communication failure.
				if(threadState_ == 1)
				{
					return true;
				}
				else if(threadState_ == 3)
				{
					Pop();
					return Push(MakeDialog( Language.TranslateText( "通信に失敗しました") ));
				}

				// Mode 0 stores the string result in strs[8] and resets ints[29].
				if(thMode_ == 0){
					apdat_.sysSave_.ints [29]=0;
					apdat_.sysSave_.strs[8]=(string)thResult_;
					apdat_.SaveSystem();
					return Pop();

				}else if(thMode_ == 1)
				{
					// Mode 1 writes two byte arrays as records 0 and 1, reloads the system data,
					// stops two sounds, reboots through the service, and switches to the boot form
					// with migrationReboot_ set.
					byte[][] saveDatas=(byte[][])thResult_;
					RecordStore.WriteRecord(0 , 0 , saveDatas[0] );
					RecordStore.WriteRecord(0 , 1 , saveDatas[1] );

					apdat_.LoadSystem(null);

					bririlin.unity.ui.Dialog dlg = new bririlin.unity.ui.Dialog( 0 , LT( "完了") );
					dlg.SetText(LT( "データの移行が完了しました。\nアプリを再起動します" ));
					dlg.Show();

					apdat_.resSound_.sound[3].Stop();
					apdat_.resSound_.sound[4].Stop();
					system.BririlinService.GetInstance().Reboot();
					apdat_.PlayBgm(-1);
					apdat_.frmBoot_.migrationReboot_ = true;
					return formMan_.ChangeCurrentForm(apdat_.frmBoot_);
				}else if(thMode_ == 2 || thMode_ == 3)
				{
					// Modes 2 and 3 store the integer result in ints[29], saving only when it
					// changed. The step stays at 1.
					int authorized=(int)thResult_;
					if(authorized != apdat_.sysSave_.ints[29]){
						apdat_.sysSave_.ints[29] = authorized;
						apdat_.SaveSystem();
					}
				}
			}

			return true;
		}
	}
}
