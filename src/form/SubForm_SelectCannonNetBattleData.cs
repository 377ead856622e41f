/*
 * Draws and runs several SubForm screens: a cheer level-up cost box, a numeric choice dialog, the
 * cannon shop, the crew-wide work order and a network battle data step. Each screen has an Init
 * method that sets it up, a Pro method run once per frame that returns true to stay open or the
 * result of Push/Pop, and a Draw method. The Pro method moves between stages through processStep_.
 * The shared fields value1_ to value4_, select_, text_, textAry_ and dialog_ mean different things
 * on each screen. In the network step, queued request modes are run one at a time on a JThread,
 * and the form is polled until th_ is cleared.
 */
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using main;
using ext.util;
using data;
using game;
using java.lang;
using java.util;
using Language = bririlin.unity.util.Language;
using StringEx = java.lang.StringEx;
using JThread = java.lang.JThread;
using JRunnable = java.lang.JRunnable;
using XInt = bririlin.unity.secure.XInt;

namespace form
{
	public partial class SubForm : MyFormBase,JRunnable
	{
		/// <summary>
		/// Lists the items needed to raise cheer stat `type`. When the stat is at its maximum, a
		/// single-row box with a message is drawn instead. Only cost slots with a positive count
		/// are counted, and the box gets 22 px of height for each row that Lib.GetPageMax returns
		/// for that count at two items per row.
		/// </summary>
		void DrawCheerCommandLvUpCostBox(Graphics g , int x , int y , int type , data.Cheer cheer)
		{
			if(cheer.IsLvMax(type)){
				apdat_.DrawSubBox(g , x , y , 240 , 26);
				g.SetColor(255,255,255);
				g.DrawString(Language.TranslateText("これ以上強化できません",true),120,y+7,2);
				return;
			}

			int[] idx = cheer.GetLvUpCost(type);
			int itemNum = 0;
			for(int i = 0 ; i < idx.Length ; i++)
			{
				if(0 < cheer.GetLvUpCostNum(type,i)){
					itemNum ++;
				}
			}
			
			apdat_.DrawSubBox(g , x , y , 240 , 4+22*Lib.GetPageMax(itemNum,2));
			
			for(int i = 0 ; i < idx.Length ; i++)
			{
				int itemUnit = cheer.GetLvUpCostNum(type,i);
				if(itemUnit <= 0){
					continue;
				}
				ItemData item = apdat_.itemList_[idx[i]];
				// chkItem is true when the player holds at least itemUnit of the item, and it
				// picks number style 30 over 28 for the count and its separator.
				bool chkItem = itemUnit <= item.GetNum();
				// Places cells in two columns 117 px apart and rows 22 px apart, using the raw
				// slot index. For example, i=3 gives column 1 and row 1, so cx=x+122 and cy=y+27.
				int cx = x+2+(i%2)*117+3;
				int cy = y+4+(i/2)*22+1;
				item.DrawIcon(g,cx,cy);
				cx += 18;
				g.SetColor(255,255,255);
				g.DrawString(item.name_,cx,cy+2);
				cx += 68;
			
				int number = chkItem ? 30 : 28 ;
				apdat_.resCom_.DrawSeb(g , cx , cy+3 , number , 13 );
				cx += 10;
				apdat_.DrawNumImage(g,number,itemUnit,cx-1,cy+3);
			}
		}
		
