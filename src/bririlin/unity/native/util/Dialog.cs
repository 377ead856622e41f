/*
 * Bridges blocking calls to native dialog code. AsyncThread.CallStatic starts a static Java method
 * on the UI thread. It then keeps re-entering the UI thread to poll the returned Java object until
 * it stops running, and hands back its string result. Dialog.ShowUnityDialog works only inside the
 * Unity editor: it finds the game view's position by reflection and runs an external dialog
 * program placed near it. It parses that program's Shift_JIS output into strings, and
 * QuoteArgument escapes each argument for the command line.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using UnityEngine;
using bririlin.common.cfg;
using java.lang;


namespace bririlin.unity.native.util
{
	public static class AsyncThread
	{
		/// <summary>
		/// Blocks the caller until the Java side finishes. It returns null when not running as
		/// APPLI_TYPE 2 outside the editor, because the first UI-thread delegate then yields null.
		/// It also returns null when the static method itself returns null.
		/// </summary>
		public static String CallStatic(AndroidJavaClass javaClass, String methodName, params object[] args)
		{
			AndroidJavaObject thread = (AndroidJavaObject)ui.IApplication.GetCurrentApp().RunOnUiThread((ui.IApplication.UIMethod)delegate
			{
				if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR)
				{
					return javaClass.CallStatic<AndroidJavaObject>(methodName, args);
				}
				return null;
			}, true);

			if (thread == null)
			{
				return null;
			}
			
			String result = null;
			// Each loop test is a fresh UI-thread call that asks isRunning. The result is read in
			// the same call that first sees the object stopped, so result is set before the loop
			// exits; the empty body makes this a busy poll.
			while ((bool)ui.IApplication.GetCurrentApp().RunOnUiThread(() => {
				bool running = false;
				if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR)
				{
					running = thread.Call<bool>("isRunning");
					if (!running)
					{
						result = thread.Call<String>("getResult");
					}
				}
				return running;
			}, true))
			{
				
			}
			return result;
		}
	}

	public static class Dialog
	{
		/// <summary>
		/// Returns null outside the editor, when the editor assembly can't be found, or when the
		/// program prints only a single NUL character. Otherwise it returns one entry per
		/// space-separated field: a NUL field becomes null and every other field is
		/// percent-decoded.
		/// </summary>
		public static String[] ShowUnityDialog(params object[] args)
		{
			return (String[])ui.IApplication.GetCurrentApp().RunOnUiThread((ui.IApplication.UIMethod)delegate
			{
				if (Config.UNITY_EDITOR)
				{
					System.Type windowType = System.Type.GetType("UnityEditor.EditorWindow, UnityEditor.dll");
					if (windowType == null)
					{
						return null;
					}
					System.Reflection.Assembly editorAssembly = windowType.Assembly;
					System.Type editorWindowType = editorAssembly.GetType("UnityEditor.EditorWindow");
					System.Type gameViewType = editorAssembly.GetType("UnityEditor.GameView");
					System.Reflection.MethodInfo getWindow = editorWindowType.GetMethod("GetWindow", new System.Type[] { typeof(System.Type) });
					object gameView = getWindow.Invoke(null, new object[] { gameViewType });
					System.Reflection.PropertyInfo position = editorWindowType.GetProperty("position");
					Rect rect = (Rect)position.GetValue(gameView, null);

					// The first argument is the game view centre as x,y with y moved 80 down; e.g.
					// a rect centred at (400.6, 300) gives 400,380.
					String arguments = (int)rect.center.x + "," + (int)(rect.center.y + 80f);
					for (int i = 0; i < args.Length; ++i)
					{
						arguments += " ";
						arguments += QuoteArgument(args[i].ToString());
					}

					System.Diagnostics.Process process = new System.Diagnostics.Process();
					process.StartInfo.FileName = "UnityDialogs.exe";
					process.StartInfo.UseShellExecute = false;
					process.StartInfo.RedirectStandardOutput = true;
					process.StartInfo.RedirectStandardInput = false;
					process.StartInfo.Arguments = arguments;
					process.Start();

					Stream output = process.StandardOutput.BaseStream;
					MemoryStream buffer = new MemoryStream();
					// Reads standard output to end of stream before WaitForExit, so the child
					// can't stall on a full pipe while this side waits for it to exit.
					while (true)
					{
						int b = output.ReadByte();
						if (b == -1)
						{
							break;
						}
						buffer.WriteByte((byte)b);
					}
					byte[] bytes = buffer.ToArray();
					output.Read(bytes, 0, bytes.Length);
					process.WaitForExit();
					process.Close();

					String text = Encoding.GetEncoding("shift_jis").GetString(bytes);
					if (text == "\0")
					{
						return null;
					}
					// Splitting on every space means a value can only hold a space if the program
					// sends it percent-encoded, which UnescapeDataString then restores.
					String[] result = text.Split(new char[] { ' ' });
					for (int i = 0; i < result.Length; ++i)
					{
						result[i] = result[i].Trim(new char[] { '"' });
						if (result[i] == "\0")
						{
							result[i] = null;
						}
						else
						{
							result[i] = Uri.UnescapeDataString(result[i]);
						}
					}
					return result;
				}
				return null;
			}, true);
		}

		/// <summary>
		/// Wraps a value in double quotes following the Windows command-line rules. Backslashes
		/// stay literal unless they precede a quote; then they are doubled and one more escapes the
		/// quote. Trailing backslashes are doubled so they don't escape the closing quote. E.g.
		/// a\"b becomes "a\\\"b" and dir\ becomes "dir\\".
		/// </summary>
		private static String QuoteArgument(String value)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder("\"");
			int backslashes = 0;
			foreach (char c in value)
			{
				if (c == '\\')
				{
					++backslashes;
					continue;
				}
				sb.Append('\\', (c == '"') ? backslashes * 2 + 1 : backslashes);
				backslashes = 0;
				sb.Append(c);
			}
			sb.Append('\\', backslashes * 2);
			sb.Append('"');
			return sb.ToString();
		}
	}
}
