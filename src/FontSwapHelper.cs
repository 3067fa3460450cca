/*
 * Swaps a TextMeshPro text's font asset to the one that fits a language and, for title text, its
 * material too, loading both from Resources. SwapFontIfNeeded reads the preferred language from
 * the Localization singleton and passes it on. SwapFontFace decides title versus body from the
 * current font name and asks GetFontForLanguage for the replacement name. Failures are logged, not
 * rethrown.
 */
using TMPro;
using UnityEngine;
using LocalizationLanguage = DorlaRia.LocalizationConstants.Language;

namespace DorlaRia {

    public class FontSwapHelper {

        /// <summary>
        /// Body font used for Russian; every other language except Japanese uses the two normal
        /// fonts.
        /// </summary>
        private static string SYSTEM = "ARIAL";
        private static string NORMAL_TITLE_FONT = "AppetitePro_Heavy";
        private static string NORMAL_BODY_FONT = "VAGRoundShriftD";

        private static string JAPANESE_HEADER_FONT = "Uzamasa_JA_Heavy";
        private static string JAPANESE_NORMAL_FONT = "Uzamasa_JA";

        public static void SwapFontIfNeeded (TextMeshProUGUI textMeshProUGUI)
        {
            LocalizationLanguage preferredLanguage = Localization.Instance.PreferredLanguage;
            SwapFontForLanguage (textMeshProUGUI, preferredLanguage);
        }

        public static void SwapFontForLanguage (TextMeshProUGUI textMeshProUGUI, LocalizationLanguage language)
        {
            SwapFontFace (textMeshProUGUI, language);
        }

        private static void SwapFontFace (TextMeshProUGUI textMeshProUGUI, LocalizationLanguage language)
        {
            // Read before the try so the catch can log which material was involved.
            string materialName = textMeshProUGUI.fontMaterial.name;
            try {
                string fontName = textMeshProUGUI.font.name;
                bool isTitle = IsTitle (fontName);

                string newFontName = GetFontForLanguage (language, isTitle);
                textMeshProUGUI.font = Resources.Load ("Font/" + newFontName) as TMP_FontAsset;

                if (isTitle) {
                    // Unity appends " (Instance)" to a material copied for one renderer. Stripping
                    // it and swapping the font name gives the asset name of the matching material,
                    // e.g. "AppetitePro_Heavy Outline (Instance)" for Japanese becomes
                    // "Uzamasa_JA_Heavy Outline", loaded from Font/Materials/.
                    materialName = materialName.Replace (" (Instance)", string.Empty);
                    materialName = materialName.Replace (fontName, newFontName);
                    textMeshProUGUI.fontMaterial = Resources.Load ("Font/Materials/" + materialName) as Material;
                }
            } catch (System.Exception e) {
                Debug.LogFormat("{0} // {1}", e.Message, materialName);
            }
        }

        private static bool IsTitle(string fontName)
        {
            // Both title fonts contain "Heavy" and no body font does, so text that was already
            // swapped is still classed correctly on the next swap.
            return fontName.Contains("Heavy");
        }

        private static string GetFontForLanguage(LocalizationLanguage language, bool isTitle)
        {
            string retVal = isTitle ? NORMAL_TITLE_FONT : NORMAL_BODY_FONT;
            switch (language)
            {
                case LocalizationLanguage.ja:
                    retVal = isTitle ? JAPANESE_HEADER_FONT : JAPANESE_NORMAL_FONT;
                    break;
                case LocalizationLanguage.ru:
                    retVal = isTitle ? NORMAL_TITLE_FONT : SYSTEM;
                    break;
            }

            return retVal;
        }
    }
}
