/*
 * Tracks the player's net battle and friend battle records, weekly rank and progress, and runs
 * each battle as a resumable step machine. ProNetBattle and ProFriendBattle are called again and
 * again with a form. On one call a step pushes a dialog and keeps it in dialog_; on the next call
 * it takes the result, moves to the next step and auto-saves, so an interrupted battle resumes
 * where it stopped. ProRankUp uses the same dialog_ slot for the weekly report. DecideNetShipPos,
 * CheckNetShipPos and GetNetBattlePos pick and expose the map position of the battle ship, while
 * bonus arrays made by CreateNetBattleBonus are granted by AddBonus and drawn by DrawBonus. Save
 * and Load handle the persisted fields in one fixed order that must match between them.
 */
using System;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.ui;
using bririlin.unity.util;
using ext.util;
using java.io;
using java.util;
using Assets.MonkeyScript;
using form;
using main;
using data;
using game.map;
using system;
namespace game{

	/// <summary>
	/// All battle progress lives in one instance. The constructor writes the static apdat_, so
	/// AppData must be available before an instance is created.
	/// </summary>
	public class NetBattleManager
	{
		
		public const int NET_BATTLE_OPEN_RANK = 20;					//!< NetBattle開放のＲＡＮＫ
		public const int BONUS_MAX_NUM        = 10;					//!< ボーナス最大数
		
		/// <summary>
		/// The state constants hold the outcome of the current net battle, and the step constants
		/// hold where ProNetBattle is in its sequence. Both are saved as plain ints, so their
		/// values must not change.
		/// </summary>
		public const int NET_BATTLE_STATE_NONE  = 0;				//!< NetBattleの状態：なし
		public const int NET_BATTLE_STATE_START = 1;				//!< NetBattleの状態：戦闘開始
		public const int NET_BATTLE_STATE_WIN   = 2;				//!< NetBattleの状態：勝利
		public const int NET_BATTLE_STATE_LOSE  = 3;				//!< NetBattleの状態：敗北
		
		public const int NET_BATTLE_STEP_NONE  				= 0;	//!< NetBattleの進捗状況：なし
		public const int NET_BATTLE_STEP_START 				= 1;	//!< NetBattleの進捗状況：準備開始
		public const int NET_BATTLE_STEP_READY 				= 2;	//!< NetBattleの進捗状況：接続準備
		public const int NET_BATTLE_STEP_UPLOAD 			= 3;	//!< NetBattleの進捗状況：データのアップロード
		public const int NET_BATTLE_STEP_MAKE_TASK 			= 4;	//!< NetBattleの進捗状況：ゲームクエスト作成
		public const int NET_BATTLE_STEP_SEND_VICTORY 		= 5;	//!< NetBattleの進捗状況：勝敗発表
		public const int NET_BATTLE_STEP_WIN_FRIEND 		= 6;	//!< NetBattleの進捗状況：対戦相手をフレンドにする
		public const int NET_BATTLE_STEP_NEXT_DATA_RECEIVE 	= 7;	//!< NetBattleの進捗状況：対戦リストの受信
		public const int NET_BATTLE_STEP_CLEAR 				= 8;	//!< NetBattleの進捗状況：勝利報酬の表示
		public const int NET_BATTLE_STEP_END 				= 9;	//!< NetBattleの進捗状況：終了処理
		public const int NET_BATTLE_STEP_LOSE 				= 10;	//!< NetBattleの進捗状況：敗北の履歴処理
		public const int NET_BATTLE_STEP_CLEAR_2 			= 11;	//!< NetBattleの進捗状況：勝利イベント終了

		/// <summary>
		/// Friend battle steps and states are a separate pair from the net battle ones. They are
		/// driven by ProFriendBattle and reset to zero by ClearFriendBattleState.
		/// </summary>
		public const int FRIEND_BATTLE_STEP_NONE  			= 0;	//!< FriendBattleの状態：なし
		public const int FRIEND_BATTLE_STEP_START 			= 1;	//!< FriendBattleの状態：戦闘開始
		public const int FRIEND_BATTLE_STEP_SEND_RESULT		= 2;	//!< FriendBattleの状態：勝利報酬表示＆結果送信(フレンド戦)
		public const int FRIEND_BATTLE_STEP_RESULT   		= 3;	//!< FriendBattleの状態：勝利報酬表示＆結果送信(フレンド戦)
		public const int FRIEND_BATTLE_STEP_END  			= 4;	//!< FriendBattleの状態：勝利報酬表示＆結果送信(フレンド戦)

		public const int FRIEND_BATTLE_STATE_NONE  			= 0;	//!< FriendBattleの状態：なし
		public const int FRIEND_BATTLE_STATE_START 			= 1;	//!< FriendBattleの状態：戦闘開始
		public const int FRIEND_BATTLE_STATE_WIN   			= 2;	//!< FriendBattleの状態：勝利
		public const int FRIEND_BATTLE_STATE_LOSE  			= 3;	//!< FriendBattleの状態：敗北
		
		/// <summary>
		/// Being static, this is shared by every instance and reassigned on each construction.
		/// Every method reaches the player, map, bonus list and auto-save through it.
		/// </summary>
		static AppData apdat_;
		
		public int netBattleRank_ = 1;								//!< net Battle Rank.        v2.3.0
		public sbyte netRankUpTiming_ = 1;							//!< net Battleのランクアップ実施タイミング        1:月曜 0:なし
		
