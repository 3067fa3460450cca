/*
 * Builds the game's service registry and then loads the asset bundles for the player's current
 * world. Initialize registers each service with ServiceLocator, using null or local
 * implementations when only the game scene is being played, and starts them. It then applies audio
 * and language settings and, unless LifeCycle.PlayingGameSceneOnly is set, pushes the Load scene
 * and initialises the asset bundle service. World setup runs as a coroutine that preloads seven
 * bundles in a fixed order and reports progress to the scene load service. It disables bundles if
 * any preload failed, then initialises the config and map services before calling the success or
 * error callback.
 */
using Tweens;
using UnityEngine;

namespace DorlaRia.API
{
    public static class Init
    {
        /// <summary>
        /// Services must be registered and started before the audio and player state services are
        /// read below. The asset bundle branch tests the static LifeCycle.PlayingGameSceneOnly, not
        /// the parameter, so that field must already hold the intended value; LifeCycle.Initialize
        /// assigns it before calling. When that field is true, neither onFinished nor onError is
        /// ever invoked from here.
        /// </summary>
        public static void Initialize(bool playingGameSceneOnly = false, System.Action onFinished = null, System.Action<string> onError = null)
        {
            SetupAndStartServices(playingGameSceneOnly);
            ServiceLocator.Get<IAudioService>().SetInitialAudioState();
            SetupLocalization();
            if (!LifeCycle.PlayingGameSceneOnly)
            {
                TryInitAssetBundles(onFinished, onError);
            }
        }

        private static void SetupAndStartServices(bool playingGameSceneOnly)
        {
            // Emptying the locator first means every registration below goes into a fresh
            // registry, which matters when Initialize runs again after a reload.
            ServiceLocator.Clear();
            // Settings are registered and started at once, ahead of the rest. Most other services
            // wait for StartServices at the end of this method.
            SetupAndStartSettingsService();
            SetupTrackingService(playingGameSceneOnly);
            // The SBS core service is started immediately, and only when its registration
            // succeeded. In game-scene-only mode a null implementation is registered instead and
            // is not started here.
            SetupAndStartSBSCoreService(playingGameSceneOnly);
            SetupConfigService(playingGameSceneOnly);
            // Identity, and payment below, are registered only outside game-scene-only mode. Other
            // mode-dependent services get null or local substitutes instead.
            SetupIdentityService(playingGameSceneOnly);
            SetupFacebookService();
            SetupMapService();
            SetupPaymentService(playingGameSceneOnly);
            SetupPlayerStateService(playingGameSceneOnly);
            SetupLevelPlayService();
            SetupPuzzlePieceBuilderService();
            SetupScoreService();
            SetupObjectivesService();
            SetupSpawnerService();
            SetupScheduler();
            SetupSceneLoadService();
            SetupAudioService();
            SetupTutorialServices();
            SetupImageCachingService();
            SetupChurnPredictionService(playingGameSceneOnly);
            SetupLocalNotificationService(playingGameSceneOnly);
            SetupHelpService();
            SetupAssetBundleService();
            SetupOffersService();
            SetupMissionService();
            TweenInitializer.Initialize();
            // This is reached only after every registration above, so the full set of services is
            // in place when starting begins.
            ServiceLocator.StartServices();
            Alsanor.Services.ErrorAnalytics.Log.SetExceptionHandler(ExceptionHandler.Handle);
        }

        /// <summary>
        /// Bundle initialisation waits for the callback of the Load scene push. Progress reported
        /// later through SetLoadProgress therefore goes to a loading scene that is already being
        /// shown.
        /// </summary>
        private static void TryInitAssetBundles(System.Action onFinished, System.Action<string> onError)
        {
            ServiceLocator.Get<ISceneLoadService>().Push(SceneState.Load, null, delegate
            {
                Init.DoTryInitAssetBundles(onFinished, onError);
            });
        }

        private static void DoTryInitAssetBundles(System.Action onFinished, System.Action<string> onError)
        {
            // The world ID is read before the asset bundle service's Init runs, and that captured
            // value is what SetupWorld receives when Init completes.
            int currentWorldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
            ServiceLocator.Get<IAssetBundleService>().Init(delegate
            {
                Init.SetupWorld(currentWorldID, onFinished, onError);
            }, onError, AssetBundleService.BundleVariant.None);
        }

