using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A hunting campaign of campaignList_: between two dates, defeating the target monsters (own and friends'
	/// counts) up to targetNum_ wins the bonus. get_ is 1 until the bonus is taken.
	/// </summary>
	public class Campaign : BaseData
	{
		public const int BONUS_MONSTER = 0;

		public const int BONUS_MEDAL = 1;

		public const int BONUS_EQUIP = 2;

		public const int BONUS_ITEM = 3;

		public string name_;

		public int sortID_;

		/** First and last day as yyyymmdd */
		public int start_;

		public int end_;

		/** enemyModelList_ ids that count */
		public int[] target_;

		public XInt targetNum_ = new XInt(0, "CampaigntargetNum_");

		/** {type, id or amount, num} */
		public XInt[] bonus_;

		/** Friends' count, filled from the server; not saved */
		public int addNum_;

		public sbyte new_;

		public sbyte newDelete_ = 1;

		public sbyte get_ = 1;

		private ExInt num_ = new ExInt();

		/// <summary>Row: id I, name S, sortID I, start I, end I, target IA, targetNum I, bonus IA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			sortID_ = sa.GetInt();
			start_ = sa.GetInt();
			end_ = sa.GetInt();
			target_ = OrEmpty(sa.GetIntArray());
			targetNum_ = sa.GetInt();
			bonus_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "Campaignbonus_");
		}

		/** Whether it runs on the given date (month 0-11, as JCalendar gives it) */
		public bool IsActive(int year, int month, int day, int week)
		{
			int date = year * 10000 + (month + 1) * 100 + day;
			return start_ <= date && date <= end_;
		}

		/** Seconds left until the end of its last day, on the game clock */
		public long GetStartDateSec()
		{
			long now = apdat_.player_.GetTime();
			java.util.JCalendar c = apdat_.GetCalendar(now * 1000L);
			System.DateTime today = new System.DateTime(c.Get(java.util.JCalendar.YEAR), c.Get(java.util.JCalendar.MONTH) + 1, c.Get(java.util.JCalendar.DAY_OF_MONTH));
			System.DateTime last = new System.DateTime(end_ / 10000, end_ / 100 % 100, end_ % 100);
			long sec = (long)(last - today).TotalDays * 86400L + 86400L;
			sec -= c.Get(java.util.JCalendar.HOUR_OF_DAY) * 3600L + c.Get(java.util.JCalendar.MINUTE) * 60L + c.Get(13);
			return 0L < sec ? sec : 0L;
		}

		public EnemyModel[] GetTargetModel()
		{
			EnemyModel[] models = new EnemyModel[target_.Length];
			for (int i = 0; i < models.Length; i++)
			{
				models[i] = apdat_.enemyModelList_[target_[i]];
			}
			return models;
		}

		public bool IsTargetModel(EnemyModel model)
		{
			return model != null && System.Array.IndexOf(target_, (int)model.id_) >= 0;
		}

		public void AddNum(int num)
		{
			num_.Set(num_.Get() + num);
		}

		/** Own count */
		public int GetNum()
		{
			return num_.Get();
		}

		/** Own and friends' count */
		public int GetTotalNum()
		{
			return num_.Get() + addNum_;
		}

		/** 0 bonus taken, 1 bonus to take, 2 not reached */
		public int IsGetState()
		{
			if (get_ == 0)
			{
				return 0;
			}
			return targetNum_ <= GetTotalNum() ? 1 : 2;
		}

		public string GetPrizeName()
		{
			int type = bonus_[0];
			if (type == BONUS_MONSTER)
			{
				return apdat_.enemyModelList_[bonus_[1]].name_;
			}
			if (type == BONUS_MEDAL)
			{
				return game.Player.GetPointName(1) + "×" + (int)bonus_[1];
			}
			if (type == BONUS_EQUIP)
			{
				return apdat_.equipList_[bonus_[1]].name_ + "×" + (int)bonus_[2];
			}
			if (type == BONUS_ITEM)
			{
				return apdat_.itemList_[bonus_[1]].name_ + "×" + (int)bonus_[2];
			}
			return string.Empty;
		}

		/** Draws the bonus centred at (x, y) */
		public void DrawPrize(Graphics g, int x, int y, int frame)
		{
			int type = bonus_[0];
			if (type == BONUS_MONSTER)
			{
				apdat_.enemyModelList_[bonus_[1]].Draw(g, x, y, 0, 2, frame);
			}
			else if (type == BONUS_EQUIP)
			{
				apdat_.equipList_[bonus_[1]].DrawIcon(g, x - 8, y - 16);
			}
			else if (type == BONUS_ITEM)
			{
				apdat_.itemList_[bonus_[1]].DrawIcon(g, x - 8, y - 16);
			}
		}

		public override void NewGame()
		{
			num_.Set(0);
			new_ = 0;
			get_ = 1;
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteInt(os, num_.Get());
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteByte(os, get_);
		}

		public override void Load(InputStream var_is)
		{
			num_.Set(StreamUtil.ReadInt(var_is));
			new_ = StreamUtil.ReadByte(var_is);
			get_ = StreamUtil.ReadByte(var_is);
		}
	}
}