		/* save */
		public int netBattleTmpWin_;								//!< net Battle.        v1.4.0
		public int netBattleTmpLose_;								//!< net Battle.
		public int netBattleExp_;									//!< net Battle.
		public int netBattleWin_;									//!< net Battle.
		public int netBattleLose_;									//!< net Battle.
		public int localBattleWin_;									//!< net Battle.
		public int localBattleLose_;								//!< net Battle.
		/// <summary>
		/// Each entry is an int array. RemoveSendInfo only matches four-value entries, and Save and
		/// Load write the list as a count followed by the arrays.
		/// </summary>
		private Vector<int[]> netBattleSendInfo_ = new Vector<int[]> ();//!< net Battle.
		/// <summary>
		/// A value of -1 in both coordinates means no ship. The ship position methods set this
		/// value when there is no valid position.
		/// </summary>
		private int netBattleShipX_ = -1;							//!< net Battle.        v2.1
		private int netBattleShipY_ = -1;							//!< net Battle.        v2.1
		
		/// <summary>
		/// Holds the next Monday in the player's clock seconds. Zero means not fetched yet, and
		/// CheckRankUpTiming fills it lazily.
		/// </summary>
		public long nextWeekMonday_;								//!< net battle.        v3.0.3
		public int friendBattleStep_;								//!< friend battle.		v3.0.3
		public int friendBattleState_;								//!< friend battle.		v3.0.3
		/// <summary>
		/// Opponent for the friend battle. ProFriendBattle does nothing while this is null, even
		/// when a step is set.
		/// </summary>
		public NetBattleData friendData_ = null;					//!< friend battle.		v3.0.3
		/// <summary>
		/// An index into netBonusList_, drawn when the friend battle starts and saved with the
		/// other fields.
		/// </summary>
		public int friendBattleBonus_;								//!< friend battle.		v3.0.3
		
    	public int netBattleState_;      							//!< net Battle.        v1.5.3
    	public int netBattleStep_;       							//!< net Battle.        v1.5.3
		/// <summary>
		/// A two-element array: slot 0 is an int[] whose first value indexes netBonusList_, and
		/// slot 1 is either an Egg or an int[] of parameters. AddBonus, DrawBonus, Save and Load
		/// all depend on this shape.
		/// </summary>
		public object[] netBattleBonus_;							//!< net Battle.        v1.5.3
		
		/// <summary>
		/// When non-null, the flow that pushed this dialog takes its result on its next call.
		/// ProRankUp, ProNetBattle and ProFriendBattle all share this one slot.
		/// </summary>
		private SubForm dialog_;									//!< Formが閉じているか確認用.
		/// <summary>
		/// GetNetBattlePos returns this same array every time, so each call overwrites what earlier
		/// callers received.
		/// </summary>
		private int[] decideNetShipPosTmp_ = new int[2];			//!< 船の位置.        v2.1

		/**
		 * @brief constructor
		 */
		public NetBattleManager ()
		{
			apdat_ = AppData.GetInstance ();
			// Starts with no friend battle pending: step and state are zero and there is no
			// opponent.
			ClearFriendBattleState ();
		}
		
		/**
		 * @brief 送信済み情報を加える.
		 * @param[in] add 追加する情報 
		 */
		public void AddSendInfo (int[] add)
		{
		}
		
		/**
		 * @brief 送信済み情報を削除.
		 * @param[in] add 削除する情報 
		 */
		public void RemoveSendInfo (int[] add)
		{
			// A null argument, or one that is not exactly four values long, is ignored.
			if (add == null || add.Length != 4) {
				return;
			}

			for (int i = 0; i < netBattleSendInfo_.Size(); i++) {
				int[] list = netBattleSendInfo_.ElementAt(i);

				// An entry matches only if each of its values equals the value at the same index
				// in add.
				bool found = true;
				for (int j = 0; j < list.Length; j++) {
					if (list[j] != add[j]) {
						found = false;
						break;
					}
				}
				
				if (found) {
					// Only the first match is removed before the loop stops, so duplicates need
					// one call each.
					netBattleSendInfo_.RemoveElementAt(i);
					break;
				}
			}
		}
		
		/**
		 * @brief ネット戦におけるメダル補正値の取得
		 * @return メダル補正値
		 */
		public int GetNetBattleBonusMedal(){
			// Adds the temporary win and lose counts and clamps the sum to 0..BONUS_MAX_NUM. For
			// example, 7 and 6 give 13, which is returned as 10; a negative sum gives 0.
			int win = netBattleTmpWin_ + netBattleTmpLose_;
			if (win < 0) {
				win = 0;
			}
			if (BONUS_MAX_NUM < win) {
				win = BONUS_MAX_NUM;
			}
			
			return win;
		}
		
		/**
		 * @brief ネット戦ランクアップ 月曜日順次初期化
		 * @param[in] 現在ランク
		 * @return 次のランクのＥＸＰ（勝利数)
		 */
		public static int GetNetRankExp(int lv){
			// Wins needed to rise from rank lv grow by 2 per rank: lv 1 needs 3, lv 2 needs 5, lv 5
			// needs 11.
			return 3 + (lv - 1) * 2;
		}
		
		/**
		 * @brief 次のランクのＥＸＰ（勝利数)の取得
		 * @return 次のランクのＥＸＰ（勝利数).
		 */
		public int GetNetRankNextExp(){
			// Remaining wins to the next rank, e.g. rank 1 with 2 exp gives GetNetRankExp(1) - 2 =
			// 3 - 2 = 1. Zero or below means the target is already met.
			return GetNetRankExp(netBattleRank_) - netBattleExp_;
		}
		
		/**
		 * @brief 総戦闘勝ち数
		 * @return  総戦闘勝ち数
		 */
		public int GetTotalWin(){
			// Net and local counts are added, so these totals cover both kinds of battle.
			return netBattleWin_ + localBattleWin_;
		}
		
