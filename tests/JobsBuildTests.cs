using System.IO;
using System.Linq;
using bririlin.unity.util;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs (the main screen's storeys, the ship's facilities, the port's
	/// lots, its shop, the prisoners and the palace), driven from a continued new game once the
	/// ship's arrival (SubForm 26) is over: the view is the deck, with the port above it.
	/// </summary>
	public class JobsBuildTests : GameRunner
	{
		/// <summary>One key up moves the view over the port: the palace lot sits at (166,24), the
		/// shop 道具屋 at (46,54) and the empty lot at (46,114).</summary>
		const string PORT = "440 key UpArrow\n";

		/// <summary>Map (地図) in the main menu, then two storeys down: inside the ship (upper floor).</summary>
		const string INSIDE = "440 key F2\n460 tap 144 222\n500 key DownArrow\n530 key DownArrow\n560 key Return\n";

		/// <summary>The storey select of the map button takes the view from the deck inside the
		/// ship, where its rooms are drawn; a tap on the bedroom (寝室) opens its information (40).</summary>
		[Fact]
		public void MapSelectShowsTheInsideOfTheShip ()
		{
			string output = Continued (600, "435 print\n" + INSIDE + "575 print\n580 tap 12 138\n600 print\n", true);
			Assert.DoesNotContain ("\"ship_room\"", Screen (output, 435));
			string inside = Screen (output, 575);
			Assert.Contains ("forms: GameForm\n", inside);
			Assert.Contains ("\"ship_floor\"", inside);
			Assert.Contains ("\"ship_room\"", inside);
			string room = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(40)\n", room);
			Assert.Contains ("text 28,0 24x12 #ffffffff \"寝室\"", room);
			Assert.Contains ("\"快適\"", room);
		}

		/// <summary>A new game continued before it was saved after its first ship's event: the event plays
		/// again and puts the captain (the crew's only one) on the deck, as the new game's own event
		/// does; the game saved then holds that map (the ship's, ships_ 0, Ship.IndexOf 0), the first of
		/// the 41 last bytes of his record (map, id, home, works, party, monster flag, wharf site).</summary>
		[Fact]
		public void ContinuedNewGamePutsTheCaptainOnTheDeckAgain ()
		{
			Continued (460, SaveFromMenu (420));
			Property save = new Property ();
			save.Load (File.ReadAllBytes (Path.Combine (Save, "rs", AppData.RSSYS_SAVE1.ToString ("D4"))));
			byte[] humans = save.bins [AppData.SAVEB_HUMAN];
			Assert.Equal (1, GetInt (humans, 0));
			Assert.Equal (new[] { 0, 0, 0 }, Enumerable.Range (0, 3).Select (i => GetInt (humans, humans.Length - 41 + 4 * i)));
		}

		/// <summary>Build (建築) lists the facilities; a dining room (食堂, 200G) put on a free floor
		/// cell stands there as a room, and the game saved then (back leaves the build mode, then the main
		/// menu, F1) holds 200G less.</summary>
		[Fact]
		public void BuiltRoomAppearsOnTheShipMap ()
		{
			const string room = "image 60,123 60x45 #ffffffff \"ship_room\"";
			string output = Continued (760, INSIDE + "580 key F2\n600 tap 8 222\n620 print\n640 key Return\n665 print\n670 tap 90 154\n690 print\n700 key F2\n715 key F2\n730 key F1\n760 print\n", true);
			string list = Screen (output, 620);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(14)\n", list);
			Assert.Contains ("\"食堂\"", list);
			Assert.Contains ("\"200\"", list);
			Assert.DoesNotContain (room, Screen (output, 665));
			string built = Screen (output, 690);
			Assert.Contains ("forms: GameForm\n", built);
			Assert.Contains (room, built);
			Assert.Contains ("\"上階 食堂\"", built);
			Assert.Contains ("\"ゲームセーブ中\"", Screen (output));
			Assert.Contains ("\"300G\"", Screen (Run (200, "")));
		}

		/// <summary>A dining room put from the build list stands as a building site; a recruit of
		/// the bar (a ship member) changed to a carpenter (仲間リスト, its page of ship members → ｼﾞｮﾌﾞﾁｪﾝｼﾞ
		/// → 大工) walks to the site and builds it, and the room stands finished on the upper floor.</summary>
		[Fact]
		public void BuiltRoomIsFinishedByACarpenter ()
		{
			const string room = "image 60,123 60x45 #ffffffff \"ship_room\"";
			string output = Continued (2800, INSIDE + "580 key F2\n600 tap 8 222\n640 key Return\n670 tap 90 154\n700 key F2\n715 key F2\n730 key F2\n750 print\n" +
				"850 key F2\n870 tap 48 222\n895 key DownArrow\n910 key DownArrow\n925 key DownArrow\n940 tap 71 140\n1000 key Return\n1060 key Return\n1120 key Return\n1180 key Return\n1240 key Return\n1280 key F2\n1300 key F2\n1320 key F2\n" +
				"1400 key F2\n1420 tap 190 222\n1440 tap 126 124\n1470 key RightArrow\n1490 key Return\n1510 tap 60 104\n1540 key DownArrow\n1545 key DownArrow\n1550 key Return\n1570 key Return\n1700 key Return\n1720 print\n" +
				"1740 key F2\n1760 key F2\n1780 key F2\n1800 key F2\n1820 print\n2800 print\n", true);
			Assert.DoesNotContain (room, Screen (output, 750));
			string change = Screen (output, 1720);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(15) > SubForm(63)\n", change);
			Assert.Matches ("text [0-9]{1,2},106 \\S+ \\S+ \"大工\"", change);
			Assert.Contains ("\"現在の職業です\"", change);
			Assert.DoesNotContain (room, Screen (output, 1820));
			string built = Screen (output);
			Assert.Contains ("forms: GameForm\n", built);
			Assert.Contains (room, built);
		}

		/// <summary>The empty lot offers the shops the player owns; building one (300G) starts
		/// the work, whose remaining time the lot then shows; the game saved then holds 200G.</summary>
		[Fact]
		public void EmptyLotStartsBuildingAShop ()
		{
			string output = Continued (600, PORT + "460 tap 46 114\n480 print\n490 key Return\n510 print\n520 key Return\n540 print\n550 key F2\n570 key F1\n600 print\n");
			string choose = Screen (output, 480);
			Assert.Contains ("forms: GameForm > SubForm(46)\n", choose);
			Assert.Contains ("\"道具屋\"", choose);
			Assert.Contains ("\"300\"", choose);
			Assert.Contains ("\"道具屋の建築\"", Screen (output, 510));
			string building = Screen (output, 540);
			Assert.Contains ("forms: GameForm\n", building);
			Assert.Contains ("\"1:00:00\"", building);
			Assert.Contains ("\"ゲームセーブ中\"", Screen (output));
			Assert.Contains ("\"200G\"", Screen (Run (200, "")));
		}

		/// <summary>The shop lot → 買い物をする → 買う lists its goods; buying one herb (薬草, 20G)
		/// shows it as owned, and the game saved then holds 480G.</summary>
		[Fact]
		public void ShopSellsAnHerb ()
		{
			string output = Continued (750, PORT + "460 tap 46 54\n480 print\n490 key Return\n530 key Return\n560 print\n570 key Return\n600 key Return\n630 key Return\n650 print\n" +
				"660 key F2\n680 key F2\n700 key F2\n720 key F1\n750 print\n");
			string select = Screen (output, 480);
			Assert.Contains ("forms: GameForm > SubForm(47)\n", select);
			Assert.Contains ("\"買い物をする\"", select);
			string list = Screen (output, 560);
			Assert.Contains ("forms: GameForm > SubForm(52)\n", list);
			Assert.Contains ("\"薬草\"", list);
			Assert.DoesNotContain ("\"1\"", list);
			Assert.Contains ("text 195,114 6x12 #1e1e1eff \"1\"", Screen (output, 650));
			Assert.Contains ("\"ゲームセーブ中\"", Screen (output));
			Assert.Contains ("\"480G\"", Screen (Run (200, "")));
		}

		/// <summary>A tap on the prison room (牢屋) inside the ship opens the captives' list (38),
		/// which without captives yet says the prison is empty.</summary>
		[Fact]
		public void PrisonRoomSaysThereAreNoPrisoners ()
		{
			string screen = Screen (Continued (600, INSIDE + "580 tap 60 169\n600 print\n"));
			Assert.Contains ("forms: GameForm > SubForm(1)\n", screen);
			Assert.Contains ("\"上階 牢屋\"", screen);
			Assert.Contains ("\"牢屋に囚人がいません\"", screen);
		}

		/// <summary>At the palace the prizes earned (money of 100G or more) are listed, their 2 medals
		/// and a treasure are granted, and the next visit opens the palace's menu.</summary>
		[Fact]
		public void PalaceGrantsTheEarnedPrize ()
		{
			string output = Continued (860, PORT + "460 tap 166 24\n500 print\n560 key F2\n620 print\n640 key Return\n700 key Return\n740 key Return\n780 tap 166 24\n860 print\n");
			string earned = Screen (output, 500);
			Assert.Contains ("forms: GameForm > SubForm(31) > SubForm(34)\n", earned);
			Assert.Contains ("\"達成したご褒美条件\"", earned);
			Assert.Contains ("\"所持金100G以上\"", earned);
			Assert.DoesNotContain ("100,000", earned);
			Assert.Contains ("\"ﾒﾀﾞﾙ 2枚 がもらえる！\"", Screen (output, 620));
			string again = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(31)\n", again);
			Assert.Contains ("\"ごほうびの条件リスト\"", again);
		}
	}
}
