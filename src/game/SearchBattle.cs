/*
 * Runs one two-sided battle between the player's force in force_[0] and an enemy force in
 * force_[1]. _init builds both sides, scaling the enemy group list by level, hard mode and
 * nightmare settings. CheerUpdate calls Update one or more times per frame. Update ticks effects,
 * dead fighters and both forces, then drains script_, a queue of int arrays whose first element is
 * an SCR_ type. Only when that queue is empty does Update read state_ to queue the next commands.
 * The draw methods read the same head entry to animate HP meters, the window slide and the end
 * overlay, and Save and Load use one fixed field order.
 */
using System;
using bririlin.common;
using bririlin.common.cfg;
using bririlin.unity;
using bririlin.unity.graph;
using bririlin.unity.graphics;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using form;
using data;
using ext.util;
using main;
using surface;
using java.io;
using java.lang;
using java.util;

namespace game {
	/// <summary>
	/// Search戦闘
	/// </summary>
	public class SearchBattle : FieldBase {
		//関連定数
		const int STATE_WINDOW_OPEN = 0;
		/// <summary>
		/// Values of state_. Outside _init, ContinueInit and Load, state_ changes only when an
		/// SCR_CHANGE_STATE entry reaches the head of script_, so a queued change takes effect
		/// after the entries before it finish.
		/// </summary>
		const int STATE_BATTLE = 1;
		const int STATE_STUFF = 2;
		public const int STATE_BATTLE_END = 3;
		const int STATE_NEXT_START = 4;
	
		/// <summary>
		/// Direction of the window slide kept in openState_; MoveWindow restarts its frame count
		/// whenever the requested direction differs from this.
		/// </summary>
		const int OPEN_STATE_OPEN = 0;
		const int OPEN_STATE_CLOSE = 1;
	
		/// <summary>
		/// Pixel height of the battle strip: the full open height of the slide and the height of
		/// the off-screen image.
		/// </summary>
		const int WINDOW_HEIGHT = 68;
	
		/// <summary>
		/// Frame length used for the window slide, the post-opening wait, HP meter easing and the
		/// next-start walk-in; the debug key also uses it as the update count per frame.
		/// </summary>
		const int OPENING_MAX_FRAME = 20;
		
		/// <summary>
		/// Starting camera offset; SCR_BATTLE_START adds the lead player's horizontal speed to
		/// cameraX_ each frame, so the background scrolls as the party walks in.
		/// </summary>
		const int CAM_START_POS = -180;
		
		
		/// <summary>
		/// Type codes stored at index 0 of each script_ entry; the other indices hold per-type step
		/// counters and arguments, set by the AddCommand methods below.
		/// </summary>
		const int SCR_BATTLE_START = 0;
		const int SCR_CHANGE_STATE = 1;
		const int SCR_LINE_STUFF = 2;
		const int SCR_BATTLE_END = 3;
		const int SCR_START_TALK = 4;
		const int SCR_END_TALK = 5;
		const int SCR_NEXT_START = 6;
		public const int SCR_BATTLE_COMMAND = 7;
		public const int SCR_BATTLE_ITEM = 8;
		const int SCR_CANNON_DAMAGE = 9;
		const int SCR_RESERVE_CLEAR = 10;
	
		//参照データ
		ResourceManager resBg_;
	
		public int state_;
	
		/// <summary>
		/// Current slide direction and how many frames it has run; openFrame_ is also zeroed by
		/// SCR_BATTLE_START and compared against 12 there.
		/// </summary>
		int openState_;
		int openFrame_;
		/// <summary>
		/// Visible height of the strip; Draw subtracts it from the drawing y, so 0 keeps the strip
		/// out of view and WINDOW_HEIGHT shows it fully.
		/// </summary>
		public int openHeight_;
	
		//戦闘情報
		public int enemyGroupID_;
		/// <summary>
		/// Enemy level after the level-ratio multiply in _init; drawn beside the team name during
		/// the opening and saved.
		/// </summary>
		int enemyLv_;
	
		/// <summary>
		/// The two short constructors leave the default here, while _init and ContinueInit reset it
		/// to CAM_START_POS.
		/// </summary>
		int cameraX_ = -200;
		/// <summary>
		/// 1 for a fresh battle and 0 after ContinueInit; Update queues the opening talk only when
		/// this is 1.
		/// </summary>
		public sbyte isContinue_ = 1;
		public sbyte isBossBattle_ = 1;		// ただの敵が出現する場合かどうか
	
		/// <summary>
		/// Millisecond timestamp used by CheerUpdate to take one unit of high-speed time per
		/// elapsed second; 0 means the timer has not started.
		/// </summary>
		long highSpeedCounter_;
	
		//生成用
		public SearchBattle (bool classload) {
		}
		
		/// <summary>
		/// Sets only apdat_ and resBg_; Load is what creates script_, force_, effect_, deadFighter_
		/// and dropItem_ for an instance made this way, and it reads apdat_.save_, so apdat_ must
		/// be set first.
		/// </summary>
		public SearchBattle (ResourceManager res) {
			apdat_ = AppData.GetInstance();

			resBg_ = res;
		}
	
		/// <summary>
		/// This form always passes isSurvey 1 and forwards isBossBattle, so it is the one that can
		/// enable nightmare extras.
		/// </summary>
		public SearchBattle (ResourceManager res, int groupID, int enemyLv, bool isBossBattle) {
			_init(res, groupID, enemyLv, 1, isBossBattle);
		}
	
		/// <summary>
		/// This form always passes isBossBattle false, so NightmareEnable is false for battles
		/// built through it.
		/// </summary>
		public SearchBattle (ResourceManager res, int groupID,  int enemyLv, sbyte isSurvey) {
			_init(res, groupID, enemyLv, isSurvey, false);
		}

		/// <summary>
		/// A side with no fighters ends the battle state at once. A queued SCR_LINE_STUFF also
		/// counts, because it sits ahead of its SCR_CHANGE_STATE to STATE_STUFF. CheerUpdate uses
		/// this to decide whether high-speed time is consumed.
		/// </summary>
		public override bool IsBattleState () {
			if (0 == force_[0].Size() || 0 == force_[1].Size() ) {
				return false;
			}
			
			if (state_==STATE_BATTLE || state_==STATE_STUFF) {
				return true;
			}
			if (0 < script_.Size()) {
				int[] script = (int[])script_.ElementAt(0);
				if (script[0]==SCR_LINE_STUFF) {
					return true;
				}
			}
			return false;
		}
	
		/// <summary>
		/// Survey battles never use three lines, whatever the player's line count.
		/// </summary>
		public override bool IsTripleLine () {
			return IsSurvey() == false && 3 <= apdat_.player_.GetBattleForceLineNum();
		}

		/// <summary>
		/// Null-guarded on apdat_ and player_; true when a survey course is set or the current ship
		/// is in a pirate battle.
		/// </summary>
		public bool IsSurvey () {
			return apdat_ != null && apdat_.player_!=null && (null!=apdat_.player_.surveyCourse_ 
				|| (null!=apdat_.player_.currentShip_ && apdat_.player_.currentShip_.IsPirateBattle()));
		}
	
