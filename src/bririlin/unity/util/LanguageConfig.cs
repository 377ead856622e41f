/*
 * Parses an INI-like language settings text into per-code Settings and answers which priority and
 * flags apply to one locale code. Load fills settings_ and the global flag_, reading global and
 * language sections that are either untagged or tagged with the language picked from
 * Config.LANGUAGE. GetLanguageSettings resolves a code first by exact match, then by its part
 * before '-'. Values still unset are filled from flag_, then from a built-in table keyed on
 * Config.LANGUAGE and enable_, and finally with 0. Load must run first for file values to count.
 */
using System.Text.RegularExpressions;

using bririlin.common.cfg;

namespace bririlin.unity.util
{

	internal class LanguageConfig {
		/// <summary>
		/// Empty is compared by equality as the "not set" marker. Its value shares every named bit,
		/// so Check on a Settings still holding Empty is true for any flag.
		/// </summary>
		[System.Flags]
		internal enum Flag {
			Empty = 255,
			Switch = 1 << 0,
			Create = 1 << 1,
			Disable = 1 << 2,
		}
		/// <summary>
		/// One language entry. code_ is lower-cased and trimmed so lookups compare exactly, and
		/// priority_ -1 or flag_ Empty mean "not set" until GetLanguageSettings fills them.
		/// </summary>
		internal class Settings {
			internal string code_;
			internal int priority_;
			internal Flag flag_;

			internal Settings(string code, int priority = -1, Flag flag = Flag.Empty) {
				code_ = code.ToLower().Trim();
				priority_ = priority;
				flag_ = flag;
			}
			/// <summary>
			/// Field-by-field copy, so a result returned by GetLanguageSettings can be changed
			/// without touching the entry stored in settings_.
			/// </summary>
			internal Settings(Settings copy) {
				code_ = copy.code_;
				priority_ = copy.priority_;
				flag_ = copy.flag_;
			}
			/// <summary>
			/// True when any bit of flag is present, so Check(Switch | Create) holds if either one
			/// is set.
			/// </summary>
			internal bool Check(Flag flag) {
				return (flag_ & flag) != 0;
			}
		}
		internal int version_;
		internal bool switchable_;
		internal bool creatable_;
		internal bool enable_;
		/// <summary>
		/// Flag from the selected [global settings] section. Load resets it to Empty, and
		/// GetLanguageSettings uses it for entries with no flag of their own.
		/// </summary>
		internal Flag flag_ = Flag.Empty;
		internal System.Collections.Generic.List<Settings> settings_ = new System.Collections.Generic.List<Settings>();

		public LanguageConfig() {
		}
		/// <summary>
		/// A null buffer returns before anything is cleared, so earlier settings stay. Otherwise
		/// everything is rebuilt, and a malformed line, an unparsable number or an unknown flag
		/// name throws an Exception quoting the line.
		/// </summary>
		internal void Load(byte[] src) {
			if (src == null) {
				return;
			}
			settings_.Clear();

			flag_ = Flag.Empty;
			bool hasGlobalSettings = false;
			bool hasLanguageSettings = false;
			// Tag a section header must carry to be chosen: "ja" for LANGUAGE 0, "en" for 1, and
			// "mu" for any other value.
			string lang = "mu";
			if (Config.LANGUAGE == 0) {
				lang = "ja";
			}
			if (Config.LANGUAGE == 1) {
				lang = "en";
			}
			string value = StringUtil.GetString(src);
			// The split drops blank pieces, so the number in the error message counts non-empty
			// pieces, not raw file lines. A trailing '\r' is removed by the Trim below.
			string[] lines = value.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
			int section = -1;
			Settings settings = null;
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i].Trim();

				if (line.Length <= 0 || line.StartsWith(";")) {
					continue;
				}
				string error = "Failed to load language setting.\r\n" + (i + 1) + ":" + line.Replace("\t", " ");

