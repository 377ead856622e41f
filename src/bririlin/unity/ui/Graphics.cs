using System.Collections.Generic;
using System.Text;
using UnityEngine;
using bririlin.unity.graphics;
using bririlin.unity.util;

namespace bririlin.unity.ui
{
	/// <summary>
	/// Draws rectangles, lines, strings and images in game pixels through Unity's GUI. A point goes
	/// through the origin, then the matrix, then the screen mapping the canvas sets for the frame;
	/// drawing is cut to the clip. Colours are 0xRRGGBB ints (GetColorOfRGB); the render mode sets
	/// the alpha.
	/// </summary>
	public class Graphics
	{
		/// <summary>Anchors: where (x, y) lies on the text or box. 0 is LEFT | TOP.</summary>
		public const int LEFT = 1;
		public const int HCENTER = 2;
		public const int RIGHT = 4;
		public const int TOP = 8;
		public const int BOTTOM = 16;
		public const int VCENTER = 32;

		/// <summary>Flip modes for images.</summary>
		public const int NONE = 0;
		public const int FLIP_H = 1;
		public const int FLIP_V = 2;

		/// <summary>x' = a·x + c·y + tx, y' = b·x + d·y + ty.</summary>
		private sealed class Affine
		{
			public float a_ = 1f, b_, c_, d_ = 1f, tx_, ty_;
		}

		private float screenX_, screenY_, screenScale_ = 1f;
		private Affine matrix_ = new Affine ();
		private readonly Stack<Affine> matrixStack_ = new Stack<Affine> ();
		private int originX_, originY_;
		private readonly Stack<int[]> originStack_ = new Stack<int[]> ();
		private Rect? clip_;
		private readonly Stack<Rect?> clipStack_ = new Stack<Rect?> ();
		private int color_;
		private Font font_ = new Font ();
		private readonly Stack<Font> fontStack_ = new Stack<Font> ();
		private int flip_;
		private int renderMode_;
		private int renderSrc_ = 255;
		private int renderDst_;
		private bool linear_;
		private bool glRender_;

		/// <summary>The shader every drawing goes through, and its render queue (transparent).</summary>
		private static readonly Shader SHADER = Shader.Find ("Sprites/Default");
		private const int RENDER_QUEUE = 3000;

		/// <summary>Sets where game pixel (0, 0) lies on the screen and how many screen pixels a
		/// game pixel takes.</summary>
		internal void SetScreen (float x, float y, float scale)
		{
			screenX_ = x;
			screenY_ = y;
			screenScale_ = scale;
		}

		/// <summary>Back to the start state: no origin, matrix or clip, black, plain font.</summary>
		public void Reset ()
		{
			matrix_ = new Affine ();
			matrixStack_.Clear ();
			originX_ = originY_ = 0;
			originStack_.Clear ();
			clip_ = null;
			clipStack_.Clear ();
			color_ = 0;
			font_ = new Font ();
			fontStack_.Clear ();
			flip_ = NONE;
			SetRenderMode ();
		}

		#region Colour

		public static int GetColorOfRGB (int r, int g, int b)
		{
			return unchecked((int)0xFF000000) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
		}

		public void SetColor (int color)
		{
			color_ = color;
		}

		public void SetColor (int r, int g, int b)
		{
			color_ = GetColorOfRGB (r, g, b);
		}

		public int GetColor ()
		{
			return color_;
		}

		/// <summary>Whether translucent rectangles can be drawn; always here.</summary>
		public static bool CheckAlphaRectEnable ()
		{
			return true;
		}

		/// <summary>
		/// How the next drawings blend: the alpha is src/255 (mode 1 blends with the screen by
		/// dst/255; mode 0 with src 255 is plain drawing).
		/// </summary>
		public void SetRenderMode (int mode, int src, int dst)
		{
			renderMode_ = mode;
			renderSrc_ = src;
			renderDst_ = dst;
		}

		public void SetRenderMode (int mode, int alpha)
		{
			SetRenderMode (mode, alpha, 255 - alpha);
		}

