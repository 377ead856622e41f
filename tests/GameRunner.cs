using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using bririlin.unity.util;
using main;
using Xunit;

// The game runs below start the example as a program of its own, whose server calls run on threads
// in real time while its frames run flat out: one run at a time keeps their timing steady.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs the game through its real start, as the example runs it: the example host is started as
	/// its own program (a fresh game each time) on this runner's save folder, with a script of taps,
	/// keys and typed text, and what it prints of the screen is returned.
	/// </summary>
	public class GameRunner : IDisposable
	{
		/// <summary>A new game in slot 1 ("データ1" on the title) with the captain "Taro" of the
		/// country "Umi"; it reaches the main screen by frame 900.</summary>
		public const string NEW_GAME =
			"210 tap 50 160\n" +
			"240 tap 140 112\n" +
			"250 type Taro\n" +
			"270 tap 140 66\n" +
			"280 type Umi\n" +
			"300 key DownArrow\n304 key DownArrow\n308 key DownArrow\n312 key DownArrow\n" +
			"320 key Return\n";

		/// <summary>With the server, entering a new game is its first login: the login bonus (which
		/// saves the game), the news, the notices and the install bonus come one after another. Return
		/// each 20 frames from frame 400 to 1180 passes them as they come (on the main screen it does
		/// nothing).</summary>
		public static readonly string DAILY = string.Concat (Enumerable.Range (0, 40).Select (i => (400 + i * 20) + " key Return\n"));

		/// <summary>From frame 450 of a continued game: 仲間 → 仲間リスト → the captain → ｼﾞｮﾌﾞﾁｪﾝｼﾞ →
		/// 魔物使い (the fifth job) → はい, printed at frame 760; the menus are closed by frame 850.</summary>
		public const string MONSTER_MASTER = "450 key F2\n470 tap 190 222\n490 tap 126 124\n520 key Return\n540 tap 60 104\n" +
			"570 key DownArrow\n575 key DownArrow\n580 key DownArrow\n585 key DownArrow\n590 key Return\n610 key Return\n740 key Return\n760 print\n" +
			"780 key F2\n800 key F2\n820 key F2\n840 key F2\n";

		/// <summary>Continues slot 1 from the title ("つづきから"); the main screen by frame 300.</summary>
		public const string CONTINUE = "210 tap 50 160\n240 tap 120 110\n";

		static readonly string data_ = DataFolder ();
		public readonly string Save = Path.Combine (Path.GetTempPath (), "game-tests-" + Guid.NewGuid ().ToString ("N"));
		/// <summary>When set, the game server's stand-in runs on this folder (--server), which the
		/// runners of several players (save folders) share.</summary>
		public string Server;

		/// <summary>The data folder the runs read (the shipped data unless a test changes it).</summary>
		public string Data = data_;

		/// <summary>Src/StreamingAssets beside this file's folder.</summary>
		static string DataFolder ([CallerFilePath] string here = "")
		{
			return Path.Combine (Path.GetDirectoryName (Path.GetDirectoryName (here)), "src", "StreamingAssets");
		}

		public void Dispose ()
		{
			foreach (string dir in new[] { Save, Server }) {
				if (dir != null && Directory.Exists (dir)) {
					Directory.Delete (dir, true);
				}
			}
		}

		/// <summary>Makes the new game of NEW_GAME in slot 1, running it again (at most 3 times) while
		/// the slot is not written yet: the new game saves once its server thread (SubForm 125) is
		/// over, which a busy machine may not reach in the run's frames. With the server the day's
		/// first login is passed too (DAILY).</summary>
		public void NewGame ()
		{
			for (int i = 0; i < 3 && !File.Exists (Path.Combine (Save, "rs", "0001")); i++) {
				Run (Server == null ? 900 : 1300, NEW_GAME + (Server == null ? "" : DAILY));
			}
		}

		/// <summary>The new game of NewGame, continued, then the script. With the server, the new game
		/// has its server id, so the start first asks for a friend name: an empty one passes.</summary>
		public string Continued (int frames, string script, bool all = false)
		{
			NewGame ();
			return Run (frames, (Server == null ? "" : FRIEND_ENTRY) + CONTINUE + script, all);
		}

		/// <summary>The friend entry that a start with the server opens over the title while the player
		/// has a server id and no friend name: an empty name typed ahead passes it.</summary>
		public const string FRIEND_ENTRY = "1 type\n";

		/// <summary>Runs the example for frames frames with the script and returns what it printed.</summary>
		public string Run (int frames, string script, bool all = false)
		{
			string file = Path.GetTempFileName ();
			File.WriteAllText (file, script);
			try {
				var start = new ProcessStartInfo ("dotnet") {
					RedirectStandardOutput = true,
					UseShellExecute = false,
					StandardOutputEncoding = Encoding.UTF8,
				};
				foreach (string a in new[] { typeof (Program).Assembly.Location, "--frames", frames.ToString (), "--save", Save, "--data", Data, "--script", file, "--all", all ? "1" : "0" }) {
					start.ArgumentList.Add (a);
				}
				if (Server != null) {
					start.ArgumentList.Add ("--server");
					start.ArgumentList.Add (Server);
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

		/// <summary>The screen printed at frame (the last one when frame is 0): from its "== frame"
		/// line to the next.</summary>
		public static string Screen (string output, int frame = 0)
		{
			int i = frame == 0 ? output.LastIndexOf ("== frame", StringComparison.Ordinal) : output.IndexOf ("== frame " + frame + "\n", StringComparison.Ordinal);
			Assert.True (i >= 0, "no screen printed at frame " + frame);
			int j = output.IndexOf ("== frame", i + 1, StringComparison.Ordinal);
			return j < 0 ? output.Substring (i) : output.Substring (i, j - i);
		}

		/// <summary>The main menu's save (soft keys ﾒﾆｭｰ, ｾｰﾌﾞ, then Return) from frame f.</summary>
		public static string SaveFromMenu (int f)
		{
			return f + " key F2\n" + (f + 10) + " key F1\n" + (f + 30) + " key Return\n";
		}

		/// <summary>The middle of the text drawn on the screen.</summary>
		public static int[] Centre (string screen, string text)
		{
			Match m = Regex.Match (screen, "text (-?\\d+),(-?\\d+) (\\d+)x(\\d+) \\S+ \"" + text + "\"");
			Assert.True (m.Success, text + " not on the screen");
			return new int[] { int.Parse (m.Groups[1].Value) + int.Parse (m.Groups[3].Value) / 2, int.Parse (m.Groups[2].Value) + int.Parse (m.Groups[4].Value) / 2 };
		}

		/// <summary>The runs read a copy of the shipped data where field field of row row (-1: of every
		/// row) of the table reads value; a table named with its extension is that file of the data
		/// folder (a map: after its size line, a line a cell).</summary>
		public void Patch (string table, int row, int field, string value)
		{
			if (!Data.StartsWith (Save)) {
				string copy = Path.Combine (Save, "data");
				foreach (string file in Directory.GetFiles (Data, "*", SearchOption.AllDirectories)) {
					string to = Path.Combine (copy, Path.GetRelativePath (Data, file));
					Directory.CreateDirectory (Path.GetDirectoryName (to));
					File.Copy (file, to);
				}
				Data = copy;
			}
			string path = Path.Combine (Data, table.Contains ('.') ? table : Path.Combine ("xls", table + ".txt"));
			string[] lines = File.ReadAllLines (path);
			for (int i = 1; i < lines.Length; i++) {
				if (row == -1 || row == i - 1) {
					string[] fields = lines [i].Split ('\t');
					fields [field] = value;
					lines [i] = string.Join ("\t", fields);
				}
			}
			File.WriteAllLines (path, lines);
		}

		/// <summary>Rewrites record id of store 0 (a Property) through edit.</summary>
		public void EditRecord (int id, Action<Property> edit)
		{
			string file = Path.Combine (Save, "rs", id.ToString ("D4"));
			Property p = new Property ();
			p.Load (File.ReadAllBytes (file));
			edit (p);
			File.WriteAllBytes (file, p.ToByteArray ());
		}

		/// <summary>The saved captain's attack and defence raised by 50 (his added params, after his
		/// model id, name, type and their count), as long play would, so that the pirate's leader, who
		/// wins the ship-to-ship battle now and then, is beaten.</summary>
		public void StrengthenCaptain ()
		{
			EditRecord (AppData.RSSYS_SAVE1, p => {
				byte[] taro = { 0, 0, 0, 0, 0, 0, 0, 4, (byte)'T', (byte)'a', (byte)'r', (byte)'o', 0, 0, 0, 0, 0, 0, 0, 6 };
				byte[] crew = p.bins.Single (b => b != null && b.AsSpan ().IndexOf (taro) >= 0);
				int param = crew.AsSpan ().IndexOf (taro) + taro.Length;
				PutInt (crew, param + 8, 50);
				PutInt (crew, param + 12, 50);
			});
		}

		/// <summary>The big-endian int at offset of bytes (StreamUtil's order).</summary>
		public static int GetInt (byte[] bytes, int offset)
		{
			return BinaryPrimitives.ReadInt32BigEndian (bytes.AsSpan (offset));
		}

		/// <summary>Writes value as the big-endian int at offset of bytes (StreamUtil's order).</summary>
		public static void PutInt (byte[] bytes, int offset, int value)
		{
			for (int i = 0; i < 4; i++) {
				bytes [offset + i] = (byte)(value >> (24 - 8 * i));
			}
		}
	}
}
