using System.Globalization;
using System.Text;

namespace java.lang
{
    /// <summary>
    /// java.lang.String's constructors and valueOf.
    /// </summary>
    public static class JString
    {
        /// <summary>
        /// Decodes UTF-8 bytes as text.
        /// </summary>
        public static string New(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Copies a string.
        /// </summary>
        public static string New(string s)
        {
            return new string(s.ToCharArray());
        }

        public static string ValueOf(int i)
        {
            return i.ToString(CultureInfo.InvariantCulture);
        }

        public static string ValueOf(long l)
        {
            return l.ToString(CultureInfo.InvariantCulture);
        }
    }
}
