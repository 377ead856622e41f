using UnityEngine;
using bririlin.unity.ui;

namespace bririlin.unity.sound
{
	/// <summary>
	/// One sound channel over a Unity AudioSource: one clip at a time, volume 0 to 255, mute.
	/// </summary>
	public class UnityChannelSE
	{
		private AudioSource source_;

		public UnityChannelSE(AudioSource source)
		{
			source_ = source;
		}

		/// <summary>Stops what plays and starts the clip.</summary>
		public void Play(AudioClip clip, bool loop)
		{
			source_.Stop();
			source_.clip = clip;
			source_.loop = loop;
			source_.Play();
		}

		public void Stop()
		{
			source_.Stop();
		}

		/// <summary>PLAYING while this channel holds the clip and it has not ended; else STOPPED.</summary>
		public int GetState(AudioClip clip)
		{
			if (source_.clip != clip)
			{
				return SoundAdapter.STOPPED;
			}
			return source_.isPlaying ? SoundAdapter.PLAYING : SoundAdapter.STOPPED;
		}

		public void SetVolume(int volume)
		{
			source_.volume = volume / 255f;
		}

		public void SetMute(bool mute)
		{
			source_.mute = mute;
		}
	}
}