				if (Regex.IsMatch(line, @"\[\s*config\s*\]", RegexOptions.IgnoreCase)) {
					section = 0;
					continue;
				}
				Match match;
				// An untagged header is taken only while no global section has been selected yet,
				// and a tagged one whenever its tag equals lang. With LANGUAGE 1, "[global
				// settings]" followed by "[global settings en]" reads both, the later overriding
				// flag_, while "[global settings ja]" is skipped. A header that is not chosen sets
				// section to -1, so its lines are ignored.
				if ((match = Regex.Match(line, @"\[\s*global\s*settings\s*.?(ja|en|mu)?\s*\]", RegexOptions.IgnoreCase)).Success) {
					section = -1;
					string lang2 = match.Groups[1].Value.ToLower().Trim();
					if ((lang2.Length == 0 && !hasGlobalSettings) || lang2 == lang) {
						section = 1;
						hasGlobalSettings = true;
					}
					continue;
				}
				// Same selection rule as for global headers, tracked separately in
				// hasLanguageSettings.
				if ((match = Regex.Match(line, @"\[\s*language\s*settings\s*.?(ja|en|mu)?\s*\]", RegexOptions.IgnoreCase)).Success) {
					section = -1;
					string lang2 = match.Groups[1].Value.ToLower().Trim();
					if ((lang2.Length == 0 && !hasLanguageSettings) || lang2 == lang) {
						section = 2;
						hasLanguageSettings = true;
					}
					continue;
				}
				// 未対象言語のデータを読まないために入れてます
				if (section == -1) {
					continue;
				}
				// keyをvalueに代入する
				match = Regex.Match(line, @"([a-zA-Z0-9]+)\s*=\s*(.*)");
				// A line inside a chosen section that is not key=value throws. Matching keys that
				// the section does not know are silently ignored.
				if (!match.Success) {
					throw new System.Exception(error);
				}
				// Becomes false only when a recognised key's value fails to parse.
				bool processed = true;
				string key = match.Groups[1].Value.ToLower().Trim();
				string v = match.Groups[2].Value.Trim();
				if (section == 0) {
					if (key == "version") {
						processed = TryReadInt(v, out version_);
					}
				}
				else if (section == 1) {
					if (key == "flag") {
						processed = TryReadFlag(v, out flag_);
					}
				}
				else if (section == 2) {
					if (key == "code") {
						bool disable = false;
						// A '!' anywhere marks the language disabled and is stripped, so "!fr" and
						// "fr!" both give code "fr" with flag Disable.
						if (System.Linq.Enumerable.Contains<char>(v, '!')) {
							disable = true;
							v = v.Replace("!", 	string.Empty);
						}
						// Every code line starts a new entry, even for a code already listed.
						// Following priority and flag lines apply to this newest entry, so they
						// must come after a code line.
						settings = new Settings(v);
						settings_.Add(settings);
						if (disable) {
							settings.flag_ = Flag.Disable;
						}
					}
					if (key == "priority") {
						processed = TryReadInt(v, out settings.priority_);
						// Priorities are scaled by 100 so the file-order tiebreak added below
						// never outweighs an explicit priority. An empty value stays -1 ("unset").
						if (settings.priority_ != -1) {
							settings.priority_ *= 100;
						}
					}
					if (key == "flag") {
						Flag flag = 0;
						processed = TryReadFlag(v, out flag);
						// A flag line replaces an unset flag but ORs into a set one. For example,
						// "code = !fr" followed by "flag = switch" gives Disable|Switch.
						if (settings.flag_ == Flag.Empty) {
							settings.flag_ = flag;
						}
						else {
							settings.flag_ |= flag;
						}
					}
				}
				if (!processed) {
					throw new System.Exception(error);
				}
			}
			// Adds a file-order tiebreak that is larger for earlier entries. Three entries at
			// priority 1 (scaled to 100) end as 103, 102 and 101.
			for (int i = 0; i < settings_.Count; i++) {
				Settings settings2 = settings_[i];
				if (settings2.priority_ != -1) {
					settings2.priority_ += settings_.Count - i;
				}
			}
		}
		/// <summary>
		/// Empty text succeeds with -1, meaning "not set". Otherwise int.TryParse decides, so "x"
		/// fails and Load throws.
		/// </summary>
		private static bool TryReadInt(string value, out int v) {
			v = -1;
			value = value.ToLower().Trim();
			if (value.Length <= 0) {
				return true;
			}
			return int.TryParse(value, out v);
		}
		/// <summary>
		/// Splits on '|' and ORs known names regardless of case, so "Switch | create" gives
		/// Switch|Create. An empty value returns Empty (not set), and any unknown name fails.
		/// </summary>
		private static bool TryReadFlag(string value, out Flag v) {
			if (value.Length <= 0) {
				v = Flag.Empty;
				return true;
			}
			v = 0;
			foreach (string s in value.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries)) {
				string v2 = s.ToLower().Trim();
				if (v2 == "switch") {
					v |= Flag.Switch;
				}
				else if (v2 == "create") {
					v |= Flag.Create;
				}
				else if (v2 == "disable") {
					v |= Flag.Disable;
				}
				else {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns a fresh Settings, never a stored one, with the -1 and Empty markers replaced.
		/// Among duplicate codes the last listed wins, because the loops keep going after a hit,
		/// and an exact match beats a base-language match.
		/// </summary>
		internal Settings GetLanguageSettings(string code) {
			code = code.ToLower().Trim();

			// 地域サブターゲットが除かれているコード
			string sub = code.Split(new char[]{'-'})[0];
			// 指定されたコードから設定を探す
			Settings origin = null;
			foreach (Settings settings in settings_) {
				if (settings.code_ == code) {
					origin = new Settings(settings);
				}
			}
			// 見つからなければ地域サブターゲットを削った同じ言語の設定を探す
			if (origin == null) {
				foreach (Settings settings in settings_) {
					if (settings.code_ == sub) {
						origin = new Settings(settings);
					}
				}
			}
			// An unlisted code starts with both fields unset, so flag_ and the table below decide
			// everything.
			if (origin == null) {
				origin = new Settings(code, -1);
			}
			// The global flag applies only when neither the exact entry nor the base-language
			// entry set a flag.
			if (origin.flag_ == Flag.Empty) {
				origin.flag_ = flag_;
			}

			// Built-in defaults on the scaled priority scale, where 200 equals a file priority of
			// 2. With LANGUAGE 1, enable_ true, an unlisted "en-US" and no global flag, the result
			// is 200 with Switch|Create. With enable_ false, an unlisted "fr" gets 0 with Disable.
			Settings patch = null;
			if (Config.LANGUAGE == 0) {
				if (enable_) {
					if (sub == "ja") {
						// Flag.Empty leaves the flag unset here, so it ends as 0 at the last step.
						patch = new Settings(code, 200, Flag.Empty);
					}
					else {
						patch = new Settings(code, 0, Flag.Disable);
					}
				}
				else {
					if (sub == "ja") {
						patch = new Settings(code, 0, 0);
					}
					else {
						patch = new Settings(code, 0, Flag.Disable);
					}
				}
			}
			if (Config.LANGUAGE == 1) {
				if (enable_) {
					if (sub == "en") {
						patch = new Settings(code, 200, Flag.Switch | Flag.Create);
					}
					else if (sub == "ja") {
						patch = new Settings(code, 100, Flag.Disable);
					}
					else {
						patch = new Settings(code, 0, Flag.Switch | Flag.Create);
					}
				}
				else {
					if (sub == "en") {
						patch = new Settings(code, 0, 0);
					}
					else {
						patch = new Settings(code, 0, Flag.Disable);
					}
				}
			}
			// When enable_ is set, "en" and "ja" get 200 if Language reports them as the current
			// language and 100 otherwise, all with Switch|Create. Without enable_, only the
			// matching one is enabled.
			if (Config.LANGUAGE == -1) {
				if (enable_) {
					if (sub == "en") {
						patch = new Settings(code, Language.English() ? 200 : 100, Flag.Switch | Flag.Create);
					}
					else if (sub == "ja") {
						patch = new Settings(code, Language.Japanese() ? 200 : 100, Flag.Switch | Flag.Create);
					}
					else {
						patch = new Settings(code, 0, Flag.Switch | Flag.Create);
					}
				}
				else {
					if (sub == "en" && Language.English()) {
						patch = new Settings(code, 200, 0);
					}
					else if (sub == "ja" && Language.Japanese()) {
						patch = new Settings(code, 200, 0);
					}
					else {
						patch = new Settings(code, 0, Flag.Disable);
					}
				}
			}
			// The table only fills values still unset, so file values and the global flag take
			// precedence.
			if (patch != null) {
				if (origin.priority_ == -1) {
					origin.priority_ = patch.priority_;
				}
				if (origin.flag_ == Flag.Empty) {
					origin.flag_ = patch.flag_;
				}
			}
			// Anything still unset becomes 0. This also covers LANGUAGE values other than 0, 1 and
			// -1, where no patch is built.
			if (origin.priority_ == -1) {
				origin.priority_ = 0;
			}
			if (origin.flag_ == Flag.Empty) {
				origin.flag_ = 0;
			}
			return origin;
		}
	}
}
