using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A job of jobList_: parameters by level, weight limits, weapon affinities, skills and the conditions of a job change.
	/// </summary>
	public class Job : BaseData
	{
		public const int TYPE_NORMAL = 0;

		public const int TYPE_MONSTER_MASTER = 1;

		public const int TYPE_CARPENTER = 2;

		public const int TYPE_CANNON = 3;

		public string name_;

		public string explain_;

		public int type_;

		/** Jobs with rankGroup_ up to a character's group can be drawn for it (Character.ExJobMaster) */
		public int rankGroup_;

		public int masterLv_;

		/** Mastered jobs needed to change to this one */
		public XInt masterNum_ = new XInt(0, "JobmasterNum_");

		/** Medals needed to change to this one */
		public XInt medalNum_ = new XInt(0, "JobmedalNum_");

		public int actSpeed_;

		public int workCountMax_;

		/** Per parameter {value at Lv1, value at masterLv_} */
		public XInt[][] param_;

		/** Heaviest weapon and shield weight the job handles well: {weapon, shield} */
		public XInt[] weight_;

		/** Per weapon type: 0 poor, 1 normal, 2 good */
		public sbyte[] weaponAffinity_;

		/** Skill learned on mastering (-1 = none) */
		public int skill_;

		/** Added to the parameters on mastering */
		public int[] masterBonus_;

		/** Rows {knowledge index, level needed} */
		public XInt[][] jobChange_;

		/** ShipInChipModel ids the job likes */
		public int[] goodChips_;

		/** Rows {ex skill type, weapon type it moves with (-1 = any)} */
		public int[][] exSkill_;

		/** ShipInChipModel id of its bedroom (-1 = none) */
		public int bedRoom_;

		public XInt sampleWeapon_ = new XInt(0, "JobsampleWeapon_");

		public int sampleShield_;

		public sbyte firstFind_;

		public sbyte find_ = 1;

		public sbyte new_;

		public sbyte newDelete_ = 1;

		/// <summary>
		/// Row: id I, name S, explain S, type I, rankGroup I, masterLv I, masterNum I, medalNum I, actSpeed I,
		/// workCountMax I, param DA, weight IA, weaponAffinity IA, skill I, masterBonus IA, jobChange DA,
		/// goodChips IA, exSkill DA, bedRoom I, sampleWeapon I, sampleShield I, firstFind B.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			explain_ = sa.GetString();
			type_ = sa.GetInt();
			rankGroup_ = sa.GetInt();
			masterLv_ = sa.GetInt();
			masterNum_ = sa.GetInt();
			medalNum_ = sa.GetInt();
			actSpeed_ = sa.GetInt();
			workCountMax_ = sa.GetInt();
			param_ = XInt.ToArray(OrEmpty(sa.GetDoubleArray()), "Jobparam_");
			weight_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "Jobweight_");
			int[] aff = OrEmpty(sa.GetIntArray());
			weaponAffinity_ = new sbyte[aff.Length];
			for (int i = 0; i < aff.Length; i++)
			{
				weaponAffinity_[i] = (sbyte)aff[i];
			}
			skill_ = sa.GetInt();
			masterBonus_ = OrEmpty(sa.GetIntArray());
			jobChange_ = XInt.ToArray(OrEmpty(sa.GetDoubleArray()), "JobjobChange_");
			goodChips_ = OrEmpty(sa.GetIntArray());
			exSkill_ = OrEmpty(sa.GetDoubleArray());
			bedRoom_ = sa.GetInt();
			sampleWeapon_ = sa.GetInt();
			sampleShield_ = sa.GetInt();
			firstFind_ = sa.GetByte();
		}

		public override void NewGame()
		{
			find_ = firstFind_;
			new_ = 0;
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteByte(os, find_);
			StreamUtil.WriteByte(os, new_);
		}

		public override void Load(InputStream var_is)
		{
			find_ = StreamUtil.ReadByte(var_is);
			new_ = StreamUtil.ReadByte(var_is);
		}

		public string GetExplain()
		{
			return explain_;
		}

		/** The parameter at lv, rising evenly from param_[type][0] at Lv1 to param_[type][1] at masterLv_ */
		public int GetParam(int type, int lv)
		{
			int min = param_[type][0];
			int max = param_[type][1];
			if (masterLv_ <= 1)
			{
				return max;
			}
			if (masterLv_ < lv)
			{
				lv = masterLv_;
			}
			return min + (max - min) * (lv - 1) / (masterLv_ - 1);
		}

		/** Total exp needed for lv */
		public int GetLvExp(int lv)
		{
			return (lv - 1) * lv * 10;
		}

		public Skill GetSkill()
		{
			if (Lib.CheckLength(apdat_.skillList_, skill_))
			{
				return apdat_.skillList_[skill_];
			}
			return null;
		}

		public string GetSkillName()
		{
			Skill skill = GetSkill();
			return skill != null ? skill.name_ : string.Empty;
		}

		private int GetWeightLimit(EquipData e)
		{
			int index = (e.class_ == EquipData.CLASS_WEAPON) ? 0 : 1;
			return Lib.CheckLength(weight_, index) ? (int)weight_[index] : EquipData.WEIGHT_HEAVY;
		}

		private static bool IsWeightClass(EquipData e)
		{
			return e.class_ == EquipData.CLASS_WEAPON || e.class_ == EquipData.CLASS_SHIELD;
		}

		/** Whether the job can carry e; a crew member with ex skill 35 treats every weapon as light */
		public bool CheckWeight(EquipData e, game.Crew crew)
		{
			if (e == null || !IsWeightClass(e))
			{
				return true;
			}
			int weight = e.weight_;
			if (crew is game.Character && ((game.Character)crew).CheckExSkill(35))
			{
				weight = EquipData.WEIGHT_LIGHT;
			}
			return weight <= GetWeightLimit(e);
		}

		/** Action slowdown from e: how far its weight goes past the job's limit */
		public int GetCheckWeightSub(EquipData e)
		{
			if (e == null || !IsWeightClass(e))
			{
				return 0;
			}
			int sub = e.weight_ - GetWeightLimit(e);
			return 0 < sub ? sub : 0;
		}

		/** 0 poor, 1 normal, 2 good, as EquipData.GetParam weighs it */
		public int WeaponCompatibility(EquipData e, game.Crew crew)
		{
			if (e == null || e.class_ != EquipData.CLASS_WEAPON || !Lib.CheckLength(weaponAffinity_, (int)e.type_))
			{
				return 1;
			}
			if (crew != null && (crew.GetSetSkill(Skill.equipList[e.type_]) != null || crew.GetSetSkill(20) != null))
			{
				return 2;
			}
			return weaponAffinity_[e.type_];
		}

		/** Whether knowledge levels knowLv meet every jobChange_ row */
		public bool CheckJobChange(int[] knowLv)
		{
			for (int i = 0; i < jobChange_.Length; i++)
			{
				if (!Lib.CheckLength(knowLv, (int)jobChange_[i][0]) || knowLv[jobChange_[i][0]] < jobChange_[i][1])
				{
					return false;
				}
			}
			return true;
		}

		public bool HaveExSkill()
		{
			return 0 < exSkill_.Length;
		}

		public bool CheckExSkill(int type)
		{
			for (int i = 0; i < exSkill_.Length; i++)
			{
				if (exSkill_[i][0] == type)
				{
					return true;
				}
			}
			return false;
		}

		/** Whether an ex skill moves with weapon e */
		public bool CheckMoveExSkill(EquipData e)
		{
			for (int i = 0; i < exSkill_.Length; i++)
			{
				if (CheckMoveExSkill(exSkill_[i][0], e))
				{
					return true;
				}
			}
			return false;
		}

		public bool CheckMoveExSkill(int type, EquipData e)
		{
			for (int i = 0; i < exSkill_.Length; i++)
			{
				if (exSkill_[i][0] != type)
				{
					continue;
				}
				if (exSkill_[i].Length < 2 || exSkill_[i][1] == -1 || (e != null && exSkill_[i][1] == e.type_))
				{
					return true;
				}
			}
			return false;
		}

		public bool CheckGoodChip(game.map.ShipInChip chip)
		{
			if (chip == null)
			{
				return false;
			}
			int id = chip.GetModelID();
			for (int i = 0; i < goodChips_.Length; i++)
			{
				if (goodChips_[i] == id)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsMonsterMaster()
		{
			return type_ == TYPE_MONSTER_MASTER;
		}

		public bool IsCarpenter()
		{
			return type_ == TYPE_CARPENTER;
		}

		public bool IsCannon()
		{
			return type_ == TYPE_CANNON;
		}

		public ShipInChipModel GetBedRoomModel()
		{
			if (Lib.CheckLength(apdat_.shipInChipModel_, bedRoom_))
			{
				return apdat_.shipInChipModel_[bedRoom_];
			}
			return null;
		}

		/** Draws a figure of the job in its sample equipment */
		public void DrawSample(Graphics g, int gender, int x, int y, int seb, int frame)
		{
			CharModel.Draw(g, x, y, seb, frame, gender, sampleWeapon_, sampleShield_, this, -1);
		}
	}
}
