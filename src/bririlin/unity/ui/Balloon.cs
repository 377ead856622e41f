using System.Collections.Generic;
using bririlin.unity.graphics;

namespace bririlin.unity.ui
{
	/// <summary>
	/// A speech balloon: the text (with &lt;co&gt; markup) in a white box edged in the balloon's
	/// colour, over a tail whose tip is the point it is drawn at. Extra room can be kept left and
	/// right of the text and drawn into by a space method.
	/// </summary>
	public class Balloon
	{
		/// <summary>Draws into the room beside the text; y is the text's top, and all positions
		/// are relative to the tail's tip.</summary>
		public delegate void SpaceMethod (Graphics g, float y, RectangleF left, RectangleF right);

		/// <summary>Pixels between the edge and the text.</summary>
		public const int PADDING = 2;

		/// <summary>The tail's height when the balloon has no sprite for it.</summary>
		public const int TAIL_HEIGHT = 4;

		private string text_;
		private int color_;
		private int spaceLeft_, spaceRight_, spaceTop_, spaceBottom_;
		private SpaceMethod spaceMethod_;

		public Balloon (string text, int color)
		{
			this.text_ = text;
			this.color_ = color;
		}

		/// <summary>The sprite of the tail; its bounding height sets the tail's.</summary>
		public Seb Seb { get; set; }

		/// <summary>Keeps room around the text and the method that draws in the side rooms.</summary>
		public void SetSpace (int left, int right, int top, int bottom, SpaceMethod method)
		{
			spaceLeft_ = left;
			spaceRight_ = right;
			spaceTop_ = top;
			spaceBottom_ = bottom;
			spaceMethod_ = method;
		}

		/// <summary>Draws the balloon with its tail's tip at (x, y).</summary>
		public void Draw (Graphics g, float x, float y)
		{
			Font font = g.GetFont ();
			List<List<KeyValuePair<string, int>>> lines = Graphics.Runs (text_, color_, true);
			int textW = 0;
			foreach (List<KeyValuePair<string, int>> line in lines) {
				int w = 0;
				foreach (KeyValuePair<string, int> run in line) {
					w += font.StringWidth (run.Key);
				}
				textW = System.Math.Max (textW, w);
			}
			int textH = font.GetHeight () * lines.Count;
			int tail = Seb == null ? TAIL_HEIGHT : Seb.GetBoundingRect () [3];
			int boxW = spaceLeft_ + textW + spaceRight_ + PADDING * 2;
			int boxH = spaceTop_ + textH + spaceBottom_ + PADDING * 2;
			int left = -boxW / 2;
			int top = -tail - boxH;
			int color = g.GetColor ();
			g.PushOrigin ((int)x, (int)y, true);
			try {
				g.SetColor (0xFFFFFF);
				g.FillRect (left, top, boxW, boxH);
				g.SetColor (color_);
				g.DrawRect (left, top, boxW, boxH);
				g.DrawLine (-2, -tail, 0, 0);
				g.DrawLine (2, -tail, 0, 0);
				float textTop = top + PADDING + spaceTop_;
				float textLeft = left + PADDING + spaceLeft_;
				foreach (List<KeyValuePair<string, int>> line in lines) {
					float runLeft = textLeft;
					foreach (KeyValuePair<string, int> run in line) {
						g.DrawRun (font, run.Key, runLeft, textTop, run.Value);
						runLeft += font.StringWidth (run.Key);
					}
					textTop += font.GetHeight ();
				}
				if (spaceMethod_ != null) {
					float t = top + PADDING + spaceTop_;
					spaceMethod_ (g, t,
						new RectangleF (left + PADDING, t, textLeft, t + textH),
						new RectangleF (textLeft + textW, t, textLeft + textW + spaceRight_, t + textH));
				}
			} finally {
				g.PopOrigin ();
				g.SetColor (color);
			}
		}
	}
}
