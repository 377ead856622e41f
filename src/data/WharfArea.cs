using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A building lot of a city's wharf (wharfAreaList_): the WharfBlock built on it, its build progress,
	/// level and exp, and the quests (course_) a quest board offers. isBuild_ 0 = under construction.
	/// </summary>
	public class WharfArea : BaseData
	{
		/** Seb in resGame_ of the merchant marks, a frame per merchant type */
		public const int SEB_SHOP_INFO = 60;

		public string name_;

		/** The block standing on it at the start of a game */
		public int defBlock_;

		/** courseDataList_ ids */
		public int[] course_;

		public int blockID_;

		public sbyte isBuild_ = 1;

		public ExInt lv_ = new ExInt();

		public ExInt exp_ = new ExInt();

		/** Seconds of building done and needed */
		public ExInt buildNow_ = new ExInt();

		public ExInt buildMax_ = new ExInt();

		public sbyte new_;

		public sbyte newDelete_ = 1;

		/// <summary>Row: id I, name S, defBlock I, course IA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			defBlock_ = sa.GetInt();
			course_ = OrEmpty(sa.GetIntArray());
			blockID_ = defBlock_;
		}

		public WharfBlock GetBlock()
		{
			return apdat_.wharfBlockList_[blockID_];
		}

		public WharfBlock.BlockInfo GetBlockInfo()
		{
			return GetBlock().GetBlockInfo(lv_.Get());
		}

		/** The city whose wharf has this area */
		public City GetCity()
		{
			for (int i = 0; i < apdat_.cityList_.Length; i++)
			{
				City city = apdat_.cityList_[i];
				for (int j = 0; j < city.wharfInfo_.Length; j++)
				{
					if (System.Array.IndexOf(city.wharfInfo_[j].area_, id_) >= 0)
					{
						return city;
					}
				}
			}
			return null;
		}

		public bool IsLvMax()
		{
			return GetBlock().GetLvMax() <= lv_.Get();
		}

		/** Adds exp; returns whether the level went up */
		public bool AddExp(int exp)
		{
			if (IsLvMax())
			{
				return false;
			}
			exp_.Set(exp_.Get() + exp);
			int need = GetBlockInfo().needExp_;
			if (exp_.Get() < need)
			{
				return false;
			}
			exp_.Set(exp_.Get() - need);
			lv_.Set(lv_.Get() + 1);
			if (IsLvMax())
			{
				exp_.Set(0);
			}
			return true;
		}

		/** Power it adds to the world power once built */
		public int GetPower()
		{
			return isBuild_ == 1 ? GetBlockInfo().power_ : 0;
		}

		public int GetBlockMerchantType()
		{
			return GetBlock().merchantType_;
		}

		public int GetClearCourseNum()
		{
			int num = 0;
			for (int i = 0; i < course_.Length; i++)
			{
				if (apdat_.courseDataList_[course_[i]].IsClear())
				{
					num++;
				}
			}
			return num;
		}

		public int GetCourseMax()
		{
			return course_.Length;
		}

		/** Starts building block blockID: done seconds first (carpenters), needed seconds */
		public void Build(int blockID, int now, int max)
		{
			blockID_ = blockID;
			isBuild_ = 0;
			lv_.Set(0);
			exp_.Set(0);
			buildNow_.Set(now);
			buildMax_.Set(max);
		}

		public void BuildEnd()
		{
			isBuild_ = 1;
			buildNow_.Set(buildMax_.Get());
			new_ = 0;
		}

		/** Pulls the building down, leaving the lot's first block */
		public void Destruct()
		{
			blockID_ = defBlock_;
			isBuild_ = 1;
			lv_.Set(0);
			exp_.Set(0);
			buildNow_.Set(0);
			buildMax_.Set(0);
		}

		/** Frame 0-2 of the scaffolding by build progress */
		public int GetBuildFrame()
		{
			return Lib.GetRatio(buildNow_.Get(), buildMax_.Get()) * 3 / 101;
		}

		/** Building time left as h:mm:ss */
		public string GetbuildTimeStr()
		{
			int sec = buildMax_.Get() - buildNow_.Get();
			if (sec < 0)
			{
				sec = 0;
			}
			return (sec / 3600) + ":" + StringUtil.FormatString(string.Empty + sec / 60 % 60, 2, '0') + ":" + StringUtil.FormatString(string.Empty + sec % 60, 2, '0');
		}

		public void DrawBuildTime(Graphics g, int x, int y)
		{
			g.DrawString(GetbuildTimeStr(), x, y);
		}

		public void DrawBlock(Graphics g, int x, int y)
		{
			City city = GetCity();
			GetBlock().Draw(g, x, y, GetBlockInfo().block_, city == null || city.snowLand_ == 0);
		}

		public void DrawQuestNum(Graphics g, int x, int y)
		{
			DrawQuestNum(g, x, y, true);
		}

		/** "cleared / quests" of a quest board, as City.DrawQuestNum; label also writes what they count before them */
		public void DrawQuestNum(Graphics g, int x, int y, bool label)
		{
			if (GetBlock().type_ != 2)
			{
				return;
			}
			if (label)
			{
				g.DrawString(Language.TranslateText("クエスト", true), x, y - 1);
			}
			apdat_.DrawNumImage(g, 30, GetClearCourseNum(), x + 46, y - 1, 0, 4);
			apdat_.resCom_.DrawSeb(g, x + 49, y - 1, 30, 16);
			apdat_.DrawNumImage(g, 30, GetCourseMax(), x + 73, y - 1, 0, 4);
		}

		/// <summary>
		/// The merchant mark of a built shop; returns whether it has one. checkOnly draws nothing.
		/// </summary>
		public bool DrawShopInfo(Graphics g, int x, int y, bool icon, bool checkOnly)
		{
			int type = GetBlockMerchantType();
			if (isBuild_ == 0 || GetBlock().type_ != 1 || type < 0)
			{
				return false;
			}
			if (!checkOnly && icon && Lib.CheckLength(apdat_.resGame_.seb, SEB_SHOP_INFO))
			{
				apdat_.resGame_.DrawSeb(g, x, y, SEB_SHOP_INFO, type);
			}
			return true;
		}

		public override void NewGame()
		{
			Destruct();
			new_ = 0;
		}

		public override void Save(OutputStream os)
		{
			// Field order must match Load.
			StreamUtil.WriteInt(os, blockID_);
			StreamUtil.WriteByte(os, isBuild_);
			StreamUtil.WriteInt(os, lv_.Get());
			StreamUtil.WriteInt(os, exp_.Get());
			StreamUtil.WriteInt(os, buildNow_.Get());
			StreamUtil.WriteInt(os, buildMax_.Get());
			StreamUtil.WriteByte(os, new_);
		}

		public override void Load(InputStream var_is)
		{
			blockID_ = StreamUtil.ReadInt(var_is);
			isBuild_ = StreamUtil.ReadByte(var_is);
			lv_.Set(StreamUtil.ReadInt(var_is));
			exp_.Set(StreamUtil.ReadInt(var_is));
			buildNow_.Set(StreamUtil.ReadInt(var_is));
			buildMax_.Set(StreamUtil.ReadInt(var_is));
			new_ = StreamUtil.ReadByte(var_is);
		}
	}
}
