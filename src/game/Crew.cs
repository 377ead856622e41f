/*
 * Holds the shared state and rules for a party member that is either a human or a monster;
 * subclasses supply stats, skills, levels, drawing and persistence through the abstract members.
 * Battle HP, SP and work power are clamped between 0 and a maximum that is read from GetParam or
 * GetWorkPowMax on every change, so those overrides must already answer before the adders run.
 * Knowledge experience rolls over into per-type knowledge levels capped at KNOW_LV_MAX, and those
 * levels drive job-change counts and meter drawing. SaveBase/LoadBase and
 * PackSendDataBase/UnPackReceiveDataBase write and read the common fields in fixed, matching
 * orders.
 */
using System;
using java.io;
using bririlin.unity.util;
using bririlin.unity.ui;
using ext.util;
using main;
using data;
using bririlin.unity.secure;
using java.util;

namespace game
{
	// 乗員基本クラス
	public abstract class Crew
	{
		/// <summary>
		/// type_ holds one of these two values; GetMotionMaxFrame and GetMotionToSeb branch on it,
		/// and a received type outside them is ignored.
		/// </summary>
		public const int TYPE_HUMAN = 0;
		public const int TYPE_MONSTER = 1;
		/// <summary>
		/// Also used as the divisor in monster racial-level growth and as the full value of a maxed
		/// knowledge meter.
		/// </summary>
		public const int AURA_VALUE_MAX = 100;

		/// <summary>
		/// Cap on each knowledge level; IsDying and IsFewMP also reuse it as their ratio threshold.
		/// </summary>
		public const int KNOW_LV_MAX = 20;

		/// <summary>
		/// Number of stars DrawReaderStar draws; a received racial level is clamped to STAR_MAX -
		/// 1.
		/// </summary>
		public const int STAR_MAX = 5;

		// モーション
		public const int MOTION_WALK = 0;
		public const int MOTION_CASKET_OPEN = 1;
		public const int MOTION_FLAG_ON = 2;
		public const int MOTION_JOY_JUMP = 3;

		// アプリ
		static internal AppData apdat_;

		// タイプ
		public int type_;

		// モデルID
		public int modelID_;

		// 名前
		private string name_ = "";

		// 種族LV
		public XInt racialLv_ = new XInt(0, "creRacial");

		// LV
		public XInt lv_ = new XInt(1, "creLv");

		// 経験値
		public XInt exp_ = new XInt(0, "creExp");

		// パラメタ追加値
		protected int[] addParam_;

		// バトルHP
		public XInt battleHP_ = new XInt(0, "crebHP");

		// バトルSP
		public XInt battleSP_ = new XInt(0, "crebSP");

		// バトルオーラ
		public XInt battleAura_ = new XInt(0, "crebAU");

		// 作業力
		public int workPow_;

		// 人物
		public Human human_;

		// 知識マスター経験値
		public XInt[] knowExp_;

		// 知識マスターLV
		public XInt[] knowLv_;

		// 対戦用追加値
		public int[] netBattleAddParam_;
		
		/// <summary>
		/// Each construction refreshes the static apdat_ shared by every crew. addParam_ gets six
		/// slots, and both knowledge arrays get one slot per entry of AppData.KNOW_STR_LIST, all
		/// starting at zero.
		/// </summary>
		public Crew(int type)
		{
			apdat_ = AppData.GetInstance();
			this.type_ = type;
			addParam_ = new int[6];
			knowExp_ = XInt.ToArray(new int[AppData.KNOW_STR_LIST.Length], "crewExp");
			knowLv_ = XInt.ToArray(new int[AppData.KNOW_STR_LIST.Length], "crewLv");
		}
		
		/// <summary>
		/// 覚醒活力値を加算
		/// 拡張用
		/// </summary>
		public abstract void AddExtPowerUp();
		
