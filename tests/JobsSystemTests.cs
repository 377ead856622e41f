using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs of the System menu: the main menu and its System sub-menu, saving by hand and while sailing, the analysis
	/// log, the settings and the update notes, driven from a new game's main screen.
	/// </summary>
	public class JobsSystemTests : GameRunner
	{
		/// <summary>From frame f: the main menu (soft key ﾒﾆｭｰ), then its ｼｽﾃﾑ button.</summary>
		static string OpenSystem (int f)
		{
			return f + " key F2\n" + (f + 10) + " key RightArrow\n" + (f + 14) + " key RightArrow\n" + (f + 20) + " key Return\n";
		}

		/// <summary>From frame f: the System sub-menu (14 rows with a ship, 5 shown) scrolled down by rows
		/// (29 px a row): by 5 解析ログ is the top row (tap y 67); by 9, the end, the rows are
		/// ごほうび条件, 設定を変更 (tap y 96), ﾒﾀﾞﾙ購入履歴, 更新情報 (tap y 154), ゲーム終了.</summary>
		static string Scroll (int f, int rows)
		{
			string s = "";
			for (int i = 0; i < rows; i++) {
				s += (f + 3 * i) + " key DownArrow\n";
			}
			return s;
		}

		[Fact]
		public void MainMenuOpensTheSystemSubMenuAndBackClosesThem ()
		{
			string output = Run (1000, NEW_GAME + OpenSystem (900) + "940 print\n950 key F2\n970 key F2\n");
			string menu = Screen (output, 940);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30)\n", menu);
			foreach (string button in new[] { "建築", "島内", "ｼｽﾃﾑ", "地図", "仲間", "ｱｲﾃﾑ", "キャンペーン", "遊び方" }) {
				Assert.Contains ("\"" + button + "\"", menu);
			}
			Assert.Contains ("forms: GameForm\n", Screen (output));
		}

		[Fact]
		public void MainMenuSaveKeepsTheFirstShipForTheNextStart ()
		{
			// The new game's opening event (SubForm 26) gives the first ship; the menu's save
			// (soft key ｾｰﾌﾞ) writes it into slot 1.
			string output = Run (960, NEW_GAME + "900 key F2\n910 key F1\n920 print\n930 key Return\n");
			string saving = Screen (output, 920);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(6)\n", saving);
			Assert.Contains ("\"ゲームセーブ中\"", saving);
			Assert.Contains ("forms: GameForm > SubForm(2)\n", Screen (output));
			// Continued: the ship is there, so the opening event does not run again.
			Assert.Contains ("forms: GameForm\n", Screen (Run (330, CONTINUE)));
		}

		[Fact]
		public void SailingAutoSavesTheVoyageForTheNextStart ()
		{
			// System → 島情報 (20) → the other city → 出航する → Sail (28), menus closed: on its way
			// the ship saves by itself (AutoSave, SubForm 95).
			string script = NEW_GAME + "1000 key F2\n1020 tap 95 222\n1050 key DownArrow\n1056 key DownArrow\n1062 key DownArrow\n1068 key DownArrow\n" +
				"1080 tap 150 182\n1110 key RightArrow\n1120 key RightArrow\n1140 key Return\n1160 key Return\n1320 key F2\n1340 key F2\n";
			for (int f = 1341; f < 1600; f++) {
				script += f + " print\n";
			}
			Assert.Contains ("forms: GameForm > SubForm(95)\n", Run (1600, script));
			// Continued: the voyage goes on from the save and the ship reaches the other city.
			string continued = CONTINUE;
			for (int f = 300; f <= 500; f += 10) {
				continued += f + " print\n";
			}
			Assert.Contains ("\"ミナトに 到着!!\"", Run (500, continued));
		}

		[Fact]
		public void AnalysisLogShowsThatThereIsNoLogYetAndBackLeavesIt ()
		{
			string output = Run (1000, NEW_GAME + OpenSystem (900) + Scroll (930, 5) + "950 tap 150 67\n970 print\n980 key F2\n");
			string log = Screen (output, 970);
			Assert.Contains ("forms: GameForm\n", log);
			Assert.Contains ("\"解析ログ\"", log);
			Assert.Contains ("\"まだログはありません\"", log);
			// Back leaves the log for the main screen only (the same press opens no menu).
			string back = Screen (output);
			Assert.Contains ("forms: GameForm\n", back);
			Assert.DoesNotContain ("まだログはありません", back);
		}

		[Fact]
		public void SettingsKeepTheBgmLevelInTheSystemSave ()
		{
			// 設定を変更, a tap on the BGM row raises it from 3 to 4, back (F2) stores it.
			string first = Run (1000, NEW_GAME + OpenSystem (900) + Scroll (930, 9) + "960 tap 150 96\n975 tap 100 126\n980 print\n990 key F2\n");
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(4)\n", Screen (first, 980));
			Assert.Matches ("text \\d+,120 \\S+ \\S+ \"4\"", Screen (first, 980));
			// Started again (the unsaved game replays its opening event to about frame 400): the
			// settings show the stored level.
			string again = Screen (Run (530, CONTINUE + OpenSystem (450) + Scroll (475, 9) + "505 tap 150 96\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(4)\n", again);
			Assert.Contains ("\"BGM\"", again);
			Assert.Matches ("text \\d+,120 \\S+ \\S+ \"4\"", again);
		}

		[Fact]
		public void UpdateNotesShowAndTheirNewBadgeClears ()
		{
			string output = Run (1000, NEW_GAME + OpenSystem (900) + "925 print\n" + Scroll (930, 9) + "960 tap 150 154\n980 print\n985 key Return\n1000 print\n", true);
			Assert.True (SystemBadge (Screen (output, 925)), "unread notes: the ｼｽﾃﾑ button has its new badge");
			string notes = Screen (output, 980);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(121)\n", notes);
			Assert.Contains ("\"ver.1 の更新内容\"", notes);
			string back = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30)\n", back);
			Assert.False (SystemBadge (back), "read notes: no badge");
		}

		/// <summary>The "new" badge (a window sprite 14 px left of the button's centre) is drawn on the ｼｽﾃﾑ button.</summary>
		static bool SystemBadge (string screen)
		{
			Match m = Regex.Match (screen, "text (-?\\d+),(-?\\d+) (\\d+)x\\d+ \\S+ \"ｼｽﾃﾑ\"");
			Assert.True (m.Success, "no ｼｽﾃﾑ button");
			int centre = int.Parse (m.Groups [1].Value) + int.Parse (m.Groups [3].Value) / 2;
			return Regex.IsMatch (screen, "image " + (centre - 14) + ",-?\\d+ \\d+x\\d+ \\S+ \"window\"");
		}
	}
}
