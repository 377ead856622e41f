using ext.util;

namespace data
{
	/// <summary>
	/// A bonus of weeklyBonusList_ that holds on certain days of the week within a date range (Player.RefreshWeeklyBonus).
	/// </summary>
	public class WeeklyBonus : BaseData
	{
		public int type_;

		public string name_;

		/** May hold &lt;bold&gt;…&lt;/bold&gt; parts */
		public string explain_;

		/** Days of the week it holds on, 1 (Sunday) to 7; empty = every day */
		public int[] week_;

		/** First and last day it holds on as yyyymmdd; 0 = open */
		public int start_;

		public int end_;

		/** Whether it held at the last Check */
		public bool use_;

		/// <summary>Row: id I, type I, name S, explain S, week IA, start I, end I.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			type_ = sa.GetInt();
			name_ = sa.GetString();
			explain_ = sa.GetString();
			week_ = OrEmpty(sa.GetIntArray());
			start_ = sa.GetInt();
			end_ = sa.GetInt();
		}

		/** Whether it holds on the given date (month 1-12, day of week 1-7) */
		public bool Check(int year, int month, int day, int week)
		{
			int date = year * 10000 + month * 100 + day;
			use_ = false;
			if ((0 < start_ && date < start_) || (0 < end_ && end_ < date))
			{
				return false;
			}
			if (0 < week_.Length && System.Array.IndexOf(week_, week) < 0)
			{
				return false;
			}
			use_ = true;
			return true;
		}

		public void Unuse()
		{
			use_ = false;
		}
	}
}
