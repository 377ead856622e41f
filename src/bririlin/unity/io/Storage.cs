using System.IO;
using UnityEngine;

namespace bririlin.unity.io
{
	/// <summary>
	/// Files beside the record stores. Place 3 is the shipped data (Application.streamingAssetsPath);
	/// any other place is the folder named by Setup under Application.persistentDataPath.
	/// </summary>
	public class Storage
	{
		private const int PLACE_ASSETS = 3;

		private static string dir_ = string.Empty;
		private static int version_;
		private static int max_;

		private Storage()
		{
		}

		/// <summary>Sets the storage format version, the most files kept and the folder.</summary>
		public static void Setup(int version, int max, string dir)
		{
			version_ = version;
			max_ = max;
			dir_ = dir ?? string.Empty;
		}

		/// <summary>The bytes of file <paramref name="name"/> at <paramref name="place"/>; a missing file throws.
		/// A shipped archive (place 3) may ship as its folder (billing.dat as billing/), packed as the resource records are.</summary>
		public static byte[] Read(int place, bool external, string name)
		{
			string root = place == PLACE_ASSETS ? Application.streamingAssetsPath : Path.Combine(Application.persistentDataPath, dir_);
			if (place == PLACE_ASSETS && !System.IO.File.Exists(Path.Combine(root, name)))
			{
				return RecordStore.ReadResource(Path.GetFileNameWithoutExtension(name));
			}
			return System.IO.File.ReadAllBytes(Path.Combine(root, name));
		}
	}
}
