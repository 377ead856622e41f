using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs through the real start: popups that leave, prisoners taken and
	/// kept, the offer wall's balance, a lost deck fight fought again, the strong ship-to-ship
	/// battle, the picture quality kept, the shop's answer, and the end after the crash screen.
	/// </summary>
	public class JobsMendTests : GameRunner
	{
		/// <summary>From frame f of a continued game: the main menu's ｼｽﾃﾑ sub-menu scrolled down by rows
		/// (see JobsSystemTests): by 5 the rows are 解析ログ, 確保者ﾘｽﾄ (tap y 96), 船の情報 (tap y 125); by 9
		/// 設定を変更 is at tap y 96.</summary>
		static string SystemMenu (int f, int rows)
		{
			string s = f + " key F2\n" + (f + 10) + " key RightArrow\n" + (f + 14) + " key RightArrow\n" + (f + 20) + " key Return\n";
			for (int i = 0; i < rows; i++) {
				s += (f + 30 + 3 * i) + " key DownArrow\n";
			}
			return s;
		}

		/// <summary>From frame f on the main screen of a new game (or of one continued from it): the
		/// world map (地図) → the pirate (海賊船, PirateShip 81) → 討伐に向かう, as JobsWorldTests does; the
		/// hunt is under way by frame f + 500.</summary>
		public static string PirateHunt (int f)
		{
			return f + " key F2\n" + (f + 20) + " tap 138 222\n" + (f + 60) + " key Return\n" + (f + 80) + " key UpArrow\n" + (f + 100) + " key Return\n" +
				(f + 130) + " tap 35 150\n" + (f + 160) + " key Return\n" + (f + 500) + " key Return\n";
		}

		/// <summary>A popup (the dining room's explanation, picked in the build list) leaves
		/// the main screen after a while.</summary>
		[Fact]
		public void PopupLeavesTheMainScreen ()
		{
			string output = Continued (760, "440 key F2\n460 tap 144 222\n500 key DownArrow\n530 key DownArrow\n560 key Return\n" +
				"580 key F2\n600 tap 8 222\n640 key Return\n650 print\n");
			Assert.Contains ("\"食事をとる部屋\"", Screen (output, 650));
			Assert.DoesNotContain ("食事をとる部屋", Screen (output));
		}

		/// <summary>With a capture skill (捕獲, which the monster master 魔物使い teaches:
		/// the captain's job changed to it), the pirate's leader (an apprentice, 見習い) is captured
		/// in the ship-to-ship battle; from the bounty list it goes to the ship (船へ), and the prison
		/// list counts it among the prison's 4 places.</summary>
		[Fact]
		public void CapturedEnemyIsKeptInThePrison ()
		{
			NewGame ();
			StrengthenCaptain ();
			// The captain changed to a monster master (MONSTER_MASTER); then the pirate hunt, won by frame
			// 2300; its report (41) from frame 2600.
			string script = CONTINUE + MONSTER_MASTER + PirateHunt (950) + "2600 key F2\n";
			// The report's steps are taps (its full-screen touch), which the bounty list after it
			// does not take, so that their count need not match the report's.
			for (int f = 2650; f <= 3100; f += 40) {
				script += f + " tap 120 5\n";
			}
			string output = Run (3330, script + "3150 print\n3160 key F2\n3190 key Return\n" + SystemMenu (3240, 5) + "3300 tap 150 96\n3330 print\n");
			Assert.Matches ("text [0-9]{1,2},106 \\S+ \\S+ \"魔物使い\"", Screen (output, 760));
			string bounty = Screen (output, 3150);
			Assert.Contains ("forms: GameForm > SubForm(38)\n", bounty);
			Assert.Contains ("\"見習い\"", bounty);
			string prison = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(38)\n", prison);
			Assert.Contains ("\"牢屋内の確保者  1/4人\"", prison);
		}

		/// <summary>An offer-wall balance (5, kept by the Tapjoy part in PlayerPrefs)
		/// becomes medals on the main screen; the game saved then holds them (船の情報: 5 + 5).</summary>
		[Fact]
		public void OfferWallBalanceBecomesMedals ()
		{
			NewGame ();
			File.AppendAllText (Path.Combine (Save, "prefs.txt"), "_Tapjoy\t5\n");
			string script = CONTINUE;
			for (int f = 300; f <= 700; f += 50) {
				script += f + " print\n";
			}
			Assert.Contains ("\"メダルを5個手に入れた!\"", Run (700, script));
			Assert.Contains ("_Tapjoy\t0\n", File.ReadAllText (Path.Combine (Save, "prefs.txt")));
			string info = Screen (Run (520, CONTINUE + SystemMenu (450, 5) + "500 tap 150 125\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(67)\n", info);
			Assert.Matches ("\"メダル\"\ntext \\S+ \\S+ \\S+ \"10\"", info);
		}

		/// <summary>The pirates (their boarders' group, EnemyGroup 0, of 8 slimes in the
		/// data) win the deck fight; after
		/// 回復して再挑戦 the crew go back on deck and fight again, and lose again.</summary>
		[Fact]
		public void LostDeckFightIsFoughtAgainAfterTheRetry ()
		{
			Patch ("EnemyGroup", 0, 2, "0,0,8,8");
			string script = NEW_GAME + PirateHunt (1000) + "2550 print\n2600 key Return\n";
			for (int f = 2700; f <= 4200; f += 50) {
				script += f + " print\n";
			}
			string output = Run (4200, script);
			string lost = Screen (output, 2550);
			Assert.Contains ("forms: GameForm > SubForm(42)\n", lost);
			Assert.Contains ("\"回復して再挑戦\"", lost);
			Assert.Contains ("forms: GameForm > SubForm(42)\n", output.Substring (output.IndexOf ("== frame 2700\n")));
		}

		/// <summary>A pirate ship of level 30 (rank 11, in the data, with no boarders)
		/// brings a free group besides its leader to the ship-to-ship battle (91): 2 enemies.</summary>
		[Fact]
		public void StrongPirateShipBringsAFreeGroup ()
		{
			Patch ("ShipData", 1, 8, "30");
			Patch ("ShipData", 1, 11, "");
			Patch ("ShipData", 1, 12, "");
			string script = NEW_GAME + PirateHunt (1000);
			for (int f = 1600; f <= 2600; f += 50) {
				script += f + " print\n";
			}
			string output = Run (2600, script);
			Assert.DoesNotContain ("エラーが発生しました", output);
			Match battle = Regex.Match (output, "forms: GameForm > SubForm\\(91\\)\n(text .*\n)*");
			Assert.True (battle.Success, "no ship-to-ship battle");
			Assert.Contains ("\"海賊船\"", battle.Value);
			Assert.Contains ("text 177,54 18x12 #ffffffff \"2人\"", battle.Value);
		}

		/// <summary>The picture quality (画面, 中) stepped to 低 and stored with back is
		/// what the settings show after the next start.</summary>
		[Fact]
		public void SettingsKeepThePictureQuality ()
		{
			string first = Screen (Continued (560, SystemMenu (450, 9) + "510 tap 150 96\n520 key RightArrow\n530 print\n540 key F2\n"), 530);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(4)\n", first);
			Assert.Contains ("text 174,72 12x12 #000000ff \"低\"", first);
			string again = Screen (Run (530, CONTINUE + SystemMenu (450, 9) + "510 tap 150 96\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(4)\n", again);
			Assert.Contains ("text 174,72 12x12 #000000ff \"低\"", again);
		}

		/// <summary>At the shop, two 経験の書 (400G) leave 100G; the next one is answered
		/// "お金が足りないよ" over the goods list, which stays.</summary>
		[Fact]
		public void ShopSaysThereIsTooLittleMoney ()
		{
			string screen = Screen (Continued (670, "440 key UpArrow\n460 tap 46 54\n490 key Return\n530 key Return\n" +
				"565 tap 69 160\n575 key RightArrow\n590 key Return\n620 key Return\n650 tap 69 160\n"));
			Assert.Contains ("forms: GameForm > SubForm(52)\n", screen);
			Assert.Contains ("\"お金が足りないよ\"", screen);
			Assert.Contains ("\"経験の書\"", screen);
			Assert.Contains ("\"改名の書\"", screen);
		}

		/// <summary>A crash (no job found yet, in the data: the new game's job
		/// row has nothing to step through) with # held opens the support screen (SpForm); back leaves
		/// it, and the app ends.</summary>
		[Fact]
		public void CrashScreenLeftWithBackEndsTheApp ()
		{
			Patch ("Job", -1, 21, "1");
			string output = Run (400, "210 tap 50 160\n250 key DownArrow\n254 key DownArrow\n258 key DownArrow\n" +
				"270 key RightArrow\n270 key Hash\n280 print\n300 key F2\n");
			string support = Screen (output, 280);
			Assert.Contains ("forms: SpForm\n", support);
			Assert.Contains ("\"エラー内容を表示する\"", support);
			Assert.EndsWith ("the game quit\n", output);
			Assert.DoesNotContain ("== frame 400", output);
		}
	}
}
