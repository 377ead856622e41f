/*
 * Holds one friend entry in SecureString/SecureInt wrappers. It can be built empty, from separate
 * fields, or from a pipe-separated record given as bytes or a string, and it is written and read
 * in a fixed binary order. The field and record constructors make sure the name ends with "\b",
 * while Deserialize keeps the name as stored. The state default is 1, and the STATE_ constants
 * list the values 1 to 3.
 */
using java.lang;
using java.io;
using java.net;
using bririlin.unity.system;
using bririlin.unity.util;
using cfg;

namespace system.friend.ui
{
	public class Friend
	{
		public Friend()
		{
			// friendId_ stays null and the state defaults to 1; the record constructor relies on
			// these defaults.
			this.friendId_ = null;
			this.name_ = SecureString.ValueOf(string.Empty);
			this.state_ = new SecureInt(1);
			this.minute_ = new SecureInt(0);
			this.updated_ = new SecureInt(0);
		}

		public Friend(string friendId, string name, int state, int minute, int updated)
		{
			this.friendId_ = SecureString.ValueOf(friendId);
			this.name_ = SecureString.ValueOf(name);
			this.state_ = new SecureInt(state);
			this.minute_ = new SecureInt(minute);
			this.updated_ = new SecureInt(updated);
			// "\b" is appended only when absent, so it never doubles.
			if (!this.name_.EndsWith("\b"))
			{
				this.name_ = SecureString.ValueOf(this.name_.ToString() + "\b");
			}
		}

		public Friend(byte[] src) : this(JString.New(src))
		{
		}

		/// <summary>
		/// The record is "id|url-encoded name|state|minute|updated", and missing trailing fields
		/// keep the defaults from this(). For example, "abc|x%20y|3" gives id abc, name "x y\b",
		/// state 3, minute 0 and updated 0.
		/// </summary>
		public Friend(string src) : this()
		{
			string[] array = StringUtil.Split(src, "|");
			if (0 < array.Length)
			{
				this.friendId_ = new SecureString(array[0]);
			}
			if (1 < array.Length)
			{
				this.name_ = new SecureString(URLDecoder.Decode(array[1]));
			}
			if (2 < array.Length)
			{
				this.state_ = new SecureInt((int)JInteger.ValueOf(array[2]));
			}
			if (3 < array.Length)
			{
				this.minute_ = new SecureInt((int)JInteger.ValueOf(array[3]));
			}
			if (4 < array.Length)
			{
				this.updated_ = new SecureInt((int)JInteger.ValueOf(array[4]));
			}
			if (!this.name_.EndsWith("\b"))
			{
				this.name_ = new SecureString(this.name_.ToString() + "\b");
			}
		}

		/// <summary>
		/// Writes id, state, minute, updated, name; Deserialize must read them in the same order.
		/// </summary>
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteString(os, SecureString.ToString(this.friendId_));
			StreamUtil.WriteInt(os, this.state_.Get());
			StreamUtil.WriteInt(os, this.minute_.Get());
			StreamUtil.WriteInt(os, this.updated_.Get());
			StreamUtil.WriteString(os, SecureString.ToString(this.name_));
		}

		public void Deserialize(InputStream stream)
		{
			this.friendId_ = new SecureString(StreamUtil.ReadString(stream));
			this.state_ = new SecureInt(StreamUtil.ReadInt(stream));
			this.minute_ = new SecureInt(StreamUtil.ReadInt(stream));
			this.updated_ = new SecureInt(StreamUtil.ReadInt(stream));
			this.name_ = new SecureString(StreamUtil.ReadString(stream));
		}

		public sbyte effectiveData_ = 1;

		public SecureString friendId_;

		public SecureString name_;

		public SecureInt state_ = new SecureInt();

		public SecureInt minute_ = new SecureInt();

		public SecureInt updated_ = new SecureInt();

		public const int STATE_APPLY = 1;

		public const int STATE_APPLY_WAIT = 2;

		public const int STATE_FRIEND = 3;
	}
}
