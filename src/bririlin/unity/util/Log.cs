/*
 * Static logging front end over UnityEngine.Debug.Log, plus a draw-call counter. Print, Info and
 * Error write only when Config.PRINT is on, and prefix messages with a shortened exception type
 * name. Error also passes its text to the registered LogListener regardless of Config.PRINT. The
 * counter is one shared dictionary: StartLogDrawCall clears it, the AddLogDrawCall overloads add
 * counts under name keys, and EndLogDrawCall hands it back.
 */
using UnityEngine;
using java.lang;
using System.Collections.Generic;
using bririlin.common.cfg;

namespace bririlin.unity.util {
	public class Log {
		/// <summary>
		/// Set by SetListener. While it is null, Error only writes to the console.
		/// </summary>
		protected static LogListener listener_;
		internal static bool IsLoggingDrawCall;
		private static Dictionary<string, int> drawCallLog_ = new Dictionary<string, int>();

		private Log() {
		}
		public static void Print(string text) {
			if (Config.PRINT) {
				DebugLog(text);
			}
		}
		public static void Println(string text) {
			if (Config.PRINT) {
				DebugLog(text);
			}
		}
		/// <summary>
		/// With an exception, text becomes "Name:text", or just the name when text is null, and the
		/// exception is logged as well. Returns the built text, or an empty string in place of
		/// null.
		/// </summary>
		public static string Info(string text, System.Exception t = null) {
			text = GetThrowableLog(text, t);
			if (Config.PRINT) {
				if (text != null) {
					DebugLog(text);
				}
				if (t != null) {
					UnityEngine.Debug.Log(t);
				}
			}
			return text == null ? string.Empty : text;
		}
		public static string Info(System.Exception t) {
			if (Config.PRINT && t != null) {
				UnityEngine.Debug.Log(t);
			}
			return string.Empty;
		}
		/// <summary>
		/// Like Info, but the built text, which may be null, also reaches the listener when
		/// printing is off.
		/// </summary>
		public static string Error(string text, System.Exception t = null) {
			text = GetThrowableLog(text, t);
			if (Config.PRINT) {
				if (text != null) {
					DebugLog(text);
				}
				if (t != null) {
					UnityEngine.Debug.Log(t);
				}
			}
			if (listener_ != null) {
				listener_.OnRecvLog(text);
			}
			return text == null ? string.Empty : text;
		}
		public static string Error(System.Exception t) {
			if (Config.PRINT && t != null) {
				UnityEngine.Debug.Log(t);
			}
			if (listener_ != null) {
				listener_.OnRecvLog(t.ToString());
			}
			return string.Empty;
		}
		private static void DebugLog(string text) {
			UnityEngine.Debug.Log(text);
		}
		public static void SetListener(LogListener listener) {
			listener_ = listener;
		}
		/// <summary>
		/// Strips a trailing "Exception", then a trailing "Error", so FooErrorException becomes Foo
		/// and NullReferenceException becomes NullReference. If any step throws, the full type name
		/// is used.
		/// </summary>
		protected static string GetThrowableName(System.Exception t) {
			if (t == null) {
				return string.Empty;
			}
			System.Type classObj = t.GetType();
			string name = classObj.Name;
			int idx;
			try {
				idx = name.LastIndexOf('.');
				if (idx != -1) {
					name = name.Substring(idx + 1);
				}
				if (name.EndsWith("Exception")) {
					name = name.Substring(0, StringEx.Length(name) - StringEx.Length("Exception"));
				}
				if (name.EndsWith("Error")) {
					name = name.Substring(0, StringEx.Length(name) - StringEx.Length("Error"));
				}
			} catch (System.Exception) {
				name = classObj.Name;
			}
			return name;
		}
		protected static string GetThrowableLog(string text, System.Exception t) {
			if (t != null) {
				string name = GetThrowableName(t);
				if (text == null) {
					text = name;
				} else {
					text = name + ":" + text;
				}
			}
			return text;
		}
		/// <summary>
		/// The dictionary EndLogDrawCall returned is this same instance, so a new start empties it
		/// too.
		/// </summary>
		public static void StartLogDrawCall() {
			drawCallLog_.Clear();
			IsLoggingDrawCall = true;
		}
		internal static Dictionary<string, int> EndLogDrawCall() {
			IsLoggingDrawCall = false;
			return drawCallLog_;
		}
		/// <summary>
		/// Key is the image name, "null" for no image, or "unknown" for an empty name. No overload
		/// checks IsLoggingDrawCall.
		/// </summary>
		internal static void AddLogDrawCall(bririlin.unity.ui.Image image, int count = 1) {
			string name = "null";

			if (image != null) {
				name = image.GetName();
			}
			if (name == null || name.Length <= 0) {
				name = "unknown";
			}
			AddLogDrawCall(name, count);
		}
		/// <summary>
		/// Key is the render queue, a space and the shader name, plus " : " and the image name when
		/// there is an image. Queue 3000, shader S and an unnamed image give "3000 S : unknown".
		/// </summary>
		internal static void AddLogDrawCall(bririlin.unity.graphics.Material material, int count = 1) {
			string name = "null";
			
			if (material != null) {
				name = material.RenderQueue + " " + material.GetShader().name; 
				if (material.GetImage() != null) {
					string n = material.GetImage().GetName();
					name +=" : ";
					if (n == null || n.Length <= 0) {
						name += "unknown";
					} else {
						name += n;
					}
				}
			}
			AddLogDrawCall(name, count);
		}
		/// <summary>
		/// Adds to the key's running total, starting at count the first time. A null name is
		/// ignored.
		/// </summary>
		internal static void AddLogDrawCall(string name, int count = 1) {
			if (name == null) {
				return;
			}
			if (drawCallLog_.ContainsKey(name)) {
				drawCallLog_[name] += count;
			} else {
				drawCallLog_[name] = count;
			}
		}


	}
}
