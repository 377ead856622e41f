using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>Jobs from a new game (its ship event over by frame 1000): sailing, surveys,
	/// quests with their battles and pirate hunts.</summary>
	public class JobsWorldTests : GameRunner
	{
		/// <summary>The main menu (F2) from frame 1000.</summary>
		const string MENU = "1000 key F2\n";

		/// <summary>System → 島情報 (20) → the third page (the other city) → 出航する → Sail (28);
		/// the menus closed, the ship sails and docks: VisitCityEvent (44) names the city for a while.</summary>
		[Fact]
		public void ShipSailsToTheOtherCity ()
		{
			string script = NEW_GAME + MENU + "1020 tap 95 222\n1050 key DownArrow\n1056 key DownArrow\n1062 key DownArrow\n1068 key DownArrow\n" +
				"1080 tap 150 182\n1110 key RightArrow\n1120 key RightArrow\n1130 print\n1140 key Return\n1160 key Return\n1200 print\n1320 key F2\n1340 key F2\n";
			for (int f = 1500; f <= 2000; f += 20) {
				script += f + " print\n";
			}
			string output = Run (2000, script);
			Assert.Contains ("\"出航する\"", Screen (output, 1130));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(28)\n", Screen (output, 1200));
			Assert.Matches ("SubForm\\(44\\)\n(text .*\n)*text [^\n]*\"ミナトに 到着!!\"", output);
		}

		/// <summary>Map (地図) → the world map storey → tap the shown land area → LandSearchArea (27)
		/// → 出航する; on arrival SurveyStart (17) → 測量開始 (soft key); the boss battle won, the survey
		/// report (41) shows the area surveyed, and the area opens on the map.</summary>
		[Fact]
		public void LandAreaIsSurveyed ()
		{
			string output = Run (3300, NEW_GAME + MENU + "1020 tap 138 222\n1060 key Return\n1080 key UpArrow\n1100 key Return\n" +
				"1130 tap 55 165\n1150 print\n1160 key Return\n1540 print\n1550 key F2\n2700 print\n" +
				string.Concat (Enumerable.Range (0, 10).Select (i => (2705 + i * 40) + " key Return\n")) +
				string.Concat (Enumerable.Range (271, 60).Select (i => i * 10 + " print\n")), true);
			Assert.Contains ("forms: GameForm > SubForm(27)\n", Screen (output, 1150));
			Assert.Contains ("\"北の浜  敵の強さ Lv1\"", Screen (output, 1150));
			Assert.Contains ("\"測量開始\"", Screen (output, 1540));
			string screen = Screen (output, 2700);
			Assert.Contains ("forms: GameForm > SubForm(41)\n", screen);
			Assert.Contains ("\"北の浜の測量完了\"", screen);
			// The report passed, the area opens (55) chip by chip outward; when it closes, its
			// farthest chips are drawn as land too.
			int[] frames = Regex.Matches (output, "== frame (\\d+)\n").Select (m => int.Parse (m.Groups [1].Value)).ToArray ();
			int opening = frames.First (f => Screen (output, f).Contains ("SubForm(55)"));
			int opened = frames.First (f => f > opening && !Screen (output, f).Contains ("SubForm(55)"));
			Assert.Contains ("image 190,127 20x9 #ffffffff \"land_chip\"", Screen (output, opened));
		}

		/// <summary>島内 (21), scrolled down to the quest board's row → the quest
		/// board (51) → 浜辺の探索 → 出発 (90) → departure (23); the party walks the course, wins its battle
		/// and comes back: QuestClear (41).</summary>
		[Fact]
		public void QuestIsClearedAfterItsBattle ()
		{
			string lots = NEW_GAME + MENU + "1020 tap 48 222\n";
			string list = lots;
			for (int i = 0; i < 5; i++) {
				list += (1030 + i * 10) + " print\n" + (1035 + i * 10) + " key DownArrow\n";
			}
			string listed = Run (1080, list);
			int downs = 0;
			while (downs < 4 && !Screen (listed, 1030 + downs * 10).Contains ("\"掲示板\"")) {
				downs++;
			}
			int[] board = Centre (Screen (listed, 1030 + downs * 10), "掲示板");
			Directory.Delete (Save, true);
			for (int i = 0; i < downs; i++) {
				lots += (1035 + i * 10) + " key DownArrow\n";
			}
			string output = Run (3000, lots + "1080 tap " + board[0] + " " + board[1] + "\n1100 print\n1110 key Return\n1130 print\n" +
				"1140 key Return\n1180 key Return\n1200 key F2\n");
			Assert.Contains ("\"浜辺の探索\"", Screen (output, 1100));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(51) > SubForm(90)\n", Screen (output, 1130));
			string screen = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(41)\n", screen);
			Assert.Contains ("\"浜辺の探索から  帰還\"", screen);
			Assert.Contains ("\"ｸｴｽﾄ経験値\"", screen);
		}

		/// <summary>With the captain strengthened (StrengthenCaptain), the world map → tap the pirate →
		/// PirateShip (81) → 討伐に向かう;
		/// the ship sails, the pirates board, the crew meet them on deck and win, then the ship-to-ship
		/// battle (91): 81 reports the pirate beaten and its soft key opens the report (41).</summary>
		[Fact]
		public void PirateShipIsBeaten ()
		{
			NewGame ();
			StrengthenCaptain ();
			string output = Run (3600, CONTINUE + MENU + "1020 tap 138 222\n1060 key Return\n1080 key UpArrow\n1100 key Return\n" +
				"1130 tap 35 150\n1150 print\n1160 key Return\n1490 print\n1500 key Return\n3400 print\n3450 key F2\n");
			Assert.Contains ("forms: GameForm > SubForm(81)\n", Screen (output, 1150));
			Assert.Contains ("\"討伐に向かう\"", Screen (output, 1150));
			Assert.Contains ("\"Lv 1 海賊船 討伐開始!\"", Screen (output, 1490));
			Assert.Contains ("\"Lv 1 海賊船 撃破\"", Screen (output, 3400));
			string screen = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(41)\n", screen);
			Assert.Contains ("\"海賊船を撃破\"", screen);
		}

		/// <summary>The deck battle: a recruit of the bar (a ship member in no party), once the pirate
		/// is beaten (by the strengthened captain), walks to the deck for the boarder's loot (a slime's
		/// analysis item, which it always drops) and puts it in the warehouse, whence it is analysed:
		/// the telop (解析完了) slides in.</summary>
		[Fact]
		public void DeckLootIsPickedUpByAShipMember ()
		{
			string script = CONTINUE + JobsBarTests.BAR + JobsBarTests.Recruit (660) + "910 key F2\n930 key F2\n950 key F2\n970 key F2\n" +
				JobsMendTests.PirateHunt (1000) + "3400 print\n3450 key F2\n";
			for (int f = 3500; f <= 4400; f += 60) {
				script += f + " tap 120 5\n";
			}
			for (int f = 4420; f <= 5600; f += 20) {
				script += f + " print\n";
			}
			NewGame ();
			StrengthenCaptain ();
			string output = Run (5600, script);
			Assert.Contains ("\"Lv 1 海賊船 撃破\"", Screen (output, 3400));
			Assert.Contains ("\"解析完了\"", output.Substring (output.IndexOf ("== frame 4420\n")));
		}
	}
}
