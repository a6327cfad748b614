/*
 * Maps integer language ids to two-letter codes and to native display names, and back again. Code
 * lookups fall back to English, while display-name lookups fall back to Undefined. Two private
 * tables keyed by the same ids back every conversion, and the combo-box filler and the UI-language
 * helpers read the display-name table. Supported UI languages come from a fixed list of codes,
 * which can be reduced by names read from excluded_langs.xml beside the executable. The current
 * thread's UI culture is resolved through the same code table.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace DORDANOR.data {
    public static class Language {
        public const int Undefined = -1;
        public const int English = 0;
        public const int Polish = 1;
        public const int German = 2;
        public const int Portuguese = 3;
        public const int French = 4;
        public const int Russian = 5;
        public const int Dutch = 6;
        public const int Spanish = 7;
        public const int Italian = 8;
        public const int Finnish = 9;
        public const int Czech = 10;
        public const int Chinese = 11;
        public const int Greek = 12;
        public const int Basque = 13;
        public const int Swedish = 14;
        public const int Norwegian = 15;
        public const int Danish = 16;
        public const int Ukrainian = 17;
        public const int Lithuanian = 18;

        public static readonly char[] EnglishSpecialChars = { 'é', 'ï' };

        /// <summary>
        /// Maps each id to its lowercase two-letter code. FromString, ShortNameToInternationalName
        /// and ToString all search or index this table, so codes must stay unique and lowercase.
        /// </summary>
        private static readonly Dictionary<int, string> langNames = new Dictionary<int, string>() {
            { English, "en" },
            { Polish, "pl" },
            { German, "de" },
            { French, "fr" },
            { Russian, "ru" },
            { Dutch, "nl" },
            { Spanish, "es" },
            { Italian, "it" },
            { Finnish, "fi" },
            { Czech, "cs" },
            { Chinese, "zh" },
            { Portuguese, "pt" },
            { Greek, "el" },
            { Basque, "eu" },
            { Swedish, "sv" },
            { Norwegian, "no" },
            { Danish, "da" },
            { Ukrainian, "uk" },
            { Lithuanian, "lt" },
        };

        /// <summary>
        /// Maps each id to the native display name shown in the language combo box.
        /// FromInternationalString compares against these exactly after its own case normalization,
        /// so entries need a capital first letter and the rest in lower case.
        /// </summary>
        private static readonly Dictionary<int, string> langInternationalNames = new Dictionary<int, string>() {
            { English, "English" },
            { Polish, "Polski" },
            { German, "Deutsch" },
            { French, "Français" },
            { Russian, "Россию" },
            { Dutch, "Nederlandse" },
            { Spanish, "Española" },
            { Italian, "Italiana" },
            { Finnish, "Suomalainen" },
            { Czech, "České" },
            { Chinese, "中文" },
            { Portuguese, "Português" },
            { Greek, "Ελληνικά" },
            { Basque, "Euskera" },
            { Swedish, "Svenska" },
            { Norwegian, "Norsk" },
            { Danish, "Dansk" },
            { Ukrainian, "Український" },
            { Lithuanian, "Lietuvos" },
        };

        /// <summary>
        /// Unknown ids, including Undefined, yield "en" rather than failing.
        /// </summary>
        public static string ToString(int lang) {
            if (langNames.ContainsKey(lang))
                return langNames[lang];
            else
                return langNames[English];
        }

        public static int FromString(string lang) {
            if (string.IsNullOrEmpty(lang)) return English;
            // Only the first two characters count, so "pt-BR" maps to Portuguese and " DE " maps
            // to German. A code with no table entry falls back to English.
            lang = lang.Trim().ToLower().Substring(0, 2);

            foreach (KeyValuePair<int, string> pair in langNames) {
                if (pair.Value == lang)
                    return pair.Key;
            }
            return English;
        }

        public static string ToInternationalString(int lang) {
            if (langInternationalNames.ContainsKey(lang))
                return langInternationalNames[lang];
            else
                return string.Empty;
        }

        public static int FromInternationalString(string lang) {
            if (string.IsNullOrEmpty(lang)) return Undefined;
            // Normalizes to a capital first letter and lower-case rest, so "polski" or "POLSKI"
            // becomes "Polski" and matches Polish. No match gives Undefined.
            lang = lang.Substring(0, 1).ToUpper() + lang.Substring(1).ToLower();
            foreach (KeyValuePair<int, string> pair in langInternationalNames) {
                if (pair.Value == lang)
                    return pair.Key;
            }
            return Undefined;
        }
        /// <summary>
        /// Overload for values such as a combo box's SelectedItem; null yields Undefined.
        /// </summary>
        public static int FromInternationalString(object lang) {
            if (lang == null) return Undefined;
            return FromInternationalString(lang.ToString());
        }

        public static void fillLanguagesComboBox(ComboBox ctrl, int langSelected) {
            fillLanguagesComboBox(ctrl, langSelected, true);
        }
        /// <summary>
        /// Items are the display names sorted as strings, optionally preceded by the localized
        /// unset entry. A known id selects its display name. Any other id selects index 0, which is
        /// the unset entry when present and otherwise the first sorted name.
        /// </summary>
        public static void fillLanguagesComboBox(ComboBox ctrl, int langSelected, bool unsetAsFirstItem) {
            List<string> langNames = new List<string>(Language.langInternationalNames.Values);
            langNames.Sort();
            ctrl.BeginUpdate();
            ctrl.Items.Clear();
            if (unsetAsFirstItem) ctrl.Items.Add(Txt.get("global.unset"));
            foreach (string s in langNames)
                ctrl.Items.Add(s);
            ctrl.EndUpdate();

            if (Language.langInternationalNames.ContainsKey(langSelected))
                ctrl.SelectedItem = Language.ToInternationalString(langSelected);
            else
                ctrl.SelectedIndex = 0;
        }

        public static List<string> GetSupportedUiLanguageNames(bool withExcludedUILangs) {
            // This is the fixed set of UI codes. With withExcludedUILangs false, codes listed in
            // the exclusion file are removed by exact, case-sensitive match.
            List<string> langs = new List<string>() { "en", "pl", "de", "pt" };
            if (!withExcludedUILangs) {
                foreach (string removedLang in GetExcludedUiLanguageNames())
                    langs.Remove(removedLang);
            }
            return langs;
        }

        /// <summary>
        /// Codes with no display-name entry are dropped, so the result can be shorter than the code
        /// list.
        /// </summary>
        public static List<string> GetSupportedUiLanguageInternationalNames(bool withExcludedUILangs) {
            List<string> result = new List<string>();
            foreach (string shortName in GetSupportedUiLanguageNames(withExcludedUILangs)) {
                string fullName = Language.ShortNameToInternationalName(shortName);
                if (fullName != string.Empty)
                    result.Add(fullName);
            }
            return result;
        }

        /// <summary>
        /// The code is matched case-insensitively; empty or unknown input gives an empty string.
        /// </summary>
        public static string ShortNameToInternationalName(string shortName) {
            if (string.IsNullOrEmpty(shortName)) return string.Empty;
            shortName = shortName.ToLower();
            foreach (KeyValuePair<int, string> pair in langNames) {
                if (pair.Value == shortName)
                    return langInternationalNames[pair.Key];
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the exclusion file from the application's startup folder, and a missing file gives
        /// an empty list. Once an excluded-languages element exists, the "//lang" query searches
        /// the whole document. Trimmed names are kept once each and blanks are skipped. Any load or
        /// parse error is swallowed, and whatever was gathered before it is returned.
        /// </summary>
        public static List<string> GetExcludedUiLanguageNames() {
            List<string> result = new List<string>();
            string fname = Path.Combine(Application.StartupPath, "excluded_langs.xml");
            if (!File.Exists(fname)) return result;
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document loads without fetching the external resources it
            // refers to.
            doc.XmlResolver = null;
            try {
                doc.Load(fname);
                XmlNode excludedLanguages = doc.SelectSingleNode("//excluded-languages");
                if (excludedLanguages == null) return result;
                foreach (XmlNode xlang in excludedLanguages.SelectNodes("//lang")) {
                    if (xlang.Attributes["name"] != null) {
                        string lang = xlang.Attributes["name"].Value.Trim();
                        if (lang != string.Empty && !result.Contains(lang))
                            result.Add(lang);
                    }
                }
            } catch { }
            return result;
        }

        public static int GetCurrentThreadUiLang() {
            // Any culture not in the code table, for example "ja", resolves to English.
            string ln = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            return Language.FromString(ln);
        }
    }
}