		/// <summary>
		/// 知識レベルMAXまでの経験値を取得
		/// </summary>
		/// <param name="type"></param>
		public int GetKnowLvExp(int type)
		{
			// The experience needed for the next knowledge level grows linearly: level 0 needs
			// 1000, level 5 needs 6000.
			return ((int)knowLv_[type] + 1) * 1000;
		}
		
		/// <summary>
		/// クラスチェンジできる数を取得
		/// </summary>
		public int GetJobChangeNum()
		{
			// モンスターは処理しない
			if (type_ == TYPE_MONSTER) return 0;

			int num = 0;
			for (int i = 0; i < apdat_.jobList_.Length; ++i)
			{
				// knowLv_ is converted to plain ints for every job check, and each job whose
				// CheckJobChange accepts the current levels adds one.
				if (apdat_.jobList_[i].CheckJobChange(XInt.ToArray(knowLv_)))
				{
					++num;
				}
			}

			return num;
		}
		
		/// <summary>
		/// 知識リストのLvがMAXか？
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool IsKnowLvMax(int type)
		{
			// 全てがMAXになっているか？
			if (type == -99)
			{
				for (int i = 0; i < knowLv_.Length; ++i)
				{
					if ((int)knowLv_[i] < Crew.KNOW_LV_MAX)
					{
						return false;
					}
				}

				return true;
			}

			// Any other type is an index into knowLv_, and a level at or above KNOW_LV_MAX counts
			// as maxed.
			return Crew.KNOW_LV_MAX <= (int)knowLv_[type];
		}
		
		/// <summary>
		/// 知識リスト情報を経験値として加算
		/// </summary>
		/// <param name="type"></param>
		public void AddKnowExp(int type, int value)
		{
			// 最大か？
			if (IsKnowLvMax(type))
			{
				// A maxed type keeps no leftover experience; DrawKnowMater shows it through its
				// max branch instead.
				knowExp_[type] = 0;
				return;
			}

			// Experience is added one point at a time so a large value can cross several levels:
			// at level 0 with value 1500, the 1000th point resets exp to 0 and raises the level to
			// 1, and the remaining 500 stay as exp.
			for (int i = 0; i < value; ++i)
			{
				knowExp_[type]++;

				// 経験値がLV上限まで達したか？
				if (GetKnowLvExp(type) <= (int)knowExp_[type])
				{
					knowExp_[type] = 0;
					knowLv_[type]++;
					if (Crew.KNOW_LV_MAX <= (int)knowLv_[type])
					{
						knowLv_[type] = Crew.KNOW_LV_MAX;
						// Adding stops once the cap is reached, and any surplus points are
						// dropped.
						break;
					}
				}
			}
		}
		
		// マスターレベル配列
		static readonly int[][] MASTER_LV_LIST = new int[][]
		{ 
			new int[]{ 90,10, 0, 0, 0},
			new int[]{ 40,40, 5, 0, 0},
			new int[]{ 20,60,10, 0, 0},
			new int[]{  5,70,18, 2, 0},
			new int[]{  0,60,25,10, 0},
			new int[]{  0,20,30,10, 0},
			new int[]{  0,10,40,15, 5},
			new int[]{  0, 5,50,20, 5},
			new int[]{  0, 5,50,30, 5},
			new int[]{  0, 0,50,40,10},
			new int[]{  0, 0,50,40,15},
		};

		/// <summary>
		/// 種族レベル取得取得
		/// </summary>
		/// <param name="areaLv"></param>
		/// <returns></returns>
		static public int GetRacialLv(int areaLv)
		{
			// 抽選対象を探す
			int lv = areaLv / 9;
			// Rows are chosen by area level in steps of 9: areaLv 25 gives row 2, and any areaLv
			// of 90 or more uses the last row.
			if (MASTER_LV_LIST.Length <= lv) lv = MASTER_LV_LIST.Length - 1;

			while (true)
			{
				// A column is drawn at random and redrawn if its weight is zero; the accepted
				// column index is the racial level returned. For row 2, {20,60,10,0,0}, only 0, 1
				// or 2 can come out, and a draw is kept when a second roll over 101 values does
				// not exceed its weight, so column 1 is kept far more often than column 2. Every
				// row has a positive weight, so the loop ends.
				int rn = Lib.Random(MASTER_LV_LIST[lv].Length);
				if (MASTER_LV_LIST[lv][rn] <= 0) continue;

				if (Lib.Random(100 + 1) <= MASTER_LV_LIST[lv][rn])
				{
					return rn;
				}
			}
		}
		
