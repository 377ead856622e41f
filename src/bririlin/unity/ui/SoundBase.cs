using UnityEngine;
using bririlin.unity.sound;

namespace bririlin.unity.ui
{
	/// <summary>
	/// One sound of a resource set: a named clip of a given length, played on a SoundPlayer channel.
	/// </summary>
	public class SoundBase : SoundAdapter
	{
		private string name_;
		private AudioClip clip_;
		/// <summary>The channel it was last played on (set by SoundPlayer.Play), or -1.</summary>
		internal int channel_ = -1;

		public SoundBase(string name, int lengthMillis)
		{
			name_ = name;
			clip_ = AudioClip.Create(name, lengthMillis, 1, 1000, false);
		}

		public string GetName()
		{
			return name_;
		}

		internal AudioClip GetClip()
		{
			return clip_;
		}

		public override int GetState()
		{
			if (channel_ < 0)
			{
				return NONE;
			}
			return UnitySoundManager.GetInstance().GetChannel(channel_).GetState(clip_);
		}

		/// <summary>Stops the sound if it is the one its channel plays.</summary>
		public override void Stop()
		{
			if (channel_ >= 0 && UnitySoundManager.GetInstance().GetChannel(channel_).GetState(clip_) == PLAYING)
			{
				SoundPlayer.GetInstance().Stop(channel_);
			}
		}
	}
}
