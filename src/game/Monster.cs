/*
 * Models a monster party member whose stats are derived from an EnemyModel looked up by modelID_
 * in apdat_.enemyModelList_. _init copies the model's per-stat table, adjusts each value with
 * Lib.GetRatioValue and a racial-level bonus, then scales it to the level with AdjustParam. Level,
 * experience, evolution stage and the nightmare and final-evolution flags then drive the curves
 * for stats, experience and sortie cost. Save and _load must write and read the same field order.
 * _load also rescales experience stored under an older curve.
 */
using java.lang;
using java.util;
using java.io;

using ext.util;

using bririlin.unity.secure;
using bririlin.unity.util;
using bririlin.unity.ui;

namespace game
{
	public class Monster : Crew
	{
		/// <summary>
		/// Maximum racial level for monsters; nothing in this class reads it.
		/// </summary>
		public const int RACIAL_MAX_LV = 5;
		
		/// <summary>
		/// Column indexes into each param_ row: PARAM_MAX holds the current stat and PARAM_LIMIT
		/// the cap that AdjustParam scales towards.
		/// </summary>
		public const int PARAM_MAX = 0;
		public const int PARAM_LIMIT = 1;
		/// <summary>
		/// One row per stat, with rows copied from the model. Index 0 is used as HP and index 1 as
		/// SP when battleHP_ and battleSP_ are refreshed.
		/// </summary>
		public int[][] param_;
		
		/// <summary>
		/// Number of evolutions done so far: 0, 1 or 2. It gates CheckEvolutionLv and
		/// GetEvolutionID.
		/// </summary>
		public int evolutionCount_;
		/// <summary>
		/// 0 marks a final-evolution monster, which doubles its experience curve, changes its
		/// sortie cost and blocks normal evolution.
		/// </summary>
		public sbyte finalEvoFlag_ = 1;
		
		public Monster() : base(1)
		{
			
		}
		
		public Monster(data.EnemyModel model, int lv) : base(1)
		{
			_init(model, lv, -1);
		}
		
		public Monster(data.EnemyModel model, int lv, int racialLv) : base(1)
		{
			_init(model, lv, racialLv);
		}
		
