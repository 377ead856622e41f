/*
 * Runs the shared battle-field logic: per-tick command gauge, cheer cooldowns and cannon stock,
 * formation layout, drop items, smoke effects and handing everything to the drawing list.
 * BattleCommandUpdate advances the counters each tick, and the script_ queue fed by AddCommand
 * controls whether the gauge may grow. SetFormation and SetForcePosition give each fighter a
 * column (lineX_) and row (lineY_), then turn those into screen positions. UpdateEffect advances
 * effect_ records, and RegistZSort later reads the same records, fighters and dropItem_ to
 * register draw objects. All instances share the static apdat_, which must be set before most
 * methods run; subclasses decide the battle state and the triple-line mode.
 */
namespace game {

using java.util;

using util = ext.util.Lib;

public abstract class FieldBase {

    public const int BATTLE_COMMAND_EFFECT_TIME = 1000;
	
	public const int COMMAND_GAUGE_MAX = 1250;
	
	public const int COMMAND_POINT_MAX = 9;
	
	public const int CANNON_STOCK_MAX = 3;
	
	public const int FORCE_PLAYER = 0;
	public const int FORCE_ENEMY = 1;
	
	/** 陣形の最大行数. */
	public const int FORCE_LINE_MAX = 3;
	/** 行間の距離. */
	public const int LINE_HEIGHT = 14;
	
	/** 左寄せ陣形における列間の距離. */
	public const int LINE_CENTER_SPACE = 40;
	
	/** プレイヤー陣形の開始X位置. */
	public const int PLAYER_START_POS = -100;
	/** 敵陣形の開始X位置. */
	public const int ENEMY_START_POS = 160;
	
	public const int BATTLE_END_STATE_NONE = 0;
	public const int BATTLE_END_STATE_WIN  = 1;
	public const int BATTLE_END_STATE_LOSE = 2;
	
	public const int ITEM_TYPE_ANALYZE = 0;
	public const int ITEM_TYPE_DROP    = 1;
	public const int ITEM_TYPE_CAPTURE = 2;
	
	public const int EFFECT_UPPER_SMOKE = 0;
	public const int EFFECT_RUN_SMOKE  = 1;
		
	/// <summary>
	/// Cooldown counters indexed like the player's cheer command list; while this is null,
	/// BattleCommandUpdate changes neither the gauge nor any cooldown.
	/// </summary>
	public int[] battleCommandEffect_;
	
	public int commandPoint_;
	/// <summary>
	/// Grows by GetGaugeAdd per tick; on reaching COMMAND_GAUGE_MAX it resets to 0, so any overflow
	/// is dropped, and commandPoint_ rises by one.
	/// </summary>
	public int commandGauge_;
	
	public int cannonStock_;
	/// <summary>
	/// Accumulates toward 500000; each time it reaches that value, cannonStock_ gains one.
	/// </summary>
	public int cannonStockWait_;
	
	/// <summary>
	/// Raises the cost of type-5 cheers in GetCommandPoint and also counts toward GetGaugeAddLv.
	/// </summary>
	public int cheerUpNum_;
	
	public static main.AppData apdat_;
	
	public int useCannonID_ = -1;
	
	//====================================================================
	// 変数.
	//====================================================================
	/** 戦闘実行キュー. */
	public Vector script_ = new Vector();
	/// <summary>
	/// -1 makes AddCommand append; any other value makes it insert there and step forward, so
	/// several inserted scripts keep the order they were added in.
	/// </summary>
	public int insertScriptIndex_ = -1;
	
	/** プレイヤー側(0),敵側(1)陣形. */
	public java.util.Vector<SearchFighter>[] force_;
	
	/** 勝負に負けたときの相手の最大値もとり. */
	public int[] hpMax_ = new int[2];
	
	/// <summary>
	/// Holds SearchFighter objects, which RegistZSort registers with no culling and no ship offset.
	/// </summary>
	public Vector deadFighter_ = new Vector();
	public Vector effect_ = new Vector();
	
	/// <summary>
	/// Each entry is object[]{int[]{itemType, itemID, itemLv, x, y}, crew}, with crew null for
	/// analyze and drop items.
	/// </summary>
	public Vector dropItem_ = new Vector();
	
	public int battleEndState_;
	
