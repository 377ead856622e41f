/*
 * Models one crew character: it builds stats from a character model, computes effective
 * parameters, prices and costs, manages equipment taken from shared stock, skill slots and
 * mastered jobs, and serializes itself. Most queries combine the per-character arrays (param_,
 * equip_, skill_) with the shared tables on apdat_ (jobList_, equipList_, skillList_, charList_),
 * indexed by the ids stored here. The current job (jobID_) drives level cap, base skill and job
 * stats, while the birth job (birthJobID_) alone decides extra skills. GetParam also lowers
 * battleHP_ and battleSP_ whenever the computed maximum falls below them, so any stat query can
 * trim current HP/SP. When netEquip_ is non-null the character came from received data, and
 * equipment stats come from the received id/level pairs instead of shared stock.
 */
using System;
using java.io;
using java.util;
using game.map;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using Assets.Scripts.data;

namespace game
{
	/// <summary>
	/// Crew member backed by a character model; all ids held here are indexes into the shared
	/// apdat_ tables, and -1 or any out-of-range id is treated as "none".
	/// </summary>
	public class Character : Crew
	{
		public const int		SKILL_MAX			=	5;
		public const int		READER_MAX			=	4;

		/// <summary>
		/// Result codes of CheckSkill: no problem, skill already present (including as the job's
		/// base skill), or not enough free slot capacity.
		/// </summary>
		public const int		SKILL_ERR_NO		=	0;
		public const int		SKILL_ERR_EQUALE	=	1;
		public const int		SKILL_ERR_SLOT_OVER	=	2;

		/// <summary>
		/// Index into apdat_.jobList_; GetJob, GetLvMax and the base skill follow it, so it must
		/// stay in range.
		/// </summary>
		public int				jobID_;
		public int				birthJobID_;
		public int				gender_;

		/// <summary>
		/// Equipment slots holding apdat_.equipList_ ids, -1 when empty; slot 0 is read as the
		/// weapon by GetEquipWeapon.
		/// </summary>
		public XInt[]			equip_;
		public XInt[]			param_;

		/// <summary>
		/// Equipped skills, each element an int[1] holding a skill id; the sum of their costs is
		/// kept within GetSkillSize by CheckSkill.
		/// </summary>
		public Vector			skill_			=	new Vector();
		/// <summary>
		/// Skill ids gained from mastered jobs, kept in ascending id order by AddJobMasterBonus.
		/// </summary>
		public Vector			learnSkill_		=	new Vector();
		public int				assistSkillID_	=	-1;

		/// <summary>
		/// Mastered jobs as int[1] job ids; CheckJobMaster scans it and AddJobMasterBonus keeps it
		/// free of duplicates.
		/// </summary>
		public Vector			masterJob_		=	new Vector();
		/// <summary>
		/// Counter raised once per newly mastered job; saved separately and used in crew and medal
		/// cost formulas.
		/// </summary>
		public int				jobMasterAllCount_;

		/// <summary>
		/// Received equipment as [id, level] pairs; non-null switches GetParam and DivParam to the
		/// network path.
		/// </summary>
		public int[][]			netEquip_;
		public string			netBattleTeamName_ = string.Empty;
		/// <summary>
		/// 0 marks a character whose name is its net battle team name and whose prize money
		/// includes equipment and parameter extras.
		/// </summary>
		public sbyte			isNetBattler_ = 1;
		
		public Character() : base(0) {}
		public Character( data.CharModel model , int lv ) : base(0) { _init( model , lv , false ); }
		public Character( data.CharModel model , int lv , bool enemy ) : base(0) { _init( model , lv , enemy ); }
	
		/// <summary>
		/// Friend medal cost indexed by racialLv_; indexes past the end use the last entry.
		/// </summary>
		private static readonly int[] friendMedalCost = new int[] { 0, 1, 3, 10, 25 };

		#region Crew members

		public override void AddExtPowerUp()
		{
			// Boost applies only when nightmare mode is on and hard mode is off.
			if (!apdat_.player_.IsHardMode() && apdat_.player_.IsNightmareMode())
			{
				// Multiplies HP, param 2 and param 3 by 20 (200/10), e.g. 1500 becomes 30000.
				param_[0] = (XInt)((int)param_[0] * 200 / 10);
				param_[2] = (XInt)((int)param_[2] * 200 / 10);
				param_[3] = (XInt)((int)param_[3] * 200 / 10);

				// Flat bonus of 100 per level, capped at 5000 from level 50 on; it is then split
				// by fixed factors across params 0, 2, 3 and 4.
				int add = lv_ * 100;
				if (5000 < add)
				{
					add = 5000;
				}

				param_[0] += add * 2;
				param_[2] += add / 2;
				param_[3] += add;
				param_[4] += add / 5;

				int[] types = new int[] { 2, 3 };
				for (int i = 0; i < types.Length; i++)
				{
					// Soft cap at 25000 for params 2 and 3: the excess is discarded and replaced
					// by a shrinking series of 20% steps. Example: 35000 gives excess 10000, then
					// adds 2000, 400, 80, 16, 3 and stops at 0, ending at 27499.
					int up = (int)param_[types[i]] - 25000;
					if (0 < up)
					{
						param_[types[i]] = (XInt)25000;
						while (0 < up)
						{
							up = up * 20 / 100;
							param_[types[i]] += up;
						}
					}
				}
			}
			// Refills current HP and SP from the new maxima; this runs whether or not the boost
			// applied.
			battleHP_ = (XInt)GetParam(0);
			battleSP_ = (XInt)GetParam(1);
		}

		public int GetOldCrewCost()
		{
			// One point per mastered job over a base of 20, capped at 500 before discounts.
			int cost = 20 + jobMasterAllCount_ * 1;
			if (500 < cost)
			{
				cost = 500;
			}

			int saleRatio = 0;
			if (apdat_.IsSubscriptionBonus())
			{
				saleRatio += 20;
			}
			if (apdat_.player_.CheckWeeklyBonus(19))
			{
				saleRatio += 10;
			}
			// Discounts stack additively: subscription 20% plus weekly bonus 19 at 10%. Example:
			// 100 mastered jobs give 120, a 30% sale of 36 leaves 84; the result never drops below
			// 2.
			int sale = cost * saleRatio / 100;
			cost -= sale;

			if (cost < 2)
			{
				cost = 2;
			}
			return cost;
		}

        public data.CharModel GetModel()
        {
            // Returns null when modelID_ is outside charList_.
            if (ext.util.Lib.CheckLength(apdat_.charList_, modelID_))
            {
                return apdat_.charList_[modelID_];
            }
            return null;
        }
        #region Character members

		public void CreateName()
		{
			string charName = GetName();
			// Generates a name only when the current one is null or blank, so an existing name is
			// kept.
			if (charName == null || StringEx.Length(charName.Trim()) <= 0)
			{
				if (Language.Japanese())
				{
					// Japanese order puts the last name first without a space; other languages use
					// "first last".
					SetName(data.NameData.CreateLastName(gender_) + data.NameData.CreateFirstName(gender_));
				}
				else
				{
					SetName(data.NameData.CreateFirstName(gender_) + " " + data.NameData.CreateLastName(gender_));
				}
			}
		}

