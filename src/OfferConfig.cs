using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// One shop offer (part of OffersConfig). A time-limited offer runs for DurationInSeconds once
    /// activated.
    /// </summary>
    public class OfferConfig
    {
        public string Id;
        public OfferType Type;
        public string ProductIdentifier;
        public List<Resource> Content = new List<Resource>();
        public int DiscountInPercent;
        public int DurationInSeconds;
        public MetaVisual MetaVisual;
        public PlayerRequirements PlayerRequirements;
    }
}
