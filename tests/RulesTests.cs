using System.IO;
using System.Linq;
using System.Text;
using bririlin.unity.util;
using main;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Rules the jobs rest on, through the real start: the new game's entry (SubForm 57) and the
	/// saves of store 0 (record 0 the system save, 1 and 2 the slots, 3 and 4 their backups, 5 and
	/// 6 their mirrors): saved again, during a quest, in the second slot, damaged or empty.
	/// </summary>
	public class RulesTests : GameRunner
	{
		byte[] Record (int id)
		{
			return File.ReadAllBytes (Path.Combine (Save, "rs", id.ToString ("D4")));
		}

		void Damage (int id, byte[] bytes)
		{
			File.WriteAllBytes (Path.Combine (Save, "rs", id.ToString ("D4")), bytes);
		}

		static readonly byte[] GARBAGE = Encoding.ASCII.GetBytes (string.Concat (Enumerable.Repeat ("not a save record. ", 30)));

		// ---- name entry ----

		[Fact]
		public void NameEntryRefusesABannedWordResetsTheCaptainWithTheSexAndBackStartsNoGame ()
		{
			// The captain's row (y 112) takes a name with a banned word (banword.txt), then "Taro";
			// the sex row (y 89) is switched with the right key.
			string output = Run (360, "210 tap 50 160\n240 tap 140 112\n250 type xbadwordx\n260 print\n270 key Return\n280 print\n" +
				"290 tap 140 112\n300 type Taro\n310 print\n320 tap 140 89\n330 key RightArrow\n340 print\n350 key F2\n");
			string refused = Screen (output, 260);
			Assert.Contains ("forms: TitleForm > SubForm(57) > SubForm(1)\n", refused);
			Assert.Contains ("\"不可使用禁用词，请重试\"", refused);
			string kept = Screen (output, 280);
			Assert.Contains ("forms: TitleForm > SubForm(57)\n", kept);
			Assert.Contains ("\"船山のりお\"", kept);
			Assert.DoesNotContain ("badword", kept);
			Assert.Contains ("\"Taro\"", Screen (output, 310));
			string woman = Screen (output, 340);
			Assert.Contains ("\"女\"", woman);
			Assert.Contains ("\"海原ふねみ\"", woman);
			Assert.DoesNotContain ("\"Taro\"", woman);
			// Back (F2) leaves the entry without starting a game: the slot stays empty.
			string back = Screen (output);
			Assert.Contains ("forms: TitleForm\n", back);
			Assert.Equal (2, back.Split ("\"記録がありません\"").Length - 1);
			Assert.False (File.Exists (Path.Combine (Save, "rs", "0001")));
		}

		[Fact]
		public void NewGameMakesTheCaptainOfTheChosenSexAndJob ()
		{
			// Sex (row y 89) and job (row y 135) one step right, then 冒険スタート; after the ship's
			// arrival, main menu → 仲間 → 仲間リスト (15).
			string screen = Screen (Run (990, "210 tap 50 160\n240 tap 140 89\n250 key RightArrow\n260 tap 140 135\n270 key RightArrow\n" +
				"290 key DownArrow\n300 key Return\n910 key F2\n930 tap 190 222\n950 tap 126 124\n"));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(15)\n", screen);
			Assert.Contains ("\"海原ふねみ\"", screen);
			Assert.Contains ("\"剣士 Lv1\"", screen);
		}

		// ---- saves ----

		[Fact]
		public void SavingAgainBacksUpTheLastSavesMirrorsTheNewOnesAndKeepsTheTables ()
		{
			// A new game saved once it has its ship, then continued and saved again at once.
			Run (960, NEW_GAME + SaveFromMenu (900));
			byte[] system = Record (AppData.RSSYS_SYSSAVE);
			byte[] slot = Record (AppData.RSSYS_SAVE1);
			Assert.Contains ("forms: GameForm > SubForm(2)\n", Screen (Run (360, CONTINUE + SaveFromMenu (300))));
			Assert.Equal (system, Record (AppData.RSSYS_SYSSAVE_BACKUP));
			Assert.Equal (slot, Record (AppData.RSSYS_SAVE_BACKUP));
			Assert.Equal (Record (AppData.RSSYS_SYSSAVE), Record (AppData.RSSYS_SYSSAVE_MIRROR));
			Assert.Equal (Record (AppData.RSSYS_SAVE1), Record (AppData.RSSYS_SAVE_MIRROR));
			Assert.NotEqual (slot, Record (AppData.RSSYS_SAVE1));
			// Every table, loaded and saved again, keeps its bytes (only the player and crew move on
			// with play); the enemy table holds entries.
			Property before = new Property ();
			before.Load (slot);
			Property after = new Property ();
			after.Load (Record (AppData.RSSYS_SAVE1));
			Assert.True (before.bins [AppData.SAVEB_ENEMY].Length > 4);
			for (int i = AppData.SAVEB_EQUIP; i < AppData.SAVEB_END; i++) {
				Assert.True (before.bins [i].SequenceEqual (after.bins [i]), "save bin " + i + " changed by loading it");
			}
		}

		/// <summary>A game saved while its party is out on a quest (島内 → 掲示板 → 浜辺の探索 → 出発)
		/// continues, and the quest comes to its end (QuestClear, 41).</summary>
		[Fact]
		public void GameSavedDuringAQuestContinuesTheQuest ()
		{
			string lots = NEW_GAME + "1000 key F2\n1020 tap 48 222\n1040 key DownArrow\n1050 key DownArrow\n1060 key DownArrow\n1070 print\n";
			int[] centre = Centre (Screen (Run (1070, lots)), "掲示板");
			string board = centre [0] + " " + centre [1];
			Directory.Delete (Save, true);
			string saved = Screen (Run (1360, lots + "1080 tap " + board + "\n1110 key Return\n1140 key Return\n1180 key Return\n1200 key F2\n" + SaveFromMenu (1300)));
			Assert.Contains ("forms: GameForm > SubForm(2)\n", saved);
			string output = Run (2000, CONTINUE + "300 print\n");
			Assert.Contains ("forms: GameForm\n", Screen (output, 300));
			string back = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(41)\n", back);
			Assert.Contains ("\"浜辺の探索から  帰還\"", back);
		}

		[Fact]
		public void SecondSlotKeepsItsGameApartFromTheFirst ()
		{
			Run (900, NEW_GAME.Replace ("210 tap 50 160", "210 tap 50 200"));
			Assert.Empty (Record (AppData.RSSYS_SAVE1));
			string output = Run (300, "200 print\n210 tap 50 200\n240 tap 120 110\n");
			string title = Screen (output, 200);
			Assert.Matches ("text 28,170 \\S+ \\S+ \"記録がありません\"", title);
			Assert.Matches ("text 28,210 \\S+ \\S+ \"Umi\"", title);
			Assert.Contains ("\"500G\"", title);
			Assert.Contains ("forms: GameForm", Screen (output));
		}

		[Fact]
		public void DamagedOrEmptySlotFailsToLoadAndCanBeStartedAgain ()
		{
			NewGame ();
			Damage (AppData.RSSYS_SAVE1, GARBAGE);
			string output = Run (330, CONTINUE + "260 print\n270 key Return\n300 tap 120 128\n");
			string failed = Screen (output, 260);
			Assert.Contains ("forms: TitleForm > SubForm(1)\n", failed);
			Assert.Contains ("\"データの読み込みに失敗しました\"", failed);
			// はじめから, below つづきから, starts a new game in the slot.
			Assert.Contains ("forms: TitleForm > SubForm(57)\n", Screen (output));
			Damage (AppData.RSSYS_SAVE1, new byte[0]);
			Assert.Contains ("\"データの読み込みに失敗しました\"", Screen (Run (260, CONTINUE + "260 print\n"), 260));
		}

		[Fact]
		public void DamagedSystemSaveShowsEmptySlotsAndIsNotBackedUp ()
		{
			NewGame ();
			Damage (AppData.RSSYS_SYSSAVE, GARBAGE);
			string output = Run (900, "200 print\n" + NEW_GAME);
			string title = Screen (output, 200);
			Assert.Contains ("forms: TitleForm\n", title);
			Assert.Equal (2, title.Split ("\"記録がありません\"").Length - 1);
			Assert.Contains ("forms: GameForm", Screen (output));
			// The new game's system save replaced it, and the unreadable one was not kept as the backup.
			Assert.Contains ("Umi", Encoding.UTF8.GetString (Record (AppData.RSSYS_SYSSAVE)));
			Assert.Empty (Record (AppData.RSSYS_SYSSAVE_BACKUP));
		}
	}
}
