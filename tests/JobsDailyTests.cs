using System.IO;
using System.Linq;
using bririlin.unity.util;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs that wait on the server time (daily notices, the board game), on the game
	/// server's stand-in (stubs/GameServer.cs): entering the game (new game, continue) has the
	/// time (SubForm 22).
	/// </summary>
	public class JobsDailyTests : GameRunner
	{
		public JobsDailyTests ()
		{
			Server = Save + "-server";
		}

		/// <summary>Slot 1's save (store 0, record 1).</summary>
		Property Slot ()
		{
			Property save = new Property ();
			save.Load (File.ReadAllBytes (Path.Combine (Save, "rs", "0001")));
			return save;
		}

		/// <summary>
		/// Moves the slot's last login a day back: in the player's record (its first long the game
		/// clock) the login time is the long within a day before the clock that the login days (an
		/// int, 1) follow.
		/// </summary>
		void LoginADayBefore ()
		{
			Property save = Slot ();
			byte[] player = save.bins [AppData.SAVEB_PLAYER];
			long now = Long (player, 0);
			int at = Enumerable.Range (8, player.Length - 20).First (i => now - 86400 < Long (player, i) && Long (player, i) <= now && (Long (player, i + 4) & 0xFFFFFFFFL) == 1);
			long login = Long (player, at) - 86400;
			for (int i = 7; i >= 0; i--, login >>= 8) {
				player [at + i] = (byte) login;
			}
			File.WriteAllBytes (Path.Combine (Save, "rs", "0001"), save.ToByteArray ());
		}

		/// <summary>The big-endian long at at.</summary>
		static long Long (byte[] b, int at)
		{
			return Enumerable.Range (at, 8).Aggregate (0L, (v, i) => (v << 8) | b [i]);
		}

		[Fact]
		public void TheNextDaysLoginGivesTheBonusTheNewsTheNoticesAndTheWeeklyBonus ()
		{
			// A new game's entering is its first login: after the server time (SubForm 22), one after
			// another, the login bonus for its first day, the news and the notices (each printed the
			// frame before a Return of DAILY).
			string first = Run (1300, NEW_GAME + DAILY + string.Concat (Enumerable.Range (0, 40).Select (i => (399 + i * 20) + " print\n")));
			Assert.Matches ("forms: GameForm > SubForm\\(37\\)\n[^=]*\"1 日連続!!\"", first);
			Assert.Matches ("forms: GameForm > SubForm\\(7\\)\n[^=]*\"海賊船ニュース\"", first);
			Assert.Matches ("forms: GameForm > SubForm\\(36\\)\n[^=]*\"いつも遊んでくれてありがとう!\"", first);
			// Entering the continued game gets the server time (SubForm 22) again, on the day of the
			// menu's save.
			Assert.Contains ("forms: GameForm > SubForm(22)\n", Screen (Continued (650, "245 print\n560 key F2\n570 key F1\n590 key Return\n"), 245));
			LoginADayBefore ();
			// Started again (an empty friend name for the server's friend entry over the title), the
			// next day's login: one after another, the login bonus for 2 days running, the news, the
			// notices with the date and the install bonus (none on the stand-in). Then System →
			// 島情報 (20) shows the weekly bonus, and the medal ledger (ﾒﾀﾞﾙ購入履歴, second page)
			// the bonus's 4 medals after the first day's 3.
			string output = Run (1040, "150 type\n310 tap 50 160\n340 tap 120 110\n540 print\n550 key Return\n620 key Return\n640 print\n660 key Return\n" +
				"720 key Return\n740 print\n760 key Return\n820 print\n840 key Return\n860 key F2\n880 tap 95 222\n" + Downs (900, 4) + "930 tap 150 182\n960 print\n" +
				"970 key F2\n" + Downs (980, 10) + "1020 tap 156 125\n1030 key RightArrow\n");
			string bonus = Screen (output, 540);
			Assert.Contains ("forms: GameForm > SubForm(37)\n", bonus);
			Assert.Contains ("\"2 日連続!!\"", bonus);
			string news = Screen (output, 640);
			Assert.Contains ("forms: GameForm > SubForm(7)\n", news);
			Assert.Contains ("\"海賊船ニュース\"", news);
			string notices = Screen (output, 740);
			Assert.Contains ("forms: GameForm > SubForm(36)\n", notices);
			Assert.Matches ("\"\\d+月\\d+日\\(.曜\\) .\"", notices);
			Assert.Contains ("\"いつも遊んでくれてありがとう!\"", notices);
			Assert.Contains ("ｲﾝｽﾄｰﾙﾎﾞｰﾅｽはありませ", Screen (output, 820));
			string city = Screen (output, 960);
			Assert.Contains ("> SubForm(20)\n", city);
			Assert.Contains ("\"ウィークリ\"", city);
			Assert.Contains ("クエストのスタミナ半分\"", city);
			string ledger = Screen (output);
			Assert.Contains ("> SubForm(123)\n", ledger);
			Assert.Matches ("\"起動ﾎﾞｰﾅｽ\"\ntext [^\n]*\"8⇒12\"", ledger);
			Assert.Matches ("\"起動ﾎﾞｰﾅｽ\"\ntext [^\n]*\"5⇒8\"", ledger);
			// The three starts logged in as the one user that the new game registered.
			Assert.Single (Directory.GetFiles (Path.Combine (Server, "users")));
		}

		[Fact]
		public void TheBoardGameSellsThrowsMovesThePieceAndGivesTheSquaresPrize ()
		{
			// With the server time had on entering (and the opening event over), the wharf's board
			// game lot (as in JobsShopTests) → 遊んでいく opens the board (69). ｻｲｺﾛを振る buys
			// one of today's 7 sets for medals: 3 throws. The throw moves the piece, and the square
			// it stops on gives its prize (every square: 100G), which the save keeps once the throw
			// is over (a point bonus of the square's box, if any, is taken with the second Return).
			NewGame ();
			long money = Slot ().lngs [AppData.SAVEL_MONEY];
			string wharf = string.Concat (Enumerable.Range (0, 60).Select (i => (600 + i * 3) + " key LeftArrow\n"));
			string output = Continued (1600, wharf + "800 tap 125 95\n820 key Return\n880 print\n900 key Return\n920 print\n1000 key Return\n1440 print\n1450 key Return\n1520 key Return\n");
			string board = Screen (output, 880);
			Assert.Contains ("forms: GameForm > SubForm(69)\n", board);
			Assert.Matches ("\"\\d+月\\d+日  本日あと7回\"", board);
			Assert.Contains ("\"あと3回振れます\"", Screen (output, 920));
			Assert.Contains ("\"お金｢100G｣ ゲット\"", Screen (output, 1440));
			Assert.Equal (money + 100, Slot ().lngs [AppData.SAVEL_MONEY]);
			// Played on (a save edit of the board, Dice.Save: level 0, the piece, its three dice, its 16
			// squares; the piece at 14, a square before the goal), the next throw reaches the goal; past the last
			// level the stage select (98) offers the one that exists, and Return on it plays it from its
			// start: the next throw moves the piece again. A Return each 100 frames passes each prize.
			EditRecord (AppData.RSSYS_SAVE1, p => {
				byte[] player = p.bins [AppData.SAVEB_PLAYER];
				int dice = Enumerable.Range (0, player.Length - 28).Single (i => GetInt (player, i) == 0 && GetInt (player, i + 8) == 3 && Enumerable.Range (3, 3).All (k => GetInt (player, i + 4 * k) is >= 1 and <= 6) && GetInt (player, i + 24) == 16);
				PutInt (player, dice + 4, 14);
			});
			string goal = Run (2900, FRIEND_ENTRY + CONTINUE + "800 tap 125 95\n820 key Return\n900 key Return\n1000 key Return\n" +
				string.Concat (Enumerable.Range (16, 13).Select (i => i * 100 + " key Return\n")) + string.Concat (Enumerable.Range (75, 70).Select (i => i * 20 + " print\n")));
			Assert.Contains ("\"お金｢1,000G｣ ゲット\"", goal);
			string select = goal.Substring (goal.IndexOf ("> SubForm(98)\n"));
			Assert.Contains ("\"海賊すごろく Lv1\"", select);
			Assert.DoesNotContain ("Lv2", select);
			Assert.Contains ("\"お金｢100G｣ ゲット\"", select);
			Assert.Contains ("forms: GameForm > SubForm(69)\n", Screen (goal));
		}

		/// <summary>
		/// A new game made without the server and not saved after its first ship's event (SubForm 26),
		/// then started with it: the day's first login's bonus saves the game before the event plays
		/// again (the crew, not yet placed since the load, are saved on the maps they were loaded on);
		/// a third start plays the event once more and reaches the main screen.
		/// </summary>
		[Fact]
		public void AGameMadeOfflineGoesOnAfterItsFirstLoginWithTheServerSavedIt ()
		{
			string server = Server;
			Server = null;
			NewGame ();
			Server = server;
			Assert.Contains ("SubForm(37)", Run (1250, FRIEND_ENTRY + CONTINUE + DAILY + "390 print\n"));
			string third = Run (1250, FRIEND_ENTRY + CONTINUE + string.Concat (Enumerable.Range (10, 40).Select (i => i * 25 + " print\n")));
			Assert.Contains ("> SubForm(26)\n", third);
			Assert.DoesNotContain ("the game quit", third);
			Assert.Contains ("forms: GameForm\n", Screen (third));
		}

		/// <summary>Count DownArrow presses from frame start on, one each 4 frames.</summary>
		static string Downs (int start, int count)
		{
			return string.Concat (Enumerable.Range (0, count).Select (i => (start + i * 4) + " key DownArrow\n"));
		}
	}
}
