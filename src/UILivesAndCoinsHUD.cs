/*
 * Shows the lives and coins counters on a screen. Register puts this HUD on the
 * LivesAndCoinsHudStack singleton and applies the config's visibility, update, button and tracking
 * settings; Unregister removes it from the stack. The stored flow name goes into the tracking data
 * for both shop buttons.
 */
using UnityEngine;

namespace DorlaRia
{
    public class UILivesAndCoinsHUD : MonoBehaviour
    {
        public UIHudLivesView LivesView;
        public UIHudCoinsView CoinsView;

        /// <summary>
        /// Stays "undefined" until Register supplies the config's tracking flow, so a shop tap
        /// before that reports this value.
        /// </summary>
        private string _flow = "undefined";

        public void Register(LivesAndCoinsHUDConfig config)
        {
            // The HUD is added to the stack before any view is configured.
            MonoSingletons.Get<LivesAndCoinsHudStack>().Add (this);

            this.ShowViews(config.ShowLivesView, config.ShowCoinsView);
            this.UpdateUI(config.ShowPastState, config.ShouldAnimate, config.OnUpdateFinished);
            this.ActivateButtons(config.LifeButtonActive, config.CoinsButtonActive);
            this.SetTrackingFlows(config.TrackingFlow);
        }

        public void Unregister()
        {
            MonoSingletons.Get<LivesAndCoinsHudStack>().Remove(this);
        }

        void SetTrackingFlows(string sceneWhereWeComeFrom)
        {
            this._flow = sceneWhereWeComeFrom;
        }

        void ShowViews(bool showLivesView, bool showCoinsView)
        {
            this.LivesView.gameObject.SetActive(showLivesView);
            this.CoinsView.gameObject.SetActive(showCoinsView);
        }

        public void ActivateButtons(bool livesState, bool coinsState = false)
        {
            // Coins default to inactive when only the lives flag is passed.
            this.LivesView.ActivateBuyMoreButton(livesState);
            this.CoinsView.ActivateBuyMoreButton(coinsState);
        }

        public void UpdateUI(bool showPastState, bool shouldAnimate, System.Action onUpdateFinished = null)
        {
            // Only the coins view is refreshed here; the lives view is just shown or hidden.
            this.CoinsView.UpdateUI(showPastState, shouldAnimate, onUpdateFinished);
        }

        public void OnLivesButtonPressed()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

			var trackingData = new BuyHardCurrencyFlowTrackingData(this._flow);
            API.Shop.ShowLivesShop(trackingData);
        }

        public void OnShopButtonPressed()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

			var trackingData = new BuyHardCurrencyFlowTrackingData(this._flow);
            API.Shop.ShowShop(trackingData);
        }
    }
}
