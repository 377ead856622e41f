namespace bririlin.unity.ui
{
	/// <summary>
	/// A sprite animation: frames of sprite rows. A row is an int[10]: [1] image index (negative:
	/// not drawn), [2],[3] source x, y, [4],[5] width, height, [6],[7] draw offset, [8],[9]
	/// horizontal and vertical flip flags. A frame number past the last wraps around (a row index too), so that
	/// placeholder art with fewer frames than the drawing asks for still draws.
	/// </summary>
	public class Seb
	{
		private int[][][] frames_;
		private int curFrame_;

		public Seb(int[][][] frames)
		{
			frames_ = frames;
		}

		public int[] GetSprite(int frame, int index)
		{
			int[][] rows = GetSprites(frame);
			return rows[index % rows.Length];
		}

		public int[][] GetSprites(int frame)
		{
			return frames_[frame % frames_.Length];
		}

		public int GetMaxFrame()
		{
			return frames_.Length;
		}

		/// <summary>Advances the current frame, wrapping after the last.</summary>
		public void Frame()
		{
			curFrame_ = (curFrame_ + 1) % frames_.Length;
		}

		public int GetCurFrame()
		{
			return curFrame_;
		}

		/// <summary>{x, y, w, h} enclosing every drawn row of every frame, relative to the draw point.</summary>
		public int[] GetBoundingRect()
		{
			int l = int.MaxValue, t = int.MaxValue, r = int.MinValue, b = int.MinValue;
			foreach (int[][] frame in frames_)
			{
				foreach (int[] s in frame)
				{
					if (s[1] < 0)
					{
						continue;
					}
					l = System.Math.Min(l, s[6]);
					t = System.Math.Min(t, s[7]);
					r = System.Math.Max(r, s[6] + s[4]);
					b = System.Math.Max(b, s[7] + s[5]);
				}
			}
			if (l > r)
			{
				return new int[] { 0, 0, 0, 0 };
			}
			return new int[] { l, t, r - l, b - t };
		}

		public void Draw(Graphics g, float x, float y, Image[] img)
		{
			Draw(g, x, y, img, -1);
		}

		/// <summary>Draws a frame; -1 draws the current frame.</summary>
		public void Draw(Graphics g, float x, float y, Image[] img, int frame)
		{
			foreach (int[] s in GetSprites(frame < 0 ? curFrame_ : frame))
			{
				DrawSprite(g, x, y, img, s);
			}
		}

		/// <summary>Draws one row: img[s[1]] from (s[2],s[3]) size s[4]×s[5] at (x+s[6], y+s[7]), flipped by s[8] + 2*s[9].</summary>
		internal static void DrawSprite(Graphics g, float x, float y, Image[] img, int[] s)
		{
			if (s[1] < 0 || s[1] >= img.Length || img[s[1]] == null)
			{
				return;
			}
			int flip = s[8] + s[9] * 2;
			if (flip != 0)
			{
				g.SetFlipMode(flip);
			}
			g.DrawImage(img[s[1]], x + s[6], y + s[7], s[2], s[3], s[4], s[5]);
			if (flip != 0)
			{
				g.SetFlipMode(0);
			}
		}
	}
}
