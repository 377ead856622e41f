using System;
using System.Collections;
using java.io;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.util;

namespace bririlin.unity.system
{
	/// <summary>
	/// The client of the game's own server (Config.URL_BASE, see Config.Init) and the keeper of its
	/// data in the saves. Requests go through Http; the game's service subclass adds its parts
	/// through the On* hooks.
	/// </summary>
	public abstract class BririlinBase
	{
		protected static BririlinBase instance_ = null;

		protected int appliVersion_ = 0;
		protected int latestVersion_ = 0;
		protected bool login_ = false;
		protected bool start_ = false;
		protected long cheat_ = 0L;
		protected int flag_ = 0;
		protected SecureString userId_ = null;
		protected SecureString friendId_ = null;
		private bool reserveSave_ = false;
		private bool reserveGame_ = false;
		private bool reserveSaveEnable_ = true;

		public static BririlinBase GetInstance()
		{
			return instance_;
		}

		/// <summary>Sets up the parts (OnInit).</summary>
		public void Init()
		{
			OnInit();
		}

		/// <summary>
		/// Starts the service: OnStart runs on a thread of its own (it may wait for forms that the
		/// main thread runs); Update runs the service's work from then on.
		/// </summary>
		public void Start()
		{
			start_ = true;
			System.Threading.Thread thread = new System.Threading.Thread(() => {
				try {
					OnStart();
				} catch (Exception e) {
					Log.Error(e);
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		protected virtual void OnInit() { }
		public virtual void OnStart() { }
		protected virtual void OnLoad(InputStream stream) { }
		protected virtual void OnWrite(OutputStream os) { }
		protected virtual void OnNewGame(bool take) { }
		protected virtual void OnLoadGame(InputStream stream) { }
		protected virtual void OnWriteGame(OutputStream os) { }
		public virtual void OnSaveGameBegin() { }
		/// <summary>Writes the system save.</summary>
		public virtual void Save() { }
		/// <summary>Writes the game saves and the system save.</summary>
		public virtual void SaveAll() { }

		/// <summary>Runs a save reserved by SetReserveSave once saving is enabled.</summary>
		public virtual void Update()
		{
			if (reserveSave_ && reserveSaveEnable_) {
				reserveSave_ = false;
				if (reserveGame_) {
					SaveAll();
				} else {
					Save();
				}
				reserveGame_ = false;
			}
		}

		public virtual void Finish()
		{
			start_ = false;
		}

		/// <summary>The service's part of the system save: its flags, ids and the parts' data.</summary>
		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, flag_);
			StreamUtil.WriteString(os, SecureString.ToString(userId_));
			StreamUtil.WriteString(os, SecureString.ToString(friendId_));
			StreamUtil.WriteLong(os, cheat_);
			OnWrite(os);
			return os.ToByteArray();
		}

		/// <summary>Reads what Write wrote.</summary>
		public void Load(byte[] data)
		{
			if (data == null || data.Length == 0) {
				return;
			}
			ByteArrayInputStream stream = new ByteArrayInputStream(data);
			try {
				flag_ = StreamUtil.ReadInt(stream);
				userId_ = StreamUtil.ReadString(stream);
				friendId_ = StreamUtil.ReadString(stream);
				cheat_ = StreamUtil.ReadLong(stream);
				OnLoad(stream);
			} finally {
				stream.Close();
			}
		}

		public void NewGame(bool take)
		{
			OnNewGame(take);
		}

		public byte[] WriteGame()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			OnWriteGame(os);
			return os.ToByteArray();
		}

		public void LoadGame(byte[] data)
		{
			if (data == null || data.Length == 0) {
				return;
			}
			ByteArrayInputStream stream = new ByteArrayInputStream(data);
			try {
				OnLoadGame(stream);
			} finally {
				stream.Close();
			}
		}

		/// <summary>True when any bit of <paramref name="flag"/> is set in the service's flags.</summary>
		public bool Check(int flag)
		{
			return BitUtil.Check(flag_, flag);
		}

		public bool CheckUserId()
		{
			string id = SecureString.ToString(userId_);
			return id != null && id.Length > 0;
		}

		public string GetUserId()
		{
			return SecureString.ToString(userId_);
		}

		public string GetFriendId()
		{
			return SecureString.ToString(friendId_);
		}

		public bool IsLogin()
		{
			return login_;
		}

		public long GetCheatCount()
		{
			return cheat_;
		}

		public int GetLatestVersion()
		{
			return latestVersion_;
		}

		/// <summary>Asks the server for the latest application version ("version.php").</summary>
		public void ConnectVersion()
		{
			byte[] res = Connect("version.php", null, false);
			latestVersion_ = ParseInt(res, latestVersion_);
		}

		/// <summary>
		/// Logs in ("login.php"); the answer is the user id and the friend id, one a line. With
		/// <paramref name="regist"/> a user without an id is registered; with <paramref name="force"/>
		/// it logs in again when already logged in. An id given to a new user is saved at once.
		/// </summary>
		public void ConnectLogin(bool regist, bool force)
		{
			if (login_ && !force) {
				return;
			}
			bool registered = CheckUserId();
			if (!registered && !regist) {
				return;
			}
			string[] lines = StringUtil.Split(System.Text.Encoding.UTF8.GetString(Connect("login.php", null, false)), "\n", true);
			if (lines.Length >= 2) {
				userId_ = lines[0];
				friendId_ = lines[1];
			}
			login_ = CheckUserId();
			if (!registered && login_) {
				Save();
			}
		}

		/// <summary>Uploads save data to move; the answer is the code to fetch it with.</summary>
		public string ConnectMigrationStart(byte[] data)
		{
			return System.Text.Encoding.UTF8.GetString(Connect("migration_start.php", data, false)).Trim();
		}

		/// <summary>The save data uploaded under <paramref name="code"/>.</summary>
		public byte[] ConnectMigrationRead(string code)
		{
			return Connect("migration_read.php", null, false, Param("code", code));
		}

		/// <summary>Tells the server the data under <paramref name="code"/> has been taken.</summary>
		public void ConnectMigrationComplete(string code)
		{
			Connect("migration_complete.php", null, false, Param("code", code));
		}

		/// <summary>Withdraws the data under <paramref name="code"/>; the answer is the migration state.</summary>
		public int ConnectMigrationCancel(string code)
		{
			return ParseInt(Connect("migration_cancel.php", null, false, Param("code", code)), 0);
		}

		/// <summary>The migration state of <paramref name="code"/>.</summary>
		public int ConnectMigrationState(string code)
		{
			return ParseInt(Connect("migration_state.php", null, false, Param("code", code)), 0);
		}

		/// <summary>The application's package id.</summary>
		public string GetPackageId()
		{
			return UnityEngine.Application.identifier;
		}

		/// <summary>Reserves a save, of the game too when <paramref name="game"/>, for the next Update.</summary>
		public void SetReserveSave(bool game)
		{
			reserveSave_ = true;
			reserveGame_ |= game;
		}

		public void SetReserveSaveEnable(bool enable)
		{
			reserveSaveEnable_ = enable;
		}

		/// <summary>Counts one use of <paramref name="name"/> on the server ("access_counter.php"); a failure is only logged.</summary>
		public void AccessCounter(int type, string name)
		{
			try {
				Http.Connect(MakeUrl("access_counter.php" + MakeQuery("type", "" + type) + "&" + Param("name", name)), null, true);
			} catch (Exception e) {
				Log.Info(e);
			}
		}

		/// <summary>Reports a completed purchase to the server ("payment.php").</summary>
		public void AddPaymentMoney(string productId, string orderId, string token, int value, int num, bool restore)
		{
			Connect("payment.php", null, false, Param("product", productId) + "&" + Param("order", orderId) + "&"
				+ Param("token", token) + "&" + Param("value", "" + value) + "&" + Param("num", "" + num) + "&"
				+ Param("restore", restore ? "1" : "0"));
		}

		/// <summary>The money paid so far, from the server ("payment_money.php"); -1 when it cannot be had.</summary>
		public int GetPaymentMoney()
		{
			try {
				return ParseInt(Connect("payment_money.php", null, false), -1);
			} catch (Exception e) {
				Log.Info(e);
				return -1;
			}
		}

		/// <summary>Sends payment records (each ISerializable) to the server ("payment_record.php"), in the background when <paramref name="async"/>.</summary>
		public void ConnectPaymemtMoney(int type, IEnumerable records, bool async)
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			foreach (object record in records) {
				((ISerializable)record).Serialize(os);
			}
			byte[] post = os.ToByteArray();
			string url = MakeUrl("payment_record.php" + MakeQuery("type", "" + type), post);
			Action send = () => {
				try {
					Http.Connect(url, post, true);
				} catch (Exception e) {
					Log.Info(e);
				}
			};
			if (async) {
				System.Threading.Tasks.Task.Run(send);
			} else {
				send();
			}
		}

