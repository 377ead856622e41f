using System;
using System.Collections.Generic;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.io;

namespace ext.util
{
	/// <summary>
	/// The game's helpers: arrays on streams, random numbers and ratios, bits, math, time strings
	/// and drawing (numbers, meters, bars, fills). The parts that need the game's data are in
	/// Lib_Setup.cs. Colours are 0xRRGGBB ints; alphas 0 (clear) to 255; ratios percentages.
	/// </summary>
	public static partial class Lib
	{
		/// <summary>The four neighbour steps {dx, dy}: up, right, down, left.</summary>
		public static readonly int[][] DIR_LIST = new int[][] { new int[] { 0, -1 }, new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { -1, 0 } };

		private static readonly java.util.JRandom random_ = new java.util.JRandom();
		private static readonly Stack<KeyValuePair<string, long>> samples_ = new Stack<KeyValuePair<string, long>>();

		// ---------------------------------------------------------------- arrays on streams
		// An array is its length then its items; a null array is length -1.

		private static void WriteArray<T>(OutputStream os, T[] a, Action<T> write)
		{
			StreamUtil.WriteInt(os, a == null ? -1 : a.Length);
			for (int i = 0; a != null && i < a.Length; i++)
			{
				write(a[i]);
			}
		}

		private static T[] ReadArray<T>(InputStream @is, Func<T> read)
		{
			int n = StreamUtil.ReadInt(@is);
			if (n < 0)
			{
				return null;
			}
			T[] a = new T[n];
			for (int i = 0; i < n; i++)
			{
				a[i] = read();
			}
			return a;
		}

		public static void WriteIntArray(OutputStream os, int[] a)
		{
			WriteArray(os, a, v => StreamUtil.WriteInt(os, v));
		}

		public static int[] ReadIntArray(InputStream @is)
		{
			return ReadArray(@is, () => StreamUtil.ReadInt(@is));
		}

		/// <summary>Same layout as WriteIntArray; read back with ReadIntArrayLength.</summary>
		public static void WriteIntArrayLength(OutputStream os, int[] a)
		{
			WriteIntArray(os, a);
		}

		/// <summary>Reads an int array into a copy of def: a shorter saved array keeps def's tail, a longer one is cut to def's length.</summary>
		public static int[] ReadIntArrayLength(InputStream @is, int[] def)
		{
			int[] a = GetCopyIntArray(def);
			int[] saved = ReadIntArray(@is);
			if (saved != null)
			{
				Array.Copy(saved, a, Math.Min(saved.Length, a.Length));
			}
			return a;
		}

		public static void WriteIntDoubleArray(OutputStream os, int[][] a)
		{
			WriteArray(os, a, v => WriteIntArray(os, v));
		}

		public static int[][] ReadIntDoubleArray(InputStream @is)
		{
			return ReadArray(@is, () => ReadIntArray(@is));
		}

		public static void WriteLongArray(OutputStream os, long[] a)
		{
			WriteArray(os, a, v => StreamUtil.WriteLong(os, v));
		}

		public static long[] ReadLongArray(InputStream @is)
		{
			return ReadArray(@is, () => StreamUtil.ReadLong(@is));
		}

		public static void WriteLongDoubleArray(OutputStream os, long[][] a)
		{
			WriteArray(os, a, v => WriteLongArray(os, v));
		}

		public static long[][] ReadLongDoubleArray(InputStream @is)
		{
			return ReadArray(@is, () => ReadLongArray(@is));
		}

		/// <summary>ExInt values are written as plain ints.</summary>
		public static void WriteExIntArray(OutputStream os, ExInt[] a)
		{
			WriteArray(os, a, v => StreamUtil.WriteInt(os, v.Get()));
		}

		public static ExInt[] ReadExIntArray(InputStream @is)
		{
			return ReadArray(@is, () => new ExInt(StreamUtil.ReadInt(@is)));
		}

