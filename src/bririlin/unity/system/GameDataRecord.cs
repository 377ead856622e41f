using System;
using System.Collections.Generic;
using System.Text;

namespace bririlin.unity.system
{
	/// <summary>
	/// One player's record on the game server (a row of game data: values v0.., data blocks d0..,
	/// flags such as "ban"): what to read, what to write, and the values read back. Friend id 0 is
	/// the player's own record. On the wire (BririlinService.ConnectGameData*) a record is text:
	/// a head line "friendid\tnumber\tcreate", then one line per field: "key" to read it,
	/// "key\t=\tvalue" to set a number, "key\t+\texpression" to set it from an expression such as
	/// "v3+1", "key\t#\tbase64" to set a data block. An answer is one "key\tvalue" line per field
	/// read (data blocks in base64), with "friendid" and "number" among them.
	/// </summary>
	public class GameDataRecord
	{
		private int friendId_;
		private int number_;
		/// <summary>The server makes the record when it has none.</summary>
		private bool create_;
		private List<string> fields_ = new List<string>();
		private Dictionary<string, string> values_ = new Dictionary<string, string>();

		public GameDataRecord(int friendId, bool create) : this(friendId, 0, create)
		{
		}

		public GameDataRecord(int friendId, int number, bool create)
		{
			friendId_ = friendId;
			number_ = number;
			create_ = create;
		}

		/// <summary>Reads field <paramref name="key"/>.</summary>
		public void Add(string key)
		{
			fields_.Add(key);
		}

		public void Add(string key, long value)
		{
			fields_.Add(key + "\t=\t" + value);
		}

		/// <summary>Sets field <paramref name="key"/> from an expression of the record's fields, e.g. "v3+1".</summary>
		public void Add(string key, string expression)
		{
			fields_.Add(key + "\t+\t" + expression);
		}

		public void Add(string key, byte[] data)
		{
			fields_.Add(key + "\t#\t" + Convert.ToBase64String(data ?? new byte[0]));
		}

		public int GetFriendId()
		{
			return friendId_;
		}

		public int GetNumber()
		{
			return number_;
		}

		/// <summary>The number read for <paramref name="key"/>; 0 when none came.</summary>
		public long GetValue(string key)
		{
			string s;
			long v;
			return values_.TryGetValue(key, out s) && long.TryParse(s, out v) ? v : 0L;
		}

		/// <summary>The data block read for <paramref name="key"/>; null when none came.</summary>
		public byte[] GetData(string key)
		{
			string s;
			return values_.TryGetValue(key, out s) ? Convert.FromBase64String(s) : null;
		}

		public string GetString(string key)
		{
			string s;
			return values_.TryGetValue(key, out s) ? s : null;
		}

		/// <summary>The request text of this record.</summary>
		public string MakeRequest()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(friendId_).Append('\t').Append(number_).Append('\t').Append(create_ ? 1 : 0);
			foreach (string f in fields_) {
				sb.Append('\n').Append(f);
			}
			return sb.ToString();
		}

		/// <summary>A record of the values in an answer <paramref name="text"/>; the ids stay those asked for unless it names them.</summary>
		public GameDataRecord Parse(string text)
		{
			GameDataRecord r = new GameDataRecord(friendId_, number_, false);
			foreach (string line in text.Split('\n')) {
				int i = line.IndexOf('\t');
				if (i > 0) {
					r.values_[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r');
				}
			}
			if (r.values_.ContainsKey("friendid")) {
				r.friendId_ = (int)r.GetValue("friendid");
			}
			if (r.values_.ContainsKey("number")) {
				r.number_ = (int)r.GetValue("number");
			}
			return r;
		}
	}
}
