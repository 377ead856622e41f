namespace bririlin.unity.ui
{
	/// <summary>
	/// What every playable sound answers: its state, and stop.
	/// </summary>
	public abstract class SoundAdapter
	{
		/// <summary>Never played.</summary>
		public const int NONE = 0;
		public const int PLAYING = 1;
		/// <summary>Stopped, or played to its end.</summary>
		public const int STOPPED = 3;

		public abstract int GetState();

		public abstract void Stop();
	}
}
