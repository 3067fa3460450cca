using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// Content of the loading screen: the background for where the player is going, the loading
    /// bar, the tip label, and the scene loading itself.
    /// </summary>
    public class UILoadingUIRoot : MonoBehaviour
    {
        public GameObject DefaultBackground;
        public GameObject MetaGameBackground;
        public GameObject IngameBackground;

        public Image LoadingBar;
        public TextMeshProUGUI TipsLabel;

        /// <summary>
        /// Where the bar stood when scene loading started; scene progress fills the rest.
        /// </summary>
        private float _fillAtStart;

        void OnValidate()
        {
        }

        /// <summary>
        /// Shows exactly one background.
        /// </summary>
        public void SetupBackground(LoadingBackground background)
        {
            DefaultBackground.SetActive(background == LoadingBackground.Default);
            MetaGameBackground.SetActive(background == LoadingBackground.MetaGame);
            IngameBackground.SetActive(background == LoadingBackground.Ingame);
        }

        /// <summary>
        /// progress runs from 0 to 1.
        /// </summary>
        public void SetLoadingBar(float progress)
        {
            LoadingBar.fillAmount = Mathf.Clamp01(progress);
        }

        /// <summary>
        /// Loads the config's scenes under the loading view through the scene load service. The
        /// bar starts at the config's fake fill and scene progress fills the rest. The load time
        /// is measured, and the config's callback runs once the loading view is back on top.
        /// </summary>
        public void LoadScenes(LoadingConfig config)
        {
            _fillAtStart = config.FakeLoadingBarFillAtStart;
            SetLoadingBar(_fillAtStart);

            ISceneLoadService sceneLoadService = ServiceLocator.Get<ISceneLoadService>();
            sceneLoadService.StartMeasuringLoadTime();
            sceneLoadService.LoadAsyncUnderTopView(config.RootScene, config.ScenesToPreload, config.TopViewAfterLoad, () =>
            {
                sceneLoadService.StopMeasuringLoadTime();
                if (config.OnLoadFinished != null)
                {
                    config.OnLoadFinished();
                }
            }, HandleLoadProgress);
        }

        void HandleLoadProgress(float progress)
        {
            SetLoadingBar(_fillAtStart + (1f - _fillAtStart) * progress);
        }
    }
}
