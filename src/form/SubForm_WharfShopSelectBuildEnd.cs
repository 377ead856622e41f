/*
 * Draws and runs several wharf screens: a carousel for picking a block to build (with a
 * confirmation overlay in processStep_ 2), the action menu for an existing wharf area, and a
 * slide-in notice window that serves six modes. Static factories create a SubForm with a type
 * constant and fill wharfArea_, mode_, object_ or ary2_. The matching Init, Pro and Draw methods
 * then read those fields. The shop menu's option codes live in list1_, which InitWharfShopSelect
 * fills and both ProWharfShopSelect and DrawWharfShopSelect index through select_. Dialog answers
 * are dispatched by the dialog_.mode_ value set just before the dialog is pushed.
 */
namespace form
{
	using Balloon = data.Balloon;
	using System;
	using data;
	using main;
	using java.lang;
	using game;
	using surface;
	using java.util;
	using bririlin.unity.graph;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using ext.util;
	using Assets.MonkeyScript;

    public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// 作ってあるブロックを表示する
		/// </summary>
		/// <param name="g"></param>
		private void DrawBuildWharfBlock(Graphics g)
		{
			// Steps other than 2 draw the window as interactive; in step 2 the confirmation
			// overlay below takes the input focus.
			bool isSelectMode = !(processStep_ == 2);
			// The title shows a 1-based position; for example, select_ 0 among 5 blocks reads
			// "1/5".
			DrawWindowBase(g, LIST_WINDOW_W, LIST_WINDOW_H, 0, WINDOW_OFFSET_Y, Language.TranslateText("島に建築する ", true)+(select_+1) + "/" + ary1_.Size(), 8, isSelectMode);
			
			g.SetClip(2, 22, 225, 80);
			resEvent_.DrawSeb(g, 0, 22, 0);
			
			int move = 0;
			if(value1_ != 0){
				// While value1_ is nonzero, all cards slide one card width (101 px) opposite to
				// its sign, eased by frame_ over 3 steps.
				move = Graph.Easing(0, (value1_ > 0) ? -101 : 101, 3, frame_, 8);
			}

			 bool new_sale = apdat_.player_.CheckWeeklyBonus(7);
			// Draws five card slots at offsets -2..2 around select_, each clipped to the viewing
			// strip.
			for(int i=-2; i<3; i++){
				g.SetClip(2, 22, 225, 80);
				// With too few blocks for a left offset, the slot uses the positive offset
				// instead; for example, size 2 at i=-2 gives d=2.
				int d = (ary1_.Size() - 1 >= Math.Abs(i)) ? i : Math.Abs(i);
				// Adding Size() keeps the operand non-negative so the index wraps; for example,
				// size 5, select_ 0, d=-1 gives n=4, the last block.
				int n = (select_ + ary1_.Size() + d) % ary1_.Size();
			    // The x position is 17 + i*101 + move, and only the centred card is highlighted,
			    // and only while the carousel is at rest.
			    _drawBuildBox(g, 17 + i * 101 + move, 24, (WharfBlock)ary1_.ElementAt(n), (n == select_) && (value1_ == 0), new_sale);
			}
			
			// The touch area covers only the centre card, sized from the bounding rect of window
			// sprite 31.
			if(isSelectMode && value1_ == 0){
				int[] rect = apdat_.resWindow_.seb[31].GetBoundingRect();
				GameView.AddTouch(g, 4, 17, 24, rect[2], rect[3]);
			}
			
			g.ClearClip();

			if(isSelectMode){
				DrawLRArrow(g, 113, 24, 45);
			}
			
			
			//港の奴ら＆住民表示
			apdat_.jobList_[11].DrawSample(g,0, 213, 45,34, loopCounter_ % apdat_.resBody_.seb[34].GetMaxFrame());
			crew_.Draw(g, 175, 45, 0, 39, loopCounter_ % apdat_.resBody_.seb[39].GetMaxFrame());
			//ヘルプメッセージ
			WharfBlock wb = (WharfBlock)ary1_.ElementAt(select_);
			// A positive value2_ with value3_ set shows that balloon; otherwise the balloon counts
			// built areas of the same shopType_ plus one for this build. For example, two existing
			// bars shows 3.
			if(0 < value2_ && value3_ != -1){
				Balloon.DrawFukidashi(g, (int)value3_, 175, 54);
			}else{
				
				int count = 0;
				for(int i=0;i<ary2_.Size();i++)
					if(((WharfArea)ary2_.ElementAt(i)).GetBlock().shopType_ == wb.shopType_)
						count++;
				count++;
				// The layout flag is 0 for Japanese, 2 for simplified or traditional Chinese, and
				// 1 for other languages.
				int lf =(Jp()) ? 0 : ((main.AppData.isSC()||main.AppData.isTC()) ? 2 : 1);
				Balloon.DrawFukidashiValue(g, 27, 175, 54, count, 30,lf);
				
			}
			
			
			apdat_.DrawSubBox(g, 8, 129, 213, 65);
			
			g.SetColor(255, 255, 255);
			g.DrawString(wb.name_, 114, 115, Graphics.HCENTER);
			g.DrawString(wb.explain_, 114, 141, Graphics.HCENTER);
			
			
			if(processStep_ == 2){
				g.SetOrigin(0, 0);
				FillFullAlpha(g);
				
				// Row codes are 0 time, 1 crew count, 2 cost and 3 confirm; the crew row appears
				// only when ary3_ holds someone.
				int[] list = null;
				if(0 < ary3_.Size()){
					list = new int[]{
						0,
						1,
						2,
						3
					};
				}else{
					list = new int[]{
						0,
						2,
						3
					};
				}
				
				// The box grows 20 px per row: 3 rows give 83, 4 rows give 103.
				int height = 25 + list.Length * 20 - 2;
				DrawSelectBox(g, 142, height);
				
				WharfBlock Wharf = (WharfBlock)ary1_.ElementAt(select_);
				g.SetColor(255, 255, 255);
				g.DrawString(LF("10,,+1"), LT("<0>の建築", Wharf.name_), 71, 5, Graphics.HCENTER);
				
				for(int i=0; i<list.Length; i++){
					int ey = 25 + i * 20;
					if(list[i] == 0){
						g.SetColor(main.AppData.COLOR_FONT_BLACK);
						g.DrawString(LF("10,,+1"), LT("所要(分)"), 19, ey);
						// Each crew member in value5_ removes 30*60 from the total. For example,
						// buildTime_ 120 with 2 crew gives 7200-3600=3600, drawn as 60:00.
						int buildTime = (int)Wharf.buildTime_ * 60 - (int)value5_ * 60 * 30;
						// The floor keeps the display at 1:00 when the crew cut the time to zero
						// or below.
						if(buildTime <= 0) buildTime = 60;// 最低でも1分
						apdat_.DrawNumImage(g, 26, (buildTime / 60), 100, ey+1, 0,4);
						apdat_.resCom_.DrawSeb(g, 105, ey+1, 26, 10);
						apdat_.DrawNumImage(g, 26, StringUtil.FormatString(""+(buildTime % 60), 2, '0'), 120, ey+1, 0, 4);
					}else if(list[i] == 1){
						// value4_ is the overlay cursor: 0 on the crew row, 1 on the confirm row.
						FillCommandArea(g, value4_ == 0, 17, ey -2, 142, 15, false, Enter(1114112));
						if(value4_ == 0){
							DrawLRArrow(g, 11, ey+6, 48);
						}
						if(Jp()){
							DrawCommandString(g, (value4_ == 0), LT("派遣人数"), 19, ey, 0, AppData.COLOR_FONT_BLACK);
						}else{
							DrawCommandStringE(LF("10,,+1"),g, (value4_ == 0), LT("派遣人数"), 19, ey, 0, AppData.COLOR_FONT_BLACK);
						}
						
						// For non-Japanese text the numbers shift 10 px right to make room for the
						// longer label.
						int offset = (Jp()) ? 0 : 10;
						apdat_.DrawNumImage(g, 30, value5_, 110+offset, ey+1, 0,4);
						apdat_.resCom_.DrawSeb(g, (110+offset), ey, 30, 16);
						apdat_.DrawNumImage(g, 30, ary3_.Size(), 122+offset, ey+1, 0,4);
						if(Jp())
							apdat_.resCom_.DrawSeb(g, 116, ey+2, 30, 21);
					}else if(list[i] == 2){
						// Cost grows linearly with crew; for example, base 500, buildSpeedCost_
						// 100 and 3 crew cost 800.
						int cost = Wharf.GetBuildCost() + (int)Wharf.buildSpeedCost_ * (int)value5_;
						g.SetColor(AppData.COLOR_FONT_BLACK);
						g.DrawString(LF("10,,+1"), LT("建築費"), 19, ey);
						Lib.DrawMoney(g, cost, 124, ey, 4, 1);
					}else if(list[i] == 3){
						g.SetColor(206, 233, 255);
						g.FillRect(16, ey-4, 110, 18);
						FillCommandArea(g, value4_ == 1, 17, ey -2, 142, 15, Slist(1114113, 0));
						DrawCommandString(g, value4_ == 1, Language.TranslateText("決定", true), 20, ey, 2, AppData.COLOR_FONT_BLACK);
					}
				}
				
				String mes = Language.TranslateText("職業｢大工｣派遣で早く完成できる", true);
				// The hint box is the text width plus 16, centred in the 142 px overlay.
				int smesW = g.GetFont(null).StringWidth(mes) + 16;
				DrawMiniBox(g, (142 - smesW) / 2, 80, smesW);
				
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(mes, 71, 114, Graphics.HCENTER);
				
			}
			
		}