		public static void WriteExLongArray(OutputStream os, ExLong[] a)
		{
			WriteArray(os, a, v => StreamUtil.WriteLong(os, v.Get()));
		}

		public static ExLong[] ReadExLongArray(InputStream @is)
		{
			return ReadArray(@is, () => new ExLong(StreamUtil.ReadLong(@is)));
		}

		public static void WriteByteArray(OutputStream os, byte[] a)
		{
			WriteArray(os, a, v => StreamUtil.WriteByte(os, (int)v));
		}

		public static byte[] ReadByteArray(InputStream @is)
		{
			return ReadArray(@is, () => (byte)StreamUtil.ReadByte(@is));
		}

		// ---------------------------------------------------------------- arrays

		/// <summary>True when index is inside the array (false for null).</summary>
		public static bool CheckLength(Array a, int index)
		{
			return a != null && 0 <= index && index < a.Length;
		}

		public static bool CheckLength(java.util.Vector v, int index)
		{
			return v != null && 0 <= index && index < v.Size();
		}

		/// <summary>True when a[y][x] exists.</summary>
		public static bool CheckLength<T>(T[][] a, int x, int y)
		{
			return CheckLength(a, y) && CheckLength(a[y], x);
		}

		public static int[] GetCopyIntArray(int[] a)
		{
			return a == null ? null : (int[])a.Clone();
		}

		public static int[] ArrayCopy(int[] a)
		{
			return GetCopyIntArray(a);
		}

		/// <summary>Pages needed for num items at perPage a page; at least 1.</summary>
		public static int GetPageMax(int num, int perPage)
		{
			return Math.Max(1, (num + perPage - 1) / perPage);
		}

		// ---------------------------------------------------------------- random and ratios

		/// <summary>0 to n-1 (0 when n is not positive).</summary>
		public static int Random(int n)
		{
			return n <= 0 ? 0 : random_.NextInt(n);
		}

		/// <summary>min to max, both included.</summary>
		public static int GetRand(int min, int max)
		{
			if (max < min)
			{
				int t = min;
				min = max;
				max = t;
			}
			return min + Random(max - min + 1);
		}

		/// <summary>0 to n-1 in random order.</summary>
		public static int[] GetRandTable(int n)
		{
			int[] table = new int[n];
			for (int i = 0; i < n; i++)
			{
				table[i] = i;
			}
			for (int i = n - 1; i > 0; i--)
			{
				int j = Random(i + 1);
				int t = table[i];
				table[i] = table[j];
				table[j] = t;
			}
			return table;
		}

		/// <summary>value times a random percentage from minPercent to maxPercent.</summary>
		public static int GetRatioValue(int value, int minPercent, int maxPercent)
		{
			return (int)((long)value * GetRand(minPercent, maxPercent) / 100);
		}

		/// <summary>value as a percentage of max (0 when max is not positive).</summary>
		public static int GetRatio(int value, int max)
		{
			return GetRatio((long)value, (long)max);
		}

		public static int GetRatio(long value, long max)
		{
			return max <= 0 ? 0 : (int)(value * 100 / max);
		}

		public static int GetRatio(double value, double max)
		{
			return GetRatio(value, max, 100);
		}

		/// <summary>value as a share of max counted in scale steps (0 when max is not positive).</summary>
		public static int GetRatio(double value, double max, int scale)
		{
			return max <= 0 ? 0 : (int)(value * scale / max);
		}

		// ---------------------------------------------------------------- bits and math