		/**
		 * @brief 総戦闘負け数
		 * @return  総戦闘負け数
		 */
		public int GetTotalLose(){
			return netBattleLose_ + localBattleLose_;
		}
		
		/**
		 * @brief 総戦闘数
		 * @return  総戦闘数
		 */
		public int GetTotalBattleNum(){
			return GetTotalWin() + GetTotalLose();
		}
		
		/**
		 * @brief ネット戦ボーナス作成
		 * @param[in] force 強制作成するか
		 */
		private void CreateNetBattleBonus(bool force){
			// Without force, an existing bonus is kept, so the bonus only changes when
			// ProNetBattle's end step passes true. The template comes from Lib.Random over the
			// list length, and the array comes from its CreateBonus.
			if(netBattleBonus_ == null || force){
				NetBonus nb = apdat_.netBonusList_[Lib.Random(apdat_.netBonusList_.Length)];
				netBattleBonus_ = nb.CreateBonus();
			}
		}
		
		/**
		 * @brief ネット戦船の出現地点の決定
		 */
		public void DecideNetShipPos() {
			// Without event flag 5, the ship is cleared to -1,-1 and no bonus is made.
			if (!apdat_.player_.CheckEventFlag(5)) {
				netBattleShipX_ = -1;
				netBattleShipY_ = -1;
				return;
			}
			
			LandMap lmap = apdat_.player_.GetLandMap ();
			Vector<LandChip> netBattlePos = lmap.netBattlePos_;

			// ボーナス作成
			CreateNetBattleBonus (false);
			
			// An empty spawn list falls to the else branch, which clears the ship to -1,-1.
			if (0 < netBattlePos.Size ()) {
				// 一つしか出現ポイントのないマップの時は別処理
				if (1 == netBattlePos.Size ()) {
					// With a single spawn point, the ship is placed on it even if it is already
					// there, since no other place exists.
					LandChip chip = netBattlePos.FirstElement ();
					netBattleShipX_ = chip.GetAX ();
					netBattleShipY_ = chip.GetAY ();
					return;
				}
				
				// ランダムの場所に移動させるが、同じ場所の時はループします.
				// ループは1000回. これを超えた時は出現位置を固定
				int i;
				// Draws random points until one differs from the current position. On a map with
				// two or more distinct points, the ship therefore moves on each call.
				for (i = 0; i < 1000; i++) {
					LandChip chip = netBattlePos.ElementAt (Lib.Random (netBattlePos.Size ()));
					// 前回と場所が変わっていたら
					if (netBattleShipX_ != chip.GetAX () || netBattleShipY_ != chip.GetAY ()) {
						netBattleShipX_ = chip.GetAX ();
						netBattleShipY_ = chip.GetAY ();
						break;
					}
				}
				
				// 1000回以上場所を取得できない
				if (1000 <= i) {
					// After 1000 draws without a change, for example when every point shares the
					// current coordinates, a random point is taken regardless.
					LandChip chip = netBattlePos.ElementAt (Lib.Random (netBattlePos.Size ()));
					netBattleShipX_ = chip.GetAX ();
					netBattleShipY_ = chip.GetAY ();
					return;
				}
				
			} else {
				netBattleShipX_ = -1;
				netBattleShipY_ = -1;
			}
		}
		
		/**
		 * @brief 出現ポイントが変わった時、船がそのどこにもいなければ出現地点を決め直す
		 */
		public void CheckNetShipPos() {
			// Returns early if the ship sits on any current spawn point. Otherwise, including when
			// the ship is at -1,-1, the position is decided again.
			Vector<LandChip> netBattlePos = apdat_.player_.GetLandMap ().netBattlePos_;
			for (int i = 0; i < netBattlePos.Size (); i++) {
				LandChip chip = netBattlePos.ElementAt (i);
				if (netBattleShipX_ == chip.GetAX () && netBattleShipY_ == chip.GetAY ()) {
					return;
				}
			}
			DecideNetShipPos ();
		}
		
		/**
		 * @brief ネット戦船の出現場所の取得
		 * @return 船の位置
		 */
		public int[] GetNetBattlePos() {
			// Copies the stored position first and then overrides the copy with -1,-1 when flag 5
			// is off or IsCheater is true. The stored fields are left unchanged.
			decideNetShipPosTmp_[0] = netBattleShipX_;
			decideNetShipPosTmp_[1] = netBattleShipY_;

			// 攻略マップ未達成の場合、船が現れない
			if( !apdat_.player_.CheckEventFlag(5) || apdat_.IsCheater()){
				decideNetShipPosTmp_[0] = -1;
				decideNetShipPosTmp_[1] = -1;
			}
			
			return decideNetShipPosTmp_;
		}
		
		/**
		 * @brief ランクアップ判定
		 * @return 判定結果
		 */
		public bool CheckRankUpTiming(){
			long currentTime = apdat_.player_.GetTime();
			// A zero clock is treated as no time available, so no rank-up is reported.
			if (currentTime == 0) {
				return false;
			}
			if(apdat_.player_.CheckEventFlag(5)){
				// 次回月曜日取得
				if (nextWeekMonday_ == 0) {
					// The next Monday is fetched once and cached, so this stays true after that
					// moment until the week's report (ProRankUp) takes the next one.
					nextWeekMonday_ = apdat_.player_.GetNextWeekMondaySec();
				}
				// Compares the cached Monday against a fresh GetTime call.
				if (nextWeekMonday_ <= apdat_.player_.GetTime()) {
					return true;
				}
			}
			return false;
		}