		/// <summary>
		/// バトルHPの値を加減算
		/// </summary>
		/// <param name="value"></param>
		public void AddBattleHP(int value)
		{
			// HP is clamped to 0..GetParam(0), the same maximum GetHPMax returns; adding -30 to 20
			// HP leaves 0.
			battleHP_ += value;
			if ((int)battleHP_ < 0)
			{
				battleHP_ = 0;
			}

			if (GetParam(0) < (int)battleHP_)
			{
				battleHP_ = GetParam(0);
			}
		}
		
		/// <summary>
		/// バトルSPの値を加減算
		/// </summary>
		/// <param name="value"></param>
		public void AddBattleSP(int value)
		{
			// Same clamping as AddBattleHP, using GetParam(1), the SP maximum that GetMPMax
			// returns.
			battleSP_ += value;
			if ((int)battleSP_ < 0)
			{
				battleSP_ = 0;
			}

			if (GetParam(1) < (int)battleSP_)
			{
				battleSP_ = GetParam(1);
			}
		}
		
		/// <summary>
		/// バトルSPを減算する
		/// </summary>
		/// <param name="value"></param>
		public void UseBattleSP(int value)
		{
			// Unlike AddBattleSP, only the lower bound is applied here.
			battleSP_ -= value;
			if ((int)battleSP_ < 0)
			{
				battleSP_ = 0;
			}
		}
		
		
		/// <summary>
		/// パラメタ取得処理
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public abstract int GetParam(int type);
		
		
		/// <summary>
		/// パラメタ取得処理
		/// セーブセット画面用
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public abstract int GetParamPlane(int type);
		
		
		/// <summary>
		/// パラメタ取得処理
		/// セーブセット画面用
		/// 配列版
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public abstract int[] GetParamPlane();
		
		
		/// <summary>
		/// 重量ルールに基づきスタン値を取得
		/// 防御側(序列値の高い側)
		/// 倍率加算情報を含む
		/// </summary>
		/// <returns></returns>
		public abstract int GetStumbleGuard();
		
		
		/// <summary>
		/// 重量ルールに基づきスタン値を取得
		/// 攻撃側(序列値の低い側)
		/// 倍率加算情報を含む
		/// 先手用
		/// </summary>
		/// <returns></returns>
		public abstract int GetStumbleAttack();
		
		
		/// <summary>
		/// 行動速度を取得
		/// 茶番でのダメージ計算に使用している
		/// </summary>
		/// <returns></returns>
		public abstract int GetActionSpeed();
		
		
		/// <summary>
		/// 攻撃ウエイトを取得
		/// 茶番でのダメージ計算に使用している
		/// 3ドロー適用
		/// </summary>
		/// <returns></returns>
		public abstract int GetAttackWeight();
		
		
		/// <summary>
		/// 基本スキルを取得する
		/// 被戦闘開始時に使用する
		/// </summary>
		/// <returns></returns>
		public abstract Skill GetBaseSkill();
		
		
		/// <summary>
		/// 基本スキルの名称を取得する
		/// </summary>
		/// <returns></returns>
		public abstract string GetBaseSkillName();
		
		
		/// <summary>
		/// 名前を取得する
		/// </summary>
		/// <returns></returns>
		public virtual string GetName()
		{
			return name_;
		}
		
		
		/// <summary>
		/// セーブセットに書かれた職種名を取得する
		/// </summary>
		/// <returns></returns>
		public abstract string GetJobName();
		
		
		/// <summary>
		/// 名前をセットする
		/// </summary>
		/// <param name="name"></param>
		public void SetName(string name)
		{
			name_ = name;
		}
		
		
		/// <summary>
		/// 職種専用スキルを取得する
		/// </summary>
		/// <param name="skillType"></param>
		/// <returns></returns>
		public abstract Skill GetSetSkill(int skillType);
		
		
		/// <summary>
		/// バトル可能なスキルを取得する
		/// </summary>
		/// <param name="isPlayer"></param>
		/// <returns></returns>
		public abstract Vector[] GetBattleSkill(bool isPlayer);
		
		
		/// <summary>
		/// 作業力消費
		/// </summary>
		/// <param name="pow"></param>
		public void UseWorkPow(int pow)
		{
			// A negative pow adds work power; the result is clamped to 0..GetWorkPowMax().
			workPow_ -= pow;
			if (workPow_ < 0)
			{
				workPow_ = 0;
			}

			if (GetWorkPowMax() < workPow_)
			{
				workPow_ = GetWorkPowMax();
			}
		}
		

