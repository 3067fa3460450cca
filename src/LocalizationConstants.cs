/*
 * Static localization tables keyed by the Language enum: codes for Crowdin, .NET culture names,
 * the charset each language needs, the mapping from Unity's SystemLanguage, and each language's
 * name in its own language.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia {
	public static class LocalizationConstants {

		public enum Language {

			/// <summary>
			/// Invalid is the enum's default value, so an unset Language field reads as Invalid. It
			/// has no entry in any table below, so indexing a table with it throws
			/// KeyNotFoundException.
			/// </summary>
			Invalid = 0,
			/// <summary>
			/// Members are named by their lowercase codes, so ToString yields the code, e.g. "de".
			/// </summary>
			en,     // English
			es,     // Spanish
			da,     // Danish
			de,     // German
			fr,     // French
			it,     // Italian
			nl,     // Dutch
			nb, 	// Norwegian
			pl,     // Polish
			pt,     // Portuguese-Brazil
			sv,     // Swedish
			tr,		// Turkish
			ru,		// Russian
			ja		// Japanese

		}

		/// <summary>
		/// This folder is relative to Resources, while the charset path is relative to the project
		/// and starts at Assets/.
		/// </summary>
		public const string LOCALIZATION_FILES_PATH = "Localization/";
		public const string CHARSET_FILES_PATH = "Assets/Art/Fonts/Charsets/";

		public static Language DEFAULT_LANGUAGE = Language.en;

		/// <summary>
		/// Only English and German are listed here, though the tables below cover all fourteen
		/// languages.
		/// </summary>
		public static List<Language> supportedLanguages = new List<Language>(){
			Language.en,
			Language.de
		};

		/// <summary>
		/// Codes used by the Crowdin translation service. Some are bare language codes like "de",
		/// while others carry a region, like "pt-BR".
		/// </summary>
		public static Dictionary<Language, string> crowdinCodeForLanguage = new Dictionary<Language, string>{
			{Language.en, "en-US"},
			{Language.es, "es-ES"},
			{Language.da, "da"},
			{Language.de, "de"},
			{Language.fr, "fr"},
			{Language.it, "it"},
			{Language.nl, "nl"},
			{Language.nb, "nb"},
			{Language.pl, "pl"},
			{Language.pt, "pt-BR"},
			{Language.sv, "sv-SE"},
			{Language.tr, "tr"},
			{Language.ru, "ru"},
			{Language.ja, "ja"}
		};

		/// <summary>
		/// Full culture names, each with a region, in the form CultureInfo accepts, e.g. "nb-NO"
		/// for Norwegian.
		/// </summary>
		public static Dictionary<Language, string> cultureNameForLanguage = new Dictionary<Language, string> {
			{Language.en, "en-US"},
			{Language.es, "es-ES"},
			{Language.da, "da-DK"},
			{Language.de, "de-DE"},
			{Language.fr, "fr-FR"},
			{Language.it, "it-IT"},
			{Language.nl, "nl-NL"},
			{Language.nb, "nb-NO"},
			{Language.pl, "pl-PL"},
			{Language.pt, "pt-BR"},
			{Language.sv, "sv-SE"},
			{Language.tr, "tr-TR"},
			{Language.ru, "ru-RU"},
			{Language.ja, "ja-JP"}
		};

		/// <summary>
		/// System languages not listed here, such as Chinese, have no entry, so a lookup needs
		/// TryGetValue or a fallback such as DEFAULT_LANGUAGE. Portuguese maps to the Brazilian pt.
		/// </summary>
		public static Dictionary<SystemLanguage, Language> languageForSystemLanguage = new Dictionary<SystemLanguage, Language> {
			{SystemLanguage.English, Language.en },
			{SystemLanguage.Spanish, Language.es},
			{SystemLanguage.Danish, Language.da},
			{SystemLanguage.German, Language.de},
			{SystemLanguage.French, Language.fr},
			{SystemLanguage.Italian, Language.it},
			{SystemLanguage.Dutch, Language.nl},
			{SystemLanguage.Norwegian, Language.nb},
			{SystemLanguage.Polish, Language.pl},
			{SystemLanguage.Portuguese, Language.pt},
			{SystemLanguage.Swedish, Language.sv},
			{SystemLanguage.Turkish, Language.tr},
			{SystemLanguage.Russian, Language.ru},
			{SystemLanguage.Japanese, Language.ja}
		};
		
		public enum CharsetType {
			standard,
			ja,
		};

		/// <summary>
		/// Only Japanese uses its own charset; every other language shares the standard one.
		/// </summary>
		public static Dictionary<Language, CharsetType> charsetForLanguage = new Dictionary<Language, CharsetType> {
			{ Language.en, CharsetType.standard },
			{ Language.es, CharsetType.standard },
			{ Language.da, CharsetType.standard },
			{ Language.de, CharsetType.standard },
			{ Language.fr, CharsetType.standard },
			{ Language.it, CharsetType.standard },
			{ Language.nl, CharsetType.standard },
			{ Language.nb, CharsetType.standard },
			{ Language.pl, CharsetType.standard },
			{ Language.pt, CharsetType.standard },
			{ Language.sv, CharsetType.standard },
			{ Language.tr, CharsetType.standard },
			{ Language.ru, CharsetType.standard },
			{ Language.ja, CharsetType.ja },
		};

        public static string LanguageKeyToFullName(Language key)
        {
            // Returns each language's name as written in that language, for display. The default
            // branch returns the enum name, so Invalid gives "Invalid".
            switch (key)
            {
                case Language.da:
                    return "Dansk";
                case Language.de:
                    return "Deutsch";
                case Language.en:
                    return "English";
                case Language.es:
                    return "Español";
                case Language.fr:
                    return "Français";
                case Language.it:
                    return "Italiano";
                case Language.nl:
                    return "Nederlands";
                case Language.nb:
                    return "Norsk";
                case Language.pl:
                    return "Polski";
                case Language.pt:
                    return "Português";
                case Language.sv:
                    return "Svenska";
                case Language.tr:
                    return "Türkçe";
                case Language.ru:
                    return "Pусский";
                case Language.ja:
                    return "日本語";
                default:
                    return key.ToString();
            }
        }

	}
}
