/*
 * Contract for shop offers. It lists available offers, begins a purchase with an offer id and ends
 * it with a product identifier. It also tracks time-limited offers with a seconds countdown and
 * keeps a daily reminder flag.
 */
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase;

namespace DorlaRia
{
    public interface IOffersService : IService
    {
        List<OfferConfig> GetAvailableOffers();
        string BeginBuyWithOfferId(string offerId);
        void EndBuyWithProductIdentifier(string productIdentifier);

        List<Resource> ResourcesForProductIdentifier(string productIdentifier);

        OfferConfig OfferConfigInPurchaseByProductIdentifier(string productIdentifier);

        void ActivateTimeLimitedOffer(string offerId);

        int SecondsLeftForOfferId(string offerId);

        bool HasSeenDailyReminder();
        void MarkSeenDailyReminder();

        void CheatResetStorage();
    }
}