		public static bool BitCheck(int value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public static int BitON(int value, int bit)
		{
			return value | (1 << bit);
		}

		public static int BitOFF(int value, int bit)
		{
			return value & ~(1 << bit);
		}

		public static int Abs(int v)
		{
			return v < 0 ? -v : v;
		}

		/// <summary>Sine of an angle in degrees.</summary>
		public static float Sin(float degree)
		{
			return (float)Math.Sin(degree * Math.PI / 180.0);
		}

		/// <summary>Cosine of an angle in degrees.</summary>
		public static float Cos(float degree)
		{
			return (float)Math.Cos(degree * Math.PI / 180.0);
		}

		/// <summary>Distance between two points.</summary>
		public static int Length(int x1, int y1, int x2, int y2)
		{
			return (int)Length((float)x1, (float)y1, (float)x2, (float)y2);
		}

		public static long Length(long x1, long y1, long x2, long y2)
		{
			return (long)Math.Sqrt((double)((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)));
		}

		public static float Length(float x1, float y1, float x2, float y2)
		{
			return (float)Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
		}

		/// <summary>The point at t (0 to 4096) on the quadratic Bezier from start through control to end.</summary>
		public static int Bezier(long start, long control, long end, long t)
		{
			return bririlin.unity.graph.Graph.Bezier((int)start, 0, (int)control, 0, (int)end, 0, (int)t, null)[0];
		}

		/// <summary>Digits of the number, without its sign.</summary>
		public static int GetNumWidth(long num)
		{
			return Math.Abs(num).ToString().Length;
		}

		// ---------------------------------------------------------------- strings

		/// <summary>"h:mm:ss" of a count of seconds.</summary>
		public static string GetTimeStr(long sec)
		{
			return (sec / 3600) + ":" + (sec / 60 % 60).ToString("00") + ":" + (sec % 60).ToString("00");
		}

		/// <summary>"yyyy/MM/dd HH:mm:ss" (local time) of milliseconds since 1970.</summary>
		public static string GetRealTimeStr(long millis)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime.ToString("yyyy/MM/dd HH:mm:ss");
		}

		public static string GetYesNoStr(bool yes)
		{
			return yes ? "YES" : "NO";
		}

		/// <summary>"YES" for a flag that is not 0.</summary>
		public static string GetYesNoStr(int flag)
		{
			return GetYesNoStr(flag != 0);
		}

		/// <summary>Width of str in the current font with the tag markers removed.</summary>
		public static int TagStringWidth(Graphics g, string str, string tag)
		{
			if (!string.IsNullOrEmpty(tag))
			{
				str = str.Replace(tag, string.Empty);
			}
			return g.GetFont().StringWidth(str);
		}

		// ---------------------------------------------------------------- system

		/// <summary>The answer of a script of the game's server (path and query after Config.URL_BASE); throws when it fails.</summary>
		public static byte[] ConnectPHP(string query)
		{
			return bririlin.unity.io.Http.Connect(Config.URL_BASE + query, null, true);
		}

		public static void Gc()
		{
			GC.Collect();
		}

		/// <summary>Lets the collector free every image no longer referenced.</summary>
		public static void AllUnuseImage()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		public static void Log(string text)
		{
			bririlin.unity.util.Log.Info(text);
		}

		/// <summary>Starts timing a named section; EndSample logs its time when Config.PRINT.</summary>
		public static void BeginSample(string name)
		{
			samples_.Push(new KeyValuePair<string, long>(name, DateTime.UtcNow.Ticks));
		}

		public static void EndSample()
		{
			if (samples_.Count == 0)
			{
				return;
			}
			KeyValuePair<string, long> s = samples_.Pop();
			if (Config.PRINT)
			{
				Log("sample " + s.Key + ": " + (DateTime.UtcNow.Ticks - s.Value) / 10000 + "ms");
			}
		}

		// ---------------------------------------------------------------- render modes and fills

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return Graphics.GetColorOfRGB(r, g, b);
		}

		/// <summary>Draws what follows with the alpha.</summary>
		public static void SetAlpha(Graphics g, int alpha)
		{
			g.SetRenderMode(1, alpha, 255 - alpha);
		}

		/// <summary>Draws what follows at half strength.</summary>
		public static void SetHalfDarkAlpha(Graphics g)
		{
			SetAlpha(g, 128);
		}

		/// <summary>Back to opaque drawing.</summary>
		public static void ClearAlpha(Graphics g)
		{
			g.SetRenderMode(0, 255, 0);
		}

