/*
 * Shows a short-lived chain reaction or cascade label during level play, driven by the level play
 * service's events. Init first removes any earlier subscription, so repeated calls never subscribe
 * twice, then subscribes and hides both labels. OnDisable unsubscribes. Each label shows once and
 * plays its sound, and a delayed HideSign clears it. While a label's flag is set, further events
 * of that kind are ignored.
 */
using UnityEngine;

namespace DorlaRia
{
    public class UIChainReactionDisplay : MonoBehaviour
    {
        #region Unity methods

        void OnValidate()
        {
        }
        
        #endregion

        #region Interface

        public void Init()
        {
            RemoveListeners();

            ServiceLocator.Get<ILevelPlayService>().OnChainReaction += ShowChainReactionSign;
            ServiceLocator.Get<ILevelPlayService>().OnCascadeDrop += ShowCascadeSign;
            CRLabel.gameObject.SetActive(false);
            CascadeLabel.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            RemoveListeners();
        }

        private void RemoveListeners()
        {
            // Unsubscribing is skipped when no level play service is returned.
            var levelPlayService = ServiceLocator.Get<ILevelPlayService>();
            if (levelPlayService != null) {
                levelPlayService.OnChainReaction -= ShowChainReactionSign;
                levelPlayService.OnCascadeDrop -= ShowCascadeSign;
            }
        }

        private void ShowCascadeSign(int movesFinished, int cascadeStep)
        {
            if (!_cascadeLabelShown) {
                CascadeLabel.gameObject.SetActive(true);
                _cascadeLabelShown = true;
                // Invoke finds HideSign by name, so renaming that method breaks this silently.
                // HideSign clears both labels, so a pending hide from one sign also ends the
                // other. For example, a cascade at 0 s schedules a hide at 1.5 s and a chain
                // reaction at 1.0 s schedules one at 2.0 s, but both labels disappear at 1.5 s.
                Invoke("HideSign", 1.5f);

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_CASCADE);
            }
        }

        private void ShowChainReactionSign()
        {
            if (!_crLabelShown) {
                CRLabel.gameObject.SetActive(true);
                _crLabelShown = true;
                Invoke("HideSign", 1f);

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_CHAINREACTION);
            }
        }

        private void HideSign()
        {
            CRLabel.gameObject.SetActive(false);
            CascadeLabel.gameObject.SetActive(false);
            // Clearing the flags lets the next event of either kind show its label again.
            _crLabelShown = false;
            _cascadeLabelShown = false;
        }

        #endregion

        #region View components

        public GameObject CRLabel;
        public GameObject CascadeLabel;

        private bool _crLabelShown;
        private bool _cascadeLabelShown;

        #endregion
    }
}
