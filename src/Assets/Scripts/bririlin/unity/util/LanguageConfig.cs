/*
 * Reads an INI-style language configuration from bytes into per-language Settings and resolves,
 * for a requested language code, the priority and the Switch/Create/Disable flags to use. Load
 * picks which [global settings] and [language settings] sections apply to the current language. It
 * stores a global flag_ and an ordered settings_ list, and adds a position-based tiebreak to each
 * priority. GetLanguageSettings returns a copy of the best-matching entry, fills unset fields from
 * the global flag and from defaults chosen by Config.LANGUAGE and enable_, and turns any value
 * still unset into zero.
 */
using bririlin.common.cfg;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace bririlin.unity.util
{
	internal class LanguageConfig
	{
		/// <summary>
		/// One language entry: a lowercased, trimmed code, a priority where -1 means unset, and a
		/// flag set where Empty means unset.
		/// </summary>
		internal class Settings
		{
			internal string code_;

			internal int priority_;

			internal LanguageConfig.Flag flag_;

			internal Settings(string code, int priority = -1, LanguageConfig.Flag flag = LanguageConfig.Flag.Empty)
			{
				this.code_ = code.ToLower().Trim();
				this.priority_ = priority;
				this.flag_ = flag;
			}

			/// <summary>
			/// Copy constructor; GetLanguageSettings returns copies so callers can change the
			/// result without touching the loaded settings_ list.
			/// </summary>
			internal Settings(LanguageConfig.Settings copy)
			{
				this.code_ = copy.code_;
				this.priority_ = copy.priority_;
				this.flag_ = copy.flag_;
			}

			/// <summary>
			/// True when any bit of the given flag is set; a still-unset Empty value (all bits)
			/// reports true for every flag.
			/// </summary>
			internal bool Check(LanguageConfig.Flag flag)
			{
				return (this.flag_ & flag) != 0;
			}
		}

		/// <summary>
		/// Empty is 255, every bit, and marks a flag as not set; it is distinct from 0, which means
		/// no flags, and GetLanguageSettings converts a remaining Empty to 0.
		/// </summary>
		[Flags]
		internal enum Flag
		{
			Empty = 255,
			Switch = 1,
			Create = 2,
			Disable = 4
		}

		internal int version_;

		internal bool switchable_;

		internal bool creatable_;

		internal bool enable_;

		internal LanguageConfig.Flag flag_ = LanguageConfig.Flag.Empty;

		internal List<LanguageConfig.Settings> settings_ = new List<LanguageConfig.Settings>();

		/// <summary>
		/// Null input leaves all state untouched; any other input first clears settings_ and flag_,
		/// while version_ changes only if a version key is read. A line that is not blank, not a
		/// ';' comment and not a section header must be key = value inside a selected section, or
		/// an exception naming its 1-based line number is thrown.
		/// </summary>
		internal void Load(byte[] src)
		{
			if (src == null)
			{
				return;
			}
			this.settings_.Clear();
			this.flag_ = LanguageConfig.Flag.Empty;
			// flag and flag2 record that a global or language section was already selected, so a
			// later unsuffixed section of the same kind is skipped.
			bool flag = false;
			bool flag2 = false;
			// Code used to choose suffixed sections: the global code, forced to ja or en when
			// Config.LANGUAGE is 0 or 1.
			string text = Language.GetGlobalCode().ToLower();
			if (Config.LANGUAGE == 0)
			{
				text = "ja";
			}
			else if (Config.LANGUAGE == 1)
			{
				text = "en";
			}
			string @string = StringUtil.GetString(src);
			string[] array = @string.Split(new char[]
			{
				'\n'
			}, StringSplitOptions.RemoveEmptyEntries);
			// Current section: -1 ignore lines, 0 config, 1 global settings, 2 language settings;
			// settings is the entry that later priority and flag keys apply to.
			int num = -1;
			LanguageConfig.Settings settings = null;
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i].Trim();
				if (text2.Length <= 0 || text2.StartsWith(";"))
				{
					continue;
				}
				string text3 = "Failed to load language setting.\r\n" + (i + 1) + ":" + text2.Replace("\t", " ");
				Match match;
				if (Regex.IsMatch(text2, "\\[\\s*config\\s*\\]", RegexOptions.IgnoreCase))
				{
					num = 0;
					continue;
				}
				// A suffixed header such as [global settings ja] is selected only when its suffix
				// equals text, and an unsuffixed one only if none was selected before. With text
				// 'en', [global settings] followed by [global settings en] selects both, and later
				// keys overwrite earlier ones.
				match = Regex.Match(text2, "\\[\\s*global\\s*settings\\s*.?(ja|en|mu)?\\s*\\]", RegexOptions.IgnoreCase);
				if (match.Success)
				{
					num = -1;
					string value = match.Groups[1].Value.ToLower().Trim();
					if ((value.Length == 0 && !flag) || value == text)
					{
						num = 1;
						flag = true;
					}
					continue;
				}
				match = Regex.Match(text2, "\\[\\s*language\\s*settings\\s*.?(ja|en|mu)?\\s*\\]", RegexOptions.IgnoreCase);
				if (match.Success)
				{
					num = -1;
					string value2 = match.Groups[1].Value.ToLower().Trim();
					if ((value2.Length == 0 && !flag2) || value2 == text)
					{
						num = 2;
						flag2 = true;
					}
					continue;
				}
				// Lines inside unselected sections are skipped without being checked; unknown keys
				// in selected sections are ignored.
				if (num == -1)
				{
					continue;
				}
				match = Regex.Match(text2, "([a-zA-Z0-9]+)\\s*=\\s*(.*)");
				if (!match.Success)
				{
					throw new Exception(text3);
				}
				bool flag3 = true;
				string text4 = match.Groups[1].Value.ToLower().Trim();
				string text5 = match.Groups[2].Value.Trim();
				if (num == 0)
				{
					if (text4 == "version")
					{
						flag3 = LanguageConfig.TryReadInt(text5, out this.version_);
					}
				}
				else if (num == 1)
				{
					if (text4 == "flag")
					{
						flag3 = LanguageConfig.TryReadFlag(text5, out this.flag_);
					}
				}
				else if (num == 2)
				{
					if (text4 == "code")
					{
						// A '!' anywhere in the code marks the entry disabled and is stripped, so
						// 'fr!' becomes code 'fr' with flag Disable.
						bool flag4 = text5.Contains("!");
						text5 = text5.Replace("!", string.Empty);
						settings = new LanguageConfig.Settings(text5, -1, LanguageConfig.Flag.Empty);
						this.settings_.Add(settings);
						if (flag4)
						{
							settings.flag_ = LanguageConfig.Flag.Disable;
						}
					}
					// Scaled by 100 to leave room for the position bonus added after the loop;
					// priority=2 becomes 200.
					if (text4 == "priority")
					{
						flag3 = LanguageConfig.TryReadInt(text5, out settings.priority_);
						settings.priority_ *= 100;
					}
					if (text4 == "flag")
					{
						LanguageConfig.Flag flag5 = LanguageConfig.Flag.Empty;
						flag3 = LanguageConfig.TryReadFlag(text5, out flag5);
						// The first flag key replaces the unset marker; later ones, or one after a
						// '!' code, are ORed in, so 'de!' with flag=switch gives Disable|Switch.
						if (settings.flag_ == LanguageConfig.Flag.Empty)
						{
							settings.flag_ = flag5;
						}
						else
						{
							settings.flag_ |= flag5;
						}
					}
				}
				if (!flag3)
				{
					throw new Exception(text3);
				}
			}
			// Adds Count - j so earlier entries win ties: three entries with priorities 1, 1 and 2
			// end as 103, 102 and 201.
			for (int j = 0; j < this.settings_.Count; j++)
			{
				LanguageConfig.Settings settings2 = this.settings_[j];
				settings2.priority_ += this.settings_.Count - j;
			}
		}

		/// <summary>
		/// Empty input returns true and leaves v at -1, meaning unset; otherwise the result is
		/// int.TryParse's, which sets v to 0 on failure.
		/// </summary>
		private static bool TryReadInt(string value, out int v)
		{
			v = -1;
			value = value.ToLower().Trim();
			return value.Length <= 0 || int.TryParse(value, out v);
		}

		/// <summary>
		/// Parses a '|'-separated, case-insensitive list into OR-ed bits, so 'Switch | create'
		/// gives 3. Empty input yields Empty and true; any unknown token makes it return false.
		/// </summary>
		private static bool TryReadFlag(string value, out LanguageConfig.Flag v)
		{
			if (value.Length <= 0)
			{
				v = LanguageConfig.Flag.Empty;
				return true;
			}
			v = 0;
			string[] array = value.Split(new char[]
			{
				'|'
			}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				string text2 = text.ToLower().Trim();
				if (!(text2 == "switch"))
				{
					if (!(text2 == "create"))
					{
						if (!(text2 == "disable"))
						{
							return false;
						}
						v |= LanguageConfig.Flag.Disable;
					}
					else
					{
						v |= LanguageConfig.Flag.Create;
					}
				}
				else
				{
					v |= LanguageConfig.Flag.Switch;
				}
			}
			return true;
		}

		/// <summary>
		/// Tries an exact code first, then the part before '-', so 'en-US' falls back to an 'en'
		/// entry; in each pass the last match in settings_ wins.
		/// </summary>
		internal LanguageConfig.Settings GetLanguageSettings(string code)
		{
			code = code.ToLower().Trim();
			string text = code.Split(new char[]
			{
				'-'
			})[0];
			LanguageConfig.Settings settings = null;
			foreach (LanguageConfig.Settings current in this.settings_)
			{
				if (current.code_ == code)
				{
					settings = new LanguageConfig.Settings(current);
				}
			}
			if (settings == null)
			{
				foreach (LanguageConfig.Settings current2 in this.settings_)
				{
					if (current2.code_ == text)
					{
						settings = new LanguageConfig.Settings(current2);
					}
				}
			}
			if (settings == null)
			{
				settings = new LanguageConfig.Settings(code, -1, LanguageConfig.Flag.Empty);
			}
			if (settings.flag_ == LanguageConfig.Flag.Empty)
			{
				settings.flag_ = this.flag_;
			}
			// Defaults depend on Config.LANGUAGE (0 fixed to ja, 1 fixed to en, -1 following
			// Language.English/Japanese) and on enable_. They fill only a priority still at -1 and
			// a flag still Empty, so a global flag_ set by Load overrides them.
			LanguageConfig.Settings settings2 = null;
			if (Config.LANGUAGE == 0)
			{
				if (this.enable_)
				{
					if (text == "ja")
					{
						settings2 = new LanguageConfig.Settings(code, 200, LanguageConfig.Flag.Empty);
					}
					else
					{
						settings2 = new LanguageConfig.Settings(code, 0, LanguageConfig.Flag.Disable);
					}
				}
				else if (text == "ja")
				{
					settings2 = new LanguageConfig.Settings(code, 0, 0);
				}
				else
				{
					settings2 = new LanguageConfig.Settings(code, 0, LanguageConfig.Flag.Disable);
				}
			}
			if (Config.LANGUAGE == 1)
			{
				if (this.enable_)
				{
					if (text == "en")
					{
						settings2 = new LanguageConfig.Settings(code, 200, LanguageConfig.Flag.Switch | LanguageConfig.Flag.Create);
					}
					else if (text == "ja")
					{
						settings2 = new LanguageConfig.Settings(code, 100, LanguageConfig.Flag.Disable);
					}
					else
					{
						settings2 = new LanguageConfig.Settings(code, 0, LanguageConfig.Flag.Switch | LanguageConfig.Flag.Create);
					}
				}
				else if (text == "en")
				{
					settings2 = new LanguageConfig.Settings(code, 0, 0);
				}
				else
				{
					settings2 = new LanguageConfig.Settings(code, 0, LanguageConfig.Flag.Disable);
				}
			}
			if (Config.LANGUAGE == -1)
			{
				if (this.enable_)
				{
					if (text == "en")
					{
						settings2 = new LanguageConfig.Settings(code, (!Language.English()) ? 100 : 200, LanguageConfig.Flag.Switch | LanguageConfig.Flag.Create);
					}
					else if (text == "ja")
					{
						settings2 = new LanguageConfig.Settings(code, (!Language.Japanese()) ? 100 : 200, LanguageConfig.Flag.Switch | LanguageConfig.Flag.Create);
					}
					else
					{
						settings2 = new LanguageConfig.Settings(code, 0, LanguageConfig.Flag.Switch | LanguageConfig.Flag.Create);
					}
				}
				else if (text == "en" && Language.English())
				{
					settings2 = new LanguageConfig.Settings(code, 200, 0);
				}
				else if (text == "ja" && Language.Japanese())
				{
					settings2 = new LanguageConfig.Settings(code, 200, 0);
				}
				else
				{
					settings2 = new LanguageConfig.Settings(code, 0, LanguageConfig.Flag.Disable);
				}
			}
			// With Config.LANGUAGE 1 and enable_ set, an 'en' entry loaded as 103 with no flag
			// keeps 103 and takes Switch|Create (3) from the default.
			if (settings2 != null)
			{
				if (settings.priority_ == -1)
				{
					settings.priority_ = settings2.priority_;
				}
				if (settings.flag_ == LanguageConfig.Flag.Empty)
				{
					settings.flag_ = settings2.flag_;
				}
			}
			// Anything still unset becomes 0, so callers never receive -1 or Empty.
			if (settings.priority_ == -1)
			{
				settings.priority_ = 0;
			}
			if (settings.flag_ == LanguageConfig.Flag.Empty)
			{
				settings.flag_ = 0;
			}
			return settings;
		}
	}
}