		/**
		 * @brief 週一回の報告: once a week (CheckRankUpTiming) the registered force's report, then the
		 * next Monday is taken and, where the next rank's wins are reached, the rank-up screen.
		 * @param[in] form 処理結果を受け取るFormの参照
		 * @return 処理結果(Form処理が行われたならばtrue、無処理ならばfalse)
		 */
		public bool ProRankUp(FormBase form){
			// On the first call, the report dialog is pushed only if the weekly moment has come.
			// The following call takes the result.
			if (dialog_ == null) {
				if (!CheckRankUpTiming()) {
					return false;
				}
				dialog_ = SubForm.CreateNetBattleData (3);
				return form.Push (dialog_);
			}
			dialog_ = null;
			nextWeekMonday_ = apdat_.player_.GetNextWeekMondaySec();
			// The rank-up screen is pushed only when GetNetRankNextExp is zero or below. Either
			// way the report is finished and AutoSave's result is returned.
			if (GetNetRankNextExp() <= 0) {
				form.Push (new SubForm (SubForm.TYPE_NET_RANK_UP));
			}
			return apdat_.AutoSave();
		}

		/**
		 * @brief ネット戦
		 * @param[in] form 処理結果を受け取るFormの参照
		 * @return 処理結果(Form処理が行われたならばtrue、無処理ならばfalse)
		 */
		public bool ProNetBattle(FormBase form){
			// A cheater flag drops any battle in progress, so the NONE check below returns false.
			if( apdat_.IsCheater() ){
				netBattleStep_ = NET_BATTLE_STEP_NONE;
			}
			
			/* ネット戦中じゃない */
			if (netBattleStep_ == NET_BATTLE_STEP_NONE) {
				return false;
			} else if (netBattleStep_ == NET_BATTLE_STEP_START) {
				// The start step empties the battle force and every battle group. It then moves to
				// READY without pushing a form and still returns true.
				apdat_.player_.RemoveAllBattleForce();
				for(int i = 0 ; i < apdat_.player_.battleGroup_.Length ; i ++){
					apdat_.player_.battleGroup_[i].RemoveAllElements();
				}
				
				netBattleStep_ = NET_BATTLE_STEP_READY;
				apdat_.AutoSave();
			} else if (netBattleStep_ == NET_BATTLE_STEP_READY) {
				// Every dialog step below follows the same two-call pattern: push the dialog and
				// remember it, then on the next call forget it, advance the step and auto-save.
				if (dialog_ == null) {
					dialog_ = new SubForm (89);
					return form.Push (dialog_);
				} else {
					dialog_ = null;
					netBattleStep_ = NET_BATTLE_STEP_UPLOAD;
					apdat_.AutoSave();
				}
			} else if (netBattleStep_ == NET_BATTLE_STEP_UPLOAD) {
				if (dialog_ == null) {
					dialog_ = SubForm.CreateNetBattleData (1);
					return form.Push (dialog_);
				} else {
					dialog_ = null;
					// The state becomes START before the battle form opens. Later branches treat
					// START like LOSE.
					netBattleState_ = NET_BATTLE_STATE_START;
					netBattleStep_ = NET_BATTLE_STEP_SEND_VICTORY;
					apdat_.AutoSave();
					return form.Push (SubForm.CreateNetBattle (apdat_.netBattleData_));
				}
			} else if (netBattleStep_ == NET_BATTLE_STEP_SEND_VICTORY) {
				if (dialog_ == null) {
					// challeng is 1 when the opponent's rank is below ours, 2 when equal and 3
					// when above. For example, our rank 4 against their rank 6 gives 3.
					int challeng = 1;
					if (netBattleRank_ == apdat_.netBattleData_.rank_) {
						challeng = 2;
					} else if (netBattleRank_ < apdat_.netBattleData_.rank_) {
						challeng = 3;
					}
					// Report layout: 0 here (the friend battle sends 1), then 0 for a win and 1
					// otherwise, the opponent's friend id, its record number and challeng.
					int[] data = {
						0,
						(netBattleState_ == NET_BATTLE_STATE_WIN)? 0 : 1,
						apdat_.netBattleData_.friendId_.Get(),
						apdat_.netBattleData_.recordNumber_.Get(),
						challeng
					};
					dialog_ = SubForm.CreateNetBattleData (5, data);
					form.Push (dialog_);
				} else {
					int recordNumber = dialog_.result_;
					dialog_ = null;
					// A win goes to WIN_FRIEND, and LOSE or START go to the LOSE step. Any other
					// state keeps the step, so this dialog is pushed again on the next call.
					if (netBattleState_ == NET_BATTLE_STATE_WIN) {
						netBattleStep_ = NET_BATTLE_STEP_WIN_FRIEND;
					} else if (netBattleState_ == NET_BATTLE_STATE_LOSE || netBattleState_ == NET_BATTLE_STATE_START) {
						netBattleStep_ = NET_BATTLE_STEP_LOSE;
					}
					apdat_.AutoSave();
				}
			} else if (netBattleStep_ == NET_BATTLE_STEP_WIN_FRIEND) {

				if (dialog_ == null) {
					dialog_ = SubForm.CreateNetBattleWin (apdat_.netBattleData_);
					form.Push(dialog_);
				} else {
					// event startにて掴む. v2.1.1
					Vector<Character> forceList = apdat_.netBattleData_.CreateNetForce ().human_;
					// Passes the opponent force's human list to the player's event queue under id
					// -5.
					apdat_.player_.AddEvent (-5, forceList);
					dialog_ = null;
					netBattleStep_ = NET_BATTLE_STEP_NEXT_DATA_RECEIVE;
					apdat_.AutoSave();
				}
				
			} else if (netBattleStep_ == NET_BATTLE_STEP_NEXT_DATA_RECEIVE) { // ネット戦データの受信
				if (dialog_ == null) {
					dialog_ = SubForm.CreateNetBattleData (2);
					form.Push (dialog_);
				} else {
					dialog_ = null;
					// Once the next opponent list is received, a win continues to the reward
					// screen, while LOSE or START go straight to END.
					if (netBattleState_ == NET_BATTLE_STATE_WIN) {
						netBattleStep_ = NET_BATTLE_STEP_CLEAR;
					} else if (netBattleState_ == NET_BATTLE_STATE_LOSE || netBattleState_ == NET_BATTLE_STATE_START) {
						netBattleStep_ = NET_BATTLE_STEP_END;
					}
					apdat_.AutoSave();
				}
				
			} else if (netBattleStep_ == NET_BATTLE_STEP_CLEAR) { // 勝利アイテム数表示
				if (dialog_ == null) {
					dialog_ = SubForm.CreateNetBattleClear();
					form.Push (dialog_);
				} else {
					dialog_ = null;
					netBattleStep_ = NET_BATTLE_STEP_CLEAR_2;
					apdat_.AutoSave();
				}
				
			} else if (netBattleStep_ == NET_BATTLE_STEP_CLEAR_2){ // 勝利イベン終了待ち
				// Returns false until the player's event stack is empty, so queued events finish
				// before the end step runs.
				if (0 < apdat_.player_.eventStack_.Size ()) {
					return false;
				}
				netBattleStep_ = NET_BATTLE_STEP_END;
				apdat_.AutoSave();
				
			} else if (netBattleStep_ == NET_BATTLE_STEP_END) { // 終了プロセス
				// The state is captured before both fields are reset, because the logging and the
				// result form need it.
				int state = netBattleState_;
				netBattleStep_ = NET_BATTLE_STEP_NONE;
				netBattleState_ = NET_BATTLE_STATE_NONE;
				
				object[] bonus = null;
				// 終了報告の表示
				if (state != NET_BATTLE_STATE_WIN) {
					// Only a non-win passes the current bonus to the result form; a win passes
					// null.
					bonus = netBattleBonus_;
					// Logging exceptions are caught and dropped, so a failed log does not stop the
					// end step.
					try {
						MonkeyGameLog.SendPlayerBattleData(
							apdat_.player_.GetLandMap(),
							apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetUnderChip() : null, 
							apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetCity() : null,
							"0",
							"0",
							"NET_BATTLE",
							"0",
							"fail"
							);
					} catch (Exception) {
					}
				} else {
					try {
						MonkeyGameLog.SendPlayerBattleData(
							apdat_.player_.GetLandMap(), 
							apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetUnderChip() : null, 
							apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetCity() : null,
							"0",
							"0",
							"NET_BATTLE",
							"0",
							"win"
							);
					} catch (Exception) {
					}
				}
				
				// Order matters here. DecideNetShipPos calls CreateNetBattleBonus(false), which
				// keeps the old bonus, and the forced call after it replaces that bonus.
				DecideNetShipPos();		// 船の位置を再決定
				CreateNetBattleBonus(true);	// ボーナス再作成
				// This step expects currentShip_ to be non-null.
				apdat_.player_.currentShip_.ClearScript();
				apdat_.player_.currentShip_.StateClear();
				apdat_.StartEvent(178);
				form.Push (SubForm.CreateNetBattleResult(state == NET_BATTLE_STATE_WIN, bonus));
				
			} else if (netBattleStep_ == NET_BATTLE_STEP_LOSE) {	// 再戦イベントの追加
				// Event 22 runs only when the battle ended still in START, with neither a win nor
				// a loss recorded.
				if (netBattleState_ == NET_BATTLE_STATE_START) {
					apdat_.eventList_[22].ExeEvent();
				}

				// flowにての処理に合わせ、NET_BATTLE_STEPを変更.
				netBattleStep_ = NET_BATTLE_STEP_NEXT_DATA_RECEIVE;
			}

			// Every active step returns true, including the steps that push nothing.
			return true;
		}
		