		/// <summary>
		/// The URL of server script <paramref name="cgi"/> (which may carry a query) with the
		/// application and user ids, and the MD5 of <paramref name="post"/> when one is sent.
		/// </summary>
		public string MakeUrl(string cgi, byte[] post = null)
		{
			string url = MakeUrlSimple(cgi);
			url += (url.IndexOf('?') < 0 ? "?" : "&") + Param("pid", "" + Config.PID) + "&" + Param("uid", GetUserId());
			if (post != null) {
				url += "&" + Param("md5", MD5.GetValue(post));
			}
			return url;
		}

		/// <summary>The URL of <paramref name="path"/> on the server.</summary>
		public string MakeUrlSimple(string path)
		{
			return Config.URL_BASE + path;
		}

		/// <summary>The query "?key=value" (value URL-encoded), to put after a script name.</summary>
		public static string MakeQuery(string key, string value)
		{
			return "?" + Param(key, value);
		}

		private static string Param(string key, string value)
		{
			return key + "=" + Uri.EscapeDataString(value ?? string.Empty);
		}

		/// <summary>A request to server script <paramref name="cgi"/>; Connected is told when it succeeds.</summary>
		protected byte[] Connect(string cgi, byte[] send, bool split, string query = null)
		{
			byte[] res = Http.Connect(MakeUrl(cgi, send) + (query == null ? string.Empty : "&" + query), send, true);
			Connected(cgi, send, split);
			return res;
		}

		/// <summary>Called after each successful request.</summary>
		protected virtual void Connected(string cgi, byte[] send, bool split)
		{
		}

		private static int ParseInt(byte[] data, int def)
		{
			int v;
			return data != null && int.TryParse(System.Text.Encoding.UTF8.GetString(data).Trim(), out v) ? v : def;
		}
	}
}
