using ext.util;

namespace data
{
	/// <summary>
	/// A notice of informationList_, and the time-of-day split of the news headline.
	/// </summary>
	public class Information : BaseData
	{
		public const int TIME_ZONE_MORNING = 0;

		public const int TIME_ZONE_EVENING = 1;

		public const int TIME_ZONE_NIGHT = 2;

		public string text_;

		/// <summary>Row: id I, text S.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			text_ = sa.GetString();
		}

		/** 朝 from 4 to 11 o'clock, 夕 from 12 to 17, 夜 otherwise */
		public static int GetTimeZone(int hour)
		{
			if (4 <= hour && hour < 12)
			{
				return TIME_ZONE_MORNING;
			}
			if (12 <= hour && hour < 18)
			{
				return TIME_ZONE_EVENING;
			}
			return TIME_ZONE_NIGHT;
		}
	}
}
