/*
 * Shows a reload warning with a single OK button. Pressing it plays a sound, merges any pending
 * player state and saves it without syncing, then reloads the game.
 */
using UnityEngine;
using TMPro;
using System;

namespace DorlaRia
{
    public class ReloadWarningPopupUIView : AnimatedView
    {
        public TextMeshProUGUI Label;
        public TextMeshProUGUI ButtonLabel;
        private bool _buttonPressed;

        public override void Show (object param, Action onShow)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN);

            SetupLabels();

            base.Show (param, onShow);
        }

        public override void Activate ()
        { 
            // The flag is cleared on both Activate and Deactivate, so each showing accepts one
            // press.
            _buttonPressed = false;
            base.Activate ();
        }

        public override void Deactivate ()
        {
            _buttonPressed = false;
            base.Deactivate ();
        }

        public void OnButtonPressed ()
        {
            // Guards against a second press starting another save and reload.
            if (!_buttonPressed) {
                _buttonPressed = true;
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
                ServiceLocator.Get<IPlayerStateService> ().MergePendingStateAndSaveWithoutSync();
                API.LifeCycle.ReloadGame ();
            }
        }

        private void SetupLabels()
        {
            Label.text = JPLocalization.uiReloadWarning;
            ButtonLabel.text = JPLocalization.uiButtonLabelOk;
        }
    }
}
