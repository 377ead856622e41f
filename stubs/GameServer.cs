// Stands in for the game's own server: the scripts under Config.URL_BASE that BririlinBase,
// BririlinService, FriendData, Lib.ConnectPHP, AppData (high scores) and SpForm (support) call.
// It is a plain HTTP listener on 127.0.0.1 at a free port, which keeps its records as files under
// one folder (users with their ids, friend relations and high scores; game-data records with their
// fields; migration and support-transfer blobs), so that players who run one after the other (two
// save folders) meet on it. Each answer is computed from what the players sent: the time from the
// clock, opponents, friends, rankings and campaign counts from the other players' records. Pay stays
// unpaid: payment.php refuses, get_market_purchase.php and install_bonus.php list nothing, and the
// purchase and counter reports are accepted and dropped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServerStandIn
{
	/// <summary>The game's server, started on a folder: Start, then its Url is the base of the scripts.</summary>
	public class GameServer : IDisposable
	{
		readonly string dir_;
		readonly int version_;
		readonly HttpListener listener_ = new HttpListener ();
		readonly Random random_ = new Random ();

		/// <summary>The server's base URL, ending in "/".</summary>
		public string Url { get; private set; }

		/// <summary>A refused request: the status and the reason phrase that the client reports.</summary>
		class Refusal : Exception
		{
			public readonly int Status;

			public Refusal (int status, string reason) : base (reason)
			{
				Status = status;
			}
		}

		GameServer (string dir, int version)
		{
			dir_ = dir;
			version_ = version;
		}

		/// <summary>
		/// Starts the server on folder dir (made when missing, kept between runs); version.php answers
		/// version, or the number in the folder's file "version" where one has been published there.
		/// </summary>
		public static GameServer Start (string dir, int version)
		{
			Directory.CreateDirectory (dir);
			GameServer server = new GameServer (dir, version);
			TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
			probe.Start ();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop ();
			server.Url = "http://127.0.0.1:" + port + "/";
			server.listener_.Prefixes.Add (server.Url);
			server.listener_.Start ();
			Thread thread = new Thread (server.Serve) { IsBackground = true };
			thread.Start ();
			return server;
		}

		public void Dispose ()
		{
			listener_.Close ();
		}

		/// <summary>Answers the requests one at a time, so that the records change in one order.</summary>
		void Serve ()
		{
			while (listener_.IsListening) {
				HttpListenerContext context;
				try {
					context = listener_.GetContext ();
				} catch (Exception) {
					return;
				}
				HttpListenerResponse res = context.Response;
				try {
					byte[] body = Answer (context.Request);
					res.StatusCode = 200;
					res.ContentLength64 = body.Length;
					res.OutputStream.Write (body, 0, body.Length);
				} catch (Refusal r) {
					res.StatusCode = r.Status;
					res.StatusDescription = r.Message;
				} catch (Exception e) {
					res.StatusCode = 500;
					res.StatusDescription = "Internal Server Error";
					Console.Error.WriteLine ("game server: " + e);
				}
				try {
					res.Close ();
				} catch (Exception) {
				}
			}
		}

		byte[] Answer (HttpListenerRequest req)
		{
			string raw = req.RawUrl;
			int mark = raw.IndexOf ('?');
			string script = (mark < 0 ? raw : raw.Substring (0, mark)).Trim ('/');
			var q = new Dictionary<string, string> ();
			foreach (string pair in (mark < 0 ? "" : raw.Substring (mark + 1)).Split ('&')) {
				int eq = pair.IndexOf ('=');
				if (eq > 0) {
					q [pair.Substring (0, eq)] = Uri.UnescapeDataString (pair.Substring (eq + 1).Replace ('+', ' '));
				}
			}
			byte[] post;
			using (MemoryStream ms = new MemoryStream ()) {
				req.InputStream.CopyTo (ms);
				post = ms.ToArray ();
			}
			switch (script) {
			case "get_time.php":
				return Text ("time\n" + DateTimeOffset.UtcNow.ToUnixTimeSeconds () + "\n" + TimeZoneInfo.Local.Id);
			case "version.php":
				string published = Path.Combine (dir_, "version");
				return Text (File.Exists (published) ? File.ReadAllText (published).Trim () : "" + version_);
			case "login.php":
				return Login (Arg (q, "uid"), Arg (q, "pid"));
			case "access_counter.php":
			case "mm.php":
			case "regist_market_purchase.php":
			case "payment_record.php":
			case "get_market_purchase.php":
			case "install_bonus.php":
				return new byte[0];
			case "payment.php":
				throw new Refusal (402, "Payment Required");
			case "sp.php":
				return Support (q, post);
			case "regist_score.php":
				return RegistScore (q);
			case "ranking.php":
				return ScoreRanking (q);
			case "migration_start.php":
				return MigrationStart (post);
			case "migration_read.php":
				return Migration (Arg (q, "code"), false);
			case "migration_complete.php":
				Migration (Arg (q, "code"), true);
				return new byte[0];
			case "migration_state.php":
				return Text (File.Exists (Blob ("migration", Arg (q, "code"), ".done")) ? "1" : "0");
			case "migration_cancel.php":
				File.Delete (Blob ("migration", Arg (q, "code"), ".bin"));
				return Text (File.Exists (Blob ("migration", Arg (q, "code"), ".done")) ? "1" : "0");
			}
			int me = Me (q);
			switch (script) {
			case "game_data.php":
				return GameData (me, post);
			case "game_data_search.php":
				return Search (q);
			case "game_data_ranking.php":
				return Ranking (q);
			case "regist_friend.php":
				Dictionary<string, string> user = User (me);
				user ["name"] = Arg (q, "name").Replace ("\n", "").Replace ("\t", "");
				user ["open"] = Arg (q, "open");
				Save (UserPath (me), user);
				return new byte[0];
			case "get_friend_list.php":
				return FriendList (me);
			case "search_friend.php":
				int found = Id (Arg (q, "friendid"));
				Dictionary<string, string> other = File.Exists (UserPath (found)) ? User (found) : null;
				if (other == null || found == me || Arg (other, "name") == "" || Arg (other, "open") != "1") {
					return new byte[0];
				}
				return Text (FriendLine (found, Relation (me, found)));
			case "apply_friend.php":
				Apply (me, Id (Arg (q, "friendid")));
				return new byte[0];
			case "accept_friend.php":
				int from = Id (Arg (q, "friendid"));
				if (Relation (me, from) != 1) {
					throw new Refusal (404, "No Request");
				}
				Relate (me, from, 3);
				Relate (from, me, 3);
				return new byte[0];
			case "delete_friend.php":
				int gone = Id (Arg (q, "friendid"));
				Relate (me, gone, 0);
				Relate (gone, me, 0);
				return new byte[0];
			case "random_friend.php":
				int num = Id (Arg (q, "num"));
				foreach (int id in UserIds ().Where (id => id != me && Relation (me, id) == 0 && Arg (User (id), "open") == "1" && Arg (User (id), "name") != "").OrderBy (id => random_.Next ()).Take (num)) {
					Apply (me, id);
				}
				return new byte[0];
			}
			throw new Refusal (404, "Not Found");
		}

		// ---- records: files of "key\tvalue" lines ----

		static Dictionary<string, string> Load (string path)
		{
			var d = new Dictionary<string, string> ();
			if (File.Exists (path)) {
				foreach (string line in File.ReadAllLines (path)) {
					int tab = line.IndexOf ('\t');
					if (tab > 0) {
						d [line.Substring (0, tab)] = line.Substring (tab + 1);
					}
				}
			}
			return d;
		}

		static void Save (string path, Dictionary<string, string> d)
		{
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllLines (path, d.Select (kv => kv.Key + "\t" + kv.Value));
		}

		static string Arg (Dictionary<string, string> d, string key)
		{
			string v;
			return d.TryGetValue (key, out v) ? v : "";
		}

		static int Id (string s)
		{
			int v;
			return int.TryParse (s, out v) ? v : 0;
		}

		static byte[] Text (string s)
		{
			return Encoding.UTF8.GetBytes (s);
		}

		/// <summary>Blocks as Http's split reads them: each an int length (big-endian), then its bytes.</summary>
		static byte[] Blocks (IEnumerable<byte[]> blocks)
		{
			MemoryStream ms = new MemoryStream ();
			foreach (byte[] b in blocks) {
				ms.Write (new byte[] { (byte)(b.Length >> 24), (byte)(b.Length >> 16), (byte)(b.Length >> 8), (byte)b.Length }, 0, 4);
				ms.Write (b, 0, b.Length);
			}
			return ms.ToArray ();
		}

		string Blob (string kind, string code, string ext)
		{
			foreach (char c in code) {
				if (!char.IsLetterOrDigit (c)) {
					throw new Refusal (400, "Bad Code");
				}
			}
			return Path.Combine (dir_, kind, code + ext);
		}

		string NewCode (string kind, string ext)
		{
			string code;
			do {
				code = "";
				for (int i = 0; i < 12; i++) {
					code += (char)('0' + random_.Next (10));
				}
			} while (File.Exists (Blob (kind, code, ext)));
			return code;
		}

		// ---- users: users/<friend id> with uid, pid, name, open, login, score, and "friend.<id>" relations ----

		string UserPath (int id)
		{
			return Path.Combine (dir_, "users", "" + id);
		}

		Dictionary<string, string> User (int id)
		{
			return Load (UserPath (id));
		}

		IEnumerable<int> UserIds ()
		{
			string users = Path.Combine (dir_, "users");
			return Directory.Exists (users) ? Directory.GetFiles (users).Select (f => Id (Path.GetFileName (f))).Where (id => id > 0).OrderBy (id => id).ToList () : new List<int> ();
		}

		int FindUser (string uid)
		{
			return uid == "" ? 0 : UserIds ().FirstOrDefault (id => Arg (User (id), "uid") == uid);
		}

		/// <summary>The friend id of the request's user (its uid); a request without a known one is refused.</summary>
		int Me (Dictionary<string, string> q)
		{
			int id = FindUser (Arg (q, "uid"));
			if (id == 0) {
				throw new Refusal (403, "Not Logged In");
			}
			return id;
		}

		/// <summary>A known uid gets its ids back; any other is registered as a new user. Answers uid and friend id, one a line.</summary>
		byte[] Login (string uid, string pid)
		{
			int id = FindUser (uid);
			Dictionary<string, string> user;
			if (id == 0) {
				id = 10000 + UserIds ().Count () + 1;
				user = new Dictionary<string, string> ();
				user ["uid"] = Guid.NewGuid ().ToString ("N");
			} else {
				user = User (id);
			}
			user ["pid"] = pid;
			user ["login"] = "" + DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
			Save (UserPath (id), user);
			return Text (user ["uid"] + "\n" + id);
		}

		// ---- friends: 1 a request to the user, 2 the user's request waiting, 3 friends ----

		int Relation (int me, int other)
		{
			return Id (Arg (User (me), "friend." + other));
		}

		void Relate (int me, int other, int state)
		{
			Dictionary<string, string> user = User (me);
			if (state == 0) {
				user.Remove ("friend." + other);
			} else {
				user ["friend." + other] = "" + state;
			}
			Save (UserPath (me), user);
		}

		/// <summary>A request from me to other: waiting on my side, a request on the other's; a request
		/// that crosses the other's request makes them friends.</summary>
		void Apply (int me, int other)
		{
			if (other == me || !File.Exists (UserPath (other))) {
				throw new Refusal (404, "Not Found");
			}
			int state = Relation (me, other);
			if (state == 3 || state == 2) {
				return;
			}
			Relate (me, other, state == 1 ? 3 : 2);
			Relate (other, me, state == 1 ? 3 : 1);
		}

		/// <summary>A line of Friend: "id|urlEncodedName|state|minute|updated" (minutes since and time of the last login).</summary>
		string FriendLine (int id, int state)
		{
			Dictionary<string, string> user = User (id);
			long login = Id (Arg (user, "login"));
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
			return id + "|" + WebUtility.UrlEncode (Arg (user, "name")) + "|" + state + "|" + (now - login) / 60 + "|" + login;
		}

		byte[] FriendList (int me)
		{
			var lines = new StringBuilder ();
			foreach (var kv in User (me).Where (kv => kv.Key.StartsWith ("friend.", StringComparison.Ordinal))) {
				lines.Append (FriendLine (Id (kv.Key.Substring (7)), Id (kv.Value))).Append ('\n');
			}
			return Text (lines.ToString ());
		}

		// ---- game data: data/<friend id>.<number>, fields vN (numbers), dN (base64 data), ban, is_alive… ----

		string DataPath (int id, int number)
		{
			return Path.Combine (dir_, "data", id + "." + number);
		}

		/// <summary>The records of every player: (friend id, number, fields).</summary>
		IEnumerable<Tuple<int, int, Dictionary<string, string>>> AllData ()
		{
			string data = Path.Combine (dir_, "data");
			if (!Directory.Exists (data)) {
				yield break;
			}
			foreach (string f in Directory.GetFiles (data).OrderBy (f => f, StringComparer.Ordinal)) {
				string[] name = Path.GetFileName (f).Split ('.');
				yield return Tuple.Create (Id (name [0]), Id (name [1]), Load (f));
			}
		}

		/// <summary>A field of a record, as the answer gives it; null when it has none. t_user.name is its
		/// player's friend name.</summary>
		string Field (int id, int number, Dictionary<string, string> rec, string key)
		{
			switch (key) {
			case "friendid": return "" + id;
			case "number": return "" + number;
			case "t_user.name": return Arg (User (id), "name");
			}
			string v;
			return rec.TryGetValue (key, out v) ? v : null;
		}

		static long Number (Dictionary<string, string> rec, string key)
		{
			long v;
			return long.TryParse (Arg (rec, key), out v) ? v : 0L;
		}

		/// <summary>An expression of numbers and the record's fields joined by + and -, e.g. "v3+1".</summary>
		static long Eval (Dictionary<string, string> rec, string expr)
		{
			long sum = 0;
			int sign = 1;
			foreach (string t in System.Text.RegularExpressions.Regex.Split (expr.Replace (" ", ""), "([+-])")) {
				if (t == "+" || t == "-") {
					sign = t == "+" ? 1 : -1;
				} else if (t.Length > 0) {
					long v;
					sum += sign * (long.TryParse (t, out v) ? v : Number (rec, t));
				}
			}
			return sum;
		}

		/// <summary>
		/// The records of the post (GameDataRecord's request texts joined by a blank line), each read
		/// and written in place (its ban by its own player only); friend id 0 is the asking player.
		/// Answers a block a record, in order, of "key\tvalue" lines: the fields read, its friend id
		/// and number.
		/// </summary>
		byte[] GameData (int me, byte[] post)
		{
			var blocks = new List<byte[]> ();
			string text = Encoding.UTF8.GetString (post);
			foreach (string request in text.Length == 0 ? new string[0] : text.Split ("\n\n")) {
				string[] lines = request.Split ('\n');
				string[] head = lines [0].Split ('\t');
				int id = Id (head [0]) == 0 ? me : Id (head [0]);
				int number = Id (head [1]);
				string path = DataPath (id, number);
				bool keep = File.Exists (path) || head.Length > 2 && head [2] == "1";
				Dictionary<string, string> rec = Load (path);
				var answer = new StringBuilder ();
				for (int i = 1; i < lines.Length; i++) {
					string[] f = lines [i].Split ('\t');
					if (f.Length == 1) {
						string v = Field (id, number, rec, f [0]);
						if (v != null) {
							answer.Append (f [0]).Append ('\t').Append (v).Append ('\n');
						}
					} else if (f.Length == 3 && (f [0] != "ban" || id == me)) {
						rec [f [0]] = f [1] == "#" ? f [2] : "" + (f [1] == "+" ? Eval (rec, f [2]) : long.Parse (f [2]));
					}
				}
				if (keep) {
					Save (path, rec);
				}
				answer.Append ("friendid\t" + id + "\nnumber\t" + number + "\n");
				blocks.Add (Text (answer.ToString ()));
			}
			return Blocks (blocks);
		}

		/// <summary>
		/// Whether a record meets a condition "field=value, …": pid is its player's, reg_friend 1 when
		/// the player registered a friend name, a data field (dN) 1 when it holds data, pkgid the asker's
		/// (all players here play one package); other fields are the record's numbers.
		/// </summary>
		bool Meets (int id, Dictionary<string, string> rec, string condition)
		{
			foreach (string c in condition.Split (',')) {
				string[] kv = c.Trim ().Split ('=');
				if (kv.Length != 2) {
					continue;
				}
				string key = kv [0].Trim (), want = kv [1].Trim (), have;
				if (key == "pid") {
					have = Arg (User (id), "pid");
				} else if (key == "reg_friend") {
					have = Arg (User (id), "name") == "" ? "0" : "1";
				} else if (key == "pkgid") {
					have = want;
				} else if (key.Length > 1 && key [0] == 'd' && char.IsDigit (key [1])) {
					have = Arg (rec, key) == "" ? "0" : "1";
				} else {
					have = "" + Number (rec, key);
				}
				if (have != want) {
					return false;
				}
			}
			return true;
		}

		byte[] Fields (int id, int number, Dictionary<string, string> rec, string properties, string extra)
		{
			var answer = new StringBuilder ();
			foreach (string p in properties.Split (',').Select (p => p.Trim ()).Where (p => p.Length > 0)) {
				string v = Field (id, number, rec, p);
				if (v != null) {
					answer.Append (p).Append ('\t').Append (v).Append ('\n');
				}
			}
			return Text (answer + extra);
		}

		/// <summary>The records that meet the condition with key from lower to upper: up to limit "below,above"
		/// of them at or below value (nearest first) and above it; a block a record with the properties.</summary>
		byte[] Search (Dictionary<string, string> q)
		{
			string key = Arg (q, "key");
			long value = Number (q, "value"), lower = Number (q, "lower"), upper = Number (q, "upper");
			string[] limit = (Arg (q, "limit") + ",").Split (',');
			var found = AllData ().Where (r => Meets (r.Item1, r.Item3, Arg (q, "condition"))).Where (r => lower <= Number (r.Item3, key) && Number (r.Item3, key) <= upper).ToList ();
			var below = found.Where (r => Number (r.Item3, key) <= value).OrderByDescending (r => Number (r.Item3, key)).Take (Id (limit [0]));
			var above = found.Where (r => Number (r.Item3, key) > value).OrderBy (r => Number (r.Item3, key)).Take (Id (limit [1]));
			return Blocks (below.Concat (above).Select (r => Fields (r.Item1, r.Item2, r.Item3, Arg (q, "properties"), "")));
		}

		/// <summary>Two blocks, each a run of blocks: the top limit records that meet the condition, by key
		/// in order (DESC or ASC); with self, the record of friendid with its place as "_rank".</summary>
		byte[] Ranking (Dictionary<string, string> q)
		{
			string key = Arg (q, "key");
			bool desc = Arg (q, "order") != "ASC";
			var found = AllData ().Where (r => Meets (r.Item1, r.Item3, Arg (q, "condition"))).ToList ();
			var sorted = (desc ? found.OrderByDescending (r => Number (r.Item3, key)) : found.OrderBy (r => Number (r.Item3, key))).ThenBy (r => r.Item1).ToList ();
			var top = sorted.Take (Id (Arg (q, "limit"))).Select (r => Fields (r.Item1, r.Item2, r.Item3, Arg (q, "properties"), ""));
			var self = new List<byte[]> ();
			var mine = sorted.FirstOrDefault (r => r.Item1 == Id (Arg (q, "friendid")));
			if (Arg (q, "self") == "1" && mine != null) {
				long at = Number (mine.Item3, key);
				int rank = 1 + sorted.Count (r => desc ? Number (r.Item3, key) > at : Number (r.Item3, key) < at);
				self.Add (Fields (mine.Item1, mine.Item2, mine.Item3, Arg (q, "properties"), "_rank\t" + rank + "\n"));
			}
			return Blocks (new[] { Blocks (top), Blocks (self) });
		}

		// ---- high scores (RankForm): the user's "score" and "score_name" ----

		byte[] RegistScore (Dictionary<string, string> q)
		{
			int id = FindUser (Arg (q, "m"));
			if (id == 0) {
				throw new Refusal (403, "Not Logged In");
			}
			Dictionary<string, string> user = User (id);
			if (!user.ContainsKey ("score") || Number (user, "score") < Number (q, "s")) {
				user ["score"] = "" + Number (q, "s");
			}
			user ["score_name"] = Arg (q, "r").Replace ("\t", " ").Replace ("\n", " ");
			Save (UserPath (id), user);
			return new byte[0];
		}

		/// <summary>"rank\tscore" of the player m, then "rank\tname\tscore" lines of page p (10 a page).</summary>
		byte[] ScoreRanking (Dictionary<string, string> q)
		{
			var scores = UserIds ().Select (id => User (id)).Where (u => u.ContainsKey ("score")).OrderByDescending (u => Number (u, "score")).ToList ();
			var lines = new StringBuilder ();
			var mine = scores.FirstOrDefault (u => Arg (u, "uid") == Arg (q, "m"));
			if (mine != null) {
				lines.Append (1 + scores.Count (u => Number (u, "score") > Number (mine, "score"))).Append ('\t').Append (Number (mine, "score")).Append ('\n');
			}
			int page = Id (Arg (q, "p"));
			foreach (var u in scores.Skip (page * 10).Take (10)) {
				lines.Append (1 + scores.Count (o => Number (o, "score") > Number (u, "score"))).Append ('\t').Append (Arg (u, "score_name")).Append ('\t').Append (Number (u, "score")).Append ('\n');
			}
			return Text (lines.ToString ());
		}

		// ---- data migration: migration/<code>.bin until taken, then <code>.done ----

		byte[] MigrationStart (byte[] post)
		{
			string code = NewCode ("migration", ".bin");
			Directory.CreateDirectory (Path.Combine (dir_, "migration"));
			File.WriteAllBytes (Blob ("migration", code, ".bin"), post);
			return Text (code);
		}

		byte[] Migration (string code, bool complete)
		{
			string path = Blob ("migration", code, ".bin");
			if (!File.Exists (path)) {
				throw new Refusal (404, "Not Found");
			}
			byte[] data = File.ReadAllBytes (path);
			if (complete) {
				File.Move (path, Blob ("migration", code, ".done"), true);
			}
			return data;
		}

		// ---- support transfer (SpForm): a send's report and save under a code, sp/<code>.txt and .bin ----

		/// <summary>
		/// A send (file=info, then file=save in pieces by index, all with the send's date) is kept under a
		/// new code, which support hands to the player; load=&lt;code&gt;.bin answers its size (size=1), its
		/// bytes (pos, len) or "NG\n-200\n…" when there is none; delete=&lt;code&gt;.bin drops it.
		/// </summary>
		byte[] Support (Dictionary<string, string> q, byte[] post)
		{
			string sends = Path.Combine (dir_, "sp", "sends");
			if (Arg (q, "file") != "") {
				Dictionary<string, string> byDate = Load (sends);
				string date = Arg (q, "date");
				if (Arg (q, "file") == "info") {
					byDate [date] = NewCode ("sp", ".txt");
					Save (sends, byDate);
					File.WriteAllBytes (Blob ("sp", byDate [date], ".txt"), post);
					return new byte[0];
				}
				if (!byDate.ContainsKey (date)) {
					throw new Refusal (404, "Not Found");
				}
				using (FileStream f = new FileStream (Blob ("sp", byDate [date], ".bin"), Id (Arg (q, "index")) == 0 ? FileMode.Create : FileMode.Append)) {
					f.Write (post, 0, post.Length);
				}
				return new byte[0];
			}
			string name = Arg (q, "load") != "" ? Arg (q, "load") : Arg (q, "delete");
			string path = Blob ("sp", name.EndsWith (".bin") ? name.Substring (0, name.Length - 4) : name, ".bin");
			if (!File.Exists (path)) {
				return Text ("NG\n-200\nno data");
			}
			if (Arg (q, "delete") != "") {
				File.Delete (path);
				return new byte[0];
			}
			byte[] data = File.ReadAllBytes (path);
			if (Arg (q, "size") == "1") {
				return Text ("" + data.Length);
			}
			int pos = Math.Min (Id (Arg (q, "pos")), data.Length);
			return data.Skip (pos).Take (Math.Min (Id (Arg (q, "len")), data.Length - pos)).ToArray ();
		}
	}
}