		private void _init( data.CharModel model , int lv , bool enemy )
		{
			modelID_			=	model.id_;
			// The model name set here is overwritten right below by a generated name for the
			// model's gender.
			SetName( model.name_ );
            if (Language.Japanese())
            {
                SetName(data.NameData.CreateLastName(model.gender_) + data.NameData.CreateFirstName(model.gender_));
            }
            else
            {
                SetName(data.NameData.CreateFirstName(model.gender_) + " " + data.NameData.CreateLastName(model.gender_));
            }
			gender_				=	model.gender_;
			birthJobID_			=	jobID_ = model.jobID_;
			
			// Each slot is first filled with a fresh XInt, then the model values are copied in;
			// the array lengths follow the model arrays.
			param_				=	new XInt[ model.param_.Length ];
			int i;
			for( i = 0 ; i < model.param_.Length ; i++ ) param_[i] = new XInt(0, "chparam");
			JSystem.Arraycopy( model.param_ , 0 , param_ , 0 , param_.Length );

			equip_				=	new XInt[ model.equip_.Length ];
			for( i = 0 ; i < model.equip_.Length ; i++ ) equip_[i] = new XInt(0, "chequip");
			JSystem.Arraycopy( model.equip_ , 0 , equip_ , 0 , equip_.Length );

            // Level is raised to at least 1; non-enemies are also capped at the current job's
            // master level, while enemies may exceed it. Experience starts at that level's
            // threshold.
            if (lv < 1)
            {
                lv = 1;
            }
			if( enemy == false && GetLvMax() < lv ) lv = GetLvMax();
			lv_					=	lv;
			exp_				=	GetLvExp(lv);
			
			// racialLv_ is drawn from the model's two-element range.
			racialLv_			=	ext.util.Lib.GetRand( model.defReaderLv_[ 0 ] , model.defReaderLv_[ 1 ] );
			battleHP_			=	(XInt)GetParam(0);
			battleSP_			=	(XInt)GetParam(1);
			battleAura_			=	(XInt)0;
			
			
			// Fresh collections, so a character built from a model starts with no equipped skills,
			// learned skills or mastered jobs.
			skill_				=	new Vector();
			learnSkill_			=	new Vector();
			masterJob_			=	new Vector();
		}

		public override int GetHeightOff()
		{
			return 0;
		}
		
		/// <summary>
		/// The Draw overloads fill missing arguments with -1, null and 0 and end in the last
		/// overload.
		/// </summary>
		public override void Draw( Graphics g , int x , int y , int h , int seb , int frame )
		{
			Draw( g , x , y , h , seb , frame , -1 );
		}
		
		public override void Draw( Graphics g , int x , int y , int h , int seb , int frame , int itemElementID )
		{
			Draw( g , x , y , h , seb , frame , itemElementID , null , 0 );
		}

		public override void Draw( Graphics g , int x , int y , int h , int seb , int frame , int itemElementID , int meal )
		{
			Draw( g , x , y , h , seb , frame , itemElementID , null , meal );
		}

		public void Draw( Graphics g , int x , int y , int h , int seb , int frame , int itemElementID , Crew itemCapture )
		{
			Draw( g , x , y , h , seb , frame , itemElementID , itemCapture , 0 );
		}

		public void Draw( Graphics g , int x , int y , int h , int seb , int frame , int itemElementID , Crew itemCapture , int meal )
		{
			// Draws at y + h using gender, the first two equipment slots and the current job.
			data.CharModel.Draw( g , x , y + h , seb , frame , gender_ , equip_[0] , equip_[1] , GetJob() , itemElementID , itemCapture , meal );
		}

		/// <summary>
		/// 戻り値が -1 なら未達成がない。-2 ならマスター数不足。
		/// </summary>
		public int CheckJobChange( data.Job job )
		{
			// Besides the documented results, -3 means the player's research point 1 is below the
			// job's medal requirement; otherwise each jobChange_ entry is read as [knowLv index,
			// required level], and the index of the first one not met is returned.
			if (masterJob_.Size() < job.masterNum_)
			{
				return -2;
			}
			if (0 < job.medalNum_ && apdat_.player_.GetResearchPoint(1) < job.medalNum_)
			{
				return -3;
			}
			for( int i = 0 ; i < job.jobChange_.Length ; i++ )
			{
				int[] clear = XInt.ToArray( job.jobChange_[i] );
				if( knowLv_[clear[0]] < clear[1] ) return clear[0];
			}
			return -1;
		}

		public override string GetJobName()
		{
			return GetJob().name_;
		}

		public string GetAnotherName()
		{
			// Net battlers show their team name instead of the model's alternate name.
			if (isNetBattler_ == 0)
			{
				return netBattleTeamName_;
			}

			// Falls back to the base name when modelID_ is outside charList_.
			return ext.util.Lib.CheckLength(apdat_.charList_, modelID_) ? apdat_.charList_[modelID_].anotherName_ : base.GetName();
		}

		private long GetPrizeMoney()
		{
			// Starts from the model prize money, or 1000 without a model, then adds the sum of
			// base params.
			long money = 1000;
			if (ext.util.Lib.CheckLength(apdat_.charList_, modelID_))
			{
				money = apdat_.charList_[modelID_].prizeMoney_;
			}

			//パラメータ加算
			for (int i = 0; i < param_.Length; i++)
			{
				money += param_[i];
			}
			//レベル補正
			money *= (100 + lv_ / 50);
			money /= 100;

			// Only net battlers add a fifth of each equipped item's buy price and every base param
			// again times (racialLv_ + 1) * 4.
			if (isNetBattler_ == 0)
			{
				//装備
				for (int i = 0; i < equip_.Length; i++)
				{
					data.EquipData eq = GetEquip(i);
					if (eq == null)
					{
						continue;
					}
					money += eq.GetBuyPrice() / 5;
				}

				//加算パラメータ
				for (int i = 0; i < param_.Length; i++)
				{
					money += param_[i] * ((racialLv_ + 1) * 4);
				}
			}

			return money;
		}

		public long GetPrizePrice()
		{
			// Half of the prize money, truncated by integer division.
			return GetPrizeMoney() / 2;
		}

		public long GetPrizeFriendPrice()
		{
			// Scales by racialLv_ + 1, then applies the player's sale ratio. Example: price 2000,
			// racialLv_ 2 and ratio 10 give 6000 then 5400; the result is at least 5.
			long money = GetPrizePrice() * (racialLv_ + 1);

			int ratio = apdat_.player_.GetCharPrizeSaleRatio();
			if (0 < ratio)
			{
				money = money * (100 - ratio) / 100;
			}

			if (money < 5)
			{
				money = 5;
			}
			return money;
		}

