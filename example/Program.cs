using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStandIn;

/// <summary>
/// Does Unity's part for the game's MonoBehaviour (main.MainBehaviour) and no more: sets up the
/// stand-in (screen, data and save folders), attaches the behaviour, then runs frames, feeding taps
/// and keys from a script file and printing, at the frames asked for, what the screen shows (the
/// texts drawn with their positions) and the form stack.
///
/// Usage: dotnet run --project example -- [--frames N] [--script FILE] [--save DIR] [--data DIR] [--server DIR] [--log 1] [--all 1]
/// (--all prints every drawn item, images and rectangles too, not only the texts; --server starts the
/// game server's stand-in on its folder DIR and points the game at it through GAME_SERVER_URL)
/// Script lines (# starts a comment), each at a frame number:
///   FRAME tap X Y          a tap at screen pixel (X, Y), top-left origin
///   FRAME key NAME         a key pressed for one frame (a UnityEngine.KeyCode name: Return, UpArrow…)
///   FRAME type TEXT        TEXT typed into the open text-entry panel, then OK
///   FRAME print            print the screen
/// The last frame is always printed.
/// </summary>
public static class Program
{
	public static int Main (string[] args)
	{
		int frames = 600;
		string script = null;
		string save = Path.Combine (Path.GetTempPath (), "program-save");
		string data = FindData ();
		string server = null;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args [i]) {
			case "--frames": frames = int.Parse (args [i + 1]); break;
			case "--script": script = args [i + 1]; break;
			case "--save": save = args [i + 1]; break;
			case "--data": data = args [i + 1]; break;
			case "--server": server = args [i + 1]; break;
			case "--log": Host.LogToConsole = args [i + 1] != "0"; break;
			case "--all": all_ = args [i + 1] != "0"; break;
			default: Console.Error.WriteLine ("unknown option " + args [i]); return 2;
			}
		}
		var actions = new SortedDictionary<int, List<string[]>> ();
		if (script != null) {
			foreach (string raw in File.ReadAllLines (script)) {
				string line = raw.Split ('#') [0].Trim ();
				if (line.Length == 0) {
					continue;
				}
				string[] w = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int at = int.Parse (w [0]);
				if (!actions.ContainsKey (at)) {
					actions [at] = new List<string[]> ();
				}
				actions [at].Add (w);
			}
		}

		ServerStandIn.GameServer gameServer = null;
		if (server != null) {
			gameServer = ServerStandIn.GameServer.Start (server, main.AppData.APPLI_VERSION);
			Environment.SetEnvironmentVariable (bririlin.common.cfg.Config.SERVER_URL_KEY, gameServer.Url);
		}
		Host.Device = Device;
		Host.SetScreen (240, 280);
		Host.SetPaths (save, data);
		Host.Attach<main.MainBehaviour> ();
		var released = new List<KeyCode> ();
		for (int frame = 1; frame <= frames && !Host.QuitRequested; frame++) {
			foreach (KeyCode k in released) {
				Host.SetKey (k, false);
			}
			released.Clear ();
			bool print = frame == frames;
			if (actions.TryGetValue (frame, out List<string[]> list)) {
				foreach (string[] w in list) {
					switch (w [1]) {
					case "tap": Host.Tap (float.Parse (w [2]), float.Parse (w [3])); break;
					case "key":
						KeyCode key = (KeyCode)Enum.Parse (typeof (KeyCode), w [2]);
						Host.SetKey (key, true);
						released.Add (key);
						break;
					case "type": typed_ = string.Join (" ", w, 2, w.Length - 2); break;
					case "print": print = true; break;
					}
				}
			}
			Host.Step ();
			// Frames run flat out; a millisecond between them gives the threads the game starts
			// (server calls, the new-game thread) real time to run, as a frame of Unity's would.
			System.Threading.Thread.Sleep (1);
			if (print || Host.QuitRequested) {
				Print (frame);
			}
		}
		if (Host.QuitRequested) {
			Console.WriteLine ("the game quit");
		}
		// The end, as Unity's: OnApplicationQuit (the game ends, once a save under way is written).
		Host.Quit ();
		gameServer?.Dispose ();
		return 0;
	}

	static bool all_;
	static bool panelOpen_;
	static string typed_;

	/// <summary>The device's text-entry panel (plugin.BririlinPlugin): it finishes once the script
	/// has typed a text, and answers {OK, the text}.</summary>
	static object Device (string javaClass, string method, object[] args)
	{
		switch (method) {
		case "startFepPanel": panelOpen_ = true; return null;
		case "isFepPanelFinish": return panelOpen_ && typed_ != null;
		case "getFepPanelResult":
			var text = new System.Text.StringBuilder ();
			foreach (char c in typed_) {
				text.Append (",&@\\".IndexOf (c) >= 0 ? "\\" + c : c.ToString ());
			}
			panelOpen_ = false;
			typed_ = null;
			return "\"1\",\"" + text + "\"";
		}
		return null;
	}

	static void Print (int frame)
	{
		Console.WriteLine ("== frame " + frame);
		form.FormManager fm = form.FormManager.GetInstance ();
		var stack = new List<string> ();
		for (int i = 0; i < fm.GetFormsNum (); i++) {
			object f = fm.GetForm (i);
			stack.Add (f is form.SubForm sf ? "SubForm(" + sf.type_ + ")" : f.GetType ().Name);
		}
		Console.WriteLine ("forms: " + string.Join (" > ", stack));
		foreach (DrawItem item in Host.Frame) {
			if (all_ || item.Kind == "text") {
				Console.WriteLine (item);
			}
		}
	}

	static string FindData ()
	{
		string dir = Directory.Exists (Path.Combine ("src", "StreamingAssets")) ? Directory.GetCurrentDirectory () : AppContext.BaseDirectory;
		while (dir != null && !Directory.Exists (Path.Combine (dir, "src", "StreamingAssets"))) {
			dir = Path.GetDirectoryName (dir);
		}
		return dir == null ? "StreamingAssets" : Path.Combine (dir, "src", "StreamingAssets");
	}
}