		/**
		 * @brief フレンド戦
		 * @param[in] form 処理結果を受け取るFormの参照
		 * @return 処理結果(Form処理が行われたならばtrue、無処理ならばfalse)
		 */
		public bool ProFriendBattle(FormBase form){
			// A cheater flag clears any friend battle and reports that nothing was done.
			if( apdat_.IsCheater() ){
				ClearFriendBattleState();
				return false;
			}
			
			if (friendBattleStep_ == FRIEND_BATTLE_STEP_NONE || friendData_ == null) {
				return false;
			} else if (friendBattleStep_ == FRIEND_BATTLE_STEP_START) {
				friendBattleStep_ = FRIEND_BATTLE_STEP_SEND_RESULT;
				// The bonus index is drawn and saved before the battle form is pushed.
				friendBattleBonus_ = Lib.Random(apdat_.netBonusList_.Length);
				apdat_.AutoSave();
				form.Push( SubForm.CreateFriendBattle(friendData_) );
				
			} else if (friendBattleStep_ == FRIEND_BATTLE_STEP_SEND_RESULT) {
				if (dialog_ == null) {
					// Same report layout as in ProNetBattle, except the first value is 1 and the
					// last is 0.
					int[] data = {
						1,
						(friendBattleState_ == FRIEND_BATTLE_STATE_WIN)? 0 : 1,
						friendData_.friendId_.Get(),
						friendData_.recordNumber_.Get(),
						0
					};
					dialog_ = SubForm.CreateNetBattleData (5, data);
					form.Push (dialog_);
				} else {
					dialog_ = null;
					friendBattleStep_ = FRIEND_BATTLE_STEP_RESULT;
					apdat_.AutoSave();
				}

			} else if (friendBattleStep_ == FRIEND_BATTLE_STEP_RESULT) {
				if (dialog_ == null) {
					// A win pushes the clear dialog and waits for the next call. A loss or an
					// unfinished START goes to END at once, without a dialog.
					if (friendBattleState_ == FRIEND_BATTLE_STATE_WIN) {
						dialog_ = SubForm.CreateFriendBattleClear (friendData_.GetName ());
						form.Push (dialog_);
						try {
							MonkeyGameLog.SendPlayerBattleData(
								apdat_.player_.GetLandMap(),
								apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetUnderChip() : null, 
								apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetCity() : null,
								friendData_.friendId_ + "",
								friendData_.GetName(),
								"FRIEND_BATTLE",
								friendData_.GetName(),
								"win"
								);
						} catch (Exception) {
						}

					} else {
						if (friendBattleState_ == FRIEND_BATTLE_STATE_START) {
							// As in the net battle lose path, event 22 runs only when neither a
							// win nor a loss was recorded.
							apdat_.eventList_[22].ExeEvent();
						}
						friendBattleStep_ = FRIEND_BATTLE_STEP_END;
						apdat_.AutoSave();
						
						try {
							MonkeyGameLog.SendPlayerBattleData(
								apdat_.player_.GetLandMap(),
								apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetUnderChip() : null, 
								apdat_.player_.currentShip_ != null ? apdat_.player_.currentShip_.GetCity() : null,
								friendData_.friendId_ + "",
								friendData_.GetName(),
								"FRIEND_BATTLE",
								friendData_.GetName(),
								"fail"
								);
						} catch (Exception) {
						}
					}
				} else {
					dialog_ = null;
					friendBattleStep_ = FRIEND_BATTLE_STEP_END;
					apdat_.AutoSave();
				}
				
			} else if (friendBattleStep_ == FRIEND_BATTLE_STEP_END) {
				// The state is read before ClearFriendBattleState sets it to zero.
				int state = friendBattleState_;
				ClearFriendBattleState();

				// このタイミングでボーナスをプレイヤーに渡す
				object[] bonus = null;
				// The result form gets a bonus made from netBonusList_ entry 48 only when
				// CheckWeeklyBonus(2) is true; otherwise it gets null.
				if (apdat_.player_.CheckWeeklyBonus(2)) {
					NetBonus nb = apdat_.netBonusList_[48];
					bonus = nb.CreateBonus();
				}

				form.Push (SubForm.CreateFriendBattleResult(state == FRIEND_BATTLE_STATE_WIN, bonus));
			}
			return true;
		}
		
