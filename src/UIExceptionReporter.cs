/*
 * Error popup that reports a parsed exception to the player and hands recovery to the exception
 * handler. Awake hides the visuals and registers this instance as a mono singleton. Show fills the
 * message, user id and OK label, blocks UI interaction, pauses a level in play and shows the
 * visuals. The OK press calls RecoverFromError once, passing whether player state should be reset.
 * ExceptionReporterConfig pairs a GameException with that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Services.ErrorAnalytics;
using JPAPI = DorlaRia.API;

namespace DorlaRia {
    public class ExceptionReporterConfig {
        public readonly GameException Exception;
        public readonly bool ShouldResetPlayerState;

        public ExceptionReporterConfig(GameException exception, bool shouldResetPlayerState) {
            Exception = exception;
            ShouldResetPlayerState = shouldResetPlayerState;
        }
    }

    public class UIExceptionReporter : MonoBehaviour
    {
        public GameObject Visuals;
        public Text ExceptionReportLabel;
        public Text UserIDLabel; 
        public Text OKButtonLabel;

        private bool _shouldResetPlayerState;
        private bool _buttonPressed;

        #region Unity callbacks
        void OnValidate()
        {
        }

        void Awake() {
            Visuals.SetActive(false);
            //Register here to be sure it's always called
            MonoSingletons.Add<UIExceptionReporter>(this);

            // Defaults to resetting player state until Show supplies the flag.
            _shouldResetPlayerState = true;
            _buttonPressed = false;
        }
        #endregion

        public void Show(ParsedException exception, bool shouldResetPlayerState) {
            _shouldResetPlayerState = shouldResetPlayerState;
            ExceptionReportLabel.text = string.Format("{0}\n{1}", JPLocalization.uiExceptionSomethingWrong, exception.errorMessage);
            UserIDLabel.text = JPLocalization.UiSettingsUserIdWithValue(TryGetUserID());
            OKButtonLabel.text = JPLocalization.uiButtonLabelOk;

            BlockInteraction();
            Visuals.SetActive(true);
        }

        private void BlockInteraction()
        {
            if (MonoSingletons.Has<UIInteractionBlocker>()) {
                MonoSingletons.Get<UIInteractionBlocker>().Block();
            }

            // Pausing happens only when a level play service is registered and a level is playing.
            if (ServiceLocator.Has<ILevelPlayService>() && ServiceLocator.Get<ILevelPlayService>().IsPlaying) {
                ServiceLocator.Get<ILevelPlayService>().PauseGame();
            }
        }

        public void OnOKButtonPressed() {
            if (!_buttonPressed) {
                // Nothing shown here clears this flag after Awake, so only the first OK press
                // triggers recovery.
                _buttonPressed = true;
                JPAPI.ExceptionHandler.RecoverFromError(_shouldResetPlayerState);
            }
        }

        private string TryGetUserID()
        {
            // If looking up the user id throws, the exception's message is shown in its place, so
            // the popup still opens.
            try {
                return ServiceLocator.Get<ISBSCoreService>().UserID;
            } catch (System.Exception e) {
                return e.Message;
            }
        }

    }
}
