/*
 * Serializable settings for a boost map node: a display name, an info text key that is localized
 * when read, and the resource the boost awards.
 */
using System;
using DorlaRia;

namespace DorlaRia
{
    [Serializable]
    public class BoostNodeConfig : IValidatable
    {
        public string Name = "Boost";
        public string InfoText =
            "boost infos... many infos about the boost, and how to get it, and how to use, and how to buy it ;)";

        public Resource awardedBoost = new Resource();

        public string GetInfoText()
        {
            // Null or empty info text returns an empty string without a localization lookup.
            return !string.IsNullOrEmpty(InfoText) ? JPLocalization.GetContent(InfoText) : string.Empty;
        }
    }
}
