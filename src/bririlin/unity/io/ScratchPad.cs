using System.IO;
using UnityEngine;

namespace bririlin.unity.io
{
	/// <summary>Numbered scratch pads: pad n is the file "sp/n" under Application.persistentDataPath.</summary>
	public class ScratchPad
	{
		private ScratchPad()
		{
		}

		/// <summary>The size of pad <paramref name="pad"/> (0 when it does not exist).</summary>
		public static int GetSPSize(int pad)
		{
			string path = GetPath(pad);
			return System.IO.File.Exists(path) ? (int)new FileInfo(path).Length : 0;
		}

		public static byte[] ReadByteArray(int pad, int offset, int length)
		{
			byte[] all = System.IO.File.ReadAllBytes(GetPath(pad));
			byte[] b = new byte[length];
			System.Array.Copy(all, offset, b, 0, length);
			return b;
		}

		/// <summary>Writes <paramref name="data"/> at <paramref name="offset"/>; the pad ends after it.</summary>
		public static void WriteByteArray(int pad, int offset, byte[] data)
		{
			string path = GetPath(pad);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write)) {
				fs.SetLength(offset);
				fs.Seek(offset, SeekOrigin.Begin);
				fs.Write(data, 0, data.Length);
			}
		}

		private static string GetPath(int pad)
		{
			return Path.Combine(Application.persistentDataPath, "sp", pad.ToString());
		}
	}
}
