/*
 * Popup for refilling lives with hard currency. Show stores the tracking data and picks a sorting
 * layer based on whether the map HUD view exists. Activate prepares the refill panel and closes
 * the popup if MetaGameConfig is missing. A successful purchase flies coins and hearts, then
 * closes after the map HUD update. A purchase without enough currency opens the shop instead.
 * UIRefillLives calls RequestClose when no renew timer is present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class LivesShopUIView : AnimatedView
    {
        public RectTransform HeartRectTransform;
        public UIRefillLives RefillLives;
        public GameObject SocialLife;
        public UILivesAndCoinsHUD LivesAndCoins;
        public Button RefillButton;

        bool _mapHudVisible;
        private BuyHardCurrencyFlowTrackingData _flowTrackingData;
        /// <summary>
        /// True from a successful purchase until the next Activate. It keeps RequestClose from
        /// closing during the fly animation.
        /// </summary>
        bool _isAnimating;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, System.Action onShow)
        {
            base.Show(param, onShow);

            // Direct cast: a param of another type throws here, after the base show has already
            // run.
            var flowTrackingData = (BuyHardCurrencyFlowTrackingData) param;
            _flowTrackingData = flowTrackingData;

            Option<BasicView> mapHudInScene = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.MetaGameUI);
            _mapHudVisible = mapHudInScene.HasValue;

            SetupSortingLayer(_mapHudVisible);
            SetupLivesAndCoinsHud();
        }

        private bool HasEnoughResourcesForRefill()
        {
            Resource cost = API.Shop.CalculateLivesCost();

            var listCost = new List<Resource> { cost };

            return ServiceLocator.Get<IPlayerStateService>().HasEnoughResources(listCost);
        }

        private void SetupLivesAndCoinsHud()
        {
            LivesAndCoins.gameObject.SetActive(true);
            LivesAndCoins.Register(new LivesAndCoinsHUDConfig(SceneState.LivesShop));
        }

        public override void Activate()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1F, AudioConfig.UI_SLIDE_DELAY, false);

            SocialLife.gameObject.SetActive(ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.AskForLives));

            LivesAndCoins.ActivateButtons(false, true);
            // The refill button is enabled only when the player can pay the cost computed by the
            // shop.
            RefillButton.interactable = HasEnoughResourcesForRefill();

            if (!TrySetupUIRefillLives())
            {
                JPDebug.LogWarning("LivesShopUIView",
                    "Couldn't set up lives shop panel; missing MetaGameConfig.");
                // The popup still runs the base Activate below after asking to close.
                Close();
            }

            _isAnimating = false;

            base.Activate();
        }

        public override void Deactivate()
        {
            LivesAndCoins.ActivateButtons(false, false);
            RefillLives.DisableLabelUpdate();
            base.Deactivate();
        }

        public void RequestClose()
        {
            // Buttons are always disabled. The popup closes only when active and not animating;
            // otherwise the purchase flow's own Close ends it.
            LivesAndCoins.ActivateButtons(false, false);
            RefillButton.interactable = false;

            if (IsActive && !_isAnimating)
            {
                Close();
            }
        }

        public override void Hide(System.Action onHide)
        {
            LivesAndCoins.Unregister();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1F, AudioConfig.UI_SLIDE_DELAY, false);
            base.Hide(onHide);
        }

        private void SetupSortingLayer(bool mapHudVisible)
        {
            ViewCanvas.sortingLayerName = mapHudVisible ? "MapHUD" : "TopScreens";
        }

        private bool TrySetupUIRefillLives()
        {
            var maybeConfig = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            if (maybeConfig.HasValue)
            {
                MetaGameConfig config = maybeConfig.Value;

                int maxLivesCount = config.LivesRenewLimit;
                int fullLivesRefillAmountCost = config.AddLivesCost.amount;
                // Integer division. For example, a cost of 50 with a limit of 5 gives 10 per life,
                // and 52 also gives 10. LivesRenewLimit must be nonzero or this throws.
                int singleLifeCost = fullLivesRefillAmountCost/maxLivesCount;
                bool refillCostConstant = config.RefillCostConstant;

                RefillLives.Setup(maxLivesCount, singleLifeCost, fullLivesRefillAmountCost, refillCostConstant);

                return true;
            }

            return false;
        }

        public void OnBuyButtonPressed()
        {
            // Uses the base class's popped flag, so a purchase is ignored once a close has
            // started.
            if (!_popped)
            {
                LivesAndCoins.ActivateButtons(false, false);

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1F, 0F, false);

                TransactionResult transactionResult = API.Shop.RefillLives();
               
                if (transactionResult == TransactionResult.InsufficientResources)
                {
                    API.Shop.ShowShop(_flowTrackingData);
                    // Buttons are turned back on, because the player stays in this popup while the
                    // shop opens.
                    LivesAndCoins.ActivateButtons(false, true);
                }
                else
                {
                    int livesDelta = ServiceLocator.Get<IPlayerStateService>().GetLivesAmountDelta();
                    _isAnimating = true;
                    // Close is passed as the completion callback, so the popup closes once the map
                    // HUD has updated.
                    API.UIUpdates.UpdateMapHUD(true, Close);
                    FlyCoins();
                    // At least one and at most three hearts fly. A delta of 5 shows 3, and a delta
                    // of 0 shows 1.
                    FlyHearts(Mathf.Clamp(livesDelta, 1, 3));
                }
            }
        }

        void FlyCoins()
        {
            var position = RefillLives.CoinCost.rectTransform.TransformPoint(RefillLives.CoinCost.rectTransform.rect.center);
            // The amount of 10 only sizes the coin animation; the real charge was made by
            // RefillLives.
            API.Animation.FlyResourceTo(new Resource(ResourceType.HardCurrency, 10), position, transform);
        }

        void FlyHearts(int count)
        {
            var position = HeartRectTransform.TransformPoint(HeartRectTransform.rect.center);
            API.Animation.FlyResourceFrom(new Resource(ResourceType.Lives, count), position, transform);
        }

        public void OnCheatBuyButtonPressed()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1F, 0F, false);
            API.Shop.CheatBuyOneLife();
        }

        public void Close()
        {
            // Calls the base directly, so closes from code skip the close tracking in the override
            // below.
            base.OnCloseButton();
        }

        private static void TrackPopupClose()
        {
            MetaStateTrackingData metaStateData = new MetaStateTrackingData(string.Empty, "lives", "active", "close");
            ServiceLocator.Get<ITrackingService>().TrackMetaState(metaStateData);
        }

        public override void OnCloseButton()
        {
            if (!_popped)
            {
                TrackPopupClose();
            }

            base.OnCloseButton();
        }
    }
}
