using System.Collections.Generic;

namespace bririlin.unity.util
{
	/// <summary>
	/// The game's texts in the language in use. The code writes the Japanese source text; the text
	/// table (text.txt) and soft-label table (softkey.txt) give, per row, the source text and its
	/// translation. A text without a row, or before the tables are set, stays as written.
	/// </summary>
	public static class Language
	{
		private const int JAPANESE = 0;
		private const int ENGLISH = 1;

		private static Dictionary<string, string> text_ = new Dictionary<string, string>();
		private static Dictionary<string, string> softLabel_ = new Dictionary<string, string>();

		public static void SetTextTable(string[][] table)
		{
			text_ = ToDictionary(table);
		}

		public static void SetSoftLabelTable(string[][] table)
		{
			softLabel_ = ToDictionary(table);
		}

		/// <summary>
		/// The translation of <paramref name="text"/>. <paramref name="label"/> marks the text of a
		/// UI label; labels and other texts share the one text table.
		/// </summary>
		public static string TranslateText(this string text, bool label = false)
		{
			string t;
			if (text != null && text_.TryGetValue(text, out t)) {
				return t;
			}
			return text;
		}

		/// <summary>The soft-key label for <paramref name="text"/>.</summary>
		public static string TranslateSoftLabel(string text)
		{
			string t;
			if (text != null && softLabel_.TryGetValue(text, out t)) {
				return t;
			}
			return text;
		}

		/// <summary>The translated text with its placeholders "&lt;i&gt;" filled by <paramref name="args"/>.</summary>
		public static string LT(string text, params object[] args)
		{
			text = TranslateText(text);
			if (args == null || args.Length == 0) {
				return text;
			}
			return StringUtil.Replace(text, string.Join("\t", args));
		}

		/// <summary>The language in use: Config.LANGUAGE, or by the system language when it is -1.</summary>
		public static int Get()
		{
			int lang = bririlin.common.cfg.Config.LANGUAGE;
			if (lang >= 0) {
				return lang;
			}
			return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? JAPANESE : ENGLISH;
		}

		public static bool Japanese()
		{
			return Get() == JAPANESE;
		}

		public static bool English()
		{
			return Get() == ENGLISH;
		}

		/// <summary>
		/// The code of the text in use: taken from the suffix of the language pack named in
		/// PlayerPrefs "_language_pack" (_SC zh-CN, _TC zh, _KO ko, _TH th, _EN en-US, _JA ja-JP),
		/// else ja-JP or en-US by Get().
		/// </summary>
		public static string GetLanguageCode()
		{
			string pack = UnityEngine.PlayerPrefs.GetString("_language_pack", string.Empty);
			string[][] codes = {
				new string[] { "_SC", "zh-CN" }, new string[] { "_TC", "zh" }, new string[] { "_KO", "ko" },
				new string[] { "_TH", "th" }, new string[] { "_EN", "en-US" }, new string[] { "_JA", "ja-JP" },
			};
			int dot = pack.LastIndexOf('.');
			string name = (dot < 0 ? pack : pack.Substring(0, dot)).ToUpperInvariant();
			foreach (string[] c in codes) {
				if (name.EndsWith(c[0])) {
					return c[1];
				}
			}
			return Japanese() ? "ja-JP" : "en-US";
		}

		/// <summary>Rows of source text and translation; a row without a translation is left out.</summary>
		private static Dictionary<string, string> ToDictionary(string[][] table)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (table == null) {
				return d;
			}
			foreach (string[] row in table) {
				if (row != null && row.Length >= 2 && row[0].Length > 0 && row[1].Length > 0) {
					d[row[0]] = row[1];
				}
			}
			return d;
		}
	}
}
