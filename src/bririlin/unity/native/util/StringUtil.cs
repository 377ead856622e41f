/*
 * Packs string arrays of one to three dimensions into a single string and unpacks them again. Each
 * element is quoted, and any of , & @ \ inside it gets a backslash. Elements are joined with ','
 * at the outer level, '&' at the second and '@' at the third. Unpacking splits on each level's
 * separator while skipping backslash-escaped characters, so nested separators survive until their
 * own level. Unescape then strips the quotes and backslashes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace bririlin.unity.native.util
{
	public static class StringUtil
	{
		/// <summary>
		/// Characters that get a backslash prefix; every separator must stay in this set or Split
		/// would cut inside an element.
		/// </summary>
		private const String ESCAPES = ",&@\\";

		/// <summary>
		/// A null element becomes an empty, unquoted field, which Unescape turns back into null.
		/// E.g. {"a,b", null} packs to the quoted a\,b followed by a comma and nothing.
		/// </summary>
		private static String Escape(String str)
		{
			if (str == null)
			{
				return String.Empty;
			}
			StringBuilder sb = new StringBuilder(str.Length);
			for (int i = 0; i < str.Length; ++i)
			{
				char c = str[i];
				if (ESCAPES.IndexOf(c) != -1)
				{
					sb.Append('\\');
				}
				sb.Append(c);
			}
			return "\"" + sb.ToString() + "\"";
		}

		/// <summary>
		/// Assumes the field is quoted: it drops the first and last characters. At each escape
		/// character it keeps the character that follows instead.
		/// </summary>
		private static String Unescape(String str)
		{
			if (str.Length == 0)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder(str.Length);
			for (int i = 1; i < str.Length - 1; ++i)
			{
				char c = str[i];
				if (ESCAPES.IndexOf(c) != -1)
				{
					c = str[++i];
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// A backslash makes the loop skip the next character, so escaped separators never split,
		/// and the backslashes stay in the parts for later levels. The text after the last
		/// separator is always added, so "" gives one empty part and "a," gives "a" and "".
		/// </summary>
		private static String[] Split(String src, char sep)
		{
			List<String> parts = new List<String>();
			int start = 0;
			for (int i = 0; i < src.Length; ++i)
			{
				char c = src[i];
				if (c == '\\')
				{
					++i;
				}
				else if (c == sep)
				{
					parts.Add(src.Substring(start, i - start));
					start = i + 1;
				}
			}
			if (start <= src.Length)
			{
				parts.Add(src.Substring(start));
			}
			String[] result = new String[parts.Count];
			for (int i = 0; i < result.Length; ++i)
			{
				result[i] = parts[i];
			}
			return result;
		}

		public static String GetString(String[] ary)
		{
			if (ary == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < ary.Length; ++i)
			{
				if (i != 0)
				{
					sb.Append(',');
				}
				sb.Append(Escape(ary[i]));
			}
			return sb.ToString();
		}

		public static String GetString(String[][] ary)
		{
			if (ary == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < ary.Length; ++i)
			{
				if (i != 0)
				{
					sb.Append(',');
				}
				for (int j = 0; j < ary[i].Length; ++j)
				{
					if (j != 0)
					{
						sb.Append('&');
					}
					sb.Append(Escape(ary[i][j]));
				}
			}
			return sb.ToString();
		}

		public static String GetString(String[][][] ary)
		{
			if (ary == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < ary.Length; ++i)
			{
				if (i != 0)
				{
					sb.Append(',');
				}
				for (int j = 0; j < ary[i].Length; ++j)
				{
					if (j != 0)
					{
						sb.Append('&');
					}
					for (int k = 0; k < ary[i][j].Length; ++k)
					{
						if (k != 0)
						{
							sb.Append('@');
						}
						sb.Append(Escape(ary[i][j][k]));
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Null in gives null. An empty string gives a one-element array holding null, since Split
		/// returns one empty part.
		/// </summary>
		public static String[] GetStrArray(String src)
		{
			if (src == null)
			{
				return null;
			}
			String[] parts = Split(src, ',');
			String[] result = new String[parts.Length];
			for (int i = 0; i < result.Length; ++i)
			{
				result[i] = Unescape(parts[i]);
			}
			return result;
		}

		private static String[] UnescapeAll(String src, char sep)
		{
			String[] parts = Split(src, sep);
			for (int i = 0; i < parts.Length; ++i)
			{
				parts[i] = Unescape(parts[i]);
			}
			return parts;
		}

		public static String[][] GetStrArray2(String src)
		{
			if (src == null)
			{
				return null;
			}
			String[] parts = Split(src, ',');
			String[][] result = new String[parts.Length][];
			for (int i = 0; i < result.Length; ++i)
			{
				result[i] = UnescapeAll(parts[i], '&');
			}
			return result;
		}

		/// <summary>
		/// Splits each outer part on '&amp;' with escapes still in place, then splits each of those
		/// on '@' while unescaping. This mirrors the three nested loops of GetString(String[][][]).
		/// </summary>
		public static String[][][] GetStrArray3(String src)
		{
			if (src == null)
			{
				return null;
			}
			String[] parts = Split(src, ',');
			String[][][] result = new String[parts.Length][][];
			for (int i = 0; i < result.Length; ++i)
			{
				String[] mids = Split(parts[i], '&');
				result[i] = new String[mids.Length][];
				for (int j = 0; j < mids.Length; ++j)
				{
					result[i][j] = UnescapeAll(mids[j], '@');
				}
			}
			return result;
		}
	}
}
