using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The game through its real start, as the example runs it: the example host is started as its
	/// own program (a fresh game each time), with a save folder and a script of taps, keys and typed
	/// text, and what it prints of the screen is read back.
	/// </summary>
	public class GameTests : IDisposable
	{
		// The slot "データ1" on the title; the captain's and the country's rows of the new-game form.
		const string NEW_GAME =
			"210 tap 50 160\n" +
			"240 tap 140 112\n" +
			"250 type Taro\n" +
			"270 tap 140 66\n" +
			"280 type Umi\n" +
			"300 key DownArrow\n304 key DownArrow\n308 key DownArrow\n312 key DownArrow\n" +
			"320 key Return\n";

		static readonly string data_ = DataFolder ();
		readonly string save_ = Path.Combine (Path.GetTempPath (), "game-tests-" + Guid.NewGuid ().ToString ("N"));

		/// <summary>src/StreamingAssets beside this file's folder.</summary>
		static string DataFolder ([CallerFilePath] string here = "")
		{
			return Path.Combine (Path.GetDirectoryName (Path.GetDirectoryName (here)), "src", "StreamingAssets");
		}

		public void Dispose ()
		{
			if (Directory.Exists (save_)) {
				Directory.Delete (save_, true);
			}
		}

		/// <summary>Runs the example for frames frames and returns what it printed.</summary>
		string Run (int frames, string script)
		{
			string file = Path.GetTempFileName ();
			File.WriteAllText (file, script);
			try {
				var start = new ProcessStartInfo ("dotnet") {
					RedirectStandardOutput = true,
					UseShellExecute = false,
					StandardOutputEncoding = Encoding.UTF8,
				};
				foreach (string a in new[] { typeof (Program).Assembly.Location, "--frames", frames.ToString (), "--save", save_, "--data", data_, "--script", file }) {
					start.ArgumentList.Add (a);
				}
				using (Process p = Process.Start (start)) {
					string output = p.StandardOutput.ReadToEnd ();
					p.WaitForExit ();
					Assert.Equal (0, p.ExitCode);
					return output;
				}
			} finally {
				File.Delete (file);
			}
		}

		/// <summary>The screen printed last: from its "== frame" line on.</summary>
		static string Last (string output)
		{
			return output.Substring (output.LastIndexOf ("== frame", StringComparison.Ordinal));
		}

		[Fact]
		public void BootsToTheTitle ()
		{
			string screen = Last (Run (200, ""));
			Assert.Contains ("forms: TitleForm\n", screen);
			Assert.Contains ("\"データ1\"", screen);
			Assert.Contains ("\"記録がありません\"", screen);
		}

		[Fact]
		public void NewGameReachesTheMainScreenWithTheTypedNamesSaved ()
		{
			string screen = Last (Run (900, NEW_GAME));
			Assert.Contains ("forms: GameForm\n", screen);
			// Store 0: record 0 the system save (its slot summary holds the country's name), record 1
			// the slot with the captain.
			string rs = Path.Combine (save_, "rs");
			Assert.Contains ("Umi", Encoding.UTF8.GetString (File.ReadAllBytes (Path.Combine (rs, "0000"))));
			Assert.Contains ("Taro", Encoding.UTF8.GetString (File.ReadAllBytes (Path.Combine (rs, "0001"))));
		}

		[Fact]
		public void ContinuedGameShowsTheSavedSlotAndItsMainScreen ()
		{
			string first = Last (Run (900, NEW_GAME));
			// The title lists the slot under its country's name; "つづきから" continues it.
			string output = Run (600, "200 print\n210 tap 50 160\n240 tap 120 110\n");
			string title = output.Substring (0, output.IndexOf ("== frame 600", StringComparison.Ordinal));
			Assert.Contains ("\"Umi\"", title);
			Assert.Contains ("\"500G\"", title);
			string screen = Last (output);
			Assert.Contains ("forms: GameForm\n", screen);
			Assert.Contains ("\"0:00:00\"", first);
			Assert.Contains ("\"0:00:00\"", screen);
		}
	}
}
