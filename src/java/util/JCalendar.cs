using System;

namespace java.util
{
    /// <summary>
    /// A Gregorian calendar (java.util.Calendar): an instant read and set through fields in a time
    /// zone. MONTH counts from 0 (January); DAY_OF_WEEK (7) from 1 (Sunday). Set is lenient: a value
    /// out of range rolls into the next field, so day 32 of January is 1 February.
    /// </summary>
    public class JCalendar
    {
        public const int YEAR = 1;
        public const int MONTH = 2;
        public const int DATE = 5;
        public const int DAY_OF_MONTH = 5;
        public const int DAY_OF_YEAR = 6;
        private const int DAY_OF_WEEK = 7;
        public const int HOUR_OF_DAY = 11;
        public const int MINUTE = 12;
        public const int SECOND = 13;
        public const int MILLISECOND = 14;

        private JTimeZone zone_;
        private long time_;

        private JCalendar(JTimeZone zone)
        {
            zone_ = zone;
            time_ = java.lang.JSystem.CurrentTimeMillis();
        }

        /// <summary>
        /// A calendar at now, in the machine's zone.
        /// </summary>
        public static JCalendar GetInstance()
        {
            return new JCalendar(JTimeZone.GetDefault());
        }

        /// <summary>
        /// A calendar at now, in <paramref name="zone"/>.
        /// </summary>
        public static JCalendar GetInstance(JTimeZone zone)
        {
            return new JCalendar(zone);
        }

        /// <summary>
        /// Changes the zone; the instant stays, its fields change.
        /// </summary>
        public void SetTimeZone(JTimeZone zone)
        {
            zone_ = zone;
        }

        public void SetTime(JDate date)
        {
            time_ = date.GetTime();
        }

        public long GetTimeInMillis()
        {
            return time_;
        }

        public void SetTimeInMillis(long millis)
        {
            time_ = millis;
        }

        /// <summary>
        /// The value of a field (YEAR, MONTH, DAY_OF_MONTH, DAY_OF_YEAR, 7 = DAY_OF_WEEK, HOUR_OF_DAY,
        /// MINUTE, SECOND, MILLISECOND).
        /// </summary>
        public int Get(int field)
        {
            DateTime t = zone_.ToLocal(time_);
            switch (field) {
                case YEAR: return t.Year;
                case MONTH: return t.Month - 1;
                case DAY_OF_MONTH: return t.Day;
                case DAY_OF_YEAR: return t.DayOfYear;
                case DAY_OF_WEEK: return (int) t.DayOfWeek + 1;
                case HOUR_OF_DAY: return t.Hour;
                case MINUTE: return t.Minute;
                case SECOND: return t.Second;
                case MILLISECOND: return t.Millisecond;
            }
            throw new ArgumentException("Calendar field " + field);
        }

        /// <summary>
        /// Sets one of YEAR, MONTH, DAY_OF_MONTH, HOUR_OF_DAY, MINUTE, SECOND, MILLISECOND, keeping the others.
        /// </summary>
        public void Set(int field, int value)
        {
            DateTime t = zone_.ToLocal(time_);
            int[] f = { t.Year, t.Month - 1, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond };
            int[] fields = { YEAR, MONTH, DAY_OF_MONTH, HOUR_OF_DAY, MINUTE, SECOND, MILLISECOND };
            int i = Array.IndexOf(fields, field);
            if (i < 0) throw new ArgumentException("Calendar field " + field);
            f[i] = value;
            SetFields(f[0], f[1], f[2], f[3], f[4], f[5], f[6]);
        }

        /// <summary>
        /// Sets the date and time of day, keeping the milliseconds.
        /// </summary>
        public void Set(int year, int month, int date, int hourOfDay, int minute, int second)
        {
            SetFields(year, month, date, hourOfDay, minute, second, zone_.ToLocal(time_).Millisecond);
        }

        private void SetFields(int year, int month, int date, int hour, int minute, int second, int millis)
        {
            DateTime t = new DateTime(year, 1, 1).AddMonths(month).AddDays(date - 1).AddHours(hour)
                .AddMinutes(minute).AddSeconds(second).AddMilliseconds(millis);
            time_ = zone_.ToMillis(t);
        }
    }
}
