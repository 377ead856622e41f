using System.Collections.Generic;
using UnityEngine;

namespace system.notification
{
	/// <summary>
	/// Values brought in by notifications the player opened the game from (e.g. a gift "medal_10"),
	/// waiting for the game screen to take them (GameForm.UpdateNotifyValue). The platform side
	/// leaves them tab-separated in PlayerPrefs "_notify_values".
	/// </summary>
	public class MyNotify
	{
		private const string PREFS_KEY = "_notify_values";
		private static MyNotify instance_;
		private List<string> values_ = new List<string>();

		private MyNotify()
		{
			string s = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
			foreach (string v in s.Split('\t'))
			{
				if (0 < v.Length)
				{
					values_.Add(v);
				}
			}
		}

		public static MyNotify GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyNotify();
			}
			return instance_;
		}

		public int GetValuesNum()
		{
			return values_.Count;
		}

		public string GetValue(int index)
		{
			return values_[index];
		}

		/// <summary>Removes the values at <paramref name="indexes"/>, so they are not taken again.</summary>
		public void RemoveValues(int[] indexes)
		{
			List<int> list = new List<int>(indexes);
			list.Sort();
			for (int i = list.Count - 1; i >= 0; i--)
			{
				values_.RemoveAt(list[i]);
			}
			PlayerPrefs.SetString(PREFS_KEY, string.Join("\t", values_));
			PlayerPrefs.Save();
		}
	}
}
