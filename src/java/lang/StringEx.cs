using System.Text;

namespace java.lang
{
    /// <summary>
    /// java.lang.String's methods, for C# strings.
    /// </summary>
    public static class StringEx
    {
        public static int Length(string s)
        {
            return s.Length;
        }

        public static char CharAt(string s, int index)
        {
            return s[index];
        }

        /// <summary>
        /// The text from <paramref name="begin"/> up to, not including, <paramref name="end"/>.
        /// </summary>
        public static string SubstringJ(string s, int begin, int end)
        {
            return s.Substring(begin, end - begin);
        }

        /// <summary>
        /// The text as UTF-8 bytes.
        /// </summary>
        public static byte[] GetBytes(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }
    }
}