        /// <summary>
        /// SetupWorld is called directly when bundles are enabled or the bundle manager is in
        /// online mode. Otherwise, for example after HandlePreloadErrors has disabled the service,
        /// the service's Init is run again first. onFail receives the Init failure or a later map
        /// error.
        /// </summary>
        public static void SetupCurrentWorld(System.Action onFinished, System.Action<string> onFail)
        {
            int currentWorldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
            if (ServiceLocator.Get<IAssetBundleService>().IsEnabled || AssetBundles.AssetBundleManager.OnlineMode)
            {
                Init.SetupWorld(currentWorldID, onFinished, onFail);
            }
            else
            {
                JPDebug.AddBreadcrumb("Trying to reinit AssetBundleService");
                ServiceLocator.Get<IAssetBundleService>().Init(delegate
                {
                    Init.SetupWorld(currentWorldID, onFinished, onFail);
                }, onFail, AssetBundleService.BundleVariant.None);
            }
        }

        /// <summary>
        /// Same decision as SetupCurrentWorld, but for a caller-supplied world ID rather than the
        /// player's LastPlayedWorldID.
        /// </summary>
        public static void SetupWorldOrTryReinitABS(int worldID, System.Action onFinished, System.Action<string> onError)
        {
            if (ServiceLocator.Get<IAssetBundleService>().IsEnabled || AssetBundles.AssetBundleManager.OnlineMode)
            {
                Init.SetupWorld(worldID, onFinished, onError);
            }
            else
            {
                JPDebug.AddBreadcrumb("Trying to reinig AssetBundleService");
                ServiceLocator.Get<IAssetBundleService>().Init(delegate
                {
                    Init.SetupWorld(worldID, onFinished, onError);
                }, onError, AssetBundleService.BundleVariant.None);
            }
        }

        /// <summary>
        /// Returns as soon as the coroutine is started; the outcome arrives only through onFinished
        /// or onError. All loaded bundles are unloaded first, with false passed to the unload call.
        /// The world's scene name is looked up by ID and lower-cased before bundle names are built
        /// from it. A missing WorldSceneConfig throws ConfigException synchronously rather than
        /// calling onError.
        /// </summary>
        public static void SetupWorld(int worldID, System.Action onFinished, System.Action<string> onError)
        {
            JPDebug.AddBreadcrumb("Init: Setting up world " + worldID);
            ServiceLocator.Get<IAssetBundleService>().UnloadAllLoadedAssetBundles(false);
            Option<WorldSceneConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<WorldSceneConfig>();
            if (!config.HasValue)
            {
                throw new ConfigException("No WorldSceneConfig found when setting up world " + worldID);
            }
            string worldName = config.Value.WorldScenesByID[worldID].ToLower();
            JPDebug.Assert(!string.IsNullOrEmpty(worldName), "API.Init: trying to load world with empty string as a name", null);
            // Creates the runner singleton if it does not exist yet, so the coroutine always has a
            // host.
            SimpleCoroutineRunner simpleCoroutineRunner = Init.FindCoroutineRunner();
            simpleCoroutineRunner.StartCoroutine(Init.PreloadBundlesForWorld(worldName, onFinished, onError));
        }