		public static void FillAlpha(Graphics g, int color, float x, float y, float w, float h)
		{
			FillAlpha(g, true, color, x, y, w, h, 128);
		}

		public static void FillAlpha(Graphics g, int color, float x, float y, float w, float h, int alpha)
		{
			FillAlpha(g, true, color, x, y, w, h, alpha);
		}

		/// <summary>blend false fills opaque.</summary>
		public static void FillAlpha(Graphics g, bool blend, int color, float x, float y, float w, float h)
		{
			FillAlpha(g, blend, color, x, y, w, h, 128);
		}

		public static void FillAlpha(Graphics g, bool blend, int color, float x, float y, float w, float h, int alpha)
		{
			if (blend)
			{
				SetAlpha(g, alpha);
			}
			g.SetColor(color);
			g.FillRect(x, y, w, h);
			if (blend)
			{
				ClearAlpha(g);
			}
		}

		/// <summary>Left-to-right gradient from color1 to color2 in bands step pixels wide.</summary>
		public static void FillGradationRectU(Graphics g, float x, float y, float w, float h, int color1, int color2, int step)
		{
			for (float i = 0; i < w; i += step)
			{
				g.SetColor(MixColor(color1, color2, i, w));
				g.FillRect(x + i, y, Math.Min(step, w - i), h);
			}
		}

		/// <summary>Top-to-bottom gradient from color1 to color2 in bands step pixels high.</summary>
		public static void FillGradationRectV(Graphics g, float x, float y, float w, float h, int color1, int color2, int step)
		{
			for (float i = 0; i < h; i += step)
			{
				g.SetColor(MixColor(color1, color2, i, h));
				g.FillRect(x, y + i, w, Math.Min(step, h - i));
			}
		}

		private static int MixColor(int c1, int c2, float pos, float len)
		{
			float t = len <= 0 ? 0 : pos / len;
			int r = (int)(((c1 >> 16) & 255) + (((c2 >> 16) & 255) - ((c1 >> 16) & 255)) * t);
			int gr = (int)(((c1 >> 8) & 255) + (((c2 >> 8) & 255) - ((c1 >> 8) & 255)) * t);
			int b = (int)((c1 & 255) + ((c2 & 255) - (c1 & 255)) * t);
			return (r << 16) | (gr << 8) | b;
		}

		/// <summary>A dashed horizontal line from x1 to x2 at y, dashes and gaps step long.</summary>
		public static void DrawBrokenLine(Graphics g, int x1, int y, int x2, int step)
		{
			for (int x = x1; x < x2; x += step * 2)
			{
				g.DrawLine(x, y, Math.Min(x + step, x2), y);
			}
		}

		/// <summary>The part of the rectangle inside the current clip as {x, y, w, h}, or null when none is.</summary>
		public static int[] ClipArea(Graphics g, int x, int y, int w, int h)
		{
			int l = Math.Max(x, g.GetClipX());
			int t = Math.Max(y, g.GetClipY());
			int r = Math.Min(x + w, g.GetClipX() + g.GetClipWidth());
			int b = Math.Min(y + h, g.GetClipY() + g.GetClipHeight());
			if (r <= l || b <= t)
			{
				return null;
			}
			return new int[] { l, t, r - l, b - t };
		}

		/// <summary>Moves the origin so that a 240×240 screen is centred in the game view.</summary>
		public static void SetCenterOrigin(Graphics g)
		{
			int[] viewport = IApplication.GetCurrentApp().GetViewport();
			g.SetOrigin((viewport[0] - 240) / 2, (viewport[1] - 240) / 2);
		}

		/// <summary>Darkens the whole game view: frame 0 clear to frame frames black.</summary>
		public static void FillFade(Graphics g, int frame, int frames)
		{
			int[] viewport = IApplication.GetCurrentApp().GetViewport();
			int ox = g.GetOriginX(), oy = g.GetOriginY();
			g.SetOrigin(0, 0);
			FillAlpha(g, 0, 0, 0, viewport[0], viewport[1], 255 * Math.Min(frame, frames) / Math.Max(1, frames));
			g.SetOrigin(ox, oy);
		}