		/// <summary>
		/// 作業力を取得する
		/// </summary>
		/// <returns></returns>
		public abstract int GetWorkPowMax();
		
		
		/// <summary>
		/// 戦闘不能か？
		/// </summary>
		/// <returns></returns>
		public bool IsDead()
		{
			return (int)battleHP_ <= 0;
		}
		
		
		// 瀕死ハンド
		public bool IsDying()
		{
			// KNOW_LV_MAX (20) is the threshold here, so an HP ratio of 20 or less reads as dying.
			return (GetHPRatio()) <= KNOW_LV_MAX;
		}

		// 残SPが危険か判定
		public bool IsFewMP()
		{
			return (GetMPRatio()) <= KNOW_LV_MAX;
		}
		
		/// <summary>
		/// 回復を要求しているかチェックする。
		/// 戦闘中に回復するか判断する用
		/// 作業側でのみ使用のこと
		/// </summary>
		/// <returns></returns>
		public bool IsRequestRecovery()
		{
			// True when the HP or SP ratio is anything but exactly 100, or when work power is used
			// up.
			return (GetHPRatio()) != 100 || (GetMPRatio()) != 100 || (workPow_ <= 0);
		}
		
		/// <summary>
		/// HPが最大か判定
		/// </summary>
		public bool IsHPMax()
		{
			return 100 <= GetHPRatio();
		}

		/// <summary>
		/// HP割合を取得
		/// </summary>
		/// <returns></returns>
		public int GetHPRatio()
		{
			// Ratio of current battle HP to GetParam(0) via Lib.GetRatio; other methods compare it
			// with 100 and 20.
			return Lib.GetRatio((int)battleHP_, GetParam(0));
		}

		/// <summary>
		/// MP割合を取得
		/// </summary>
		/// <returns></returns>
		public int GetMPRatio()
		{
			return Lib.GetRatio((int)battleSP_, GetParam(1));
		}
		
		// HPマックス
		public int GetHPMax()
		{
			return GetParam(0);
		}
		
		// MPマックス
		public int GetMPMax()
		{
			return GetParam(1);
		}
		
		
		/// <summary>
		/// 種族LV取得
		/// セーブセット画面用
		/// </summary>
		/// <returns></returns>
		public int GetReaderLv()
		{
			// The stored racial level is 0-based and shown 1-based, so stored values 0..4 read as
			// 1..5.
			return (int)racialLv_ + 1;
		}
		
		/// <summary>
		/// 種族レベルMAXか？
		/// </summary>
		/// <returns></returns>
		public bool IsReaderLvMax()
		{
			return 5 <= GetReaderLv();
		}
		