		/// <summary>
		/// 何を選択するかというダイアログを表示します。
		/// </summary>
		/// <param name='g'>
		/// drawメソッドから自動的に渡されるGraphicsオブジェクト
		/// </param>
		/// <param name='title'>
		/// タイトル
		/// </param>
		/// <param name='maxNum'>
		/// 最大値
		/// </param>
		/// <param name='decideText'>
		/// 決定ボタンに表示する文字列
		/// </param>
		void SelectBox(Graphics g , string title , int maxNum , string decideText)
		{
			// The origin is saved and reset so the dialog is drawn in screen coordinates. The
			// finally block puts the caller's origin back even if a draw call throws.
			int origx = g.GetOriginX();
			int origy = g.GetOriginY();
			g.SetOrigin(0,0);
			try	{
				Lib.FillAlpha(g,Lib.GetColorOfRGB(0,0,0),0,0,view_.GetGameWidth(),view_.GetGameHeight());
				
				int step = SELECT_BOX_STEP;
				int minstep = step-20;
				int SW = 132;
				// SH works out to 2*step+23, so a step of 30 would give a box 83 px high.
				int SH = 43-step+step*2+minstep;
				DrawSelectBox(g , SW , SH );

				g.SetColor(255,255,255);
				g.DrawString(title , SW/2 , 5 , 2);
				
				FillCommandArea(g,selectY_== 0,17,23+minstep/2,98,16,false,Enter(851968));
				// When Lib.GetNumWidth(maxNum) is above 2, each unit over 2 adds 8 px to dif. A
				// width of 4 gives dif 16, which moves the max number right and widens the arrow
				// span.
				int maxHeadW = Lib.GetNumWidth(maxNum);
				
				int dif = 0;
				if(2 < maxHeadW){
					dif = 8*(maxHeadW-2);
				}
				
				// The left/right arrows appear only while row 0, the count row, has focus.
				// selectX_ is the current count drawn against maxNum.
				if(selectY_ == 0){
					DrawLRArrow(g,15-dif/2-2,31+minstep/2,101+dif+2);
				}
				apdat_.DrawNumImage(g,30,selectX_,54,26+minstep/2,0,4);
				apdat_.resCom_.DrawSeb(g , 63,26+minstep/2,30,16);
				apdat_.DrawNumImage(g,30,maxNum,93+dif,26+minstep/2,0,4);
				
				// The extra glyph after the maximum is drawn only in Japanese.
				if(Jp()){
					apdat_.resCom_.DrawSeb(g , 96+dif , 26+minstep/2 , 30 , 22);
				}
				g.SetColor(206,233,255);
				g.FillRect(16,41+minstep,100,20+minstep);
				FillCommandArea(g,selectY_== 1,17,22+step+1+minstep/2,98,16,Drug(851969));
				DrawCommandString(g,selectY_== 1,decideText,SW/2,25+step+minstep/2,2,AppData.COLOR_FONT_BLACK);
			}
			finally{
				g.SetOrigin(origx,origy);
			}
		}
		/// <summary>
		/// Sets cannon id 0 and the currently equipped cannon to buy_ 0. ProSelectCannon sends buy_
		/// 0 cannons to the equip/upgrade menu and buy_ 1 cannons to the purchase menu.
		/// </summary>
		private void InitSelectCannon()
		{
			SetShopFukidashi(Language.TranslateText("いらっしゃい",true));
			//大砲選択の処理
			Cannon current = apdat_.player_.GetCannon();
			for(int i = 0 ; i < apdat_.cannonList_.Length ; i++)
			{
				Cannon c = apdat_.cannonList_[i];
				if(c.id_ == 0){
					c.buy_ = 0;
				}
				if(current != null && current.id_ == c.id_){
					c.buy_ = 0;
				}
			}
			
			// The last command is dropped when cheer battle is not enabled. DrawSelectCannon reads
			// entries 1 and 2 without a check, so textAry_ needs at least three entries.
			textAry_ = new string[apdat_.player_.CheerBattleEnable()?CANNON_COMMAND_LIST.Length:CANNON_COMMAND_LIST.Length-1];
			for(int i = 0 ; i < textAry_.Length ; i ++)
			{
				textAry_[i] = CANNON_COMMAND_LIST[i];
			}
		}
		