		/// <summary>
		/// The order matters: the queues are reset first, then the level is scaled, the player
		/// force is built, enemy groups and nightmare extras are added, formations are set, and
		/// hpMax_ is summed last so it covers every enemy added.
		/// </summary>
		void _init (ResourceManager res, int groupID,  int enemyLv, sbyte isSurvey, bool isBossBattle) {
			isContinue_ = 1;
			effect_ = new Vector();
			script_ = new Vector();
	
			state_ = STATE_WINDOW_OPEN;
			cameraX_ = CAM_START_POS;
			
			isBossBattle_ = isBossBattle ? (sbyte)0 : (sbyte)1;
			
			apdat_ = AppData.GetInstance();
			resBg_ = res;
			
			// The nightmare count is taken from the unscaled level, before the ratio multiply on
			// the next line.
			int num = apdat_.player_.GetNightmareCount(enemyLv);
			// For example, quest level 40 with ratio 2 becomes 80, and every later use of enemyLv
			// sees 80.
			enemyLv *= apdat_.player_.GetEnemyLvRatio();
			if (Config.DEBUG) {
				Lib.Log("クエストLv="+enemyLv+":"+apdat_.player_.GetEnemyLvRatio()+"倍:ﾅｲﾄﾒｱ="+num);
			}
			
			enemyLv_ = enemyLv;
	
			// Side 0 is the player and side 1 the enemy; CreatePlayerForce replaces force_[0] with
			// its own list.
			force_ = new Vector<SearchFighter>[2];
			force_[0] = new Vector<SearchFighter>();
			force_[1] = new Vector<SearchFighter>();
			CreatePlayerForce(isSurvey);
			
			enemyGroupID_ = groupID;
			// The chosen group is always first, so the battle has at least this group even when no
			// extra groups are added.
			Vector grlist = new Vector();
			grlist.AddElement(apdat_.enemyGroupList_[groupID]);
	
			// min_num uses integer division, so rank 25 gives 2*2=4, and any rank under 20 gives
			// at most 2.
			int rank = data.CourseData.GetRank(enemyLv);
			int min_num = rank/10 * 2;
			// Extra groups are only drawn at or above the limit-break level, in hard mode, or when
			// the rank floor asks for more than one group.
			if (cfg.MyConfig.ENEMY_LV_LIMIT_BREAK<=enemyLv || apdat_.player_.IsHardMode() || 1<min_num) {
				int main_id = apdat_.enemyGroupList_[groupID].upperID_;
				// A group without an upper list falls back to the current course's enemy list: the
				// survey course area when isSurvey is 0, the search course otherwise, and id 1
				// when that course is null.
				if (-1==main_id) {
					if (0==isSurvey) {
						main_id = null!=apdat_.player_.surveyCourse_ ? apdat_.player_.surveyCourse_.GetLandArea().enemyListID_.Value : 1;
					}else {
						main_id = null!=apdat_.player_.searchCourse_ ? apdat_.player_.searchCourse_.course_.battleGroupID_.Value : 1;
					}
				}
				Vector<EnemyGroup> list = apdat_.player_.GetEnemyGroup(main_id);
		
				// One group per 50 levels plus one, raised to 4 in hard mode, then to min_num,
				// then capped at 25; for example level 120 gives 3, hard mode makes it 4, and
				// min_num 4 leaves it at 4.
				int  num1 = enemyLv/50 + 1;
				if (apdat_.player_.IsHardMode() && num1<4) {
					num1 = 4;
				}
				if (num1 < min_num) {
					num1 = min_num;
				}
				if (25<num1) {
					num1 = 25;
				}
				
				//ﾅｲﾄﾒｱ ｸｴｽﾄ 既存グループ数を減らす
				if (NightmareEnable(isSurvey, isBossBattle) && 0<num && 10<=num1) {
					num1 -= num * 5;
					if (num1<10) {
						num1 = 10;
					}
				}
				
				// Draws random groups until the target count is reached, keeping a draw only when
				// Lib.Random(101) is at most its upperRatio_. The list must therefore hold a group
				// that can pass, because the loop has no other exit. When num1 is 1 the loop does
				// not run, since grlist already holds the main group.
				while (grlist.Size() < num1) {
					EnemyGroup grp = list.ElementAt(Lib.Random(list.Size()));
					if (Lib.Random(101)<=grp.upperRatio_) {
						grlist.AddElement(grp);
					}
				}
			}
			
			int i;
			for (i=0; i<grlist.Size(); i++) {
				AddEnemyGroup((EnemyGroup)grlist.ElementAt(i), enemyLv);
			}

			bool finder = false;
			// Every enemy is set to isLeader_ 1, and only the first one the group's capture test
			// accepts is set to 0, so at most one enemy gets 0.
			for (int m=0; m<force_[1].Size(); m++) {
				FighterBase ftr = force_[1].ElementAt(m);

				ftr.isLeader_ = 1;
				if (!finder && apdat_.enemyGroupList_[groupID].IsGroupLeaderCapture(ftr)) {
					finder = true;
					ftr.isLeader_ = 0;
				}
			}
			
			// Nightmare enemies are added after the leader pass and before SetFormation, so they
			// are placed with the rest and included in hpMax_[1].
			if (NightmareEnable(isSurvey, isBossBattle)) {
				//ﾅｲﾄﾒｱ
				AddNightmare(num, enemyLv);
			}
			
			SetFormation(1, force_[1]);
	
			if (Config.DEBUG) {
				for (int ind=0; ind<force_[1].Size(); ind++) {
					SearchFighter sfd = force_[1].ElementAt(ind);
					string sfd_name = sfd.crew_.GetName();
					bool nightmare = sfd.crew_ is Monster && 0==((Monster)sfd.crew_).nightmareFlag_;
					Lib.Log("i="+ind+":"+sfd_name+":"+nightmare+":"
						+"HP"+sfd.GetParam(0)
						+":SP"+sfd.GetParam(1)
						+":atk="+sfd.GetParam(2)
						+":def="+sfd.GetParam(3)
						+":spd="+sfd.GetParam(4)
						+":wiz="+sfd.GetParam(5));
				}
			}
			
			// hpMax_ holds each side's summed maximum HP; the meters draw current HP as a ratio of
			// it.
			hpMax_ = new int[2];
			for (int id=0; id<hpMax_.Length; id++) {
				Vector force = (Vector)force_[id];
				for (int ind=0; ind<force.Size(); ind++) {
					SearchFighter ftr = (SearchFighter)force.ElementAt(ind);
					hpMax_[id] += ftr.crew_.GetHPMax();
				}
			}
		}
		
		/// <summary>
		/// Needs a nonzero isSurvey, nightmare mode on the player, and the isBossBattle argument
		/// true.
		/// </summary>
		bool NightmareEnable (sbyte isSurvey, bool isBossBattle) {
			return 0!=isSurvey && apdat_.player_.IsNightmareMode() && isBossBattle;
		}

		/// <summary>
		/// Sorts the enemy monsters' models into six buckets by size_+evoRank_+3, skipping indexes
		/// outside the array. Each nightmare then comes from the highest non-empty bucket. The draw
		/// prefers the active attribute, with a small chance of taking any model.
		/// </summary>
		void AddNightmare (int nightmareCount, int enemyLv) {
			Vector<EnemyModel>[] modelList = new Vector<EnemyModel>[6];
			for (int ind=0; ind<modelList.Length; ind++) {
				modelList[ind] = new Vector<EnemyModel>();
			}
			
			for (int num=force_[1].Size()-1; 0<=num; num--) {
				SearchFighter ftr = force_[1].ElementAt(num);
				if (ftr.crew_ is Monster) {
					EnemyModel model = ((Monster)ftr.crew_).GetModel();
					
					// For example, size_ 1 with evoRank_ 0 lands in bucket 4.
					int lv = model.size_ + (model.evoRank_+3);
					if (Lib.CheckLength(modelList, lv) 
							&& !Lib.CheckLength(apdat_.enemyModelList_, modelList[lv].IndexOf(model))) {
						modelList[lv].Add(model);
					}
				}
			}
			
			for (int num=0; num<nightmareCount; num++) {
				EnemyModel best = null;
				// Scans from the top bucket down and stops at the first bucket that yields a
				// model, so nightmares copy the largest models present.
				for (int ind=modelList.Length-1; 0<=ind && null==best; ind--) {
					if (0<modelList[ind].Size()) {
						// Up to BATTLE_COMMAND_EFFECT_TIME random picks are tried; if none
						// matches, the last pick is still used.
						for (int num2=0; num2<BATTLE_COMMAND_EFFECT_TIME; num2++) {
							best = modelList[ind].ElementAt(Lib.Random(modelList[ind].Size()));
							if (best.attribute_ == EnemyModel.GetActiveAttribute() || Lib.Random(101)<10) {
								break;
							}
						}
					}
				}
				
				if (null!=best) {
					// Each extra is created for side 1 at the scaled level; nightmareFlag_ 0 is
					// what DrawFrontInfo and CommandCannonDamage test for.
					SearchFighter ftr = SearchFighter.CreateEnemy(this, 1, best.id_, enemyLv);
					((Monster)ftr.crew_).nightmareFlag_ = 0;
					((Monster)ftr.crew_).SetNightmareState();
					ftr.hide_ = 0;
	
					force_[1].AddElement(ftr);
				}
			}
		}

		/// <summary>
		/// Starts another round against the same enemies: only the player side is rebuilt, enemies
		/// are shown again, and isContinue_ 0 stops the opening talk from being queued again.
		/// </summary>
		public void ContinueInit (sbyte isSurvey) {
			isContinue_ = 0;
			
			effect_ = new Vector();
			script_ = new Vector();
	
			state_ = STATE_WINDOW_OPEN;
			cameraX_ = CAM_START_POS;
			
			force_[0] = new Vector<SearchFighter>();
			CreatePlayerForce(isSurvey);
			for (int i=0; i<force_[1].Size(); i++) {
				SearchFighter fgr = force_[1].ElementAt(i);
				fgr.hide_ = 0;
			}

			// Only hpMax_[0] is recomputed; hpMax_[1] keeps the original enemy total, so the enemy
			// meter continues from the damage already dealt.
			Vector force = (Vector)force_[0];
			hpMax_[0] = 0;
			for (int ind=0; ind<force.Size(); ind++) {
				SearchFighter ftr = (SearchFighter)force.ElementAt(ind);
				hpMax_[0] += ftr.crew_.GetHPMax();
			}
			
			SetFormation(1, force_[1]);
		}