		public void DivParam()
		{
			// Characters without received equipment get base params cut to a fifth and random
			// extra job masteries.
			if( netEquip_ == null )
			{	
				for( int i = 0 ; i < param_.Length ; i++ ) param_[i] /= 5;
				ExJobMaster();				
			}

			// Slot 1 is emptied unless the character has a skill of type 28, matching
			// ChoiceGoodEquip, which leaves class 1 empty without it.
			if( GetSetSkill( 28 ) == null ) equip_[1] = -1;
		}

		public void ExJobMaster()
		{
			// Uses the model's job rank group and mastery count range for this character.
			data.CharModel cm = apdat_.charList_[modelID_];
			ExJobMaster( this , cm.jobRankGroup_ , cm.jobMasterNum_ );
		}

		public static void ExJobMaster( Character c , int groupID , int[] nums )
		{
			// Group -1 means no extra masteries.
			if( groupID == -1 ) return;
			int num = ext.util.Lib.GetRand( nums[0] , nums[1] );
			java.util.Vector<data.Job> jobs = new java.util.Vector<data.Job>();
			for( int i = 0 ; i < apdat_.jobList_.Length ; i++ )
			{
				data.Job job = apdat_.jobList_[i];
				// Candidates are all jobs whose rank group is at most groupID.
				if( job.rankGroup_ <= groupID ) jobs.Add( job );
			}
			// Picks without repetition by removing each chosen job; stops early once candidates
			// run out. A job already mastered still uses up a pick, because AddJobMasterBonus
			// ignores it.
			for( int i = 0 ; i < num && 0 < jobs.Size() ; i++ )
			{
				int r = ext.util.Lib.Random( jobs.Size() );
				c.AddJobMasterBonus( jobs.ElementAt( r ) );
				jobs.RemoveElementAt( r );
			}
		}
		
		public override void GoodBye()
		{
			// Returns each equipped item to shared stock, one unit per slot, skipping empty or
			// invalid ids.
			for( int i = 0 ; i < equip_.Length ; i++ )
			{
				if( ext.util.Lib.CheckLength( apdat_.equipList_ , equip_[i] ) ) apdat_.equipList_[ equip_[i] ].Add( 1 );
			}
		}

		public override int GoodByePow()
		{
			if( ext.util.Lib.CheckLength( apdat_.charList_ , modelID_ ) )
			{
                // Strength is the model prize money divided by 500, at least 1, and 1 when there
                // is no model.
                int pow = apdat_.charList_[modelID_].prizeMoney_ / 500;
				if( pow < 1 ) pow = 1;
				return pow;
			}
			return 1;
		}

		public override int GetLvMax()
		{
			return GetJob().masterLv_;
		}

		public override string GetName()
		{
			// Characters without a human_ take their displayed name from GetAnotherName.
			return human_ == null ? GetAnotherName() : base.GetName();
		}

		public override int GetAnalyzePow()
		{
			// Example: param 5 at 100 gives 5 + 5 = 10.
			return 5 + GetParam( 5 ) / 20;
		}

		public override int GetAnalyzeNum()
		{
			// Random base between 3 and 4, plus 2 with extra skill 20 and 1 with weekly bonus 11.
			int num = ext.util.Lib.GetRand( 3 , 4 );
			if( CheckExSkill( 20 ) ) num += 2;
			if (apdat_.player_.CheckWeeklyBonus(11))
			{
				num += 1;
			}
			return num;
		}
		
		public override int GetWorkPowMax()
		{
			return GetJob().workCountMax_;
		}
		
		public override int GetParam( int type )
		{
			// Sums base param, addParam_ from mastery bonuses, the player's bonus (only for
			// characters with a human_) and any net battle bonus.
			int pow = (int)param_[ type ] + addParam_[ type ] + ( human_ == null ? 0 : apdat_.player_.paramAdd_[ type ].Get() );
			if (netBattleAddParam_ != null)
			{
				pow += netBattleAddParam_[type];
			}

			// Flat additions from the equipped param-up skill for this type and from skill type
			// 12.
			data.Skill skill = GetSetSkill( data.Skill.paramUpList[ type ] );
			if( skill != null ) pow += skill.value_;
			
			skill = GetSetSkill( 12 );
			if( skill != null ) pow += skill.value_;
			
			data.Job job = GetJob();
			pow += job.GetParam( type , lv_ );

			// Percentage skills 31, 32 and 33 scale HP, SP and param 4 using the total so far, so
			// equipment added afterwards is not scaled. Example: 500 with a 10% skill becomes 550.
			skill = null;
			if (type == 0)
			{
				skill = GetSetSkill(31);
			}
			if (type == 1)
			{
				skill = GetSetSkill(32);
			}
			if (type == 4)
			{
				skill = GetSetSkill(33);
			}
			if (skill != null)
			{
				int add = pow * skill.value_ / 100;
				pow += add;
			}
			
			// Received characters use the sent equipment levels with no owner; others use owned
			// equipment with this character passed in.
			if( netEquip_ != null )
			{
				for( int i = 0 ; i < netEquip_.Length ; i++ )
				{
					int id = netEquip_[ i ][ 0 ];
					int lv = netEquip_[ i ][ 1 ];
					if( ext.util.Lib.CheckLength( apdat_.equipList_ , id ) ) pow += apdat_.equipList_[ id ].GetParam( type , job , null , lv );
				}
			}
			else
			{
				for( int i = 0 ; i < equip_.Length ; i++ )
				{
					int id = equip_[ i ];
					if( ext.util.Lib.CheckLength( apdat_.equipList_ , id ) ) pow += apdat_.equipList_[ id ].GetParam( type , job , this );
				}
			}

			// Negative totals become 1 while 0 stays 0; the result also caps current battle HP or
			// SP for types 0 and 1.
			int minData = pow >= 0 ? pow : 1;
			if( type == 0 && minData < battleHP_ ) battleHP_ = minData;
			if( type == 1 && minData < battleSP_ ) battleSP_ = minData;
			return minData;
		}
		
		public override int GetParamPlane( int type )
		{
			// Job stats for the current level only, without equipment, skills or bonuses.
			return GetJob().GetParam( type , lv_ );
		}
		
		public override int[] GetParamPlane()
		{
			// Always six entries, one per param type 0 to 5.
			int[] plane = new int[ 6 ];
			for( int i = 0 ; i < plane.Length ; i++ ) plane[ i ] = GetJob().GetParam( i , lv_ );
			return plane;
		}
		
		public override int GetStumbleGuard()
		{
			// Guard grows by 20 per weight unit of the items in slots 3 and 2.
			data.EquipData shieldEquip = GetEquip( 3 );
			data.EquipData shellEquip = GetEquip( 2 );
			int param = 0;
			if( shieldEquip != null ) param += shieldEquip.weight_ * 20;
			if( shellEquip != null ) param += shellEquip.weight_ * 20;
			return param;
		}

		public override int GetStumbleAttack()
		{
			int param = 0;
			data.EquipData weaponEquip = GetEquipWeapon();
			if( weaponEquip != null )
			{
				// Only normal and heavy weapons give stumble power; light weapons or none give 0.
				if( weaponEquip.weight_ == data.EquipData.WEIGHT_NORMAL ) param = 40;
				if( weaponEquip.weight_ == data.EquipData.WEIGHT_HEAVY ) param = 80;
			}
			return param;
		}

