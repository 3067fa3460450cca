/*
 * Runs the settings popup, which embeds the audio and visual settings panels and a sign-in button.
 * On activation it subscribes to login and help-notification changes, and each handler just
 * redraws the buttons. It unsubscribes on deactivation, first checking that each service is still
 * registered. Hiding the popup saves any changed settings. The sign-in button toggles between
 * login and logout and redraws at once, without waiting for the login event.
 */
using Alsanor.Broker;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class SettingsUIView : AnimatedView
	{
		// PROPERTIES
		public Image NotificationIcon;
		
		public TextMeshProUGUI title;
		public TextMeshProUGUI GCLoginText;
		public GameObject GameCenterButton;
		public GameObject GameCenterIcon;
		public GameObject GooglePlayIcon;

		public UIAudioSettings AudioSettings;
		public UIVisualSettings VisualSettings;
		
		// METHODS
		protected override void OnValidate()
		{
			base.OnValidate();
			JPDebug.ValidatePropertyAsserted(this, title);
			JPDebug.ValidatePropertyAsserted(this, GCLoginText);
			JPDebug.ValidatePropertyAsserted(this, GameCenterButton);
			JPDebug.ValidatePropertyAsserted(this, GameCenterIcon);
			JPDebug.ValidatePropertyAsserted(this, GooglePlayIcon);
			JPDebug.ValidatePropertyAsserted(this, AudioSettings);
			JPDebug.ValidatePropertyAsserted(this, VisualSettings);
			JPDebug.ValidatePropertyAsserted(this, NotificationIcon);
		}

		public override void Activate()
		{
			// These two subscriptions are removed again in Deactivate, which keeps them paired
			// with each activation.
			ServiceLocator.Get<ISocialdentityService>().LoginStateChanged += HandleLoginStatusChanged;
			ServiceLocator.Get<IHelpService>().OnNotificationCountUpdated += HandleNotificationCountUpdated;

			SetButtons();

			IAudioService audioService = ServiceLocator.Get<IAudioService>();
			audioService.PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1, 
				AudioConfig.UI_SLIDE_DELAY);

			JPLocalization.AddLocalizationComponent(title, JPLocalization.uiSettingsPopupTitleKey);

			base.Activate();
		}

		private void SetButtons()
		{
			// isAndroid is fixed at false here, and it decides the button and icon visibility
			// below.
			bool isAndroid = false;
			AudioSettings.SetButtons();
			VisualSettings.SetButtons();

			ISocialdentityService socService = ServiceLocator.Get<ISocialdentityService>();
			if (socService.LoginState == LoginState.LoggedIn)
			{
				GameCenterButton.SetActive(!isAndroid);
				JPLocalization.AddLocalizationComponent(GCLoginText, JPLocalization.uiSettingsSignoutKey);
			}
			else
			{
				JPLocalization.AddLocalizationComponent(GCLoginText, JPLocalization.uiSettingsSigninKey);
			}

			GameCenterIcon.SetActive(isAndroid);
			GooglePlayIcon.SetActive(!isAndroid);

			int notificationCount = ServiceLocator.Get<IHelpService>().NotificationCount;
			// The notification badge shows only while the help service reports a positive count.
			NotificationIcon.gameObject.SetActive(notificationCount > 0);
		}

		public override void Hide(System.Action onHide)
		{
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 
				1, 
				AudioConfig.UI_SLIDE_DELAY);

			// Settings changed through the sub-panels are persisted once, when the popup closes.
			ServiceLocator.Get<ISettingsService>().SaveIfChanged();
			base.Hide(onHide);
		}

		public override void Deactivate()
		{
			// Has is checked first because Deactivate may run when a service is no longer
			// registered.
			if(ServiceLocator.Has<ISocialdentityService>())
			{
				ServiceLocator.Get<ISocialdentityService>().LoginStateChanged -= HandleLoginStatusChanged;
			}

			if(ServiceLocator.Has<IHelpService>())
			{
				ServiceLocator.Get<IHelpService>().OnNotificationCountUpdated -= HandleNotificationCountUpdated;
			}

			base.Deactivate();
		}

		// EXPOSED EVENT HANDLERS

		private void HandleLoginStatusChanged(LoginState loginState)
		{
			SetButtons();
		}

		private void HandleNotificationCountUpdated()
		{
			SetButtons();
		}
		
		public void OnHelpButtonPressed()
		{
			ServiceLocator.Get<IHelpService>().ShowFAQ ();
		}

		public void OnGameCenterButtonPressed()
		{
			ISocialdentityService socService = ServiceLocator.Get<ISocialdentityService>();
			if(socService.LoginState == LoginState.LoggedIn)
			{
				socService.Logout();
			}
			else
			{
				socService.Login();
			}

			// Redraws from the current LoginState; HandleLoginStatusChanged redraws again when the
			// state reports a change.
			SetButtons();
		}
	}
}
