using java.io;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.util;

namespace system.friend.ui
{
	/// <summary>
	/// The player's friends on the game server: the friend list and the requests, the player's
	/// registration (name, open to search) and the friend bonus. The server scripts answer lines
	/// of Friend ("id|urlEncodedName|state|minute|updated"): get_friend_list.php,
	/// search_friend.php, random_friend.php; regist_friend.php, apply_friend.php,
	/// accept_friend.php and delete_friend.php take the ids and answer nothing.
	/// </summary>
	public abstract class FriendData
	{
		protected static FriendData instance_;

		public int FRIEND_MAX = 10;
		public string INTRODUCTION_SUBJECT = string.Empty;
		public string INTRODUCTION_TEXT = string.Empty;
		public string INTRODUCTION_APPLY_SUBJECT = string.Empty;
		public string INTRODUCTION_APPLY_TEXT = string.Empty;
		public int PLAY_BONUS_INTERVAL_MINUTE;
		public int PLAY_BONUS_MAX;
		public int PLAY_NEW_FRIEND_BONUS;

		/// <summary>Friends (Friend, state STATE_FRIEND).</summary>
		public Vector friendList_ = new Vector();
		/// <summary>Requests from others waiting for an answer (Friend, state STATE_APPLY).</summary>
		public Vector applyList_ = new Vector();
		/// <summary>The player's registration: strs[0] name; ints[0] 1 once sent to the server, ints[1] 1 when open to search.</summary>
		public FriendSave friSave_ = new FriendSave();

		public static FriendData GetInstance()
		{
			return instance_;
		}

		public virtual void Init()
		{
			friSave_ = new FriendSave();
			friendList_ = new Vector();
			applyList_ = new Vector();
		}

		/// <summary>Medals for friend play (a new friend gives PLAY_NEW_FRIEND_BONUS).</summary>
		public virtual void PlayBonus(int value)
		{
		}

		/// <summary>The player has a name to register under.</summary>
		public bool CheckRegistFriend()
		{
			return 0 < SecureString.ToString(friSave_.strs[0]).Length;
		}

		public string GetFriendName()
		{
			return SecureString.ToString(friSave_.strs[0]);
		}

		/// <summary>The form the system menu opens: the registration first, else the friend list.</summary>
		public FormBase GetCurrentForm()
		{
			return new system.form.FriendForm(CheckRegistFriend() ? 1 : 0);
		}

		/// <summary>Registers the player on the server under <paramref name="name"/>, open to search when <paramref name="open"/> is 1.</summary>
		public void CgiRegistFriend(string name, int open)
		{
			Connect("regist_friend.php", "name", name, "open", "" + open);
			friSave_.strs[0] = new SecureString(name);
			friSave_.ints[0] = new SecureInt(1);
			friSave_.ints[1] = new SecureInt(open);
		}

		/// <summary>Everyone related to the player: friends, requests to and from the player.</summary>
		public virtual Vector CgiGetFriendList()
		{
			return ParseFriends(Connect("get_friend_list.php"));
		}

		/// <summary>The player of <paramref name="friendId"/>, or null.</summary>
		public Friend CgiSearchFriend(string friendId)
		{
			Vector v = ParseFriends(Connect("search_friend.php", "friendid", friendId));
			return v.Size() == 0 ? null : (Friend)v.ElementAt(0);
		}

		public void CgiApplyFriend(string friendId)
		{
			Connect("apply_friend.php", "friendid", friendId);
		}

		public void CgiAcceptFriend(string friendId)
		{
			Connect("accept_friend.php", "friendid", friendId);
		}

		public void CgiDeleteFriend(string friendId)
		{
			Connect("delete_friend.php", "friendid", friendId);
		}

		/// <summary>
		/// Fetches the list: friends into friendList_ (at most FRIEND_MAX), requests into
		/// applyList_. Each friend not in the list before gives the new-friend bonus.
		/// </summary>
		public void RefreshFriendList()
		{
			Vector all = CgiGetFriendList();
			Vector friends = new Vector();
			Vector applies = new Vector();
			int bonus = 0;
			for (int i = 0; i < all.Size(); i++)
			{
				Friend f = (Friend)all.ElementAt(i);
				if (f.state_.Get() == Friend.STATE_FRIEND && friends.Size() < FRIEND_MAX)
				{
					friends.AddElement(f);
					if (IndexOf(friendList_, f) < 0)
					{
						bonus += PLAY_NEW_FRIEND_BONUS;
					}
				}
				else if (f.state_.Get() == Friend.STATE_APPLY)
				{
					applies.AddElement(f);
				}
			}
			friendList_ = friends;
			applyList_ = applies;
			if (0 < bonus)
			{
				PlayBonus(bonus);
				// Saved at once with the list: paid at the start, before a slot is loaded, the medals
				// would otherwise be reloaded from the system save by the slot's load.
				system.BririlinService.GetInstance().Save();
			}
		}

