using UnityEngine;

namespace bririlin.unity.sound
{
	/// <summary>
	/// Owns one Unity AudioSource per sound channel, on a game object that outlives scene loads.
	/// </summary>
	public class UnitySoundManager
	{
		private const int CHANNEL_NUM = 4;

		private static UnitySoundManager instance_;

		private UnityChannelSE[] channels_;

		private UnitySoundManager()
		{
			GameObject obj = new GameObject("sound");
			Object.DontDestroyOnLoad(obj);
			channels_ = new UnityChannelSE[CHANNEL_NUM];
			for (int i = 0; i < CHANNEL_NUM; i++)
			{
				channels_[i] = new UnityChannelSE(obj.AddComponent<AudioSource>());
			}
		}

		public static UnitySoundManager GetInstance()
		{
			return instance_ ?? (instance_ = new UnitySoundManager());
		}

		public UnityChannelSE GetChannel(int channel)
		{
			return channels_[channel];
		}
	}
}