		/// <summary>
		/// Builds force_[0] for the current mode. allMember gets a fighter for every candidate,
		/// dead ones included, but force_[0] gets only living ones. Monsters are added when needed,
		/// an optional saved order is applied, and then SetFormation places the side.
		/// </summary>
		void CreatePlayerForce (sbyte isSurvey) {		
			//-------- 陣形
			force_[0] = new Vector<SearchFighter>();
			
			Vector humans = null;
			bool isTeam1 = false;
			
			//出撃人員ﾁｪｯｸ
			if (0==isSurvey) {
				
				Vector suports = apdat_.player_.GetForce();
				// Takes the first line of GetForce that holds any living member, the whole line
				// including its dead members. Once humans is set, both loop conditions fail, so
				// the search ends at that line.
				for (int depth=0; depth<suports.Size() && null==humans; depth++) {
					Vector line = (Vector)suports.ElementAt(depth);
					for (int lin=0; lin<line.Size() && null==humans; lin++) {
						Human human = (Human)line.ElementAt(lin);
						if (human.crew_.IsDead()==false) {
							humans = line;
							continue;
						}
					}
				}
			}else {
				//隊チェック
				humans = apdat_.player_.GetSearceForce(false);
				isTeam1 = true;
			}
			
			Human monsterMaster = null;
			bool isEmptyMember = true;
			Vector<SearchFighter> allMember = new Vector<SearchFighter>();
			
			if (null!=humans) {
				for (int ind=0; ind<humans.Size(); ind++) {
					Human human = (Human)humans.ElementAt(ind);
					SearchFighter ftr = new SearchFighter(human, this);
					allMember.Add(ftr);
					
					if (human.crew_.IsDead()) {
						continue;
					}
					
					if (human.crew_ is Character && ((Character)human.crew_).IsMonsterMaster()) {
						monsterMaster = human;
					}

					isEmptyMember = false;
					force_[0].AddElement(ftr);
				}
			}
			
			//モンスターマスターを含む場合、管理中のMonsterを追加する
			//自軍が空の場合も
			if (null!=monsterMaster || isEmptyMember) {
				for (int ind=0; ind<apdat_.humans_[0].Size(); ind++) {
					Human human = (Human)apdat_.humans_[0].ElementAt(ind);
					if (!(human.crew_ is Monster)) {
						continue;
					}
					if (human.isExtForce_ == 1) {
						continue;
					}
					SearchFighter ftr = new SearchFighter(human, this);
					allMember.Add(ftr);

					if (human.crew_.IsDead()) {
						continue;
					}

					// Each living monster is reset and, when a master exists, moved to the
					// master's map, position and direction before joining.
					human.Clear();
					if (null != monsterMaster) {
						human.SetMap(monsterMaster.map_);
						human.SetPosition(monsterMaster.x_, monsterMaster.y_, monsterMaster.dir_);
					}
					if (human.state_ != 8) {
						human.ChangeState(6);
					}
					
					// Removes from battleGroup_[0] every group that holds this monster in its deck
					// or dead list. It clears the link on both ends of the target pair first, so
					// the remaining group no longer points at the removed one. Walking backward
					// keeps RemoveElementAt from skipping entries.
					Vector grpList = apdat_.player_.battleGroup_[0];
					for (int ind2=grpList.Size()-1; 0<=ind2; ind2--) {
						BattleGroup grp = (BattleGroup)grpList.ElementAt(ind2);
						if (null!=grp.GetDeckFighter(human)
							|| grp.IsInDeadFighter(human)) {
							if (grp.targetGroup_ != null) {
								grp.targetGroup_.targetGroup_ = null;
							}
							grp.targetGroup_ = null;
							grpList.RemoveElementAt(ind2);
						}
					}

					// Monsters are unhidden only when isSurvey is 1.
					if (isSurvey == 1) 
						human.hide_ = 0;
					force_[0].AddElement(ftr);
				}
			}
	
			// With free editing, questForce_ lists indexes into allMember in the wanted order, and
			// members it does not list follow in their original order. Dead fighters are then
			// dropped. For example, allMember [A,B,C] with questForce_ [2,0] gives C, A, B.
			if (isTeam1 && apdat_.player_.IsForceFreeEdit()) {
				//隊を並び替え
				ForceEditData forceEdit = ForceEditData.GetInstance();
				forceEdit.Init();
				
				for (int ind=0; ind<allMember.Size(); ind++) {
					SearchFighter ftr = allMember.ElementAt(ind);
					ftr.sortID_ = 0;
					ftr.delete_ = false;
				}
			
				Vector<SearchFighter> list = new Vector<SearchFighter>();
				for (int ind=0; ind<forceEdit.questForce_.Length; ind++) {
					int num = forceEdit.questForce_[ind];
					if (Lib.CheckLength(allMember, num)) {
						SearchFighter ftr = allMember.ElementAt(num);
						ftr.sortID_ = num;
						ftr.delete_ = true;
						list.Add(ftr);
					}
				}
				for (int ind=0; ind<allMember.Size(); ind++) {
					SearchFighter ftr = allMember.ElementAt(ind);
					if (ftr.delete_) {
						continue;
					}
					
					list.Add(ftr);
				}

				//倒れているものは消す
				for (int ind=list.Size()-1; 0<=ind; ind--) {
					SearchFighter ftr = list.ElementAt(ind);
					if (ftr.crew_.IsDead()) {
						list.RemoveElementAt(ind);
					}
				}

				// This replaces the list built above, so in this mode the saved order wins over
				// the gathering order.
				force_[0] = list;
			}
			
			SetFormation(0, force_[0]);
		}
	
		bool OpenWindow (int openLength) {
			return MoveWindow(OPEN_STATE_OPEN, openLength);
		}
	
		bool CloseWindow (int closeLength) {
			return MoveWindow(OPEN_STATE_CLOSE, closeLength);
		}
	
		/// <summary>
		/// Each call advances the slide one frame and returns true once openFrame_ reaches length,
		/// clamping it there. For length 20, calls 1 to 19 ease openHeight_ and return false, and
		/// call 20 returns true, leaving openHeight_ at its last eased value. While opening, a
		/// height within 2 of WINDOW_HEIGHT snaps to it.
		/// </summary>
		bool MoveWindow (int state, int length) {
			if (openState_ != state) {
				openState_ = state;
				openFrame_ = 0;
			}
			openFrame_++;
			int startY = openState_==OPEN_STATE_OPEN ?            0 : WINDOW_HEIGHT;
			int stopY  = openState_==OPEN_STATE_OPEN ? WINDOW_HEIGHT : 0;
			if (openFrame_<length) {
				openHeight_ = Graph.Easing(startY, stopY, length, openFrame_, 80);
				if (JMath.Abs(WINDOW_HEIGHT-openHeight_)<=2) {
					openHeight_ = stopY;
				}
				return false;
			}
			openFrame_ = length;
			return true;
		}
		
