/*
 * Loads per-language string dictionaries from Resources and resolves keys against them, with a
 * default-language dictionary behind every lookup. The lazily created singleton loads the fallback
 * first and then the preferred or system language. Loading a language also sets the static culture
 * used by FormatNumber. Setting PreferredLanguage stores the choice and swaps the main dictionary
 * at runtime.
 */
using PathologicalGames;
using UnityEngine;
using System;

using System.Globalization;

namespace DorlaRia
{
    public class Localization
    {
        const string PREFERRED_LANGUAGE_KEY = "PREFERRED_LANGUAGE_KEY";
        static Localization _instance;
        /// <summary>
        /// Static so FormatNumber can use it without creating the instance. Before any language
        /// loads it is null, and ToString then uses the thread's current culture.
        /// </summary>
        static CultureInfo _currentCulture;


        LocalizationConstants.Language _loadedLanguage;
        LocalizationDictionary _loadedDictionary = new LocalizationDictionary();
        LocalizationDictionary _loadedFallbackDictionary = new LocalizationDictionary();

        public LocalizationConstants.Language PreferredLanguage
        {
            get
            {
                return ServiceLocator.Get<IPlayerStateService>().Language;
            }
            set
            {
                // Writes PlayerPrefs as well as player state, although the getter reads only the
                // player state.
                PlayerPrefs.SetInt(PREFERRED_LANGUAGE_KEY, (int)value);

                LoadLanguage(value);
                ServiceLocator.Get<IPlayerStateService>().Language = value;
                ServiceLocator.Get<IPlayerStateService>().SaveState(false);
            }
        }

        internal static void ClearSceneCache()
        {
            ServiceLocator.Get<ISceneLoadService>().ClearCache();
        }

        internal static void UpdateLocalizedTexts()
        {
            // FindObjectsOfType returns only active objects, so inactive LocalizedText components
            // are not refreshed here.
            LocalizedText[] localizedTexts = UnityEngine.Object.FindObjectsOfType<LocalizedText>();

            for (int i = 0; i < localizedTexts.Length; i++)
            {
                localizedTexts[i].ReplaceTextWithLoca();
                FontSwapHelper.SwapFontIfNeeded(localizedTexts[i].GetComponent<TMPro.TextMeshProUGUI>());
            }
        }

        void Initialize()
        {
            LoadFallbackLanguage();
            LoadMainLanguage();
        }

        /// <summary>
        /// Must run before LoadMainLanguage, because LoadLanguage overwrites _loadedDictionary and
        /// the fallback reference has to be captured first. If no other language loads afterwards,
        /// both fields point at the same dictionary.
        /// </summary>
        void LoadFallbackLanguage()
        {
            LocalizationConstants.Language fallbackLanguage = LocalizationConstants.DEFAULT_LANGUAGE;
            LoadLanguage(fallbackLanguage);
            _loadedFallbackDictionary = LoadedDictionary;
        }

        void LoadMainLanguage()
        {
            LocalizationConstants.Language preferredLanguage = PreferredLanguage;

            if (preferredLanguage != LocalizationConstants.Language.Invalid)
            {
                LoadLanguage(preferredLanguage);
            }
            else
            {
                LocalizationConstants.Language systemLanguage = GetSystemLanguage();

                // A system language equal to the default is skipped, since the fallback load
                // already left that dictionary in place.
                if(systemLanguage != LocalizationConstants.Language.Invalid && systemLanguage != LocalizationConstants.DEFAULT_LANGUAGE)
                {
                    LoadLanguage(systemLanguage);
                }
            }
        }

        public void LoadLanguage(LocalizationConstants.Language language)
        {
            // The enum name forms the resource path, as in Localization/<language>/main. The
            // language must also have an entry in cultureNameForLanguage.
            _loadedDictionary = Resources.Load<LocalizationDictionary>("Localization/" + language + "/main");
            _loadedLanguage = language;
            _currentCulture = new CultureInfo(LocalizationConstants.cultureNameForLanguage[language]);
        }

        public LocalizationConstants.Language GetSystemLanguage()
        {
            SystemLanguage systemLanguage = Application.systemLanguage;

            if (LocalizationConstants.languageForSystemLanguage.ContainsKey(systemLanguage))
            {
                LocalizationConstants.Language language = LocalizationConstants.languageForSystemLanguage[systemLanguage];

                if (LocalizationConstants.supportedLanguages.Contains(language))
                {
                    return language;
                }
            }

            return LocalizationConstants.Language.Invalid;
        }

        /// <summary>
        /// A null from a dictionary means the key is missing. The main dictionary wins, then the
        /// fallback with a warning, and as a last resort the key itself is returned, so the raw key
        /// is shown.
        /// </summary>
        public string Localize(string key)
        {
            string loca = _loadedDictionary.Localize(key);

            if (loca != null)
            {
                return loca;
            }

            loca = _loadedFallbackDictionary.Localize(key);

            if (loca != null)
            {
                JPDebug.LogWarning("Loca key fallback to en", "[" + key + "]. Language: " + _loadedLanguage);
                return loca;
            }

            JPDebug.LogWarning("Loca key not found", "[" + key + "].");

            return key;
        }

        public static string Format(string key, params object[] parameters)
        {
            string localizedFormat = Instance.Localize(key);
            // string.Format throws a FormatException when the localized text refers to more
            // parameters than were passed.
            return string.Format(localizedFormat, parameters);
        }

        public static string FormatNumber(int number)
        {
            // N0 groups digits with no decimals; for example, 1234567 becomes 1,234,567 in en-US
            // and 1.234.567 in de-DE.
            return number.ToString("N0", _currentCulture);
        }

        /*
        ***PRIVATE***
        */

        CultureInfo GetCurrentCultureInternal()
        {
            return _currentCulture;
        }

        /*
        ***PUBLIC***
        */

        public static CultureInfo GetCurrentCulture()
        {
            return Instance.GetCurrentCultureInternal();
        }

        public static LocalizationConstants.Language GetCurrentLanguage()
        {
            return Instance._loadedLanguage;
        }

        /*
        ***SINGLETON***
        */

        public static Localization Instance
        {
            // First access builds the instance and loads both dictionaries synchronously.
            get
            {
                if (_instance == null)
                {
                    _instance = new Localization();
                    _instance.Initialize();
                }

                return _instance;
            }
        }

        public LocalizationDictionary LoadedDictionary
        {
            get
            {
                return _loadedDictionary;
            }
            set
            {
                _loadedDictionary = value;
            }
        }
    }
}
