using System.Collections.Generic;
using System.Text;

namespace bririlin.unity.util
{
	/// <summary>
	/// String helpers. Placeholders "&lt;0&gt;", "&lt;1&gt;"… in a text are filled by Replace from
	/// its arguments, which are joined by tabs.
	/// </summary>
	public class StringUtil
	{
		private StringUtil()
		{
		}

		/// <summary>Splits at every <paramref name="separator"/>, keeping empty pieces.</summary>
		public static string[] Split(string text, string separator)
		{
			return Split(text, separator, false, false, false);
		}

		/// <summary>Splits; with <paramref name="clean"/>, each piece is trimmed and empty pieces are left out.</summary>
		public static string[] Split(string text, string separator, bool clean)
		{
			return Split(text, separator, clean, clean, clean);
		}

		/// <summary>
		/// Splits at every <paramref name="separator"/>. <paramref name="removeEmpty"/> leaves out
		/// empty pieces, <paramref name="trim"/> trims white space off each piece, and
		/// <paramref name="removeCR"/> drops a trailing carriage return from each piece.
		/// </summary>
		public static string[] Split(string text, string separator, bool removeEmpty, bool trim, bool removeCR)
		{
			if (text == null) {
				return new string[0];
			}
			string[] parts = text.Split(new string[] { separator }, System.StringSplitOptions.None);
			List<string> list = new List<string>(parts.Length);
			foreach (string p in parts) {
				string s = p;
				if (removeCR && s.EndsWith("\r")) {
					s = s.Substring(0, s.Length - 1);
				}
				if (trim) {
					s = s.Trim();
				}
				if (removeEmpty && s.Length == 0) {
					continue;
				}
				list.Add(s);
			}
			return list.ToArray();
		}

		/// <summary>Replaces every <paramref name="from"/> with <paramref name="to"/>.</summary>
		public static string Replace(string text, string from, string to)
		{
			if (text == null || string.IsNullOrEmpty(from)) {
				return text;
			}
			return text.Replace(from, to ?? string.Empty);
		}

		/// <summary>Fills the placeholders "&lt;i&gt;" with the tab-separated <paramref name="args"/>.</summary>
		public static string Replace(string text, string args)
		{
			if (text == null || args == null) {
				return text;
			}
			string[] a = Split(args, "\t");
			for (int i = 0; i < a.Length; i++) {
				text = text.Replace("<" + i + ">", a[i]);
			}
			return text;
		}

		/// <summary>The lines of entry <paramref name="name"/> (UTF-8, no line ends), or null when it is missing.</summary>
		public static string[] LoadStringArray(JarInflater jar, string name)
		{
			byte[] data = jar.GetData(name);
			if (data == null) {
				return null;
			}
			string text = GetString(data);
			if (text.EndsWith("\n")) {
				text = text.Substring(0, text.Length - 1);
			}
			return Split(text, "\n", false, false, true);
		}

		/// <summary>UTF-8 bytes as text (a leading byte-order mark is dropped).</summary>
		public static string GetString(byte[] data)
		{
			if (data == null) {
				return null;
			}
			string s = Encoding.UTF8.GetString(data);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		/// <summary>Pads <paramref name="text"/> on the left with <paramref name="pad"/> to <paramref name="length"/> chars.</summary>
		public static string FormatString(string text, int length, char pad)
		{
			return (text ?? string.Empty).PadLeft(length, pad);
		}

		/// <summary>Escapes quotes, backslashes and control chars for a JSON string.</summary>
		public static string Escape(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			foreach (char c in text) {
				switch (c) {
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') {
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					} else {
						sb.Append(c);
					}
					break;
				}
			}
			return sb.ToString();
		}
	}
}
