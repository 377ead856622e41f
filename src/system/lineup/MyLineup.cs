using bririlin.unity.util;

namespace system.lineup
{
	/// <summary>
	/// The maker's other applications as the game server last listed them (lineup.php), kept in
	/// the system save.
	/// </summary>
	public class MyLineup
	{
		private static MyLineup instance_;
		private byte[] data_ = new byte[0];

		private MyLineup()
		{
		}

		public static MyLineup GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyLineup();
			}
			return instance_;
		}

		public void Init()
		{
			data_ = new byte[0];
		}

		public void Load(byte[] data)
		{
			data_ = data ?? new byte[0];
		}

		public byte[] Write()
		{
			return data_;
		}
	}
}
