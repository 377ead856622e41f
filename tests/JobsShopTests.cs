using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs (the farm, the board game, medals and billing, the
	/// system menu's specials, data migration, the version check), driven from a new game. There is no game
	/// server, no store and no publisher here: their jobs are tested on the path the game takes
	/// without them.
	/// </summary>
	public class JobsShopTests : GameRunner
	{
		/// <summary>The main menu (F2) once the ship's arrival (SubForm 26) is over, then the System
		/// sub-menu scrolled to its end, where ﾒﾀﾞﾙ購入履歴 sits at y 125 and ゲーム終了 at y 183.</summary>
		static readonly string SYSTEM_END = "420 key F2\n440 tap 96 222\n" + Downs (450);

		/// <summary>Ten DownArrow presses from frame start on, one each 4 frames.</summary>
		static string Downs (int start)
		{
			return string.Concat (Enumerable.Range (0, 10).Select (i => (start + i * 4) + " key DownArrow\n"));
		}

		/// <summary>The main menu (F2), then the Items sub-menu.</summary>
		const string ITEMS = "420 key F2\n440 tap 236 222\n";

		/// <summary>Sixty LeftArrow presses: the cursor (and the camera after it) leaves the ship's
		/// deck for the wharf, where the egg shop's lot is at 125,120 and the board game's at 125,95.</summary>
		static readonly string WHARF = string.Concat (Enumerable.Range (0, 60).Select (i => (420 + i * 3) + " key LeftArrow\n"));

		[Fact]
		public void EggShopShowsTheFarmAndAsksForAnEgg ()
		{
			// The egg shop's lot (shop type 7) opens the farm (71); a free slot asks for an egg
			// from the ship's store, which a new game has none of.
			string output = Continued (690, WHARF + "610 tap 125 120\n620 print\n630 key Return\n650 print\n660 tap 30 60\n690 print\n");
			Assert.Contains ("forms: GameForm > SubForm(47)\n", Screen (output, 620));
			Assert.Contains ("\"卵屋\"", Screen (output, 620));
			string farm = Screen (output, 650);
			Assert.Contains ("forms: GameForm > SubForm(71)\n", farm);
			Assert.Contains ("ﾀﾏｺﾞ 0個所持", farm);
			Assert.Contains ("\"20体\"", farm);
			Assert.Contains ("\"空き\"", farm);
			string ask = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(71) > SubForm(1)\n", ask);
			Assert.Contains ("\"たまごがありません\"", ask);
		}

		[Fact]
		public void BoardGameNeedsTheServerTime ()
		{
			// The board game's lot (shop type 10) opens the board game (69), which without the
			// server's time refuses with its own message.
			string output = Continued (660, WHARF + "610 tap 125 95\n620 print\n630 key Return\n660 print\n");
			Assert.Contains ("\"すごろく屋\"", Screen (output, 620));
			string refused = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(1)\n", refused);
			Assert.Contains ("\"時刻の取得に失敗しています\"", refused);
		}

		[Fact]
		public void MedalShopIsClosedAndNoMedalIsBought ()
		{
			// メダルをゲット: with billing closed the shop says so; the medal ledger (ﾒﾀﾞﾙ購入履歴,
			// second page) holds only the new game's 5 free medals, and a paid total of 0.
			string output = Continued (600, ITEMS + "460 tap 156 125\n480 print\n500 tap 120 160\n505 key F2\n510 tap 96 222\n" +
				Downs (520) + "570 tap 156 125\n580 key RightArrow\n600 print\n");
			string shop = Screen (output, 480);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(1)\n", shop);
			Assert.Contains ("\"充值功能没有开放\"", shop);
			string history = Screen (output);
			Assert.Contains ("> SubForm(123)\n", history);
			Assert.Contains ("\"ﾒﾀﾞﾙの増減状況\"", history);
			Assert.Contains ("\"0⇒5\"", history);
			Assert.Contains ("\"有料\"", history);
			Assert.Matches ("text \\d+,186 6x12 #[0-9a-f]+ \"0\"", history);
		}

		[Fact]
		public void VersionCheckOfflineFailsAndOpensNothing ()
		{
			// オススメショップ is wrapped in the version check (106); with no server it fails with the
			// game's own message and the shop (BillingForm) never opens.
			// The check runs on a thread in real time: its answer is looked at well after.
			string output = Continued (1520, ITEMS + "460 tap 156 96\n1500 print\n1510 tap 120 160\n1520 print\n");
			string failed = Screen (output, 1500);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30) > SubForm(1)\n", failed);
			Assert.Contains ("\"通信に失敗しました\"", failed);
			Assert.DoesNotContain ("BillingForm", output);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30)\n", Screen (output));
		}

		[Fact]
		public void SendingTheGameDataFailsOfflineAndKeepsTheSlot ()
		{
			// Title → データ移行 (127) → ゲームデータを送る, confirmed: with no server the code is never
			// issued; the game says so and the title still lists the slot.
			NewGame ();
			string output = Run (6000, "210 tap 120 238\n230 print\n240 tap 120 200\n250 print\n280 key Return\n");
			Assert.Contains ("\"ゲームデータを送る\"", Screen (output, 230));
			Assert.Contains ("\"ゲームデータの移行を始めます\"", Screen (output, 250));
			string failed = Screen (output);
			Assert.Contains ("forms: TitleForm > SubForm(1)\n", failed);
			Assert.Contains ("\"通信に失敗しました\"", failed);
			Assert.Contains ("\"Umi\"", failed);
		}

		[Fact]
		public void QuitAsksFirstThenEndsTheApp ()
		{
			string no = Continued (540, SYSTEM_END + "500 tap 156 183\n510 print\n520 tap 155 160\n540 print\n");
			string ask = Screen (no, 510);
			Assert.Contains ("\"ゲームを終了します\"", ask);
			Assert.Contains ("\"いいえ\"", ask);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(30)\n", Screen (no));
			string yes = Run (540, CONTINUE + SYSTEM_END + "500 tap 156 183\n520 tap 78 160\n540 print\n");
			Assert.Contains ("the game quit", yes);
		}
	}
}
