using System.IO;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The analysis from play (an item of the beach quest analysed in an analysis room, then in
	/// the analysis log), and two slips seen in use: the shop goods list's key scrolling and the
	/// shops' levels after a restart.
	/// </summary>
	public class JobsAnalysisTests : GameRunner
	{
		/// <summary>A slime of the beach quest drops an analysis item (魔物の素材, which it always
		/// drops), which the quest's results put in the warehouse; a recruit of the bar, a
		/// ship member in no party, analyses it in the analysis room beside the
		/// warehouse: its telop (解析完了) slides in at the main screen's right edge, and the analysis log
		/// (System → 解析ログ, GameForm state 7) lists the result under its date.</summary>
		[Fact]
		public void AnalysisRoomAnalysesAWarehouseItemIntoTheLog ()
		{
			// 島内 → the quest board (掲示板) → 浜辺の探索 → 出発; the quest comes back (QuestClear, 41,
			// saved) once its battle, drawn by chance, is over, later on a busy machine: the run, from a
			// new game, is made again while its end does not show it.
			string back = "";
			for (int i = 0; i < 3 && !back.Contains ("> SubForm(41)\n"); i++) {
				if (Directory.Exists (Save)) {
					Directory.Delete (Save, true);
				}
				back = Screen (Run (3200, NEW_GAME + "1000 key F2\n1020 tap 48 222\n1040 key DownArrow\n1050 key DownArrow\n1060 key DownArrow\n" +
					"1080 tap 65 31\n1110 key Return\n1140 key Return\n1180 key Return\n1200 key F2\n"));
			}
			Assert.Contains ("> SubForm(41)\n", back);
			string script = CONTINUE;
			for (int f = 320; f <= 760; f += 40) {
				script += f + " key Return\n";
			}
			// The bar (酒場) at the island list's end, as the merchants' test recruits there.
			script += "850 key F2\n870 tap 48 222\n895 key DownArrow\n910 key DownArrow\n925 key DownArrow\n940 tap 71 140\n" +
				"1000 key Return\n1060 key Return\n1120 key Return\n1180 key Return\n1240 key Return\n1280 key F2\n1300 key F2\n1320 key F2\n";
			for (int f = 1400; f < 2300; f += 10) {
				script += f + " print\n";
			}
			string output = Run (2380, script + "2300 key F2\n2310 key RightArrow\n2314 key RightArrow\n2320 key Return\n" +
				"2330 key DownArrow\n2333 key DownArrow\n2336 key DownArrow\n2339 key DownArrow\n2342 key DownArrow\n2360 tap 150 67\n2380 print\n");
			// The telop holds at the screen's right edge (x 240 - 125 + 38).
			Assert.Matches ("text 153,[0-9]+ \\S+ \\S+ \"解析完了\"", output);
			string log = Screen (output);
			Assert.Contains ("forms: GameForm\n", log);
			Assert.Contains ("\"解析ログ\"", log);
			Assert.DoesNotContain ("まだログはありません", log);
			Assert.Matches ("\"[0-9]{2}日 ?[0-9]{2}:[0-9]{2}\"", log);
		}

		/// <summary>Key scrolling in the goods list (52) of 道具屋 brings its last goods into
		/// view (卵のかけら, the 62nd), and a tap on it opens its purchase.</summary>
		[Fact]
		public void ShopGoodsListScrollsToItsLastGoods ()
		{
			string script = "440 key UpArrow\n460 tap 46 54\n490 key Return\n530 key Return\n";
			for (int i = 0; i < 60; i++) {
				script += (560 + 4 * i) + " key DownArrow\n";
			}
			string output = Continued (850, script + "820 print\n830 tap 100 206\n850 print\n");
			Assert.Contains ("\"卵のかけら\"", Screen (output, 820));
			Assert.Contains ("\"卵のかけらの購入\"", Screen (output));
		}

		/// <summary>With the egg shop's lot at level 12 in the save (as the lottery test sets it), the
		/// continued game's egg shop (71) opens on its modes (おみくじ) at once: the shops' levels are
		/// counted when the game is loaded.</summary>
		[Fact]
		public void EggShopShowsItsModesAfterARestart ()
		{
			NewGame ();
			EditRecord (AppData.RSSYS_SAVE1, p => PutInt (p.bins [AppData.SAVEB_WAHRF_AREA], 4 + 3 * 22 + 5, 11));
			string screen = Screen (Run (611, CONTINUE + "450 key F2\n470 tap 48 222\n495 key DownArrow\n510 key DownArrow\n525 key DownArrow\n" +
				"550 tap 167 60\n580 key Return\n610 print\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(71)\n", screen);
			Assert.Contains ("\"おみくじ\"", screen);
		}
	}
}
