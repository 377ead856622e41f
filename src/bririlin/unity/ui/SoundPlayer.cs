using bririlin.unity.sound;

namespace bririlin.unity.ui
{
	/// <summary>
	/// Plays sounds on channels (BGM, SE) with a volume (0 to 255) and mute per channel.
	/// </summary>
	public class SoundPlayer
	{
		public const int BGM = 0;
		public const int SE = 1;

		private static SoundPlayer instance_;

		public static SoundPlayer GetInstance()
		{
			return instance_ ?? (instance_ = new SoundPlayer());
		}

		/// <summary>Plays the sound on the channel, in place of what the channel played.</summary>
		public void Play(SoundBase sound, int channel, bool loop)
		{
			sound.channel_ = channel;
			UnitySoundManager.GetInstance().GetChannel(channel).Play(sound.GetClip(), loop);
		}

		public void Stop(int channel)
		{
			UnitySoundManager.GetInstance().GetChannel(channel).Stop();
		}

		public void SetVolume(int channel, int volume)
		{
			UnitySoundManager.GetInstance().GetChannel(channel).SetVolume(volume);
		}

		public void SetMute(int channel, bool mute)
		{
			UnitySoundManager.GetInstance().GetChannel(channel).SetMute(mute);
		}
	}
}