		/// <summary>Plain drawing again.</summary>
		public void SetRenderMode ()
		{
			SetRenderMode (0, 255, 0);
		}

		public void SetFlipMode (int flip)
		{
			flip_ = flip;
		}

		/// <summary>Smooth (true) or blocky image scaling.</summary>
		public void LinearFilter (bool linear)
		{
			linear_ = linear;
		}

		public bool IsLinearFilter ()
		{
			return linear_;
		}

		/// <summary>Brackets drawing that goes straight to the GPU; nothing differs here.</summary>
		public void BeginGLRender (bool enable)
		{
			glRender_ = enable;
		}

		public void EndGLRender (bool enable)
		{
			glRender_ = enable;
		}

		private UnityEngine.Color UnityColor (int rgb)
		{
			float alpha = Mathf.Clamp01 (renderSrc_ / 255f);
			return new UnityEngine.Color (((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, alpha);
		}

		#endregion

		#region Origin, matrix and clip

		public void SetOrigin (int x, int y)
		{
			originX_ = x;
			originY_ = y;
		}

		public int GetOriginX ()
		{
			return originX_;
		}

		public int GetOriginY ()
		{
			return originY_;
		}

		/// <summary>Keeps the origin, then moves it by (x, y) (or sets it, when relative is false).</summary>
		public void PushOrigin (int x, int y, bool relative)
		{
			originStack_.Push (new int[] { originX_, originY_ });
			if (relative) {
				SetOrigin (originX_ + x, originY_ + y);
			} else {
				SetOrigin (x, y);
			}
		}

		public void PopOrigin ()
		{
			if (originStack_.Count > 0) {
				int[] o = originStack_.Pop ();
				SetOrigin (o [0], o [1]);
			}
		}

		/// <summary>Puts the origin where the 240 x 240 layout sits centred in the game view.</summary>
		public void SetCenterOrigin ()
		{
			int[] viewport = IApplication.GetCurrentApp ().GetViewport ();
			SetOrigin ((viewport [0] - 240) / 2, (viewport [1] - 240) / 2);
		}

		/// <summary>Keeps the matrix, then applies m before it.</summary>
		public void PushMatrix (Matrix m)
		{
			matrixStack_.Push (matrix_);
			matrix_ = Compose (matrix_, ToAffine (m));
		}

		/// <summary>The transform that applies m, then outer.</summary>
		private static Affine Compose (Affine outer, Affine m)
		{
			Affine r = new Affine ();
			r.a_ = outer.a_ * m.a_ + outer.c_ * m.b_;
			r.b_ = outer.b_ * m.a_ + outer.d_ * m.b_;
			r.c_ = outer.a_ * m.c_ + outer.c_ * m.d_;
			r.d_ = outer.b_ * m.c_ + outer.d_ * m.d_;
			r.tx_ = outer.a_ * m.tx_ + outer.c_ * m.ty_ + outer.tx_;
			r.ty_ = outer.b_ * m.tx_ + outer.d_ * m.ty_ + outer.ty_;
			return r;
		}

		public void PopMatrix ()
		{
			if (matrixStack_.Count > 0) {
				matrix_ = matrixStack_.Pop ();
			}
		}

		public void SetMatrix (Matrix m)
		{
			matrix_ = ToAffine (m);
		}

		/// <summary>The matrix, copied into m (a new one when m is null).</summary>
		public Matrix GetMatrix (Matrix m)
		{
			if (m == null) {
				m = new Matrix ();
			}
			m.SetValues (new float[] { matrix_.a_, matrix_.c_, matrix_.tx_, matrix_.b_, matrix_.d_, matrix_.ty_, 0f, 0f, 1f });
			return m;
		}

		private static Affine ToAffine (Matrix m)
		{
			float[] v = new float[9];
			m.GetValues (v);
			Affine r = new Affine ();
			r.a_ = v [0];
			r.c_ = v [1];
			r.tx_ = v [2];
			r.b_ = v [3];
			r.d_ = v [4];
			r.ty_ = v [5];
			return r;
		}

		/// <summary>
		/// Turns (x, y), given in the current origin's coordinates, into the matrix's local ones
		/// and clears the origin, so that drawing at (x, y) lands where (x, y) was;
		/// EndLocalCoordination brings the origin back.
		/// </summary>
		public void BeginLocalCoordination (ref int x, ref int y)
		{
			originStack_.Push (new int[] { originX_, originY_ });
			float px = x + originX_ - matrix_.tx_;
			float py = y + originY_ - matrix_.ty_;
			float det = matrix_.a_ * matrix_.d_ - matrix_.b_ * matrix_.c_;
			if (det != 0f) {
				x = (int)((matrix_.d_ * px - matrix_.c_ * py) / det);
				y = (int)((-matrix_.b_ * px + matrix_.a_ * py) / det);
			}
			SetOrigin (0, 0);
		}

		public void EndLocalCoordination ()
		{
			PopOrigin ();
		}

		/// <summary>Drawing is cut to (x, y, w, h).</summary>
		public void SetClip (float x, float y, float w, float h)
		{
			clip_ = ToScreen (x, y, w, h);
		}

		public void ClearClip ()
		{
			clip_ = null;
		}

		/// <summary>Cuts the clip down to (x, y, w, h).</summary>
		public void ClipRect (float x, float y, float w, float h)
		{
			clip_ = Intersect (clip_, ToScreen (x, y, w, h));
		}

		/// <summary>With push, the clip is kept first (PopClip brings it back).</summary>
		public void ClipRect (float x, float y, float w, float h, bool push)
		{
			if (push) {
				clipStack_.Push (clip_);
			}
			ClipRect (x, y, w, h);
		}

		/// <summary>Keeps the clip, then cuts it down to (x, y, w, h).</summary>
		public void PushClip (float x, float y, float w, float h)
		{
			ClipRect (x, y, w, h, true);
		}

		public void PopClip ()
		{
			if (clipStack_.Count > 0) {
				clip_ = clipStack_.Pop ();
			}
		}

		/// <summary>The clip (the whole screen when none is set) in the origin's coordinates.</summary>
		public int GetClipX ()
		{
			return (int)ClipArea ().x;
		}

		public int GetClipY ()
		{
			return (int)ClipArea ().y;
		}

		public int GetClipWidth ()
		{
			return (int)ClipArea ().width;
		}

		public int GetClipHeight ()
		{
			return (int)ClipArea ().height;
		}

		/// <summary>The clip taken back through the screen mapping, the matrix and the origin.</summary>
		private Rect ClipArea ()
		{
			Rect c = clip_ ?? new Rect (0f, 0f, Screen.width, Screen.height);
			float a = matrix_.a_ * screenScale_, b = matrix_.b_ * screenScale_;
			float cc = matrix_.c_ * screenScale_, d = matrix_.d_ * screenScale_;
			float tx = screenX_ + matrix_.tx_ * screenScale_, ty = screenY_ + matrix_.ty_ * screenScale_;
			float det = a * d - b * cc;
			if (det == 0f) {
				return new Rect (0f, 0f, 0f, 0f);
			}
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector2 p in new Vector2[] { new Vector2 (c.xMin, c.yMin), new Vector2 (c.xMax, c.yMin), new Vector2 (c.xMin, c.yMax), new Vector2 (c.xMax, c.yMax) }) {
				float px = p.x - tx, py = p.y - ty;
				float gx = (d * px - cc * py) / det - originX_;
				float gy = (-b * px + a * py) / det - originY_;
				x0 = System.Math.Min (x0, gx);
				y0 = System.Math.Min (y0, gy);
				x1 = System.Math.Max (x1, gx);
				y1 = System.Math.Max (y1, gy);
			}
			return new Rect (x0, y0, x1 - x0, y1 - y0);
		}

		private static Rect Intersect (Rect? a, Rect b)
		{
			if (a == null) {
				return b;
			}
			Rect r = a.Value;
			float x0 = System.Math.Max (r.xMin, b.xMin), y0 = System.Math.Max (r.yMin, b.yMin);
			float x1 = System.Math.Min (r.xMax, b.xMax), y1 = System.Math.Min (r.yMax, b.yMax);
			return new Rect (x0, y0, System.Math.Max (0f, x1 - x0), System.Math.Max (0f, y1 - y0));
		}

		/// <summary>(x, y, w, h) in game pixels as a screen rectangle (w or h negative when mirrored).</summary>
		private Rect ToScreen (float x, float y, float w, float h)
		{
			float px = x + originX_, py = y + originY_;
			float sx = screenX_ + (matrix_.a_ * px + matrix_.c_ * py + matrix_.tx_) * screenScale_;
			float sy = screenY_ + (matrix_.b_ * px + matrix_.d_ * py + matrix_.ty_) * screenScale_;
			float sw = (matrix_.a_ * w + matrix_.c_ * h) * screenScale_;
			float sh = (matrix_.b_ * w + matrix_.d_ * h) * screenScale_;
			if (sw < 0f) {
				sx += sw;
				sw = -sw;
			}
			if (sh < 0f) {
				sy += sh;
				sh = -sh;
			}
			return new Rect (sx, sy, sw, sh);
		}

		/// <summary>r cut to the clip; null when nothing of it shows.</summary>
		private Rect? Visible (Rect r)
		{
			Rect v = Intersect (clip_, r);
			if (v.width <= 0f || v.height <= 0f) {
				return null;
			}
			return v;
		}

		#endregion

		#region Shapes

		public void FillRect (float x, float y, float w, float h)
		{
			Rect? r = Visible (ToScreen (x, y, w, h));
			if (r != null) {
				LogDrawCall (null);
				GUI.color = UnityColor (color_);
				GUI.DrawTexture (r.Value, Texture2D.whiteTexture);
			}
		}

		/// <summary>The outline of the box from (x, y) to (x + w, y + h).</summary>
		public void DrawRect (float x, float y, float w, float h)
		{
			DrawLine (x, y, x + w, y);
			DrawLine (x + w, y, x + w, y + h);
			DrawLine (x + w, y + h, x, y + h);
			DrawLine (x, y + h, x, y);
		}

		public void DrawLine (float x0, float y0, float x1, float y1)
		{
			DrawLine (x0, y0, x1, y1, 1f);
		}

		/// <summary>A line of the given width (in game pixels; the record keeps only its ends).</summary>
		public void DrawLine (float x0, float y0, float x1, float y1, float width)
		{
			Rect r = ToScreen (x0, y0, 0f, 0f);
			Rect e = ToScreen (x1, y1, 0f, 0f);
			Rect box = new Rect (System.Math.Min (r.x, e.x), System.Math.Min (r.y, e.y), System.Math.Abs (e.x - r.x) + 1f, System.Math.Abs (e.y - r.y) + 1f);
			if (Visible (box) == null) {
				return;
			}
			GL.Begin (GL.LINES);
			GL.Color (UnityColor (color_));
			GL.Vertex3 (r.x, r.y, 0f);
			GL.Vertex3 (e.x, e.y, 0f);
			GL.End ();
		}

		#endregion

		#region Strings

		public Font GetFont ()
		{
			return font_;
		}

		/// <summary>The font for text in format lf (its size, outside Japanese); the current font
		/// when lf is null or keeps the size.</summary>
		public Font GetFont (TextFormat lf)
		{
			if (lf == null || lf.GetFont () == -1 || Language.Japanese ()) {
				return font_;
			}
			return new Font (lf.GetFont ());
		}

		public void SetFont (Font font)
		{
			font_ = font;
		}

		/// <summary>Keeps the font, then uses one of the given size.</summary>
		public void PushFont (int size)
		{
			fontStack_.Push (font_);
			font_ = new Font (size);
		}

		public void PopFont ()
		{
			if (fontStack_.Count > 0) {
				font_ = fontStack_.Pop ();
			}
		}

		/// <summary>The top left of a w by h box whose anchor point is (x, y).</summary>
		public static int[] GetAnchorPosition (int x, int y, int w, int h, int anchor)
		{
			if ((anchor & HCENTER) != 0) {
				x -= w / 2;
			} else if ((anchor & RIGHT) != 0) {
				x -= w;
			}
			if ((anchor & VCENTER) != 0) {
				y -= h / 2;
			} else if ((anchor & BOTTOM) != 0) {
				y -= h;
			}
			return new int[] { x, y };
		}

		public void DrawString (string str, float x, float y)
		{
			DrawString (str, x, y, 0);
		}

		/// <summary>str in the current colour and font, anchored at (x, y); "\n" starts a line.</summary>
		public void DrawString (string str, float x, float y, int anchor)
		{
			DrawText (font_, str, x, y, anchor, color_, false);
		}

		public void DrawString (long num, float x, float y, int anchor)
		{
			DrawString (num.ToString (), x, y, anchor);
		}

		public void DrawString (TextFormat lf, string str, float x, float y)
		{
			DrawString (lf, str, x, y, 0);
		}

		/// <summary>str laid out by format lf (size, offset and anchor; outside Japanese only).</summary>
		public void DrawString (TextFormat lf, string str, float x, float y, int anchor)
		{
			Font font = Format (lf, ref x, ref y, ref anchor);
			DrawText (font, str, x, y, anchor, color_, false);
		}

		public void DrawString2 (string str, float x, float y)
		{
			DrawString2 (str, x, y, 0);
		}

		/// <summary>Like DrawString, with markup: &lt;co=r,g,b&gt;…&lt;/co&gt; colours a part,
		/// &lt;br&gt; starts a line.</summary>
		public void DrawString2 (string str, float x, float y, int anchor)
		{
			DrawText (font_, str, x, y, anchor, color_, true);
		}

		public void DrawString2 (TextFormat lf, string str, float x, float y)
		{
			DrawString2 (lf, str, x, y, 0);
		}

		public void DrawString2 (TextFormat lf, string str, float x, float y, int anchor)
		{
			Font font = Format (lf, ref x, ref y, ref anchor);
			DrawText (font, str, x, y, anchor, color_, true);
		}

		public void DrawStringBold (string str, float x, float y, int color)
		{
			DrawStringBold (str, x, y, color, 0);
		}

		/// <summary>str in color, edged in the current colour (the edge is not in the frame record).</summary>
		public void DrawStringBold (string str, float x, float y, int color, int anchor)
		{
			DrawText (font_, str, x, y, anchor, color, false);
		}

		public void DrawStringBold (TextFormat lf, string str, float x, float y, int color)
		{
			DrawStringBold (lf, str, x, y, color, 0);
		}

		public void DrawStringBold (TextFormat lf, string str, float x, float y, int color, int anchor)
		{
			Font font = Format (lf, ref x, ref y, ref anchor);
			DrawText (font, str, x, y, anchor, color, false);
		}

		public void DrawCommaNum (long value, float x, float y, int anchor, int comma, int bold)
		{
			DrawCommaNum (value, x, y, anchor, comma, bold, 0);
		}

		/// <summary>
		/// value at (x, y) by anchor, with a comma every three digits when comma is not 0; bold
		/// edges it, shadow first draws it in black one pixel down and right.
		/// </summary>
		public void DrawCommaNum (long value, float x, float y, int anchor, int comma, int bold, int shadow)
		{
			string text = comma != 0 ? value.ToString ("#,0", System.Globalization.CultureInfo.InvariantCulture) : value.ToString ();
			if (shadow != 0) {
				int color = color_;
				color_ = 0;
				DrawString (text, x + 1, y + 1, anchor);
				color_ = color;
			}
			if (bold != 0) {
				DrawStringBold (text, x, y, color_, anchor);
			} else {
				DrawString (text, x, y, anchor);
			}
		}

		private Font Format (TextFormat lf, ref float x, ref float y, ref int anchor)
		{
			Font font = GetFont (lf);
			if (lf != null && !Language.Japanese ()) {
				x = lf.GetX (x);
				y = lf.GetY (y);
				anchor = lf.GetAnchor (anchor);
			}
			return font;
		}

		/// <summary>Splits str (with markup when markup) into lines of coloured runs.</summary>
		internal static List<List<KeyValuePair<string, int>>> Runs (string str, int color, bool markup)
		{
			List<List<KeyValuePair<string, int>>> lines = new List<List<KeyValuePair<string, int>>> ();
			List<KeyValuePair<string, int>> line = new List<KeyValuePair<string, int>> ();
			lines.Add (line);
			Stack<int> colors = new Stack<int> ();
			StringBuilder run = new StringBuilder ();
			for (int i = 0; i < (str ?? "").Length; i++) {
				char ch = str [i];
				int close = markup && ch == '<' ? str.IndexOf ('>', i) : -1;
				if (ch != '\n' && close < 0) {
					run.Append (ch);
					continue;
				}
				if (run.Length > 0) {
					line.Add (new KeyValuePair<string, int> (run.ToString (), color));
					run.Clear ();
				}
				if (ch == '\n') {
					lines.Add (line = new List<KeyValuePair<string, int>> ());
					continue;
				}
				string tag = str.Substring (i + 1, close - i - 1);
				i = close;
				if (tag == "br") {
					lines.Add (line = new List<KeyValuePair<string, int>> ());
				} else if (tag.StartsWith ("co=")) {
					string[] rgb = tag.Substring (3).Split (',');
					colors.Push (color);
					color = rgb.Length < 3 ? color : GetColorOfRGB (int.Parse (rgb [0]), int.Parse (rgb [1]), int.Parse (rgb [2]));
				} else if (tag == "/co" && colors.Count > 0) {
					color = colors.Pop ();
				}
			}
			if (run.Length > 0) {
				line.Add (new KeyValuePair<string, int> (run.ToString (), color));
			}
			return lines;
		}

		private void DrawText (Font font, string str, float x, float y, int anchor, int color, bool markup)
		{
			List<List<KeyValuePair<string, int>>> lines = Runs (str, color, markup);
			int h = font.GetHeight ();
			int[] pos = GetAnchorPosition ((int)x, (int)y, 0, h * lines.Count, anchor & (VCENTER | BOTTOM));
			float top = pos [1] + (y - (int)y);
			foreach (List<KeyValuePair<string, int>> line in lines) {
				int w = 0;
				foreach (KeyValuePair<string, int> run in line) {
					w += font.StringWidth (run.Key);
				}
				float left = GetAnchorPosition ((int)x, 0, w, 0, anchor & (HCENTER | RIGHT)) [0] + (x - (int)x);
				foreach (KeyValuePair<string, int> run in line) {
					DrawRun (font, run.Key, left, top, run.Value);
					left += font.StringWidth (run.Key);
				}
				top += h;
			}
		}

		/// <summary>One run of text, its box's top left at (x, y).</summary>
		internal void DrawRun (Font font, string text, float x, float y, int color)
		{
			Rect r = ToScreen (x, y, font.StringWidth (text), font.GetHeight ());
			if (Visible (r) == null) {
				return;
			}
			LogDrawCall (null);
			GUIStyle style = new GUIStyle ();
			style.fontSize = (int)(font.GetSize () * screenScale_ * System.Math.Abs (matrix_.d_) + 0.5f);
			GUI.color = UnityColor (color);
			GUI.Label (r, text, style);
		}

		#endregion

		#region Images

		/// <summary>The whole image with its top left at (x, y).</summary>
		public void DrawImage (Image image, float x, float y)
		{
			if (image == null) {
				return;
			}
			DrawScaledImage (image, x, y, image.GetWidth (), image.GetHeight (), 0, 0, image.GetWidth (), image.GetHeight ());
		}

		/// <summary>The part (sx, sy, sw, sh) of image with its top left at (x, y).</summary>
		public void DrawImage (Image image, float x, float y, float sx, float sy, float sw, float sh)
		{
			DrawScaledImage (image, x, y, sw, sh, sx, sy, sw, sh);
		}

		/// <summary>The part (sx, sy, sw, sh) of image stretched over (dx, dy, dw, dh), in the
		/// flip mode. An offscreen's image is rendered there first.</summary>
		public void DrawScaledImage (Image image, float dx, float dy, float dw, float dh, float sx, float sy, float sw, float sh)
		{
			if (image == null || sw == 0f || sh == 0f) {
				return;
			}
			Offscreen offscreen = image.GetOffscreen ();
			if (offscreen != null) {
				// What the offscreen draws is recorded where its image shows.
				offscreen.Render (this, dx - sx * dw / sw, dy - sy * dh / sh, dw / sw, dh / sh, dx, dy, dw, dh);
				return;
			}
			Rect r = ToScreen (dx, dy, dw, dh);
			Rect? v = Visible (r);
			if (v == null) {
				return;
			}
			// The texture coordinates of the visible part (Unity's start at the bottom left).
			float iw = image.GetWidth (), ih = image.GetHeight ();
			float u0 = (sx + (v.Value.x - r.x) / r.width * sw) / iw;
			float u1 = (sx + (v.Value.xMax - r.x) / r.width * sw) / iw;
			float t0 = (sy + (v.Value.y - r.y) / r.height * sh) / ih;
			float t1 = (sy + (v.Value.yMax - r.y) / r.height * sh) / ih;
			Rect uv = new Rect (u0, 1f - t1, u1 - u0, t1 - t0);
			Rect dest = v.Value;
			if ((flip_ & FLIP_H) != 0) {
				dest = new Rect (dest.xMax, dest.y, -dest.width, dest.height);
			}
			if ((flip_ & FLIP_V) != 0) {
				dest = new Rect (dest.x, dest.yMax, dest.width, -dest.height);
			}
			LogDrawCall (image);
			image.GetTexture ().filterMode = linear_ ? FilterMode.Bilinear : FilterMode.Point;
			GUI.color = UnityColor (0xFFFFFF);
			GUI.DrawTextureWithTexCoords (dest, image.GetTexture (), uv);
		}

		/// <summary>Counts a draw call of image (null: plain colour) while the log counts them.</summary>
		private static void LogDrawCall (Image image)
		{
			if (Log.IsLoggingDrawCall) {
				Log.AddLogDrawCall (new Material (SHADER, image, RENDER_QUEUE));
			}
		}

		/// <summary>Runs draw with the graphics state kept and then brought back: game pixel
		/// (0, 0) at (x, y), scaled by (scaleX, scaleY), cut to (cx, cy, cw, ch).</summary>
		internal void Isolated (float x, float y, float scaleX, float scaleY, float cx, float cy, float cw, float ch, System.Action draw)
		{
			Affine matrix = matrix_;
			int ox = originX_, oy = originY_;
			Rect? clip = clip_;
			int color = color_;
			Font font = font_;
			int flip = flip_, mode = renderMode_, src = renderSrc_, dst = renderDst_;
			try {
				ClipRect (cx, cy, cw, ch);
				Affine m = new Affine ();
				m.a_ = scaleX;
				m.d_ = scaleY;
				m.tx_ = x + originX_;
				m.ty_ = y + originY_;
				matrix_ = Compose (matrix_, m);
				originX_ = originY_ = 0;
				flip_ = NONE;
				draw ();
			} finally {
				matrix_ = matrix;
				originX_ = ox;
				originY_ = oy;
				clip_ = clip;
				color_ = color;
				font_ = font;
				flip_ = flip;
				SetRenderMode (mode, src, dst);
			}
		}

		#endregion
	}
}