		/// <summary>Asks the server to send requests to random players open to search, up to FRIEND_MAX.</summary>
		public void UpdateRandomFriend()
		{
			try
			{
				int num = FRIEND_MAX - friendList_.Size();
				if (0 < num)
				{
					Connect("random_friend.php", "num", "" + num);
				}
			}
			catch (System.Exception e)
			{
				if (Config.PRINT)
				{
					Log.Info(e);
				}
			}
		}

		public virtual void Load(byte[] data)
		{
			Init();
			if (data == null || data.Length == 0)
			{
				return;
			}
			ByteArrayInputStream stream = new ByteArrayInputStream(data);
			try
			{
				friSave_.Deserialize(stream);
				friendList_ = ReadList(stream);
				applyList_ = ReadList(stream);
			}
			finally
			{
				stream.Close();
			}
		}

		public virtual byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			friSave_.Serialize(os);
			WriteList(os, friendList_);
			WriteList(os, applyList_);
			return os.ToByteArray();
		}

		/// <summary>Friends belong to the system save; a new game keeps them.</summary>
		public virtual void NewGame(bool take)
		{
		}

		public virtual void LoadGame(byte[] data)
		{
		}

		public virtual byte[] WriteGame()
		{
			return new byte[0];
		}

		private static int IndexOf(Vector list, Friend f)
		{
			for (int i = 0; i < list.Size(); i++)
			{
				if (SecureString.ToString(((Friend)list.ElementAt(i)).friendId_) == SecureString.ToString(f.friendId_))
				{
					return i;
				}
			}
			return -1;
		}

		private static Vector ParseFriends(byte[] data)
		{
			Vector v = new Vector();
			string[] lines = StringUtil.Split(System.Text.Encoding.UTF8.GetString(data ?? new byte[0]), "\n", true);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (0 < line.Length)
				{
					v.AddElement(new Friend(line));
				}
			}
			return v;
		}

		private static void WriteList(OutputStream os, Vector list)
		{
			StreamUtil.WriteInt(os, list.Size());
			for (int i = 0; i < list.Size(); i++)
			{
				((Friend)list.ElementAt(i)).Serialize(os);
			}
		}

		private static Vector ReadList(InputStream stream)
		{
			Vector list = new Vector();
			int num = StreamUtil.ReadInt(stream);
			for (int i = 0; i < num; i++)
			{
				Friend f = new Friend();
				f.Deserialize(stream);
				list.AddElement(f);
			}
			return list;
		}

		/// <summary>Calls server script <paramref name="cgi"/> with the key/value pairs given.</summary>
		private static byte[] Connect(string cgi, params string[] pairs)
		{
			system.BririlinService service = system.BririlinService.GetInstance();
			string url = cgi;
			for (int i = 0; i + 1 < pairs.Length; i += 2)
			{
				url += (i == 0 ? "?" : "&") + bririlin.unity.system.BririlinBase.MakeQuery(pairs[i], pairs[i + 1]).Substring(1);
			}
			return Http.Connect(service.MakeUrl(url), null, true);
		}
	}

	/// <summary>The player's friend registration as FriendData saves it.</summary>
	public class FriendSave
	{
		public SecureString[] strs = { new SecureString(string.Empty) };
		public SecureInt[] ints = { new SecureInt(0), new SecureInt(1) };

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteString(os, SecureString.ToString(strs[0]));
			StreamUtil.WriteInt(os, ints[0].Get());
			StreamUtil.WriteInt(os, ints[1].Get());
		}

		public void Deserialize(InputStream stream)
		{
			strs[0] = new SecureString(StreamUtil.ReadString(stream));
			ints[0] = new SecureInt(StreamUtil.ReadInt(stream));
			ints[1] = new SecureInt(StreamUtil.ReadInt(stream));
		}
	}
}
