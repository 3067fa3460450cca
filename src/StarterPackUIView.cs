/*
 * Shows a starter pack offer in an animated view and closes it once the offer has run out. Show
 * takes the offer config from its parameter, keeps the offer id and fills the bundle cell.
 * Activate pushes the buying flag to the map HUD and schedules CloseOnExpire as a repeating
 * action, which Deactivate cancels. Each run of CloseOnExpire closes the view when the offer's
 * seconds left are zero or below, and clears the buying flag so that a new buy press is accepted.
 */
using Alsanor.Services.OffersService;
using JPAPI = DorlaRia.API;

namespace DorlaRia
{
    public class StarterPackUIViewConfig {
        public readonly OfferConfig OfferConfig;

        public StarterPackUIViewConfig(OfferConfig offerConfig) {
            OfferConfig = offerConfig;
        }
    }

    public class StarterPackUIView : AnimatedView
    {
        #region Unity Callbacks

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        #endregion

        #region View callbacks

        public override void Show(object param, System.Action onShow)
        {
            // The cast throws if param is not a StarterPackUIViewConfig.
            StarterPackUIViewConfig config = (StarterPackUIViewConfig) param;
            _offerId = config.OfferConfig.Id;
            BundleCell.Setup(config.OfferConfig);

            base.Show(param, onShow);
        }

        public override void Activate()
        {
            base.Activate();
            JPAPI.UIUpdates.UpdateMapHUD(_buying);
            _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(CloseOnExpire, 1, true);
        }

        public override void Deactivate()
        {
            // The scheduled action is cancelled only while a scheduler is still registered.
            if (ServiceLocator.Has<IScheduler>()) {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
            }
            
            base.Deactivate();
        }

        private void CloseOnExpire()
        {
            if (ServiceLocator.Get<IOffersService>().SecondsLeftForOfferId(_offerId) <= 0) {
                OnCloseButton();
            }

            _buying = false;
        }

        #endregion

        #region Button callbacks

        public void OnBuyButtonPressed()
        {
            // _buying blocks repeated purchase requests until the next CloseOnExpire run clears
            // it.
            if (_buying) {
                return;
            }

            _buying = true;
            
            BuyHardCurrencyFlowTrackingData trackingData = new BuyHardCurrencyFlowTrackingData("starter_pack");
            JPAPI.Shop.TryBuyBundleId(_offerId, trackingData);
        }

        #endregion

        public UIShopBundleTableCell BundleCell;

        private string _offerId;
        private bool _buying;
        private int _scheduledUpdateID;
    }
}
