using System.IO;
using System.Text.RegularExpressions;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs on the shipped data (merchants at the ship's shop room, the deck's
	/// cannon and its gunner, an egg from the beach quest hatching on the farm, the lottery, the
	/// picture book and a monster on a quest with its monster master), driven from a continued new
	/// game.
	/// </summary>
	public class JobsDataTests : GameRunner
	{
		/// <summary>From frame f: the main menu's island list (島内, 21), scrolled to its end, where
		/// the quest board (掲示板) is at 65,31 and the egg shop (卵屋) at 167,60.</summary>
		static string IslandEnd (int f)
		{
			return f + " key F2\n" + (f + 20) + " tap 48 222\n" + (f + 45) + " key DownArrow\n" + (f + 60) + " key DownArrow\n" + (f + 75) + " key DownArrow\n";
		}

		/// <summary>From frame f: the main menu's island list (島内, 21), whose first page has 道具屋 at
		/// 167,140.</summary>
		static string IslandList (int f)
		{
			return f + " key F2\n" + (f + 20) + " tap 48 222\n";
		}

		/// <summary>From frame f: the game is saved from the main menu; but when the farm's notice
		/// of an egg about to hatch (48) is up, the keys pass it on to the hatching (76), which
		/// runs by itself to the monster's birth, printed at f + 250.</summary>
		static string SaveOrHatch (int f)
		{
			return f + " print\n" + (f + 10) + " key F2\n" + (f + 20) + " key F1\n" + (f + 40) + " key Return\n" + (f + 250) + " print\n";
		}

		/// <summary>Money the title shows for slot 1 ("…G").</summary>
		int SlotMoney ()
		{
			string title = Screen (Run (200, ""));
			Match m = Regex.Match (title, "\"([0-9,]+)G\"");
			Assert.True (m.Success, "no money on the title:\n" + title);
			return int.Parse (m.Groups [1].Value.Replace (",", ""));
		}

		/// <summary>A recruit from the bar (2 medals) lives in the ship's shop room (売店); the
		/// port's merchants walk aboard to it and pay, so the game saved later holds more than the
		/// new game's 500G.</summary>
		[Fact]
		public void MerchantsPayTheShipsShop ()
		{
			string bar = "450 key F2\n470 tap 48 222\n495 key DownArrow\n510 key DownArrow\n525 key DownArrow\n540 tap 71 140\n" +
				"600 key Return\n660 key Return\n720 key Return\n780 key Return\n840 key Return\n880 key F2\n900 key F2\n920 key F2\n";
			Assert.Contains ("\"ゲームセーブ中\"", Screen (Continued (2060, bar + "2000 key F2\n2030 key F1\n2060 print\n")));
			Assert.InRange (SlotMoney (), 501, 10000);
		}

		/// <summary>The deck's cannon opens the cannon list (85); the 中型砲 is bought (300G) and
		/// equipped, and its loading (装填) is raised a level (118). The captain changed to a gunner
		/// (仲間リスト → ｼﾞｮﾌﾞﾁｪﾝｼﾞ → 砲手, the fourth job) then hunts the pirate (as JobsWorldTests does):
		/// in the ship-to-ship battle (91) he mans the cannon, drawn beside him.</summary>
		[Fact]
		public void DeckCannonIsBoughtAndStrengthenedAndAGunnerMansIt ()
		{
			string script = "500 tap 65 42\n530 print\n540 tap 120 100\n560 key Return\n580 print\n590 key Return\n620 key DownArrow\n640 key Return\n670 key Return\n700 print\n" +
				"720 key Return\n750 key F2\n770 key F2\n800 key F2\n820 tap 190 222\n840 tap 126 124\n870 key Return\n890 tap 60 104\n" +
				"920 key DownArrow\n925 key DownArrow\n930 key DownArrow\n940 key Return\n960 key Return\n1090 key Return\n1110 print\n1130 key F2\n1150 key F2\n1170 key F2\n1190 key F2\n" +
				"1300 key F2\n1320 tap 138 222\n1360 key Return\n1380 key UpArrow\n1400 key Return\n1430 tap 35 150\n1460 key Return\n1800 key Return\n";
			for (int f = 2400; f <= 3100; f += 5) {
				script += f + " print\n";
			}
			string output = Continued (3100, script, true);
			string list = Screen (output, 530);
			Assert.Contains ("forms: GameForm > SubForm(85)\n", list);
			Assert.Contains ("\"大砲の取り変え\"", list);
			Assert.Contains ("\"300\"", list);
			string bought = Screen (output, 580);
			Assert.Contains ("\"まいどー\"", bought);
			Assert.Contains ("text 18,76 30x10 #ffffffff \"装備中\"", bought);
			string up = Screen (output, 700);
			Assert.Contains ("forms: GameForm > SubForm(85) > SubForm(118)\n", up);
			Assert.Contains ("\"中型砲 装填 レベルアップ\"", up);
			Assert.Contains ("\"装填 100 ⇒ 110に\"", up);
			Assert.Matches ("text [0-9]{1,2},106 \\S+ \\S+ \"砲手\"", Screen (output, 1110));
			// The cannon (a 60x40 deck object) and then its gunner standing beside it.
			Assert.Matches ("forms: GameForm > SubForm\\(91\\)\n((?!== frame).*\n)*?image \\S+ 60x40 #ffffffff \"deck_obj\"\nimage \\S+ 24x32 #ffffffff \"body\"\n", output);
		}

		/// <summary>The beach quest finds an egg and five 経験の書; at the egg shop the egg goes on
		/// the farm and takes the five as its materials, which bring its hatching down to the shortest
		/// (60 s), and hatching starts. The game runs on (saved each run) until the farm's notice
		/// comes, and the egg hatches into a monster.</summary>
		[Fact]
		public void EggFromTheQuestHatchesIntoAMonster ()
		{
			NewGame ();
			string script = CONTINUE + IslandEnd (450) + "550 tap 65 31\n580 key Return\n620 key Return\n660 key Return\n680 key F2\n";
			for (int f = 2200; f < 2500; f += 50) {
				script += f + " print\n";
			}
			// The report's five steps and no more: a Return on the main screen opens the person at the
			// cursor, where the captain may stand on the deck.
			for (int f = 2500; f <= 2700; f += 50) {
				script += f + " key Return\n";
			}
			string quest = Run (3100, script + "3040 print\n" + SaveFromMenu (3050));
			Assert.Contains ("\"浜辺の探索から  帰還\"", quest);
			Assert.Contains ("forms: GameForm\n", Screen (quest, 3040));
			const int wait = 16000;
			string output = Run (wait + 250, CONTINUE + IslandEnd (450) + "550 tap 167 60\n580 key Return\n610 print\n620 tap 30 60\n660 key Return\n700 key Return\n740 key Return\n" +
				"790 key Return\n820 key Return\n850 key Return\n880 key Return\n910 key Return\n940 key Return\n970 print\n990 key F1\n1140 key Return\n1170 print\n1190 key F2\n1210 key F2\n" + SaveOrHatch (wait));
			Assert.Contains ("\"ﾓﾝｽﾀｰ牧場         ﾀﾏｺﾞ 1個所持\"", Screen (output, 610));
			Assert.Contains ("\"経験の書\"", Screen (output, 970));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(71)\n", Screen (output, 1170));
			for (int i = 0; i < 5 && !output.Contains ("が生まれました"); i++) {
				output = Run (wait + 250, CONTINUE + SaveOrHatch (wait));
			}
			string notice = Screen (output, wait);
			Assert.Contains ("forms: GameForm > SubForm(48)\n", notice);
			Assert.Contains ("\"ﾓﾝｽﾀｰ牧場からお知らせ\"", notice);
			string born = Screen (output, wait + 250);
			Assert.Contains ("forms: GameForm > SubForm(76)\n", born);
			Assert.Matches ("\".+が生まれました\"", born);
		}

		/// <summary>With the egg shop raised to level 12 and 10 medals in the saves (a
		/// new game reaches neither in a test run), the shop opens on its modes; おみくじ (122) takes
		/// the medals, the egg chosen gives a level-50 monster on the farm, which goes aboard (船内),
		/// and the picture book (96) lists it as found. With the captain changed to a monster master
		/// (魔物使い), the monster goes with him on the beach quest and fights in its battle beside
		/// him: two monsters (32x32) stand in the battle, the quest's one slime and the crew's.</summary>
		[Fact]
		public void LotteryDrawsAMonsterThatThePictureBookListsAndAMonsterMasterTakesOnAQuest ()
		{
			NewGame ();
			// The egg shop's lot (wharf area 3) at level index 11: the count, then 22 bytes per area,
			// its level after its block id and built flag.
			EditRecord (AppData.RSSYS_SAVE1, p => PutInt (p.bins [AppData.SAVEB_WAHRF_AREA], 4 + 3 * 22 + 5, 11));
			// The first coin set (the free medals): after the ledger's check value, the count of
			// sets, the set's present flag and its item id.
			EditRecord (AppData.RSSYS_SYSSAVE, p => PutInt (p.bins [AppData.SYSSAVEB_COIN], 13, 10));
			// The middle egg is chosen; a large one's (大) monster goes into battle only from a
			// fleet rank of 20, which a test run does not reach, so its draw is run again from the
			// save kept here. The game is saved with the monster aboard.
			string rs = Path.Combine (Save, "rs"), kept = Path.Combine (Save, "kept");
			CopyFiles (rs, kept);
			string output = null;
			for (int i = 0; i < 8 && (output == null || Regex.Matches (Screen (output, 1000), "\"([小中大])\"") [2].Groups [1].Value == "大"); i++) {
				CopyFiles (kept, rs);
				output = Run (1850, CONTINUE + IslandList (450) + "500 tap 167 140\n530 key Return\n560 key F2\n" +
					"600 tap 48 222\n625 key DownArrow\n640 key DownArrow\n655 key DownArrow\n680 tap 167 60\n710 key Return\n740 print\n" +
					"750 key DownArrow\n760 key DownArrow\n770 key DownArrow\n790 key Return\n820 print\n830 key Return\n1000 print\n1010 key Return\n1210 key Return\n" +
					"1270 key UpArrow\n1280 key UpArrow\n1290 key UpArrow\n1300 key Return\n1330 print\n1340 key Return\n1380 key Return\n1400 print\n1420 key F2\n1440 key F2\n1470 tap 96 222\n" +
					"1510 key DownArrow\n1530 key DownArrow\n1550 key DownArrow\n1570 key DownArrow\n1590 key DownArrow\n1610 tap 156 183\n1640 print\n1660 key F2\n1680 key F2\n1700 key F2\n" + SaveFromMenu (1750));
			}
			string modes = Screen (output, 740);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(71)\n", modes);
			Assert.Contains ("\"おみくじ\"", modes);
			Assert.Contains ("\"モンスターおみくじ\"", Screen (output, 820));
			Assert.Contains ("\"たまごを選んでね\"", Screen (output, 1000));
			Assert.Contains ("\"Lv50\"", Screen (output, 1330));
			Assert.Contains ("\"船内\"", Screen (output, 1400));
			string book = Screen (output, 1640);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(96)\n", book);
			Assert.Contains ("\"発見 1/8\"", book);
			// The captain changed to a monster master (MONSTER_MASTER); then 島内 → the quest board (掲示板)
			// → 浜辺の探索 → 出発, whose battle is under way by frame 1600.
			string script = CONTINUE + MONSTER_MASTER + IslandEnd (900) + "1000 tap 65 31\n1030 key Return\n1060 key Return\n1100 key Return\n1120 key F2\n";
			for (int f = 1300; f <= 2200; f += 10) {
				script += f + " print\n";
			}
			string quest = Run (2200, script, true);
			Assert.Matches ("text [0-9]{1,2},106 \\S+ \\S+ \"魔物使い\"", Screen (quest, 760));
			Assert.Matches ("image \\S+ 32x32 #ffffffff \"enemy[0-9]+\"\n((?!== frame).*\n)*?image \\S+ 32x32 #ffffffff \"enemy[0-9]+\"\n", quest.Substring (quest.IndexOf ("== frame 1300\n")));
		}

		/// <summary>Copies the files of folder from into folder to (made when missing).</summary>
		static void CopyFiles (string from, string to)
		{
			Directory.CreateDirectory (to);
			foreach (string file in Directory.GetFiles (from)) {
				File.Copy (file, Path.Combine (to, Path.GetFileName (file)), true);
			}
		}
	}
}