		/// <summary>
		/// 種族レベルアップ
		/// </summary>
		public void AddReaderLv()
		{
			racialLv_++;

			// Past 4 the level is pinned and no monster stats are added, so repeated calls at the
			// cap change nothing.
			if (4 < (int)racialLv_)
			{
				racialLv_ = 4;
			}
			else if (this is Monster)
			{
				Monster ms = (Monster)this;
				EnemyModel model = ms.GetModel();
				for (int i = 0; i < ms.param_.Length; ++i)
				{
					// HPと耐久力は除外
					if (i == 4 || i == 5)
					{
						continue;
					}
					
					// Each remaining stat grows by the model's column-1 value times 12 over
					// AURA_VALUE_MAX, using integer division: a model value of 50 adds 6, and a
					// value of 8 adds 0.
					int addValue = (int)model.param_[i][1] * 12 / Crew.AURA_VALUE_MAX;
					ms.param_[i][1] += addValue;
				}
			}
		}
		
		/// <summary>
		/// パラメタ追加値を加算
		/// </summary>
		/// <param name="type"></param>
		/// <param name="value"></param>
		public void AddParam(int type, int value)
		{
			// Bonuses cannot go below 0; there is no upper bound here.
			addParam_[type] += value;
			if (addParam_[type] < 0)
			{
				addParam_[type] = 0;
			}
		}
		
		/// <summary>
		/// AddParamの値を取得する
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public int GetAddParam(int type)
		{
			return addParam_[type];
		}
		
		// エネミーLV限界突破
		public bool IsEnemyLvLimitBreak()
		{
			// True at or above the configured level threshold, or whenever the player is in hard
			// mode, regardless of level.
			return cfg.MyConfig.ENEMY_LV_LIMIT_BREAK <= GetLv() || apdat_.player_.IsHardMode();
		}
		
		/// <summary>
		/// LVがMAXか判定
		/// </summary>
		public bool IsLvMax()
		{
			return GetLvMax() <= (int)lv_;
		}
		
		// 実装
		public abstract void GoodBye();
		
		// 実装
		public abstract int GoodByePow();
		
		// 実装
		public abstract int GetLvMax();
		
		// 分析力を取得する
		public abstract int GetAnalyzePow();
		
		// 分析回数を取得する
		public abstract int GetAnalyzeNum();
		
		// 実装
		public abstract int GetLvExp(int lv);
		
		// アクセサ
		public abstract int GetLv();

		// LvUP経験値を加算
		public abstract int AddExp(int exp);

		// 経験値LV取得
		public abstract int GetExpLv();
		
		// 次レベルポイント割合取得(パーセント)
		public abstract int GetNextExpRatio();
		
		// 次レベルポイント取得
		public abstract int GetNextExp();

		// 描画オフセット高さ
		public abstract int GetHeightOff();
		
		// 人物ブログ用描画処理
		public abstract void Draw(Graphics g, int x, int y, int h, int seb, int frame);

		// 人物画像描画処理
		public abstract void Draw(Graphics g, int x, int y, int h, int seb, int frame, int itemElementID);

		// 人物画像描画処理
		public abstract void Draw(Graphics g, int x, int y, int h, int seb, int frame, int itemElementID, int meal);

		// セーブ
		public abstract void Save(OutputStream os);

		// ロード
		public abstract void Load(InputStream var_in, Human human);

		// 対戦相手への送信データ格納処理
		public abstract void PackSendData(OutputStream os);

		// 対戦相手からの受信データ格納処理
		public abstract void UnPackReceiveData(InputStream var_is);

		// ダメージを加算
		public void AddDamage(int damage)
		{
			// Same clamping as AddBattleHP with the sign reversed, so a negative damage heals up
			// to the maximum.
			battleHP_ -= damage;
			if ((int)battleHP_ < 0)
			{
				battleHP_ = 0;
			}

			if (GetParam(0) < (int)battleHP_)
			{
				battleHP_ = GetParam(0);
			}
		}

		// 種族LV描画
		public void DrawReaderStar(Graphics g, int x, int y)
		{
			for (int i = 0; i < Crew.STAR_MAX; ++i)
			{
				// Stars sit 14 pixels apart. Star i gets 1 as the last argument while i is below
				// GetReaderLv(), else 0, so a stored racial level of 2 lights the first three of
				// five.
				apdat_.resWindow_.DrawSeb(g, x + (i * 14), y, 7, i >= GetReaderLv() ? 0 : 1);
			}
		}

