/*
 * Debug panel for remote configs and A/B test groups. OnEnable works only while a config service
 * is registered. It shows the force-bundled-configs setting and the config version. When bundled
 * configs are not forced, it also shows the current group string and creates one dropdown per A/B
 * test, which OnDisable destroys. Reloading writes the dropdown picks into a pinning-override
 * setting and reloads the game once. The toggle writes its state straight to settings.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Services.ConfigService;
using JPAPI = DorlaRia.API;

namespace DorlaRia
{
	public class UIConfigDebugPanel : MonoBehaviour
	{
		public Toggle ForceBundlesToggle;
		public TextMeshProUGUI ConfigVersion;
		public TextMeshProUGUI CurrentABTestGroup;
		public GameObject ABTestDropDownContainer;
		public GameObject ABTestDropdownPrefab;

		/// <summary>
		/// Null whenever no dropdowns are built, for example when bundled configs are forced or
		/// after OnDisable. Saving then writes nothing.
		/// </summary>
		private List<UIABTestDropdown> ABTestDropdowns;

		private bool _buttonPressed;

		void OnValidate()
		{
		}
		
		void OnEnable()
		{
			if (!ServiceLocator.Has<IConfigService>()) {
				return;
			}
			
			bool forceBundles = ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_FORCE_BUNDLED_CONFIGS);
			ForceBundlesToggle.interactable = true;
			// The toggle's shown state comes from the stored setting, not from the config service.
			ForceBundlesToggle.isOn = forceBundles;
			ConfigVersion.text = string.Format("Configs v.: {0}", ConfigService.ConfigVersion.ToString());

			if (ForceBundlesToggle.isOn) {
				CurrentABTestGroup.text = "Local configs, no AB tests.";
			} else {
				CurrentABTestGroup.text = string.Format("Current groups: {0}", ServiceLocator.Get<IConfigService>().CurrentABTestGroups);
				SetupABTestPinning();
			}

			_buttonPressed = false;
		}

		void OnDisable()
		{
			DestroyABTestDropdowns();
		}

		#region Impl.

		private void DestroyABTestDropdowns()
		{
			if (ABTestDropdowns != null) {
				foreach (var dropdown in ABTestDropdowns) {
					Destroy(dropdown.gameObject);
				}

				// Nulled so that saving is skipped and the next OnEnable builds a fresh list.
				ABTestDropdowns = null;
			}
		}

		private void SetupABTestPinning()
		{
			var abTests = ServiceLocator.Get<IConfigService>().GetABTests();
			var pinnings = ServiceLocator.Get<IConfigService>().CurrentABTestGroups;
			ABTestDropdowns = new List<UIABTestDropdown>();

			foreach (var ab in abTests) {
				var go = GameObject.Instantiate(ABTestDropdownPrefab);
				go.transform.SetParent(ABTestDropDownContainer.transform);
				var script = go.GetComponent<UIABTestDropdown>();
				// Setup runs only when the prefab instance carries a UIABTestDropdown.
				if (script != default(UIABTestDropdown)) {
					script.Setup(ab, pinnings);;
				}
				
				// SetParent keeps world scale by default, which can change the local scale, so the
				// scale is reset to one.
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				ABTestDropdowns.Add(script);
			}
		}

		#endregion

		#region Buttons

		public void OnForceBundlesToggleChange()
		{
			ServiceLocator.Get<ISettingsService>().SetEnabled(SettingsService.PPREFS_KEY_FORCE_BUNDLED_CONFIGS, ForceBundlesToggle.isOn);
		}

		public void OnReloadConfigsButtonPress()
		{
			// The flag allows a single reload per enable, and OnEnable clears it.
			if (!_buttonPressed) {
				SaveABTestPinningOverride();
			
				_buttonPressed = true;
				JPAPI.LifeCycle.ReloadGame();
			}
		}

		public void OnClearCacheButtonPress()
		{
			JPDebug.LogWarning("UIConfigDebug", "Cleaning local cache");
			Caching.CleanCache();
		}

		public void OnDeleteLocalABMPress()
		{
			JPDebug.LogWarning("UIConfigDebug", "Deleting local abm");
			AssetBundles.AssetBundleOfflineManifest.CleanCache();
		}

		private void SaveABTestPinningOverride()
		{
			if (ABTestDropdowns != null) {
				// The group string holds one character per test, and each dropdown's Position
				// indexes it. For example, with "ABA", a dropdown at Position 1 whose selected key
				// is "C" gives "ACA".
				var groupsList = ServiceLocator.Get<IConfigService>().CurrentABTestGroups.ToCharArray();
				foreach (UIABTestDropdown dropdown in ABTestDropdowns) {
					var err = 0;
					// A Position outside the string, such as 3 for "ABA", or a key that is not
					// exactly one character, logs a warning and leaves that character unchanged.
					if (dropdown.Position >= 0 && dropdown.Position < groupsList.Length) {
						var chars = dropdown.GetSelectedKey().ToCharArray();
						if (chars == null || chars.Length != 1) {
							err = 1;
						} else {
							groupsList[dropdown.Position] = chars[0];
						}
					} else {
						err = 2;
					}

					switch (err) {
						case 0: break;
						case 1: JPDebug.LogWarning("UIConfigDebugPanel", "Invalid ab test key"); break;
						case 2: JPDebug.LogWarning("UIConfigDebugPanel","Invalid ab test position"); break;
					}
				}

				var newGroups = new string(groupsList);
				// The rebuilt string is stored even when no dropdown changed anything.
				ServiceLocator.Get<ISettingsService>().SetPrefValue(SettingsService.PPREFS_KEY_OVERRIDE_ABTEST_PINNING, newGroups);
			}
		}
		#endregion
	}
}
