using ext.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A character model of charList_: the template a Character is made from, and the drawing of a figure.
	/// </summary>
	public class CharModel : BaseData
	{
		public string name_;

		/** Name shown for this character in talks and battles */
		public string anotherName_;

		public int gender_;

		public int jobID_;

		public XInt[] param_;

		/** Equipment ids by EquipData class (-1 = none) */
		public XInt[] equip_;

		/** {min, max} of the starting leader level */
		public int[] defReaderLv_;

		public int prizeMoney_;

		/** Job rank group and {min, max} number of jobs mastered on ExJobMaster */
		public int jobRankGroup_;

		public int[] jobMasterNum_;

		/// <summary>
		/// Row: id I, name S, anotherName S, gender I, jobID I, param IA, equip IA, defReaderLv IA, prizeMoney I,
		/// jobRankGroup I, jobMasterNum IA.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			anotherName_ = sa.GetString();
			gender_ = sa.GetInt();
			jobID_ = sa.GetInt();
			param_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "CharModelparam_");
			equip_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "CharModelequip_");
			defReaderLv_ = sa.GetIntArray();
			if (defReaderLv_ == null)
			{
				defReaderLv_ = new int[] { 0, 0 };
			}
			prizeMoney_ = sa.GetInt();
			jobRankGroup_ = sa.GetInt();
			jobMasterNum_ = sa.GetIntArray();
			if (jobMasterNum_ == null)
			{
				jobMasterNum_ = new int[] { 0, 0 };
			}
		}

		/** A copy of this model, whose parameters and equipment the new character may change */
		public CharModel CreateChar()
		{
			CharModel c = (CharModel)MemberwiseClone();
			c.param_ = XInt.ToArray(XInt.ToArray(param_), "CharModelparam_");
			c.equip_ = XInt.ToArray(XInt.ToArray(equip_), "CharModelequip_");
			return c;
		}

		/** A copy with the given job, equipment (weapon, shield, head, body; -1 = none) and gender */
		public CharModel CreateChar(int jobID, int weapon, int shield, int head, int body, int gender)
		{
			CharModel c = CreateChar();
			c.jobID_ = jobID;
			c.gender_ = gender;
			int[] equip = new int[EquipData.CLASS_END];
			for (int i = 0; i < equip.Length; i++)
			{
				equip[i] = -1;
			}
			equip[EquipData.CLASS_WEAPON] = weapon;
			equip[EquipData.CLASS_SHIELD] = shield;
			equip[EquipData.CLASS_HEAD] = head;
			equip[EquipData.CLASS_BODY] = body;
			c.equip_ = XInt.ToArray(equip, "CharModelequip_");
			return c;
		}

		public Job GetJob()
		{
			return apdat_.jobList_[jobID_];
		}

		public void Draw(Graphics g, float x, float y, int seb, int frame)
		{
			Draw(g, x, y, seb, frame, gender_, equip_[EquipData.CLASS_WEAPON], equip_[EquipData.CLASS_SHIELD], GetJob(), -1);
		}

		public static void Draw(Graphics g, float x, float y, int seb, int frame, int gender, int weapon, int shield, Job job, int itemElementID)
		{
			Draw(g, x, y, seb, frame, gender, weapon, shield, job, itemElementID, null, -1);
		}

		/// <summary>
		/// Draws a figure: the body motion seb of resBody_ at (x, y), and a held item element or meal above it.
		/// </summary>
		public static void Draw(Graphics g, float x, float y, int seb, int frame, int gender, int weapon, int shield, Job job, int itemElementID, game.Crew itemCapture, int meal)
		{
			main.AppData ap = main.AppData.GetInstance();
			if (!Lib.CheckLength(ap.resBody_.seb, seb))
			{
				return;
			}
			ap.resBody_.DrawSeb(g, x, y, seb, frame);
			if (Lib.CheckLength(ap.itemElementList_, itemElementID))
			{
				ap.itemElementList_[itemElementID].Draw(g, x, y - 24);
			}
			if (Lib.CheckLength(ap.resMeal_.seb, meal))
			{
				ap.resMeal_.DrawSeb(g, x, y - 24, meal, 0);
			}
		}
	}
}