		/// <summary>
		/// In nightmare mode the LIMIT of stats 0, 2 and 3 is multiplied by 4 before AdjustParam
		/// rescales the stats. Afterwards a flat bonus of lv*100, capped at 5000, is added. At lv
		/// 30, up is 3000, so HP gains 6000, stat 2 gains 1500, stat 3 gains 3000 and stat 4 gains
		/// 600.
		/// </summary>
		public override void AddExtPowerUp()
		{
			if (apdat_.player_.IsHardMode()){
			}else if (apdat_.player_.IsNightmareMode()){
				param_[0][1] = (param_[0][1] * 40 / 10);
				param_[2][1] = (param_[2][1] * 40 / 10);
				param_[3][1] = (param_[3][1] * 40 / 10);
			}
			AdjustParam((int)lv_, false);
			if (apdat_.player_.IsNightmareMode()){
				int up = ((int)lv_ * 100);
				if (5000 < up){
					up = 5000;
				}
				param_[0][0] += (up * 2);
				param_[2][0] += (up / 2);
				param_[3][0] += (up);
				param_[4][0] += (up / 5);
				battleHP_ = (XInt)GetParam(0);
				battleSP_ = (XInt)GetParam(1);
				int[] powerUpCheckList = {2, 3};
				for (int i = 0; i < powerUpCheckList.Length; i++){
					int chkParam = powerUpCheckList[i];
					// Any excess over 25000 is folded back in at 20% per pass until the pass adds
					// nothing. With 35000, the stat is set to 25000, then 2000, 400, 80, 16 and 3
					// are added, giving 27499.
					int over = param_[chkParam][0] - 25000;	//※25000までしか表示できないため
					if (0 < over){
						param_[chkParam][0] = 25000;
						//25000は万の桁まで意味あるので、以下は強引に処理
						while (0 < over){
							over = (over * 20 / 100);
							param_[chkParam][0] += over;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Displayed value 0 enables scaled drawing in Draw and changes the sound head for attack
		/// type 3.
		/// </summary>
		private sbyte nightmareFlag_pri = 1;
		public sbyte nightmareFlag_{
			get{
				return nightmareFlag_pri;
			}
			set{
				nightmareFlag_pri = value;
			}
		}
		/// <summary>
		/// Multiplies each listed stat's MAX by factor/10, so HP becomes 5x, SP stays 1x and stats
		/// 2 and 3 become 2x. It then refills battle HP and SP. Calling it twice compounds the
		/// multipliers.
		/// </summary>
		public void SetNightmareState()
		{
			int[][] chkList = {
				new int[]{0, 50},
				new int[]{1, 10},	//SPそのまま
				new int[]{2, 20},
				new int[]{3, 20},
			};
			for (int i = 0; i < chkList.Length; i++){
				int chk = chkList[i][0];
				int base_ = chkList[i][1];
				param_[chk][0] = (param_[chk][0] * base_ / 10);
			}
			battleHP_ = (XInt)GetParam(0);
			battleSP_ = (XInt)GetParam(1);
		}
		
		/// <summary>
		/// A monster can sortie only while its cost is no higher than the player's stamina rank.
		/// </summary>
		public bool CheckSortie()
		{
			return (GetSortieCost() <= apdat_.player_.GetStaminaRank());
		}
		
		/// <summary>
		/// The cost comes from a table of evolution rank and size. At rank 0 only size 2 costs 20.
		/// Rank 1 costs 20, 30 or 50 for sizes 0, 1 and 2. Rank 2 costs 70. Final evolution uses
		/// the model's own value. Any other combination costs 0.
		/// </summary>
		public int GetSortieCost()
		{
			int cost = 0;
			data.EnemyModel model = GetModel();
			if (finalEvoFlag_ == 0){
				//究極体
				cost = model.GetFinalEvoUseStaminaRank();
			}else if ((int)model.evoRank_ == 0){
				if (model.size_ == 2){
					cost = 20;
				}
			}else if ((int)model.evoRank_ == 1){
				if (model.size_ == 0){
					cost = 20;
				}else if (model.size_ == 1){
					cost = 30;
				}else if (model.size_ == 2){
					cost = 50;
				}
			}else if ((int)model.evoRank_ == 2){
				cost = 70;
			}
			return cost;
		}
		
		public bool IsFinalEvoEnable()
		{
			if (GetLv() < 50){
				return false;
			}
			data.EnemyModel mdl = GetModel();
			if (mdl == null){
				return false;
			}
			//【A】１，２段階目（究極体ではない方）の場合、究極体モードON、かつ究極体用三獣士が設定されていること
			return ((int)mdl.evoRank_ == 1 && finalEvoFlag_ == 1 && mdl.GetFinalEvoMonsterModels() != null);
		}
		
		/// <summary>
		/// Adds one to every active campaign that targets this monster's model.
		/// </summary>
		public void CampaignCount()
		{
			data.EnemyModel model = GetModel();
			if (model == null){
				return;
			}
			Vector<data.Campaign> campaignList = apdat_.player_.GetActiveCampaign();
			for (int i = 0; i < campaignList.Size(); i++){
				data.Campaign campaign = campaignList.ElementAt(i);
				if (campaign.IsTargetModel(model)){
					campaign.AddNum(1);
				}
			}
		}
		
		/// <summary>
		/// Sets the evolution count from the current level rather than adding to it: level 50 or
		/// more gives 2 and level 25 to 49 gives 1. Below 25 it is left unchanged.
		/// </summary>
		public void Evolutioned()
		{
			if (50 <= GetLv()){
				evolutionCount_ = 2;
			}else if (25 <= GetLv()){
				evolutionCount_ = 1;
			}
		}
		
		/// <summary>
		/// The first evolution needs level 25 and the second needs level 50. Final-evolution
		/// monsters never qualify.
		/// </summary>
		public bool CheckEvolutionLv()
		{
			if (finalEvoFlag_ == 0){
				return false;
			}
			int lv = GetLv();
			if (evolutionCount_ == 0 && 25 <= lv){
				return true;
			}else if (evolutionCount_ == 1 && 50 <= lv){
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns -1 once both evolutions are done.
		/// </summary>
		public int GetEvolutionID()
		{
			if (evolutionCount_ < 2){
				int id = (int)GetModel().evolution_;
				return id;
			}
			return -1;
		}
		
		/// <summary>
		/// Builds a temporary Monster from the target model at the same level and racial level.
		/// Only its model id and freshly generated param_ table are adopted, so level and
		/// experience are kept. Returns without change if the evolution id is outside the model
		/// list.
		/// </summary>
		public void Evolution()
		{
			int mid = (int)GetModel().evolution_;
			if (!Lib.CheckLength(apdat_.enemyModelList_, mid)){
				return;
			}
			
			data.EnemyModel model = apdat_.enemyModelList_[mid];
			
			Monster monster = new Monster();
			monster._init(model, (int)lv_, (int)racialLv_);
			modelID_ = monster.modelID_;
			param_ = monster.param_;
			
			evolutionCount_++;
		}
		
		/// <summary>
		/// Each row is copied so later edits never touch the shared model table. Level is clamped
		/// to at least 1, and a racialLv of -1 means it is derived from the level.
		/// </summary>
		private void _init(data.EnemyModel model, int lv, int racialLv)
		{
			SetName(JString.New(model.name_));
			
			modelID_ = model.id_;
			
			param_ = new int[model.param_.Length][];
			for (int i = 0;i < param_.Length;i++){
				param_[i] = new int[model.param_[i].Length];
				JSystem.Arraycopy(model.param_[i], 0, param_[i], 0, param_[i].Length);
			}
			
			if (lv < 1){
				lv = 1;
			}
			if (racialLv == -1){
				racialLv_ = (XInt)Crew.GetRacialLv(lv);
			}else{
				racialLv_ = (XInt)racialLv;
			}
			
			lv_ = (XInt)lv;
			// Experience starts exactly at the threshold of the starting level.
			exp_ = (XInt)this.GetLvExp(lv);
			for (int i = 0;i < param_.Length;i++){
				param_[i][0] = Lib.GetRatioValue(param_[i][0], 80, 120);
				param_[i][1] = Lib.GetRatioValue(param_[i][1], 80, 120);
				
				if (i == 4 || i == 5){
					//機敏と器用は0
					continue;
				}else{
					// Each racial level adds 12% in integer math. Racial level 3 turns 1000 into
					// 1360.
					param_[i][0] += param_[i][0] * 12 * (int)racialLv_ / 100;
					param_[i][1] += param_[i][1] * 12 * (int)racialLv_ / 100;
				}
			}
			// Run after the racial bonus, because AdjustParam scales MAX from the LIMIT values
			// just computed.
			AdjustParam(lv, false);
			
			battleHP_ = (XInt)GetParam(0);
			battleSP_ = (XInt)GetParam(1);
		}
		
		public data.EnemyModel GetModel()
		{
			return apdat_.enemyModelList_[modelID_];
		}
		
		public override int GetHeightOff()
		{
			return data.EnemyModel.SIZE_OFF[GetModel().size_];
		}
		
		public override void Draw(Graphics g, int x, int y, int height, int seb, int frame)
		{
			// Sets a static flag on EnemyModel that the model's Draw presumably reads, so each
			// Draw call updates it for this monster.
			data.EnemyModel.SCALE_DRAW = (nightmareFlag_ == 0);
			Draw(g, x, y, height, seb, frame, -1);
			return;
		}
		
		public override void Draw(Graphics g, int x, int y, int height, int seb, int frame, int itemElementID)
		{
			apdat_.enemyModelList_[modelID_].Draw(g, x, y, height, seb, frame, 0, itemElementID, null);
		}
		
		public override void Draw(Graphics g, int x, int y, int height, int seb, int frame, int itemElementID, int meal)
		{
			apdat_.enemyModelList_[modelID_].Draw(g, x, y, height, seb, frame, 0, itemElementID, null);
		}
		
		public void Draw(Graphics g, int x, int y, int height, int seb, int frame, int itemElementID, Crew itemCapture)
		{
			apdat_.enemyModelList_[modelID_].Draw(g, x, y, height, seb, frame, 0, itemElementID, itemCapture);
		}
		
		/// <summary>
		/// Each stat adds a quarter of its effective value, with a floor of 5 per stat. Six stats
		/// of 10 give 30.
		/// </summary>
		public int GetSalePrice()
		{
			int sale = 0;
			for (int i = 0;i < param_.Length;i++){
				int get = GetParam(i) / 4;
				if (get < 5){
					get = 5;
				}
				sale += get;
			}
			return sale;
		}
		
		public override string GetJobName()
		{
			return Language.TranslateText("モンスター", true);
		}
		
		/// <summary>
		/// Returns a fixed sound head per attack type. Type 3 uses 19 when the nightmare flag is 0
		/// and 27 otherwise. Unknown types return 5.
		/// </summary>
		public int GetAttackSebHead(int atkType)
		{
			if (atkType == 1){
				return 19;
			}else if (atkType == 2){
				return 23;
			}else if (atkType == 3){
				if (nightmareFlag_ == 0){
					return 19;
				}
				return 27;
			}
			return 5;
		}
		
		/// <summary>
		/// The base skill wins. Otherwise the first non-null skill from the base and extra pair
		/// whose type matches is returned, taken from the global skill list.
		/// </summary>
		public override data.Skill GetSetSkill(int skillType)
		{
			data.Skill baseSkill = GetBaseSkill();
			if (baseSkill != null && baseSkill.type_ == skillType){
				return baseSkill;
			}
			
			data.Skill[] skillList = GetSkillList();
			for (int i = 0;i < skillList.Length;i++){
				if (skillList[i] == null){
					continue;
				}
				int id = skillList[i].id_;
				if (apdat_.skillList_[id].type_ == skillType){
					return apdat_.skillList_[id];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Index 0 collects attack skills and index 1 magic skills. Skills costing more SP than the
		/// current battle SP are skipped.
		/// </summary>
		public override Vector[] GetBattleSkill(bool isPlayer)
		{
			Vector[] ret = new Vector[2];
			ret[0] = new Vector();
			ret[1] = new Vector();
			
			data.Skill[] skillList = GetSkillList();
			foreach (data.Skill skill in skillList){
				int need = (skill == null ? 0 : skill.GetUseSP(this));
				if (skill != null && (int)battleSP_ < need){
					continue;
				}
				if (skill == null){
					
				}else if (skill.IsAttackSkill()){
					ret[0].AddElement(skill);
				}else if (skill.IsMagicSkill()){
					ret[1].AddElement(skill);
				}
			}
			return ret;
		}
		
		public override data.Skill GetBaseSkill()
		{
			if (Lib.CheckLength(apdat_.skillList_, (int)GetModel().skill_)){
				return apdat_.skillList_[(int)GetModel().skill_];
			}
			return null;
		}
		
		public data.Skill GetExtSkill()
		{
			if (Lib.CheckLength(apdat_.skillList_, (int)GetModel().extSkill_)){
				return apdat_.skillList_[(int)GetModel().extSkill_];
			}
			return null;
		}
		
		/// <summary>
		/// GetSkillList refills and returns this same array on each call, so callers must not hold
		/// it across calls.
		/// </summary>
		private data.Skill[] GetSkillListTmp_ = new data.Skill[2];
		public data.Skill[] GetSkillList()
		{
			GetSkillListTmp_[0] = GetBaseSkill();
			GetSkillListTmp_[1] = GetExtSkill();
			return GetSkillListTmp_;
		}
		
		public override string GetBaseSkillName()
		{
			data.Skill skill = GetBaseSkill();
			if (skill == null){
				return Language.TranslateText("なし", true);
			}
			return skill.name_;
		}
		
		public override void GoodBye()
		{
			
		}
		
		/// <summary>
		/// Computed as level times 5 plus the sum of all raw MAX stats.
		/// </summary>
		public override int GoodByePow()
		{
			int pow = (int)lv_ * 5;
			for (int i = 0;i < param_.Length;i++){
				pow += param_[i][PARAM_MAX];
			}
			return pow;
		}
		
		/// <summary>
		/// The level cap depends on mode: 300 normally, 800 in hard mode and 1200 in nightmare
		/// mode.
		/// </summary>
		public override int GetLvMax()
		{
			if (apdat_.player_.IsHardMode()){
				return 800;
			}else if (apdat_.player_.IsNightmareMode()){
				return 1200;
			}
			return 300;
		}
		
		public override int GetAnalyzePow()
		{
			return 5;
		}
		
		public override int GetAnalyzeNum()
		{
			return Lib.GetRand(1, 2);
		}
		
		public override int GetWorkPowMax()
		{
			return 100;
		}
		
		/// <summary>
		/// The effective stat starts from raw MAX plus addParam_. The player's paramAdd_ is added
		/// only when human_ is set. An active matching attribute scales the sum by 125%, using long
		/// math. Net-battle bonuses are added, then the value of the stat's param-up skill and of
		/// any type-12 skill.
		/// </summary>
		public override int GetParam(int type)
		{
			int value = param_[type][PARAM_MAX] + addParam_[type] + (human_ == null ? 0 : apdat_.player_.paramAdd_[type].Get());	//元パラメータ
			if ((int)GetModel().attribute_ == data.EnemyModel.GetActiveAttribute()){
				value = (int)((long)value * 125 / 100);
			}
			if (netBattleAddParam_ != null){
				value += netBattleAddParam_[type];
			}
			data.Skill skill = GetSetSkill(data.Skill.paramUpList[type]);
			if (skill != null){
				value += skill.value_;
			}
			skill = GetSetSkill(12);
			if (skill != null){
				value += skill.value_;
			}
			
			return value;
		}
		
		public override int GetParamPlane(int type)
		{
			return param_[type][PARAM_MAX];	//元パラメータ
		}
		
		public override int[] GetParamPlane()
		{
			int[] param = new int[6];
			for (int i = 0;i < param.Length;i++){
				param[i] = param_[i][PARAM_MAX];	//元パラメータ
			}
			return param;
		}
		
		/// <summary>
		/// Smaller monsters act faster: size 0 gives 210, size 1 gives 140 and size 2 gives 70.
		/// Stat 4 divided by 10 is then added.
		/// </summary>
		public override int GetActionSpeed()
		{
			int size = GetModel().size_;
			int speed = (2 - size + 1) * 70;
			speed += GetParam(4) / 10;
			return speed;
		}
		
		public override int GetStumbleGuard()
		{
			return (GetModel().size_ + 1) * 20;
		}
		
		public override int GetStumbleAttack()
		{
			return GetModel().size_ * 40;
		}
		
		public override int GetAttackWeight()
		{
			return GetModel().GetWeight();
		}
		
		/// <summary>
		/// Up to level 99, MAX is interpolated from the model's base MAX to LIMIT. With base 100,
		/// limit 1000 and lv 50, the result is 100+900*50/99=554. Above 99 it runs from LIMIT to
		/// 4*LIMIT over 999 levels, so limit 1000 at lv 300 gives 1900. Battle HP and SP are
		/// refilled except on level-up.
		/// </summary>
		public void AdjustParam(int orgLv, bool lvup)
		{
			int[][] orgParam = XInt.ToArray(apdat_.enemyModelList_[modelID_].param_);
			
			int lv = orgLv;
			for (int i = 0; i < param_.Length; i++){
				if (99 < lv){
					long min = param_[i][PARAM_LIMIT];
					long max = param_[i][PARAM_LIMIT] * 4L;
					int add = (int)((max - min) * lv / 999);
					param_[i][0] = (int)(min + add);
				}else{
					int min = orgParam[i][PARAM_MAX];
					int max = param_[i][PARAM_LIMIT];
					int add = (max - min) * lv / 99;
					
					param_[i][0] = min + add;
				}
			}
			
			if (!lvup){
				battleHP_ = (XInt)GetParam(0);
				battleSP_ = (XInt)GetParam(1);
			}
		}
		
		
		public override int GetLvExp(int lv)
		{
			return GetLvExp(lv, GetModel(), (finalEvoFlag_ == 0));
		}
		
		/// <summary>
		/// The base is (lv+lv)*(lv*5), which is 10*lv². Size 1 multiplies it by 1.5 and size 2 by
		/// 2, then the result is multiplied by 5. Then id/4 percent is added, and final evolution
		/// doubles it. For lv 10, size 2 and id 40: 1000 becomes 2000, then 10000, then 11000. The
		/// result is capped just under int.MaxValue.
		/// </summary>
		public static int GetLvExp(int lv, data.EnemyModel model, bool finalEvo)
		{
			long exp = (lv + (lv / 1)) * (lv * 5);
			int size = model.size_;
			if (size == 1){
				exp = exp * 150 / 100;
			}else if (size == 2){
				exp = exp * 200 / 100;
			}
			exp *= 5;
			
			long add = (long)exp * model.id_ / 4 / 100;
			exp += add;
			if (finalEvo){
				exp *= 2;
			}
			if (int.MaxValue - 1 <= exp){
				exp = int.MaxValue - 1;
			}
			return (int)exp; 
		}
		
		public override int GetLv()
		{
			return (int)lv_;
		}
		
		/// <summary>
		/// At the level cap, experience is pinned to the cap's threshold and nothing is added.
		/// Otherwise a level-up rescales stats through AdjustParam but keeps the current battle HP
		/// and SP.
		/// </summary>
		public override int AddExp(int exp)
		{
			if (GetLvMax() <= (int)lv_){
		    	exp_ = (XInt)this.GetLvExp(GetLvMax());
		    	lv_ = (XInt)GetLvMax();
		    	return 0;
		    }
		    
			exp_ = (XInt)((int)exp_ + exp);
			
			int newLv = GetExpLv();
			if (GetLvMax() < newLv){
				newLv = GetLvMax();
			}
			int addLv = newLv - (int)lv_;
			if (0 < addLv){
				//レベルアップした
				lv_ = (XInt)newLv;
				AdjustParam((int)lv_, true);
				return addLv;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Scans upward from level 2 until a threshold exceeds the stored experience. The cost
		/// grows with the level reached.
		/// </summary>
		public override int GetExpLv()
		{
			int ret = 1;
			int lv = 1;
			while (true){
				lv++;
				if (this.GetLvExp(lv) <= (int)exp_){
					ret = lv;
				}else{
					break;
				}
		    }
		    return ret;
		}
		
		/// <summary>
		/// Gives progress through the current level as a ratio from Lib.GetRatio. A monster at the
		/// cap reports 100.
		/// </summary>
		public override int GetNextExpRatio()
		{
			if (GetLvMax() <= (int)lv_){
				return 100;
			}
			
			int lv = (int)lv_;
			int exp = (int)exp_;
			
		    int need = this.GetLvExp(lv + 1) - this.GetLvExp(lv);
		    int value = exp - this.GetLvExp(lv);
		    
		    return Lib.GetRatio(value, need);
		}
		
		public override int GetNextExp()
		{
			if (GetLvMax() <= (int)lv_){
				return 0;
			}
			
			int lv = (int)lv_;
			int exp = (int)exp_;
			
		    int need = this.GetLvExp(lv + 1) - this.GetLvExp(lv);
		    int value = exp - this.GetLvExp(lv);
		    
		    return need - value;
		}
		
		/// <summary>
		/// Field order here must match _load: base data, param_, evolution count, then the two flag
		/// bytes.
		/// </summary>
		public override void Save(OutputStream os)
		{
			SaveBase(os);
			
			Lib.WriteIntDoubleArray(os, param_);
			StreamUtil.WriteInt(os, evolutionCount_);
			StreamUtil.WriteByte(os, finalEvoFlag_);
			StreamUtil.WriteByte(os, nightmareFlag_);
		}
		
		public override void Load(InputStream var_in, Human human)
		{
			_load(var_in, human, false);
		}
		
		public void LoadTakeData(InputStream var_in)
		{
			_load(var_in, null, true);
		}
		
		private void _load(InputStream var_in, Human human, bool take)
		{
			LoadBase(var_in, human);
			
			param_ = Lib.ReadIntDoubleArray(var_in);
			evolutionCount_ = StreamUtil.ReadInt(var_in);
			
			bool single = false;
			// The two flag bytes are read only when the relevant save counter is 0. The regular
			// save checks ints[19] and take data checks sysSave_ ints[18]. Otherwise the defaults
			// of 1 remain.
			if (!take && apdat_.save_.ints[19] == 0){
				single = true;
			}else if (take && apdat_.sysSave_.ints[18] == 0){
				single = true;
			}
			if (single){
				finalEvoFlag_ = StreamUtil.ReadByte(var_in);
				nightmareFlag_ = StreamUtil.ReadByte(var_in);
			}
			
			// Experience below the current level's threshold means it was stored under the old
			// curve. Progress within the level is converted from GetOldLvExp to the current curve.
			// Half a level of old progress becomes the new threshold plus half of GetNextExp.
			if ((int)exp_ < this.GetLvExp((int)lv_)){
				if (GetLvMax() <= (int)lv_){
					//経験値ゲージが丸々増えているとき
					exp_ = (XInt)this.GetLvExp(GetLvMax());
					lv_ = (XInt)GetLvMax();
				}else{
					//経験値ゲージを吹っ飛ばして、レベルアップした状態の時
					int curLv = (int)lv_;
					int curExp = (int)exp_;
					int cur = GetOldLvExp(curLv + 1) - GetOldLvExp(curLv);
					int value = curExp - GetOldLvExp(curLv);
					int ratio = Lib.GetRatio(value, cur);
					exp_ = (XInt)this.GetLvExp((int)lv_);
					exp_ = (XInt)((int)exp_ + GetNextExp() * ratio / 100);
				}
			}
		}
		
		
		/// <summary>
		/// Network packets carry the base data and param_ only, without evolution or flag fields.
		/// </summary>
		public override void PackSendData(OutputStream os)
		{
			PackSendDataBase(os);
			Lib.WriteIntDoubleArray(os, param_);
		}
		
		public override void UnPackReceiveData(InputStream var_is)
		{
			UnPackReceiveDataBase(var_is);
			param_ = Lib.ReadIntDoubleArray(var_is);
		}
		
		/// <summary>
		/// Same curve as GetLvExp without the model-id bonus or the final-evolution doubling. _load
		/// uses it to convert older experience values.
		/// </summary>
		public int GetOldLvExp(int lv)
		{
			long exp = (lv + (lv / 1)) * (lv * 5);
			int size = GetModel().size_;
			if (size == 1){
				exp = exp * 150 / 100;
			}else if (size == 2){
				exp = exp * 200 / 100;
			}
			exp *= 5;
			if (int.MaxValue - 1 <= exp){
				exp = int.MaxValue - 1;
			}
			return (int)exp; 
		}
	}
}
