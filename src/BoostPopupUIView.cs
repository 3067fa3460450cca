/*
 * Shows the popup for a boost node on the map and lets the player take its boost pack. Show reads
 * the node's awarded boost type, looks up the matching Tutorial resource pack in MetaGameConfig
 * and hands both to the root view. The buy button and, while the node is not yet awarded, the
 * close button both run Buy. On success, Buy records tracking and claims the node through the map
 * service. _buttonPressed blocks repeat presses until a purchase fails or Activate runs again.
 */
using System;
using UnityEngine.UI;

namespace DorlaRia
{
    public class BoostPopupUIView : AnimatedView
    {
        public UIBoostPopupRoot BoostPopupRoot;

        private bool _buttonPressed;
        private ResourcesPopupConfig _config;
        private ResourcePack _resPack;

        public override void Show(object param, Action onShow)
        {
            if (param != null)
            {
                _config = (ResourcesPopupConfig)param;

                // get resource pack
                var boostType = BoostConfig.GetResourceForBoost(_config.Node.NodeConfig.BoostNode.awardedBoost.type);

                Option<ResourcePack> packOption = GetResourcePackOption(boostType);

                _resPack = packOption.Value;

                BoostPopupRoot.Setup(_config, _resPack, _config.Node.State.BoostNodeState.WasAwarded);
            }

            base.Show(param, onShow);
        }

        private Option<ResourcePack> GetResourcePackOption(BoostType boostType)
        {
            Option<MetaGameConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(config.HasValue, "BoostPopupUIView: Missing MetaGameConfig.");

            return config.Value.GetResourcePackageOption(boostType, ResourcePackType.Tutorial);
        }

        public override void Activate()
        {
            base.Activate();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            _buttonPressed = false;
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            base.Hide(onHide);
        }

        public override void OnCloseButton()
        {
            // Closing a node that was not awarded still runs Buy, and the popup closes whatever
            // the transaction result is.
            if (!_config.Node.State.BoostNodeState.WasAwarded)
            {
                // Buy on X
                Buy();
            }
            base.OnCloseButton();
        }

        public void OnBuyButtonPressed()
        {
            if (!_buttonPressed)
            {
                _buttonPressed = true;

                var transactionResult = Buy();
                if ( transactionResult == TransactionResult.Success)
                {
                    ServiceLocator.Get<ISceneLoadService>().Pop(false, null);
                }
                else
                {
                    // Clearing the flag after a failed purchase lets the player press buy again;
                    // on success it stays set while the popup is popped.
                    _buttonPressed = false;
                }
            }
        }

        private TransactionResult Buy()
        {
            var transactionResult = API.Shop.BuyBoostPack(_resPack);

            if(transactionResult == TransactionResult.Success)
            {
                // Tracking and node claiming happen only after the shop reports Success, so a
                // failed purchase leaves the node unclaimed.
                ServiceLocator.Get<ITrackingService>().TrackUnlockingBoosts(_resPack.Content);
                ServiceLocator.Get<IMapService>().ClaimBoostNode(_config.Node);
            }

            return transactionResult;
        }

        public void GoToShopButtonPressed()
        {
            if (!_buttonPressed)
            {
                _buttonPressed = true;
                // Only pops this popup; the flag stays set until Activate clears it.
                ServiceLocator.Get<ISceneLoadService>().Pop(false, null);
            }
        }
    }
}