		// knowMater画像描画処理
		public void DrawKnowMater(Graphics g, int type, int x, int y)
		{
			DrawKnowMater(g, type, x, y, false);
		}

		// knowMater画像描画処理
		public void DrawKnowMater(Graphics g, int type, int x, int y, bool isShort)
		{
			bool isMax = IsKnowLvMax(type);

			// Meter fill is the current knowledge exp against the next-level threshold, e.g. 500
			// of 1000 at level 0. A maxed type is forced to AURA_VALUE_MAX and gets an extra mark
			// drawn 13 pixels to the right.
			int view = Lib.GetRatio((int)knowExp_[type], GetKnowLvExp(type));

			if (isMax)
			{
				view = Crew.AURA_VALUE_MAX;
			}

			AppData.DrawKnowMater(g, type, view, x, y, isShort);
			if (isMax)
			{
				apdat_.resCom_.DrawSeb(g, x + 13, y, 10);
			}
		}


		// モーションのフレーム数を取得する
		public int GetMotionMaxFrame(int motion)
		{
			if (type_ == TYPE_HUMAN)
			{
				// Humans read the frame count from the body resource and monsters from the enemy
				// resource, indexed by the mapped motion; any other type reports 1.
				return apdat_.resBody_.seb[GetMotionToSeb(motion)].GetMaxFrame();
			}
			else if (type_ == TYPE_MONSTER)
			{
				return apdat_.resEnemy_.seb[GetMotionToSeb(motion)].GetMaxFrame();
			}
			return 1;
		}

		// シーブ位置指定描画
		// 地形のみ歩行
		public void DrawSearch(Graphics g, int x, int y, int motion, int frame)
		{
			// The motion is mapped through GetMotionToSeb, and the height argument passed to Draw
			// is 0.
			int seb = GetMotionToSeb(motion);
			Draw(g, x, y, 0, seb, frame);
		}

		// モーションをシーブに変換する
		public int GetMotionToSeb(int motion)
		{
			// Humans and monsters map the same four motions to different resource indices; an
			// unknown motion or type yields -1.
			if (type_ == TYPE_HUMAN)
			{
				if (motion == MOTION_WALK)
				{
					return 5;
				}
				if (motion == MOTION_CASKET_OPEN)
				{
					return 20;
				}
				if (motion == MOTION_FLAG_ON)
				{
					return 28;
				}
				if (motion == MOTION_JOY_JUMP)
				{
					return 26;
				}
			}
			if (type_ == TYPE_MONSTER)
			{
				if (motion == MOTION_WALK)
				{
					return 2;
				}
				if (motion == MOTION_CASKET_OPEN)
				{
					return 9;
				}
				if (motion == MOTION_FLAG_ON)
				{
					return 11;
				}
				if (motion == MOTION_JOY_JUMP)
				{
					return 12;
				}
			}


			return -1;
		}

		// セーブ
		internal void SaveBase(OutputStream os)
		{
			// The write order must match LoadBase exactly: model ID, name, type, bonuses, battle
			// HP/SP/aura, work power, level, exp, knowledge exp, knowledge levels, racial level.
			StreamUtil.WriteInt(os, modelID_);
			StreamUtil.WriteString(os, name_);
			StreamUtil.WriteInt(os, type_);
			Lib.WriteIntArray(os, addParam_);
			StreamUtil.WriteInt(os, (int)battleHP_);
			StreamUtil.WriteInt(os, (int)battleSP_);
			StreamUtil.WriteInt(os, (int)battleAura_);
			StreamUtil.WriteInt(os, workPow_);
			StreamUtil.WriteInt(os, (int)lv_);
			StreamUtil.WriteInt(os, (int)exp_);
			Lib.WriteIntArray(os, XInt.ToArray(knowExp_));
			Lib.WriteIntArray(os, XInt.ToArray(knowLv_));
			StreamUtil.WriteInt(os, (int)racialLv_);
		}

