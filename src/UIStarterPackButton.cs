/*
 * Button that opens the starter pack offer and shows its remaining time. Setup activates and
 * fetches the starter pack, keeps its id, and schedules a repeating UpdateTimeLabel, replacing any
 * earlier schedule. _scheduledUpdateID holds NO_ACTION_SCHEDULED whenever nothing is pending. The
 * button is visible only while time remains and no lightbox view is shown.
 */
using TMPro;
using UnityEngine;
using Alsanor.Services.OffersService;
using JPAPI = DorlaRia.API;

namespace DorlaRia
{
    public class UIStarterPackButton : MonoBehaviour
    {
        public const int NO_ACTION_SCHEDULED = -1;
        
        public GameObject Button;
        public TextMeshProUGUI TimeLabel;

        private string _offerId;
        private bool _buttonPressed;
        private int _scheduledUpdateID = NO_ACTION_SCHEDULED;

        /// <summary>
        /// Cancels only while a scheduler is still registered.
        /// </summary>
        private void OnDisable()
        {
            if (ServiceLocator.Has<IScheduler>()) {
                CancelScheduledUpdate();
            }
        }

        #region Interface
        
        public void Setup()
        {
            _buttonPressed = false;
            // Cancelling first means repeated Setup calls never leave two updates running.
            CancelScheduledUpdate();
            
            OfferConfig starterPack = JPAPI.Offers.ActivateAndGetStarterPack();
            if (starterPack != null) {
                _offerId = starterPack.Id;
                ScheduleUpdate();
            }

            // Runs once right away, so with no starter pack the button is hidden at once.
            UpdateTimeLabel();
        }
        
        #endregion

        private void ScheduleUpdate()
        {
            _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(UpdateTimeLabel, 1, true);
        }

        private void CancelScheduledUpdate()
        {
            if (_scheduledUpdateID != NO_ACTION_SCHEDULED) {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
                _scheduledUpdateID = NO_ACTION_SCHEDULED;
            }
        }

        private void UpdateTimeLabel()
        {
            // The TimeLabel check uses Unity's object test, so a missing or destroyed label also
            // hides the button.
            if (_offerId != null && TimeLabel) {
                var timeLeft = ServiceLocator.Get<IOffersService>().SecondsLeftForOfferId(_offerId);
                // Example: 3725 seconds gives hours 1, minutes floor(62.08) % 60 = 2, seconds 3725
                // % 60 = 5, shown as "1:02:05".
                var hours = timeLeft / 3600;
                var minutes = Mathf.FloorToInt(timeLeft / 60f) % 60;
                var seconds = Mathf.FloorToInt(timeLeft) % 60;
                TimeLabel.text = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
                // At zero or fewer seconds left, the button hides.
                Button.SetActive(timeLeft > 0 && !ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown());
            } else {
                Button.SetActive(false);
            }
        }

        public void OnButtonPressed()
        {
            if (!_buttonPressed) {
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                JPAPI.Offers.ShowStarterPack();
                // Only Setup clears this flag, so a second press needs a new Setup.
                _buttonPressed = true;
            }
        }
    }
}