		/**
		 * @brief Friend戦の開始状態へ.
		 * @param[in] nb 対戦相手のデータ
		 */
		public void SetFriendBattleState(NetBattleData nb){
			// Arms ProFriendBattle, whose next call sees START and opens the battle.
			friendBattleStep_ = FRIEND_BATTLE_STEP_START;
			friendBattleState_ = FRIEND_BATTLE_STATE_START;
			friendData_ = nb;
		}
		
		/**
		 * @brief Friend戦のクリア状態へ.
		 */
		public void ClearFriendBattleState(){
			// Zero equals both NONE constants.
			friendBattleStep_ = 0;
			friendBattleState_ = 0;
			friendData_ = null;
		}
		
		/**
		 * @brief ネットボーナス獲得
		 * @param[in] obj ネットボーナスイメージ
		 */
		public void AddBonus(object[] obj){
			if (obj == null) {
				return;
			}
			
			// The template index comes from the first array. An Egg in slot 1 goes to the
			// warehouse without consulting the template.
			int bonusIdx = ((int[])obj[0])[0];
			if (obj[1] is Egg) {
				apdat_.player_.AddWarehouseEgg((Egg)obj[1]);
				
			} else {
				// 処理を区分け
				int type = apdat_.netBonusList_[bonusIdx].type_;
				int[] param = (int[])obj[1];
				// Types 0 and 2 read param as an index and an amount into itemList_ or equipList_,
				// and types 3, 5 and 4 use only param[0]. Any other type grants nothing.
				if(type == 0){
					apdat_.itemList_[param[0]].Add(param[1]);
				}else if(type == 2){
					apdat_.equipList_[param[0]].Add(param[1]);
				}else if(type == 3){
					apdat_.player_.AddMoney(2,param[0]);
				}else if(type == 5){
					apdat_.player_.AddBririlinPoint(param[0]);
				}else if(type == 4){
					apdat_.player_.AddResearchPoint(0,1,param[0]);
					
					// ゲーム内コインログ送信用.
					MonkeyGameLog.SendPlayerCoinData(
						0+"", 
						param[0]+"", 
						apdat_.GetMedal()+"", 
						"SFAddBonus",
						"1"
						);	
				}
				
			}
		}
		
		/**
		 * @brief ネットボーナス獲得時描画
		 * @param[in] g   描画対象
		 * @param[in] obj ネットボーナスイメージ
		 * @param[in] x   x座標
		 * @param[in] y   y座標
		 * @param[in] frame   現在のフレーム数
		 */
		public void DrawBonus(Graphics g, object[] obj, int x, int y, int frame){
			if (obj == null) {
				return;
			}
			
			int bonusIdx = ((int[])obj[0])[0];
			if (obj[1] is Egg) {
				// An egg bonus draws a window whose width eases from 0 to 116 over the first 10
				// frames. Its label appears from frame 10.
				Lib.DrawWide(g, apdat_.resWindow_, 10, x, y, Graph.Easing(0, 116, 10, frame, 0), 2);
				if (10 <= frame) {
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(Language.TranslateText("たまご", true), x, y + 4, 2);
				}
			} else {
				int type = apdat_.netBonusList_[bonusIdx].type_;
				int[] param = (int[])obj[1];
				int type2 = 0;
				int scale = 0;
				int num = 0;
				// Maps the template type to the DrawGetCasketBox kind: 0 draws as 2, 2 as 1, 3 and
				// 5 keep their number, and 4 draws as 0 with num 1. Other types draw as kind 0
				// with zero values.
				if(type == 0 || type == 2){
					type2 = (type == 0)? 2 : 1;
					num = param[0];
					scale = param[1];
				}else if(type == 3){
					type2 = 3;
					scale = param[0];
				}else if(type == 5){
						type2 = 5;
						scale = param[0];
				}else if(type == 4){
					type2 = 0;
					num = 1;
					scale = param[0];
				}
				
				Player.DrawGetCasketBox(g, type2, num, scale, x, y, 10, frame, 2, true);
			}
		}