		/// <summary>
		/// Runs GetFpsSkipNum updates per frame, plus one while high-speed mode is on during
		/// battle. Returns false as soon as an Update reports the battle over. The loop stops early
		/// when the form is no longer on top.
		/// </summary>
		public bool CheerUpdate (SubForm form, Canvas canvas) {
			int process = 1;

			apdat_.frmGame_.CheckFpsBoost();
			process = apdat_.frmGame_.GetFpsSkipNum();

			if (IsBattleState()) {
				// Once per elapsed second of battle state, high-speed mode uses one unit of
				// highSpeedTime_; going below 0 clamps it to 0 and sets highSpeedEnable_ to 1.
				if (0==highSpeedCounter_) {
					highSpeedCounter_ = JSystem.CurrentTimeMillis();
				}else {
					if (1000L<JSystem.CurrentTimeMillis() - highSpeedCounter_) {
						highSpeedCounter_ = JSystem.CurrentTimeMillis();
						if (apdat_.player_.IsHighSpeedMode()) {
							apdat_.player_.highSpeedTime_.Add(-1);
							if (apdat_.player_.highSpeedTime_.Get() < 0) {
								apdat_.player_.highSpeedTime_.Set(0);
								apdat_.player_.highSpeedEnable_.Set(1);
							}
						}
					}
				}
				if ( apdat_.player_.IsHighSpeedMode()) {
					process++;
				}
			}
			
			if (Config.DEBUG && canvas.CheckKeyState(16)) {
				process = OPENING_MAX_FRAME;
			}

			// For example, a skip count of 1 with high speed on runs BattleCommandUpdate and
			// Update twice in this frame.
			for (int ind=0; ind<process; ind++) {
				BattleCommandUpdate(2);
				if (!Update(form)) {
					return false;
				}
				if (!apdat_.IsTopForm(form)) {
					break;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Order per tick: effects, dead fighters, both forces, then the script queue. Any
		/// unfinished entry ends the tick before the state checks, so state_ only queues new
		/// commands when the queue is empty. It returns false only in STATE_BATTLE_END. num records
		/// how far the tick got for the error log before the exception is rethrown.
		/// </summary>
		public bool Update (SubForm form = null) {
			int num = 0;
			try {
				UpdateEffect();
				num = 1;
				// Backward iteration because a dead fighter whose Update returns false is removed
				// in place.
				for (int ind=deadFighter_.Size()-1; 0<=ind; ind--) {
					SearchFighter ftr = (SearchFighter)deadFighter_.ElementAt(ind);
					if (!ftr.Update(ind, null, null, false)) {
						deadFighter_.RemoveElementAt(ind);
					}
				}
				num = 1;
				int sid = ForceUpdate();
				Script(form);
				if (0<script_.Size()) {
					return true;
				}
				
				num = 2;
				// The opening is queued as one batch: the walk-in, the talk for a fresh battle
				// only, and then the switch to STATE_BATTLE. Script runs them over the following
				// frames.
				if (state_==STATE_WINDOW_OPEN) {
					num = 3;
					AddCommandBattleStart();
					if (isContinue_==1) {
						AddCommandStartTalk();
					}
					AddCommandChangeState(STATE_BATTLE);
	
				}else if (state_==STATE_BATTLE) {
					num = 4;
					// The player side is checked before the enemy side, so if both are empty the
					// player-loss branch runs.
					if (force_[0].Size()==0) {
						//負け
						if (this.IsSurvey()) {
							// In a survey, a living member in any GetForce line, or a living
							// non-external monster, lets the fight go on through STATE_NEXT_START
							// instead of ending as a loss.
							num = 5;
							Vector hf = null;
							
							Vector suports = apdat_.player_.GetForce();
							for (int depth=0; depth<suports.Size() && null==hf; depth++) {
								Vector line = (Vector)suports.ElementAt(depth);
								for (int lin=0; lin<line.Size() && null==hf; lin++) {
									Human human = (Human)line.ElementAt(lin);
									if (human.crew_.IsDead()==false) {
										hf = line;
										continue;
									}
								}
							}
							
							bool hf2 = false;
							if (null == hf) {
								for (int ind=0; ind<apdat_.humans_[0].Size(); ind++) {
									Human human = (Human)apdat_.humans_[0].ElementAt(ind);
									if (human.crew_.IsDead())
										continue;
									if (human.crew_ is Monster) {
										if (human.isExtForce_ == 1) {
											continue;
										}
										hf2 = true;
										break;
									}
								}
							}
							
							num = 6;
							if (null!=hf || hf2) {
								AddCommandChangeState(STATE_NEXT_START);
							}else {
								AddCommandBattleEnd(1);
								AddCommandChangeState(STATE_BATTLE_END);
							}
						}else {
							AddCommandBattleEnd(1);
							AddCommandChangeState(STATE_BATTLE_END);
						}
					}else if (force_[1].Size()==0) {
						//勝ち
						AddCommandEndTalk();
						AddCommandBattleEnd(0);
						AddCommandChangeState(SearchBattle.STATE_BATTLE_END);
					}else if (sid!=-1) {
						//段/列攻撃
						AddCommandStuff(sid);
						AddCommandChangeState(STATE_STUFF);
	
					}
				}else if (state_==STATE_STUFF) {
					AddCommandChangeState(STATE_BATTLE);
				}else if (state_==STATE_BATTLE_END) {
					return false;
				}else if (state_==STATE_NEXT_START) {
					// IsSurvey true maps to isSurvey 0 here, so the replacement party is chosen
					// line by line from GetForce.
					CreatePlayerForce(this.IsSurvey() ? (sbyte)0 : (sbyte)1);

					Vector force = (Vector)force_[0];
					hpMax_[0] = 0;
					for (int ind=0; ind<force.Size(); ind++) {
						SearchFighter ftr = (SearchFighter)force.ElementAt(ind);
						hpMax_[0] += ftr.crew_.GetHPMax();
					}
					
					num = 11;
					// Enemy scripts are cleared so enemies start fresh against the new party.
					for (int i=0; i<force_[1].Size(); i++) {
						SearchFighter ftr = force_[1].ElementAt(i);
						ftr.script_.RemoveAllElements();
					}
					
					AddCommandNextStart();
					AddCommandChangeState(STATE_BATTLE);
				}
			} catch (System.Exception e) {
				Lib.Log("err="+num);
				throw e;
			}
			return true;
		}
		
		/// <summary>
		/// Updates every fighter of both sides against the other side's list. Fighters whose Update
		/// returns false are removed, and dead ones move to deadFighter_. Returns a side with an
		/// empty front line, or -1. canEnter is true only in STATE_BATTLE with an empty queue.
		/// </summary>
		int ForceUpdate () {
			//出口への移動可能
			bool canEnter = state_==STATE_BATTLE && script_.Size()<=0;
			int sid = -1;

			for (int id=0; id<force_.Length; id++) {
				for (int ind=force_[id].Size()-1; 0<=ind; ind--) {
					SearchFighter ftr = force_[id].ElementAt(ind);
					Vector ally = (Vector)(0==id ? force_[0] : force_[1]);
					Vector enemy = (Vector)(0==id ? force_[1] : force_[0]);
					if (!ftr.Update(ind, enemy, ally, canEnter)) {
						//敵／味方を削除
						if (ftr.crew_.IsDead()) {
							// Only dead fighters with groupType_ 1 add to save_.ints[16], add
							// stamina experience, and count toward the campaign for monsters.
							if (ftr.groupType_==1) {
								apdat_.save_.ints[16] += AppData.ClampMin(ftr.GetDefExp()/50, 5);
								apdat_.player_.AddStaminaExp(ftr.GetStaminaExp());

								if (ftr.crew_ is Monster) {
									((Monster)ftr.crew_).CampaignCount();
								}
							}
							
							// In a survey, a defeated player fighter's human is reset to state 0
							// and sent home.
							if (IsSurvey() && ftr.groupType_==0) {
								ftr.crew_.human_.ChangeState(0);
								ftr.crew_.human_.GoHome(true);
							}
							deadFighter_.AddElement(ftr);
						}
						force_[id].RemoveElementAt(ind);
					}
				}
				//列が全滅していたら支援へ
				if (0 == GetForceLineNum(force_[id], 0)) {
					sid = id;
				}
			}
			
			//強制死亡させる
			for (int id=0; id<force_.Length; id++) {
				Vector force = (Vector)force_[id];
				for (int ind=0; ind<force.Size(); ind++) {
					SearchFighter ftr = (SearchFighter)force.ElementAt(ind);
					if (ftr.crew_.IsDead() && 4!=ftr.GetFirstScriptID()) {
						if (Config.DEBUG) {
							Lib.Log("強制死亡 scrID="+ftr.GetFirstScriptID());
						}
						ftr.script_.RemoveAllElements();
						ftr.AddCommandIsDead(0, 1);
					}
				}
			}
	
			return sid;
		}
	
	
	
		///=====================================================================
		///===================================== Script 
		bool Script (SubForm form) {
			while (0<script_.Size()) {
				int[] script=null;
				int type;
				try {
					insertScriptIndex_=1;
					script = (int[])script_.FirstElement();
					type = script[0];
			
					// Fields: [1] step, [2] wait counter. Step 0 zeroes openFrame_. Step 1 walks
					// the party in and opens the window; step 2 starts once both are done. Step 2
					// waits more than OPENING_MAX_FRAME frames and until no effects remain.
					if (type==SCR_BATTLE_START) {
						if (script[1]==0) {
							script[1]=1;
							openFrame_ = 0;
	
						}else if (script[1]==1) {
							//戦闘開始
							float vx = 0;
							bool endFlag = true;
							// The lead fighter moves toward x 80 and the rest copy its speed, so
							// the party moves together; the camera follows only the lead's speed.
							// An empty party leaves endFlag true, so the walk-in counts as done.
							for (int ind=0; ind<force_[0].Size(); ind++) {
								SearchFighter ftr = force_[0].ElementAt(ind);
								if (ind == 0) {
									ftr.MoveBase(80, ftr.y_, 5);
									vx = ftr.vx_;
									cameraX_+=(int)vx;
								}else {
									ftr.vx_ = vx;
								}

								if (endFlag && 0!=(int)vx) {
									endFlag = false;
								}
							}
							// openFrame_ is advanced by OpenWindow below, so the smoke starts on
							// frame 12 of the slide, with each enemy delayed by 3 more frames than
							// the one before.
							if (openFrame_==12) {
								for (int ind=0; ind<force_[1].Size(); ind++) {
									AddEffectUpperSmoke(ind, ind*3);
								}
							}
							if (OpenWindow(OPENING_MAX_FRAME)) {
								if (endFlag) {
									script[2]=0;
									script[1]=2;
								}
							}
						}else if (script[1]==2) {
							//待機
							script[2]++;
							if (OPENING_MAX_FRAME<script[2]) {
								if (0==effect_.Size()) {
									script_.RemoveElementAt(0);
									continue;
								}
							}
						}
	
					}else if (type==SCR_CHANGE_STATE) {
						//状態変更
						state_ = script[1];
						script_.RemoveElementAt(0);
						continue;
						
					}else if (type==SCR_LINE_STUFF) {
						// Fields: [1] step, [2] side index. Step 0 repositions that side. Step 1
						// holds the queue while any of its fighters still has first script id 0,
						// the value of SCR_BATTLE_START.
						Vector force = (Vector)force_[script[2]];
						int id = script[2];
						if (script[1]==0) {
							SetForcePosition(id, force, false, true);
							script[1] = 1;
						}else {
							for (int ind=0; ind<force.Size(); ind++) {
								SearchFighter ftr = (SearchFighter)force.ElementAt(ind);
								if (ftr.GetFirstScriptID()==SCR_BATTLE_START) {
							             return true;
								}
							}
							script_.RemoveElementAt(0);
							continue;
						}
						
					}else if (type==SCR_BATTLE_END) {
						//戦闘終了支援
						int dir;
						if (0==script[2]) {
							dir = 0;
						}else {
							dir = 1;
						}
						if (script[1]==0) {
							if (0==script[2]) {
								FieldBase.apdat_.PlaySe(29);
							}
							for (int ind=0; ind<force_[dir].Size(); ind++) {
								SearchFighter ftr = force_[dir].ElementAt(ind);
								ftr.ClearScript();
							}
							script[3] = 30;
							script[1] = 1;
						}else if (script[1]==1) {
							script[4]++;
							if (10<script[4]) {
								script[4]=10;
							}
							script[3]--;
							int sx = (dir!=0 ? -60 : 240+60)*2;
							for (int ind=0; ind<force_[dir].Size(); ind++) {
								SearchFighter ftr = force_[dir].ElementAt(ind);
								ftr.MoveBase(sx, ftr.y_, 5);
							}
							if (script[3]<=0 && CloseWindow(OPENING_MAX_FRAME)) {
								battleEndState_=script[2]!=0 ? 2 : 1;
								script_.RemoveElementAt(0);
								continue;
							}
						}
						
					}else if (type==SCR_START_TALK || type==SCR_END_TALK) {
						EnemyGroup group = apdat_.enemyGroupList_[enemyGroupID_];
						int talkID = type == SCR_START_TALK ? group.battleStartTalk_ : group.battleEndTalk_;
						if (talkID != -1) {
							int[] leader = group.GetGroupLeader();
							int x = leader[0]==1 ? -96 : -97;
							int y = leader[1];
							apdat_.Push(SubForm.MakeTalkForm(talkID, x, y));
						}
						script_.RemoveElementAt(0);
						return true;
					}else if (type==SCR_NEXT_START) {
						float vx = 0;
						bool endFlag = true;
						for (int ind=0; ind<force_[0].Size(); ind++) {
							SearchFighter ftr = force_[0].ElementAt(ind);
							if (ind == 0) {
								ftr.MoveBase(80, ftr.y_, 5);
								vx = ftr.vx_;
							}else {
								ftr.vx_ = vx;
							}
							if (endFlag && 0!=(int)vx) {
								endFlag = false;
							}
						}
						script[2]++;
						if (endFlag && OPENING_MAX_FRAME < script[2]) {
							script_.RemoveElementAt(0);
							continue;
						}
					}else if (type==SCR_BATTLE_COMMAND) {
						int dir = CheckCommandEffectType(script[1]) ? 0 : 1;
						
						script[3]++;
						if (script[2]==0) {
							bool v = dir==0;
							for (int ind=0; ind<force_[dir].Size(); ind++) {
								SearchFighter ftr = force_[dir].ElementAt(ind);
								ftr.InsertCommandCommandEffect(v, 0);
							}
							script[2]=1;
						}else if (script[2]==1) {
							for (int ind=0; ind<force_[dir].Size(); ind++) {
								SearchFighter ftr = force_[dir].ElementAt(ind);
								int[] fst = ftr.GetFirstScript();
								if (fst[2]!=1) {
									return true;
								}
							}
			
							for (int ind=0; ind<force_[dir].Size(); ind++) {
								SearchFighter ftr = force_[dir].ElementAt(ind);
								ftr.script_.RemoveElementAt(0);
							}
							
							script_.RemoveElementAt(0);
							continue;
						}
						
					}else if (type==SCR_BATTLE_ITEM) {
						//使用アイテム
						script[3]++;
						if (script[2]==0) {
							//味方全員
							for (int ind=0; ind<force_[0].Size(); ind++) {
								SearchFighter ftr = force_[0].ElementAt(ind);
								ftr.InsertCommandCommandEffect(true, 1);
							}
							script[2]=1;
						}else if (script[2]==1) {
							//味方全員
							for (int ind=0; ind<force_[0].Size(); ind++) {
								SearchFighter ftr = force_[0].ElementAt(ind);
								int[] fst = ftr.GetFirstScript();
								if (fst[2]!=1) {
									return true;
								}
							}
							for (int ind=0; ind<force_[0].Size(); ind++) {
								SearchFighter ftr = force_[0].ElementAt(ind);
								ftr.script_.RemoveElementAt(0);
							}
							script_.RemoveElementAt(0);
							continue;
						}
						
					}else if (type==SCR_CANNON_DAMAGE) {
						Vector eforce = (Vector)force_[1];
	
						Cannon cannon = apdat_.player_.GetCannon();
						if (eforce.Size()<=0 || null==cannon) {
							script_.RemoveElementAt(0);
							continue;
						}
						
						int effect = cannon.effect_;
						if (script[1]==0) {
							script[3] = -1;
							script[2] = 0;
		
							//攻撃対象決定
							Vector attk_list = null;
							bool end_flag = false;
							
							if (effect==1 || effect==2) {
								//1列
								attk_list = GetLineFighter(eforce, 0);
								end_flag = 1<=script[4];
								
							}else if (effect==3) {
								//指定列
								attk_list = GetLineFighter(eforce, script[4]);
								end_flag = 2<=script[4];
								
							}else if (effect==4) {
								//2列
								attk_list = GetLineFighter(eforce, 0);
								end_flag = 3<=script[4];
								
							}else if (effect==5) {
								//指定2列
								attk_list = GetLineFighter(eforce, script[4]%2);
								end_flag = 4<=script[4];
								
							}else if (effect==6) {
								//4列
								attk_list = GetLineFighter(eforce, 0);
								end_flag = 6<=script[4];
								
							}else {
								//全体
								end_flag = true;
								
							}
							script[4]++;

							if (end_flag) {
								//今回で止める
								script_.RemoveElementAt(0);
								continue;
							}
							
							// An empty line still uses up a shot count, because [4] was already
							// incremented, and step stays 0 for the next pass.
							if (null!=attk_list && 0<attk_list.Size()) {
								SearchFighter target_ftr = (SearchFighter)attk_list.ElementAt(Lib.Random(attk_list.Size()));
								
								script[3] = eforce.IndexOf(target_ftr);
								if (Lib.CheckLength(eforce, script[3])) {
									//ﾗﾝﾀﾞﾑが残っている場合
									script[1] = 1;
								}
							}
							
						}else if (script[1]==1) {
							// The hit lands when the timer passes 8; the target index is checked
							// again because the enemy list may have shrunk meanwhile.
							script[2]++;
							if (8<script[2]) {
								script[2] = 0;
								script[1] = 0;
								if (Lib.CheckLength(eforce, script[3])) {
									SearchFighter target_ftr = (SearchFighter)eforce.ElementAt(script[3]);
									CommandCannonDamage(target_ftr, cannon, target_ftr.lineX_);
								}
							}
						}
						
					}else if (type==SCR_RESERVE_CLEAR) {
						if (null!=form) {
							form.cheerCommandReserve_ = -1;
						}
						script_.RemoveElementAt(0);
						continue;
					}
					// Reaching this line means the head entry is still running, so the loop stops
					// until the next Update.
					break;
				} catch (System.Exception err) {
					string str = string.Empty;
					if (0<script_.Size()) {
						int[] temp = (int[])script_.FirstElement();
						for (int ind=0; ind<temp.Length; ind++) {
							if (ind!=0) {
								str+=",";
							}
							str+=temp[ind];
						}
					}
					Lib.Log("script err : "+ToString()+" : "+str);
					// A failing entry is logged with its full int array and dropped, and the loop
					// goes on with the next entry.
					if (0<script_.Size()) {
						script_.RemoveElementAt(0);
					}
					continue;
				}finally{
					insertScriptIndex_ = -1;
				}
			}
			return true;
		}
		
		void AddCommandBattleStart () {
			// A zeroed array of length 3 is type 0 (SCR_BATTLE_START) at step 0 with a zero wait
			// counter.
			AddCommand(new int[3]);
		}
	
		void AddCommandChangeState (int state) {
			AddCommand(new int[]{SCR_CHANGE_STATE, state});
		}
	
		void AddCommandStuff (int type) {
			// type is the side index that SCR_LINE_STUFF reads from [2].
			AddCommand(new int[]{SCR_LINE_STUFF, 0, type});
		}
	
		//[0]type=SCR_BATTLE_END
		//[1]状態変更終了
		//[2]win
		void AddCommandBattleEnd (sbyte win) {
			// [3] and [4] start at 0; Script sets the 30-frame walk-out countdown and raises the
			// fade counter that Draw reads.
			AddCommand(new int[]{SCR_BATTLE_END, 0, win, 0, 0});
		}
	
		void AddCommandStartTalk () {
			AddCommand(new int[]{SCR_START_TALK});
		}
	
		void AddCommandEndTalk () {
			AddCommand(new int[]{SCR_END_TALK});
		}
		
		void AddCommandNextStart () {
			AddCommand(new int[]{SCR_NEXT_START, 0 ,0});
		}
		
		public override void AddCommandBattleCommand (int type) {
			// [2] is the handshake step and [3] a frame counter, both starting at 0.
			AddCommand(new int[]{SCR_BATTLE_COMMAND, type, 0, 0});
		}
	
		public void AddCommandBattleItem (int itemID) {
			AddCommand(new int[]{SCR_BATTLE_ITEM, itemID, 0, 0});
		}
	
		public void AddCommandCannonDamage () {
			// All zeros: step 0, timer 0, target 0 (reset to -1 on the first pass), and no shots
			// taken.
			AddCommand(new int[]{SCR_CANNON_DAMAGE, 0, 0, 0, 0});
		}
		
		public override void AddCommandCheerReserveClear () {
			AddCommand(new int[]{SCR_RESERVE_CLEAR});
		}

		///=====================================================================
		Offscreen offScreen_;
		/// <summary>
		/// Created once on the first Draw and reused until Dispose; its size and format come from
		/// ScreenLayout.
		/// </summary>
		public void CreateOffScreen (int w, int h) {
			if (offScreen_ == null) {
				offScreen_ = Offscreen.CreateOffscreen(RenderScreen, StaticRender, ScreenLayout, 0, 2);
			}
		}
		
		/// <summary>
		/// The image is game-width wide and WINDOW_HEIGHT tall, with point filtering.
		/// </summary>
		public void ScreenLayout (out int width, out int height, out Image.Format format, out Image.Filter filterMode) {
			GameView view = GameView.GetInstance();
			width = view.GetGameWidth();
			height = WINDOW_HEIGHT;
			format = Image.Format.ARGB32;
			filterMode = Image.Filter.Point;
		}
		
		public bool StaticRender (Graphics g, Offscreen offscreen) {
			return true;
		}
		
		/// <summary>
		/// Draws the far background, scrolled opposite to cameraX_, then three colored edge lines
		/// and the meters. Everything after the lines is offset to centre a 240-pixel-wide layout.
		/// During the first two opening steps both meters stay at 0, and during step 2 they ease
		/// up.
		/// </summary>
		public bool RenderScreen (Graphics g, Offscreen offscreen) {
			GameView view = GameView.GetInstance();
			int bgWidth = view.GetGameWidth();

			int x = 0;
			int y = 0;

			//背景
			apdat_.DrawRepeat(g, resBg_, 0, 0, 0, y, 0, bgWidth, -cameraX_);
			
			//最前面の綺麗な線
			g.SetColor(95, 76, 20);
			g.FillRect(x, y, bgWidth, 1);

			g.SetColor(193, 137, 0);
			g.FillRect(x, y+1, bgWidth, 1);

			g.SetColor(229, 177, 59);
			g.FillRect(x, y+2, bgWidth, 1);
			// For example, a game width of 320 moves x right by 40.
			x += (GameView.GetInstance().GetGameWidth() - 240)/2;

			apdat_.resGame_.DrawSeb(g, x+108, y+2, 40);
	
			int forceHP_0 = 0;
			int forceHP_1 = 0;
	
			if (null!=script_ && 0<script_.Size()){
				int[] script = (int[])script_.FirstElement();
				if (script[0]==SCR_BATTLE_START) {
					if (script[1]==2) {
						// Both meters ease from 0 to current HP as script[2] counts the
						// post-opening wait.
						forceHP_0 = Graph.Easing(0,GetForceHP(0), OPENING_MAX_FRAME, script[2],  80);
						forceHP_1 = Graph.Easing(0,GetForceHP(1), OPENING_MAX_FRAME, script[2],  80);
					}
				}else if (script[0]==SCR_NEXT_START) {
					// After a next start only the player's meter refills; the enemy meter shows
					// its current HP.
					forceHP_0 = Graph.Easing(0,GetForceHP(0), OPENING_MAX_FRAME, script[2],  80);
					forceHP_1 = GetForceHP(1);
				}else {
					forceHP_0 = GetForceHP(0);
					forceHP_1 = GetForceHP(1);
				}
			}else {
				forceHP_0 = GetForceHP(0);
				forceHP_1 = GetForceHP(1);
			}
	
			Lib.DrawMater(g, apdat_.resGame_, 38, x+11, y+4, Lib.GetRatio(forceHP_0, hpMax_[0]), null);
	
			Lib.DrawMaterReverse(g, apdat_.resGame_, 39, x+145, y+4, 
					Lib.GetRatio(forceHP_1, hpMax_[1]));
		return true;
		}

		/// <summary>
		/// Skips all drawing once the battle has ended. It draws the strip image, z-sorted
		/// fighters, a front layer and the opening info. During the end walk-out it adds a
		/// darkening overlay with the result image sliding down. The y position moves up by
		/// openHeight_ and down by any game height beyond 240.
		/// </summary>
		public void Draw (Graphics g, int ofx, int ofy) {
			if (state_ == STATE_BATTLE_END) {
				return;
			}

			GameView view = GameView.GetInstance();
			int bgWidth = view.GetGameWidth();
			int offsetY = WINDOW_HEIGHT;
			
			CreateOffScreen(bgWidth, offsetY);
			
			int[] script = null;
			if (0<script_.Size()) {
				script = (int[])script_.FirstElement();
			}

			g.DrawImage(offScreen_.Image, (float)ofx, (float)(ofy - openHeight_+(GameView.GetInstance().GetGameHeight()-240)));
			
			int x = (GameView.GetInstance().GetGameWidth() - 240) / 2;
			int y = ofy - openHeight_+(GameView.GetInstance().GetGameHeight()-240);

			apdat_.ClearZSortObjects();
			RegistZSort((x - cameraX_), y, 0, bgWidth, true);
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);
			
			// The front layer scrolls at 1.5 times the camera, so cameraX_ -100 gives an offset of
			// 150.
			apdat_.DrawRepeat(g, resBg_, 0, 0, 0, y, 1, bgWidth, -cameraX_*15/10);
			
			DrawFrontInfo(g, x, y);

			// The overlay darkens and the image slides over the 10 counts of script[4]; script[2]
			// selects the win or loss frame.
			if (null != script && script[0]==SCR_BATTLE_END && 0<script[4]) {
				g.SetClip(0, y, bgWidth, offsetY);
				Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 0, y, bgWidth, offsetY, 128*Lib.GetRatio(script[4],10)/100);
				int slideY = Graph.Easing(0, 30, 10, script[4], 80);
				apdat_.resGame_.DrawSeb(g, 120 + (GameView.GetInstance().GetGameWidth() - 240)/2, slideY + y, 42, script[2]==0 ? 0 : 1);
				g.ClearClip();
			}
		}

		/// <summary>
		/// The box is the text width plus 4 pixels each side, 19 high, and centred on x; for text
		/// 40 wide it is 48 wide starting at x-24. The returned centre is where DrawFrontInfo puts
		/// the rare mark.
		/// </summary>
		int DrawNameBox (Graphics g, string name, int x, int y) {
			int boxWidth = 4 + g.GetFont().StringWidth(name) + 4;
			int boxHeight = 19;
			x -= boxWidth/2;
			g.SetColor(161, 167, 105);
			g.DrawRect(x, y, boxWidth-1, boxHeight-1);
			g.SetColor(234, 230, 30);
			g.DrawRect(x+1, y+1, boxWidth-2-1, boxHeight-2-1);
			g.SetColor(254, 255, 214);
			g.FillRect(x+2, y+2, boxWidth-4, boxHeight-4);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString(name, x+boxWidth/2, y+4, 2);
			return x + boxWidth/2;
		}

		/// <summary>
		/// A double-scale version of the strip, 136 pixels tall. Fighters sit (136-68)*3/4-15 = 36
		/// pixels below y. The cannon shell is drawn between the fighters and the front layer,
		/// which scrolls at 3 times the camera.
		/// </summary>
		public void DrawCheerBattle (Graphics g, int x, int y) {
			GameView view = GameView.GetInstance();
			int bgWidth = view.GetGameWidth();
			int bgHeight = 136;
			
			int[] script = null;
			if (0<script_.Size()) {
				script = (int[])script_.FirstElement();
			}
			
			int x0 = x;
			int y0 = y;
			
			apdat_.DrawScaleRepeat(g, resBg_, 0, 0, 0, x, y, bgWidth, -cameraX_, 2, 2);
			
			//最前面の綺麗な線
			g.SetColor(95, 76, 20);
			g.FillRect(x, y, bgWidth, 1);

			g.SetColor(193, 137, 0);
			g.FillRect(x, y+1, bgWidth, 1);

			g.SetColor(229, 177, 59);
			g.FillRect(x, y+2, bgWidth, 1);
			x += (GameView.GetInstance().GetGameWidth() - 240)/2;

			apdat_.resGame_.DrawSeb(g, x+108, y+2, 40);
	
			int forceHP_0 = 0;
			int forceHP_1 = 0;
			if (null!=script_ && 0<script_.Size()){
				if (script[0]==SCR_BATTLE_START) {
					if (script[1]==2) {
						forceHP_0 = Graph.Easing(0,GetForceHP(0), OPENING_MAX_FRAME, script[2],  80);
						forceHP_1 = Graph.Easing(0,GetForceHP(1), OPENING_MAX_FRAME, script[2],  80);
					}
				}else if (script[0]==SCR_NEXT_START) {
					forceHP_0 = Graph.Easing(0,GetForceHP(0), OPENING_MAX_FRAME, script[2],  80);
					forceHP_1 = GetForceHP(1);
				}else {
					forceHP_0 = GetForceHP(0);
					forceHP_1 = GetForceHP(1);
				}
			}else {
				forceHP_0 = GetForceHP(0);
				forceHP_1 = GetForceHP(1);
			}
	
			Lib.DrawMater(g, apdat_.resGame_, 38, x+11, y+4, Lib.GetRatio(forceHP_0, hpMax_[0]), null);
			Lib.DrawMaterReverse(g,	apdat_.resGame_, 39, x+145, y+4, Lib.GetRatio(forceHP_1, hpMax_[1]));
	
			apdat_.ClearZSortObjects();
			RegistZSort((x - cameraX_), y + ((bgHeight-WINDOW_HEIGHT)*3/4) - 15, 0, bgWidth, false);
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);

			//大砲の弾
			if (null!=script && script[0]==SCR_CANNON_DAMAGE) {
				//攻撃対象決定
				if (script[1]==1) {
					if (Lib.CheckLength((Vector)force_[1], script[3])) {
						SearchFighter ftr = force_[1].ElementAt(script[3]);
						// The curve parameter grows 512 per timer frame and stops at 4096 from
						// frame 8 onward, one frame before the hit lands.
						int i = 512 * script[2];
						if (i > 4096) {
							i = 4096;
						}
						int bx = x - cameraX_;
						int by = y + ((bgHeight-WINDOW_HEIGHT)*3/4) - 15;
						int sx = x0;
						int sy = y0 + 50;
						int ex = (int)ftr.x_ + bx;
						int ey = (int)ftr.y_ + by;
						// The shell starts 50 pixels below the strip's top-left corner, arcs
						// through a control point 80 pixels above the midpoint, and ends 10 pixels
						// above the target.
						int[] xy = Graph.Bezier(sx, sy, sx + (ex - sx)/2 - 20, sy + (ey - sy)/2 - 80, ex, ey - 10, i, null);
						Lib.DrawScaleSeb(g, apdat_.resBullet_, xy[0], xy[1], 0, 0, 2); //2倍
					}
				}
			}
			
			apdat_.DrawScaleRepeat(g, resBg_, 0, 0, 1, x, y, bgWidth, -cameraX_*30/10, 2, 2);
			
			if (null != script_ &&  0 < script_.Size()){
				if (script[0]==SCR_BATTLE_END && 0<script[4]) {
					g.SetClip(0, y, bgWidth, bgHeight);
					Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 0, y, bgWidth, bgHeight, 128*Lib.GetRatio(script[4],10)/100);
					int slideY = Graph.Easing(0, 30, 10, script[4], 80);
					apdat_.resGame_.DrawSeb(g, 120 + (GameView.GetInstance().GetGameWidth() - 240)/2, slideY + y, 42, script[2]==0 ? 0 : 1);
					g.ClearClip();
				}
			}
		}
		/// <summary>
		/// Registers only monsters with nightmareFlag_ 0 whose x lies within the screen width, then
		/// z-sorts and draws them. During the opening it also shows the level, team name and rare
		/// mark until wait frame 8 of step 2. isBossBattle_ 0, which the constructor sets when
		/// isBossBattle is true, adds an extra banner.
		/// </summary>
		public void DrawFrontInfo (Graphics g, int boxX, int boxY) {
			int script_type = -1;
			int[] script = null;
			if (0<script_.Size()) {
				script = (int[])script_.FirstElement();
				script_type = script[0];
			}
			GameView view = GameView.GetInstance();
			int bgWidth = view.GetGameWidth();
			int bgHeight = 136;
			
			apdat_.ClearZSortObjects();
			boxX += (GameView.GetInstance().GetGameWidth() - 240)/2;
			int x = (boxX - cameraX_);
			int y = boxY+ ( (bgHeight-WINDOW_HEIGHT)*3/4) - 15;
			
			for (int id=0; id<force_.Length; id++) {
				for (int ind=0; ind<force_[id].Size(); ind++) {
					SearchFighter ftr = force_[id].ElementAt(ind);
					if (ftr.crew_ is Monster && 0==((Monster)ftr.crew_).nightmareFlag_) {
						int xx = x + (int)ftr.x_;
						if (0<=xx && xx<=bgWidth) {
							ftr.RegistZSort(x, y);
						}
					}
				}
			}
			
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);