		private bool ProSelectCannon()
		{	
			formMan_.DrawAllForms();
			// While event 20 is running, the shop does no input handling for that frame.
			if(apdat_.eventList_[20].ExeEvent()){
				return true;
			}
			// A non-empty text_ stays on screen until value1_ has counted past 20 frames. Then the
			// counter is reset and text_ is cleared.
			if(text_ != null && 0 < StringEx.Length(text_)){
				value1_++;
				if(20 < (int)value1_){
					value1_ = (XInt)0;
					text_ = null;
				}
			}
			// Stage 0 is the cannon list. Pressing action on id 0 unequips at once by setting
			// cannonID_ to 0. On other cannons it opens the purchase menu (stage 1) or the
			// equip/upgrade menu (stage 2), and value3_ is reset as that menu's cursor.
			if(processStep_ == 0){
				SetSoftLabel(19,3);
				SlipScrollControl(apdat_.cannonList_.Length,3,54);
				if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
					if(!Lib.CheckLength(apdat_.cannonList_,select_)){
						return true;
					}
					Cannon c = apdat_.cannonList_[select_];
					Ship s = apdat_.player_.currentShip_.GetShip();
					int current = s.cannonID_;
					value3_ = (XInt)0;
					if(c.id_ == 0){
						s.cannonID_ = 0;
					}
					else if(c.buy_ == 1){
						processStep_ = 1;
					}
					else if(c.buy_ == 0){
						processStep_ = 2;
					}
				}
				else if(apdat_.IsPushSoftLabel(3)){
					return Pop();
				}
				else if(apdat_.IsPushSoftLabel(19)){
					// Soft label 19 toggles value4_ between 0 and 1, and it is passed to
					// DrawCannonListSelectBox as a display mode.
					value4_ = (XInt)(((int)value4_+1)%2);
				}
			}
			else if(processStep_ == 1){
				SetSoftLabel(0,3);
				if(canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN)){
					value3_ = (XInt)(((int)value3_+1)%2);
				}
				if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
					if((int)value3_ == 0){
						Cannon buyc = apdat_.cannonList_[select_];
						if(apdat_.player_.GetMoney() < (int)buyc.price_){
							SetShopFukidashi(Language.TranslateText("お金がたりないよ",true));
						}
						else{
							// On a successful purchase the price is deducted, the cannon is
							// equipped on the current ship, and it is marked buy_ 0 so later
							// visits treat it as owned.
							apdat_.player_.AddMoney(2 ,-(int)buyc.price_);
							apdat_.player_.currentShip_.GetShip().cannonID_ = buyc.id_;
							buyc.buy_ = 0;
							SetShopFukidashi(Language.TranslateText("まいどー",true));
							processStep_ = 0;
						}
					}
					else{
						processStep_ = 0;
					}
				}
				else if(apdat_.IsPushSoftLabel(3)){
					processStep_ = 0;
				}
			}
			else if(processStep_ == 2){
				// The confirmation dialog pushed below is read on the first frame after it closes.
				// Result 0, the first button, applies the upgrade.
				if(dialog_ != null){
					int resultCheck = dialog_.result_;
					dialog_ = null;
					if(resultCheck == 0){
						Cannon c2 = apdat_.cannonList_[select_];
						// Menu row 0 is equip, so row n maps to stat index n-1.
						int idx = (int)value3_-1;
						apdat_.player_.AddMoney(2,-c2.GetLvUpPrice(idx));
						// The state is read before stateLv_ is incremented, so CreateCannonLvUp
						// gets both the old value and the raised level.
						int chkState = c2.GetState(idx);
						c2.stateLv_[idx] ++;
						return Push(CreateCannonLvUp(c2,idx,chkState));
					}
				}
				int size = textAry_.Length;
				if(canvas_.CheckKeyRepeat(Def.KY_UP)){
					// The cursor wraps around. With size 4, pressing up at row 0 gives (0-1+4)%4 =
					// 3.
					value3_ = (XInt)(((int)value3_-1+size)%size);
				}
				if(canvas_.CheckKeyRepeat(Def.KY_DOWN)){
					value3_ = (XInt)(((int)value3_+1+size)%size);
				}
				if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
					Cannon c = apdat_.cannonList_[select_];
					if((int)value3_ == 0){
						Ship s = apdat_.player_.currentShip_.GetShip();
						s.cannonID_ = c.id_;
						processStep_ = 0;
					}
					else{
						int price = c.GetLvUpPrice((int)value3_-1);
						// Pressing action on a maxed stat has no effect. The draw code shows the
						// maxed message for that row.
						if(c.IsStateMax((int)value3_-1)){
							//なにもしない
						}
						else if(apdat_.player_.GetMoney() < price){
							SetShopFukidashi(Language.TranslateText("お金がたりないよ",true));
						}
						else{
							dialog_ = MakeDialog(LT("<0>を強化します",Cannon.STATE_LIST[(int)value3_-1]),BUTTONSTR_HAI_IIE);
							return Push(dialog_);
						}

					}
				}
				else if(apdat_.IsPushSoftLabel(3)){
					processStep_ = 0;
				}
			}
			return true;
		}
		private void DrawSelectCannon(Graphics g)
		{
			// Touch scrolling and row click areas are registered only in stage 0, so the list is
			// frozen while a sub-menu is open.
			apdat_.DrawWindow(g,229,182,0,WINDOW_OFFSET_Y-24,Language.TranslateText("大砲の取り変え",true),true,true);
			apdat_.resWindow_.DrawSeb(g,30,15,22,0);
			
			if(text_ != null && 0 < StringEx.Length(text_)){
				apdat_.resCom_.DrawSeb(g,32,-4,91);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(text_,120,-2,2);
			}
			Cannon[] clist = apdat_.cannonList_;
			bool chkSlipState = processStep_ == 0;
			if(chkSlipState){
				AddTouchSlipScroll(g,6,19,223,162,54,clist.Length,4);
				DrawSlipScroll(g,220,19,161,clist.Length,4);
			
			}
			g.SetClip(6,19,223,162);
			// Draws four rows starting at scrollValue_, 54 px apart and shifted by camY_. This
			// lets a partly scrolled row show at the edge of the clip.
			for(int i = scrollValue_ ; i < scrollValue_+3+1 && i < clist.Length ; i ++)
			{
				int cx,cy;
				cx = 6;
				cy = 18 + (i*54+1)-(int)camY_;
				DrawCannonListSelectBox(g,cx,cy,clist[i],(int)value4_);
				if(chkSlipState){
					AddTouchSlipClick(g,cx+57,cy,154,55,131072|i);
				}
				if(i == select_){
					if(chkSlipState){
						// The selection frame is five nested rectangles, each shrinking by 1 px
						// per side. Rings 1 and 2 use the lighter colour.
						for(int j = 0 ; j < 5 ; j ++)
						{
							int color = Graphics.GetColorOfRGB(126,255,3);
							if(j == 1 || j == 2)
							{
								color = Graphics.GetColorOfRGB(226,255,77);
							}
							g.SetColor(color);
							g.DrawRect(cx+57+j,cy+j-1,154-j*2-1,55-j*2-1);	
						}
						apdat_.resCom_.DrawSeb(g,cx+213,cy+27+1,3);
					}
				}
			}
			g.ClearClip();
			DrawMiniBox(g,7,181,214);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			string item = Language.TranslateText("※ 海賊船同士のﾊﾞﾄﾙに使用 ※",true);
			bool flag = true;
			// The footer note switches every 40 frames. The job line is drawn only together with
			// the pirate-battle note, which is shown when flag is true.
			if(loopCounter_/40%2 == 0){
				item = Language.TranslateText("※ 声援ﾊﾞﾄﾙに使用 ※",true);
				flag = false;
			}
			g.DrawString(item,114,185,2);
			if(flag){
				DrawMiniBox(g,7,201,214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(Language.TranslateText("職業:<co=255,0,0>狙撃手</co>が使用します",true),114,205,2);
			}
			if(processStep_ == 1){
				string[] ss = new string[]{Language.TranslateText("購入する",true),Language.TranslateText("戻る",true)};
				Cannon c = apdat_.cannonList_[select_];
				DrawSubCommandBox(g,c.name_,ss,(int)value3_,1048576);
			}
			else if(processStep_ == 2){
				string[] ss = new string[textAry_.Length];
				Cannon c = apdat_.cannonList_[select_];
				ss[0] = textAry_[0];
				// Each upgrade row shows its stat's current value after a separator. The separator
				// has a trailing space outside Japanese, and the fourth row is filled only when
				// textAry_ has it.
				ss[1] = textAry_[1]+(Jp()?":":": ")+c.GetState(0);
				ss[2] = textAry_[2]+(Jp()?":":": ")+c.GetState(1);
				if(Lib.CheckLength(textAry_,3)){
					ss[3] = textAry_[3]+(Jp()?":":": ")+c.GetState(2);
				}
				int orgy = WINDOW_OFFSET_Y;
				// WINDOW_OFFSET_Y is raised 12 px only for this call and then restored. r gives
				// the box's x, y, width and height, which are used to place the info box under it.
				WINDOW_OFFSET_Y -= 12;
				int[] r = DrawSubCommandBox(g,c.name_,ss,(int)value3_,1048576,null,null,1);
				
				WINDOW_OFFSET_Y = orgy;
				string txt = null;
				// The info line changes with the cursor row: a change message for row 0, the maxed
				// message, or the upgrade cost drawn in red when the player's money is below it.
				if((int)value3_ == 0){
					txt = LT("<0>に変更します",c.name_);
				}
				else if(c.IsStateMax((int)value3_-1)){
					txt = Language.TranslateText("これ以上強化できません",true);
				}
				else{
					txt = Language.TranslateText("改造費  ",true);
					int needMoney = c.GetLvUpPrice((int)value3_-1);
					if(!Jp()){
						txt += " ";
					}
					if(apdat_.player_.GetMoney() < needMoney){
						txt += "<co=255,0,0>"+AppData.CommaSeparate(needMoney)+"</co>"+"G";
					}
					else{
						txt += "<co=30,30,30>"+AppData.CommaSeparate(needMoney)+"</co>"+"G";
					}
				}
				
				g.SetOrigin(r[0],r[1]);
				DrawMiniBox(g,(r[2]-214)/2,r[3]+2,214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(txt,(r[2]-214)/2+107,r[3]+5,2);
			}
		}
		private void InitAllSignal()
		{
			// Starts event 161 when the crew order screen opens.
			apdat_.eventList_[161].ExeEvent();
		}
		private bool ProAllSignal()
		{	
			formMan_.DrawAllForms();

			// Stage 0 chooses between all-crew (0) and individual (1). Choosing all-crew copies
			// the current allWorkFlag_ into value2_ as a bit mask to edit. Choosing individual
			// sets allWorkEnable_ to 1 and closes.
			if(processStep_ == 0){
				if(canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN)){
					value3_ = (XInt)(((int)value3_+1)%2);
				}
				if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
					if((int)value3_ == 0){
						value2_ = (XInt)apdat_.player_.allWorkFlag_;
						processStep_ = 1;
					}
					else{
						apdat_.player_.allWorkEnable_ = 1;
						apdat_.AddPopup(Language.TranslateText("号令! 個別行動開始!",true));
						apdat_.eventList_[111].ExeEvent();
						return Pop();
					}
				}
				else if(apdat_.IsPushSoftLabel(3)){
					return Pop();
				}
			}
			else if(processStep_ == 1){
				// This handles the reply from the back-confirmation dialog. A result of 0 returns
				// to stage 0 and drops the edited mask, because value2_ is copied again on the
				// next entry.
				if(dialog_ != null){
					int resultCheck = dialog_.result_;
					dialog_ = null;
					if(resultCheck == 0){
						processStep_ = 0;
					}
					return true;
				}
				// There is one row per crew work plus a final confirm row, so value1_ equal to the
				// list length means confirm.
				int size = Human.CREW_WORK_LIST.Length+1;
				if(canvas_.CheckKeyRepeat(Def.KY_UP)){
					value1_ = (XInt)(((int)value1_-1+size)%size);
				}
				if(canvas_.CheckKeyRepeat(Def.KY_DOWN)){
					value1_ = (XInt)(((int)value1_+1+size)%size);
				}
				if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
					if(Lib.CheckLength(Human.CREW_WORK_LIST,(int)value1_)){
						// Column 1 of the work entry holds its bit index. Pressing action toggles
						// that bit in value2_.
						int type = ((JInteger)Human.CREW_WORK_LIST[(int)value1_][1]).IntValue();
						if(ext.util.Lib.BitCheck((int)value2_,type)){
							value2_ = (XInt)ext.util.Lib.BitOFF((int)value2_,type);
						}
						else{
							value2_ = (XInt)ext.util.Lib.BitON((int)value2_,type);
						}
					}
					else{
						// Confirming saves the mask and sets allWorkEnable_ to 0, which selects
						// all-crew mode.
						apdat_.player_.allWorkFlag_ = (int)value2_;
						apdat_.player_.allWorkEnable_ = 0;
						apdat_.AddPopup(Language.TranslateText("号令! 全体行動開始!",true));
						apdat_.eventList_[111].ExeEvent();
						return Pop();
					}
				}
				else if(apdat_.IsPushSoftLabel(3)){
					dialog_ = MakeDialog(Language.TranslateText("変更せずに戻りますか",true),BUTTONSTR_HAI_IIE);
					return Push(dialog_);
				}
			}
			return true;
		}
		private void DrawAllSignal(Graphics g)
		{
			if(processStep_ == 0){
				string[] ss = new string[]{Language.TranslateText("全体行動",true),Language.TranslateText("個別行動",true)};
				// cfg gets 1 for each option that is not the current allWorkEnable_ mode. With
				// allWorkEnable_ 0, cfg is {0,1}.
				sbyte[] cfg = new sbyte[]{(apdat_.player_.allWorkEnable_ != 0?(sbyte)1:(sbyte)0),(apdat_.player_.allWorkEnable_ != 1?(sbyte)1:(sbyte)0)};
				int[] r = DrawSubCommandBox(g,Language.TranslateText("役割の号令",true),ss,(int)value3_,1048576,cfg);
				int x = r[0];
				int y = r[1]+r[3];
				int w = r[2];
				string[] cc = new string[]{Language.TranslateText("全員が同じ役割で行動します",true),Language.TranslateText("個別設定した役割で行動します",true)};
				DrawMiniBox(g,x+(w-214)/2,y+4,214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(cc[(int)value3_],x+(w)/2,y+8,2);
			}
			else{
				DrawSubCommandAllCrewCheckBox(g,Language.TranslateText("全員の行動選択",true),(int)value2_,(int)value1_,917504);
			}
		}

		/// <summary>
		/// インターネット対戦データを返すメソッド
		/// </summary>
		/// <returns>
		/// インターネット対戦データ
		/// </returns>
		/// <param name='mode'>
		/// int値(UpdateNetBattle()を参照)
		/// </param>
		public static SubForm CreateNetBattleData(int mode){
			return CreateNetBattleData(mode,null,string.Empty);
		}
		
		/// <summary>
		/// インターネット対戦データを返すメソッド
		/// </summary>
		/// <returns>
		/// インターネット対戦データ
		/// </returns>
		/// <param name='mode'>
		/// int値(UpdateNetBattle()を参照)
		/// </param>
		public static SubForm CreateNetBattleData(int mode , string ID){
			return CreateNetBattleData(mode,null,ID);
		}
		
		/// <summary>
		/// インターネット対戦データを返すメソッド
		/// </summary>
		/// <returns>
		/// インターネット対戦データ
		/// </returns>
		/// <param name='mode'>
		/// int値(UpdateNetBattle()を参照)
		/// </param>
		public static SubForm CreateNetBattleData(int mode , int[] info){
			return CreateNetBattleData(mode,info,string.Empty);
		}
		
		/// <summary>
		/// インターネット対戦データを返すメソッド
		/// </summary>
		/// <returns>
		/// インターネット対戦データ
		/// </returns>
		/// <param name='mode'>
		/// int値(UpdateNetBattle()を参照)
		/// </param>
		public static SubForm CreateNetBattleData(int mode , int[] info , string ID){
			// mode is stored in value1_, info in list1_ and ID in text_. InitNetBattleData turns
			// mode into a request queue and then reuses value1_.
			SubForm f = new SubForm(TYPE_NET_BATTLE_DATA);
			f.value1_ = (XInt)mode;
			f.list1_ = info;
			f.text_ = ID;
			return f;
		}
		private void InitNetBattleData()
		{
			// Builds the queue ary1_ of request modes. Mode 0 queues 1 then 2, and modes 1 to 4
			// and 6 queue themselves. Mode 5 also queues itself and sets stage -1 so a local
			// replay result is recorded first. Any other mode leaves the queue empty, so the form
			// closes at once with result_ 0.
			ary1_ = new Vector();
			if((int)value1_ == 0 || (int)value1_ == 1){
				ary1_.Add(new int[]{1});	
			}
			if((int)value1_ == 0 || (int)value1_ == 2){
				ary1_.Add(new int[]{2});
			}
			if((int)value1_ == 3){
				ary1_.Add(new int[]{3});
			}
			if((int)value1_ == 4){
				ary1_.Add(new int[]{4});
			}
			if((int)value1_ == 5){
				processStep_ = -1;
				ary1_.Add(new int[]{5});
			}
			if((int)value1_ == 6)
			{
				ary1_.Add(new int[]{6});
			}
			value1_ = (XInt)0;
		}
	
		private bool ProNetBattleData()
		{
			// result_ is 1 by default. It is set to 0 only when every queued request has finished.
			result_ = 1;
			if(apdat_.IsCheater())
			{
				return Pop();
				
			}
			formMan_.DrawAllForms();
			if(processStep_ == -1)
			{
				processStep_ = 0;
				int data = -1;
				if(Lib.CheckLength(ary1_,0)){
					data = ((int[])ary1_.ElementAt(0))[0];
				}
				// For a replay result, list1_[0] of 0 means the player's own replay and list1_[1]
				// of 0 means a win. The opponent record is the friend data, or netBattleData_ for
				// the player's own replay, and it gets the opposite outcome. Battle experience is
				// added only for a win on the player's own replay.
				if(data == 5 && list1_ != null){
					bool isMyReplay = list1_[0] == 0;
					bool iswin = list1_[1] == 0;
					int myLv = list1_[2];
					int flk = list1_[3];
					NetBattleData temp;
					if(!isMyReplay){
						temp = apdat_.player_.netManager_.friendData_;
					}
					else{
						temp = apdat_.netBattleData_;
					}
					if(iswin){
						apdat_.player_.netManager_.localBattleWin_ ++;
						temp.localLose_ ++;
						if(isMyReplay){
							apdat_.player_.netManager_.netBattleExp_ ++;
						}
					}
					else{
						apdat_.player_.netManager_.localBattleLose_ ++;
						temp.localWin_ ++;
					}
					return apdat_.AutoSave();
				}
			}
			else if(processStep_ == 0){
				// Each queued mode runs on a JThread with this form as its runnable. select_ steps
				// through the queue until it passes the end.
				if(Lib.CheckLength(ary1_,select_)){
					mode_ = ((int[])ary1_.ElementAt(select_))[0];
					th_ = new JThread(this);
					th_.Start();
					processStep_ = 1;
				}
				else{
					result_ = 0;
					return Pop();
				}
			}
			else if(processStep_ == 1){
				// The form waits while th_ is non-null. threadState_ 3 logs networkErr_, pops this
				// form and shows the error dialog. threadState_ 2 moves on to the next queued
				// mode.
				if(th_ == null){
					if(threadState_ == 3){
						if(bririlin.common.cfg.Config.PRINT)
						{
							Lib.Log(networkErr_);
						}
						result_ = 1;
						Pop();
						return Push(MakeDialog(networkErr_));
					}
					else if(threadState_ == 2){
						select_ ++;
						processStep_ = 0;
						// After a mode 3 request, any bonus medals are added as research points,
						// saved and logged, and the bonus form is pushed. After a mode 6 request,
						// list1_ is removed from the send info and the game is saved.
						if(mode_ == 3 && 0 < apdat_.player_.netManager_.GetNetBattleBonusMedal()){
							apdat_.player_.AddResearchPoint(3,1,apdat_.player_.netManager_.GetNetBattleBonusMedal());
							apdat_.AutoSave();
							Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData("0" , apdat_.player_.netManager_.GetNetBattleBonusMedal()+"" , apdat_.GetMedal()+"", "SFGetNetBattleBonusMedal" , "1");
							return Push(new SubForm(TYPE_NET_BATTLE_BONUS));
						}
						else if(mode_ == 6)
						{
							apdat_.player_.netManager_.RemoveSendInfo(list1_);
							apdat_.AutoSave();
						}
					}					
				}
			}
			return true;
		}
		private void DrawNetBattleData(Graphics g)
		{
			// Draws the "connecting" indicator, animated by loopCounter_, while requests run.
			DrawConnect(g,Language.TranslateText("通信中",true),loopCounter_);
		}
	}
}
