using System.Globalization;

namespace java.lang
{
    /// <summary>
    /// A long held as an object, as java.lang.Long.
    /// </summary>
    public class JLong
    {
        private readonly long value_;

        public JLong(long value)
        {
            value_ = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public long LongValue()
        {
            return value_;
        }

        /// <summary>
        /// Reads a decimal long with an optional sign; anything else throws FormatException.
        /// </summary>
        public static long ParseLong(string s)
        {
            return long.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return value_.ToString(CultureInfo.InvariantCulture);
        }
    }
}
