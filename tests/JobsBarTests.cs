using Xunit;

namespace Tests
{
	/// <summary>Recruiting crew at the port's bar (酒場) of a continued new game.</summary>
	public class JobsBarTests : GameRunner
	{
		/// <summary>島内 (21) scrolled three rows down to the bar, which a tap opens (47); 仲間を集める
		/// opens the recruit list (50).</summary>
		public const string BAR = "450 key F2\n470 tap 48 222\n495 key DownArrow\n510 key DownArrow\n525 key DownArrow\n540 tap 71 140\n600 key Return\n";

		/// <summary>One recruit from the list (50) at frame: the cheapest tier (2 medals) → the three
		/// candidates (24) → the first → 決定 → 39 "…が加わった!!" → よろしく → the new member's
		/// parameters (16), closed back to 50 at frame + 220.</summary>
		public static string Recruit (int frame)
		{
			return frame + " key Return\n" + (frame + 60) + " key Return\n" + (frame + 120) + " key Return\n" + (frame + 180) + " key Return\n" + (frame + 220) + " key F2\n";
		}

		/// <summary>Two recruits join the crew (1 → 3 of 10) and take 2 medals each, so the new
		/// game's 5 medals are too few for a third.</summary>
		[Fact]
		public void TwoRecruitsJoinAndSpendTheMedals ()
		{
			string output = Continued (1181, BAR + "650 print\n" + Recruit (660) + "835 print\n870 print\n" + Recruit (900) + "1130 print\n1140 key Return\n1180 print\n");
			Assert.Contains ("\"酒場     1/10名\"", Screen (output, 650));
			Assert.Matches ("\"新しく.+が加わった!!\"", Screen (output, 835));
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(50) > SubForm(95) > SubForm(16)\n", Screen (output, 870));
			Assert.Contains ("\"酒場     3/10名\"", Screen (output, 1130));
			string refused = Screen (output);
			Assert.Contains ("forms: GameForm > SubForm(2) > SubForm(50) > SubForm(66) > SubForm(1)\n", refused);
			Assert.Contains ("\"メダルが足りません\"", refused);
		}
	}
}
