/*
 * Runs one frame of a debug menu that edits live game state held in MyFormBase.apdat_, and closes
 * at once when debugging is off. processStep_ acts as a small state machine. In step 0 the row at
 * select_ in the object_ menu table yields a kind code, and arrow or Enter presses either change
 * data directly, push a result dialog, or move to a sub-step whose entries are gathered into ary1_
 * or list1_. Steps 1 to 19 move focus_ through their list and adjust the focused entry. Soft label
 * 3, or the check flag that step 19 sets, closes the form from step 0 and returns any other step
 * to the top menu.
 */
namespace form
{
	using java;

    using cfg;
    using data;
    using form;
    using bririlin.unity.main;
    using bririlin.unity.secure;
    using game;
    using Assets.MonkeyScript;
    using main;
    using system;
    using system.coin;
	
	using UnityEngine;

    public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Returns the result of Push or Pop whenever a form is stacked or removed, and true
		/// otherwise. Branches that push a dialog return at once and skip the rest of the frame,
		/// including the soft-label exit check at the end.
		/// </summary>
		private bool ProDebug() 
		{
			// Outside debug builds the form removes itself before any input is read, so none of
			// the branches below can run.
			if(!bririlin.common.cfg.Config.DEBUG) {
				return this.Pop();
			}
		
				// check is set only by step 19, once its background thread has cleared th_. It
				// forces the same exit handling at the end of the method as pressing soft label 3.
				bool check = false;
				// Every sub-step shows soft label 3 so the user can back out to the top menu. Step
				// 0 sets its labels per row below.
				if(this.processStep_ != 0) {
					this.SetSoftLabel(0, 3);
				}
				if(this.processStep_ == 0) {
					// The finally block covers every branch that moves processStep_ away from 0,
					// including ones that return early, and resets focus_ and scrollValue_ so the
					// new sub-list starts at its top.
					try {
						// object_ holds the top menu as rows of object arrays. Element 1 of each
						// row is an int array whose first value is the kind code dispatched on
						// below.
						object[][] menu = (object[][])this.object_;
						// Scroll handling for the whole menu runs before the row at select_ is
						// read.
						this.ScrollControl(menu.Length, 11);
						object[] items = menu[this.select_];
						int kind = ((int[])items[1])[0];
						// Only the music row shows the extra soft label TYPE_WHARF_BLOCK_LV_LIMIT.
						// That branch checks it to stop playback.
						if(kind == TYPE_LOGIN_BONUS) {
							this.SetSoftLabel(TYPE_WHARF_BLOCK_LV_LIMIT, 3);
						}
						else {
							this.SetSoftLabel(0, 3);
						}
						// Key repeat applies while a key is held, so money of type 2 changes by
						// five million on each repeat. No bound is enforced here.
						if(kind == 0) {
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.AddMoney(2, -5000000L);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.AddMoney(2, 5000000L);
							}
						}
						else if(kind == 1) {
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.AddResearchPoint(4, 0, -50);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.AddResearchPoint(4, 0, TYPE_WHARF_SHOP_BAR);
							}
						}
						else if(kind == 2) {
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.AddResearchPoint(4, 1, -5);
								MonkeyGameLog.SendPlayerCoinData(4 + "", 5 + "", MyFormBase.apdat_.GetMedal() + "", "ProDebug", 2 + "");
							}
							else if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.AddResearchPoint(4, 1, 5);
								MonkeyGameLog.SendPlayerCoinData(4 + "", 5 + "", MyFormBase.apdat_.GetMedal() + "", "ProDebug", 1 + "");
							}
						}
						else if(kind == 3) {
							// Adds TYPE_WEB to every entry of itemList_. Pushing the dialog ends
							// the frame.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								
								for(int i = 0; i < MyFormBase.apdat_.itemList_.Length; i++) {
									MyFormBase.apdat_.itemList_[i].Add(TYPE_WEB);
								}
								
								return this.Push(MakeDialog("アイテムを全て+99しました"));
							}
						}
						else if(kind == 4) {
							// Adds 5 to every entry of equipList_, then reports it in a dialog.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								for(int i = 0; i < MyFormBase.apdat_.equipList_.Length; i++) {
									MyFormBase.apdat_.equipList_[i].Add(5);
								}
								return this.Push(MakeDialog("装備品を全て\n+5しました"));
							}
						}
						else if(kind == 5) {
							// worldPow_ changes by 1000 per repeat. Each log call has its own
							// catch, so a logging failure cannot abort the frame after worldPow_
							// has already changed.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.worldPow_.Add(-1000);
								try {
									MonkeyGameLog.SendGameSHILIData("ProDebug", -1000, MyFormBase.apdat_.player_.worldPow_.Get());
								} catch(System.Exception){}
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.worldPow_.Add(1000);
								try {
									MonkeyGameLog.SendGameSHILIData("ProDebug", 1000, MyFormBase.apdat_.player_.worldPow_.Get());
								} catch(System.Exception){}
							}
						}
						else if(kind == 6) {
							// Adds 5 to every ship-in map chip model, then reports it.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								for(int i = 0; i < MyFormBase.apdat_.shipInChipModel_.Length; i++) {
									MyFormBase.apdat_.shipInChipModel_[i].Add(5);
								}
								return this.Push(MakeDialog("マップチップを全て\n+5しました"));
							}
						}
						else if(kind == 7) {
							// Adds 5 to every wharf block, then reports it.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								for(int i = 0; i < MyFormBase.apdat_.wharfBlockList_.Length; i++) {
									MyFormBase.apdat_.wharfBlockList_[i].Add(5);
								}
								return this.Push(MakeDialog("桟橋チップを全て\n+5しました"));
							}
						}
						else if(kind == 8) {
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								// shipAddSpeed_ wraps within 0 to 20. Adding 21 before the modulo
								// keeps the left step non-negative: 0 - 1 + 21 = 20, and 20 + 1 +
								// 21 = 42, which is 0 modulo 21.
								MyFormBase.apdat_.player_.shipAddSpeed_.Set((MyFormBase.apdat_.player_.shipAddSpeed_.Get() + 1 + 21) % 21);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.shipAddSpeed_.Set((MyFormBase.apdat_.player_.shipAddSpeed_.Get() - 1 + 21) % 21);
							}
						}
						else if(kind == 9) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Every member of the first human group gets each knowledge level
								// set to 20 with its experience cleared. The loop bound is the
								// length of knowExp_ and is used for knowLv_ as well.
								for(int i = 0; i < MyFormBase.apdat_.humans_[0].Size(); i++) {
									Human human = (Human)MyFormBase.apdat_.humans_[0].ElementAt(i);
									for(int j = 0; j < human.crew_.knowExp_.Length; j++) {
										human.crew_.knowExp_[j] = (XInt)0;
										human.crew_.knowLv_[j] = (XInt)20;
									}
								}
								return this.Push(MakeDialog("全員の知識が最大になりました"));
							}
						}
						else if(kind == 10) {
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								// The extra stamina addition moves by one per repeat in either
								// direction, with no clamp applied here.
								MyFormBase.apdat_.player_.AddStaminaExAdd(1);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.AddStaminaExAdd(-1);
							}
						}
						else if(kind == 11) {
							// Either arrow flips the static DEBUG_STAMINA_MODE between 0 and 1.
							// Because the field is static, the choice outlasts this form.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT) || this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								form.SubForm.DEBUG_STAMINA_MODE = (form.SubForm.DEBUG_STAMINA_MODE + 1) % 2;
							}
						}
						else if(kind == 12) {
							// The rank is read, moved by one per repeat, clamped to 1 to 200, and
							// written back only when it differs. Example: at rank 200 a right
							// press gives 201, which is clamped back to 200, so SetStaminaRank is
							// not called.
							int rank = MyFormBase.apdat_.player_.GetStaminaRank();
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								rank--;
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								rank++;
							}
							if(rank < 1) {
								rank = 1;
							}
							if(200 < rank) {
								rank = 200;
							}
							if(MyFormBase.apdat_.player_.GetStaminaRank() != rank) {
								MyFormBase.apdat_.player_.SetStaminaRank(rank);
							}
						}
						else if(kind == 13) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// CheckShipExtension(true) decides whether extension can happen
								// now. AddShipInMap runs only when it returns true, and a dialog
								// reports either outcome.
								if(MyFormBase.apdat_.frmGame_.CheckShipExtension(true)) {
									this.AddShipInMap();
									return this.Push(MakeDialog("増築しました"));
								}
								else {
									return this.Push(MakeDialog("今はできません"));
								}
							}
						}
						// カイロブーストポイント
						else if(kind == 14) {
							// Left subtracts 100 points and right adds TYPE_MEDAL_HISTORY. No
							// bound is checked here.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.AddBririlinPoint(-100);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.AddBririlinPoint(TYPE_MEDAL_HISTORY);
							}
						}
						else if(kind == 15) {
						}
						else if(kind == 16) {
							// Using the full maximum brings stamina to zero. The log then records
							// the maximum and the resulting stamina.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								MyFormBase.apdat_.player_.UseStamina(MyFormBase.apdat_.player_.GetStaminaMax());
								MonkeyGameLog.SendPlayerMoney("debug", MyFormBase.apdat_.player_.GetStaminaMax() + "", MyFormBase.apdat_.player_.GetStamina() + "", "5", "0", "1");
								return this.Push(MakeDialog("スタミナを0にしました"));
							}
						}
						else if(kind == 17) {					
							// value1_ is stepped by one per repeat and held at 1 or more before
							// Enter uses it.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value1_ = (XInt)((int)this.value1_ - 1);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value1_ = (XInt)((int)this.value1_ + 1);
							}
							if((int)this.value1_ < 1) {
								this.value1_ = (XInt)1;
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// This dialog is pushed without returning, so the time update
								// below still runs in the same frame.
								this.Push(MakeDialog(this.value1_ + "分進めました"));
								// Advances real-time data by value1_ times TYPE_OPEN_LAND_AREA,
								// with the second argument true.
								MyFormBase.apdat_.player_.UpdateRealTimeData((int)this.value1_ * TYPE_OPEN_LAND_AREA, true);
								// highSpeedTime_ is set to minus that same amount, and any
								// negative result is then replaced by 0.
								MyFormBase.apdat_.player_.highSpeedTime_.Set(-(int)this.value1_ * TYPE_OPEN_LAND_AREA);
								if(MyFormBase.apdat_.player_.highSpeedTime_.Get() < 0) {
									MyFormBase.apdat_.player_.highSpeedTime_.Set(0);
								}
							}
						}
						else if(kind == 18) {
							// value2_ cycles through 0 to 4 and picks the egg kind passed to
							// Egg.CreateEgg. The dialog shows it one-based.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value2_ = (XInt)(((int)this.value2_ - 1 + 5) % 5);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value2_ = (XInt)(((int)this.value2_ + 1 + 5) % 5);
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Without a current ship nothing is added. Otherwise a false
								// result from AddWarehouseEgg is reported as a full warehouse.
								if(MyFormBase.apdat_.player_.currentShip_ == null) {
									return this.Push(MakeDialog("船がありません"));
								}
								else {
									if(MyFormBase.apdat_.player_.AddWarehouseEgg(Egg.CreateEgg((int)this.value2_))) {
										return this.Push(MakeDialog(((int)this.value2_ + 1) + "のたまごを倉庫に追加"));
									}
									else {
										return this.Push(MakeDialog("倉庫に空きがありません"));
									}
								}
							}
						}
						else if(kind == 19) {
							// value3_ cycles over the jobList_ indices. The dialog is pushed first
							// without returning, so the job change below still runs this frame.
							int n = MyFormBase.apdat_.jobList_.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value3_ = (XInt)(((int)this.value3_ - 1 + n) % n);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value3_ = (XInt)(((int)this.value3_ + 1 + n) % n);
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.Push(MakeDialog("全員の職業を<br>" + MyFormBase.apdat_.jobList_[(int)this.value3_].name_));
								for(int i = 0; i < MyFormBase.apdat_.humans_[0].Size(); i++) {
									Human human = (Human)MyFormBase.apdat_.humans_[0].ElementAt(i);
									// Only crew that are Character instances are changed. Each one
									// goes back to level 1 with zero experience, and both jobID_
									// and birthJobID_ take the chosen job.
									if(human.crew_ is Character) {
										Character ch = (Character)human.crew_;
										ch.lv_ = (XInt)1;
										ch.exp_ = (XInt)0;
										ch.jobID_ = (int)this.value3_;
										ch.birthJobID_ = (int)this.value3_;
									}
								}
							}
						}
						else if(kind == 20) {
							// Sets merchantTime_ to 0 in every city. No dialog is shown, so the
							// menu stays in place.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								for(int i = 0; i < MyFormBase.apdat_.cityList_.Length; i++) {
									City city = MyFormBase.apdat_.cityList_[i];
									city.merchantTime_.Set(0);
								}
							}
						}
						else if(kind == 21) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Adds 9999 to every entry of paramAdd_. The dialog is pushed
								// without returning.
								for(int i = 0; i < MyFormBase.apdat_.player_.paramAdd_.Length; i++) {
									MyFormBase.apdat_.player_.paramAdd_[i].Add(9999);
								}
								this.Push(MakeDialog("全員の全パラメータに+9999"));
							}
						}
						else if(kind == 23) {
							// Collects wharf blocks whose type_ is 1 and whose destruct_ is not 1
							// into ary1_. Step 1 then edits them one at a time.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 1;
								this.ary1_ = new java.util.Vector();
								for(int i = 0; i < MyFormBase.apdat_.wharfBlockList_.Length; i++) {
									data.WharfBlock block = MyFormBase.apdat_.wharfBlockList_[i];
									if(block.type_ != 1 || block.destruct_ == 1) {
										continue;
									}
									this.ary1_.Add(block);
								}
							}
						}
						else if(kind == 24) {
							// Collects ship-in chip models whose visitNone_ is nonzero for editing
							// in step 2.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 2;
								this.ary1_ = new java.util.Vector();
								for(int i = 0; i < MyFormBase.apdat_.shipInChipModel_.Length; i++) {
									ShipInChipModel model = MyFormBase.apdat_.shipInChipModel_[i];
									if(model.visitNone_ == 0) {
										continue;
									}
									this.ary1_.Add(model);
								}
							}
						}
						else if(kind == 25 || kind == 26) {
							// Kind 25 opens step 3, which edits item counts, and kind 26 opens
							// step 4, which edits equipment counts.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = kind == 25 ? 3 : 4;
							}
						}
						else if(kind == 27) {
							// Opens step 5, which adds a chosen enemy type to the farm at a chosen
							// level.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 5;
							}
						}
						else if(kind == 28) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// value4_ is reset before step 6 so the level choice starts at the
								// first level.
								this.value4_ = (XInt)0;
								this.processStep_ = 6;
							}
						}
						else if(kind == 29) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Sets find_ to 0 on every job, which the dialog reports as every
								// job being found.
								for(int i = 0; i < MyFormBase.apdat_.jobList_.Length; i++) {
									Job job = MyFormBase.apdat_.jobList_[i];
									job.find_ = 0;
								}
								return this.Push(MakeDialog("職業を全て発見しました"));
							}
						}
						else if(kind == 30) {
							// Left never takes smithCountExp_ below 0. Right has no upper limit.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.smithCountExp_.Add(-1);
								if(MyFormBase.apdat_.player_.smithCountExp_.Get() < 0) {
									MyFormBase.apdat_.player_.smithCountExp_.Set(0);
								}
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.smithCountExp_.Add(1);
							}
						}
						else if(kind == 31) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Sets sugorokuSetNum_ to 7 outright rather than adding to it.
								MyFormBase.apdat_.player_.sugorokuSetNum_.Set(7);
								return this.Push(MakeDialog("スゴロク一日の回数復活"));
							}
						}
						else if(kind == 32) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Clearing dice_ discards the stored sugoroku state.
								MyFormBase.apdat_.player_.dice_ = null;
								return this.Push(MakeDialog("スゴロクデータを消去しました"));
							}
						}
						else if(kind == 33) {
							// The static subscription mode cycles over the indices of
							// DEBUG_SUBSCRIPTION_LIST and wraps at both ends.
							int n2 = MyConfig.DEBUG_SUBSCRIPTION_LIST.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyConfig.DEBUG_SUBSCRIPTION_MODE = (MyConfig.DEBUG_SUBSCRIPTION_MODE - 1 + n2) % n2;
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyConfig.DEBUG_SUBSCRIPTION_MODE = (MyConfig.DEBUG_SUBSCRIPTION_MODE + 1 + n2) % n2;
							}
						}
						else if(kind == TYPE_PRIZE_TERM_LIST) {
							// The ad-off mode cycles over the same range, the length of
							// DEBUG_SUBSCRIPTION_LIST.
							int n2 = MyConfig.DEBUG_SUBSCRIPTION_LIST.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyConfig.DEBUG_AD_OFF_MODE = (MyConfig.DEBUG_AD_OFF_MODE - 1 + n2) % n2;
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyConfig.DEBUG_AD_OFF_MODE = (MyConfig.DEBUG_AD_OFF_MODE + 1 + n2) % n2;
							}
						}
						else if(kind == TYPE_TREASURE_LV_UP_DIALOG) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Sets the reserved extension count to exactly 1.
								MyFormBase.apdat_.player_.shipExtensionReserveNum_.Set(1);
								return this.Push(MakeDialog("船増築予定+1"));
							}
						}
						else if(kind == TYPE_INFORMATION) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Step 7 is entered only while at least one campaign is active.
								// Step 7 re-reads the list on every frame.
								java.util.Vector<Campaign> v = MyFormBase.apdat_.player_.GetActiveCampaign();
								if(0 < v.Size()) {
									this.processStep_ = 7;
								}
								else {
									return this.Push(MakeDialog("開催中のキャンペーンはありません"));
								}
							}
						}
						else if(kind == TYPE_LOGIN_BONUS) {
							// value5_ cycles over AppData.BGM. Enter plays the chosen track, and
							// Enter takes precedence over the extra soft label, which calls
							// PlayBgm with -1.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value5_ = (XInt)(((int)this.value5_ - 1 + AppData.BGM.Length) % AppData.BGM.Length);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value5_ = (XInt)(((int)this.value5_ + 1 + AppData.BGM.Length) % AppData.BGM.Length);
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								MyFormBase.apdat_.PlayBgm(AppData.BGM[(int)this.value5_]);
							}
							else if(MyFormBase.apdat_.IsPushSoftLabel(TYPE_WHARF_BLOCK_LV_LIMIT)) {
								MyFormBase.apdat_.PlayBgm(-1);
							}
						}
						else if(kind == TYPE_PRIZON_CREW_LIST) {
							// value6_ cycles over AppData.SE, and Enter passes the chosen entry to
							// PlayBgm.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value6_ = (XInt)(((int)this.value6_ - 1 + AppData.SE.Length) % AppData.SE.Length);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value6_ = (XInt)(((int)this.value6_ + 1 + AppData.SE.Length) % AppData.SE.Length);
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								MyFormBase.apdat_.PlayBgm(AppData.SE[(int)this.value6_]);
							}
						}
						else if(kind == TYPE_DECIDE_NEW_FRIEND) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// The early return still passes through the finally block, which
								// resets focus_ and scrollValue_ for step 8.
								this.processStep_ = 8;
								return true;
							}
						}
						else if(kind == TYPE_BUILD_INFO) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// list1_ holds the fields of the crew member step 9 builds.
								// Entries 0 to 3 are level, job index, medal count and get type,
								// and row 4 is the confirm row.
								this.list1_ = new int[5];
								this.processStep_ = 9;
								return true;
							}
						}
						else if(kind == TYPE_QUEST_CLEAR) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Sets destroy_ to 1 on every ship in shipList_, then reports it
								// in a dialog.
								for(int i = 0; i < MyFormBase.apdat_.shipList_.Length; i++) {
									MyFormBase.apdat_.shipList_[i].destroy_ = 1;
								}
								return this.Push(MakeDialog("海賊船が復活しました"));
							}
						}
						else if(kind == TYPE_LOSE) {
							// The network battle rank is kept at 1 or more. Right has no cap.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								MyFormBase.apdat_.player_.netManager_.netBattleRank_--;
								if(MyFormBase.apdat_.player_.netManager_.netBattleRank_ < 1) {
									MyFormBase.apdat_.player_.netManager_.netBattleRank_ = 1;
								}
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								MyFormBase.apdat_.player_.netManager_.netBattleRank_++;
							}
						}
						else if(kind == TYPE_ADD_SHIP_SIZE) {
							// Collects events that have already run (exeNum_ above 0) and are not
							// null. For each one, the first moveScript_ entry whose command is 3
							// or 14 gives the command c and the area index. Events with neither
							// command are skipped.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.ary1_ = new java.util.Vector();
								for(int i = 0; i < MyFormBase.apdat_.eventList_.Length; i++) {
									FixEvent evt = MyFormBase.apdat_.eventList_[i];
									if(evt == null || (int)evt.exeNum_ <= 0) {
										continue;
									}
									int c = -1;
									int areaType = -1;
									for(int j = 0; j < evt.moveScript_.Length; j++) {
										int n = evt.moveScript_[j][0];
										if(n == 3 || n == 14) {
											c = n;
											areaType = evt.moveScript_[j][1];
											break;
										}
									}
									if(c == -1) {
										continue;
									}
									else {
										City city = null;
										// Command 3 needs a city whose CheckHideArea accepts the
										// area and an open wharfHideList_ entry. Command 14 needs
										// the landAreaList_ entry to be shown.
										if(c == 3) {
											for(int j = 0; j < MyFormBase.apdat_.cityList_.Length; j++) {
												if(MyFormBase.apdat_.cityList_[j].CheckHideArea(areaType)) {
													city = MyFormBase.apdat_.cityList_[j];
													break;
												}
											}
											if(city == null) {
												continue;
											}
											if(MyFormBase.apdat_.wharfHideList_[areaType].open_ == 0) {
												continue;
											}
										}
										else if(c == 14 && MyFormBase.apdat_.landAreaList_[areaType].show_ == 0) {
											continue;
										}
										// Each kept entry is {event, {command, area}, city}. city
										// stays null for command 14.
										this.ary1_.Add(new object[]{evt, new int[]{c, areaType}, city});
									}
								}
								// An empty result leaves step 0 and shows a dialog. Otherwise step
								// 10 edits the gathered events' exeNum_.
								if(this.ary1_.Size() <= 0) {
									return this.Push(MakeDialog("編集可能なイベントはありません"));
								}
								this.processStep_ = 10;
							}
						}
						else if(kind == TYPE_VISIT_CITY_EVENT) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.ary1_ = new java.util.Vector();
								// Keeps prizes not yet taken (isGet_ 0) whose prize_[0] is 5 and
								// whose treasure at index prize_[1] is already taken. Each entry
								// pairs the prize with its treasure for step 11.
								for(int i = 0; i < MyFormBase.apdat_.prizeList_.Length; i++) {
									Prize pri = MyFormBase.apdat_.prizeList_[i];
									if(pri.isGet_ == 0) {
										int kind2 = (int)pri.prize_[0];
										if(kind2 != 5) {
											continue;
										}
										Treasure trs = MyFormBase.apdat_.treasureList_[(int)pri.prize_[1]];
										if(trs.isGet_ == 0) {
											continue;
										}
										this.ary1_.Add(new object[]{pri, trs});
									}
								}
								if(this.ary1_.Size() <= 0) {
									return this.Push(MakeDialog("取得済み褒美はありません"));
								}
								this.processStep_ = 11;
							}
						}
						else if(kind == TYPE_MEDAL_SHOP) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Collects every non-null event for step 12. The dialog appears
								// only when eventList_ holds no non-null entry.
								this.ary1_ = new java.util.Vector();
								for(int i = 0; i < MyFormBase.apdat_.eventList_.Length; i++) {
									FixEvent evt = MyFormBase.apdat_.eventList_[i];
									if(evt == null) {
										continue;
									}
									this.ary1_.Add(evt);
								}
								if(this.ary1_.Size() <= 0) {
									return this.Push(MakeDialog("未解放の褒美はありません"));
								}
								this.processStep_ = 12;
							}
						}
						else if(kind == TYPE_BUILD_WHARF_BLOCK) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// あと時間操作
								this.processStep_ = 13;
							}
						}
						else if(kind == TYPE_WHARF_SHOP_SELECT) {
							// value7_ cycles through 0 to 2. 0 clears flags 2 and 13, 1 sets only
							// flag 2, and 2 sets only flag 13.
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value7_ = (XInt)(((int)this.value7_ - 1 + 3) % 3);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value7_ = (XInt)(((int)this.value7_ + 1 + 3) % 3);
							}
							// The flags are rewritten on every frame this row is selected, not
							// only when value7_ changes. Merely resting the cursor on the row
							// applies the current value.
							if((int)this.value7_ == 0) {
								MyFormBase.apdat_.player_.EventFlagOff(2);
                                MyFormBase.apdat_.player_.EventFlagOff(13);
                            }
							else if((int)this.value7_ == 1) {
								MyFormBase.apdat_.player_.EventFlagOn(2);
								MyFormBase.apdat_.player_.EventFlagOff(13);
							}
							else if((int)this.value7_ == 2) {
                                MyFormBase.apdat_.player_.EventFlagOff(2);
                                MyFormBase.apdat_.player_.EventFlagOn(13);
                            }
						}
						else if(kind == TYPE_WHARF_BUILD_END) {
							// Opens step 14, which edits medal shop buy counts.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 14;
							}
						}
						else if(kind == TYPE_WHARF_BLOCK_LV_LIMIT) {
							// Opens step 15, which shifts nextWeekMonday_ by whole days.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 15;
							}
						}
						else if(kind == TYPE_WHARF_SHOP_BAR) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Sets clearNum_ to 0 for every course, then reports it in a
								// dialog.
								for(int i = 0; i < MyFormBase.apdat_.courseDataList_.Length; i++) {
									MyFormBase.apdat_.courseDataList_[i].clearNum_ = (XInt)0;
								}
								return this.Push(MakeDialog("全てのｸｴｽﾄのｸﾘｱ数を0にしました"));
							}
						}
						else if(kind == TYPE_WHARF_QUEST) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Sets exeNum_ to 0 for every search event.
								for(int i = 0; i < MyFormBase.apdat_.searchEventList_.Length; i++) {
									MyFormBase.apdat_.searchEventList_[i].exeNum_ = (XInt)0;
								}
								return this.Push(MakeDialog("ｸｴｽﾄｲﾍﾞﾝﾄを初期化しました"));
							}
						}
						else if(kind == 52) {
							// The arrow keys wrap value8_ within the talkList_ indices. BT_A_1 and
							// BT_A_2 add TYPE_MEDAL_HISTORY and TYPE_WHARF_SHOP_BAR with no wrap,
							// so the index is brought back into range only by a later arrow press.
							int n = MyFormBase.apdat_.talkList_.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value8_ = (XInt)(((int)this.value8_ - 1 + n) % n);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value8_ = (XInt)(((int)this.value8_ + 1 + n) % n);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.BT_A_1)) {
								this.value8_ = (XInt)((int)this.value8_ + TYPE_MEDAL_HISTORY);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.BT_A_2)) {
								this.value8_ = (XInt)((int)this.value8_ + TYPE_WHARF_SHOP_BAR);
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Talk 234 alone opens with -97 and TYPE_INSTALL_BONUS as extra
								// arguments. Every other index opens with 0 and 0.
								if((int)this.value8_ == 234) {
									return this.Push(MakeTalkForm((int)this.value8_, -97, TYPE_INSTALL_BONUS, string.Empty, "Debug Mode"));
								}
								return this.Push(MakeTalkForm((int)this.value8_, 0, 0, string.Empty, "Debug Mode"));
							}
						}
						else if(kind == TYPE_WHARF_SMITH) {
							// sysSave_.ints[11] stores the fixed orientation. A negative stored
							// value counts as 0, and either arrow steps it forward through 0 to 3.
							// Example: -1 becomes 0 and then 1. The value is saved before
							// SetOrientation applies it.
							int fixOdine = MyFormBase.apdat_.sysSave_.ints[11];
							bool leftCheck = this.canvas_.CheckKeyRepeat(BririlinKey.LEFT);
							bool rightCheck = this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT);
							if(leftCheck ||rightCheck) {
								if(fixOdine < 0) {
									fixOdine = 0;
								}
								fixOdine = (fixOdine + 1) % 4;
								MyFormBase.apdat_.sysSave_.ints[11] = fixOdine;
								app_.SetOrientation(fixOdine);
							}
						}
						else if(kind == TYPE_OPEN_QUEST) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Adds 3600 times 200, that is 720000, to save slot 17.
								MyFormBase.apdat_.save_.ints[17] += (3600 * 200);		// 200時間
								return this.Push(MakeDialog("+200時間しました"));
							}
						}
						else if(kind == TYPE_OPEN_LAND_MAP) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.ary1_ = new java.util.Vector();
								for(int i = 0; i < MyFormBase.apdat_.eventList_.Length; i++) {
									FixEvent evt = MyFormBase.apdat_.eventList_[i];
									if(evt == null) {
										continue;
									}
									this.ary1_.Add(evt);
								}
								this.processStep_ = 16;
							}
						}
						else if(kind == TYPE_GET_EVENT) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Zeroing sysSave_.lngs[5] clears the stored wait time.
								MyFormBase.apdat_.sysSave_.lngs[5] = 0;
								return this.Push(MakeDialog("待ち時間を消去"));
							}
						}
						else if(kind == TYPE_START_GAME) {
                        }
						else if(kind == TYPE_CITY_SIZE_UP) {
							// Opens a separate campaign log form only when campaignLog_ has
							// entries. Otherwise Enter does nothing.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER) && 0 < MyFormBase.apdat_.campaignLog_.Count) {
								return this.Push(new SubForm(TYPE_DEBUG_CAMPAIGN_LOG));
							}
						}
						else if(kind == TYPE_RANK_UP) {
							// value9_ only cycles over the fukidashiList_ indices. This method
							// takes no other action on it.
							int n2 = MyFormBase.apdat_.fukidashiList_.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value9_ = (XInt)(((int)this.value9_ - 1 + n2) % n2);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value9_ = (XInt)(((int)this.value9_ + 1 + n2) % n2);
							}
						}
						else if(kind == TYPE_OPEN_LAND_AREA) {
							// Opens step 17, which scrolls the list returned by
							// MyCoin.GetCoinList.
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 17;
							}
						}
						else if(kind == TYPE_GOOD_BYE) {
							// value10_ cycles over the charList_ indices with wrap at both ends.
							int n3 = MyFormBase.apdat_.charList_.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value10_ = (XInt)(((int)this.value10_ - 1 + n3) % n3);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value10_ = (XInt)(((int)this.value10_ + 1 + n3) % n3);
							}
						}
						else if(kind == TYPE_SET_SKILL) {
							// value11_ cycles over the prizeList_ indices. BT_A_1 and BT_A_2
							// change this form's type_ instead of its step.
							int skillMaxNum = MyFormBase.apdat_.prizeList_.Length;
							if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
								this.value11_ = (XInt)(((int)this.value11_ - 1 + skillMaxNum) % skillMaxNum);
							}
							if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
								this.value11_ = (XInt)(((int)this.value11_ + 1 + skillMaxNum) % skillMaxNum);
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								this.processStep_ = 18;
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.BT_A_1)) {
								this.type_ = TYPE_CHEER_CMD_CHANGE;
							}
							if(this.canvas_.CheckKeyPulse(BririlinKey.BT_A_2)) {
								this.type_ = TYPE_SOFUKO_SHOP;
							}
						}
						else if(kind == TYPE_JOB_CHANGE) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Resets the cheat counter kept by the BririlinService singleton.
								// The dialog reminds the user that the server-side flag is
								// separate.
								BririlinService ks = system.BririlinService.GetInstance();
								ks.ResetCheatCount();
								return this.Push(MakeDialog("チートカウントを\nリセットしました\nDBのBANフラグを下げてください"));
							}
						}
						else if(kind == TYPE_USE_DRUG_ITEM) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								
								// The scale ratio is truncated to int and compared with
								// TYPE_MEDAL_HISTORY. On a match it switches to the half ratio,
								// and otherwise it is set to 100.
								int resolution = (int)this.app_.GetResolutionScaleRatio();
								if(resolution == TYPE_MEDAL_HISTORY) {
									this.app_.SetResolutionScaleRatio(this.app_.GetHalfResolutionScaleRatio());
								}
								else {
									this.app_.SetResolutionScaleRatio(100F);
								}
							}
						}
						else if(kind == TYPE_DEBUG) {
							if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
								// Step 19 runs this form as a JThread's runnable. Step 19 then
								// waits on every frame until th_ becomes null.
								this.processStep_ = 19;
								this.th_ = new java.lang.JThread(this);
								this.th_.Start();
							}
						}
					}
					finally {
						// Shared reset for any sub-step entered above. It runs on early returns
						// too.
						if(this.processStep_ != 0) {
							this.focus_ = 0;
							this.scrollValue_ = 0;
						}
					}
				}
				else if(this.processStep_ == 1) {
					// The wharf blocks gathered for step 1 change by one per repeat, and each call
					// to block.Add takes one step.
					this.focus_ = this.ScrollControl(this.ary1_.Size(), 11, this.focus_);
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						WharfBlock block = (WharfBlock)this.ary1_.ElementAt(this.focus_);
						block.Add(-1);
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						WharfBlock block = (WharfBlock)this.ary1_.ElementAt(this.focus_);
						block.Add(1);
					}
				}
				else if(this.processStep_ == 2) {
					// Same pattern as step 1, applied to the ship-in chip models gathered for step
					// 2.
					this.focus_ = this.ScrollControl(this.ary1_.Size(), 11, this.focus_);
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						ShipInChipModel block = (ShipInChipModel)this.ary1_.ElementAt(this.focus_);
						block.Add(-1);
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						ShipInChipModel block = (ShipInChipModel)this.ary1_.ElementAt(this.focus_);
						block.Add(1);
					}
				}
				// アイテム、装備品
				else if(this.processStep_ == 3 || this.processStep_ == 4) {
					// Step 3 edits itemList_ and step 4 edits equipList_, through their shared
					// BaseDataExt type.
					BaseDataExt[] list;
					if(this.processStep_ == 3) {
						list = MyFormBase.apdat_.itemList_;
					}
					else {
						list = MyFormBase.apdat_.equipList_;
					}
					this.focus_ = this.ScrollControl(list.Length, 11, this.focus_);
					BaseDataExt model = list[this.focus_];
					// The count wraps at both ends. Example with a maximum of 99: at 1, left gives
					// 0 and then adds 99; at 99, right subtracts 99 and gives 0.
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						model.Add(-1);
						if(model.GetNum() <= 0) {
							model.Add(list[this.focus_].GetMaxNum());
						}
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						if(model.GetMaxNum() <= model.GetNum()) {
							model.Add(-model.GetMaxNum());
						}
						else {
							model.Add(1);
						}
					}
				}
				// 敵
				else if(this.processStep_ == 5) {
					// The enemy list is scrolled with 8 as the second argument instead of 11.
					// value1_ is the level and is clamped to 1 to 999.
					this.focus_ = this.ScrollControl(MyFormBase.apdat_.enemyModelList_.Length, 8, this.focus_);
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						this.value1_--;
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						this.value1_++;
					}
					if((int)this.value1_ < 1) {
						this.value1_ = (XInt)1;
					}
					if(999 < (int)this.value1_) {
						this.value1_ = (XInt)999;
					}
					if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
						// Finds the lowest farm index below GetFarmMax that no farm monster uses,
						// where element 1 of each entry's int array is its slot. If every slot is
						// taken, farmId stays 0.
						java.util.Vector<object[]> monsters = MyFormBase.apdat_.player_.farmMonsters_;
						int farmId = 0;
						for(int i = 0; i < MyFormBase.apdat_.player_.GetFarmMax(); i++) {
							bool ok = true;
							for(int j = 0; j < monsters.Size(); j++) {
								object[] value = monsters.ElementAt(j);
								int[] num = (int[])value[0];
								if(num[1] == i) {
									ok = false;
									break;
								}
							}
							if(ok) {
								farmId = i;
								break;
							}
						}
						// The chosen enemy model is marked newFind_ 1 before a monster of level
						// value1_ is built from it with 4 as the third argument, added to the farm
						// and logged.
						MyFormBase.apdat_.enemyModelList_[this.focus_].newFind_ = 1;
						Monster monster = new Monster(MyFormBase.apdat_.enemyModelList_[this.focus_], (int)this.value1_, 4);
						MyFormBase.apdat_.player_.AddFarmMonster(monster, farmId);
						MonkeyGameLog.SendPlayerPetData(monster.type_ + "", monster.modelID_ + "", "1", "debug", MyFormBase.apdat_.player_.GetFarmMonsterNum2(monster.modelID_), MyFormBase.apdat_.player_.GetFarmMonsterTypeLev(monster.modelID_), MyFormBase.apdat_.player_.GetBattleMonsterNum(), MyFormBase.apdat_.player_.GetFarmMonsterAllNum(), MyFormBase.apdat_.player_.GetFarmMonsterLev(), MyFormBase.apdat_.player_.farmMonsters_.Size());
						return this.Push(MakeDialog("たまご屋に" + MyFormBase.apdat_.enemyModelList_[this.focus_].name_ + "を追加"));
					}
				}
				// 新素材
				else if(this.processStep_ == 6) {
					this.focus_ = this.ScrollControl(MyFormBase.apdat_.itemElementList_.Length, 11, this.focus_);
					// The level count comes from the items_ length of the first itemElementList_
					// entry, and value4_ wraps within it.
					int n = MyFormBase.apdat_.itemElementList_[0].items_.Length;
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						this.value4_ = (XInt)(((int)this.value4_ - 1 + n) % n);
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						this.value4_ = (XInt)(((int)this.value4_ + 1 + n) % n);
					}
					if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
						// A false result from AddAnalyzeItem is reported as a full warehouse. On
						// success the dialog shows the level one-based, with a space after the Lv
						// text outside Japanese.
						if(MyFormBase.apdat_.player_.AddAnalyzeItem(this.focus_, (int)this.value4_, 1)) {
							return this.Push(MakeDialog(MyFormBase.apdat_.itemElementList_[this.focus_].name_ + MyFormBase.LT("Lv") + (!MyFormBase.Jp() ? " " : string.Empty) + ((int)this.value4_ + 1)));
						}
						else {
							return this.Push(MakeDialog("倉庫が満杯です"));
						}
					}
				}
				else if(this.processStep_ == 7) {
					// The active campaign list is re-read each frame, and the form closes when the
					// list becomes empty.
					java.util.Vector<Campaign> v = MyFormBase.apdat_.player_.GetActiveCampaign();
					if(v.Size() <= 0) {
						return this.Pop();
					}
					this.focus_ = this.ScrollControl(v.Size(), 11, this.focus_);
					Campaign camp = v.ElementAt(this.focus_);
					// Left takes precedence. The focused campaign's number changes by 5 per
					// repeat.
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						camp.AddNum(-5);
					}
					else if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						camp.AddNum(5);
					}
				}
				else if(processStep_ == 8) {
					// Sugoroku item counts change by one per repeat on the focused row.
					focus_ = ScrollControl(MyFormBase.apdat_.sugorokuItem_.Length, 11, focus_);
					SugorokuItem item = MyFormBase.apdat_.sugorokuItem_[focus_];
					if(canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						item.Add(-1);
					}
					if(canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						item.Add(1);
					}
				}
				else if(processStep_ == 9) {
					// UP and DOWN cycle focus_ over the five rows. Row 0 wraps the level within 0
					// to 4, row 1 wraps the job over jobList_, row 2 floors the medal count at 0
					// with no cap, and row 3 toggles the get type between 0 and 1.
					int itemNum = list1_.Length;
					if(canvas_.CheckKeyRepeat(BririlinKey.BT_UP)) {
						focus_ = (focus_ - 1 + itemNum) % itemNum;
					}
					if(canvas_.CheckKeyRepeat(BririlinKey.BT_DOWN)) {
						focus_ = (focus_ + 1 + itemNum) % itemNum;
					}
					if (focus_ == 0) {
						if(canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {					
							list1_[focus_] = (list1_[focus_] - 1 + 5) % 5;
						}
						if(canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
							list1_[focus_] = (list1_[focus_] + 1 + 5) % 5;
						}
					}
					else if (focus_ == 1) {
						int n = MyFormBase.apdat_.jobList_.Length;
						if(canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
							list1_[focus_] = (list1_[focus_] - 1 + n) % n;
						}
						if(canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
							list1_[focus_] = (list1_[focus_] + 1 + n) % n;
						}
					}
					else if (focus_ == 2) {
						if(canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
							list1_[focus_] -= 1;
							if(list1_[focus_] < 0) {
								list1_[focus_] = 0;
							}
						}
						if(canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
							list1_[focus_] += 1;
						}
					}
					else if (focus_ == 3) {
						if(canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
							list1_[focus_] = (list1_[focus_] - 1 + 2) % 2;
						}
						if(canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
							list1_[focus_] = (list1_[focus_] + 1 + 2) % 2;
						}
					}
					if(canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
						// Enter acts only on the confirm row, and only when IsCrewAddCheck allows
						// another crew member.
						if (focus_ == 4) {
							if(MyFormBase.apdat_.player_.IsCrewAddCheck()){
								
								int initLv = list1_[0];
								int jobID = list1_[1];
								int medalNum = list1_[2];
								int getType = list1_[3];
								Job tmpJob = MyFormBase.apdat_.jobList_[jobID];
								// The model is created from the first charList_ entry with the
								// chosen job and get type. racialLv_ then takes the chosen level.
								CharModel model = MyFormBase.apdat_.charList_[0].CreateChar(jobID, -1, -1, -1, -1, getType);
								Character ch = new Character(model, 1);
								ch.racialLv_ = (XInt)initLv;
								MyFormBase.apdat_.player_.AddWharfCrew(ch);
								MonkeyGameLog.SendPlayerCharacterData(
									ch.jobID_,// 職業id
									ch.modelID_,// キャラクターid
                                    MonkeyGameLog.CharacterDoType.get,
                                    MonkeyGameLog.CharacterGetType.debug,
                                    "DEBUG_PRO_ADD_CHAR",
                                    MyFormBase.apdat_.humans_[0].Size(),
									MyFormBase.apdat_.GetHumanSizeByZhiye(ch.jobID_)
								);
								// Grants one job master bonus per medal, cycling jobs by i modulo
								// the job count. Example: with 3 jobs and 5 medals the jobs are 0,
								// 1, 2, 0, 1. masterJob_ is emptied whenever IsAllMasterJob
								// reports every job mastered.
								for (int i = 0; i < medalNum; i++) {
									tmpJob = MyFormBase.apdat_.jobList_[i%MyFormBase.apdat_.jobList_.Length];										
									ch.AddJobMasterBonus(tmpJob);
									if(ch.IsAllMasterJob()) {
										ch.masterJob_.RemoveAllElements();
									}

								}
								return this.Push(MakeDialog("追加しました"));
							}
							else{
								return this.Push(MakeDialog("満員です"));
							}							
						}
					}
					
				}
				else if(this.processStep_ == 10) {
					// Each entry in ary1_ holds the event at element 0. Its exeNum_ is stepped by
					// one and kept at 0 or more.
					this.focus_ = this.ScrollControl(this.ary1_.Size(), 11, this.focus_);
					object[] values = (object[])this.ary1_.ElementAt(this.focus_);
					FixEvent evt = (FixEvent)values[0];
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						evt.exeNum_--;
						if((int)evt.exeNum_ < 0) {
							evt.exeNum_ = (XInt)0;
						}
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						evt.exeNum_++;
					}
				}
				// 褒美取得状態切り替え
				else if(this.processStep_ == 11) {
					// Either arrow toggles isGet_, and any nonzero value becomes 0.
					this.focus_ = this.ScrollControl(this.ary1_.Size(), 11, this.focus_);
					object[] list = (object[])this.ary1_.ElementAt(this.focus_);
					Prize pri = (Prize)list[0];
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT) || this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						pri.isGet_ = (sbyte)((pri.isGet_ != 0) ? 0 : 1);
					}
				}
				else if(this.processStep_ == 12) {
					// Same exeNum_ editing as step 10, over every non-null event.
					this.focus_ = this.ScrollControl(this.ary1_.Size(), 11, this.focus_);
					FixEvent pri = (FixEvent)this.ary1_.ElementAt(this.focus_);
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						pri.exeNum_--;
						if((int)pri.exeNum_ < 0) {
							pri.exeNum_ = (XInt)0;
						}
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						pri.exeNum_++;
					}
				}
				// 時間操作
				else if(this.processStep_ == 13) {
					// focus_ cycles through four rows that choose the step size: 1,
					// TYPE_OPEN_LAND_AREA, 3600 or 86400. Left negates the step and wins when both
					// arrows repeat.
					if(this.canvas_.CheckKeyRepeat(BririlinKey.BT_UP)) {
						this.focus_ = (this.focus_ - 1 + 4) % 4;
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.BT_DOWN)) {
						this.focus_ = (this.focus_ + 1 + 4) % 4;
					}
					bool ok = false;
					bool minus = false;
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						ok = true;
						minus = true;
					}
					else if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						ok = true;
						minus = false;
					}
					if(ok) {
						int c = 0;
						if(this.focus_ == 0) {
							c = 1;
						}
						if(this.focus_ == 1) {
							c = TYPE_OPEN_LAND_AREA;
						}
						if(this.focus_ == 2) {
							c = 3600;
						}
						if(this.focus_ == 3) {
							c = 86400;
						}
						if(minus) {
							c = -c;
						}
						MyFormBase.apdat_.player_.AddDebugTime(c);
					}
				}
				else if(this.processStep_ == 14) {
					// The focused medal's buyCount_ is kept at 0 or more. Right has no cap.
					int n4 = MyFormBase.apdat_.medalList_.Length;
					this.focus_ = this.ScrollControl(n4, 11, this.focus_);
					MedalItem medal = MyFormBase.apdat_.medalList_[this.focus_];
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						medal.buyCount_ -= 1;
						if(medal.buyCount_ < 0) {
							medal.buyCount_ = 0;
						}
					}
					if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						medal.buyCount_ += 1;
					}
				}
				// 次週
				else if(this.processStep_ == 15) {
					// Each repeat shifts nextWeekMonday_ by 86400, and left takes precedence.
					if(this.canvas_.CheckKeyRepeat(BririlinKey.LEFT)) {
						MyFormBase.apdat_.player_.netManager_.nextWeekMonday_ -= 86400L;
					}
					else if(this.canvas_.CheckKeyRepeat(BririlinKey.RIGHT)) {
						MyFormBase.apdat_.player_.netManager_.nextWeekMonday_ += 86400L;
					}
				}
				else if(this.processStep_ == 16) {
					this.focus_ = this.ScrollControl(this.ary1_.Size(), 11, this.focus_);
					if(this.canvas_.CheckKeyPulse(BririlinKey.ENTER)) {
						// When oneLimit_ is 0, exeNum_ is cleared before ExeEvent runs. The form
						// then closes.
						FixEvent evt = (FixEvent)this.ary1_.ElementAt(this.focus_);
						if(evt.oneLimit_ == 0) {
							evt.exeNum_ = (XInt)0;
						}
						evt.ExeEvent();
						return this.Pop();
					}
				}
				else if(this.processStep_ == 17) {
					// Step 17 only scrolls the coin list, and no entry is edited.
					MyCoin coin = MyCoin.GetInstance();
					this.focus_ = this.ScrollControl(coin.GetCoinList().Count, 11, this.focus_);
				}
				else if(this.processStep_ == 19) {
					// Stays in step 19 while the thread is running. Afterwards a threadState_ of 3
					// shows networkErr_, and check sends the form back to the top menu.
					if(this.th_ != null) {
						return true;
					}
					if(this.threadState_ == 3) {
						this.Push(MakeDialog(this.networkErr_));
					}
					check = true;
				}


			object[][] topMenu;
			// From step 0 this closes the form. From any other step it calls RefreshWeeklyBonus,
			// returns to step 0, recomputes scrolling for the top menu and releases ary1_. select_
			// is untouched, so the cursor stays where it was.
			if(MyFormBase.apdat_.IsPushSoftLabel(3) || check) {
				if(this.processStep_ == 0) {
					return this.Pop();
				}
				else {
					MyFormBase.apdat_.player_.RefreshWeeklyBonus();
					this.processStep_ = 0;
					topMenu = (object[][])this.object_;
					this.ScrollUpdate(topMenu.Length, 11);
					this.ary1_ = null;
				}
			}
			// Returning true keeps this form on the stack for the next frame.
			return true;
		}
	}
}