		public override int GetActionSpeed()
		{
			// Base divisor is 5 minus the job's action speed, plus each equipped item's weight
			// penalty from the job. Example: actSpeed 2 with no penalty gives 3, so 280 / 3 = 93.
			int act = 4 - GetJob().actSpeed_ + 1;
			int i;
			for( i = 0 ; i < equip_.Length ; i++ )
			{
				if( !ext.util.Lib.CheckLength( apdat_.equipList_ , equip_[ i ] ) ) continue;
				act += GetJob().GetCheckWeightSub( apdat_.equipList_[ equip_[ i ] ] );
			}
			
			act = 280 / act;
			
			// A slot 1 item with shield effect type 3 adds 70 per effect value; the value depends
			// on whether a human_ is attached.
			data.EquipData shieldEquip = GetEquip( 1 );
			if( shieldEquip != null )
			{
				int type = shieldEquip.shieldEffectType_;
				int value = shieldEquip.GetShieldEffectValue( human_ != null );
				if( type == 3 ) act += value * 70;
			}

			// Param 4 adds one point per 25.
			int add = act + GetParam( 4 ) / 25;

			return add;
		}

		public int GetFriendMedalCost()
		{
			int cost = 0;
            if (ext.util.Lib.CheckLength(friendMedalCost, (int)racialLv_))
            {
                cost = friendMedalCost[(int)racialLv_];
            }
            else
            {
                cost = friendMedalCost[friendMedalCost.Length - 1];
            }
			// Adds one per two mastered jobs and clamps to 0..999. Example: racialLv_ 3 and 10
			// masteries give 10 + 5 = 15.
			cost += jobMasterAllCount_ / 2;
			if (cost < 0)
			{
				cost = 0;
			}
			if (999 < cost)
			{
				cost = 999;
			}
			return cost;
		}

		public override int GetAttackWeight()
		{
			data.EquipData weapon = GetEquipWeapon();
			if( weapon != null )
			{
				return weapon.weight_;
			}
			// No weapon counts as light.
			return data.EquipData.WEIGHT_LIGHT;
		}
		
		public int GetMotionSebHead( bool doubleAttack , bool side )
		{
			return GetMotionSebHead( doubleAttack , side , 0 );
		}
		
		public int GetMotionSebHead( bool doubleAttack , bool side , int weightSub )
		{
			// Returns a motion id chosen by weapon type, effective weight, side and double attack,
			// or -1 for an unlisted type or weight.
			int seb = -1;
			data.EquipData weapon = GetEquip( 0 );
			if( weapon == null )
			{
				// Unarmed uses the light ids of the first weapon group.
				if( side ) seb = doubleAttack ? 113 : 101;
				else seb = doubleAttack ? 112 : 100;
				return seb;
			}

			int type = weapon.type_;
			// weightSub lowers the weight, floored at 0.
			int weight = weapon.weight_ - weightSub;
			if (weight < 0)
			{
				weight = 0;
			}
			if (type == 0 ||
				type == 1 ||
				type == 2 ||
				type == 4)
			{
				// Extra skill 13 lightens type 4 weapons by one more step.
				if (CheckExSkill(13) && type == 4)
				{
					weight--;
					if (weight < 0)
					{
						weight = 0;
					}
				}

				if (side)
				{
					if (doubleAttack)
					{
						// Example: type 0 at normal weight, side view, double attack gives 117.
						if (weight == data.EquipData.WEIGHT_LIGHT) seb = 113;
						if (weight == data.EquipData.WEIGHT_NORMAL) seb = 117;
						if (weight == data.EquipData.WEIGHT_HEAVY) seb = 121;
					}
					else
					{
						if (weight == data.EquipData.WEIGHT_LIGHT) seb = 101;
						if (weight == data.EquipData.WEIGHT_NORMAL) seb = 105;
						if (weight == data.EquipData.WEIGHT_HEAVY) seb = 109;
					}
				}
				else
				{
					if (doubleAttack)
					{
						if (weight == data.EquipData.WEIGHT_LIGHT) seb = 112;
						if (weight == data.EquipData.WEIGHT_NORMAL) seb = 116;
						if (weight == data.EquipData.WEIGHT_HEAVY) seb = 120;
					}
					else
					{
						if (weight == data.EquipData.WEIGHT_LIGHT) seb = 100;
						if (weight == data.EquipData.WEIGHT_NORMAL) seb = 104;
						if (weight == data.EquipData.WEIGHT_HEAVY) seb = 108;
					}
				}					
			}
			else if (type == 3 )
			{
				if( side )
				{
					if( doubleAttack )
					{
						if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 212;
						if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 214;
						if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 216;
					}
					else
					{
						if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 206;
						if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 208;
						if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 210;
					}
				}
				else
				{
					if( doubleAttack )
					{
						if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 136;
						if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 140;
						if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 144;
					}
					else
					{
						if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 124;
						if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 128;
						if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 132;
					}
				}
			}
			else if( type == 6 )
			{
				if( side )
				{
					if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 200;
					if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 202;
					if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 204;
				}
				else
				{
					if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 148;
					if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 152;
					if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 156;
				}
			}
			else if( type == 5 )
			{
				// Extra skill 35 makes type 5 weapons count as light whatever their weight.
				if( CheckExSkill( 35 ) ) weight = data.EquipData.WEIGHT_LIGHT;
				if( side )
				{
					if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 218;
					if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 220;
					if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 222;
				}
				else
				{
					if( weight == data.EquipData.WEIGHT_LIGHT ) seb = 160;
					if( weight == data.EquipData.WEIGHT_NORMAL ) seb = 164;
					if( weight == data.EquipData.WEIGHT_HEAVY ) seb = 168;
				}
			}
			return seb;
		}

		#endregion
		
		#region technique
		public bool HaveExSkill()
		{
			// Extra skills come only from the birth job, not the current one.
			return GetBirthJob().HaveExSkill();
		}
		
		public bool CheckExSkill( int type )
		{
			return GetBirthJob().CheckExSkill( type );
		}
		
		public bool CheckMoveExSkill( data.EquipData e )
		{
			return GetBirthJob().CheckMoveExSkill( e );
		}

		public bool CheckMoveExSkill( int type , data.EquipData e )
		{
			return GetBirthJob().CheckMoveExSkill( type , e );
		}

		public bool CheckGoodChip( ShipInChip chip )
		{
			// True when either the birth job or the current job likes the chip.
			if( GetBirthJob().CheckGoodChip( chip ) ) return true;
			if( GetJob().CheckGoodChip( chip ) ) return true;
			return false;
		}
		