	//====================================================================
	// コンストラクタ.
	//====================================================================
	/** コンストラクタ. */
	protected FieldBase() {
	}

	public abstract bool IsBattleState();
	
	public abstract bool IsTripleLine();
	
	public abstract void AddCommandBattleCommand(int info);
	
	public abstract void AddCommandCheerReserveClear();
	
	/// <summary>
	/// Example: a type-5 cheer costing 8 with cheerUpNum_ 3 gives 11, which is capped to 10; other
	/// cheer types use GetCost unchanged, still capped at 10.
	/// </summary>
	public int GetCommandPoint(data.Cheer c) {
		
		//必要ポイントの算出.
		int need = c.GetCost();
		//応援系は指揮が補正される.
		if (c.type_ == 5) {
			need += cheerUpNum_ * 1;
		}
		
		if (10 < need) {
			need = 10;
		}
		
		return need;
	}
	
	/// <summary>
	/// False only for types 6, 7 and 8; every other type is true.
	/// </summary>
	public bool CheckCommandEffectType(int type) {
		if (type == 6 ||
			type == 7 ||
			type == 8) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Example: level 3 adds 16 per tick, so the gauge needs 79 ticks to pass 1250 (78 × 16 = 1248
	/// is still short).
	/// </summary>
	private int GetGaugeAdd() {
		int add = 10 + GetGaugeAddLv() * 2;
		return add;
	}
	
	/// <summary>
	/// Level is cheerUpNum_ plus the buyCount_ of every type-8 medal in apdat_.medalList_.
	/// </summary>
	public int GetGaugeAddLv() {
		int add = cheerUpNum_;
		for (int i=0; i<apdat_.medalList_.Length; ++i) {
			data.MedalItem medal = apdat_.medalList_[i];
			//指揮増加であれば.
			if (medal.type_ == 8) {
				//追加.
				add += medal.buyCount_;
			}
		}
		return add;
	}
	
	internal void BattleCommandUpdate(int gaugeUpScrID) {
		
		int add = GetGaugeAdd();

		//応援ストック.
		if (battleCommandEffect_ != null) {
			// The gauge only moves while the queue is empty or while its head script's first int
			// matches gaugeUpScrID; it stops once commandPoint_ reaches COMMAND_POINT_MAX.
			if (script_.Size() <= 0 ||
				((int[])script_.ElementAt(0))[0] == gaugeUpScrID) {
				//指揮増加.
				if (commandPoint_ < COMMAND_POINT_MAX) {
					commandGauge_ += add;
					if (COMMAND_GAUGE_MAX <= commandGauge_) {
						commandGauge_ = 0;
						++commandPoint_;
					}
				}
			}
		}
		
		//戦闘実行キューが空だったら、待機の為に戦闘コマンド経過.
		if (script_.Size() <= 0 && battleCommandEffect_ != null) {
		
			//応援リロード増加.
			for (int i=0; i<apdat_.player_.GetCheerCommand().Size(); ++i) {
				data.Cheer c = apdat_.player_.GetCheerCommand().ElementAt(i);
				int speed = c.GetSpeed();
				battleCommandEffect_[i] -= speed;
				// A cheer with zero or negative speed has its cooldown cleared at once instead of
				// being left unchanged.
				if (battleCommandEffect_[i] < 0 || speed <= 0) {
					battleCommandEffect_[i] = 0;
				}
			}
			
			//大砲待機.
			data.Cannon can = apdat_.player_.GetCannon();
			if (can != null) {
				// Adds action speed × 20; for example, speed 50 adds 1000 per tick, so one shell
				// takes 500 ticks.
				cannonStockWait_ += can.GetActionSpeed(true) * 100 / 5;
				if (500000 <= cannonStockWait_) {
					cannonStockWait_ = 0;
					++cannonStock_;
				}
				// Once the stock reaches GetState(2), it is set to GetState(2, true) and the wait
				// is cleared, so reload progress does not build up at the cap.
				if (can.GetState(2) <= cannonStock_) {
					cannonStock_ = can.GetState(2, true);
					cannonStockWait_ = 0;
				}
			}
			
		}
	}
	
	public int GetCannonRatio() {
		// Reports the current wait against the same 500000 threshold that BattleCommandUpdate
		// uses.
		return (int)util.GetRatio(cannonStockWait_, 500000);
	}
	
	public bool IsCannonStockMax() {
		data.Cannon can = apdat_.player_.GetCannon();
		return (can != null && can.GetState(2) <= cannonStock_);
	}
	
	/// <summary>
	/// Each entry of group.data_[i] is int[]{side flag, id, optional min, optional max}. Every
	/// fighter created here goes into force_[FORCE_ENEMY] and is made visible (hide_ 0); groupType
	/// only reaches CreateEnemy.
	/// </summary>
	public void AddEnemyGroup(data.EnemyGroup group, int enemyLv) {
		//隊列が存在する分だけループ.
		for (int i=0; i<group.data_.Length; ++i) {
			//空、ならスルー.
			if (group.data_[i].Length <= 0) {
				continue;
			}
			
			//同隊列の敵分だけループ.
			for (int n=0; n<group.data_[i].Length; ++n) {
				int[] data = group.data_[i][n];
				//1なら主人公側、それ以外はモンスター側.
				int groupType = data[0] == 1 ? FORCE_PLAYER : FORCE_ENEMY;
				//id.
				int enemyID = data[1];
				
				//出現数.
				int num = 1;
				//ランダムで増える.
				if (2 < data.Length) {
					num = util.GetRand(data[2], data[3]);
				}
				//出現数分だけループ.
				for (int enemyIndex = 0; enemyIndex<num; ++enemyIndex) {
					SearchFighter enemyCrew = SearchFighter.CreateEnemy(this, groupType, enemyID, enemyLv);
					enemyCrew.hide_ = 0;
					force_[FORCE_ENEMY].AddElement(enemyCrew);
				}
			}
		}
	}
	
	public static int GetLineSpace(int size) {
		// Six or fewer fighters are spaced 36 apart; larger forces are spaced 26 apart.
		return size<=6 ? 36 : 26;
	}
	
	public bool IsNetBattle() {
		// True only for a NetBattle whose shipData_ is null.
		return this is NetBattle && ((NetBattle)this).shipData_ == null;
	}
	
	public void SetFormation(int type, java.util.Vector<SearchFighter> vec) {
		this.SetFormation(type, vec, true);
	}
	
	public void SetFormation(int type, java.util.Vector<SearchFighter> vec, bool first) {
		// In a NetBattle, cannons are taken out of the crew layout and put in fixed slots straight
		// away; other fields lay out every fighter, cannons included, through SetForcePosition.
		if (this is NetBattle) {
			java.util.Vector<SearchFighter> crew = new java.util.Vector<SearchFighter>();
			java.util.Vector<SearchFighter> cannon = new java.util.Vector<SearchFighter>();
			for (int i=0; i<vec.Size(); ++i) {
				SearchFighter fighter = vec.ElementAt(i);
				if (fighter.IsCannon()) {
					cannon.Add(fighter);
				}else{
					crew.Add(fighter);
				}
			}
			this.SetForcePosition(type, (java.util.Vector)crew, first);
			this.SetCannonFormation(cannon, type, false);
		}else{
			this.SetForcePosition(type, (java.util.Vector)vec, first);
		}
	}
	
	/// <summary>
	/// Only the first three cannons get slot coordinates; later ones land at (0,0). Example: slot 0
	/// is x = 86 for the player (way −1) and 154 for the enemy, both at y = 57.
	/// </summary>
	public void SetCannonFormation(java.util.Vector<SearchFighter> vec, int type, bool move) {
		for (int i=0; i<vec.Size(); ++i) {
			SearchFighter cannon = vec.ElementAt(i);
			
			int way = (type != FORCE_PLAYER ? 1 : -1);
			
			int x = 0;
			int y = 0;
			if (i == 0) {
				x = 120 + way*34;
				y = 57;
			}else if (i == 1) {
				x = 120 + way*40;
				y = 40;
			}else if (i == 2) {
				x = 120 + way*76;
				y = 48;
			}
			
			cannon.lineX_ = i;
			cannon.lineY_ = 0;
			
			if (move) {
				cannon.InsertCommandMove(x, y, 15);
			}else{
				cannon.SetPosition(x, y, type!=FORCE_PLAYER ? 2 : 1);
			}
		}
	}
	
	public void SetForcePosition(int type, java.util.Vector vec, bool first) {
		this.SetForcePosition(type, vec, first, false);
	}
	
	public void SetForcePosition(int type, java.util.Vector vec, bool first, bool move) {
		
		//Sortkがセットされているか？
		bool sortkExist = false;
		// sortkExist becomes true as soon as the running sum of sortID_ turns positive.
		int sortTest = 0;
		for (int i=0; i<vec.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)vec.ElementAt(i);
			sortTest += fighter.sortID_;
			if (0 < sortTest) {
				sortkExist = true;
				break;
			}
		}
		
		//Sortkがセットされていないので、ソート基準の低い順に、先頭配置.
		if (sortkExist == false) {
			// For each i, scans from the end down to i+1 and swaps whenever the later fighter's
			// range is smaller, so positions fill in ascending GetSortkRange order.
			for (int i=0; i<vec.Size() - 1; ++i) {
				for (int j=vec.Size() - 1; i<j; --j) {
					SearchFighter fighter = (SearchFighter)vec.ElementAt(i);
					SearchFighter prev = (SearchFighter)vec.ElementAt(j);
					if (prev.GetSortkRange() < fighter.GetSortkRange()) {
						vec.SetElementAt(prev, i);
						vec.SetElementAt(fighter, j);
					}
				}
			}
		}
		
		for (int i=0; i<vec.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)vec.ElementAt(i);
			fighter.lineX_ = -1;
			fighter.lineY_ = -1;
		}
		
		//列ごとのサイズ.
		int lineMax = FORCE_LINE_MAX - 1;
		bool tripleLine = IsTripleLine();
		
		//隊列2行だけモード.
		if (this is NetBattle) {
			lineMax = 4;
			tripleLine = true;
		}else if (IsTripleLine()) {
			lineMax = apdat_.player_.GetBattleForceLineNum();
		}
		
		//夜戦の、大破以下を後列に.
		if (this is SearchBattle && type == FORCE_ENEMY && !sortkExist &&
			apdat_.player_.IsNightmareMode()) {
			java.util.Vector<SearchFighter> normal = new java.util.Vector<SearchFighter>();
			java.util.Vector<SearchFighter> nightmares = new java.util.Vector<SearchFighter>();
			for (int i=0; i<vec.Size(); ++i) {
				SearchFighter f = (SearchFighter)vec.ElementAt(i);
				if (f.crew_ is Monster && ((Monster)f.crew_).nightmareFlag_ == 0) {
					nightmares.Add(f);
				}else{
					normal.Add(f);
				}
			}
			
			java.util.Vector<SearchFighter> result = new java.util.Vector<SearchFighter>();
			for (int order=0; 0<normal.Size(); ++order) {
				int sideRule = (order/lineMax)%4;
				
				// If no fighter matches the current rule, the first remaining fighter is taken.
				int findIndex = 0;
				
				if (sideRule == 0) {
					int maxHP = int.MinValue;
					for (int i=0; i<normal.Size(); ++i) {
						SearchFighter fighter = normal.ElementAt(i);
						if (maxHP < fighter.GetParam(0)) {
							maxHP = fighter.GetParam(0);
							findIndex = i;
						}
					}
				}else if (sideRule == 1 || sideRule == 2) {
					findIndex = 0;
					for (int i=0; i<normal.Size(); ++i) {
						SearchFighter fighter = normal.ElementAt(i);
						int sortID = fighter.GetSortkRange();
						if (sortID == 1 || sortID == 2) {
							java.util.Vector[] skill = fighter.crew_.GetBattleSkill(fighter.groupType_ == 0);
							if (sideRule == 1 && skill[1].Size() <= 0) {
								findIndex = i;
								break;
							}
							if (sideRule == 2 && 0 < skill[1].Size()) {
								findIndex = i;
								break;
							}
						}
					}
				}else if (sideRule == 3) {
					for (int i=0; i<normal.Size(); ++i) {
						SearchFighter fighter = normal.ElementAt(i);
						int sortID = fighter.GetSortkRange();
						if (3 < sortID) {
							findIndex = i;
							break;
						}
					}
				}
				
				result.Add(normal.ElementAt(findIndex));
				normal.RemoveElementAt(findIndex);
			}
			
			for (int i=0; i<nightmares.Size(); ++i) {
				result.Add(nightmares.ElementAt(i));
			}
			
			vec.RemoveAllElements();
			for (int i=0; i<result.Size(); ++i) {
				((SearchFighter)result.ElementAt(i)).sortID_ = i;
				vec.Add(result.ElementAt(i));
			}
		}
		
		for (int i=0; i<vec.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)vec.ElementAt(i);
			
			//列\行を求める.
			fighter.lineX_ = i / lineMax;
			// Unplaced fighters still hold -1, so the count covers live non-cannon fighters placed
			// so far in this column; this gives rows 0, 1, … For example, with lineMax 2, five
			// fighters get columns 0,0,1,1,2 and rows 0,1,0,1,0.
			fighter.lineY_ = GetForceLineNum(vec, fighter.lineX_) - 1;
		}
		
