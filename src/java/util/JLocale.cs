using System.Globalization;

namespace java.util
{
    /// <summary>
    /// A language and region (java.util.Locale).
    /// </summary>
    public class JLocale
    {
        private readonly string name_;

        private JLocale(string name)
        {
            name_ = name;
        }

        /// <summary>
        /// The machine's locale.
        /// </summary>
        public static JLocale GetDefault()
        {
            return new JLocale(CultureInfo.CurrentCulture.Name);
        }

        /// <summary>
        /// Java's form, language and region joined by an underscore: "ja_JP".
        /// </summary>
        public override string ToString()
        {
            return name_.Replace('-', '_');
        }
    }
}
