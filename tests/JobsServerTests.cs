using System;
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
	/// Jobs that go through the game's own server (friends, campaigns, data migration and
	/// support transfer, version check and server time), on its stand-in (stubs/GameServer.cs)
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
		public void TwoPlayersBecomeFriendsAndTheNewFriendGivesMedals ()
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
		public void CampaignWritesTheOwnCountsAndShowsTheFriendsCounts ()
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
		public void VersionCheckPassesIntoTheShopAndTheCampaignHasTheServerTime ()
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
		public void ANewerVersionOnTheServerAsksToUpdate ()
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
		public void MigrationSendsTheSlotAndAnotherFolderReceivesAndContinuesIt ()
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
		public void SupportTransferSendsTheSlotAfterACrashAndItsCodeBringsItBack ()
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

		/// <summary>The wins (v3) and losses (v4) of friend id's record on the server stand-in.</summary>
		int[] WinsAndLosses (string id)
		{
			string[] lines = File.ReadAllLines (Path.Combine (Server, "data", id + ".0"));
			return new[] { "v3", "v4" }.Select (v => lines.Where (l => l.StartsWith (v + "\t")).Select (l => int.Parse (l.Substring (3))).SingleOrDefault ()).ToArray ();
		}

		/// <summary>The week passes for player r (a save edit: its net battle's next Monday is 1, in the
		/// past) and, where exp is not -1, its net experience becomes exp. The net battle's state
		/// (NetBattleManager.Save, the player's last) is found by its rank 1, its empty list of
		/// results to send and the next Monday that the game took, some days ahead.</summary>
		static void WeekPasses (GameRunner r, int exp)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
			r.EditRecord (AppData.RSSYS_SAVE1, p => {
				byte[] player = p.bins [AppData.SAVEB_PLAYER];
				Func<int, int> at = i => GetInt (player, i);
				int net = Enumerable.Range (0, player.Length - 52).Single (i => at (i) == 1 && at (i + 24) == 0 && at (i + 44) == 0 && Math.Abs (at (i + 48) - now - 4 * 86400) < 5 * 86400);
				if (exp != -1) {
					PutInt (player, net + 4, exp);
				}
				PutInt (player, net + 48, 1);
			});
		}

		/// <summary>From frame 400 of a continued game: a print each 10 frames to 1300 and a Return
		/// each 20 (on the main screen it does nothing), which pass the week's report and rank-up
		/// screens as they come.</summary>
		static readonly string Weekly = string.Concat (Enumerable.Range (40, 90).Select (i => i * 10 + " print\n" + (i % 2 == 0 ? "" : (i * 10 - 5) + " key Return\n")));

		/// <summary>
		/// A, at fleet rank 19 (a save edit for long play), surveys 北の浜: the survey's battle
		/// brings rank 20, the rank-up screen (SubForm 59) shows, net battle opens and its ship stands
		/// at the cleared area's search point (its bonus, お金, drawn beside it). B takes that slot;
		/// A and B become friends; A, home again, offers its friend battle to B, which uploads A's
		/// force. B taps the ship, finds A (対戦相手を探す), fights, and its result (SubForm 92) shows
		/// its win or loss, which A's record on the server counts; A's palace lists both in the BP
		/// ranking (SubForm 108). A week on, each has the report of the battles fought against its
		/// force, and A, with the wins for it, the net rank-up.
		/// </summary>
		[Fact]
		public void NetBattleOpensAtRank20AndTwoPlayersMeetInItAndRankUpWeekly ()
		{
			NewGame ();
			// The stamina array of the player's save: an int length 5, then rank 1 and 0 experience
			// (StreamUtil's big-endian longs) become rank 19 with 1899 of the 1900 that 20 needs.
			EditRecord (AppData.RSSYS_SAVE1, p => {
				byte[] player = p.bins [AppData.SAVEB_PLAYER];
				int at = player.AsSpan ().IndexOf (new byte[] { 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
				PutInt (player, at + 8, 19);
				PutInt (player, at + 16, 1899);
			});
			// Map → the world map → 北の浜 → 出航する → 測量開始; the survey's battle is won by frame 3300.
			string survey = string.Concat (Enumerable.Range (3, 31).Select (i => i * 100 + " print\n"));
			survey = Run (3300, FRIEND_ENTRY + CONTINUE + "520 key F2\n540 tap 138 222\n580 key Return\n600 key UpArrow\n620 key Return\n650 tap 55 165\n680 key Return\n1060 key F2\n" + survey);
			Assert.Matches ("SubForm\\(59\\)\n(text .*\n)*text [^\n]*\"船団ランクが20になった!\"", survey);
			// The report is closed by taps on the base (its full-screen touch; the cursor rests on the
			// base, whose island information the taps after it open, up to its 出航する, which two
			// backs close): the area is cleared and the ship stands on it; saved (main menu, ｾｰﾌﾞ).
			string closed = string.Concat (Enumerable.Range (8, 17).Select (i => i * 40 + " tap 110 92\n"));
			closed = Run (1200, FRIEND_ENTRY + CONTINUE + closed + "1000 key F2\n1040 key F2\n1080 print\n1100 key F2\n1110 key F1\n1140 print\n1150 key Return\n1190 key F2\n");
			Assert.Contains ("forms: GameForm\n", Screen (closed, 1080));
			Assert.Contains ("#341717ff \"お金\"", Screen (closed, 1080));
			Assert.Contains ("\"ゲームセーブ中\"", Screen (closed, 1140));
			using (GameRunner b = new GameRunner { Server = Server }) {
				b.NewGame ();
				File.Copy (Path.Combine (Save, "rs", "0001"), Path.Combine (b.Save, "rs", "0001"), true);
				string id = Regex.Match (Screen (BecomeFriends (b) [0]), "あなたのID：(\\d+)").Groups [1].Value;
				// A sails home (a tap on its base, beneath its name, opens its island information:
				// 出航する); the palace met there grants its prizes; saved. (The map's view is where the
				// runs before left it: the taps on it are found on a screen printed first.)
				int[] home = Centre (Screen (Run (450, CONTINUE + "450 print\n")), "Umiの拠点");
				Run (1400, CONTINUE + "500 tap " + home [0] + " " + (home [1] + 22) + "\n540 key Return\n570 key Return\n1010 key F2\n1090 key Return\n1150 key Return\n1190 key Return\n" + SaveFromMenu (1260));
				// A's friend list: Return on Bob offers the friend battle (88), which first uploads
				// A's force, then finds none of B's.
				string friend = Screen (Run (1200, CONTINUE + SystemRow (400, 148) + "800 key Return\n1200 print\n"));
				Assert.Contains ("> FriendForm > SubForm(88) > SubForm(1)\n", friend);
				Assert.Contains ("\"対戦相手の取得に失敗しました\"", friend);
				Assert.Contains ("d0\t", File.ReadAllText (Path.Combine (Server, "data", id + ".0")));
				// B's world map: the ship beside its bonus; tapped, 対戦相手を探す finds A, 挑戦する
				// sails there and the battle's start (89) opens.
				// (At sea, the main menu's 島内, which works on a port, opens nothing.)
				string map = b.Run (560, CONTINUE + "500 print\n510 key F2\n530 tap 48 222\n560 print\n");
				Assert.Contains ("forms: GameForm > SubForm(2)\n", Screen (map));
				int[] ship = Centre (Screen (map, 500), "お金");
				string found = b.Run (1300, CONTINUE + "500 tap " + ship [0] + " " + (ship [1] + 10) + "\n620 key Return\n950 print\n1000 key Return\n1250 print\n");
				Assert.Contains ("\"Alice海賊団と対戦\"", Screen (found, 950));
				Assert.Contains ("forms: GameForm > SubForm(89)\n", Screen (found, 1250));
				// 対決開始!!; the battle is over by frame 6000.
				b.Run (6000, CONTINUE + "500 key Return\n");
				// Its steps after the battle (each saved) are passed a run at a time, as they come,
				// until the result shows: back (89's win, the next search's dialog), Return (the win's
				// bonus), and the crew offered (105) cashed in (Return, down, Return). A, already B's
				// friend, is not offered as a new one (ﾌﾚﾝﾄﾞ申請する).
				string result = "";
				for (int i = 0; i < 12 && !result.Contains ("SubForm(92)"); i++) {
					result = b.Run (700, CONTINUE + "410 key F2\n470 key F2\n530 key Return\n590 key DownArrow\n620 key Return\n" + string.Concat (Enumerable.Range (20, 16).Select (f => f * 20 + " print\n")));
					Assert.DoesNotContain ("ﾌﾚﾝﾄﾞ申請する", result);
				}
				Assert.Matches ("SubForm\\(92\\)\n(text .*\n)*text [^\n]*\"通算 (1勝 0敗|0勝 1敗)\"", result);
				Assert.Equal (1, WinsAndLosses (id).Sum ());
				// B's force is up now: A's friend battle against B (ｽﾀﾐﾅで挑戦, the menus closed) is
				// fought on the main screen, and its result (92, 閉じる) shows after the win's bonus.
				string fight = string.Concat (Enumerable.Range (14, 47).Select (i => i * 100 + " print\n"));
				fight = Run (6000, CONTINUE + SystemRow (400, 148) + "800 key Return\n1200 print\n1210 key Return\n1320 key F2\n1340 key F2\n1360 key F2\n" + fight);
				Assert.Matches ("\"ｽﾀﾐﾅ\\d+で挑戦\"", Screen (fight, 1200));
				Assert.Contains ("SubForm(91)", fight);
				for (int i = 0; i < 4 && !fight.Contains ("SubForm(92)"); i++) {
					fight = Run (600, CONTINUE + "410 key Return\n" + string.Concat (Enumerable.Range (20, 11).Select (f => f * 20 + " print\n")));
				}
				Assert.Matches ("SubForm\\(92\\)\n(text .*\n)*text [^\n]*\"閉じる\"", fight);
				// The friend battle's result (its last step, which saves nothing) closed; A's palace
				// (島内 → 上陸地): its last row, the BP ranking, lists both.
				string ranking = Run (1000, CONTINUE + "410 key Return\n500 key F2\n520 tap 48 222\n560 tap 65 31\n640 print\n650 key DownArrow\n660 key DownArrow\n670 key DownArrow\n690 key Return\n1000 print\n");
				Assert.Contains ("\"Net対戦BPランキング\"", Screen (ranking, 640));
				string list = Screen (ranking);
				Assert.Contains ("> SubForm(108)\n", list);
				Assert.Contains ("\"Alice\"", list);
				Assert.Contains ("\"Bob\"", list);
				// The week passes for both (WeekPasses), with A's net experience at the 3 wins that rank 1
				// needs and B's short of it. Continued, A's week's report (87) tells of B's battle against A's
				// force, with its bonus medal (104); then the rank-up (94), whose Return pays 10 medals
				// and uploads rank 2. The medal ledger (from the friend list) shows both.
				WeekPasses (this, 3);
				WeekPasses (b, -1);
				string week = Run (1900, CONTINUE + Weekly + SystemRow (1300, 148) + Ledger (1700) + "1900 print\n");
				Assert.Contains ("\"登録ﾃﾞｰﾀが 1戦 挑まれた!\"", week);
				Assert.Contains ("\"Net海賊ﾗﾝｸ 2に昇格!\"", week);
				Assert.Contains ("v0\t2\n", File.ReadAllText (Path.Combine (Server, "data", id + ".0")));
				int[][] medals = Regex.Matches (Screen (week), "(\\d+)⇒(\\d+)").Select (m => new[] { int.Parse (m.Groups [1].Value), int.Parse (m.Groups [2].Value) }).ToArray ();
				Assert.Equal (new[] { medals [1] [1], medals [1] [1] + 10 }, medals [0]);
				Assert.Equal (medals [1] [0] + 1, medals [1] [1]);
				// Started again, A has neither (the next Monday is a week ahead); the palace's ranking
				// shows A at rank 2.
				string again = Run (1000, CONTINUE + string.Concat (Enumerable.Range (40, 10).Select (i => i * 10 + " print\n")) + "500 key F2\n520 tap 48 222\n560 tap 65 31\n650 key DownArrow\n660 key DownArrow\n670 key DownArrow\n690 key Return\n1000 print\n");
				Assert.DoesNotContain ("SubForm(87)", again);
				Assert.DoesNotContain ("SubForm(94)", again);
				Assert.Matches ("\"Alice\"\ntext [^\n]*\"ランク:2\"", Screen (again));
				// B's report tells of A's friend battle against B's force; no rank-up follows.
				string report = b.Run (1300, CONTINUE + Weekly);
				Assert.Contains ("\"登録ﾃﾞｰﾀが 1戦 挑まれた!\"", report);
				Assert.DoesNotContain ("SubForm(94)", report);
			}
		}
	}
}