		// ---------------------------------------------------------------- text and numbers

		public static void SetFontSize(Graphics g, Font font, int size)
		{
			font.SetSize(size, true);
			g.SetFont(font);
		}

		/// <summary>Draws markup text (see Graphics.DrawString2) whose &lt;br&gt; lines are space pixels further apart than the font's lines; the anchor places the whole block.</summary>
		public static void DrawString2(Graphics g, string str, int x, int y, int anchor, int space)
		{
			string[] lines = str.Split(new string[] { "<br>" }, StringSplitOptions.None);
			int step = g.GetFont().GetHeight() + space;
			int height = lines.Length * step - space;
			float top = (anchor & Graphics.VCENTER) != 0 ? y - height / 2 : (anchor & Graphics.BOTTOM) != 0 ? y - height : y;
			for (int i = 0; i < lines.Length; i++)
			{
				g.DrawString2(lines[i], (float)x, top + i * step, anchor & ~(Graphics.VCENTER | Graphics.BOTTOM));
			}
		}

		/// <summary>
		/// Draws a number, with thousands commas when comma is 1, bold when bold is 1, with a dark
		/// shadow when shadow is 1 and a '+' before a positive number when plus is 1. Returns the
		/// drawn {x, y, w, h}.
		/// </summary>
		public static int[] DrawCommaNum(Graphics g, long num, float x, float y, int anchor, sbyte comma, sbyte bold, sbyte shadow = 0, sbyte plus = 0)
		{
			string s = (plus != 0 && num > 0 ? "+" : string.Empty) + (comma != 0 ? num.ToString("#,0") : num.ToString());
			int w = g.GetFont().StringWidth(s);
			int h = g.GetFont().GetHeight();
			int left = (int)x - ((anchor & Graphics.RIGHT) != 0 ? w : (anchor & Graphics.HCENTER) != 0 ? w / 2 : 0);
			if (shadow != 0)
			{
				int color = g.GetColor();
				g.SetColor(0);
				g.DrawString(s, x + 1, y + 1, anchor);
				g.SetColor(color);
			}
			if (bold != 0)
			{
				g.DrawStringBold(s, x, y, g.GetColor(), anchor);
			}
			else
			{
				g.DrawString(s, x, y, anchor);
			}
			return new int[] { left, (int)y, w, h };
		}

		/// <summary>A sum of money: the number with commas.</summary>
		public static int[] DrawMoney(Graphics g, long money, float x, float y, int anchor, sbyte bold)
		{
			return DrawCommaNum(g, money, x, y, anchor, 1, bold);
		}

		/// <summary>A number in the small (8) font size.</summary>
		public static void DrawMiniNum(Graphics g, long num, int x, int y, int anchor)
		{
			Font font = g.GetFont();
			int size = font.GetSize();
			SetFontSize(g, font, 8);
			g.DrawString(num.ToString(), (float)x, (float)y, anchor);
			SetFontSize(g, font, size);
		}

		// ---------------------------------------------------------------- sebs as bars and meters

		/// <summary>
		/// A meter: frame 0 of the seb is its frame, frame 1 its bar, drawn ratio percent of its
		/// width from the left. The last argument is not used by this game.
		/// </summary>
		public static void DrawMater(Graphics g, ResourceManager res, int seb, int x, int y, int ratio, int[] unused)
		{
			res.DrawSeb(g, x, y, seb, 0);
			DrawMaterBar(g, res, seb, x, y, ratio, 0);
		}

		/// <summary>A meter whose bar fills from the right.</summary>
		public static void DrawMaterReverse(Graphics g, ResourceManager res, int seb, int x, int y, int ratio)
		{
			res.DrawSeb(g, x, y, seb, 0);
			DrawMaterBar(g, res, seb, x, y, ratio, 1);
		}

