namespace bririlin.unity.ui
{
	/// <summary>
	/// Base of the application's data holder: SaveSystem and SaveGame write the saves through the
	/// subclass's OnSaveSystem and OnSaveGame.
	/// </summary>
	public abstract class SaveRecorder
	{
		private bool async_;

		/// <param name="async">true writes each save on a worker thread, false before returning.</param>
		protected SaveRecorder(bool async)
		{
			async_ = async;
		}

		public void SaveSystem()
		{
			Run(OnSaveSystem);
		}

		public void SaveGame()
		{
			SaveGame(false);
		}

		/// <summary>auto: the save is an automatic one rather than one the player asked for.</summary>
		public void SaveGame(bool auto)
		{
			Run(() => OnSaveGame(auto));
		}

		private void Run(System.Action save)
		{
			System.Action write = () => { lock (writing_) { save(); } };
			if (async_)
			{
				System.Threading.Tasks.Task.Run(write);
			}
			else
			{
				write();
			}
		}

		/// <summary>Held while a save is written, on whichever thread writes it.</summary>
		private static readonly object writing_ = new object();

		/// <summary>Returns once no save is being written (the app's end waits for one under way).</summary>
		public static void WaitForSaves()
		{
			lock (writing_)
			{
			}
		}

		public abstract void OnSaveSystem();

		public abstract void OnSaveGame(bool auto);
	}
}
