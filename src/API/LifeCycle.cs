/*
 * Static entry points that move the game between application states: start-up, first-level auto
 * play, entering gameplay, returning from a won level to the meta game, pause, quit and full
 * reload. Process-wide flags live here, read by Init and by the version-check response. Loading
 * the meta game first reconciles remote state and configs, then reloads the world or only the map
 * as needed. It then cleans up singletons and scheduled actions and shows the meta-game scenes
 * through the Load scene. The default completion callback replaces the top scene with the world
 * scene and either shows level results or refreshes the UI.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tweens;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alsanor.Foundation.Json;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Services.Identity;

namespace DorlaRia.API
{
    public static class LifeCycle
    {
        public const string APP_STORE_URL_IOS = "itms-apps://itunes.apple.com/";

        public const string APP_STORE_URL_ANDROID = "market://details?id=com.example.puzzlegame";

        /// <summary>
        /// Assigned by Initialize. Init reads it to skip asset bundle loading, and ReloadGame
        /// returns early while it is true.
        /// </summary>
        public static bool PlayingGameSceneOnly;

        /// <summary>
        /// Reset by Initialize, so the soft update popup is offered at most once per Initialize.
        /// </summary>
        public static bool SoftUpdatePopupShown;

        /// <summary>
        /// Consumed by the default branch of RespondToVersionCheck, which clears it before showing
        /// the post-update popup.
        /// </summary>
        public static bool NeedsToShowPostUpdatePopup;

        public static bool UseBundlesInEditor;

        private static Action<string> OnAssetBundleLoadFinished;

        private static Action OnSignIn;

        private static Action OnPurchaseSuccess;

        private static Action OnPurchaseFailed;

        /// <summary>
        /// Any world initialisation error during start-up is shown through the world init error
        /// popup, with -1 passed as its second argument.
        /// </summary>
        public static void Initialize(bool playingGameSceneOnly = false, Action onAssetBundleLoadFinished = null)
        {
            PlayingGameSceneOnly = playingGameSceneOnly;
            SoftUpdatePopupShown = false;
            Init.Initialize(PlayingGameSceneOnly, onAssetBundleLoadFinished, delegate(string error)
            {
                Worlds.ShowWorldInitErrorPopup(error, -1);
            });
        }

        /// <summary>
        /// Once the first level counts as done, the current world scene is pushed and the starter
        /// pack offer is tried when that push completes. Otherwise the first level starts directly.
        /// </summary>
        public static void TryAutoPlayFirstLevelOrShowMap()
        {
            if (IsFirstLevelCompleted())
            {
                ServiceLocator.Get<ISceneLoadService>().Push(Worlds.GetCurrentWorldSceneName(), null, Offers.TryShowStarterPack);
            }
            else
            {
                AutoLoadFirstLevel();
            }
        }

        /// <summary>
        /// True when the last played world is not world 1, or when any level has been won. For
        /// example, world 1 with no won level gives false, which leads to auto-playing.
        /// </summary>
        public static bool IsFirstLevelCompleted()
        {
            return ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID != 1 || ServiceLocator.Get<IMapService>().TryGetLastWonLevel().HasValue;
        }

        /// <summary>
        /// Selecting the last unlocked level yields the level to play. Its tier-1 definition is
        /// prepared with 1 as the third argument before the in-game scenes load.
        /// </summary>
        private static void AutoLoadFirstLevel()
        {
            NodeModel nodeModel = ServiceLocator.Get<IMapService>().SelectLastUnlockedLevel();
            LevelTierConfig tier1Config = nodeModel.NodeConfig.LevelNode.Tier1;
            NodePath nodeId = NodeModel.GetNodeId(nodeModel);
            GamePlay.PrepareLevel(tier1Config.CurrentLevelDefinitionName, nodeId, 1);
            LoadInGame();
        }

        /// <summary>
        /// A running level is quit before services get their quit notification.
        /// </summary>
        public static void OnApplicationQuit()
        {
            JPDebug.LogInfo("Quit game");
            if (ServiceLocator.Has<ILevelPlayService>() && ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                GamePlay.QuitLevel();
            }
            ServiceLocator.OnApplicationQuit();
        }

        /// <summary>
        /// Every resume, not only the first, calls SessionStart and so may try to show the starter
        /// pack.
        /// </summary>
        public static void OnApplicationPause(bool paused)
        {
            JPDebug.LogInfo(paused ? "paused game" : "resume game");
            ServiceLocator.OnApplicationPause(paused);
            if (!paused)
            {
                SessionStart();
            }
        }

        private static void SessionStart()
        {
            Offers.TryShowStarterPack();
        }

        /// <summary>
        /// Does nothing in game-scene-only mode. Otherwise it blocks UI input if a blocker exists,
        /// force-cleans singletons, empties the service locator and loads the starting scene from
        /// scratch.
        /// </summary>
        public static void ReloadGame()
        {
            JPDebug.LogInfo("LifeCycle - Reloading game");
            if (PlayingGameSceneOnly)
            {
                return;
            }
            if (MonoSingletons.Has<UIInteractionBlocker>())
            {
                MonoSingletons.Get<UIInteractionBlocker>().Block();
            }
            MonoSingletons.ForceCleanup(true);
            ServiceLocator.Clear();
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneState.StartingScene);
        }

        /// <summary>
        /// Decision order: a world change completes the current meta tutorial sequence. A world
        /// change, or a map still showing a different world, runs the full SetupCurrentWorld,
        /// including bundle preload. Otherwise a config switch or new user state re-initialises
        /// only the map. If none of these apply, onComplete runs at once.
        /// </summary>
        private static void TryPrepareWorldConfigs(Action onComplete, Action<string> onFail)
        {
            bool worldChanged;
            bool hasNewUserState;
            bool configsSwitched = TryApplyRemoteChanges(out worldChanged, out hasNewUserState);
            if (worldChanged)
            {
                InvalidateCurrentMetaTutorialSequence();
            }
            if (worldChanged || IsCurrentWorldNotCached())
            {
                Init.SetupCurrentWorld(onComplete, onFail);
                return;
            }
            if (configsSwitched || hasNewUserState)
            {
                string text = Init.InitializeMapService();
                if (!string.IsNullOrEmpty(text))
                {
                    onFail(text);
                    return;
                }
            }
            onComplete();
        }

        /// <summary>
        /// Compares the player's last played world with the map's loaded world. For example, player
        /// state 3 against map world 2 gives true.
        /// </summary>
        private static bool IsCurrentWorldNotCached()
        {
            int lastPlayedWorldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
            int id = ServiceLocator.Get<IMapService>().CurrentWorld.ID;
            return lastPlayedWorldID != id;
        }

        private static void InvalidateCurrentMetaTutorialSequence()
        {
            ServiceLocator.Get<IMetaTutorialService>().CompleteCurrentSequence();
        }

        /// <summary>
        /// When the caller supplies no completion callback, a default is built. It saves changed
        /// settings, prepares meta-game audio, unloads unused assets and suspends the meta
        /// tutorial. It then replaces the top scene with the world scene. The tutorial is resumed
        /// later on either close path. onConfigLoadComplete runs after configs are ready and before
        /// scene loading starts.
        /// </summary>
        public static void LoadMetaGame(Action<string> onLoadingFail, List<Resource> levelRewards = null, Dictionary<ResourceType, Resource> bonusRewardsByType = null, Action onConfigLoadComplete = null, Action onSceneLoadingComplete = null, Action onWorldChangeComplete = null)
        {
            ServiceLocator.Get<IAudioService>().StopMusic(0.05f);
            if (onSceneLoadingComplete == null)
            {
                onSceneLoadingComplete = delegate
                {
                    ServiceLocator.Get<ISettingsService>().SaveIfChanged();
                    ServiceLocator.Get<IAudioService>().PrepareAudioFor(Context.MetaGame);
                    Resources.UnloadUnusedAssets();
                    ServiceLocator.Get<IMetaTutorialService>().Suspend();
                    string worldSceneName = Worlds.GetCurrentWorldSceneName();
                    // Any non-null list, even an empty one, selects the result screen path, and
                    // onWorldChangeComplete is then not called.
                    bool hasLevelRewards = levelRewards != null;
                    Action onCloseCallback;
                    if (hasLevelRewards)
                    {
                        onCloseCallback = delegate
                        {
                            LifeCycle.TryShowLevelResultScreen(levelRewards, bonusRewardsByType);
                        };
                    }
                    else
                    {
                        onCloseCallback = delegate
                        {
                            ContinueWithUpdate();
                            if (onWorldChangeComplete != null)
                            {
                                onWorldChangeComplete();
                            }
                        };
                    }
                    ServiceLocator.Get<ISceneLoadService>().ReplaceTopWith(worldSceneName, null, true, true, onCloseCallback);
                };
            }
            TryPrepareWorldConfigs(delegate
            {
                if (onConfigLoadComplete != null)
                {
                    onConfigLoadComplete();
                }
                LifeCycle.DoLoadMetaGame(onSceneLoadingComplete);
            }, onLoadingFail);
        }

        /// <summary>
        /// The meta tutorial suspended during loading resumes only when the result screen push
        /// completes.
        /// </summary>
        private static void TryShowLevelResultScreen(List<Resource> levelRewards, Dictionary<ResourceType, Resource> bonusRewardsByType)
        {
            PrizePanelConfig panelConfig = new PrizePanelConfig(levelRewards, bonusRewardsByType);
            ServiceLocator.Get<ISceneLoadService>().Push(SceneState.LevelResult, panelConfig, delegate
            {
                ServiceLocator.Get<IMetaTutorialService>().Resume();
            });
        }

        private static void ContinueWithUpdate()
        {
            ServiceLocator.Get<IMetaTutorialService>().Resume();
            UIUpdates.UpdateMapHUD();
            UIUpdates.UpdateMetaGameScene();
        }

        /// <summary>
        /// Singletons and scheduled actions are cleaned up before the meta game is prepared and the
        /// scene list is built. An already open Load view is re-initialised with the new config
        /// instead of pushing a second one.
        /// </summary>
        private static void DoLoadMetaGame(Action onLoadingComplete)
        {
            MonoSingletons.ForceCleanup(false);
            ServiceLocator.Get<IScheduler>().Cleanup(true);
            PrepareMetaGame();
            string currentWorldSceneName = Worlds.GetCurrentWorldSceneName();
            string loader = SceneState.Initial;
            List<string> scenes = new List<string>
            {
                currentWorldSceneName,
                SceneState.PreGame,
                SceneState.LevelResult,
                SceneState.MetaGameUI,
                SceneState.MissionsUI
            };
            LoadingConfig loadingConfig = new LoadingConfig(loader, scenes, SceneState.Initial, onLoadingComplete, LoadingBackground.MetaGame, 0.5f);
            Option<BasicView> option = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.Load);
            if (option.HasValue)
            {
                LoadingUIView loadingUIView = option.Value as LoadingUIView;
                loadingUIView.Init(loadingConfig, false);
            }
            else
            {
                ServiceLocator.Get<ISceneLoadService>().Push(SceneState.Load, loadingConfig);
            }
        }

        /// <summary>
        /// Singletons are added before retries are scheduled and before map and tutorial state are
        /// prepared.
        /// </summary>
        private static void PrepareMetaGame()
        {
            SetupMonoSingletons();
            ScheduleServiceRetries();
            ServiceLocator.Get<IMapService>().SelectAreaOfReadyToUnlockMonumentIfNeeded();
            ServiceLocator.Get<IMetaTutorialService>().PreparePendingTutorial();
        }

        private static void ScheduleServiceRetries()
        {
            ServiceLocator.Get<ISBSCoreService>().ScheduleAuthRetry();
        }

        /// <summary>
        /// SpriteCollectionDatabase is added only when absent; the other singletons are added on
        /// every call.
        /// </summary>
        private static void SetupMonoSingletons()
        {
            MonoSingletons.Add<MapNodeMonitor>(true);
            MonoSingletons.Add<SimpleCoroutineRunner>(false);
            MonoSingletons.Add<TutorialUIElementMonitor>(true);
            MonoSingletons.Add<LivesAndCoinsHudStack>(true);
            MonoSingletons.Add<AndroidBackButtonController>(true);
            if (!MonoSingletons.Has<SpriteCollectionDatabase>())
            {
                MonoSingletons.Add<SpriteCollectionDatabase>(true);
            }
        }

        /// <summary>
        /// While a scene push is in progress, no popup is shown and onComplete runs immediately.
        /// For a forced update, onComplete is never passed on or called. In the default case the
        /// post-update info popup appears once and the flag is cleared before it is shown.
        /// </summary>
        public static void RespondToVersionCheck(VersionCheckResult checkResult, Action onComplete = null)
        {
            if (ServiceLocator.Get<ISceneLoadService>().IsPushing)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            switch (checkResult)
            {
                case VersionCheckResult.ForcedUpdateNeeded:
                    MetaGame.ShowUpdatePopup(MetaGame.UpdatePopupType.Forced);
                    break;
                case VersionCheckResult.SoftUpdatePossible:
                    // If the soft popup was already shown, onComplete runs at once.
                    if (!SoftUpdatePopupShown)
                    {
                        SoftUpdatePopupShown = true;
                        MetaGame.ShowUpdatePopup(MetaGame.UpdatePopupType.Soft, onComplete);
                    }
                    else if (onComplete != null)
                    {
                        onComplete();
                    }
                    break;
                default:
                    if (NeedsToShowPostUpdatePopup)
                    {
                        NeedsToShowPostUpdatePopup = false;
                        MetaGame.ShowUpdatePopup(MetaGame.UpdatePopupType.InfoAfterUpdate, onComplete);
                    }
                    else if (onComplete != null)
                    {
                        onComplete();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns whether pending configs were switched in. worldNeedsReload becomes true when an
        /// A/B pinning override is applied in CI or Staging environments, or when the switched
        /// WorldSceneConfig is not equivalent to the one in use before. hasNewUserState comes from
        /// the server sync.
        /// </summary>
        private static bool TryApplyRemoteChanges(out bool worldNeedsReload, out bool hasNewUserState)
        {
            worldNeedsReload = false;
            hasNewUserState = ServiceLocator.Get<IPlayerStateService>().SyncWithServer();
            Option<WorldSceneConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<WorldSceneConfig>();
            // This WorldSceneConfig is constructed from the current config before
            // SwitchToPendingConfigs and serves as the old value in the equivalence check below.
            WorldSceneConfig worldSceneConfig = new WorldSceneConfig(config.Value);
            bool switchedToPendingConfigs = ServiceLocator.Get<IConfigService>().SwitchToPendingConfigs();
            if (JPEnvironment.Type == "CI" || JPEnvironment.Type == "Staging")
            {
                worldNeedsReload = (worldNeedsReload | TryOverrideABTestPinning());
            }
            if (switchedToPendingConfigs)
            {
                Option<WorldSceneConfig> config2 = ServiceLocator.Get<IConfigService>().GetConfig<WorldSceneConfig>();
                worldNeedsReload = (worldNeedsReload | !WorldSceneConfig.AreEquivalent(config2.Value, worldSceneConfig));
            }
            return switchedToPendingConfigs;
        }

        /// <summary>
        /// A non-empty preference value is applied as the pinning override and reported as true,
        /// which forces a world reload.
        /// </summary>
        private static bool TryOverrideABTestPinning()
        {
            string prefValue = ServiceLocator.Get<ISettingsService>().GetPrefValue(SettingsService.PPREFS_KEY_OVERRIDE_ABTEST_PINNING);
            if (!string.IsNullOrEmpty(prefValue))
            {
                JPDebug.LogInfo("Trying to override AB test pinning with: " + prefValue);
                ServiceLocator.Get<IConfigService>().OverrideABTestPinning(prefValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Android opens the Android store link; every other platform opens the iOS store link.
        /// </summary>
        public static void GoToAppStore()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL(APP_STORE_URL_ANDROID);
            }
            else
            {
                Application.OpenURL(APP_STORE_URL_IOS);
            }
        }

        /// <summary>
        /// A first sign-in is attempted only when the last won level has Index 12. True is returned
        /// only in that case.
        /// </summary>
        public static bool TryFirstIdentitySignIn()
        {
            Option<NodeModel> option = ServiceLocator.Get<IMapService>().TryGetLastWonLevel();
            if (option.HasValue && option.Value.Index == 12)
            {
                ServiceLocator.Get<ISocialdentityService>().TryFirstSignIn();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A popup is pushed only when an identity conflict exists, the scene load service is in
        /// the meta game and no meta tutorial sequence is set. An absent current passport gives a
        /// null current user name, and an absent new state ID becomes an empty string.
        /// </summary>
        public static bool TryResolveIdentityConflict()
        {
            if (ServiceLocator.Has<ISocialdentityService>())
            {
                IdentityConflict identityConflict = ServiceLocator.Get<ISocialdentityService>().IdentityConflict;
                if (identityConflict != null && ServiceLocator.Has<ISceneLoadService>() && ServiceLocator.Get<ISceneLoadService>().IsInMetaGame && ServiceLocator.Has<IMetaTutorialService>() && !ServiceLocator.Get<IMetaTutorialService>().IsSequenceSet())
                {
                    string currentUserName = null;
                    Passport passport = Maybe.ValueOr<Passport>(identityConflict.CurrentPassport, null);
                    if (passport != null)
                    {
                        currentUserName = passport.UserName;
                    }
                    IdentityConflictPopupConfig panelConfig = new IdentityConflictPopupConfig(identityConflict.ConflictType, currentUserName, identityConflict.NewPassport.UserName, Maybe.ValueOr<string>(identityConflict.NewStateId, string.Empty));
                    ServiceLocator.Get<ISceneLoadService>().Push(SceneState.IdentityConflictPopup, panelConfig);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When the game scene is already the root scene, the level simply starts. Otherwise music
        /// stops, singletons are cleaned up and the in-game scenes load.
        /// </summary>
        public static void LoadInGame()
        {
            if (ServiceLocator.Get<ISceneLoadService>().CurrentRootScene() == SceneState.GameScene)
            {
                GamePlay.PlayLevel();
            }
            else
            {
                ServiceLocator.Get<IAudioService>().StopMusic(0.05f);
                MonoSingletons.ForceCleanup(false);
                LoadInGameScenes();
            }
        }

        /// <summary>
        /// The Load scene replaces the top scene. When GameScene and InGameUI are loaded, the
        /// callback pops the Load scene, prepares in-game audio, unloads unused assets and starts
        /// the in-game music at 1.
        /// </summary>
        private static void LoadInGameScenes()
        {
            List<string> additionalScenes = new List<string>
            {
                SceneState.InGameUI
            };
            LoadingConfig loadingConfig = new LoadingConfig(SceneState.GameScene, additionalScenes, SceneState.InGameUI, delegate
            {
                ServiceLocator.Get<ISceneLoadService>().Pop(true, null);
                ServiceLocator.Get<IAudioService>().PrepareAudioFor(Context.InGame);
                Resources.UnloadUnusedAssets();
                ServiceLocator.Get<IAudioService>().PlayMusic(AudioConfig.MUSIC_INGAME_SEA, 1f);
            }, LoadingBackground.Ingame, 0f);
            ServiceLocator.Get<ISceneLoadService>().ReplaceTopWith(SceneState.Load, loadingConfig, true, false, null);
        }

        /// <summary>
        /// Gameplay is paused, tracked, finished and cleaned up first. The switch to the meta game
        /// is scheduled with a 0.1 delay, and the reward lists are read inside the scheduled
        /// action, so they reflect player state at that moment.
        /// </summary>
        public static void LevelWinToMetaGame()
        {
            ServiceLocator.Get<ILevelPlayService>().PauseGame();
            ServiceLocator.Get<ITrackingService>().TrackFunnelCompleteLevel();
            GamePlay.FinishedLevel();
            GamePlay.CleanupAfterLevel();
            ServiceLocator.Get<IScheduler>().ScheduleAction(delegate
            {
                List<Resource> lastWonRewards = ServiceLocator.Get<IPlayerStateService>().LastWonRewards;
                Dictionary<ResourceType, Resource> bonusRewardsByType = ServiceLocator.Get<IPlayerStateService>().BonusRewardsByType;
                LifeCycle.LoadMetaGame(LifeCycle.OnMetaGameLoadFail, lastWonRewards, bonusRewardsByType);
            }, 0.1f, false, null);
        }

        private static void OnMetaGameLoadFail(string error)
        {
            Worlds.ShowWorldInitErrorPopup(error, -1);
        }
    }
}