		/**
		 * @brief ネット戦情報にNET海賊ﾗﾝｸの表示を加える
		 * @param[in] g     どこに表示する？
		 * @param[in] nx    表示するx座標
		 * @param[in] ny    表示するy座標
		 * @param[in] anchor 左上から描画するか、右上から描画するか
		 */
		public void DrawNetBattleInfo (Graphics g, int nx, int ny, int anchor) {
			// The panel is 125 pixels wide in Japanese and 159 otherwise. With anchor bit 4 set,
			// nx is the right edge and is moved left by that width.
			int maxW = 125+ (Language.Japanese() ? 0 : 34);
			if ((anchor & 4) != 0) {
				nx -= maxW;
			}
			
			// Nothing is drawn until flag 5 is set.
			if(apdat_.player_.CheckEventFlag(5)){
				Lib.SetAlpha (g, 128);
				g.SetColor (128, 128, 128);
				g.DrawRect (nx, ny, maxW-1, 36);
				g.SetColor (17, 119, 208);
				g.FillRect (nx+1, ny+1, maxW-2, 35);
				Lib.ClearAlpha (g);

				g.SetColor (255, 255, 255);
				g.DrawString (Language.TranslateText ("Net海賊ﾗﾝｸ  ", true) + netBattleRank_, nx + maxW / 2, ny + 5, 2);

				object[][] keyAndZoomAndWidth = null;
				// While wins are still needed, a three-part line is built. Otherwise a single line
				// is shown, once GetNetRankNextExp reaches zero or below.
				if (0 < GetNetRankNextExp()) {
					if (Language.Japanese()) {
						// 日本語の場合、月曜までに10勝で昇格という情報
						keyAndZoomAndWidth = new object[][] {
							new object[] { "月曜までに",									
								new int[] { Graphics.GetColorOfRGB(187, 187, 187), 10, 0 } },
							new object[] { this.GetNetRankNextExp() + "勝",	
								new int[] { Graphics.GetColorOfRGB(255, 255, 255), 12, 0 } },
							new object[] { "で昇格",
								new int[] { Graphics.GetColorOfRGB(187, 187, 187), 10, 0 } }
						};
					} else if(AppData.isTH() || AppData.isSC() || AppData.isTC()){
						keyAndZoomAndWidth = new object[][] {
							new object[] { form.MyFormBase.LT("月曜までに"),									
								new int[] { Graphics.GetColorOfRGB(187, 187, 187), 9, 0 } },
							new object[] { this.GetNetRankNextExp() + form.MyFormBase.LT("勝"),	
								new int[] { Graphics.GetColorOfRGB(255, 255, 255), 10, 0 } },
							new object[] { " "+form.MyFormBase.LT("で昇格"),
								new int[] { Graphics.GetColorOfRGB(187, 187, 187), 9, 0 } }
						};
					} else {
						// その他の言語では、月曜までに10勝で昇格という情報
						keyAndZoomAndWidth = new object[][] {
							new object[] { form.MyFormBase.LT ("月曜までに", this.GetNetRankNextExp()),									
								new int[] { Graphics.GetColorOfRGB(255, 255, 255), 9, 0 } },
							new object[] { form.MyFormBase.LT ("勝"),	
								new int[] { Graphics.GetColorOfRGB(187, 187, 187), 9, 0 } },
							new object[] { form.MyFormBase.LT ("で昇格"),
								new int[] { Graphics.GetColorOfRGB(187, 187, 187), 9, 0 } }
						};
					}
				} else {
					// 既にランクが最高のため、月曜に昇格の情報のみ
					keyAndZoomAndWidth = new object[][] {
						new object[] { Language.TranslateText("月曜日に昇格", true),
							new int[] { Graphics.GetColorOfRGB(255, 255, 255), 12, 0 } }
					};
				}

				// 各文字列の横幅を取得
				int totalWidth = 0;
				// The first pass measures each part at its own font size, taken from slot 1. It
				// stores the width in slot 2 and restores the previous size after each part.
				for (int i = 0; i < keyAndZoomAndWidth.Length; i ++) {
					String key = (String)keyAndZoomAndWidth[i][0];
					int[] zoomAndDwidth = (int[])keyAndZoomAndWidth[i][1];
					bririlin.unity.ui.Font font = g.GetFont(null);
					int fs = font.GetSize();
					Lib.SetFontSize(g, font, zoomAndDwidth[1]);
					zoomAndDwidth[2] = font.StringWidth(key);
					totalWidth += zoomAndDwidth[2];
					Lib.SetFontSize(g, font, fs);
				}
				
				// 文字を中央寄せで描画
				int start = nx + maxW / 2 - totalWidth / 2;
				// The second pass draws the parts left to right from the centred start. Each part
				// is shifted down by 12 minus its size, so size 9 sits 3 pixels lower.
				for (int i = 0; i < keyAndZoomAndWidth.Length; i ++) {
					String key = (String)keyAndZoomAndWidth[i][0];
					int[] zoomAndDwidth = (int[])keyAndZoomAndWidth[i][1];
					bririlin.unity.ui.Font font = g.GetFont(null);
					int fs = font.GetSize();
					Lib.SetFontSize(g, font, zoomAndDwidth[1]);
					g.SetColor(zoomAndDwidth[0]);
					g.DrawString(key, start, ny + 21 + (12 - zoomAndDwidth[1]));
					start += zoomAndDwidth[2];
					Lib.SetFontSize(g, font, fs);
				}

			}
		}

