/*
 * Loading screen that starts a scene load from a LoadingConfig. Show calls Init, which sets the
 * background, clears the progress listener and stores the config. Init also schedules an 8-second
 * timeout that only logs. Loading starts either at once or when the show animation reports it has
 * finished, and at most once per Init. Hide cancels the timeout and unsubscribes from load
 * progress.
 */
using System;

namespace DorlaRia
{
    public class LoadingUIView : AnimatedView
    {
        public const float LOAD_TIMEOUT_IN_SECS = 8f;

        public UILoadingUIRoot LoadingRoot;

        LoadingConfig _config;
        int _loadTimeoutActionID;
        bool _loadingStarted;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, Action onShow)
        {
            base.Show(param, onShow);

            Init(param as LoadingConfig);
        }

        private string[] LoadTips()
        {
            Option<GameConfig> gameConfig = ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>();
            JPDebug.Assert(gameConfig.HasValue, "LoadingUIView: Missing GameConfig.");
            // Only asserts on a missing config, so Value is still read afterwards.
            return gameConfig.Value.LoadingTips;
        }

        public void Init(LoadingConfig config, bool waitForAnimToLoad = true)
        {
            SetupBackground(config);

            // Removes any listener from an earlier Show before a new config is stored, so progress
            // is never counted twice.
            RemoveProgressListener();

            _config = config;
            _loadingStarted = false;
            if (_config != null)
            {
                // Without a config no timeout is scheduled, so Hide later cancels whatever ID is
                // left in the field.
                _loadTimeoutActionID = ServiceLocator.Get<IScheduler>().ScheduleAction(LoadTimeout, LOAD_TIMEOUT_IN_SECS, false, null);
            }

            LoadingRoot.SetLoadingBar(0f);

            // With the default true, loading waits for OnShowAnimationFinished.
            if (!waitForAnimToLoad)
            {
                StartLoading();
            }
        }

        private void SetupBackground(LoadingConfig config)
        {
            LoadingBackground background = (config == null) ? LoadingBackground.Default : config.Background;

            LoadingRoot.SetupBackground(background);
        }

        public override void Hide(Action onHide)
        {
            // Each service is checked before use, because Hide may run when it is no longer
            // registered.
            if (ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_loadTimeoutActionID);
            }

            _loadingStarted = false;

            RemoveProgressListener();

            base.Hide(onHide);
        }

        private void RemoveProgressListener()
        {
            if (ServiceLocator.Has<ISceneLoadService>())
            {
                ServiceLocator.Get<ISceneLoadService>().OnLoadProgress -= TrackAssetBundleDownloadProgress;
            }
        }

        void LoadTimeout()
        {
            JPDebug.LogWarning("LoadingUIView", "Async load timeout. Loading started: " + _loadingStarted +
                ". Loading scenes: " + ServiceLocator.Get<ISceneLoadService>().CurrentlyLoadedScenes());
        }

        public void OnShowAnimationFinished()
        {
            if (!_loadingStarted)
            {
                StartLoading();
            }
        }

        private void StartLoading()
        {
            _loadingStarted = true;

            if (_config != null)
            {
                LoadingConfig config = _config;
                // The config is consumed so a second StartLoading without a new Init falls through
                // to the progress listener instead of loading again.
                _config = null;

                LoadingRoot.LoadScenes(config);
                string[] tips = LoadTips();
                // Random.Range with integers excludes the upper bound, so any tip index is valid
                // for a non-empty array.
                LoadingRoot.TipsLabel.text = tips[UnityEngine.Random.Range(0, tips.Length)];
            }
            else if (ServiceLocator.Has<ISceneLoadService>())
            {
                ServiceLocator.Get<ISceneLoadService>().OnLoadProgress += TrackAssetBundleDownloadProgress;
            }
            else
            {
                JPDebug.LogWarning("LoadingUIView", "No SceneLoadService present!");
            }
        }

        void TrackAssetBundleDownloadProgress(float progress)
        {
            // Maps download progress onto the first half of the bar. For example, 0.6 fills it to
            // 0.3.
            LoadingRoot.SetLoadingBar(progress / 2f);
        }
    }
}
