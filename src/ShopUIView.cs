/*
 * Shop popup that lists coin offers and bundle offers in prebuilt cells and starts purchases. Show
 * keeps the flow tracking data and shows the product list at once if the payment service is
 * authenticated. Otherwise it shows the no-connection panel and waits on OnInitializeDone, with
 * the retry button calling TryInitialize. Activate pauses a running level, refreshes the map HUD,
 * rebuilds the cells and scrolls to the top, and Deactivate unpauses. A cell press starts one
 * purchase through API.Shop, and further presses are ignored until the next Activate.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class ShopUIView : AnimatedView
    {
        // ---------------------------------------------------------------
        // Inspector
        // ---------------------------------------------------------------
        public List<UIShopTableCell> TableCells;
        public List<UIShopBundleTableCell> BundleCells;
        public UILivesAndCoinsHUD LivesAndCoins;
        public TextMeshProUGUI ShopLabel;
        public GameObject NoConnectionPanel;
        public GameObject ProductListPanel;
        public ScrollRect ScrollRect;
        // ---------------------------------------------------------------
        // Private
        // ---------------------------------------------------------------
        private bool _buying;
        /// <summary>
        /// Set from the Show parameter and passed with each purchase attempt.
        /// </summary>
        private BuyHardCurrencyFlowTrackingData _flowTrackingData;
        // ---------------------------------------------------------------
        // IView
        // ---------------------------------------------------------------
        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, System.Action onShow)
        {
            base.Show(param, onShow);

            // A non-null param of any other type makes this cast throw, after base.Show has
            // already run.
            BuyHardCurrencyFlowTrackingData flowTrackingData = (BuyHardCurrencyFlowTrackingData) param;
            _flowTrackingData = flowTrackingData;
            
            Localise();

            if (ServiceLocator.Get<IPaymentService>().AuthState == AuthState.Authenticated)
            {
                OnPaymentInitialized();
            }
            else
            {
                NoConnectionPanel.SetActive(true);
                ProductListPanel.SetActive(false);
                // OnPaymentInitialized unsubscribes itself, so it runs at most once per
                // subscription. Hide also unsubscribes in case initialisation never finished.
                ServiceLocator.Get<IPaymentService>().OnInitializeDone += OnPaymentInitialized;
            }
            SetupLivesAndCoinsHud();
        }

        private void SetupLivesAndCoinsHud()
        {
            LivesAndCoins.gameObject.SetActive(true);
            
            var config = new LivesAndCoinsHUDConfig(SceneState.Shop);
            LivesAndCoins.Register(config);
        }

        public override void Activate()
        {
            // Deactivate undoes this pause under the same IsPlaying check.
            if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                ServiceLocator.Get<ILevelPlayService>().PauseGame();
            }
            
            base.Activate();
            // The HUD update receives whether a purchase was started since the last activation.
            // The flag is cleared only afterwards, which re-enables purchases.
            API.UIUpdates.UpdateMapHUD(_buying);
            _buying = false;
            UpdateCoinTableCells();
            UpdateBundleTableCells();
            // A normalized position of (0, 1) is the top of the scroll content, so each activation
            // starts at the top of the list.
            ScrollRect.normalizedPosition = new Vector2(0, 1);
        }

        public override void Deactivate()
        {
            if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                ServiceLocator.Get<ILevelPlayService>().UnPauseGame();
            }
            
            base.Deactivate();
        }

        public override void Hide(System.Action onHide)
        {
            ServiceLocator.Get<IPaymentService>().OnInitializeDone -= OnPaymentInitialized;
            LivesAndCoins.Unregister();
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            base.Hide(onHide);
        }

        public void OnRetryButtonPressed()
        {
            // A completed initialisation reaches OnPaymentInitialized only while it is still
            // subscribed from Show.
            ServiceLocator.Get<IPaymentService>().TryInitialize();
        }

        private void OnPaymentInitialized()
        {
            ServiceLocator.Get<IPaymentService>().OnInitializeDone -= OnPaymentInitialized;
            
            NoConnectionPanel.SetActive(false);
            ProductListPanel.SetActive(true);
        }

        // ---------------------------------------------------------------
        // Private
        // ---------------------------------------------------------------

        private void Localise()
        {
            ShopLabel.text = JPLocalization.uiShopTitle;
        }

        void UpdateCoinTableCells()
        {
            // Update table cells
            List<OfferConfig> offerConfigs = API.Offers.GetCoinOffers();
            
            for (int i = 0; i < TableCells.Count; i++)
            {
                // Cells past the offer count are hidden, and offers past the cell count are not
                // shown.
                if (offerConfigs.Count > i)
                {
                    OfferConfig offerConfig = offerConfigs[i];
                    TableCells[i].Setup(offerConfig);
                    // Removing the handler before adding it keeps one subscription per cell, since
                    // this runs on every Activate with the same cells.
                    TableCells[i].OnCellPressed -= HandleOnCellPressed;
                    TableCells[i].OnCellPressed += HandleOnCellPressed;
                    TableCells[i].gameObject.SetActive(true);
                }
                else
                {
                    TableCells[i].gameObject.SetActive(false);
                }
            }
        }
        
        void UpdateBundleTableCells()
        {
            // Update bundle table cells
            List<OfferConfig> offerConfigs = API.Offers.GetBundleOffers();
            
            for (int i = 0; i < BundleCells.Count; i++)
            {
                if (offerConfigs.Count > i)
                {
                    OfferConfig offerConfig = offerConfigs[i];
                    BundleCells[i].Setup(offerConfig);
                    BundleCells[i].OnCellPressed -= HandleOnCellPressed;
                    BundleCells[i].OnCellPressed += HandleOnCellPressed;
                    BundleCells[i].gameObject.SetActive(true);
                }
                else
                {
                    BundleCells[i].gameObject.SetActive(false);
                }
            }
        }

        public void HandleOnCellPressed(string bundleId)
        {
            // _buying stays true until the next Activate, so only the first press in that span
            // reaches TryBuyBundleId.
            if (_buying)
            {
                return;
            }

            _buying = true;
            API.Shop.TryBuyBundleId(bundleId, _flowTrackingData);
        }
        
        // ---------------------------------------------------------------
        // ICloseable
        // ---------------------------------------------------------------

        public override void OnCloseButton()
        {
            // Track abort
            ServiceLocator.Get<ITrackingService>().TrackPaymentFunnel(_flowTrackingData, "close_shop");
            
            // Call base method
            base.OnCloseButton();
        }
    }
}
