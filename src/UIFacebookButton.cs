/*
 * Sign-in and sign-out button for the Facebook service. The label reads sign-out when logged in
 * and sign-in otherwise. It is set on enable and again on each login state change, which the
 * button listens to while enabled. A press logs out or in depending on the current state and
 * refreshes the label right away.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Services.FacebookService;

namespace DorlaRia
{
    public class UIFacebookButton : MonoBehaviour
    {
        #region Unity Callbacks
        
        void OnEnable()
        {
            UpdateButton();
            ServiceLocator.Get<IFacebookService>().OnLoginStateChanged += HandleLoginStatusChanged;
        }

        void OnDisable()
        {
            // Unsubscribes only while the service is still registered.
            if (ServiceLocator.Has<IFacebookService>()) {
                ServiceLocator.Get<IFacebookService>().OnLoginStateChanged -= HandleLoginStatusChanged;
            }
        }

        private void HandleLoginStatusChanged(LoginState loginState)
        {
            UpdateButton();
        }
        #endregion

        #region Interface

        private void UpdateButton()
        {
            IFacebookService service = ServiceLocator.Get<IFacebookService>();
            if (service.LoginState == LoginState.LoggedIn) {
                // The label is set by attaching a localization component with the chosen key, not
                // by writing text.
                JPLocalization.AddLocalizationComponent(FBLoginText, JPLocalization.uiSettingsSignoutKey);
            } else {
                JPLocalization.AddLocalizationComponent(FBLoginText, JPLocalization.uiSettingsSigninKey);
            }
        }

        public void OnFacebookButtonPressed()
        {
            var fService = ServiceLocator.Get<IFacebookService>();
            if (fService.LoginState == LoginState.LoggedIn) {
                fService.Logout();
            } else {
                fService.Login();
            }

            // Refreshes at once. The state-change event refreshes the label again whenever the
            // login state changes.
            UpdateButton();
        }

        #endregion
        
        
        #region View data
        [SerializeField]
        public TextMeshProUGUI FBLoginText;
        #endregion
    }
}
