using System.Collections.Generic;

namespace ext.util
{
	/// <summary>
	/// Reads the tokens of a table text in order. The separators, from the outside in:
	/// "\n" between lines (records), "\t" between the fields of a line, "/" between the rows of an
	/// int[][] field and "," between the items of an int[] (or of one row). So the field
	/// "1,2/3,4" is the int[][] {{1,2},{3,4}} and "5,6" the int[] {5,6}.
	/// A trailing "\r" is dropped from every token. An empty field reads as 0, "" or a null array.
	/// GetStringArrayStream gives a stream over the next token split at the next separator inwards
	/// (a line into its fields).
	/// </summary>
	public class StringArrayStream
	{
		private static readonly string[] SEPARATORS = { "\n", "\t", "/", "," };
		private const string ROW = "/";
		private const string ITEM = ",";

		private readonly string[] tokens_;
		private readonly string separator_;
		private int pos_ = 0;

		public StringArrayStream(string text, string separator)
		{
			separator_ = separator;
			tokens_ = (text ?? string.Empty).Split(new string[] { separator }, System.StringSplitOptions.None);
			for (int i = 0; i < tokens_.Length; i++) {
				if (tokens_[i].EndsWith("\r")) {
					tokens_[i] = tokens_[i].Substring(0, tokens_[i].Length - 1);
				}
			}
		}

		/// <summary>The next token as it stands.</summary>
		public string GetString()
		{
			return tokens_[pos_++];
		}

		public int GetInt()
		{
			return ParseInt(GetString());
		}

		public sbyte GetByte()
		{
			return (sbyte)GetInt();
		}

		/// <summary>The next token as an int[] of ","-separated items; null when empty.</summary>
		public int[] GetIntArray()
		{
			return ParseIntArray(GetString());
		}

		/// <summary>The next token as an int[][] of "/"-separated rows of ","-separated items; null when empty.</summary>
		public int[][] GetDoubleArray()
		{
			string s = GetString().Trim();
			if (s.Length == 0) {
				return null;
			}
			string[] rows = s.Split(ROW);
			int[][] a = new int[rows.Length][];
			for (int i = 0; i < rows.Length; i++) {
				a[i] = ParseIntArray(rows[i]) ?? new int[0];
			}
			return a;
		}

		/// <summary>As GetDoubleArray, with sbyte items.</summary>
		public sbyte[][] GetByteDoubleArray()
		{
			int[][] a = GetDoubleArray();
			if (a == null) {
				return null;
			}
			sbyte[][] b = new sbyte[a.Length][];
			for (int i = 0; i < a.Length; i++) {
				b[i] = new sbyte[a[i].Length];
				for (int j = 0; j < a[i].Length; j++) {
					b[i][j] = (sbyte)a[i][j];
				}
			}
			return b;
		}

		/// <summary>A stream over the next token, split at the next separator inwards.</summary>
		public StringArrayStream GetStringArrayStream()
		{
			int level = System.Array.IndexOf(SEPARATORS, separator_);
			string inner = SEPARATORS[System.Math.Min(level + 1, SEPARATORS.Length - 1)];
			return new StringArrayStream(GetString(), inner);
		}

		private static int ParseInt(string s)
		{
			s = s.Trim();
			return s.Length == 0 ? 0 : int.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static int[] ParseIntArray(string s)
		{
			s = s.Trim();
			if (s.Length == 0) {
				return null;
			}
			string[] items = s.Split(ITEM);
			List<int> list = new List<int>(items.Length);
			foreach (string item in items) {
				list.Add(ParseInt(item));
			}
			return list.ToArray();
		}
	}
}