		/// <summary>A meter whose bar fills from the bottom.</summary>
		public static void DrawMaterV(Graphics g, ResourceManager res, int seb, int x, int y, int ratio)
		{
			res.DrawSeb(g, x, y, seb, 0);
			DrawMaterBar(g, res, seb, x, y, ratio, 2);
		}

		private static void DrawMaterBar(Graphics g, ResourceManager res, int seb, int x, int y, int ratio, int dir)
		{
			ratio = Math.Max(0, Math.Min(100, ratio));
			foreach (int[] s in res.seb[seb].GetSprites(1))
			{
				if (s[1] < 0)
				{
					continue;
				}
				int w = dir == 2 ? s[4] : s[4] * ratio / 100;
				int h = dir == 2 ? s[5] * ratio / 100 : s[5];
				int sx = s[2] + (dir == 1 ? s[4] - w : 0);
				int sy = s[3] + (dir == 2 ? s[5] - h : 0);
				g.DrawImage(res.img[s[1]], (float)(x + s[6] + sx - s[2]), (float)(y + s[7] + sy - s[3]), sx, sy, w, h);
			}
		}

		public static void DrawWide(Graphics g, ResourceManager res, int seb, int x, int y, int width)
		{
			DrawWide(g, res, seb, x, y, width, Graphics.LEFT);
		}

		/// <summary>
		/// A bar width pixels wide from frame 0's rows: row 0 the left end, row 1 the middle
		/// (stretched), row 2 the right end. anchor Graphics.HCENTER centres it on x.
		/// </summary>
		public static void DrawWide(Graphics g, ResourceManager res, int seb, int x, int y, int width, int anchor)
		{
			int[][] rows = res.seb[seb].GetSprites(0);
			if ((anchor & Graphics.HCENTER) != 0)
			{
				x -= width / 2;
			}
			else if ((anchor & Graphics.RIGHT) != 0)
			{
				x -= width;
			}
			int[] l = rows[0], m = rows[1], r = rows[2];
			g.DrawImage(res.img[l[1]], (float)x, (float)(y + l[7]), l[2], l[3], l[4], l[5]);
			int mw = width - l[4] - r[4];
			if (mw > 0)
			{
				g.DrawScaledImage(res.img[m[1]], (float)(x + l[4]), (float)(y + m[7]), (float)mw, (float)m[5], m[2], m[3], m[4], m[5]);
			}
			g.DrawImage(res.img[r[1]], (float)(x + width - r[4]), (float)(y + r[7]), r[2], r[3], r[4], r[5]);
		}

		/// <summary>Repeats the seb's frame across width pixels from x, at the frame's bounding width.</summary>
		public static void DrawRepeat(Graphics g, ResourceManager res, int seb, int x, int y, int width)
		{
			int step = Math.Max(1, res.seb[seb].GetBoundingRect()[2]);
			for (int i = 0; i < width; i += step)
			{
				res.DrawSeb(g, x + i, y, seb, 0);
			}
		}

		public static void DrawScaleSeb(Graphics g, ResourceManager res, float x, float y, int seb, int frame, float scale)
		{
			DrawScaleSeb(g, res, x, y, seb, frame, scale, scale);
		}

		/// <summary>A frame of a seb scaled about the draw point (x, y).</summary>
		public static void DrawScaleSeb(Graphics g, ResourceManager res, float x, float y, int seb, int frame, float scaleX, float scaleY)
		{
			foreach (int[] s in res.seb[seb].GetSprites(frame))
			{
				if (s[1] < 0)
				{
					continue;
				}
				int flip = s[8] + s[9] * 2;
				if (flip != 0)
				{
					g.SetFlipMode(flip);
				}
				g.DrawScaledImage(res.img[s[1]], x + s[6] * scaleX, y + s[7] * scaleY, s[4] * scaleX, s[5] * scaleY, s[2], s[3], s[4], s[5]);
				if (flip != 0)
				{
					g.SetFlipMode(0);
				}
			}
		}
	}
}