		public Vector<data.ShipInChipModel> GetGoodChips()
		{
			// Birth job chips come first; invalid ids are skipped and duplicates dropped, so order
			// follows first appearance.
			int[][] goods = new int[][] { GetBirthJob().goodChips_ , GetJob().goodChips_ };
			Vector<data.ShipInChipModel> results = new Vector<data.ShipInChipModel>();
			for( int j = 0 ; j < goods.Length ; j++ )
			{
				for( int i = 0 ; i < goods[ j ].Length ; i++ )
				{
					int chipID = goods[ j ][ i ];
					if( !ext.util.Lib.CheckLength( apdat_.shipInChipModel_ , chipID ) ) continue;
					data.ShipInChipModel model = apdat_.shipInChipModel_[ chipID ];
					if( results.IndexOf( model ) != -1 ) continue;
					results.Add( model );
				}
			}
			return results;
		}

		public bool IsMonsterMaster()
		{
			if (GetBirthJob().IsMonsterMaster()) return true;
			if (GetJob().IsMonsterMaster()) return true;
			return false;
		}

		public bool IsCarpenter()
		{
			if (GetBirthJob().IsCarpenter()) return true;
			if (GetJob().IsCarpenter()) return true;
			return false;
		}

		public bool IsCannon()
		{
			if (GetBirthJob().IsCannon()) return true;
			if (GetJob().IsCannon()) return true;
			return false;
		}

		public string GetJobExplain()
		{
			return GetBirthJob().GetExplain();
		}
		#endregion

		public data.ShipInChipModel GetBedRoomModel()
		{
			// The birth job's room is used only when it is a shop model; otherwise the current
			// job's room is returned, which may be null.
			data.ShipInChipModel model = GetBirthJob().GetBedRoomModel();
			if (model != null && model.IsShop())
			{
				return model;
			}

			return GetJob().GetBedRoomModel();
		}

		public data.Job GetBirthJob()
		{
			return apdat_.jobList_[ birthJobID_ ];
		}

		public data.Job GetJob()
		{
			return apdat_.jobList_[ jobID_ ];
		}

		public bool IsJobLvMax()
		{
			return GetJob().masterLv_ <= lv_;
		}

		public bool IsMastedJob()
		{
			return CheckJobMaster( GetJob() );
		}
		
		public bool IsAllMasterJob()
		{
			// True once the mastered list is at least as long as the job table.
			return apdat_.jobList_.Length <= masterJob_.Size();
		}
		
		public bool CheckJobMaster( data.Job job )
		{
			for( int i = 0 ; i < masterJob_.Size() ; i++ )
			{
				// Entries are int[1] arrays holding the job id.
				int[] m = ( int[] )masterJob_.ElementAt( i );
				if( job.id_ == m[ 0 ] ) return true;
			}
			return false;
		}
		
		public void AddJobMasterBonus()
		{
			AddJobMasterBonus( GetJob() );
		}
		
		public void AddJobMasterBonus( data.Job job )
		{
			// Already mastered jobs are ignored, so the counter and bonuses are applied once per
			// job.
			if( CheckJobMaster( job ) ) return;
			jobMasterAllCount_++;
			masterJob_.AddElement( new int[] { job.id_ } );
			for( int i = 0 ; i < job.masterBonus_.Length ; i++ )
			{
				// Mastery bonuses accumulate into addParam_, which GetParam includes.
				addParam_[ i ] += job.masterBonus_[ i ];
			}

			if( job.skill_ != -1 )
			{
				bool add = true;
				// The job's skill is learned only if not already in learnSkill_.
				for( int j = 0 ; j < learnSkill_.Size() ; j++ )
				{
					int id = ( ( int[] )learnSkill_.ElementAt( j ) )[ 0 ];
					if( id == job.skill_ )
					{
						add = false;
						break;
					}
				}
				if( add )
				{
					learnSkill_.AddElement( new int[] { job.skill_ } );

					// Exchange sort keeps learnSkill_ in ascending id order after the new entry is
					// appended.
					for( int k = 0 ; k < learnSkill_.Size() - 1 ; k++ )
					{
						for( int p = learnSkill_.Size() - 1 ; p > k ; p-- )
						{
							int[] id1 = ( int[] )learnSkill_.ElementAt( k );
							int[] id2 = ( int[] )learnSkill_.ElementAt( p );
							if( id1[ 0 ] > id2[ 0 ] )
							{
								learnSkill_.SetElementAt( id2 , k );
								learnSkill_.SetElementAt( id1 , p );
							}
						}
					}
				}
			}
		}
		
		public int GetSkillSize()
		{
			// Slot capacity equals the reader level.
			return GetReaderLv();		
		}
		
		public data.Skill GetSkill( int index )
		{
			if( ext.util.Lib.CheckLength( skill_ , index ) )
			{
				int id = ( ( int[] )skill_.ElementAt( index ) )[ 0 ];
				return apdat_.skillList_[ id ];
			}
			return null;
		}
		
		public int GetSkillSlot()
		{
			return GetSkillSlot( -1 );
		}
		
		public int GetSkillSlot( int changeIndex )
		{
			// Sums the costs of equipped skills, skipping changeIndex so a replacement can be
			// checked. Example: costs 1, 2, 1 with changeIndex 1 give 2.
			int slot = 0;
			for( int i = 0 ; i < skill_.Size() ; i++ )
			{
				if( changeIndex == i ) continue;
				int id = ( ( int[] )skill_.ElementAt( i ) )[ 0 ];
				slot += apdat_.skillList_[ id ].cost_;
			}
			return slot;
		}
		
		public int GetSkillEmptySlot()
		{
			return GetSkillEmptySlot( -1 );
		}
		
		public int GetSkillEmptySlot( int changeIndex )
		{
			// Can be negative when equipped costs exceed capacity.
			return GetSkillSize() - GetSkillSlot( changeIndex );
		}
		
		public void RemoveSkill( int removeIndex )
		{
			if( ext.util.Lib.CheckLength( skill_ , removeIndex ) )
			{
				skill_.RemoveElementAt( removeIndex );
				// Removing a stat skill can lower the maxima, so current HP and SP are trimmed.
				if( GetParam( 0 ) < battleHP_ ) battleHP_ = (XInt)GetParam( 0 );
				if( GetParam( 1 ) < battleSP_ ) battleSP_ = (XInt)GetParam( 1 );
			}
		}
		
		public void ChangeSkill( data.Skill newSkill , int changeIndex )
		{
			RemoveSkill( changeIndex );
			// The new skill takes the removed skill's position.
			skill_.InsertElementAt( new int[] { newSkill.id_ } , changeIndex );
		}
		
		public int CheckSkill( data.Skill skill )
		{
			return CheckSkill( skill , -1 );
		}
		
		public int CheckSkill( data.Skill skill , int changeIndex )
		{
			for( int i = 0 ; i < skill_.Size() ; i++ )
			{
				int id = ( ( int[] )skill_.ElementAt( i ) )[ 0 ];
				if( skill.id_ == id ) return SKILL_ERR_EQUALE;
			}
			
			// The current job's base skill also counts as already present.
			if( GetBaseSkill() != null && GetBaseSkill().id_ == skill.id_ ) return SKILL_ERR_EQUALE;

			// Example: capacity 4, other slots costing 3 and a new cost of 2 gives
			// SKILL_ERR_SLOT_OVER.
			if( GetSkillSlot( changeIndex ) + skill.cost_ > GetSkillSize() ) return SKILL_ERR_SLOT_OVER;
			return SKILL_ERR_NO;
		}
		
