using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
	/// <summary>Jobs J1-J3: start the app, start a new game, continue it (through the real start).</summary>
	public class GameTests : GameRunner
	{
		[Fact]
		public void BootsToTheTitle ()
		{
			string screen = Screen (Run (200, ""));
			Assert.Contains ("forms: TitleForm\n", screen);
			Assert.Contains ("\"データ1\"", screen);
			Assert.Contains ("\"記録がありません\"", screen);
		}

		[Fact]
		public void NewGameReachesTheMainScreenWithTheTypedNamesSaved ()
		{
			string screen = Screen (Run (900, NEW_GAME));
			Assert.Contains ("forms: GameForm", screen);
			// Store 0: record 0 is the system save (its slot summary holds the country's name),
			// record 1 the slot with the captain.
			string rs = Path.Combine (Save, "rs");
			Assert.Contains ("Umi", Encoding.UTF8.GetString (File.ReadAllBytes (Path.Combine (rs, "0000"))));
			Assert.Contains ("Taro", Encoding.UTF8.GetString (File.ReadAllBytes (Path.Combine (rs, "0001"))));
		}

		[Fact]
		public void ContinuedGameShowsTheSavedSlotAndItsMainScreen ()
		{
			Run (900, NEW_GAME);
			string output = Run (300, "200 print\n" + CONTINUE);
			// The title lists the slot under its country's name, with its money.
			string title = Screen (output, 200);
			Assert.Contains ("\"Umi\"", title);
			Assert.Contains ("\"500G\"", title);
			Assert.Contains ("forms: GameForm", Screen (output));
		}
	}
}