        /// <summary>
        /// Bundles load strictly one after another, since each yield waits for the previous preload
        /// coroutine. Progress goes 0.2 after the colour bundle, stays there after the size bundle,
        /// and then moves to 0.6, 0.7, 0.8, 0.9 and 1. Preload failures never reach onFailure: they
        /// only disable the bundle service. onFailure is called only when map initialisation
        /// reports an error.
        /// </summary>
        private static System.Collections.IEnumerator PreloadBundlesForWorld(string worldName, System.Action onDone, System.Action<string> onFailure)
        {
            IAssetBundleService assetBundleService = ServiceLocator.Get<IAssetBundleService>();
            string sharedColorProgressionBundleName = assetBundleService.GetSharedColorProgressionBundleName();
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(sharedColorProgressionBundleName));
            Init.TrackPreloadProgress(0.2f);
            string sharedSizeProgressionBundleName = assetBundleService.GetSharedSizeProgressionBundleName();
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(sharedSizeProgressionBundleName));
            string conditionalDropsBundle = assetBundleService.GetSharedConditionalDropsBundleName();
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(conditionalDropsBundle));
            Init.TrackPreloadProgress(0.6f);
            string levelBundleName = assetBundleService.GetLevelBundleName(worldName);
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(levelBundleName));
            Init.TrackPreloadProgress(0.7f);
            string branchBundleName = assetBundleService.GetBranchBundleName(worldName);
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(branchBundleName));
            Init.TrackPreloadProgress(0.8f);
            string layoutBundleName = assetBundleService.GetLayoutBundleName(worldName);
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(layoutBundleName));
            Init.TrackPreloadProgress(0.9f);
            string worldOverviewBundleName = assetBundleService.GetWorldOverviewBundleName(worldName);
            yield return MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(assetBundleService.PreloadAssetBundleAsync(worldOverviewBundleName));
            Init.TrackPreloadProgress(1f);
            System.Text.StringBuilder preloadErrors = new System.Text.StringBuilder();
            bool hasPreloadErrors = false;
            // The non-short-circuit |= means every bundle is checked even after one fails. If two
            // fail, the collected text reads "Failed to preload A; Failed to preload B; ".
            hasPreloadErrors |= Init.HasPreloadErrors(sharedColorProgressionBundleName, preloadErrors);
            hasPreloadErrors |= Init.HasPreloadErrors(sharedSizeProgressionBundleName, preloadErrors);
            hasPreloadErrors |= Init.HasPreloadErrors(conditionalDropsBundle, preloadErrors);
            hasPreloadErrors |= Init.HasPreloadErrors(levelBundleName, preloadErrors);
            hasPreloadErrors |= Init.HasPreloadErrors(branchBundleName, preloadErrors);
            hasPreloadErrors |= Init.HasPreloadErrors(layoutBundleName, preloadErrors);
            hasPreloadErrors |= Init.HasPreloadErrors(worldOverviewBundleName, preloadErrors);
            Init.HandlePreloadErrors(hasPreloadErrors, preloadErrors.ToString());
            // Config caching inside this call uses the player's LastPlayedWorldID, not the
            // worldName this coroutine was given.
            string mapError = Init.InitializeMapService(true);
            if (string.IsNullOrEmpty(mapError))
            {
                if (onDone != null)
                {
                    onDone();
                }
            }
            else if (onFailure != null)
            {
                // A map error such as "API.Init: Failed to load areaOverviewConfig" reaches the
                // caller as "Init error: API.Init: Failed to load areaOverviewConfig".
                onFailure(string.Format("Init error: {0}", mapError));
            }
            yield break;
        }

        private static void TrackPreloadProgress(float progress)
        {
            ServiceLocator.Get<ISceneLoadService>().SetLoadProgress(progress);
        }

        /// <summary>
        /// IsEnabled is set on every call: false after any failure, true otherwise. A disabled
        /// service makes SetupCurrentWorld and SetupWorldOrTryReinitABS re-run Init next time. The
        /// offline manifest is saved only when all preloads succeeded.
        /// </summary>
        private static void HandlePreloadErrors(bool hasErrors, string errors)
        {
            ServiceLocator.Get<IAssetBundleService>().IsEnabled = !hasErrors;
            if (hasErrors)
            {
                JPDebug.LogInfo("API.Init: Disabling AssetBundleService; preload errors: " + errors);
                return;
            }
            JPDebug.LogInfo("API.Init: No preload errors; trying 2 save offline AssetBundle manifest.");
            ServiceLocator.Get<IAssetBundleService>().TrySaveAssetBundleOfflineManifest();
        }

        /// <summary>
        /// Returns true and appends "Failed to preload {name}; " when the service does not report
        /// the bundle as preloaded. Otherwise it returns false and leaves the builder untouched.
        /// </summary>
        private static bool HasPreloadErrors(string bundleName, System.Text.StringBuilder errors)
        {
            if (!ServiceLocator.Get<IAssetBundleService>().HasBundlePreloaded(bundleName))
            {
                errors.AppendFormat("Failed to preload {0}; ", bundleName);
                return true;
            }
            return false;
        }

        private static SimpleCoroutineRunner FindCoroutineRunner()
        {
            if (!MonoSingletons.Has<SimpleCoroutineRunner>())
            {
                MonoSingletons.Add<SimpleCoroutineRunner>(true);
            }
            return MonoSingletons.Get<SimpleCoroutineRunner>(true);
        }

        /// <summary>
        /// Returns an empty string on success and error text otherwise, so callers test it with
        /// IsNullOrEmpty. When initConfigService is true, a non-empty result from config caching is
        /// returned before the map is touched. The map is initialised with the current world's area
        /// overview config and the player's current area, and then the last unlocked level is
        /// selected.
        /// </summary>
        public static string InitializeMapService(bool initConfigService = true)
        {
            JPDebug.AddBreadcrumb("API.Init - Init map service and clear map cache");
            if (initConfigService)
            {
                string text = Init.InitializeConfigService();
                JPDebug.AddBreadcrumb("API.Init - Config service init; errors: " + text);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            int currentAreaID = ServiceLocator.Get<IPlayerStateService>().GetCurrentAreaID();
            Option<AreaOverviewConfig> currentWorldConfig = ServiceLocator.Get<IConfigService>().GetCurrentWorldConfig();
            if (currentWorldConfig.HasValue)
            {
                ServiceLocator.Get<IMapService>().Init(currentWorldConfig.Value, currentAreaID);
            }
            else
            {
                return "API.Init: Failed to load areaOverviewConfig";
            }
            ServiceLocator.Get<IMapService>().SelectLastUnlockedLevel();
            return string.Empty;
        }

        /// <summary>
        /// Relies on the player state service already being registered and started, which is why
        /// Initialize calls this only after SetupAndStartServices.
        /// </summary>
        private static void SetupLocalization()
        {
            LocalizationConstants.Language language = ServiceLocator.Get<IPlayerStateService>().Language;
            Localization.Instance.PreferredLanguage = language;
        }

        /// <summary>
        /// CacheWorldConfigs' return value is passed through unchanged; InitializeMapService treats
        /// any non-empty value as an error message.
        /// </summary>
        private static string InitializeConfigService()
        {
            int lastPlayedWorldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
            JPDebug.AddBreadcrumb(string.Format("API.Init - Init config service with city ID {0}", lastPlayedWorldID));
            return ServiceLocator.Get<IConfigService>().CacheWorldConfigs(lastPlayedWorldID);
        }

        /// <summary>
        /// Outside game-scene-only mode the real notification service is used; otherwise a null
        /// implementation is registered, so lookups still resolve.
        /// </summary>
        private static void SetupLocalNotificationService(bool playingGameSceneOnly)
        {
            if (!playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<ILocalNotificationService>(new LocalNotificationService());
            }
            else
            {
                ServiceLocator.TryRegister<ILocalNotificationService>(new NullLocalNotificationService());
            }
        }

        private static void SetupLevelPlayService()
        {
            ServiceLocator.TryRegister<ILevelPlayService>(new LevelPlayService());
        }

        private static void SetupMapService()
        {
            ServiceLocator.TryRegister<IMapService>(new MapService());
        }

        private static void SetupTutorialServices()
        {
            ServiceLocator.TryRegister<ITutorialService>(new TutorialService());
            ServiceLocator.TryRegister<IMetaTutorialService>(new MetaTutorialService());
        }

        private static void SetupAndStartSettingsService()
        {
            ServiceLocator.TryRegister<ISettingsService>(new SettingsService());
            ServiceLocator.Get<ISettingsService>().Start();
        }

        private static void SetupAudioService()
        {
            ServiceLocator.TryRegister<IAudioService>(new AudioService());
        }

        private static void SetupScheduler()
        {
            ServiceLocator.TryRegister<IScheduler>(new Scheduler());
        }

        private static void SetupObjectivesService()
        {
            ObjectivesService service = new ObjectivesService();
            ServiceLocator.TryRegister<IObjectivesService>(service);
        }

        private static void SetupScoreService()
        {
            ServiceLocator.TryRegister<IScoreService>(new ScoreService());
        }

        /// <summary>
        /// Game-scene-only mode reads configs through LocalConfigService; the normal path uses
        /// ConfigService.
        /// </summary>
        private static void SetupConfigService(bool playingGameSceneOnly)
        {
            if (playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<IConfigService>(new LocalConfigService());
            }
            else
            {
                ServiceLocator.TryRegister<IConfigService>(new ConfigService());
            }
        }

        private static void SetupPuzzlePieceBuilderService()
        {
            ServiceLocator.TryRegister<IPuzzlePieceBuilderService>(new PuzzlePieceBuilderService());
        }

        private static void SetupSpawnerService()
        {
            ServiceLocator.TryRegister<ISpawnerService>(new SpawnerService());
        }

        private static void SetupSceneLoadService()
        {
            ServiceLocator.TryRegister<ISceneLoadService>(new SceneLoadService());
        }

        private static void SetupLanguageService(string languageCode)
        {
            Resources.Load<TextAsset>("Localization/languages/" + languageCode);
        }

        private static void SetupAndStartSBSCoreService(bool playingGameSceneOnly)
        {
            if (playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<ISBSCoreService>(new NullSBSCoreService());
            }
            else
            {
                SBSCoreService sbsCoreService = new SBSCoreService(JPEnvironment.Config, true);
                if (ServiceLocator.TryRegister<ISBSCoreService>(sbsCoreService))
                {
                    ServiceLocator.Get<ISBSCoreService>().Start();
                }
            }
        }

        /// <summary>
        /// Game-scene-only mode swaps in a null tracking service. The real one is built from
        /// JPEnvironment.Config.
        /// </summary>
        private static void SetupTrackingService(bool playingGameSceneOnly)
        {
            if (playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<ITrackingService>(new NullTrackingService());
            }
            else
            {
                TrackingService service = new TrackingService(JPEnvironment.Config);
                ServiceLocator.TryRegister<ITrackingService>(service);
            }
        }

        private static void SetupPaymentService(bool playingGameSceneOnly)
        {
            if (!playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<IPaymentService>(new PaymentService());
            }
        }

        /// <summary>
        /// The player state implementation follows the mode flag. SetupLocalization and the world
        /// ID reads in this class go through whichever one is registered.
        /// </summary>
        private static void SetupPlayerStateService(bool playingGameSceneOnly)
        {
            if (playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<IPlayerStateService>(new NullPlayerStateService());
            }
            else
            {
                ServiceLocator.TryRegister<IPlayerStateService>(new PlayerStateService());
            }
        }

        private static void SetupIdentityService(bool playingGameSceneOnly)
        {
            if (!playingGameSceneOnly)
            {
                SBSIdentityService service = new SBSIdentityService();
                ServiceLocator.TryRegister<ISocialdentityService>(service);
            }
        }

        private static void SetupFacebookService()
        {
            ServiceLocator.TryRegister<IFacebookService>(new FacebookService());
        }

        private static void SetupImageCachingService()
        {
            ServiceLocator.TryRegister<IImageCachingService>(new ImageCachingService());
        }

        /// <summary>
        /// Chooses between the real and null churn prediction service with the same mode flag as
        /// the other mode-dependent services.
        /// </summary>
        private static void SetupChurnPredictionService(bool playingGameSceneOnly)
        {
            if (!playingGameSceneOnly)
            {
                ServiceLocator.TryRegister<IChurnPredictionService>(new ChurnPredictionService());
            }
            else
            {
                ServiceLocator.TryRegister<IChurnPredictionService>(new NullChurnPredictionService());
            }
        }

        private static void SetupHelpService()
        {
            HelpshiftService service = new HelpshiftService();
            ServiceLocator.TryRegister<IHelpService>(service);
        }

        private static void SetupAssetBundleService()
        {
            ServiceLocator.TryRegister<IAssetBundleService>(new AssetBundleService());
        }

        private static void SetupOffersService()
        {
            OffersService service = new OffersService();
            ServiceLocator.TryRegister<IOffersService>(service);
        }

        private static void SetupMissionService()
        {
            MissionService service = new MissionService();
            ServiceLocator.TryRegister<IMissionService>(service);
        }
    }
}