		/// <summary>
		/// Draws one carousel card at x, dimming unselected cards through a render mode that is
		/// reset at the end.
		/// </summary>
		private void _drawBuildBox(Graphics g, int x, int y, WharfBlock block, bool select, bool sale) {
			if(!select){
				g.SetRenderMode(0, 144, 0);
			}
			apdat_.resWindow_.DrawSeb(g, x, y, 31);
			int cX = x;
			int cW = 122;
			// For a card partly left of the screen, the clip starts at 0 and narrows; for example,
			// x=-84 leaves cW=38.
			if(x < 0){	//左側にいったら
				cX = 0;
				cW = cW + x;
			}else if(223 < (x + cW)){	//右側にいったら
				// For a card past the right edge, the width is trimmed instead; for example, x=119
				// gives cW=122+119-223+21=39.
				cW = cW + x- 223 + 21; 		// 21はこがある突起部分
			}
			
			// A card fully off screen draws only its frame; its contents and clip are skipped.
			if(0 < cW){
				g.ClipRect(cX+5,y+5,cW,67, true);
				block.Draw(g, x + 7, y + 20);
				// Drawing the card visibly resets newDelete_ to 0.
				block.newDelete_ = 0;
				if(block.new_ == 0){
					apdat_.resCom_.DrawSeb(g, x + 5, y + 5, 13);
				}
				apdat_.DrawNumImage(g, 30, block.num_, x + 112, y + 5, 0,4);
				// Digit count plus one, at 8 px each, places the icon just left of the number; for
				// example, num_ 12 puts it 24 px left.
				int numW = (Lib.GetNumWidth(block.num_)+1) * 8;
				apdat_.resCom_.DrawSeb(g, x + 112 - numW - 1, y + 5+1, 30, 13);
				int lvUpCost = block.GetBuildCost();
				// An unaffordable cost is passed to the number drawer as a negative value.
				if(apdat_.player_.GetMoney() < lvUpCost){
					lvUpCost = - lvUpCost;
				}
				ext.util.Lib.DrawCommaNum(g, lvUpCost, x+31, y+38, Graphics.HCENTER, 1, 0, 1);
				// The sale badge appears only on the centred, selected card.
				if(select){
					if(sale){
						apdat_.resGame_.DrawSeb(g, x+31, y+38-20, 40);
					}
				}
				g.ClearClip();
			}
			if(!select){
				g.SetRenderMode();
			}
		}
		
		
		public static SubForm CreateWharfShopSelect(WharfArea area){
			SubForm ret = new SubForm(TYPE_WHARF_SHOP_SELECT);
			ret.wharfArea_ = area;
			return ret;
		}
		
		
		/// <summary>
		/// Builds the menu codes in display order: 3 (close) for shopType_ 9, otherwise 0 (enter);
		/// then 1 when isUnLock_ is 1 and event flag 7 is set; then 2 when destruct_ is 0.
		/// </summary>
		private void InitWharfShopSelect(){
			Vector v = new Vector();
			if(wharfArea_.GetBlock().shopType_ == 9){
				v.AddElement(new int[]{
					3	//「日替わり掲示板」
				});
			}else{
				v.AddElement(new int[]{0});	//「出る」
			}
			if(wharfArea_.GetBlock().isUnLock_ == 1 && apdat_.player_.CheckEventFlag(7)){
				v.AddElement(new int[]{1});	//「LV上限UP」
			}
			if(wharfArea_.GetBlock().destruct_ == 0){
				v.AddElement(new int[]{2});	// 撤去する
			}

		
			// Flattens the one-element arrays into list1_, which select_ indexes in both the Pro
			// and Draw methods.
			list1_ = new int[v.Size()];
			for(int i=0;i<list1_.Length;i++){
				list1_[i] = ((int[])v.ElementAt(i))[0];
			}
			SetEvent(5);
		}
		private bool ProWharfShopSelect(){
			// A returned dialog is read once and dialog_ is cleared, so its result acts on only
			// one frame.
			if(dialog_ != null){
				int res = dialog_.result_;
				int mode = dialog_.mode_;
				dialog_ = null;
				if(res == 0){
					// Unlock deducts unLockPrice_, clears isUnLock_ and replaces this form with
					// the level-limit form.
					if(mode == 0){//unlock
						apdat_.player_.AddMoney(2, -(int)wharfArea_.GetBlock().unLockPrice_);
						wharfArea_.GetBlock().isUnLock_ = 0;
						Pop();
						return Push(CreateWharfBlockLvLimit(wharfArea_));
					}else if(mode == 1){
						// Removal deducts REMOVE_BUILD_COST as research points, destroys the area,
						// logs the coin data and closes.
						apdat_.player_.AddResearchPoint(0, 1, - (int)REMOVE_BUILD_COST);
						wharfArea_.Destruct();
						MonkeyGameLog.SendPlayerCoinData(0 + "", REMOVE_BUILD_COST + "", apdat_.GetMedal() + "", "subProWharfShopSelect", "2");
						return Pop();
					}
				}
			}
			// An area still under construction closes the menu and runs event 9 with the name and
			// remaining time, separated by a tab; the Draw method skips drawing in the same case.
			if(wharfArea_.isBuild_ == 0){
				Pop();
				String ev = wharfArea_.GetBlock().name_ + "\t" + wharfArea_.GetbuildTimeStr();
				apdat_.eventList_[9].ExeEvent(ev);
				return true;
			}
			
			if(canvas_.CheckKeyRepeat(Def.KY_UP)){
				// Up and down wrap around; for example, select_ 0 in a 3-item list moves up to 2.
				select_ = (select_ + list1_.Length - 1) % list1_.Length;
			}
			if(canvas_.CheckKeyRepeat(Def.KY_DOWN)){
				select_ = (select_ + list1_.Length + 1) % list1_.Length;
			}
			
			if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
				if(list1_[select_] == 0){
					int shopType = wharfArea_.GetBlock().shopType_;
					// The menu pops itself before pushing the shop, so an unmatched type such as 9
					// just closes it and returns true.
					Pop();
					switch(shopType)
					{
						case 0:
							return Push(CreateWharfShopBar(wharfArea_));
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 1:
							return Push(CreateWharfItem(wharfArea_));
						case 8:
							return Push(new SubForm(TYPE_WHARF_SMITH));
						case 10:
							// When ISForShenHe is true, the || short-circuits and returns true
							// without opening sugoroku.
							return GameDefines.ISForShenHe || Push(new SubForm(TYPE_SUGOROKU));
						case 7:
							return Push(CreateWharfShopEgg(wharfArea_));
						case 11:
							return Push(CreatePrizonShop());
						case 13:
							return Push(new SubForm(TYPE_SOFUKO_SHOP));
						case 12:
							return Push(CreateBririlinShop(wharfArea_));
						default:
							break;
					}
				}else if(list1_[select_] == 2){
					// The research-point balance is checked before any confirmation; a shortfall
					// shows the low-cost dialog instead.
					if(apdat_.player_.GetResearchPoint(1) < (int)REMOVE_BUILD_COST) {
						return Push(game.Player.CreateLowCostDialog(2, (int)REMOVE_BUILD_COST));
					}else{
						dialog_ = MakeDialog(LT("<0>を\n撤去しますか", wharfArea_.GetBlock().name_),  BUTTONSTR_HAI_IIE);
						dialog_.mode_ = 1;
					return Push(dialog_);
					}
				}else if(list1_[select_] == 1){
					// A shortfall runs the shared not-enough-money event and keeps the menu open.
					if(apdat_.player_.GetMoney() < (int)wharfArea_.GetBlock().unLockPrice_){
						apdat_.eventList_[common.CommonEvent.NOT_HAVE_MONEY_EVENT].ExeEvent();
						return true;
					}
					dialog_ = MakeDialog(LT("<0>の\nレベル上限をアップしますか", wharfArea_.GetBlock().name_),  BUTTONSTR_HAI_IIE);
					dialog_.mode_ = 0;
					return Push(dialog_);
				}else if(list1_[select_] == 3){
					return Pop();
				}
			}else if(apdat_.IsPushSoftLabel(3)){
				return Pop();
			}
			
