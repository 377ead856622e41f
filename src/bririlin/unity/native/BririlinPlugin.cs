using System;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.native.util;

namespace bririlin.unity.native
{
	/// <summary>
	/// The framework's native plugin (the Android class plugin.BririlinPlugin): preferences, the
	/// text-entry (fep) panel and device checks. In the editor the panel is the UnityDialogs
	/// helper (native.util.Dialog).
	/// </summary>
	public static class BririlinPlugin
	{
		private static readonly AndroidJavaClass plugin_ = new AndroidJavaClass("plugin.BririlinPlugin");
		private static string[] editorResult_;

		/// <summary>Keeps the bytes under the key in the player preferences, Base64-encoded.</summary>
		public static void PutPreference(string key, byte[] data)
		{
			PlayerPrefs.SetString(key, Convert.ToBase64String(data));
			PlayerPrefs.Save();
		}

		/// <summary>Opens the text-entry panel without waiting; poll IsFepPanelFinish, then GetFepPanelResult.</summary>
		public static void StartFepPanel(string label, string text, int mode, string okLabel, string cancelLabel, int maxLength)
		{
			if (Config.UNITY_EDITOR)
			{
				editorResult_ = Dialog.ShowUnityDialog("fep", label, text, mode, okLabel, cancelLabel, maxLength);
				return;
			}
			plugin_.CallStatic("startFepPanel", label, text, mode, okLabel, cancelLabel, maxLength);
		}

		public static bool IsFepPanelFinish()
		{
			return Config.UNITY_EDITOR || plugin_.CallStatic<bool>("isFepPanelFinish");
		}

		/// <summary>{non-null when OK was chosen, the text}.</summary>
		public static string[] GetFepPanelResult()
		{
			string[] result = Config.UNITY_EDITOR ? editorResult_ : StringUtil.GetStrArray(plugin_.CallStatic<string>("getFepPanelResult"));
			return result != null && result.Length >= 2 ? result : new string[2];
		}

		/// <summary>Opens the text-entry panel and waits until it is closed.</summary>
		public static string[] ShowFepPanel(string label, string text, int mode, string okLabel, string cancelLabel, int maxLength)
		{
			StartFepPanel(label, text, mode, okLabel, cancelLabel, maxLength);
			while (!IsFepPanelFinish())
			{
				System.Threading.Thread.Sleep(50);
			}
			return GetFepPanelResult();
		}

		/// <summary>True where the device may not show Tapjoy offers.</summary>
		public static bool IsTapjoyRestriction()
		{
			return plugin_.CallStatic<bool>("isTapjoyRestriction");
		}

		/// <summary>True on a device too weak for the heavier drawing.</summary>
		public static bool IsWeakDrawDevice()
		{
			return plugin_.CallStatic<bool>("isWeakDrawDevice");
		}
	}
}
