using System;
using System.Collections.Generic;
using System.Text;
using bririlin.unity.util;

namespace bririlin.unity.ui
{
	/// <summary>
	/// One resource set: images, sprite animations (Seb) and sounds, read from a resource record.
	/// <para>A record is a zip (read with JarInflater) of UTF-8 text lists; empty lines and lines
	/// starting with '#' are skipped, columns are tab-separated:</para>
	/// <list type="bullet">
	/// <item>image list (default "img.inf"): one image per line, its index the line's order:
	/// <c>name \t width \t height</c>. No pixels: each image is a blank of that size.</item>
	/// <item>seb list (default "seb.inf"): one frame per line, <c>sebIndex \t row;row;…</c>, a row
	/// being 10 comma-separated ints (see Seb); a seb's frames are its lines in order. An index
	/// with no line stays null.</item>
	/// <item>sound list (default "sound.inf"): one sound per line: <c>name \t milliseconds</c>.</item>
	/// </list>
	/// A list that the archive lacks leaves an empty array. Load's flags: 1 reads the seb and
	/// sound lists, 2 makes the images (3 both). Record name bits: 1 names the images and 2 the
	/// sounds after the list's name column; otherwise they are named by index.
	/// </summary>
	public class ResourceManager
	{
		private const string DEFAULT_IMG = "img.inf";
		private const string DEFAULT_SEB = "seb.inf";
		private const string DEFAULT_SOUND = "sound.inf";

		public Image[] img;
		public Seb[] seb;
		public SoundBase[] sound;

		private string imgList_;
		private string sebList_;
		private string soundList_;
		private int recordNameBits_ = -1;

		/// <summary>The image, seb and sound list names (null: the default); the other four lists are not used by this game.</summary>
		public ResourceManager(string imgList, string sebList, string soundList, string list4, string list5, string list6, string list7)
		{
			imgList_ = imgList ?? DEFAULT_IMG;
			sebList_ = sebList ?? DEFAULT_SEB;
			soundList_ = soundList ?? DEFAULT_SOUND;
			img = new Image[0];
			seb = new Seb[0];
			sound = new SoundBase[0];
		}

		public ResourceManager SetRecordNameBits(int bits)
		{
			recordNameBits_ = bits;
			return this;
		}

		public void Load(byte[] data, int flags)
		{
			JarInflater jar = new JarInflater(data);
			try
			{
				if ((flags & 2) != 0)
				{
					List<Image> images = new List<Image>();
					foreach (string[] col in ReadList(jar, imgList_))
					{
						Image image = new Image(int.Parse(col[1]), int.Parse(col[2]));
						image.SetName((recordNameBits_ & 1) != 0 ? col[0] : images.Count.ToString());
						images.Add(image);
					}
					img = images.ToArray();
				}
				if ((flags & 1) != 0)
				{
					seb = ReadSebs(ReadList(jar, sebList_));
					List<SoundBase> sounds = new List<SoundBase>();
					foreach (string[] col in ReadList(jar, soundList_))
					{
						sounds.Add(new SoundBase((recordNameBits_ & 2) != 0 ? col[0] : sounds.Count.ToString(), int.Parse(col[1])));
					}
					sound = sounds.ToArray();
				}
			}
			finally
			{
				jar.Close();
			}
		}

		private static List<string[]> ReadList(JarInflater jar, string name)
		{
			List<string[]> list = new List<string[]>();
			byte[] bytes = jar.GetData(name);
			if (bytes == null)
			{
				return list;
			}
			foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				string s = line.TrimEnd('\r');
				if (s.Length == 0 || s[0] == '#')
				{
					continue;
				}
				list.Add(s.Split('\t'));
			}
			return list;
		}

		private static Seb[] ReadSebs(List<string[]> lines)
		{
			List<List<int[][]>> sebs = new List<List<int[][]>>();
			foreach (string[] col in lines)
			{
				int index = int.Parse(col[0]);
				while (sebs.Count <= index)
				{
					sebs.Add(null);
				}
				string[] rows = col.Length < 2 || col[1].Length == 0 ? new string[0] : col[1].Split(';');
				int[][] frame = new int[rows.Length][];
				for (int i = 0; i < rows.Length; i++)
				{
					string[] v = rows[i].Split(',');
					frame[i] = new int[10];
					for (int j = 0; j < v.Length && j < 10; j++)
					{
						frame[i][j] = int.Parse(v[j].Trim());
					}
				}
				(sebs[index] ?? (sebs[index] = new List<int[][]>())).Add(frame);
			}
			Seb[] result = new Seb[sebs.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = sebs[i] == null ? null : new Seb(sebs[i].ToArray());
			}
			return result;
		}

		/// <summary>Frees the images and stops the sounds; Load may be called again afterwards.</summary>
		public void Dispose()
		{
			foreach (Image i in img)
			{
				if (i != null)
				{
					i.Dispose();
				}
			}
			foreach (SoundBase s in sound)
			{
				s.Stop();
			}
			img = new Image[0];
			seb = new Seb[0];
			sound = new SoundBase[0];
		}

		/// <summary>Draws seb 0's current frame.</summary>
		public void DrawSeb(Graphics g, float x, float y)
		{
			DrawSeb(g, x, y, 0);
		}

		/// <summary>Draws the seb's current frame.</summary>
		public void DrawSeb(Graphics g, float x, float y, int sebIndex)
		{
			seb[sebIndex].Draw(g, x, y, img, -1);
		}

		public void DrawSeb(Graphics g, float x, float y, int sebIndex, int frame)
		{
			seb[sebIndex].Draw(g, x, y, img, frame);
		}

		/// <summary>Draws one row of a frame.</summary>
		public void DrawSeb(Graphics g, float x, float y, int sebIndex, int frame, int spriteIndex)
		{
			Seb.DrawSprite(g, x, y, img, seb[sebIndex].GetSprite(frame, spriteIndex));
		}
	}
}
