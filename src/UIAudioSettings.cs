/*
 * Shows and toggles the music and sound-effect settings. Each toggle goes through the audio
 * service, plays a click, redraws from the settings service and then raises OnChanged. A disabled
 * option gets a gray background and a visible disabled marker.
 */
using System;
using Alsanor.Broker;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class UIAudioSettings : MonoBehaviour
	{
		// PROPERTIES
		public Image SfxBackground;
		public Image MusicBackground;
		public Image MusicDisabledMarker;
		public Image SfxDisabledMarker;
		public TextMeshProUGUI MusicSettingsLabel;
		public TextMeshProUGUI SFXSettingsLabel;

		/// <summary>
		/// The empty default handler means OnChanged can be raised with no subscribers attached.
		/// </summary>
		public event Action OnChanged = () => {};

		// METHODS
		private void OnValidate()
		{
			JPDebug.ValidatePropertyAsserted(this, SfxBackground);
			JPDebug.ValidatePropertyAsserted(this, MusicBackground);
			JPDebug.ValidatePropertyAsserted(this, MusicDisabledMarker);
			JPDebug.ValidatePropertyAsserted(this, SfxDisabledMarker);
			JPDebug.ValidatePropertyAsserted(this, MusicSettingsLabel);
			JPDebug.ValidatePropertyAsserted(this, SFXSettingsLabel);
		}

		private void Awake()
		{
			// The labels are bound to their localization keys once, in Awake, not on every redraw.
			JPLocalization.AddLocalizationComponent(MusicSettingsLabel, JPLocalization.uiSettingsMusicKey);
			JPLocalization.AddLocalizationComponent(SFXSettingsLabel, JPLocalization.uiSettingsSfxKey);
		}

		public void SetButtons()
		{
			ISettingsService settings = ServiceLocator.Get<ISettingsService>();

			bool isSoundEnabled = settings.IsEnabled(SettingsService.PPREFS_KEY_SFX);
			bool isMusicEnabled = settings.IsEnabled(SettingsService.PPREFS_KEY_MUSIC);

			// An enabled option renders white with its marker hidden; a disabled one renders gray
			// with its marker shown.
			SfxBackground.color = isSoundEnabled ? Color.white : Color.gray;
			MusicBackground.color = isMusicEnabled ? Color.white : Color.gray;

			MusicDisabledMarker.enabled = !isMusicEnabled;
			SfxDisabledMarker.enabled = !isSoundEnabled;
		}

		public void OnSFXButtonPressed()
		{
			ServiceLocator.Get<IAudioService>().ToggleSFX();
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
			SetButtons();
			Callback();
		}

		public void OnMusicButtonPressed()
		{
			ServiceLocator.Get<IAudioService>().ToggleMusic();
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
			SetButtons();
			Callback();
		}

		private void Callback()
		{
			if (OnChanged != null)
				OnChanged();
		}
	}
}
