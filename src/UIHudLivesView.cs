using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIHudLivesView : MonoBehaviour
    {
        public const int SET_INITIAL_STATE = -1;

        public TextMeshProUGUI LivesLabel;
        public TextMeshProUGUI TimeLabel;
        public TextMeshProUGUI InfinyLabel;
        public Image BuyMoreButtonImage;
        public Button BuyMoreButton;

        public event Action<int> OnLivesCountChanged = a => { };

        private bool _buyMoreButtonForcedInactive;
        private int _scheduledUpdateID;
        private bool _forceHideBuyMoreButton;

        private int _livesCount = SET_INITIAL_STATE;
        private int _maxLives = SET_INITIAL_STATE;

        public void ForceHideBuyMoreButton(bool state)
        {
            _forceHideBuyMoreButton = state;
            UpdateLabels();
        }

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (LivesLabel == null)
            {
                LivesLabel = GetComponentInChildren<TextMeshProUGUI>();
            }
#endif
        }

        private void OnEnable()
        {
            UpdateLabels();
            _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(UpdateLabels, 1, true);
        }

        private void OnDisable()
        {
            if (ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
            }
        }

        private void UpdateLabels()
        {
            var playerState = ServiceLocator.Get<IPlayerStateService>();
            var secondsUntilRenew = playerState.GetLivesSecondsUntilRenew();
            var hasTimedLives = playerState.HasUnlimitedLives();
            if (hasTimedLives)
            {
                secondsUntilRenew = Option.Create(playerState.GetUnlimitedLivesSecondsLeft());
            }

            var livesAmount = playerState.GetLivesAmount();
            if (_livesCount == SET_INITIAL_STATE)
            {
                _livesCount = livesAmount;
            }

            if (_maxLives == SET_INITIAL_STATE)
            {
                SetMaxLivesCount();
            }
            
            UpdateTimeLabel(secondsUntilRenew);    
            UpdateLivesLabel(livesAmount);
            if (LivesLabel) LivesLabel.gameObject.SetActive(!hasTimedLives);
            if (InfinyLabel) InfinyLabel.gameObject.SetActive(hasTimedLives);
            UpdateBuyMoreButton(!hasTimedLives && secondsUntilRenew.HasValue);

            if (_livesCount != livesAmount)
            {
                _livesCount = livesAmount;
                OnLivesCountChanged.Invoke(_livesCount);
            }
        }
        

        private void SetMaxLivesCount()
        {
            var metaGameConfig = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            if (metaGameConfig.HasValue)
            {
                _maxLives = metaGameConfig.Value.LivesRenewLimit;
            }
            else
            {
                JPDebug.LogWarning("UIHudLivesView", "Missing MetaConfig file; defaulting to max lives = 3");
                _maxLives = 3;
            }
        }

        public void ActivateBuyMoreButton(bool state)
        {
            _buyMoreButtonForcedInactive = !state;
            UpdateLabels();
        }

        private void UpdateBuyMoreButton(bool canBuy)
        {
            if (BuyMoreButton != null)
            {
                BuyMoreButton.interactable = canBuy && !_buyMoreButtonForcedInactive && !_forceHideBuyMoreButton;
            }

            if (BuyMoreButtonImage != null)
            {
                BuyMoreButtonImage.gameObject.SetActive(canBuy && !_forceHideBuyMoreButton);
            }
        }

        private void UpdateLivesLabel(int amount)
        {
            if (LivesLabel != null)
            {
                LivesLabel.text = string.Format("{0}", amount);
            }
        }

        private void UpdateTimeLabel(Option<int> timeOption)
        {
            string timeStr = JPLocalization.uiHudLivesFull;
            if (timeOption.HasValue)
            {
                var time = timeOption.Value;

                var minutes = Mathf.FloorToInt((float)(time / 60.0));
                var seconds = Mathf.FloorToInt(time - minutes * 60);
                timeStr = string.Format("{0:0}:{1:00}", minutes, seconds);
            }
            TimeLabel.text = timeStr;
        }
    }
}