		public override data.Skill GetSetSkill( int skillType )
		{
			data.Skill baseSk = GetBaseSkill();
			// The job's base skill wins over equipped skills; otherwise the first equipped skill
			// of that type is returned.
			if( baseSk != null && baseSk.type_ == skillType ) return baseSk;
			for( int i = 0 ; i < skill_.Size() ; i++ )
			{
				int id = ( ( int[] )skill_.ElementAt( i ) )[ 0 ];
				if( apdat_.skillList_[ id ].type_ == skillType ) return apdat_.skillList_[ id ];
			}
			return null;
		}
		public override Vector[] GetBattleSkill( bool isPlayer )
		{
			// Index 0 collects attack skills and index 1 magic skills; only skills whose SP cost
			// fits current battle SP are included.
			Vector[] skills = new Vector[ 2 ];
			skills[ 0 ] = new Vector();
			skills[ 1 ] = new Vector();
			
			data.Skill baseSk = GetBaseSkill();
			if( baseSk != null && baseSk.GetUseSP( this ) <= battleSP_ )
			{
				if( baseSk.IsAttackSkill() ) skills[ 0 ].AddElement( baseSk );
				else if( baseSk.IsMagicSkill() ) skills[ 1 ].AddElement( baseSk );
			}
			
			for( int i = 0 ; i < skill_.Size() ; i++ )
			{
				int id = ( ( int[] )skill_.ElementAt( i ) )[ 0 ];
				data.Skill sk = apdat_.skillList_[ id ];
				if( battleSP_ < sk.GetUseSP( this ) ) continue;
				if( sk.IsAttackSkill() ) skills[ 0 ].AddElement( sk );
				else if( sk.IsMagicSkill() ) skills[ 1 ].AddElement( sk );
			}
			return skills;
		}
		
		public override data.Skill GetBaseSkill()
		{
			data.Job job = GetJob();
			// Null when the current job's skill id is outside skillList_.
			if( ext.util.Lib.CheckLength( apdat_.skillList_ , job.skill_ ) ) return apdat_.skillList_[ job.skill_ ];
			return null;
		}

		public override string GetBaseSkillName()
		{
			data.Skill sk = GetBaseSkill();
			return sk != null ? sk.name_ : string.Empty;
		}

		public bool CheckLearnSKill()
		{
			for( int i = 0 ; i < learnSkill_.Size() ; i++ )
			{
				int id = ( ( int[] )learnSkill_.ElementAt( i ) )[ 0 ];
				// True when the current job's skill is among the learned skills.
				if( id == GetJob().skill_ ) return true;
			}
			return false;
		}
		
		public data.EquipData GetEquipWeapon()
		{
			return GetEquip( 0 );
		}

		public data.EquipData GetEquip( int type )
		{
			// type indexes equip_ directly; empty or invalid ids give null.
			if( ext.util.Lib.CheckLength( apdat_.equipList_ , equip_[ type ] ) ) return apdat_.equipList_[ equip_[ type ] ];
			return null;
		}

		public void Equip( int equipClass , data.EquipData e )
		{
			// Swaps with stock: the old item goes back with Add(1), the new one is taken with
			// Add(-1). A null item only unequips.
			data.EquipData befEquip = GetEquip( equipClass );
			if( befEquip != null )
			{
				befEquip.Add( 1 );
				equip_[ equipClass ] = -1;
			}
			
			if( e != null )
			{
				e.Add( -1 );
				equip_[ equipClass ] = e.id_;
			}
		}
		
		public bool CheckEquip( data.EquipData e )
		{
			if( e == null ) return false;
			// Class 1 items match slot 0 or slot 1; other classes match the slot of their class.
			if( e.class_ == 1 ) return equip_[ 0 ] == e.id_ || equip_[ 1 ] == e.id_;
			return equip_[ e.class_ ] == e.id_;
		}

		public bool IsHeavyEquip()
		{
			for( int i = 0 ; i < equip_.Length ; i++ )
			{
				if( !ext.util.Lib.CheckLength( apdat_.equipList_ , equip_[ i ] ) ) continue;
				data.Job job = GetJob();
				// CheckWeight false means the item is too heavy for the job.
				if( !job.CheckWeight( apdat_.equipList_[ equip_[ i ] ] , this ) )
				{
					return true;
				}
			}
			return false;
		}
		
		public bool IsHeavyWeapon()
		{
			int id = equip_[ 0 ];
			if( !ext.util.Lib.CheckLength( apdat_.equipList_ , id ) ) return false;
			data.Job job = GetJob();
			return !job.CheckWeight( apdat_.equipList_[ id ] , this );
		}
		
		public bool IsHeavyGuard()
		{
			for( int i = 0 ; i < equip_.Length ; i++ )
			{
				// Slot 0 is the weapon, so guard checks start at slot 1.
				if( i == 0 ) continue;
				
				if( !ext.util.Lib.CheckLength( apdat_.equipList_ , equip_[ i ] ) ) continue;
				data.Job job = GetJob();
				if( !job.CheckWeight( apdat_.equipList_[ equip_[ i ] ] , this ) )
				{
					return true;
				}
			}
			return false;
		}
		
		#region 自動装備
		public int GetHeavyFukidashi()
		{
			bool heavyWepon = IsHeavyWeapon();
			bool heavyGuard = IsHeavyGuard();
			
			// Both heavy gives 49, weapon only 50, guard only 51, neither -1.
			if( heavyWepon && heavyGuard ) return 49;
			if( heavyWepon ) return 50;
			if( heavyGuard ) return 51;
			return -1;
		}
		
