/*
 * Runs the buy-boost popup. Setup shows a pack's cost and content, registers the lives-and-coins
 * HUD for this popup, and lets the buy button be pressed only when the player can afford the pack.
 * A press buys through the shop. On success, a coin fly animation and a HUD update are added to an
 * async action group, each given the group's ReceiveCallback, and the group's Init action resets
 * the player state delta and pops the scene. On failure the button is re-enabled and the shop
 * opens through the HUD.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JPAPI = DorlaRia.API;

namespace DorlaRia
{
    public class UIBuyBoostPopupRoot : MonoBehaviour
    {
        public bool ButtonPressed { get; private set; }
        /// <summary>
        /// Passed to FlyResourceTo as the whole animation's duration and the delay between single
        /// coins.
        /// </summary>
        public const float COIN_ANIM_FULL_DURATION = 1.5f;
        public const float COIN_ANIM_SINGLE_DELAY = 0.2f;

        public UIResourceList DemandedResources;
        public UIResourceList SuppliedResources;
        public Button BuyButton;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public UILivesAndCoinsHUD LivesAndCoinsHud;
        /// <summary>
        /// Kept by Setup so that the buy press and the coin animation use the same pack.
        /// </summary>
        private ResourcePack _resPack;

        void OnValidate()
        {
        }

        public void Setup(ResourcePack config, bool playerHasEnough)
        {
            DemandedResources.Setup(config.Cost);
            SuppliedResources.Setup(config.Content);
            Title.text = JPLocalization.uiBuyBoostTitle;
            Description.text = LocalizationHelper.GetResourceName(config.Content);
            BuyButton.gameObject.SetActive(true);
            SetupLivesAndCoinsHud();
            _resPack = config;
            // Reset here so that a reused popup accepts a press again after an earlier purchase.
            ButtonPressed = false;
            ToggleButtons(playerHasEnough);
        }

        private void SetupLivesAndCoinsHud()
        {
            LivesAndCoinsHUDConfig config = new LivesAndCoinsHUDConfig(SceneState.BuyBoostPopup);
            config.ShowLivesView = false;
            config.CoinsButtonActive = true;
            LivesAndCoinsHud.Register(config);
        }

        /// <summary>
        /// The HUD stays registered from Setup until this is called.
        /// </summary>
        public void UnregisterLivesAndCoinsHUD()
        {
            LivesAndCoinsHud.Unregister();
        }

        private void ToggleButtons(bool state)
        {
            BuyButton.interactable = state;
        }

        #region button callbacks
        public void OnBuyButtonPressed()
        {
            if(!ButtonPressed)
            {
                // Set before the purchase call so a second press during the same flow does
                // nothing.
                ButtonPressed = true;
                ToggleButtons(false); //bug prevention just in case
                
                TransactionResult result = JPAPI.Shop.BuyBoostPack(_resPack);
                if(result == TransactionResult.Success)
                {
                    ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                    AnimateCoinsThenPopView();
                }
                else
                {
                    ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
                    // After a failed purchase the player can press again, for example after buying
                    // coins in the shop opened below.
                    ButtonPressed = false;
                    ToggleButtons(true); //bug prevention again just in case
                    LivesAndCoinsHud.ActivateButtons(false, true);
                    LivesAndCoinsHud.OnShopButtonPressed();
                }
            }
        }

        private void AnimateCoinsThenPopView()
        {
            AsyncActionGroup group = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
            group.Init(() =>
                {
                    ServiceLocator.Get<IPlayerStateService>().ResetDelta();
                    ServiceLocator.Get<ISceneLoadService>().Pop();
                }
            );
            
            group.Add(()=>
                {
                    // Flies the pack's cost from the demanded-resources list toward this popup.
                    JPAPI.Animation.FlyResourceTo(new Resource(_resPack.Cost),
                        DemandedResources.transform.position, transform, group.ReceiveCallback,
                        COIN_ANIM_FULL_DURATION, COIN_ANIM_SINGLE_DELAY);
                }
            );
            
            group.Add(()=>
                {
                    LivesAndCoinsHud.UpdateUI(false, true, group.ReceiveCallback);
                }
            );

            group.Play();
        }

        #endregion
    }
}
