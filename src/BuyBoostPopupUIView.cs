/*
 * Offers a single boost pack for purchase, opened with a BoostType as its parameter. Show resolves
 * the Single resource pack for that type from MetaGameConfig. Activate pauses play if a level is
 * running, checks whether the player can afford the pack's cost and sets up the root with the pack
 * and that result, so Show must have stored a pack first. Deactivate always unpauses, and Hide
 * unregisters the root's lives and coins HUD.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class BuyBoostPopupUIView : AnimatedView
    {
        public UIBuyBoostPopupRoot BuyBoostPopupRoot;

        private BoostType _boostType;
        private ResourcePack _resPack;

        public override void Show(object param, Action onShow)
        {
            if (param != null)
            {
                // get parameters
                _boostType = (BoostType)param;

                // get resource pack
                Option<ResourcePack> packOption = GetResourcePackOption(_boostType);

                JPDebug.Assert(packOption.HasValue, "BuyBoostPopupUIView: Invalid ResourcePackType for BoostType parameter " + _boostType);

                _resPack = packOption.Value;
            }

            base.Show(param, onShow);
        }

        private Option<ResourcePack> GetResourcePackOption(BoostType boostType)
        {
            Option<MetaGameConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(config.HasValue, "BuyBoostPopupUIView: Missing MetaGameConfig.");

            return config.Value.GetResourcePackageOption(boostType, ResourcePackType.Single);
        }

        public override void Activate()
        {
            if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                ServiceLocator.Get<ILevelPlayService>().PauseGame();
            }

            base.Activate();
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            // update state
            var hasEnough = ServiceLocator.Get<IPlayerStateService>().HasEnoughResource(_resPack.Cost);

            // setup popup
            BuyBoostPopupRoot.Setup(_resPack, hasEnough);

            // Clears the inherited _popped guard so the close button works again for this showing.
            _popped = false;
        }

        public override void Deactivate()
        {
            ServiceLocator.Get<ILevelPlayService>().UnPauseGame();
            base.Deactivate();
        }

        public override void OnCloseButton()
        {
            // Closing is ignored once already popped or while the root reports a button press; it
            // does not call the base close handler and pops through MSService instead.
            if(!_popped && !BuyBoostPopupRoot.ButtonPressed)
            {
                _popped = true;

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                MSService.Pop(false, null);
            }
        }

        public override void Hide(Action onHide)
        {
            BuyBoostPopupRoot.UnregisterLivesAndCoinsHUD();
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            base.Hide(onHide);
        }
    }
}