		// ロード
		internal void LoadBase(InputStream var_in, Human human)
		{
			// human_ comes from the argument, not from the stream.
			human_ = human;
			
			modelID_ = StreamUtil.ReadInt(var_in);
			
			name_ = StreamUtil.ReadString(var_in);

			// When MonkeyForBanhao.USEBANHAO is set, a copy of the loaded name is added to
			// CrewNameList, and name_ is replaced by the result of
			// MonkeyGaojiChange.GetChangeToStr for it.
			if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO)
			{
				Assets.Scripts.data.MonkeyForBanhao.CrewNameList.Add(new System.String(name_.ToCharArray()));
				name_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(name_);
			}

			type_ = StreamUtil.ReadInt(var_in);
			addParam_ = Lib.ReadIntArray(var_in);
			battleHP_ = StreamUtil.ReadInt(var_in);
			battleSP_ = StreamUtil.ReadInt(var_in);
			battleAura_ = StreamUtil.ReadInt(var_in);
			workPow_ = StreamUtil.ReadInt(var_in);
			lv_ = StreamUtil.ReadInt(var_in);
			exp_ = StreamUtil.ReadInt(var_in);
			// The knowledge arrays take whatever length was saved, not the KNOW_STR_LIST length
			// the constructor uses.
			knowExp_ = XInt.ToArray(Lib.ReadIntArray(var_in), "crewExp");
			knowLv_ = XInt.ToArray(Lib.ReadIntArray(var_in), "crewLv");
			racialLv_ = StreamUtil.ReadInt(var_in);
		}

		// 対戦相手への送信データ格納処理
		internal void PackSendDataBase(OutputStream os)
		{
			// Only six fields go to the opponent, with no name, battle values, work power or
			// knowledge; UnPackReceiveDataBase reads them back in this same order.
			StreamUtil.WriteInt(os, modelID_);					// 使用ID
			StreamUtil.WriteInt(os, type_);						// モンスター？
			Lib.WriteIntArray(os, addParam_);					// 追加パラムデータ
			StreamUtil.WriteInt(os, (int)lv_);							// レベル
			StreamUtil.WriteInt(os, (int)exp_);							// 経験値
			StreamUtil.WriteInt(os, (int)racialLv_);					// 種族素質
		}

		// 対戦相手からの受信データ格納処理
		internal void UnPackReceiveDataBase(InputStream var_is)
		{
			modelID_ = StreamUtil.ReadInt(var_is);					// 使用ID
			int recvType = StreamUtil.ReadInt(var_is);				// モンスター？
			// A received type other than human or monster is ignored, and the current type_ is
			// kept.
			if (recvType == TYPE_HUMAN || recvType == TYPE_MONSTER)
			{
				type_ = recvType;
			}
			// The received bonus array is refit to the current addParam_ length, with negatives
			// raised to 0.
			addParam_ = ToParamArray(Lib.ReadIntArray(var_is), addParam_.Length);	// 追加パラムデータ
			lv_ = StreamUtil.ReadInt(var_is);							// レベル
			exp_ = StreamUtil.ReadInt(var_is);							// 経験値
			int recvRacial = StreamUtil.ReadInt(var_is);			// 種族素質
			// The received racial level is clamped to 0..STAR_MAX-1, so 9 becomes 4 and -2 becomes
			// 0.
			racialLv_ = Math.Max(0, Math.Min(Crew.STAR_MAX - 1, recvRacial));
		}

		// 受信した追加パラムを所定の長さの配列に格納する
		private static int[] ToParamArray(int[] src, int length)
		{
			// Missing entries stay 0, entries past length are dropped, and a null source yields
			// all zeros; src {3,-1} with length 6 gives {3,0,0,0,0,0}.
			int[] dst = new int[length];
			if (src != null)
			{
				for (int i = 0; i < length && i < src.Length; ++i)
				{
					dst[i] = Math.Max(0, src[i]);
				}
			}
			return dst;
		}
	}
}