		/**
		 * @brief 書き出し
		 * @param[in] os 書き出し対象
		 */
		public void Save (OutputStream os) {
			/* 1.4.0 */
			StreamUtil.WriteInt(os, netBattleRank_);
			StreamUtil.WriteInt(os, netBattleExp_);
			StreamUtil.WriteInt(os, netBattleWin_);
			StreamUtil.WriteInt(os, netBattleLose_);
			StreamUtil.WriteInt(os, localBattleWin_);
			StreamUtil.WriteInt(os, localBattleLose_);
			
			// Written as a count and then each array, which matches the read loop in Load.
			StreamUtil.WriteInt(os, netBattleSendInfo_.Size());
			for (int i = 0; i < netBattleSendInfo_.Size(); i ++) {
				Lib.WriteIntArray(os, netBattleSendInfo_.ElementAt(i));
			}
			
			/* 1.5.3 */
			StreamUtil.WriteInt(os, netBattleShipX_);
			StreamUtil.WriteInt(os, netBattleShipY_);
			StreamUtil.WriteInt(os, netBattleState_);
			StreamUtil.WriteInt(os, netBattleStep_);

			/* 1.9.6 */
			StreamUtil.WriteLong(os, nextWeekMonday_);

			// ネットボーナス
			if(netBattleBonus_ != null){
				// Bonus marker byte: 0 means a bonus follows (its template index, then 0 with an
				// Egg or 1 with an int array), and 1 means none.
				StreamUtil.WriteByte(os, 0);
				int[] obj1 = (int[])netBattleBonus_[0];
				int obj1Num = obj1[0];
				object obj2 = netBattleBonus_[1];
				StreamUtil.WriteInt(os, obj1Num);
				if(obj2 is Egg){
					StreamUtil.WriteByte(os, 0);
					((Egg)obj2).Save(os);
				}else{
					StreamUtil.WriteByte(os, 1);
					Lib.WriteIntArrayLength(os, (int[])obj2);
				}				
			}else{
				StreamUtil.WriteByte(os, 1);
			}

			// FriendBattle
			StreamUtil.WriteInt(os, friendBattleStep_);
			StreamUtil.WriteInt(os, friendBattleState_);
			// The friend data flag is 1 for null and 0 when packed data follows.
			StreamUtil.WriteByte(os, (sbyte)((friendData_ == null) ? 1 : 0));
			if (friendData_ != null) {
				byte[] b = friendData_.PackData ();
				StreamUtil.Write (os, b, true);
			}
			StreamUtil.WriteInt(os, friendBattleBonus_);
		}
		
		/**
		 * @brief 読み込み.
		 * @param[in] var_in 読み込み対象
		 */
		public void Load (InputStream var_in) {
			/* 1.4.0 */
			netBattleRank_ = (int)StreamUtil.ReadInt(var_in);
			netBattleExp_ = (int)StreamUtil.ReadInt(var_in);
			netBattleWin_ = (int)StreamUtil.ReadInt(var_in);
			netBattleLose_ = (int)StreamUtil.ReadInt(var_in);
			localBattleWin_ = (int)StreamUtil.ReadInt(var_in);
			localBattleLose_ = (int)StreamUtil.ReadInt(var_in);
			
			// sendinfoを取得
			netBattleSendInfo_ = new Vector<int[]> ();
			int size = (int)StreamUtil.ReadInt (var_in);
			for (int i = 0; i < size; i++) {
				netBattleSendInfo_.Add (Lib.ReadIntArray (var_in));
			}
			
			/* 1.5.3 */
			netBattleShipX_ = (int)StreamUtil.ReadInt(var_in);
			netBattleShipY_ = (int)StreamUtil.ReadInt(var_in);
			netBattleState_ = (int)StreamUtil.ReadInt(var_in);
			netBattleStep_ = (int)StreamUtil.ReadInt(var_in);

			/* 1.9.6 */
			nextWeekMonday_ = StreamUtil.ReadLong (var_in);

			// ネットボーナス
			netBattleBonus_ = null;
			// Rebuilds the bonus as {int[]{index}, Egg or int[]}. Only the first value of the
			// index array survives a save and load.
			if(StreamUtil.ReadByte(var_in) == 0){
				int obj1Num = StreamUtil.ReadInt(var_in);
				object obj2 = null;
				if(StreamUtil.ReadByte(var_in) == 0){
					Egg egg = new Egg();
					egg.Load(var_in);
					obj2 = egg;
				}else{
					obj2 = Lib.ReadIntArray(var_in);
				}	
				netBattleBonus_ = new object[]{new int[]{obj1Num},obj2};
			}

			// FriendBattle情報
			friendBattleStep_ = (int)StreamUtil.ReadInt (var_in);
			friendBattleState_ = (int)StreamUtil.ReadInt (var_in);
			// Reset first, so a flag of 1 leaves no opponent.
			friendData_ = null;
			if (0 == StreamUtil.ReadByte (var_in)) {
				byte[] buff = StreamUtil.Read (var_in, true);
				friendData_ = new NetBattleData ();
				friendData_.UnPackData (buff);
			}
			friendBattleBonus_ = (int)StreamUtil.ReadInt (var_in);
		}
	}

}
