/*
 * Cheat panel for a level. Awake hides the panel, shows the cheat button only when the environment
 * allows cheats, and shows the map button unless only the game scene is playing. ToggleCheatPanel
 * flips the panel: it turns touch input off when opening and schedules it back on 0.2 after
 * closing. The win, map and screenshot handlers close the panel through it before calling the
 * gameplay API. Other handlers force a loss, throw a test exception, override churn-prevention
 * drops, nudge pieces and clear caches.
 */
using UnityEngine;
using UnityEngine.UI;
using JPAPI = DorlaRia.API;

namespace DorlaRia
{
    public class UICheats : MonoBehaviour
    {
        #region defs

        public GameObject CheatPanel;
        public Button CheatButton;
        public Button MapButton;

        public Text WinSliderText;
        public Slider WinSlider;
        
        public Dropdown ChurnPrevDropdown;
        
        #endregion

        #region unity events
        void OnValidate()
        {
        }

        void Awake()
        {
            CheatPanel.gameObject.SetActive(false);
            CheatButton.gameObject.SetActive(JPEnvironment.Config.CanCheat);
            MapButton.gameObject.SetActive(!JPAPI.LifeCycle.PlayingGameSceneOnly);

        }

        #endregion

        #region interface

        public void OnThrowPressed()
        {
            var exMsg = JPAPI.ExceptionHandler.NotWhiteListedExceptionMsg;
            // Raises a GamePlayException carrying the handler's not-whitelisted message.
            throw new GamePlayException(exMsg);
        }

        public void ToggleCheatPanel()
        {
            // showPanel is the panel's new state, the opposite of its current activeSelf.
            bool showPanel = !CheatPanel.gameObject.activeSelf;
            if (!showPanel) {
                ServiceLocator.Get<IScheduler>().ScheduleAction(() => {
                        MonoSingletons.Get<TouchController>().IsActive = true;
                    }, 0.2f, false
                );
            } else {
                MonoSingletons.Get<TouchController>().IsActive = false;
            }
            
            // Refreshes the slider label so it is current whenever the panel opens or closes.
            OnSliderValueChanged();
            CheatPanel.gameObject.SetActive(showPanel);
        }
        
        /// <summary>
        /// The parameter is ignored and the dropdown's own value is read. Index 1 gives
        /// SingleFatJellyDrop, 2 gives MultipleSmallJelliesDrop, and any other index, 0 included,
        /// gives None.
        /// </summary>
        public void OnDropdownChanged(int unreliableValue)
        {
            ChurnPreventionMode mode = ChurnPreventionMode.None;
            switch (ChurnPrevDropdown.value) {
                case 1:
                {
                    mode = ChurnPreventionMode.SingleFatJellyDrop;
                    break;
                }
                case 2:
                {
                    mode = ChurnPreventionMode.MultipleSmallJelliesDrop;
                    break;
                }
                
            }

            ServiceLocator.Get<ISpawnerService>().OverrideChurnPreventionDrop(mode);
        }

        public void OnLoseButtonPressed()
        {
            // Hides the panel directly rather than through ToggleCheatPanel, so no touch re-enable
            // is scheduled here.
            CheatPanel.gameObject.SetActive(false);
            JPAPI.GamePlay.CheatLoseLevel();
        }

        public void OnWinButtonPressed()
        {
            ToggleCheatPanel();
            // None, a fixed 1f, or the slider value select the three win variants.
            JPAPI.GamePlay.CheatWinLevel(Option.None);
        }

        public void OnWinFastButtonPressed()
        {
            ToggleCheatPanel();
            JPAPI.GamePlay.CheatWinLevel(Option.Create(1f));
        }

        public void OnWinAverageButtonPressed()
        {
            ToggleCheatPanel();
            JPAPI.GamePlay.CheatWinLevel(Option.Create(WinSlider.value));
        }

        public void OnSliderValueChanged()
        {
            // The slider value is shown as a whole percent: 0.75 gives "Win 75", and the cast
            // truncates, so 0.999 gives "Win 99".
            WinSliderText.text = string.Format("Win {0}", (int)(100 * WinSlider.value));
        }

        public void OnMapButtonPressed()
        {
            ToggleCheatPanel();
            JPAPI.GamePlay.QuitLevel();
            // Errors from loading the meta game are shown in the world init error popup.
            JPAPI.LifeCycle.LoadMetaGame((error) => {
                JPAPI.Worlds.ShowWorldInitErrorPopup(error);
            });
        }

        public void OnNudgeButtonPressed()
        {
            var monitor = MonoSingletons.Get<PieceMonitor>();
            monitor.Nudge();
        }

        public void OnClearCacheButtonPressed()
        {
            JPDebug.LogWarning("UICheats", "Cleaning cache");
            Caching.CleanCache();
        }

        public void OnDeleteABMButtonPressed()
        {
            JPDebug.LogWarning("UICheats", "Deleting local ABM");
            AssetBundles.AssetBundleOfflineManifest.CleanCache();
        }

        public void OnScreenshotButtonPressed()
        {
            ToggleCheatPanel();
        }

        #endregion
    }
}
