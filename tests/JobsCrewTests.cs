using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>Jobs through the main menu (F2) of a continued new game: the Crew (仲間) and
	/// Items (ｱｲﾃﾑ) sub-menus and the port's shops (島内).</summary>
	public class JobsCrewTests : GameRunner
	{
		/// <summary>The main menu, then its Crew (仲間) button; after frame 400, as the new game's
		/// ship event (SubForm 26) may show again after continuing.</summary>
		const string CREW_MENU = "450 key F2\n470 tap 190 222\n";

		/// <summary>The screen points of the port lots named names on the first page of the island
		/// list (島内, SubForm 21) of the continued game, each as "X Y" for a tap.</summary>
		string[] LotTaps (params string[] names)
		{
			string list = Screen (Run (501, CONTINUE + "450 key F2\n470 tap 48 222\n500 print\n"));
			string[] taps = new string [names.Length];
			for (int i = 0; i < names.Length; i++) {
				Match m = Regex.Match (list, "text (-?[0-9]+),(-?[0-9]+) \\S+ \\S+ \"" + names [i] + "\"");
				Assert.True (m.Success, names [i] + " not in the island list:\n" + list);
				taps [i] = (int.Parse (m.Groups [1].Value) + 18) + " " + (int.Parse (m.Groups [2].Value) + 35);
			}
			return taps;
		}

		/// <summary>Battle members (17) → the captain's commands → 装備する (16, equipment) → the
		/// weapon slot opens the weapon list; the shield slot asks for the shield skill.</summary>
		[Fact]
		public void CrewEquipmentOpensFromTheBattleMembers ()
		{
			NewGame ();
			string screen = Screen (Run (631, CONTINUE + CREW_MENU + "490 tap 120 95\n530 key Return\n570 key Return\n610 key Return\n630 print\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(17) > SubForm(16)\n", screen);
			Assert.Contains ("\"装備変更\"", screen);
			Assert.Contains ("\"盾装備\"", screen);
			// The weapon list: the wooden sword with its skill note.
			Assert.Contains ("\"攻撃スキルが発動しやすい\"", screen);
		}

		/// <summary>Crew list (15) → ｼﾞｮﾌﾞﾁｪﾝｼﾞ (63) → 剣士 → はい → result popup closed: the captain's
		/// job is now 剣士.</summary>
		[Fact]
		public void JobChangeMakesTheCaptainASwordsman ()
		{
			NewGame ();
			string screen = Screen (Run (751, CONTINUE + CREW_MENU + "490 tap 126 124\n520 key Return\n540 tap 60 104\n570 key DownArrow\n580 key Return\n600 key Return\n730 key Return\n750 print\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(15) > SubForm(63)\n", screen);
			// The current job (left box) is the new one.
			Assert.Matches ("text [0-9]{1,2},106 \\S+ \\S+ \"剣士\"", screen);
			Assert.Contains ("\"現在の職業です\"", screen);
		}

		/// <summary>Buy a 薬草 at the port's 道具屋 (island list 21 → 47 → 52), then Items →
		/// アイテムをみる (29) → 薬草 → はい → 64 heals the crew; the list then shows ×0.</summary>
		[Fact]
		public void HerbBoughtAtTheShopIsUsedUp ()
		{
			NewGame ();
			string output = Run (1151, CONTINUE + "450 key F2\n470 tap 48 222\n490 tap " + LotTaps ("道具屋") [0] + "\n540 key Return\n580 key Return\n630 key Return\n670 key Return\n710 key Return\n" +
				"740 key F2\n770 key F2\n790 tap 236 222\n810 tap 114 152\n840 print\n860 key Return\n930 key Return\n960 print\n1040 key Return\n1100 tap 114 152\n1150 print\n");
			string list = Screen (output, 840);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(29)\n", list);
			Assert.Matches ("text 71,24 \\S+ \\S+ \"薬草\"", list);
			Assert.Contains ("\"×1\"", list);
			string use = Screen (output, 960);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(64)\n", use);
			Assert.Contains ("\"薬草の使用\"", use);
			Assert.Contains ("\"×0\"", Screen (output));
		}

		/// <summary>Buy two 木の剣 at the 武器屋 (21 → 47 → 52), then the 鍛冶屋 (47 → 53): the first
		/// 木の剣 takes the second as material (合成開始); a second fusion then lacks weapons.</summary>
		[Fact]
		public void SmithFusesASwordIntoAnother ()
		{
			NewGame ();
			string[] lots = LotTaps ("武器屋", "鍛冶屋");
			string output = Run (1171, CONTINUE + "450 key F2\n470 tap 48 222\n490 tap " + lots [0] + "\n540 key Return\n580 key Return\n630 tap 100 118\n660 key RightArrow\n680 key Return\n710 key Return\n730 print\n" +
				"740 key F2\n770 key F2\n790 tap 48 222\n810 tap " + lots [1] + "\n850 key Return\n900 key Return\n960 key Return\n1020 key Return\n1050 print\n1080 key F1\n1140 key Return\n1170 print\n");
			Assert.Matches ("text 195,114 \\S+ \\S+ \"2\"", Screen (output, 730));
			string material = Screen (output, 1050);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(53)\n", material);
			Assert.Contains ("\"合成開始\"", material);
			string screen = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(1)\n", screen);
			Assert.Contains ("\"武器が足りません\"", screen);
		}
	}
}
