using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace java.util
{
    /// <summary>
    /// A time zone (java.util.TimeZone), over the system's zones.
    /// </summary>
    public class JTimeZone
    {
        private readonly TimeZoneInfo zone_;

        private JTimeZone(TimeZoneInfo zone)
        {
            zone_ = zone;
        }

        /// <summary>
        /// The machine's zone.
        /// </summary>
        public static JTimeZone GetDefault()
        {
            return new JTimeZone(TimeZoneInfo.Local);
        }

        /// <summary>
        /// The zone of a region ID ("Asia/Tokyo") or a custom ID ("GMT+9", "GMT-05:30"); as in Java,
        /// an unknown ID gives GMT.
        /// </summary>
        public static JTimeZone GetTimeZone(string id)
        {
            Match m = Regex.Match(id ?? "", @"^GMT([+-])(\d{1,2})(?::?(\d{2}))?$");
            if (m.Success) {
                int minutes = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) * 60
                    + (m.Groups[3].Success ? int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) : 0);
                TimeSpan offset = TimeSpan.FromMinutes(m.Groups[1].Value == "-" ? -minutes : minutes);
                return new JTimeZone(TimeZoneInfo.CreateCustomTimeZone(id, offset, id, id));
            }
            try {
                return new JTimeZone(TimeZoneInfo.FindSystemTimeZoneById(id));
            } catch (Exception) {
                return new JTimeZone(TimeZoneInfo.Utc);
            }
        }

        /// <summary>
        /// The zone's wall-clock time at an instant (milliseconds since 1970-01-01 UTC).
        /// </summary>
        internal DateTime ToLocal(long millis)
        {
            DateTime utc = DateTime.UnixEpoch.AddMilliseconds(millis);
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(utc, zone_), DateTimeKind.Unspecified);
        }

        /// <summary>
        /// The instant (milliseconds since 1970-01-01 UTC) of a wall-clock time in the zone.
        /// </summary>
        internal long ToMillis(DateTime local)
        {
            DateTime utc = local - zone_.GetUtcOffset(local);
            return (long) (utc - DateTime.UnixEpoch).TotalMilliseconds;
        }
    }
}
