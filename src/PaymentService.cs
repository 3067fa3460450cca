using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Alsanor.Services.IAPServiceUnifier;
using Alsanor.Services.InAppPurchase;

namespace DorlaRia
{
    /// <summary>
    /// In-app purchases through the framework's store (IAPServiceUnifier). The store is set up
    /// with every product the configs name (PaymentConfig, ShopConfig, OffersConfig); only then is
    /// the service Authenticated, and only then can anything be bought. A paid purchase is applied
    /// to the player through API.Offers.ApplyTransactionToUserState; an unpaid one reaches the
    /// listener as a failure. Price texts come from the store's product list.
    /// </summary>
    public class PaymentService : AbstractService, IPaymentService
    {
        public event Action OnInitializeDone = delegate {};

        public AuthState AuthState { get; private set; }

        public PaymentService()
        {
        }

        public override void Start()
        {
            AuthState = AuthState.NotAuthenticated;
            TryInitialize();
        }

        public override void Cleanup(bool triggeredManually)
        {
            OnInitializeDone = delegate {};
            AuthState = AuthState.NotAuthenticated;
        }

        /// <summary>
        /// Does nothing while the store is set up or already usable. OnInitializeDone is raised
        /// only when the store could be set up.
        /// </summary>
        public void TryInitialize()
        {
            if (AuthState != AuthState.NotAuthenticated)
            {
                return;
            }

            AuthState = AuthState.Authenticating;
            IAPServiceUnifier.Initialize(AllProductIdentifiers(), success =>
            {
                AuthState = success ? AuthState.Authenticated : AuthState.NotAuthenticated;
                JPDebug.LogInfo("PaymentService: store " + (success ? "ready" : "not reachable"));
                if (success)
                {
                    OnInitializeDone();
                }
            });
        }

        public void BuyProductIdentifier(string productIdentifier, BuyHardCurrencyFlowTrackingData flowTrackingData, IPaymentResultListener resultListener = null)
        {
            if (AuthState != AuthState.Authenticated)
            {
                OnPurchaseFailed(PurchaseFailureReason.ProductUnavailable, flowTrackingData, resultListener);
                return;
            }

            IAPServiceUnifier.Purchase(productIdentifier,
                transaction => API.Offers.ApplyTransactionToUserState(transaction, flowTrackingData, resultListener),
                reason => OnPurchaseFailed(reason, flowTrackingData, resultListener));
        }

        public string PriceTextForProductIdentifier(string productIdentifier)
        {
            return IAPServiceUnifier.PriceText(productIdentifier);
        }

        /// <summary>
        /// The price before a discount in percent, written like the store's price text: "$1.99" at
        /// 50 gives "$3.98". A price with no number, or a discount outside 1 to 99, stays as it is.
        /// </summary>
        public string NonDiscountedPriceText(string productIdentifier, int discount)
        {
            string priceText = PriceTextForProductIdentifier(productIdentifier);
            Match price = Regex.Match(priceText, @"\d+(?:[.,](\d+))?");
            if (!price.Success || discount <= 0 || discount >= 100)
            {
                return priceText;
            }

            string separator = price.Value.Contains(",") ? "," : ".";
            decimal amount = decimal.Parse(price.Value.Replace(',', '.'), CultureInfo.InvariantCulture) * 100 / (100 - discount);
            string undiscounted = amount.ToString("F" + price.Groups[1].Length, CultureInfo.InvariantCulture).Replace(".", separator);
            return priceText.Substring(0, price.Index) + undiscounted + priceText.Substring(price.Index + price.Length);
        }

        /// <summary>
        /// What a plain store product gives, from PaymentConfig; null for an unknown product.
        /// </summary>
        public List<Resource> ResourcesForProductIdentifier(string productIdentifier)
        {
            Option<PaymentConfig> paymentConfig = ServiceLocator.Get<IConfigService>().GetConfig<PaymentConfig>();
            List<Resource> resources;
            if (paymentConfig.HasValue && paymentConfig.Value.ResourcesByProductIdentifier != null &&
                paymentConfig.Value.ResourcesByProductIdentifier.TryGetValue(productIdentifier, out resources))
            {
                return resources;
            }
            return null;
        }

        private void OnPurchaseFailed(PurchaseFailureReason reason, BuyHardCurrencyFlowTrackingData flowTrackingData, IPaymentResultListener resultListener)
        {
            if (ServiceLocator.Has<ITrackingService>())
            {
                ServiceLocator.Get<ITrackingService>().TrackPaymentFunnel(flowTrackingData, "buy_product_failed", string.Empty, reason.ToString());
            }

            if (resultListener != null)
            {
                resultListener.OnPaymentFailed(reason);
            }
        }

        private List<string> AllProductIdentifiers()
        {
            HashSet<string> productIdentifiers = new HashSet<string>();
            IConfigService configService = ServiceLocator.Get<IConfigService>();

            Option<PaymentConfig> paymentConfig = configService.GetConfig<PaymentConfig>();
            if (paymentConfig.HasValue && paymentConfig.Value.ResourcesByProductIdentifier != null)
            {
                productIdentifiers.UnionWith(paymentConfig.Value.ResourcesByProductIdentifier.Keys);
            }

            Option<ShopConfig> shopConfig = configService.GetConfig<ShopConfig>();
            if (shopConfig.HasValue && shopConfig.Value.ShopItemsByIndex != null)
            {
                foreach (ShopItem item in shopConfig.Value.ShopItemsByIndex.Values)
                {
                    productIdentifiers.Add(item.ProductIdentifier);
                }
            }

            Option<OffersConfig> offersConfig = configService.GetConfig<OffersConfig>();
            if (offersConfig.HasValue && offersConfig.Value.Offers != null)
            {
                foreach (OfferConfig offer in offersConfig.Value.Offers)
                {
                    productIdentifiers.Add(offer.ProductIdentifier);
                }
            }

            productIdentifiers.Remove(null);
            productIdentifiers.Remove(string.Empty);
            return new List<string>(productIdentifiers);
        }
    }
}
