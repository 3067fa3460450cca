using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Remote config "offersconfig": every offer the shop may show.
    /// </summary>
    public class OffersConfig
    {
        public List<OfferConfig> Offers = new List<OfferConfig>();
    }
}
