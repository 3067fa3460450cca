/*
 * Shows and toggles the merge hint setting. Pressing the button flips it in the settings service,
 * plays a click, redraws and then raises OnChanged. Its empty default handler lets OnChanged be
 * raised with no subscribers.
 */
using Alsanor.Broker;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Object = UnityEngine.Object;
using System;

namespace DorlaRia
{
	public class UIVisualSettings : MonoBehaviour
	{
		// PROPERTIES
		public Image MergeHintsBackground;
		public Image MergeHintsDisabledMarker;
		public TextMeshProUGUI MergeHintLabel;

		public event Action OnChanged = () => {};

		// METHODS
		private void OnValidate()
		{
			JPDebug.ValidatePropertyAsserted(this, MergeHintsBackground);
			JPDebug.ValidatePropertyAsserted(this, MergeHintsDisabledMarker);
			JPDebug.ValidatePropertyAsserted(this, MergeHintLabel);
		}

		private void Awake()
		{
			// The label is bound to its localization key once, in Awake.
			JPLocalization.AddLocalizationComponent(MergeHintLabel, JPLocalization.uiSettingsShowmergehintsKey);
		}

		public void SetButtons()
		{
			ISettingsService settings = ServiceLocator.Get<ISettingsService>();

			bool isMergeHintEnabled = settings.IsEnabled(SettingsService.PPREFS_KEY_MERGE_HINT);

			// An enabled hint shows a white background with the marker hidden; a disabled one
			// shows gray with the marker visible.
			MergeHintsBackground.color = isMergeHintEnabled ? Color.white : Color.gray;

			MergeHintsDisabledMarker.enabled = !isMergeHintEnabled;
		}

		public void OnMergeHintButtonPressed()
		{
			ServiceLocator.Get<ISettingsService>().Toggle(SettingsService.PPREFS_KEY_MERGE_HINT);
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
			SetButtons();
			if (OnChanged != null)
				OnChanged();
		}
	}
}