		public void ChoiceGoodEquip( int equipClass )
		{
			data.EquipData befEquip = GetEquip( equipClass );
			// Nothing changes when the current item cannot be returned to stock.
			if( befEquip != null && !befEquip.AddCheck( 1 ) ) return;

			Equip( equipClass , null );

			// Class 1 stays empty unless a skill of type 28 is set.
			if (equipClass == 1 && GetSetSkill(28) == null)
			{
				return;
			}

			data.EquipData result = null;
			{
				data.Job job = GetJob();
				for( int i = 0 ; i < apdat_.equipList_.Length ; i++ )
				{
					data.EquipData newEquip = apdat_.equipList_[ i ];
					// Candidates must match the class, be in stock and be within the job's weight
					// limit.
					if( newEquip.class_ != equipClass || 0 >= newEquip.GetNum() ) continue;
					if( !job.CheckWeight( newEquip , this ) ) continue;
					if( result == null ) result = newEquip;
					else
					{
						int befPow = 0;
						int newPow = 0;
						// Non-force humans rank by param 5; otherwise weapons rank by param 2,
						// class 1 by param 3, classes 2 and 3 by params 3 plus 4, and class 4 by
						// all added params. Ties keep the earlier item.
						if (human_ != null && !human_.IsForce())
						{
							befPow = result.GetParam(5, job, this);
							newPow = newEquip.GetParam(5, job, this);
						}
						else if (equipClass == 0)
						{
							befPow = result.GetParam(2, job, this);
							newPow = newEquip.GetParam(2, job, this);
						}
						else if (equipClass == 1)
						{
							befPow = result.GetParam(3, job, this);
							newPow = newEquip.GetParam(3, job, this);
						}
						else if (equipClass == 2 || equipClass == 3)
						{
							befPow = result.GetParam(3, job, this) + result.GetParam(4, job, this); ;
							newPow = newEquip.GetParam(3, job, this) + newEquip.GetParam(4, job, this);
						}
						else if (equipClass == 4)
						{
							befPow = result.GetAllAddParam(job, this);
							newPow = newEquip.GetAllAddParam(job, this);
						}

						if (befPow < newPow)
						{
							result = newEquip;
						}
					}
				}
				
				//おてんば
				data.EquipData otenbaResult = null;
				// With extra skills, characters without a human_ or with a force human prefer
				// weapons that CheckMoveExSkill accepts, replacing the normal choice when one is
				// found.
				if( HaveExSkill() )
				{
					if( human_ == null || human_.IsForce() )
					{
						int otenbaMaxPower = 0;
						int befPow = 0;
						int newPow = 0;
						for( int i = 0 ; i < apdat_.equipList_.Length ; i++ )
						{
							data.EquipData newEquip = apdat_.equipList_[ i ];
							if( newEquip.class_ != equipClass || 0 >= newEquip.GetNum() ) continue;
							if( !job.CheckWeight( newEquip , this ) ) continue;
							
							if( equipClass == 0 )
							{
								int type = !CheckMoveExSkill( newEquip ) ? -1 : newEquip.type_.Value ;
								if( type != -1 )
								{
									if( otenbaResult == null )
									{
										otenbaResult = newEquip;
									}
									else
									{
										befPow = otenbaResult.GetParam( 2 , job , this );
										newPow = newEquip.GetParam( 2 , job , this );
									}
									if( befPow < newPow ) otenbaResult = newEquip;
								}
							}
						}
						if( otenbaResult != null ) result = otenbaResult;
						// With extra skill 7, classes other than the weapon are left empty.
						if( CheckExSkill( 7 ) && equipClass != 0 ) return;
					}
				}
			}
			if( result != null ) Equip( equipClass , result );	
		}
		#endregion
		
		public override int GetLvExp( int lv )
		{
			return GetJob().GetLvExp( lv );
		}
		
		public override int GetLv()
		{
			return lv_;
		}

		public override int AddExp( int exp )
		{
			// At the level cap, experience is pinned to the cap's threshold and no levels are
			// gained.
			if( GetLvMax() <= lv_ )
			{
				exp_ = GetLvExp( GetLvMax() );
				lv_ = GetLvMax();
				return 0;
			}
			
			exp_ += exp;
			int nextLv = GetExpLv();
			// Returns the number of levels gained, capped at the job's master level.
			if( GetLvMax() < nextLv ) nextLv = GetLvMax();
			int upLv = nextLv - lv_;
			if( 0 < upLv )
			{
				lv_ = nextLv;
				return upLv;
			}
			return 0;
		}

		public override int GetExpLv()
		{
			int retLv = 1;
			int nowLv = 1;
			// Scans upward from level 2 until a threshold exceeds exp_. Example: thresholds 100 at
			// level 2 and 250 at level 3 with exp 180 give 2.
			while( true )
			{
				nowLv++;
				if( GetLvExp( nowLv ) <= exp_ ) retLv = nowLv;
				else break;
			}
			return retLv;
		}

		public override int GetNextExpRatio()
		{
			// Progress within the current level as a ratio; 100 at the cap.
			if( GetLvMax() <= lv_ )
			{
				return 100;
			}
			int lv = lv_;
			int exp = exp_;
			int nextExp = GetLvExp( lv + 1 ) - GetLvExp( lv );
			int nowExp = exp - GetLvExp( lv );
			return ext.util.Lib.GetRatio( nowExp , nextExp );
		}
		
		public override int GetNextExp()
		{
			if( GetLvMax() <= lv_ )
			{
				// Experience still needed for the next level; 0 at the cap.
				return 0;
			}
			int lv = lv_;
			int exp = exp_;
			int nextExp = GetLvExp( lv + 1 ) - GetLvExp( lv );
			int nowExp = exp - GetLvExp( lv );
			return nextExp - nowExp;
		}
		#endregion

		public void SaveTake( OutputStream os )
		{
			// A take save writes every equipment slot as -1, so the stored copy has no equipment.
			_save( os , true );
		}

		public override void Save( OutputStream os )
		{
			_save( os , false );
		}
		
		private void _save( OutputStream os , bool take )
		{
			// The field order here must match Load exactly.
			SaveBase( os );
			StreamUtil.WriteInt( os , jobID_ );
			StreamUtil.WriteInt( os , birthJobID_ );
			StreamUtil.WriteInt( os , gender_ );
			
			int[] equip = new int[ equip_.Length ];
			for( int i = 0 ; i < equip.Length ; i++ )
			{
				if( take ) equip[ i ] = -1;
				else equip[ i ] = equip_[ i ];
			}

			int[] param = new int[ param_.Length ];
			for( int i = 0 ; i < param_.Length ; i++ ) param[ i ] = param_[ i ];

			ext.util.Lib.WriteIntArray( os , equip );
			ext.util.Lib.WriteIntArray( os , param );
			
			StreamUtil.WriteInt( os , skill_.Size() );
			for( int i = 0 ; i < skill_.Size() ; i++ ) StreamUtil.WriteInt( os , ( ( int[] )skill_.ElementAt( i ) )[ 0 ] );
			
			StreamUtil.WriteInt( os , learnSkill_.Size() );
			for( int i = 0 ; i < learnSkill_.Size() ; i++ ) StreamUtil.WriteInt( os , ( ( int[] )learnSkill_.ElementAt( i ) )[ 0 ] );
			
			StreamUtil.WriteInt( os , masterJob_.Size() );
			for( int i = 0 ; i < masterJob_.Size() ; i++ ) StreamUtil.WriteInt( os , ( ( int[] )masterJob_.ElementAt( i ) )[ 0 ] );

			StreamUtil.WriteInt( os , assistSkillID_ );

			StreamUtil.WriteString( os , netBattleTeamName_ );
			StreamUtil.WriteByte( os , isNetBattler_ );
			StreamUtil.WriteInt(os, jobMasterAllCount_);
		}

