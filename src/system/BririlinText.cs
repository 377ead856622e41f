/*
 * Localises fixed texts. LT tries the platform translation first and keeps the text as is in
 * Japanese. Otherwise it looks the text up in a small built-in table of pairs whose second column
 * is the replacement.
 */
using bririlin.unity.util;
using bririlin.common.cfg;
using java.lang;
namespace system
{
    public class BririlinText
    {
        private static string[][] TRANSLATE_TABLE = new string[][]
        {
            new string[]
            {
                "しばらくお待ちください",
                "Please wait..."
            },
            new string[]
            {
                "大海賊クエスト島",
                "High Sea Saga"
            }
        };
        /// <summary>
        /// Set once the table's line breaks have been turned into "&lt;br&gt;", which happens on
        /// the first non-Japanese lookup.
        /// </summary>
        private static bool convertTranslateTable_;
        public BririlinText()
        {
        }
        public static string LT(string text)
        {
            string text2 = Language.TranslateText(text, true);
            // Any change made by Language.TranslateText wins over the table.
            if (text2 != text)
            {
                return text2;
            }
            if (Language.Japanese())
            {
                return text;
            }
            if (!BririlinText.convertTranslateTable_)
            {
                for (int i = 0; i < BririlinText.TRANSLATE_TABLE.Length; i++)
                {
                    for (int j = 0; j < BririlinText.TRANSLATE_TABLE[i].Length; j++)
                    {
                        BririlinText.TRANSLATE_TABLE[i][j] = BririlinText.TRANSLATE_TABLE[i][j].Replace("\n", "<br>");
                    }
                }
                BririlinText.convertTranslateTable_ = true;
            }
            // The text is matched with its line breaks as "<br>", like the table. With no match,
            // the original text is returned with its line breaks intact.
            string text3 = text.Replace("\n", "<br>");
            for (int k = 0; k < BririlinText.TRANSLATE_TABLE.Length; k++)
            {
                if (1 < BririlinText.TRANSLATE_TABLE[k].Length && BririlinText.TRANSLATE_TABLE[k][0].Equals(text3))
                {
                    return BririlinText.TRANSLATE_TABLE[k][1];
                }
            }
            return text;
        }
        public static string LT(string text, string arg)
        {
            // The argument is put into the translated text by StringUtil.Replace.
            return StringUtil.Replace(BririlinText.LT(text), arg);
        }
        public static string LT(string text, int arg)
        {
            return StringUtil.Replace(BririlinText.LT(text), JString.ValueOf(arg));
        }
    }
}
