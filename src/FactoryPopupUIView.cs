/*
 * Drives the factory popup on a map node, showing either a build panel or an upgrade panel
 * depending on whether the node's factory is already built. Show stores the config, and TrySetup
 * picks and activates one panel. _setup makes repeat calls no-ops until Deactivate clears it,
 * after which Activate sets the panel up again from the stored config. The buy button builds or
 * upgrades through the factories API. A build the player cannot afford marks the resource finder
 * tutorial to be shown when the popup closes, and closing also sends tracking.
 */
using System;
using UnityEngine.UI;

namespace DorlaRia
{
    public class FactoryPopupUIView : AnimatedView
    {
        public UIFactoryPopupRoot popupRoot;
        public UIFactoryUpgradePopup upgradePopupRoot;
        
        private bool _buttonPressed;
        private FactoryResourcesPopupConfig _config;
        private bool _setup;
        private bool _shouldShowTutorial;

        public override void Show(object param, Action onShow)
        {
            if (param != null)
            {
                // Each new config resets the tutorial request, so the tutorial only follows a
                // failed build attempt during this showing.
                _shouldShowTutorial = false;
                _config = (FactoryResourcesPopupConfig)param;
                TrySetup();
            }

            base.Show(param, onShow);
        }

        void TrySetup()
        {
            if (_setup)
            {
                return;
            }
            
            // One of the two panels is left active and the other is switched off, so a reused
            // popup does not keep both visible.
            if (_config.Node.IsFactoryBuilt)
            {
                upgradePopupRoot.Setup(_config);
                upgradePopupRoot.gameObject.SetActive(true);
                popupRoot.gameObject.SetActive(false);
            }
            else
            {
                popupRoot.Setup(_config);
                popupRoot.gameObject.SetActive(true);
                upgradePopupRoot.gameObject.SetActive(false);
            }

            _setup = true;
        }
        
        public override void Activate()
        {
            base.Activate();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            _buttonPressed = false;

            TrySetup();
        }

        /// <summary>
        /// Only clears the setup flag, so the next Activate rebuilds the panels from the stored
        /// config.
        /// </summary>
        public override void Deactivate()
        {
            _setup = false;
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            base.Hide(onHide);
        }

        public override void OnCloseButton()
        {
            if (!_popped)
            {
                // The tutorial follows only an unaffordable build attempt on a factory that is
                // still unbuilt; tracking runs on every close that is not already popped.
                if (!_config.Node.State.FactoryState.IsBuilt && _shouldShowTutorial)
                {
                    TryShowResourceFinderTutorial();
                }

                TrackPopupClose();
            }

            base.OnCloseButton();
        }

        private void TrackPopupClose()
        {
            string source;
            var uniquePathID = new NodePath(_config.Node.BranchName, _config.Node.Index);
            source = uniquePathID.ToId();

            // The UI state is reported as "unlocked" for the build panel and "upgrade" once the
            // factory is built.
            string uiState = "unlocked";
            if (_config.Node.IsFactoryBuilt)
            {
                uiState = "upgrade";
            }

            ServiceLocator.Get<ITrackingService>().TrackMetaState(
                new MetaStateTrackingData(
                    source,
                    "factory",
                    uiState,
                    "close"
                )
            );
        }

        public void OnCheatButtonPressed()
        {
            if (!_config.Node.State.FactoryState.IsBuilt)
            {
                API.Factories.BuildSelectedFactory();
            }
        }

        private void TryShowResourceFinderTutorial()
        {
            NodeModel node = _config.Node;
            Option<NodeModel> nodeToShowTutorial = Option.None;

            // The map service picks the nearest level node for mid currency; with none found, no
            // tutorial is shown.
            Option<NodeModel> levelNodeTarget = ServiceLocator.Get<IMapService>().TryGetClosestLevelForMidCurrency(node);
            if (levelNodeTarget.HasValue)
            {
                nodeToShowTutorial = levelNodeTarget;
            }

            if (nodeToShowTutorial.HasValue)
            {
                ShowResourceFinderTutorial(nodeToShowTutorial.Value);
            }
        }

        private void ShowResourceFinderTutorial(NodeModel targetNode)
        {
            ServiceLocator.Get<IMetaTutorialService>().ShowResourceFinderTutorial(targetNode, JPLocalization.uiMetagameTutorialLevelMidcurrency);
        }

        public void OnBuyButtonPressed()
        {
            if (!_buttonPressed)
            {
                _buttonPressed = true;
                Resource cost = _config.Node.GetFactoryBuildCost();
                bool canPay = ServiceLocator.Get<IPlayerStateService>().HasEnoughResource (cost);

                //UPGRDE
                if (_config.Node.State.FactoryState.IsBuilt)
                {
                    // An unaffordable upgrade opens the shop and returns with _buttonPressed still
                    // set, so further presses are ignored until Activate clears it.
                    if (!canPay)
                    {
                        API.Shop.ShowShop(new BuyHardCurrencyFlowTrackingData("factory_upgrade"));
                        return;
                    }
                    
                    // A maxed factory is neither upgraded nor popped here.
                    if (!_config.Node.IsFactoryMaxed)
                    {
                        API.Factories.UpgradeSelectedFactory(_config.Node);
                        ServiceLocator.Get<ISceneLoadService>().Pop(false, null);
                    }
                }
                //BUILD
                else
                {
                    // An unaffordable build re-enables the button, pulses the resource containers
                    // and asks for the tutorial on close.
                    if (!canPay)
                    {
                        _buttonPressed = false;
                        var containers = popupRoot.GetResourceContainers();
                        containers.Pulse();
                        _shouldShowTutorial = true;
                        return;
                    }

                    // The build is handed to Pop as its callback instead of being called here
                    // directly.
                    ServiceLocator.Get<ISceneLoadService>().Pop(false, API.Factories.BuildSelectedFactory);
                }
            }
        }

        public void OnInfoButtonPressed()
        {
            if (_config.Node.State.InteractionState == InteractionState.Unlocked)
            {
                TryShowResourceFinderTutorial();
            }

            OnCloseButton();
        }
    }
}
