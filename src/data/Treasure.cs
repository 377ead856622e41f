using java.io;
using java.util;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A treasure of treasureList_: found through a prize, improved level by level by investing a cost and then
	/// waiting. Flags use 0 for yes and 1 for no.
	/// </summary>
	public class Treasure : BaseData
	{
		/// <summary>What one level of a treasure costs and gives.</summary>
		public class Info
		{
			/** {0 money | 1 research point 0 | 2 research point 1, cost} or {3, item id, num} */
			public XInt[] costInfo_;

			public string explain_;

			/** Play points it counts for */
			public XInt clearPoint_ = new XInt(0, "TreasureclearPoint_");

			/** Seconds the improvement to the next level takes */
			public int time_;
		}

		public string name_;

		public int sortID_;

		/** Seb in resGame_ and its frame */
		public int seb_;

		public int frame_;

		/** Explanation; &lt;0&gt; is the level's value */
		public string explain_;

		/** Value of each level */
		public int[] param_;

		/** Talk ids shown when it is got */
		public int[] getEvent_;

		private Info[] info_;

		public sbyte find_ = 1;

		public sbyte new_;

		public sbyte newDelete_ = 1;

		public sbyte isGet_ = 1;

		public XInt lv_ = new XInt(0, "Treasurelv_");

		/** 0 while an improvement runs */
		public sbyte lvupStart_ = 1;

		public XInt lvupTime_ = new XInt(0, "TreasurelvupTime_");

		/** Cost invested so far towards the next level */
		public XInt subCost_ = new XInt(0, "TreasuresubCost_");

		/// <summary>
		/// Row: id I, name S, sortID I, seb I, frame I, explain S, param IA, costInfo DA (a row per level),
		/// time IA, clearPoint IA, getEvent IA. The level count is the number of costInfo rows.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			sortID_ = sa.GetInt();
			seb_ = sa.GetInt();
			frame_ = sa.GetInt();
			explain_ = sa.GetString();
			param_ = OrEmpty(sa.GetIntArray());
			int[][] cost = OrEmpty(sa.GetDoubleArray());
			int[] time = OrEmpty(sa.GetIntArray());
			int[] point = OrEmpty(sa.GetIntArray());
			getEvent_ = OrEmpty(sa.GetIntArray());
			info_ = new Info[cost.Length];
			for (int i = 0; i < info_.Length; i++)
			{
				info_[i] = new Info();
				info_[i].costInfo_ = XInt.ToArray(cost[i], "TreasurecostInfo_");
				info_[i].explain_ = explain_;
				info_[i].clearPoint_ = Lib.CheckLength(point, i) ? point[i] : 0;
				info_[i].time_ = Lib.CheckLength(time, i) ? time[i] : 0;
			}
		}

		/** The current level's info */
		public Info GetInfo()
		{
			int lv = lv_;
			if (info_.Length <= lv)
			{
				lv = info_.Length - 1;
			}
			return info_[lv < 0 ? 0 : lv];
		}

		public bool IsLvMax()
		{
			return info_.Length <= lv_ + 1;
		}

		/** The value filling &lt;0&gt; of the explanation */
		public string GetReplaceParam()
		{
			return Lib.CheckLength(param_, (int)lv_) ? string.Empty + param_[lv_] : string.Empty;
		}

		private int GetCost()
		{
			XInt[] c = GetInfo().costInfo_;
			return (c[0] == 3) ? c[2] : c[1];
		}

		/** What is still to invest for the next level */
		public int GetCostMax()
		{
			int rest = GetCost() - subCost_;
			return 0 < rest ? rest : 0;
		}

		/** Starts the improvement once the whole cost is invested */
		public bool StartLvUp()
		{
			if (IsLvMax() || subCost_ < GetCost())
			{
				return false;
			}
			lvupStart_ = 0;
			lvupTime_ = GetInfo().time_;
			return true;
		}

		/** Marks it got and gives the talks to show for it */
		public Vector GetGetEvent()
		{
			find_ = 0;
			isGet_ = 0;
			Vector list = new Vector();
			for (int i = 0; i < getEvent_.Length; i++)
			{
				list.AddElement(form.SubForm.MakeTalkForm(getEvent_[i], -99, 0, name_));
			}
			return list;
		}

		public void Draw(Graphics g, int x, int y)
		{
			apdat_.resGame_.DrawSeb(g, x, y, seb_, frame_);
		}

		/** Draws an amount of a cost type (3 = of item itemID, with its icon), anchored at (x, y); returns the drawn x range */
		public static int[] DrawCost(Graphics g, int costType, int itemID, long num, int x, int y, int anchor, bool icon)
		{
			main.AppData ap = main.AppData.GetInstance();
			int[] xy;
			if (costType == 0)
			{
				xy = Lib.DrawMoney(g, (int)num, x, y, anchor, 1);
			}
			else
			{
				xy = Lib.DrawCommaNum(g, (int)num, x, y, anchor, 1, 1);
			}
			if (icon && costType == 3 && Lib.CheckLength(ap.itemList_, itemID))
			{
				ap.itemList_[itemID].DrawIcon(g, xy[0] - 18, y - 3);
			}
			return xy;
		}

		/** Draws "invested / cost" anchored at (x, y) */
		public void DrawMyCost(Graphics g, int x, int y, int anchor)
		{
			XInt[] c = GetInfo().costInfo_;
			int type = c[0];
			int itemID = (type == 3) ? (int)c[1] : -1;
			int[] xy = DrawCost(g, type, itemID, GetCost(), x, y, anchor, false);
			apdat_.resCom_.DrawSeb(g, xy[0] - 9, y, 30, 16);
			DrawCost(g, type, itemID, subCost_, xy[0] - 11, y, 4, true);
		}

		public override void NewGame()
		{
			find_ = 1;
			new_ = 0;
			isGet_ = 1;
			lv_ = 0;
			lvupStart_ = 1;
			lvupTime_ = 0;
			subCost_ = 0;
		}

		public override void Save(OutputStream os)
		{
			// Field order must match Load.
			StreamUtil.WriteByte(os, find_);
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteByte(os, isGet_);
			StreamUtil.WriteInt(os, lv_);
			StreamUtil.WriteByte(os, lvupStart_);
			StreamUtil.WriteInt(os, lvupTime_);
			StreamUtil.WriteInt(os, subCost_);
		}

		public override void Load(InputStream var_is)
		{
			find_ = StreamUtil.ReadByte(var_is);
			new_ = StreamUtil.ReadByte(var_is);
			isGet_ = StreamUtil.ReadByte(var_is);
			lv_ = StreamUtil.ReadInt(var_is);
			lvupStart_ = StreamUtil.ReadByte(var_is);
			lvupTime_ = StreamUtil.ReadInt(var_is);
			subCost_ = StreamUtil.ReadInt(var_is);
		}
	}
}