		// A player laid out for the first time starts at -100; later layouts start at 80; the
		// enemy starts at 160.
		int startX = type == FORCE_PLAYER ? (first ? PLAYER_START_POS : 100 - 20) : ENEMY_START_POS;
		int startY = 47 + (tripleLine ? 6 : 0) + LINE_HEIGHT;
		
		int lineHeight = LINE_HEIGHT + (tripleLine ? 3 : 0);
		if ((tripleLine && 4 <= apdat_.player_.GetBattleForceLineNum()) || this is NetBattle) {
			startY = 83;
			lineHeight = 18;
		}
		
		int lineSpace = GetLineSpace(vec.Size());
		
		//各キャラの座標を作成する.
		for (int i=0; i<vec.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)vec.ElementAt(i);
			
			int lineForceNum = GetForceLineNum(vec, fighter.lineX_);
			
			int lineX = fighter.lineX_;
			int lineY = fighter.lineY_;
			
			int way = type != FORCE_PLAYER ? 1 : -1;
			
			// Example: an enemy (way 1) with lineSpace 36 and lineMax 2 at column 1, row 1 gets x
			// = 36 − 18 = 18 and y = −lineHeight; each row shifts back against the column
			// direction.
			int x = (lineX * lineSpace * way) + (way >= 0 ? -1 : 1) * (lineY * lineSpace / lineMax);
			int y = (-lineY) * lineHeight;
			
