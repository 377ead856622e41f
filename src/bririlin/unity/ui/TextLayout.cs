using System.Collections.Generic;

namespace bririlin.unity.ui
{
	/// <summary>
	/// Text set in a box: broken into lines that fit its width (and at "\n" / &lt;br&gt;), with
	/// &lt;co=r,g,b&gt; colour markup. A layout made with new shows its text a few characters a
	/// frame (speed is thousandths of a character per frame: 3000 shows three); the static Draw
	/// sets a whole text at once.
	/// </summary>
	public class TextLayout
	{
		private int width_;
		private int height_;
		private int color_;
		private int lineSpace_;
		private int speed_;
		private int checkSize_ = -1;
		private Font font_ = new Font ();
		private List<List<KeyValuePair<string, int>>> lines_;
		private int length_;
		private float shown_;

		public TextLayout (string text, int width, int height, int color, int lineSpace, int speed)
		{
			this.width_ = width;
			this.height_ = height;
			this.color_ = color;
			this.lineSpace_ = lineSpace;
			this.speed_ = speed;
			SetText (text);
		}

		/// <summary>Starts showing text from its first character.</summary>
		public void SetText (string text)
		{
			lines_ = Layout (font_, text, color_, width_);
			length_ = 0;
			foreach (List<KeyValuePair<string, int>> line in lines_) {
				foreach (KeyValuePair<string, int> run in line) {
					length_ += run.Key.Length;
				}
			}
			shown_ = 0f;
			int limit = checkSize_ == -1 ? height_ : checkSize_;
			if (GetHeight () > limit) {
				UnityEngine.Debug.LogWarning ("TextLayout: text is " + GetHeight () + " high, over " + limit + ": " + text);
			}
		}

		/// <summary>The height a text may take before SetText reports it; -1 is the layout's height.</summary>
		public void SetTextCheckSize (int size)
		{
			checkSize_ = size;
		}

		/// <summary>The height of the whole text.</summary>
		public int GetHeight ()
		{
			return lines_.Count * (font_.GetHeight () + lineSpace_) - lineSpace_;
		}

		/// <summary>Shows speed/1000 more characters.</summary>
		public void Frame ()
		{
			shown_ = System.Math.Min (length_, shown_ + speed_ / 1000f);
		}

		/// <summary>Shows the whole text at once.</summary>
		public void Flush ()
		{
			shown_ = length_;
		}

		/// <summary>Whether the whole text is shown.</summary>
		public bool IsEnd ()
		{
			return shown_ >= length_;
		}

		public void Draw (Graphics g, float x, float y)
		{
			Draw (g, x, y, 0);
		}

		/// <summary>Draws what is shown at (x, y), scrolled up by scroll pixels, cut to the box.</summary>
		public void Draw (Graphics g, float x, float y, int scroll)
		{
			g.ClipRect (x, y, width_, height_, true);
			try {
				int left = (int)shown_;
				float top = y - scroll;
				foreach (List<KeyValuePair<string, int>> line in lines_) {
					float runLeft = x;
					foreach (KeyValuePair<string, int> run in line) {
						if (left <= 0) {
							return;
						}
						string part = run.Key.Length <= left ? run.Key : run.Key.Substring (0, left);
						left -= part.Length;
						g.DrawRun (font_, part, runLeft, top, run.Value);
						runLeft += font_.StringWidth (part);
					}
					top += font_.GetHeight () + lineSpace_;
				}
			} finally {
				g.PopClip ();
			}
		}

		/// <summary>
		/// Draws text in (x, y, w, h) in the graphics' font and color, lineSpace pixels between
		/// lines; anchor HCENTER/RIGHT and VCENTER/BOTTOM place the lines in the box (34 centres
		/// them both ways).
		/// </summary>
		public static void Draw (Graphics g, string text, float x, float y, float w, float h, int color, int lineSpace, int anchor)
		{
			Font font = g.GetFont ();
			List<List<KeyValuePair<string, int>>> lines = Layout (font, text, color, w);
			int fh = font.GetHeight ();
			float total = lines.Count * fh + (lines.Count - 1) * lineSpace;
			float top = y;
			if ((anchor & Graphics.VCENTER) != 0) {
				top = y + (h - total) / 2f;
			} else if ((anchor & Graphics.BOTTOM) != 0) {
				top = y + h - total;
			}
			g.ClipRect (x, y, w, h, true);
			try {
				foreach (List<KeyValuePair<string, int>> line in lines) {
					float width = 0f;
					foreach (KeyValuePair<string, int> run in line) {
						width += font.StringWidth (run.Key);
					}
					float left = x;
					if ((anchor & Graphics.HCENTER) != 0) {
						left = x + (w - width) / 2f;
					} else if ((anchor & Graphics.RIGHT) != 0) {
						left = x + w - width;
					}
					foreach (KeyValuePair<string, int> run in line) {
						g.DrawRun (font, run.Key, left, top, run.Value);
						left += font.StringWidth (run.Key);
					}
					top += fh + lineSpace;
				}
			} finally {
				g.PopClip ();
			}
		}

		/// <summary>The lines of coloured runs of text, broken to fit width.</summary>
		private static List<List<KeyValuePair<string, int>>> Layout (Font font, string text, int color, float width)
		{
			List<List<KeyValuePair<string, int>>> lines = new List<List<KeyValuePair<string, int>>> ();
			foreach (List<KeyValuePair<string, int>> line in Graphics.Runs (text, color, true)) {
				Wrap (font, line, width, lines);
			}
			return lines;
		}

		/// <summary>Adds line to lines, broken where it would pass width.</summary>
		private static void Wrap (Font font, List<KeyValuePair<string, int>> line, float width, List<List<KeyValuePair<string, int>>> lines)
		{
			List<KeyValuePair<string, int>> cur = new List<KeyValuePair<string, int>> ();
			float used = 0f;
			foreach (KeyValuePair<string, int> run in line) {
				int start = 0;
				for (int i = 0; i < run.Key.Length; i++) {
					float cw = font.StringWidthF (run.Key.Substring (i, 1));
					if (used + cw > width && (used > 0f || i > start)) {
						if (i > start) {
							cur.Add (new KeyValuePair<string, int> (run.Key.Substring (start, i - start), run.Value));
						}
						lines.Add (cur);
						cur = new List<KeyValuePair<string, int>> ();
						used = 0f;
						start = i;
					}
					used += cw;
				}
				if (start < run.Key.Length) {
					cur.Add (new KeyValuePair<string, int> (run.Key.Substring (start), run.Value));
				}
			}
			lines.Add (cur);
		}
	}
}
