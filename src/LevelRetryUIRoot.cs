/*
 * Logic root of the level-lost popup: it pauses play when shown, and fills the losing panel with
 * lives and objectives on Activate. A shared _buttonPressed flag lets only one of replay, buy
 * lives or close act per activation. Close unpauses and loads the meta game. If the level was won,
 * it passes the last rewards and tracks completion. Otherwise it passes no rewards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class LevelRetryUIRoot : MonoBehaviour
    {
        public EndOfRoundLosing LosingPanel;

        /// <summary>
        /// Reset only in Activate, so a tap before activation or after any button locks all three
        /// buttons.
        /// </summary>
        bool _buttonPressed;
        bool _won;

        void OnValidate()
        {
        }

        public void Show(bool won)
        {
            // LevelRetryUIView always passes false, so from that path GoToMetaGame takes the lost
            // branch.
            _won = won;
            
            ServiceLocator.Get<ILevelPlayService>().PauseGame();
        }

        public void Activate()
        {
            _buttonPressed = false;

            LosingPanel.gameObject.SetActive(true);

            int livesAmount = ServiceLocator.Get<IPlayerStateService>().GetLivesAmount();
            List<IObjective> objectives = ServiceLocator.Get<IObjectivesService>().Objectives;

            LosingPanel.Setup(livesAmount, objectives);
        }

        public void UnregisterLivesAndCoinsHUD()
        {
            LosingPanel.UnregisterLivesAndCoinsHUD();
        }

        public void OnReplayButtonTap()
        {
            if (!_buttonPressed)
            {
                _buttonPressed = true;
                LosingPanel.Cleanup();

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_PLAY, 1F, 0F, false);
                // The level restarts only after this popup has been popped.
                ServiceLocator.Get<ISceneLoadService>().Pop(false, delegate
                {
                    API.GamePlay.RestartCurrentLevel(false);
                });
            }
        }

        public void OnBuyLivesTap()
        {
            if (!_buttonPressed)
            {
                // The flag stays set after opening the lives shop, so the other buttons stay inert
                // until Activate runs again.
                _buttonPressed = true;
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1f, 0f, false);

                BuyHardCurrencyFlowTrackingData flowTrackingData = new BuyHardCurrencyFlowTrackingData("out_of_lives");
                API.Shop.ShowLivesShop(flowTrackingData);
            }
        }

        public void OnCloseButtonTap()
        {
            if (!_buttonPressed)
            {
                _buttonPressed = true;

                // Unpauses before leaving, because Show paused the game.
                ServiceLocator.Get<ILevelPlayService>().UnPauseGame();
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

                GoToMetaGame();
            }
        }

        void GoToMetaGame()
        {
            if (_won)
            {
                var lastWonRewards = ServiceLocator.Get<IPlayerStateService>().LastWonRewards;
                var bonusRewardsByType = ServiceLocator.Get<IPlayerStateService>().BonusRewardsByType;

                API.LifeCycle.LoadMetaGame(
                    (string error) => { API.Worlds.ShowWorldInitErrorPopup(error); }, lastWonRewards, bonusRewardsByType);

                ServiceLocator.Get<ITrackingService>().TrackFunnelCompleteLevel();
            }
            else
            {
                LosingPanel.Cleanup();
                API.LifeCycle.LoadMetaGame(
                    (string error) => { API.Worlds.ShowWorldInitErrorPopup(error); }, null, null);
            }
        }
    }
}
