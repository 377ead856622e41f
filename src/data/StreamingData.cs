using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace data
{
	/// <summary>
	/// The banned-word list that name entry checks, read once at start from the shipped data
	/// (StreamingAssets/banword.txt, UTF-8, one word a line; blank lines are skipped).
	/// </summary>
	public class StreamingData
	{
		public const string BAN_WORD_FILE = "banword.txt";

		private static StreamingData instance_;

		private List<string> banWords_ = new List<string>();

		public static StreamingData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new StreamingData();
			}
			return instance_;
		}

		/// <summary>Coroutine: loads the list; without the file the list stays empty.</summary>
		public IEnumerator LoadBanWordData()
		{
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, BAN_WORD_FILE);
			List<string> words = new List<string>();
			if (System.IO.File.Exists(path))
			{
				foreach (string line in System.IO.File.ReadAllLines(path, System.Text.Encoding.UTF8))
				{
					string w = line.Trim();
					if (0 < w.Length)
					{
						words.Add(w);
					}
				}
			}
			banWords_ = words;
			yield return null;
		}

		/// <summary>Whether name contains a banned word (letter case ignored).</summary>
		public bool CheckIfHaveBanWord(string name)
		{
			if (name == null)
			{
				return false;
			}
			foreach (string w in banWords_)
			{
				if (name.IndexOf(w, System.StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
