/*
 * Serializable data for a monument node: a name and info text used as localization keys, and the
 * list of resources needed to build it.
 */
using System.Collections.Generic;
using System;

namespace DorlaRia
{
    [Serializable]
    public class MonumentNodeConfig : IValidatable
    {
        public string Name = "Monument X";
        public string InfoText = "This is what the info popup will show after tapping on the completed monument.";
        public List<Resource> BuildPrice = new List<Resource>();

        /// <summary>
        /// Replaces any existing price with a single default of 100 SoftCurrencyA. MapNodeConfig
        /// calls this when it creates a monument config.
        /// </summary>
        public void CreateDefaultBuildPrice()
        {
            BuildPrice = new List<Resource>
            {
                new Resource(ResourceType.SoftCurrencyA, 100),
            };
        }

        public string GetName()
        {
            // A null or empty name returns an empty string without a localization lookup.
            return !string.IsNullOrEmpty(Name) ? JPLocalization.GetContent(Name) : string.Empty;
        }

        public string GetInfoText()
        {
            return !string.IsNullOrEmpty(InfoText) ? JPLocalization.GetContent(InfoText) : string.Empty;
        }
    }
}