		public override void Load( InputStream var_in , game.Human human )
		{
			LoadBase( var_in , human );
			jobID_				=	StreamUtil.ReadInt( var_in );
			birthJobID_			=	StreamUtil.ReadInt( var_in );
			gender_				=	StreamUtil.ReadInt( var_in );
			// Reads fields in the same order _save writes them; array lengths come from the
			// stream.
			int[] equip			=	ext.util.Lib.ReadIntArray( var_in );
			int[] param			=	ext.util.Lib.ReadIntArray( var_in );
			equip_				=	new XInt[ equip.Length ];
			param_				=	new XInt[ param.Length ];
			int i;
			for( i = 0 ; i < equip_.Length ; i++ )
			{
				equip_[ i ] = new XInt(0, "charEquip");
				equip_[ i ] = equip[ i ];
			}
			for( i = 0 ; i < param_.Length ; i++ )
			{
				param_[ i ] = new XInt(0, "charParam");
				param_[ i ] = param[ i ];
			}

			int num				=	StreamUtil.ReadInt( var_in );
			skill_ = new Vector();
			for( i = 0 ; i < num ; i++ ) skill_.AddElement( new int[] { StreamUtil.ReadInt( var_in ) } );
			
			num					=	StreamUtil.ReadInt( var_in );
			learnSkill_			=	new Vector();
			for( i = 0 ; i < num ; i++ ) learnSkill_.AddElement( new int[] { StreamUtil.ReadInt( var_in ) } );
			
			num					=	StreamUtil.ReadInt( var_in );
			masterJob_			=	new Vector();
			for( i = 0 ; i < num ; i++ ) masterJob_.AddElement( new int[] { StreamUtil.ReadInt( var_in ) } );

			assistSkillID_		=	StreamUtil.ReadInt( var_in );

			netBattleTeamName_	=	StreamUtil.ReadString( var_in );
            // When the flag is set, a copy of the read team name is recorded in a list and the
            // field is replaced by the GetChangeToStr result.
            if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO)
            {
                Assets.Scripts.data.MonkeyForBanhao.netBattleTeamName_List.Add(new string(netBattleTeamName_.ToCharArray()));
                netBattleTeamName_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(netBattleTeamName_);
            }
			isNetBattler_		=	StreamUtil.ReadByte( var_in );
			jobMasterAllCount_	=	StreamUtil.ReadInt(var_in);
		}
		
		public override void PackSendData( OutputStream os )
		{
			// Send format differs from Save: params come before equipment, equipment is sent as a
			// count followed by id and level pairs, and the assist skill, team name and net
			// battler flag are not sent.
			PackSendDataBase( os );
			StreamUtil.WriteInt( os , jobID_ );
			StreamUtil.WriteInt( os , birthJobID_ );
			StreamUtil.WriteInt( os , gender_ );

			int[] param = new int[ param_.Length ];
			for( int i = 0 ; i < param_.Length ; i++ ) param[ i ] = param_[ i ];

			ext.util.Lib.WriteIntArray( os , param );

			StreamUtil.WriteInt( os , equip_.Length );
			for( int i = 0 ; i < equip_.Length ; i++ )
			{
				data.EquipData eq = GetEquip( i );
				int eqID = -1;
				int eqLv = -1;
				if( eq != null )
				{
					eqID = eq.id_;
					eqLv = eq.GetLv();
				}
				StreamUtil.WriteInt( os , eqID );
				StreamUtil.WriteInt( os , eqLv );
			}

			StreamUtil.WriteInt( os , skill_.Size() );
			for( int i = 0 ; i < skill_.Size() ; i++ ) StreamUtil.WriteInt( os , ( ( int[] )skill_.ElementAt( i ) )[ 0 ] );
			
			StreamUtil.WriteInt( os , learnSkill_.Size() );
			for( int i = 0 ; i < learnSkill_.Size() ; i++ ) StreamUtil.WriteInt( os , ( ( int[] )learnSkill_.ElementAt( i ) )[ 0 ] );
			
			StreamUtil.WriteInt( os , masterJob_.Size() );
			for( int i = 0 ; i < masterJob_.Size() ; i++ ) StreamUtil.WriteInt( os , ( ( int[] )masterJob_.ElementAt( i ) )[ 0 ] );
			StreamUtil.WriteInt(os, jobMasterAllCount_);
		}
		
		public override void UnPackReceiveData(InputStream var_is)
		{
			UnPackReceiveDataBase( var_is );
			jobID_				=	StreamUtil.ReadInt( var_is );
			birthJobID_			=	StreamUtil.ReadInt( var_is );
			gender_				=	StreamUtil.ReadInt( var_is );
			// Both job ids must index jobList_, otherwise a FormatException is thrown.
			if( !ext.util.Lib.CheckLength( apdat_.jobList_ , jobID_ ) || !ext.util.Lib.CheckLength( apdat_.jobList_ , birthJobID_ ) )
			{
				throw new System.FormatException( "job id out of range" );
			}
			
			int[] param			=	ext.util.Lib.ReadIntArray( var_is );
			param_				=	new XInt[ param.Length ];
			int i;
			for( i = 0 ; i < param_.Length ; i++ )
			{
				param_[ i ] = new XInt(0, "charParam");
				param_[ i ] = param[ i ];
			}
			
			int num;
			num					=	StreamUtil.ReadInt( var_is );
			java.util.Vector<int[]> recvEquip = new java.util.Vector<int[]>();
			for( i = 0 ; i < num ; i++ )
			{
				int[] eq = new int[ 2 ];
				eq[ 0 ] = StreamUtil.ReadInt( var_is );
				eq[ 1 ] = StreamUtil.ReadInt( var_is );
				recvEquip.Add( eq );
			}
			// Received pairs go to netEquip_ and their ids are mirrored in equip_, so GetParam
			// uses the sent levels.
			netEquip_			=	new int[ recvEquip.Size() ][];
			equip_				=	new XInt[ recvEquip.Size() ];
			for( i = 0 ; i < netEquip_.Length ; i++ )
			{
				equip_[ i ] = new XInt(0, "charEquip");
				netEquip_[ i ]	=	recvEquip.ElementAt( i );
				equip_[ i ] = netEquip_[ i ][ 0 ];
			}
			
			num					=	StreamUtil.ReadInt( var_is );
			skill_				=	new Vector();
			for( i = 0 ; i < num ; i++ )
			{
				int skillID = StreamUtil.ReadInt( var_is );
				// Skill ids outside skillList_ are dropped; learned skills and mastered jobs are
				// stored as read.
				if( ext.util.Lib.CheckLength( apdat_.skillList_ , skillID ) ) skill_.Add( new int[] { skillID } );
			}
			
			num					=	StreamUtil.ReadInt( var_is );
			learnSkill_			=	new Vector();
			for( i = 0 ; i < num ; i++ )
			{
				learnSkill_.Add( new int[] { StreamUtil.ReadInt( var_is ) } );
			}
			
			num					=	StreamUtil.ReadInt( var_is );
			masterJob_			=	new Vector();
			for( i = 0 ; i < num ; i++ )
			{
				masterJob_.Add( new int[] { StreamUtil.ReadInt( var_is ) } );
			}
			jobMasterAllCount_	=	StreamUtil.ReadInt( var_is );
		}
	}
}