			if (script_type==SCR_BATTLE_START) {
				bool flag = true;
				if (script[1]==2 && 8<script[2]) {
					flag = false;
				}
				if (flag) {
					// The level label's x is moved left by 8 per digit so it stays flush against
					// the number.
					apdat_.resWindow_.DrawSeb(g, boxX + 240 - Lib.GetNumWidth(enemyLv_)*8 - 13 - 11 -1 - cameraX_, boxY + 10 + 2 + 2 + 8, 13);
					apdat_.DrawNumImage(g, 31, enemyLv_, boxX + 240 - 11  - cameraX_, boxY + 10 +2 + 8 , 0, 4);
					
					string name = string.Empty;
					string txt = string.Empty;
					int[] leader = apdat_.enemyGroupList_[enemyGroupID_].GetGroupLeader();
					if (leader[0]==1) {
						name = apdat_.charList_[leader[1]].anotherName_;
					}
					if (leader[0]==0) {
						name = apdat_.enemyModelList_[leader[1]].name_;
					}
					// The team word goes before the leader name for TH and after it otherwise.
					if (AppData.isTH()) {
						txt = Language.TranslateText("ﾁｰﾑ", true) + name ;
					}else {
						txt = name + Language.TranslateText("ﾁｰﾑ", true);
					}

					int xx = DrawNameBox(g, txt, boxX + 187 - cameraX_, boxY);
					if (apdat_.enemyGroupList_[enemyGroupID_].rare_==0) {
						apdat_.resGame_.DrawSeb(g, xx, boxY, 76);
					}
				}
				if (0==isBossBattle_) {
					apdat_.resGame_.DrawSeb(g, 120 + (GameView.GetInstance().GetGameWidth() - 240)/2, boxY + 30, 74);
				}
			}
		}
	
		/// <summary>
		/// Writes fields in one fixed order, and Load must read them in exactly the same order.
		/// Drop items write a byte 0 plus the crew type and data when a crew is attached, and byte
		/// 1 when not.
		/// </summary>
		public void Save (OutputStream os) {
			StreamUtil.WriteInt(os, state_);
			StreamUtil.WriteInt(os, insertScriptIndex_);
			StreamUtil.WriteInt(os, script_.Size());
			for (int ind=0; ind<script_.Size(); ind++) {
				Lib.WriteIntArray(os, (int[])script_.ElementAt(ind));
			}
			StreamUtil.WriteInt(os, openState_);
			StreamUtil.WriteInt(os, openFrame_);
			StreamUtil.WriteInt(os, openHeight_);

			for (int id=0; id<force_.Length; id++) {
				StreamUtil.WriteInt(os, force_[id].Size());
				for (int ind=0; ind<force_[id].Size(); ind++) {
					force_[id].ElementAt(ind).Save(os);
				}
			}
			Lib.WriteIntArray(os, hpMax_);
			StreamUtil.WriteInt(os, battleEndState_);
			
			StreamUtil.WriteInt(os, deadFighter_.Size());
			for (int ind=0; ind<deadFighter_.Size(); ind++) {
				((SearchFighter)deadFighter_.ElementAt(ind)).Save(os);
			}
			StreamUtil.WriteInt(os, enemyGroupID_);
	
			StreamUtil.WriteInt(os, cameraX_);
	
			StreamUtil.WriteInt(os, effect_.Size());
			for (int ind=0; ind<effect_.Size(); ind++) {
				Lib.WriteIntArray(os, (int[])effect_.ElementAt(ind));
			}
	
			StreamUtil.WriteInt(os, dropItem_.Size());
			for (int ind=0; ind<dropItem_.Size(); ind++) {
				object[] list = (object[])dropItem_.ElementAt(ind);
				int[] item = (int[])list[0];
				Crew crew = (Crew)list[1];
				Lib.WriteIntArray(os, item);
				if (crew!=null) {
					StreamUtil.WriteByte(os, (sbyte)0);
					StreamUtil.WriteInt(os, crew.type_);
					crew.Save(os);
				}else {
					StreamUtil.WriteByte(os, (sbyte)1);
				}
			}
			
			StreamUtil.WriteByte(os, isContinue_);
			StreamUtil.WriteByte(os, isBossBattle_);
			
			StreamUtil.WriteInt(os, enemyLv_);
			
			StreamUtil.WriteInt(os, cannonStock_);
			StreamUtil.WriteInt(os, cannonStockWait_);
			StreamUtil.WriteInt(os, useCannonID_);
			
			StreamUtil.WriteInt(os, cheerUpNum_);
			
			StreamUtil.WriteInt(os, commandPoint_);
		}
	
		/// <summary>
		/// Rebuilds every queue and list from the stream in Save's order; apdat_ must already be
		/// set, because the cannon and command fields are read only when save_.ints[19] is 0. A
		/// crew type other than 0 (Character) or 1 (Monster) leaves crew null.
		/// </summary>
		public void Load (InputStream var_in) {
			state_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			insertScriptIndex_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			script_ = new Vector();
			int num = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			for (int ind=0; ind<num; ind++) {
				script_.AddElement(Lib.ReadIntArray(var_in));
			}
			
			openState_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			openFrame_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			openHeight_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);

			force_ = new Vector<SearchFighter>[2];
			force_[0] = new Vector<SearchFighter>();
			force_[1] = new Vector<SearchFighter>();
			for (int id=0; id<force_.Length; id++) {
				num = bririlin.unity.util.StreamUtil.ReadInt(var_in);
				for (int ind=0; ind<num; ind++) {
					SearchFighter ftr = new SearchFighter();
					ftr.Load(var_in, this);
					force_[id].AddElement(ftr);
				}
			}
			hpMax_ = Lib.ReadIntArray(var_in);
			battleEndState_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			
			deadFighter_ = new Vector();
			num = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			for (int ind=0; ind<num; ind++) {
				SearchFighter ftr = new SearchFighter();
				ftr.Load(var_in, this);
				deadFighter_.AddElement(ftr);
			}
			enemyGroupID_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			
			cameraX_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
	
			effect_ = new Vector();
			num = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			for (int ind=0; ind<num; ind++) {
				effect_.AddElement(Lib.ReadIntArray(var_in));
			}
			
			dropItem_ = new Vector();
			num = bririlin.unity.util.StreamUtil.ReadInt(var_in);
			for (int ind=0; ind<num; ind++) {
				int[] item = Lib.ReadIntArray(var_in);
				Crew crew = null;
				if (bririlin.unity.util.StreamUtil.ReadByte(var_in)==0) {
					int type = bririlin.unity.util.StreamUtil.ReadInt(var_in);
					if (type==0) {
						crew = new Character();
					}
					if (type==1) {
						crew = new Monster();
					}
					crew.Load(var_in, null);
				}
				dropItem_.AddElement(new object[]{item, crew});
			}
			isContinue_ = StreamUtil.ReadByte(var_in);
			isBossBattle_ = StreamUtil.ReadByte(var_in);
			enemyLv_ = StreamUtil.ReadInt(var_in);
			
			if (0==apdat_.save_.ints[19]) {
				cannonStock_ = StreamUtil.ReadInt(var_in);
				cannonStockWait_ = StreamUtil.ReadInt(var_in);
				useCannonID_ = StreamUtil.ReadInt(var_in);
				cheerUpNum_ = StreamUtil.ReadInt (var_in);
				
				commandPoint_ = StreamUtil.ReadInt (var_in);
			}
		}
	
		/// <summary>
		/// Runs after Load over both living forces; dead fighters are not included.
		/// </summary>
		public void LoadFinal () {
			for (int id=0; id<force_.Length; id++) {
				for (int ind=0; ind<force_[id].Size(); ind++) {
					SearchFighter ftr = force_[id].ElementAt(ind);
					ftr.LoadFinal();
				}
			}
		}
	
		/// <summary>
		/// Releases the off-screen image; a later Draw creates a new one through CreateOffScreen.
		/// </summary>
		public void Dispose() {
			if (offScreen_ != null) {
				offScreen_.Dispose();
			}
			offScreen_ = null;
		}
		
		///=====================================================================
		public static void CommandCannonDamage (FighterBase target, data.Cannon cannon, int line) {
			int damage = target.crew_.GetHPMax() * cannon.GetState(1)/100;
			int stump = 0;
			int stan = 0;
			if (cannon.effect_ == 1) {
				//真っ直ぐ
			}else if (cannon.effect_ == 2) {
				//真っ直ぐ + 確定ｽﾀﾝ
				stump = 100;
			}else if (cannon.effect_ == 3 || cannon.effect_ == 5) {
				//前後 軽減　+ 確定ｽﾀﾝ
				damage /= line+1;
				stump = 100;
			}
			
			bool critical_flag = false;
			int min_damage = cannon.GetState(1) * 40;
			if (min_damage<40) {
				min_damage = 40;
			}
			if (damage < min_damage) {
				//完全ﾗﾝﾀﾞﾑ時の下限
				damage = min_damage;
			}
			
			//80%～120%の中で変動
			damage = Lib.GetRatioValue(damage, 80, 120);
			
			//会心の一撃
			if (Lib.Random(101)<20) {
				damage = damage * 150/100;
				critical_flag = true;
			}
			
			//大砲の場合を少し緩める
			if (target.crew_ is Monster && ((Monster)target.crew_).nightmareFlag_==0) {
				damage = damage * 2/4;
			}
			
			bool guard_flag = false;
			int share_damage = 0;
			int shield_quake = 0;
			bool active = false;
			//防御特性で再計算
			if (target.crew_ is Character && ((Character)target.crew_).GetEquip(1)!=null) {
				EquipData equip = ((Character)target.crew_).GetEquip(1);

				int effect_type = equip.shieldEffectType_;
				int effect_value = equip.GetShieldEffectValue(!(target.crew_.human_==null));
				if (Lib.Random(101)<equip.GetShieldDamageCutRatio(!(target.crew_.human_==null))) {
					guard_flag = true;
				}
				if (0==effect_type) {
					int magic = stump * effect_value / 100;
					stump -= magic;
					if (stump<0) {
						stump=0;
					}
				}else if (1==effect_type) {
					int def = damage * effect_value / 100;
					damage -= def;
					if (damage<0) {
						damage=0;
					}
				}else if (2==effect_type) {
					share_damage = effect_value;
				}else if (4==effect_type) {
					if (guard_flag) {
						shield_quake = effect_value;
						active = true;
					}
				}
			}
			
			int[] script = target.GetFirstScript();
			// aura_flag is true when the target has no script or is running its stun script; such
			// targets are always hit but gain no stumble.
			bool aura_flag = script==null || script[0]==target.StanScrID();
			
			// A Lib.Random(101) roll under 90, or aura_flag, lands the hit; a guard still sets the
			// shock but returns before any damage.
			if (Lib.Random(101) < 90 || aura_flag) {
				target.damageShock_ = 18;
				
				if (guard_flag) {
					target.InsertCommandGuard();
					target.AddEffectHitInfoGuard();
					return;
				}
				
				if (stan != -1) {
					target.AddEffectDamage(stan, critical_flag ? (sbyte)0 : (sbyte)1, null);
				}
				target.SetFlash();
				
				target.AddEffHitInfoDamageNum(1, damage, critical_flag ? (sbyte)0 : (sbyte)1);
				target.crew_.AddDamage(damage);
				target.AddAuraValue(FighterBase.ADD_AURA_TYPE_DAMAGE, 5);
				
				if (0<share_damage) {
					// The SP refill is capped at the target's parameter 1.
					target.crew_.battleSP_ = target.crew_.battleSP_ + share_damage;
					if (target.GetParam(1) < target.crew_.battleSP_) {
						target.crew_.battleSP_ = target.GetParam(1);
					}
				}

				// A lethal hit clears the target's queue and queues its death; otherwise stumble
				// accumulates, and reaching 100 resets it and stuns the target.
				if (target.crew_.IsDead()) {
					target.ClearScript();
					target.AddCommandIsDead(0, 1);
					target.DownCount();
				}else {
					if (!aura_flag && 0<stump) {
						target.stumble_ += stump;
						if (100<=target.stumble_) {
							target.stumble_ = 0;
							target.InsertCommandStan();
							target.AddEffectNormal(20);
						}
					}
				}
			}else {
				target.AddEffHitInfoMiss();
			}
		}
	}
}