			//人数が1人なら、縦横中央縮める.
			if (lineForceNum == 1) {
				x = (lineX * lineSpace * way) + (way >= 0 ? -1 : 1) * (1 * lineSpace / 3);
				y = -lineHeight / 2;
			}
			
			int adjustX = 0;
			int adjustY = 0;
			if (this is NetBattle) {
				if (type == FORCE_PLAYER) {
					adjustX = -13;
					adjustY = 38;
				}else if (type == FORCE_ENEMY) {
					adjustX =  22;
					adjustY = 38;
				}
			}
			
			// With move set, the fighter travels over 30 steps through a queued command; otherwise
			// it is placed at once.
			if (move) {
				fighter.InsertCommandMove(x + startX + adjustX, y + startY + adjustY, 30);
			}else{
				fighter.SetPosition(x + startX + adjustX, y + startY + adjustY, type!=FORCE_PLAYER ? 2 : 1);
			}
		}
	}
	
	/// <summary>
	/// Sums the battleHP_ of living fighters, truncating each value to int before adding it.
	/// </summary>
	public int GetForceHP(int type) {
		java.util.Vector vec = (java.util.Vector)force_[type];
		int point = 0;
		for (int i=0; i<vec.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)vec.ElementAt(i);
			if (fighter.crew_.IsDead()) {
				continue;
			}
			point += (int)fighter.crew_.battleHP_;
		}
		return point;
	}
	
	public void AddDropCrew(Crew crew, int x, int y) {
		_addDropItem(crew, ITEM_TYPE_CAPTURE, -1, -1, x, y);
	}
	
	public void AddAnalyzeItem(int id, int lv, int x, int y) {
		_addDropItem(null, ITEM_TYPE_ANALYZE, id, lv, x, y);
	}
	
	public void AddMiniItem(int lv, int x, int y) {
		_addDropItem(null, ITEM_TYPE_DROP, 0, lv, x, y);
	}
	
	/// <summary>
	/// Analyze and capture items are always added. A drop rolls each script entry in order and
	/// keeps the first index that passes; if no roll passes, nothing is added.
	/// </summary>
	private void _addDropItem(Crew crew, int itemType, int itemID, int itemLv, int x, int y) {
		
		//ドロップマスターを使った時. "ドロップ"のみ.
		if (itemType == ITEM_TYPE_DROP) {
			itemID = -1;
			int[][] script = apdat_.dropItemList_[itemLv].script_;
			for (int i=0; i<script.Length; ++i) {
				int[] odds = script[i];
				if (util.Random(101) < odds[0]) {
					itemID = i;
					break;
				}
			}
			if (itemID == -1) {
				return;
			}
		}
		
		dropItem_.AddElement(new object[] {
			new int[] {
				itemType, itemID, itemLv, x, y,
			}, crew,
		});
	}
	
	public int GetForceLineNum(java.util.Vector v, int line) {
		return _getForceLineNum(v, line, false);
	}
	public int GetCannonForceNum(java.util.Vector v, int line) {
		return _getForceLineNum(v, line, true);
	}
	
	/// <summary>
	/// Counts living fighters of the requested kind in the given column. It returns -1 when the
	/// whole vector has no living fighter of that kind, in any column.
	/// </summary>
	private int _getForceLineNum(java.util.Vector v, int line, bool cannon) {
		int num = 0;
		
		//大砲艦がいない場合は、-1を返す.
		int cannonNum = 0;
		//大砲艦以外に人がいない場合は、-1を返す.
		int seaNum = 0;
		for (int i=0; i<v.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)v.ElementAt(i);
			if (fighter.crew_.IsDead()) {
				continue;
			}
			
			//艦種リスト.
			if (fighter.IsCannon()) {
				++cannonNum;
			}else{
				++seaNum;
			}
			
			if (cannon != fighter.IsCannon()) {
				continue;
			}
			
			if (fighter.lineX_ == line) {
				++num;
			}
		}
		
		//大砲艦に限り.
		if (cannon && cannonNum == 0) {
			return -1;
		}
		//大砲艦に限らず.
		if (!cannon && seaNum == 0) {
			return -1;
		}
		
		return num;
	}

	/// <summary>
	/// Returns the living fighters of one column, cannons included.
	/// </summary>
	public java.util.Vector GetLineFighter(java.util.Vector v, int line) {
		java.util.Vector result = new java.util.Vector();
		for (int i=0; i<v.Size(); ++i) {
			SearchFighter fighter = (SearchFighter)v.ElementAt(i);
			if (fighter.crew_.IsDead()) {
				continue;
			}
			if (fighter.lineX_ == line) {
				result.AddElement(fighter);
			}
		}
		return result;
	}

	public void AddCommand(int[] script) {
		if (insertScriptIndex_ == -1) {
			script_.AddElement(script);
		}else{
			script_.InsertElementAt(script, insertScriptIndex_);
			++insertScriptIndex_;
		}
	}
	
	public void AddEffectUpperSmoke(int index, int wait) {
		// Layout: [1] enemy index, [2] animation frame, [3] wait countdown, [4] rise flag starting
		// at 1, [5] rise step.
		effect_.AddElement(new int[] {
			EFFECT_UPPER_SMOKE,
			index/* 0 */, 0/* 1 */, wait/* 2 */, 1/* 3 */, 0/* 4 */,
		});
	}
	
	public void AddEffectRunSmoke(int x, int y) {
		// Layout: [1] x, [2] y, [3] animation frame.
		effect_.Add(new int[] {
			EFFECT_RUN_SMOKE, x, y, 0,
		});
	}
	
	public void UpdateEffect() {
		// Walks backward so that RemoveElementAt does not skip the next record.
		for (int i=effect_.Size() - 1; 0 <= i; --i) {
			int[] eff = (int[])effect_.ElementAt(i);
			int effType = eff[0];
			if (effType == EFFECT_UPPER_SMOKE) {
				// An enemy index above 6 that is still in range is simply hidden and its record
				// dropped, with no animation.
				if (6 < eff[1] && util.CheckLength(
						(java.util.Vector)force_[FORCE_ENEMY], eff[1])) {
					SearchFighter fighter = (SearchFighter)(force_[FORCE_ENEMY].ElementAt(eff[1]));
					fighter.hide_ = 1;
					effect_.RemoveElementAt(i);
					
				}else{
					// The countdown keeps falling after reaching zero, so once the wait is over
					// this branch runs every tick.
					--eff[3];
					if (0 < eff[3]) {
						continue;
					}
					
					//初回.
					if (apdat_.CheckEffectHit(21, eff[2])) {
						eff[4] = 0;
					}
					
					++eff[2];
					
					//煙が上がるのは最初だけ.
					if (eff[4] == 0) {
						//エネミーがいないか、不発.
						if (!util.CheckLength((java.util.Vector)force_[FORCE_ENEMY], eff[1])) {
							effect_.RemoveElementAt(i);
							
						}else{
							SearchFighter fighter = (SearchFighter)(force_[FORCE_ENEMY].ElementAt(eff[1]));
							fighter.hide_ = 1;
							
							++eff[5];
							
							//待機.
							int dx = 292 * eff[5];
							if (dx <= 4096) {
								fighter.drawH_ = util.Bezier(0, -80, 0, dx);
							}else{
								effect_.RemoveElementAt(i);
							}
						}
					}
				}
					
			}else if (effType == EFFECT_RUN_SMOKE) {
				// The frame wraps at the animation length, and the record is removed when it
				// wraps, so each run smoke plays exactly one cycle.
				eff[3] = (eff[3] + 1)%apdat_.resGame_.seb[41].GetMaxFrame();
				if (eff[3] == 0) {
					effect_.RemoveElementAt(i);
				}
			}
		}
	}
	
	public void RegistZSort(int ofx, int ofy, int minX, int maxX, bool nightmare) {
		RegistZSort(ofx, ofy, 0, minX, maxX, nightmare);
	}
	
	public void RegistZSort(int ofx, int ofy, int shipOffX, int minX, int maxX, bool nightmare) {
		
		// A minX and maxX of 0 and 0 turns horizontal culling off.
		if (minX == 0 && maxX == 0) {
			minX = int.MinValue;
			maxX = int.MaxValue;
		}
		
		for (int i=deadFighter_.Size() - 1; 0 <= i; --i) {
			SearchFighter fighter = (SearchFighter)deadFighter_.ElementAt(i);
			fighter.RegistZSort(ofx, ofy);
		}
		
		for (int j=0; j<force_.Length; ++j) {
			for (int i=0; i<force_[j].Size(); ++i) {
				SearchFighter fighter = (SearchFighter)force_[j].ElementAt(i);
				
				// Unless nightmare is set, monsters whose nightmareFlag_ is 0 are not drawn.
				if (!nightmare && fighter.crew_ is Monster && ((Monster)fighter.crew_).nightmareFlag_ == 0) {
					continue;
				}
				
				// shipOffX pushes the enemy side right and the player side left before the range
				// check.
				int x = ofx + (j != FORCE_PLAYER ? shipOffX : -shipOffX) + (int)fighter.x_;
				if (minX <= x && x <= maxX) {
					fighter.RegistZSort(ofx + (j != FORCE_PLAYER ? shipOffX : -shipOffX), ofy);
				}
			}
		}
		
		for (int i=0; i<dropItem_.Size(); ++i) {
			object[] item = (object[])dropItem_.ElementAt(i);
			int[] itemData = (int[])item[0];
			// Drop items always shift by +shipOffX, whichever side they came from.
			apdat_.InsertGameObject(
					0, 25,
					itemData[4],
					itemData[3] + ofx + shipOffX, itemData[4] + ofy, item);
		}
		
		//エフェクト.
		for (int i=0; i<effect_.Size(); ++i) {
			int[] eff = (int[])effect_.ElementAt(i);
			int effType = eff[0];
			if (effType == EFFECT_UPPER_SMOKE) {
				//エネミーがいないか、不発.
				if (!util.CheckLength((java.util.Vector)force_[FORCE_ENEMY], eff[1])) {
					continue;
				}
				SearchFighter fighter = (SearchFighter)(force_[FORCE_ENEMY].ElementAt(eff[1]));
				apdat_.InsertGameObject(
					0, 0, 0,
					fighter.drawY_,
					21,
					eff[2], fighter.drawX_ + ofx, fighter.drawY_ + ofy);
			}else if (effType == EFFECT_RUN_SMOKE) {
				apdat_.InsertGameObject(
					0, 5, 0,
					(eff[2] - 2),
					41, eff[3], eff[1] + ofx, eff[2] + ofy);
			}
		}
	}
}
}
