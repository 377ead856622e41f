using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;

namespace data
{
	/// <summary>
	/// A search area of landAreaList_ on a land map: surveyed with a boss battle; 0 in clear_, open_, show_ means done.
	/// </summary>
	public class LandArea : BaseData
	{
		private static readonly string[] INTERVAL_STR = new string[]
		{
			"多い",
			"普通",
			"少ない"
		};

		public string name_;

		public XInt enemyLv_ = new XInt(0, "LandAreaenemyLv_");

		/** enemyGroupList_ id of the boss */
		public int bossGroup_;

		/** Enemy list the survey battles draw from */
		public XInt enemyListID_ = new XInt(0, "LandAreaenemyListID_");

		public XInt length_ = new XInt(0, "LandArealength_");

		public XInt useStamina_ = new XInt(0, "LandAreauseStamina_");

		/** How often enemies appear: 0 often, 1 normal, 2 seldom */
		public int enemyInterval_;

		public int clearEvent_;

		public int arriveEvent_;

		/** 1 = not yet, 0 = done */
		public sbyte clear_ = 1;

		public sbyte open_ = 1;

		public sbyte show_ = 1;

		public sbyte new_;

		public sbyte newDelete_ = 1;

		public ExInt questScore_ = new ExInt();

		/// <summary>
		/// Row: id I, name S, enemyLv I, bossGroup I, enemyListID I, length I, useStamina I, enemyInterval I,
		/// clearEvent I, arriveEvent I.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			enemyLv_ = sa.GetInt();
			bossGroup_ = sa.GetInt();
			enemyListID_ = sa.GetInt();
			length_ = sa.GetInt();
			useStamina_ = sa.GetInt();
			enemyInterval_ = sa.GetInt();
			clearEvent_ = sa.GetInt();
			arriveEvent_ = sa.GetInt();
		}

		public string GetNameA()
		{
			return GetNameA(false);
		}

		/** Its name; withLand puts the name of the land it lies in before it */
		public string GetNameA(bool withLand)
		{
			if (withLand)
			{
				for (int i = 0; i < apdat_.landList_.Length; i++)
				{
					Land land = apdat_.landList_[i];
					for (int j = 0; j < land.area_.Length; j++)
					{
						if (land.area_[j] == id_)
						{
							return land.name_ + " " + name_;
						}
					}
				}
			}
			return name_;
		}

		public string GetEnemyIntervalStr()
		{
			int i = enemyInterval_;
			if (i < 0)
			{
				i = 0;
			}
			if (INTERVAL_STR.Length <= i)
			{
				i = INTERVAL_STR.Length - 1;
			}
			return Language.TranslateText(INTERVAL_STR[i], true);
		}

		/** Stamina a survey costs, after the player's reductions */
		public int GetUseStamina()
		{
			return apdat_.player_.GetSubQuestStamina(useStamina_);
		}

		public override void NewGame()
		{
			clear_ = 1;
			open_ = 1;
			show_ = 1;
			new_ = 0;
			questScore_.Set(0);
		}

		public override void Save(OutputStream os)
		{
			// Field order must match Load.
			StreamUtil.WriteByte(os, clear_);
			StreamUtil.WriteByte(os, open_);
			StreamUtil.WriteByte(os, show_);
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteInt(os, questScore_.Get());
		}

		public override void Load(InputStream var_is)
		{
			clear_ = StreamUtil.ReadByte(var_is);
			open_ = StreamUtil.ReadByte(var_is);
			show_ = StreamUtil.ReadByte(var_is);
			new_ = StreamUtil.ReadByte(var_is);
			questScore_.Set(StreamUtil.ReadInt(var_is));
		}
	}
}
