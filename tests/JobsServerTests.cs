using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using bririlin.unity.util;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs that go through the game's own server (J26 friends, J27 campaigns, J34 data migration and
	/// support transfer, J35 version check and server time), on its stand-in (stubs/GameServer.cs)
	/// started on this runner's server folder: this runner's save folder is player A, a second runner
	/// on the same server folder is player B. Entering a game has the server time first (SubForm 22),
	/// so the scripts begin some hundred frames after the continue.
	/// </summary>
	public class JobsServerTests : GameRunner
	{
		public JobsServerTests ()
		{
			Server = Save + "-server";
		}

		/// <summary>From frame f on the main screen: the main menu, its System sub-menu, then a tap on
		/// the row at y (キャンペーン 61, フレンド 148).</summary>
		static string SystemRow (int f, int y)
		{
			return f + " key F2\n" + (f + 10) + " key RightArrow\n" + (f + 14) + " key RightArrow\n" + (f + 20) + " key Return\n" + (f + 40) + " tap 150 " + y + "\n";
		}

		/// <summary>The new game's player registers under name (フレンド asks for it first), saves it
		/// with the game (main menu, ｾｰﾌﾞ) and opens フレンド again: the list, printed at frame 1400.
		/// Server calls run on threads in real time while frames run flat out: each answer is looked
		/// at some hundred frames after.</summary>
		static string Registered (string name)
		{
			return SystemRow (520, 148) + "580 type " + name + "\n900 key F2\n910 key F1\n920 key Return\n1000 key Return\n1040 tap 150 148\n1400 print\n";
		}

		/// <summary>From frame f in the System sub-menu (or a form it opened): the medal ledger (its
		/// end, ﾒﾀﾞﾙ購入履歴), its second page.</summary>
		static string Ledger (int f)
		{
			return f + " key F2\n" + string.Concat (Enumerable.Range (0, 10).Select (i => (f + 5 + i * 4) + " key DownArrow\n")) + (f + 65) + " tap 156 125\n" + (f + 75) + " key RightArrow\n";
		}

		/// <summary>
		/// A (this runner) and B register as Alice and Bob; B finds A by A's friend ID and applies; A,
		/// continued, takes the request from its list (Return) and then opens the medal ledger.
		/// Returns what the three runs printed.
		/// </summary>
		string[] BecomeFriends (GameRunner b)
		{
			string a1 = Continued (1400, Registered ("Alice"));
			string id = Regex.Match (Screen (a1), "あなたのID：(\\d+)").Groups [1].Value;
			string b1 = b.Continued (1800, Registered ("Bob") + "1410 key F1\n1430 type " + id + "\n1800 print\n");
			string a2 = Run (1350, CONTINUE + SystemRow (400, 148) + "800 print\n810 key Return\n1200 print\n" + Ledger (1205) + "1350 print\n");
			return new[] { a1, b1, a2 };
		}

		[Fact]
		public void J26TwoPlayersBecomeFriendsAndTheNewFriendGivesMedals ()
		{
			using (GameRunner b = new GameRunner { Server = Server }) {
				string[] runs = BecomeFriends (b);
				string registered = Screen (runs [0]);
				Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > FriendForm\n", registered);
				Assert.Matches ("\"あなたのID：\\d+\"", registered);
				Assert.Contains ("\"ﾌﾚﾝﾄﾞはまだいません\"", registered);
				Assert.Contains ("\"Aliceさんにﾌﾚﾝﾄﾞ申請しました\"", Screen (runs [1]));
				string request = Screen (runs [2], 800);
				Assert.Contains ("\"Bob\"", request);
				Assert.Contains ("\"申請が来ています\"", request);
				string accepted = Screen (runs [2], 1200);
				Assert.Contains ("\"ﾌﾚﾝﾄﾞ 1/10\"", accepted);
				Assert.Contains ("\"Bob\"", accepted);
				Assert.DoesNotContain ("申請が来ています", accepted);
				// The new friend's 7 medals, on top of the new game's 5 and its first login bonus's 3.
				string ledger = Screen (runs [2]);
				Assert.Contains ("> SubForm(123)\n", ledger);
				Assert.Contains ("\"8⇒15\"", ledger);
				// B, started again, lists A as its friend, and the new friend's medals reached B's slot.
				string again = b.Run (1000, CONTINUE + SystemRow (400, 148) + "800 print\n" + Ledger (805));
				string friends = Screen (again, 800);
				Assert.Contains ("\"ﾌﾚﾝﾄﾞ 1/10\"", friends);
				Assert.Contains ("\"Alice\"", friends);
				Assert.Contains ("\"8⇒15\"", Screen (again));
			}
		}

		[Fact]
		public void J27CampaignWritesTheOwnCountsAndShowsTheFriendsCounts ()
		{
			using (GameRunner b = new GameRunner { Server = Server }) {
				BecomeFriends (b);
				// B's campaign (after the server time, SubForm 22) sends B's counts.
				string campaign = Screen (b.Run (1100, CONTINUE + SystemRow (400, 61)));
				Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(101)\n", campaign);
				Assert.Contains ("\"みんなでスライム討伐\"", campaign);
				Assert.Matches ("\"期限:残り\\d+日\"", campaign);
				// A's campaign shows them: ﾌﾚﾝﾄﾞ討伐状況 (key 1, SubForm 102), its second page is B's.
				string friend = Screen (Run (1200, CONTINUE + SystemRow (400, 61) + "1100 key Alpha1\n1150 key RightArrow\n"));
				Assert.Contains ("> SubForm(101) > SubForm(102)\n", friend);
				Assert.Contains ("\"ﾌﾚﾝﾄﾞ Bob 2/2\"", friend);
				Assert.Contains ("\"スライム\"", friend);
				Assert.Contains ("\"0体\"", friend);
			}
		}

		[Fact]
		public void J35VersionCheckPassesIntoTheShopAndTheCampaignHasTheServerTime ()
		{
			// オススメショップ (Items) is wrapped in the version check (106): the server's version is
			// the game's own, so the shop (BillingForm) opens. キャンペーン first gets the server time
			// (SubForm 22), without which it would close; with it, it shows its campaign's days left.
			string output = Continued (1500, "520 key F2\n540 tap 236 222\n560 tap 156 96\n900 print\n910 key F2\n920 key F2\n930 key F2\n" + SystemRow (950, 61));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > BillingForm\n", Screen (output, 900));
			string campaign = Screen (output);
			Assert.Contains ("> SubForm(101)\n", campaign);
			Assert.Matches ("\"期限:残り\\d+日\"", campaign);
		}

		[Fact]
		public void J35ANewerVersionOnTheServerAsksToUpdate ()
		{
			Directory.CreateDirectory (Server);
			File.WriteAllText (Path.Combine (Server, "version"), "" + (AppData.APPLI_VERSION + 1));
			string output = Continued (1000, "520 key F2\n540 tap 236 222\n560 tap 156 96\n900 print\n910 key Return\n");
			string asked = Screen (output, 900);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(106) > SubForm(1)\n", asked);
			Assert.Contains ("\"最新版があります\"", asked);
			Assert.DoesNotContain ("BillingForm", asked);
			// あとで (the dialog's choice) closes it and the check, and no other dialog follows.
			string later = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30)\n", later);
			Assert.DoesNotContain ("最新版があります", later);
		}

		[Fact]
		public void J34MigrationSendsTheSlotAndAnotherFolderReceivesAndContinuesIt ()
		{
			// Title → データ移行 (127) → ゲームデータを送る, confirmed: the server's code is kept in the
			// system save and shown on the title.
			NewGame ();
			string sent = Screen (Run (900, FRIEND_ENTRY + "210 tap 120 238\n240 tap 120 200\n280 key Return\n"));
			Assert.Contains ("forms: TitleForm\n", sent);
			Property system = new Property ();
			system.Load (File.ReadAllBytes (Path.Combine (Save, "rs", "0000")));
			string code = system.strs [AppData.SYSSAVES_MIGRATION_CODE];
			Assert.Matches ("^\\w{12}$", code);
			Assert.Contains ("\"ﾃﾞｰﾀｺｰﾄﾞ：" + code + "\"", sent);
			// B, with no game: ゲームデータを受け取る with the code brings A's slot, with A's server id
			// (the restart asks for a friend name), and B continues it.
			using (GameRunner b = new GameRunner { Server = Server }) {
				string title = Screen (b.Run (900, "200 print\n210 tap 120 238\n240 key DownArrow\n250 key Return\n260 type " + code + "\n300 type\n"));
				Assert.Contains ("forms: TitleForm\n", title);
				Assert.Contains ("\"Umi\"", title);
				Assert.Contains ("\"500G\"", title);
				Assert.Contains ("forms: GameForm", Screen (b.Run (500, FRIEND_ENTRY + CONTINUE)));
				// A started again: the title checks the code's state on the server (SubForm 130 mode 3),
				// taken; then データ移行を取り消す, はい, cancels it there (mode 2) and drops it. The friend
				// entry that the start opens over the title passes with an empty name; each is run again
				// while a busy machine has not shown it yet.
				string state = "";
				for (int i = 0; i < 3 && !state.Contains ("(移行済み)"); i++) {
					state = Screen (Run (600, FRIEND_ENTRY));
				}
				Assert.Contains ("\"ﾃﾞｰﾀｺｰﾄﾞ：" + code + "(移行済み)\"", state);
				string cancelled = "";
				for (int i = 0; i < 3 && !cancelled.Contains ("\"データ移行\""); i++) {
					cancelled = Screen (Run (900, FRIEND_ENTRY + "600 tap 120 238\n630 key Return\n"));
				}
				Assert.Contains ("forms: TitleForm\n", cancelled);
				Assert.Contains ("\"データ移行\"", cancelled);
				Assert.DoesNotContain (code, cancelled);
			}
		}

		/// <summary>The system save's part of the server service (its ids) made unreadable: the start
		/// (BootForm) throws.</summary>
		void DamageServiceData ()
		{
			string path = Path.Combine (Save, "rs", "0000");
			Property system = new Property ();
			system.Load (File.ReadAllBytes (path));
			system.bins [AppData.SYSSAVEB_BRIRILIN_SERVICE] = Encoding.ASCII.GetBytes (string.Concat (Enumerable.Repeat ("not service data. ", 20)));
			File.WriteAllBytes (path, system.ToByteArray ());
		}

		/// <summary>The # key held through the first 40 frames, so that a crash at the start opens the support form (SpForm).</summary>
		static readonly string HASH_HELD = string.Concat (Enumerable.Range (1, 40).Select (f => f + " key Hash\n"));

		[Fact]
		public void J34SupportTransferSendsTheSlotAfterACrashAndItsCodeBringsItBack ()
		{
			// A crash at the start with # held opens the support form: its first row is the slot,
			// sent with はい (Return).
			NewGame ();
			DamageServiceData ();
			string sent = Run (900, HASH_HELD + "60 print\n70 key Return\n90 print\n100 key Return\n");
			string support = Screen (sent, 60);
			Assert.Contains ("forms: SpForm\n", support);
			Assert.Contains ("\"Umi\"", support);
			Assert.Contains ("\"お問合せデータを送信します\"", Screen (sent, 90));
			// Support hands out the code under which the stand-in keeps the sent save.
			string code = Path.GetFileNameWithoutExtension (Directory.GetFiles (Path.Combine (Server, "sp"), "*.bin").Single ());
			// The slot lost and the start crashing again: お問合せコードを入力 (fourth row) with the code.
			File.Delete (Path.Combine (Save, "rs", "0001"));
			DamageServiceData ();
			string received = Run (900, HASH_HELD + "60 key DownArrow\n64 key DownArrow\n68 key DownArrow\n80 key Return\n90 type " + code + "\n100 print\n");
			Assert.Contains ("\"お問合せﾃﾞｰﾀの送信\"", Screen (received, 100));
			// Started again (an empty friend name for the server's friend entry over the title): the
			// slot is back and continues.
			string output = Run (700, "150 type\n300 print\n310 tap 50 160\n340 tap 120 110\n");
			string title = Screen (output, 300);
			Assert.Contains ("\"Umi\"", title);
			Assert.Contains ("\"500G\"", title);
			Assert.Contains ("forms: GameForm", Screen (output));
		}
	}
}