			return true;
		}
		
		private void DrawWharfShopSelect(Graphics g){
			
			
			if(wharfArea_.isBuild_ == 0)return;
			
			DrawWindowBase(g, LIST_WINDOW_W, LIST_WINDOW_H, 0, WINDOW_OFFSET_Y, "", 8, true);
			
			WharfBlock gd = wharfArea_.GetBlock();
			WharfBlock.BlockInfo bi = wharfArea_.GetBlockInfo();
			
			g.SetColor(255, 255, 255);
			g.DrawString(gd.name_, 45, -1);
			// The level is shown 1-based as current/max; for example, lv_ 2 with GetLvMax 4 reads
			// "3/5". At max the number is blank and a badge is drawn instead.
			g.DrawString(Language.TranslateText("Lv ", true)+((wharfArea_.IsLvMax())? "": ""+(wharfArea_.lv_.Get()+1)+"/"+(gd.GetLvMax()+1)), 139, -1);
			if(wharfArea_.IsLvMax()){
				// In simplified or traditional Chinese the badge shifts 8 px right and 1 px down.
				apdat_.resCom_.DrawSeb(g, 156+(((!main.AppData.isSC())&&(!main.AppData.isTC())) ? 0 : 8), 0+(((!main.AppData.isSC())&&(!main.AppData.isTC())) ? 0 : 1), 10);	//名人
			}
			
			g.SetClip(2, 22, 225, 80);
			resEvent_.DrawSeb(g, 0, 22, 0);
			g.ClearClip();
			
			
			apdat_.resWindow_.DrawSeb(g, 8, 24, 31);
			g.SetClip(13, 29, 67, 67);
			// The last argument is true only when the city's snowLand_ is 0.
			gd.Draw(g, 15, 35, bi.block_, (wharfArea_.GetCity().snowLand_ == 0));
			g.ClearClip();
			
			apdat_.resGame_.DrawSeb(g, 97, 33, 25);
			// At max level the meter shows full with a badge; otherwise it shows exp_ against the
			// block's needExp_.
			if(wharfArea_.IsLvMax()){
				AppData.DrawKnowMater(g, 0, 1, 153, 33, false);
				apdat_.resCom_.DrawSeb(g, 190, 34, 10);
			}else{
				AppData.DrawKnowMater(g, 0, Lib.GetRatio(wharfArea_.exp_.Get(), bi.needExp_), 153, 33, false);
				Lib.DrawCommaNum(g, wharfArea_.exp_.Get(), 220, 34, 4, 1, 1, 1);
			}
			DrawMiniBox(g, 100, 52, 90);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(LT("勢力"), 97, 55);
			Lib.DrawCommaNum(g, wharfArea_.GetPower(), 207+((!Jp())?10:0), 56, 4,0,1,1);
			if(Jp()){
				apdat_.resCom_.DrawSeb(g, 208, 57, 30,21);
			}
			apdat_.DrawSubBox(g, 8, 129, 213, 65);
			
			// This centres the rows vertically: 3 rows give -4, 2 rows 8, 1 row 20, with rows 24
			// px apart.
			int inc = -4 + ((3-list1_.Length)*12);
			for(int i=0;i<list1_.Length;i++){
				// Under ISForShenHe the sugoroku enter row is plain text with no command area,
				// matching the early return in ProWharfShopSelect.
				if (GameDefines.ISForShenHe && gd.shopType_ == 10 && list1_[i] == 0) {
					g.SetColor (255, 255, 255);
					g.DrawString ("虽然很好看，但是没有实际作用 ！", 35, 50 + i * 24 + inc);
				} else {
					FillCommandArea (g, i == select_, 17, 50 + i * 24 + inc, 160, 15, Drug (131072 | i));
					g.SetColor (255, 0, 0);
					string mes = "";
					int x = 108;
					int a = 2;
					// The enter label depends on shopType_; types not listed keep the generic
					// shopping text.
					if (list1_ [i] == 0) {	// in
						mes = Language.TranslateText ("買い物をする", true);
						if (gd.shopType_ == 0) {// sailor
							mes = Language.TranslateText ("仲間を集める", true);
						}
						if (gd.shopType_ == 8) {// 武器屋
							mes = Language.TranslateText ("武器を合成する", true);
						}
						if (gd.shopType_ == 7) {// 卵
							mes = Language.TranslateText ("モンスターを世話する", true);
						}
						if (gd.shopType_ == 10) {// すごろく場
							mes = Language.TranslateText ("遊んでいく", true);
						}
						if (gd.shopType_ == 11) {// 監獄
							mes = Language.TranslateText ("賞金と交換", true);
						}
						if (gd.shopType_ == 12) {// カイロポイント
							mes = Language.TranslateText ("カイロポイントと交換", true);
						}
						if (gd.shopType_ == 13) {
							mes = Language.TranslateText ("アイテムと交換", true);
						}

					} else if (list1_ [i] == 1) {// money
						mes = Language.TranslateText ("Lv上限UP", true);
						int ox = g.GetFont (null).StringWidth (mes);
						int v = (int)gd.unLockPrice_;
						// A negative price is how unaffordability reaches the number drawer.
						if (apdat_.player_.GetMoney () < v) {//足りない
							v = -v;
						}

						int[] vv = Lib.DrawCommaNum(g, v, x+ox/2 , 50 -0 + i * 24+1+inc, Graphics.HCENTER, 1, 0, 1);
						// The label moves to the left edge returned by the number drawer and
						// switches to alignment 4.
						x = vv[0] - 4;
						a = 4;
					} else if (list1_ [i] == 2) {// 撤去する
						mes = Language.TranslateText ("撤去する", true);
						// The removal row adds a cost icon and REMOVE_BUILD_COST.
						apdat_.resCom_.DrawSeb(g, 166, 50 - 0 + i * 24 - 1 + inc, 34, 1);
						int zoom = 30;
						apdat_.DrawNumImage(g, zoom, REMOVE_BUILD_COST, 183, 50 - 0 + i * 24 + 1 + inc);
					} else if (list1_ [i] == 3) {// 閉じる
						mes = Language.TranslateText ("閉じる", true);
					}
					
					DrawCommandString (g, i == select_, mes, x, 50 - 0 + i * 24 + inc, a);
				}
			}
		}

		/// <summary>
		/// Mode 0 announces a finished build. Every factory down to CreateUseNetItem shares
		/// TYPE_WHARF_BUILD_END and differs only by mode_ (0–5) and its payload field.
		/// </summary>
		public static SubForm CreateWharfBuildEnd(WharfArea area){
			SubForm ret = new SubForm(TYPE_WHARF_BUILD_END);
			ret.wharfArea_ = area;
			ret.mode_ = 0;
			return ret;
		}
		
		public static SubForm CreateMedalShopNewItem(){
			SubForm ret = new SubForm(TYPE_WHARF_BUILD_END);
			ret.mode_ = 1;
			return ret;
		}
		
		
		public static SubForm CreateEggHatching(Object[] obj){
			SubForm ret = new SubForm(TYPE_WHARF_BUILD_END);
			ret.mode_ = 2;
			ret.object_ = obj;
			return ret;
		}
		
		
		public static  SubForm CreateOpenQuest(WharfArea area, Vector v){
			SubForm ret = new SubForm(TYPE_WHARF_BUILD_END);
			ret.wharfArea_ = area;
			ret.ary2_ = v;
			ret.mode_ = 3;
			return ret;
		}
		
		public static  SubForm CreateOpenMonsterBook(EnemyModel model){
			SubForm ret = new SubForm(TYPE_WHARF_BUILD_END);
			ret.object_ = model;
			ret.mode_ = 4;
			return ret;
		}
		
		private static  SubForm CreateUseNetItem(ItemData dat){
			SubForm ret = new SubForm(TYPE_WHARF_BUILD_END);
			ret.mode_ = 5;
			ret.object_ = dat;
			return ret;
		}
		
		private void InitWharfBuildEnd(){
			// The window starts 240 px to the left and slides in from the first step of
			// ProWharfBuildEnd.
			windowAddX_ = -240;
			if(mode_ == 0){
				// Mode 0 completes the build, frees each human assigned to this area by setting
				// wharfBuildAreaID_ to -1, then refreshes the map info.
				wharfArea_.BuildEnd();
				for(int i=0; i<apdat_.humans_[0].Size(); i++){
					Human human = (Human)apdat_.humans_[0].ElementAt(i);
					if(human.wharfBuildAreaID_ == wharfArea_.id_){
						human.wharfBuildAreaID_ = -1;
					}
				}
				
				apdat_.player_.UpdataMapInfo();
			}else if(mode_ == 5){
				ItemData dat = (ItemData)object_;
				int ev = 9;
				String param = "";
				int allt = (int)dat.allType_;
				int allv = (int)dat.allValue_;
				// Mode 5 picks a message by allType_: 0 and 1 fill message 9 with the parameter
				// name and value; 2 and 3 use messages 10 and 11 with no parameter; any other type
				// keeps 9 with an empty parameter.
				if(allt == 0){
					ev = 9;
					param = AppData.PARAM_LIST[0] + "\t" + allv;
				}else if(allt == 1){
					ev = 9;
					param = AppData.PARAM_LIST[1] + "\t" + allv;
				}else if(allt == 2){
					ev = 10;
				}else if(allt == 3){
					ev = 11;
				}
				
				eventText_ = StringUtil.Replace(apdat_.evMessageList_[ev], param);
			}
		}
		private bool ProWharfBuildEnd(){
			// All forms are redrawn each frame so the screens behind show while this window
			// slides.
			formMan_.DrawAllForms();
			if(processStep_ == 0){
				// value1_ works as a once flag so the sound plays only on the first frame.
				if(value1_ == 0){
					value1_ = (bririlin.unity.secure.XInt)1;
					apdat_.PlaySe(26);
				}
				frame_++;
				// The window eases from -240 to 0 over 10 frames, then snaps to 0 and waits in
				// step 1.
				if(frame_ < 10){
					windowAddX_ = Graph.Easing(-240, 0, 10, frame_, 8);
				}else{
					windowAddX_ = 0;
					processStep_ = 1;
				}
			}else if(processStep_ == 1){
				if(canvas_.CheckKeyPulse(Def.KY_ACTION) || apdat_.IsPushSoftLabel(3)){
					Pop();
					// After closing, modes 2, 3 and 4 open a follow-up screen; other modes just
					// close.
					if(mode_ == 2){
						return Push(CreateHatchingEvent((Object[])object_));
					}else if(mode_ == 3){
						return Push(CreateOpenQuestList(wharfArea_, ary2_));
					}else if(mode_ == 4){
						Vector v = new Vector();
						v.Add((EnemyModel)object_);
						return Push(CreatePictureBookDetail(v, 0));
					}
				}
			}
			return true;
		}
		private void DrawWharfBuildEnd(Graphics g){
			
			Object dat = null;
			String tit = "";
			String hed = "";
			String text1 = "";
			String text2 = "";
			// Each mode picks the picture object and text lines; mode 5 leaves them empty.
			if(mode_ == 0){
				dat = wharfArea_;
				tit = LT("建築の完了");
				text1 = StringUtil.Replace(LT("<0>の建築が"), wharfArea_.GetBlock().name_);
				text2 = LT("完了しました");
			}else if(mode_ == 1){
				dat = null;
				tit = LT("オススメショップからお知らせ");
				text1 = LT("新商品が");
				text2 = LT("入荷しました");
			}else if(mode_ == 2){
				dat = object_;
				tit = Language.TranslateText("ﾓﾝｽﾀｰ牧場からお知らせ",true);
				text1 = Language.TranslateText("たまごが孵化",true);
				text2 = Language.TranslateText("しそうです!!",true);
			}else if(mode_ == 3){
				dat = wharfArea_;
				tit = Language.TranslateText("クエスト発見",true);
				text1 = StringUtil.Replace(Language.TranslateText("<0>で",true), wharfArea_.GetBlock().name_);
				text2 = Language.TranslateText("クエストを発見!!",true);
			}else if(mode_ == 4){
				EnemyModel model = (EnemyModel)object_;
				dat = model;
				tit = Language.TranslateText("ﾓﾝｽﾀｰ図鑑",true);
				hed = StringUtil.Replace(Language.TranslateText("No.<0>",true), "" + (model.sortID_ + 1));
				text1 = model.name_;
				text2 = Language.TranslateText("情報ｹﾞｯﾄ!",true);
			}else if(mode_ == 5){
			}
			
			DrawWharfBlockDialog(g,dat, tit, hed, text1, text2);
		}
		
		private void DrawWharfBlockDialog(Graphics g, Object obj, String title, String text0, String text1, String text2){
			int add = 0;
			// Non-Japanese text gets a window 24 px wider.
			if(!Jp()){//海外
				add = 24;
			}
			DrawWindow(g, LIST_WINDOW_W + add, LIST_WINDOW_H - 2 , 0, WINDOW_OFFSET_Y, title);
			apdat_.DrawBox(g, 8, 21 + 0, LIST_WINDOW_W - 16 + add, 93);
			apdat_.resWindow_.DrawSeb(g, 15, 23, 31);
			int addY = 0;
			g.SetClip(20, 28, 67, 67);
			// The runtime type of obj picks the picture: a building, an egg, the sprite 40
			// fallback, or a monster with a balloon.
			if(obj is WharfArea){
				((WharfArea)obj).GetBlock().Draw(g, 22, 30);
			}else if(obj is Object[]){
				((Egg)((Object[])object_)[1]).Draw(g,53,86,1,0);
			}else if(obj == null){
				apdat_.resWindow_.DrawSeb(g, 53, 86, 40);
				// With no object, the text lines move up 9 px.
				addY = -9;
			}else if(obj is EnemyModel){
				EnemyModel model = (EnemyModel)obj;
				// Size-2 monsters are drawn 10 px lower.
				int addY2 = (model.size_ == 2) ? 10 : 0;
				model.Draw(g,12,40 + addY2,0,2, loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame());
				g.ClearClip();
				Balloon.DrawFukidashi(g,-64,12,41);
				g.SetColor(0,128,255);
				g.DrawString(LF("8,,+2"), LT("バレたか"), 54, 27, 2);
			}
			g.ClearClip();
			g.SetColor(AppData.COLOR_FONT_BLACK);
			// Japanese shows the city name on one centred line; other languages wrap it through
			// TextLayout.
			if(obj is WharfArea){
				int mx = 74+34;
				int my = 12*8+12;
				int mh = 12+12;
				int mw = 12;
				if(Jp()){
					g.DrawString(((WharfArea)obj).GetCity().GetName(), 147, 34,Graphics.HCENTER);
				}else{
					TextLayout.Draw(g,((WharfArea)obj).GetCity().GetName(), mx, my, mh, mw, AppData.COLOR_FONT_BLACK, 0, 12*8+12);
				}
			}
			// Without addY the lines sit at y 108 and 116, and text2 at y 75.
			g.DrawString(LF("9,+12,+1"), text0, 147, 12*8+12+addY, Graphics.HCENTER);
			g.DrawString(LF("9,+12,+1"), text1, 147, 13*8+12+addY, Graphics.HCENTER);
			g.DrawString(LF("9,+12,+1"), text2, 147, 75+addY, Graphics.HCENTER);
			
			apdat_.resCom_.DrawSeb(g, 96+100, 22+70, 20);

			GameView.AddTouch(4);
			
		}

		/// <summary>
		/// Mode 0 of the level-limit form type; CreateWharfBlockLvUp below sets mode 1 on the same
		/// type.
		/// </summary>
		public static SubForm CreateWharfBlockLvLimit(WharfArea area){
			SubForm ret = new SubForm(TYPE_WHARF_BLOCK_LV_LIMIT);
			ret.wharfArea_ = area;
			ret.mode_ = 0;
			return ret;
		}
		
		public static SubForm CreateWharfBlockLvUp(WharfArea area){
			SubForm ret = new SubForm(TYPE_WHARF_BLOCK_LV_LIMIT);
			ret.wharfArea_ = area;
			ret.mode_ = 1;
			return ret;
		}
		
	}
	
}	// namespace form
