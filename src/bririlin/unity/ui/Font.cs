namespace bririlin.unity.ui
{
	/// <summary>
	/// A font of a pixel size. Half-width characters (ASCII, half-width kana) take half the size
	/// across, all others the whole size; a line takes the size down.
	/// </summary>
	public class Font
	{
		public const int DEFAULT_SIZE = 12;

		private int size_;

		public Font () : this (DEFAULT_SIZE)
		{
		}

		public Font (int size)
		{
			this.size_ = size;
		}

		public int GetSize ()
		{
			return size_;
		}

		/// <summary>Changes the size (the glyphs are made again for it when remake).</summary>
		public void SetSize (int size, bool remake)
		{
			size_ = size;
		}

		public void SetSize (int size)
		{
			SetSize (size, true);
		}

		/// <summary>The height of a line.</summary>
		public int GetHeight ()
		{
			return size_;
		}

		public int StringWidth (string str)
		{
			return (int)StringWidthF (str);
		}

		/// <summary>The width of str in format lf's font (its size, outside Japanese), else in this one.</summary>
		public int StringWidth (TextFormat lf, string str)
		{
			bool keep = lf == null || lf.GetFont () == -1 || bririlin.unity.util.Language.Japanese ();
			return keep ? StringWidth (str) : new Font (lf.GetFont ()).StringWidth (str);
		}

		public float StringWidthF (string str)
		{
			float w = 0f;
			foreach (char ch in str ?? "") {
				w += IsHalfWidth (ch) ? size_ / 2f : size_;
			}
			return w;
		}

		private static bool IsHalfWidth (char ch)
		{
			return ch < 0x100 || (ch >= 0xFF61 && ch <= 0xFF9F);
		}
	}
}
