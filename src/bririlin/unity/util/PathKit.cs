namespace bririlin.unity.util
{
	/// <summary>Paths of the game's folders.</summary>
	public class PathKit
	{
		private PathKit()
		{
		}

		/// <summary>Creates the folder of <paramref name="path"/>: the path itself when it ends in "/", else its parent.</summary>
		public static void CreateDirIfNotExists(string path)
		{
			string dir = System.IO.Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir)) {
				System.IO.Directory.CreateDirectory(dir);
			}
		}

		/// <summary>The path of <paramref name="name"/> plus <paramref name="ext"/> in the shipped data.</summary>
		public static string GetStreamingPathByExt(string name, string ext)
		{
			return System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, name + ext);
		}
	}
}
