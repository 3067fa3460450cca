using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// The shop's offers from OffersConfig. A time-limited offer runs for its DurationInSeconds
    /// from its first activation and is gone once that time is over or once it has been bought.
    /// A purchase is begun by offer id and ended by the store's product id; the offers in purchase
    /// are kept in memory. Activations, bought offers and the day of the last starter pack
    /// reminder are kept in a small local store.
    /// </summary>
    public class OffersService : AbstractService, IOffersService
    {
        private class OffersServiceData
        {
            public const int VERSION = 1;
            public const string BUCKET_NAME = "OffersServiceData";

            /// <summary>
            /// JPTime timestamps at which the activated time-limited offers end.
            /// </summary>
            public Dictionary<string, int> EndTimeByOfferId = new Dictionary<string, int>();
            public List<string> BoughtOfferIds = new List<string>();
            public string LastDailyReminderDay = string.Empty;
        }

        private DataStore<OffersServiceData> _store;
        private OffersServiceData _data;
        private readonly Dictionary<string, OfferConfig> _offersInPurchaseByProductIdentifier = new Dictionary<string, OfferConfig>();

        public OffersService()
        {
        }

        public override void Start()
        {
            _store = new DataStore<OffersServiceData>(OffersServiceData.BUCKET_NAME, OffersServiceData.VERSION);
            _data = _store.ReadData() ?? new OffersServiceData();
            _offersInPurchaseByProductIdentifier.Clear();
        }

        public override void Cleanup(bool triggeredManually)
        {
            _offersInPurchaseByProductIdentifier.Clear();
            _store = null;
            _data = null;
        }

        /// <summary>
        /// Every configured offer except the time-limited ones that ran out or were bought.
        /// Player requirements are not checked here.
        /// </summary>
        public List<OfferConfig> GetAvailableOffers()
        {
            Option<OffersConfig> offersConfig = ServiceLocator.Get<IConfigService>().GetConfig<OffersConfig>();
            if (!offersConfig.HasValue || offersConfig.Value.Offers == null)
            {
                return new List<OfferConfig>();
            }

            return offersConfig.Value.Offers.FindAll(IsAvailable);
        }

        /// <summary>
        /// Returns the offer's product id, or null when the offer is not available.
        /// </summary>
        public string BeginBuyWithOfferId(string offerId)
        {
            OfferConfig offer = GetAvailableOffers().Find(o => o.Id == offerId);
            if (offer == null || string.IsNullOrEmpty(offer.ProductIdentifier))
            {
                return null;
            }

            _offersInPurchaseByProductIdentifier[offer.ProductIdentifier] = offer;
            return offer.ProductIdentifier;
        }

        /// <summary>
        /// A bought time-limited offer is not offered again.
        /// </summary>
        public void EndBuyWithProductIdentifier(string productIdentifier)
        {
            OfferConfig offer;
            if (!_offersInPurchaseByProductIdentifier.TryGetValue(productIdentifier, out offer))
            {
                return;
            }

            _offersInPurchaseByProductIdentifier.Remove(productIdentifier);
            if (offer.Type == OfferType.TimeLimitedBundle && !_data.BoughtOfferIds.Contains(offer.Id))
            {
                _data.BoughtOfferIds.Add(offer.Id);
                Save();
            }
        }

        /// <summary>
        /// The content of the offer in purchase with this product id, or null when there is none.
        /// </summary>
        public List<Resource> ResourcesForProductIdentifier(string productIdentifier)
        {
            OfferConfig offer = OfferConfigInPurchaseByProductIdentifier(productIdentifier);
            return offer != null ? offer.Content : null;
        }

        public OfferConfig OfferConfigInPurchaseByProductIdentifier(string productIdentifier)
        {
            OfferConfig offer;
            _offersInPurchaseByProductIdentifier.TryGetValue(productIdentifier, out offer);
            return offer;
        }

        /// <summary>
        /// Starts the offer's time on its first activation; later activations change nothing.
        /// </summary>
        public void ActivateTimeLimitedOffer(string offerId)
        {
            if (_data.EndTimeByOfferId.ContainsKey(offerId))
            {
                return;
            }

            OfferConfig offer = FindConfiguredOffer(offerId);
            if (offer == null)
            {
                return;
            }

            _data.EndTimeByOfferId[offerId] = JPTime.Now + offer.DurationInSeconds;
            Save();
        }

        /// <summary>
        /// Whole seconds until an activated offer ends, 0 at the earliest; 0 for an offer that was
        /// never activated.
        /// </summary>
        public int SecondsLeftForOfferId(string offerId)
        {
            int endTime;
            if (!_data.EndTimeByOfferId.TryGetValue(offerId, out endTime))
            {
                return 0;
            }
            return Math.Max(0, endTime - JPTime.Now);
        }

        /// <summary>
        /// The reminder counts as seen for the rest of the UTC day it was marked.
        /// </summary>
        public bool HasSeenDailyReminder()
        {
            return _data.LastDailyReminderDay == Today();
        }

        public void MarkSeenDailyReminder()
        {
            _data.LastDailyReminderDay = Today();
            Save();
        }

        public void CheatResetStorage()
        {
            _data = new OffersServiceData();
            Save();
        }

        private bool IsAvailable(OfferConfig offer)
        {
            if (offer.Type != OfferType.TimeLimitedBundle)
            {
                return true;
            }

            if (_data.BoughtOfferIds.Contains(offer.Id))
            {
                return false;
            }

            return !_data.EndTimeByOfferId.ContainsKey(offer.Id) || SecondsLeftForOfferId(offer.Id) > 0;
        }

        private OfferConfig FindConfiguredOffer(string offerId)
        {
            Option<OffersConfig> offersConfig = ServiceLocator.Get<IConfigService>().GetConfig<OffersConfig>();
            if (!offersConfig.HasValue || offersConfig.Value.Offers == null)
            {
                return null;
            }
            return offersConfig.Value.Offers.Find(o => o.Id == offerId);
        }

        private static string Today()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd");
        }

        private void Save()
        {
            _store.WriteData(_data);
        }
    }
}
