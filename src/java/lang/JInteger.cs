using System.Globalization;

namespace java.lang
{
    /// <summary>
    /// An int held as an object, as java.lang.Integer.
    /// </summary>
    public class JInteger
    {
        private readonly int value_;

        public JInteger(int value)
        {
            value_ = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public int IntValue()
        {
            return value_;
        }

        /// <summary>
        /// Reads a decimal int with an optional sign; anything else throws FormatException.
        /// </summary>
        public static int ParseInt(string s)
        {
            return int.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a decimal int as <see cref="ParseInt"/> does.
        /// </summary>
        public static JInteger ValueOf(string s)
        {
            return new JInteger(ParseInt(s));
        }

        /// <summary>
        /// Gives the value as unsigned lowercase hex without leading zeros: 255 is "ff", -1 is "ffffffff".
        /// </summary>
        public static string ToHexString(int i)
        {
            return i.ToString("x", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Unboxes, as Java does for (int) on an Integer.
        /// </summary>
        public static explicit operator int(JInteger i)
        {
            return i.value_;
        }

        public override string ToString()
        {
            return value_.ToString(CultureInfo.InvariantCulture);
        }
    }
}
