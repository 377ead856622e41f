using java.io;
using java.util;
using bririlin.unity.util;

namespace system.install
{
	/// <summary>
	/// The install bonuses (medals for installing the maker's other applications) already
	/// received, by the id the game server gives them (install_bonus.php, see InstallForm), kept
	/// in the system save.
	/// </summary>
	public class MyInstall
	{
		private static MyInstall instance_;
		private Vector<string> received_ = new Vector<string>();

		private MyInstall()
		{
		}

		public static MyInstall GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyInstall();
			}
			return instance_;
		}

		public void Init()
		{
			received_ = new Vector<string>();
		}

		public bool IsReceived(string id)
		{
			return 0 <= received_.IndexOf(id);
		}

		public void SetReceived(string id)
		{
			if (!IsReceived(id))
			{
				received_.Add(id);
			}
		}

		public void Load(byte[] data)
		{
			Init();
			if (data == null || data.Length == 0)
			{
				return;
			}
			ByteArrayInputStream stream = new ByteArrayInputStream(data);
			try
			{
				int num = StreamUtil.ReadInt(stream);
				for (int i = 0; i < num; i++)
				{
					received_.Add(StreamUtil.ReadString(stream));
				}
			}
			finally
			{
				stream.Close();
			}
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, received_.Size());
			for (int i = 0; i < received_.Size(); i++)
			{
				StreamUtil.WriteString(os, received_.ElementAt(i));
			}
			return os.ToByteArray();
		}

		/// <summary>Bonuses belong to the device, not to a game: a new game keeps them.</summary>
		public void NewGame(bool take)
		{
		}

		public void LoadGame(byte[] data)
		{
		}

		public byte[] WriteGame()
		{
			return new byte[0];
		}
	}
}
