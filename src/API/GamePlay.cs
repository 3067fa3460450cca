using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia.API
{
	public static class GamePlay
	{

		public static void UseBoost(BoostType type)
		{
			if (!LifeCycle.PlayingGameSceneOnly)
			{
				ServiceLocator.Get<ITrackingService>().TrackUseBoosts(type, 1);
				ServiceLocator.Get<IPlayerStateService>().UseBoost(type);
			}
		}

		public static void PrepareLevel(string levelDefinitionFullPath)
		{
			LevelDefinitionConfig definition = JsonWrapper.LoadJSON<LevelDefinitionConfig>(levelDefinitionFullPath);
			LevelConfig levelConfig = ServiceLocator.Get<IConfigService>().LoadLevelForDefinition(definition, string.Empty, 0);
			PrepareLevel(levelConfig, true, 1, new NodePath(string.Empty, 0));
		}

		public static void PrepareLevel(string levelDefinitionName, NodePath levelID, int selectedTier = 1)
		{
			Option<LevelConfig> levelConfig = ServiceLocator.Get<IConfigService>().LoadLevelForDefinition(levelDefinitionName, levelID.BranchName, levelID.Index);
			if (!levelConfig.HasValue)
			{
				throw new ConfigException(string.Format("GamePlay: Invalid levelDef to prepare: {0}", levelDefinitionName));
			}
			PrepareLevel(levelConfig.Value, true, selectedTier, levelID);
		}

		static void PrepareLevel(LevelConfig levelConfig, bool configureSpawner, int selectedTier, NodePath levelID)
		{

			JPDebug.AddBreadcrumb("PrepareLevel: " + levelConfig.LevelName);


			EndLevelForServices();

			IConfigService configService = ServiceLocator.Get<IConfigService>();
			Option<JellyConfig> jellyConfig = configService.GetConfig<JellyConfig>();
			Option<GameConfig> gameConfig = configService.GetConfig<GameConfig>();
			JPDebug.Assert(jellyConfig.HasValue, "GamePlay: JellyConfig missing.");
			JPDebug.Assert(gameConfig.HasValue, "GamePlay: GameConfig missing.");

			ServiceLocator.Get<IMapService>().SelectTier(selectedTier);
			ServiceLocator.Get<IMapService>().PrepareCurrentlySelectedLevel();

			ServiceLocator.Get<ILevelPlayService>().PrepareLevel(levelID);
			ServiceLocator.Get<IScoreService>().SelectTier(selectedTier);
			ServiceLocator.Get<IObjectivesService>().PrepareLevel(levelConfig.LevelName, levelConfig.LevelObjectives);
			ServiceLocator.Get<ITutorialService>().PrepareLevel(levelConfig.TutorialConfig);

			Option<int> moveLimit = ServiceLocator.Get<IObjectivesService>().MoveLimit;
			ServiceLocator.Get<ITrackingService>().PrepareLevel(moveLimit.ValueOrDefault);
			if (configureSpawner)
			{
				ChurnGroup churnGroup = FindChurnGroup();
				ServiceLocator.Get<ISpawnerService>().Configure(levelConfig, moveLimit.ValueOr(30), gameConfig.Value.MaxCascadeSteps, jellyConfig.Value.JellyMaxMergeSize, churnGroup);
			}
		}

		static ChurnGroup FindChurnGroup()
		{
			Option<FeatureConfig> featureConfig = ServiceLocator.Get<IConfigService>().GetConfig<FeatureConfig>();
			if (featureConfig.HasValue && featureConfig.Value.IsEnabled(Feature.ChurnPrevention))
			{
				return ServiceLocator.Get<IChurnPredictionService>().GetCurrentChurnGroup();
			}

			return ChurnGroup.None;
		}

		public static void PlayLevel()
		{
			if (!LifeCycle.PlayingGameSceneOnly)
			{
				ServiceLocator.Get<IMapService>().EnsureSelectedLevelPrepared();
			}
			NodeModel node = ServiceLocator.Get<IMapService>().SelectedNode;
			int tier = ServiceLocator.Get<IMapService>().SelectedTier;
			int worldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
			ServiceLocator.Get<ITrackingService>().PlayLevel(node, tier, worldID);
			ServiceLocator.Get<ILevelPlayService>().PlayLevel();
			SetupCameraShake();
			SetupMonoSingletons();
			Option<BasicView> hudOption = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.InGameUI);
			if (hudOption.HasValue)
			{
				UIGameHud hud = hudOption.Value as UIGameHud;
				if (hud != null)
				{
					bool showTutorial = !LifeCycle.PlayingGameSceneOnly && LifeCycle.IsFirstLevelCompleted();
					hud.StartPlay(showTutorial);
				}
			}
		}

		public static void SetupCameraShake()
		{
			Camera cam = Camera.main;
			if (cam != null)
			{
				CameraShakeVFX camShake = cam.GetComponent<CameraShakeVFX>();
				if (camShake != null)
				{
					camShake.PlayLevel();
				}
			}
		}

		public static void StartDrops()
		{
			MonoSingletons.Get<SimpleRandomSpawner>().StartDrops();
		}

		static void SetupMonoSingletons()
		{
			MonoSingletons.Get<SimpleRandomSpawner>().SetupLevel();
			MonoSingletons.Get<FPSCounter>().Reset();
			MonoSingletons.Get<UIMergeCounter>().Reset();
		}

		public static void ShowPreGameScreen(int areaID, string branch, int index)
		{
			IMapService mapService = ServiceLocator.Get<IMapService>();
			NodeModel node = mapService.SelectLevelAndTier(areaID, branch, index);
			int tier = mapService.SelectedTier;
			ServiceLocator.Get<IScoreService>().SelectTier(tier);
			PreGameUIConfig config = ServiceLocator.Get<IConfigService>().CreatePreGameUIConfig(node.ShownLevelIndex, branch, index, tier);
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.PreGame, config);
		}

		public static void AutoShowNextLevelTillFirstMonument()
		{
			Option<MetaTutorialConfig> maTuOption = ServiceLocator.Get<IConfigService>().GetConfig<MetaTutorialConfig>();
			Option<NodeModel> lastWonLevelOption = ServiceLocator.Get<IMapService>().TryGetLastWonLevel();
			if (lastWonLevelOption.HasValue && maTuOption.HasValue &&
			    lastWonLevelOption.Value.ShownLevelIndex < maTuOption.Value.MaxAutoPlayIndex &&
			    !ServiceLocator.Get<ISceneLoadService>().IsShowingPopupOverMap())
			{
				MetaGame.TryShowNextLevel();
			}
		}

		public static void RestartLevel(LevelConfig levelConfig, bool showPreGameScreen)
		{
			ILevelPlayService levelPlayService = ServiceLocator.Get<ILevelPlayService>();
			NodePath lastPlayedLevel = levelPlayService.LastPlayedLevel;

			levelPlayService.Reset();
			MonoSingletons.Get<SimpleRandomSpawner>().StopDrops();
			MonoSingletons.Get<SimpleRandomSpawner>().RemoveListeners();
			ServiceLocator.Get<IObjectivesService>().Reset(levelPlayService.GetCurrentLevelStats());
			ServiceLocator.Get<ITutorialService>().Reset();
			bool configureSpawner = !showPreGameScreen;
			PrepareLevel(levelConfig, configureSpawner, ServiceLocator.Get<IMapService>().SelectedTier, lastPlayedLevel);
			if (showPreGameScreen)
			{
				ShowPreGameScreen(ServiceLocator.Get<IMapService>().SelectedAreaID, levelConfig.BranchName, levelConfig.Index);
			}
			else
			{
				PlayLevel();
			}
		}

		public static void RestartCurrentLevel(bool showPreGameScreen)
		{
			LevelConfig levelConfig = ServiceLocator.Get<IConfigService>().SelectedLevelConfig;
			Option<LevelTierConfig> levelTierConfig = ServiceLocator.Get<IMapService>().TryGetCurrentTierConfig();

			LevelTierConfig tierConfig = levelTierConfig.Value;
			JPDebug.Assert(tierConfig != null, "GamePlay -> LevelDefinition wrongly configured, no TierConfig set.");
			if (tierConfig.IsSequence())
			{
				tierConfig.Dispose();
				var levelDefinitionName = levelTierConfig.Value.CurrentLevelDefinitionName;
				NodePath levelID = ServiceLocator.Get<ILevelPlayService>().LastPlayedLevel;
				Option<LevelConfig> newConfig = ServiceLocator.Get<IConfigService>().LoadLevelForDefinition(levelDefinitionName, levelID.BranchName, levelID.Index);
				if (newConfig.HasValue)
				{
					levelConfig = newConfig.Value;
				}
			}
			RestartLevel(levelConfig, showPreGameScreen);
		}

		public static void LoadNextLevelStage()
		{
			Option<LevelTierConfig> levelTierConfig = ServiceLocator.Get<IMapService>().TryGetCurrentTierConfig();
			if (levelTierConfig.HasValue)
			{
				ServiceLocator.Get<ITrackingService>().TrackFunnelCompleteStage();
				var levelDefinitionName = levelTierConfig.Value.IncreaseStageAndGetName();
				NodePath levelID = ServiceLocator.Get<ILevelPlayService>().LastPlayedLevel;
				Option<LevelConfig> newConfig = ServiceLocator.Get<IConfigService>().LoadLevelForDefinition(levelDefinitionName, levelID.BranchName, levelID.Index);
				if (newConfig.HasValue)
				{
					RestartLevel(newConfig.Value, false);
				}
			}
		}

		internal static bool IsLevelSequence()
		{
			Option<LevelTierConfig> levelTierConfig = ServiceLocator.Get<IMapService>().TryGetCurrentTierConfig();

			LevelTierConfig tierConfig = levelTierConfig.Value;
			if (!tierConfig.IsLastStage())
			{
				return true;
			}
			return false;
		}

		public static void QuitLevel()
		{
			TrackFinishLevel(LevelPlayOutcome.Quit);
			LevelPlayStats lps = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats();
			ServiceLocator.Get<IPlayerStateService>().QuitLevel(lps);
			EndLevelForServices();
			TryScheduleLocalNotifications();
		}

		public static void CheatLoseLevel()
		{
#if DEV_CHEATS_FEATURE
			ServiceLocator.Get<IObjectivesService>().CheatLoseLevel();
#endif
		}

		public static void CheatWinLevel(Option<float> customFinishPercentage)
		{
#if DEV_CHEATS_FEATURE
			int moveLimit = ServiceLocator.Get<IObjectivesService>().MoveLimit.ValueOrDefault;
			if( customFinishPercentage.HasValue )
			{
				var movesToFinish = (int)(moveLimit * customFinishPercentage.Value);
				ServiceLocator.Get<ILevelPlayService>().LevelPlayModel.MovesStarted = movesToFinish;
				ServiceLocator.Get<ILevelPlayService>().LevelPlayModel.MovesFinished = movesToFinish;
			}
			ServiceLocator.Get<IObjectivesService>().CheatWinLevel();
#endif
		}

		public static void CleanupAfterLevel()
		{
			EndLevelForServices();
			TryScheduleLocalNotifications();
			ServiceLocator.Get<IAudioService>().StopMusic(0.01f);
		}

		public static void FinishedLevel()
		{
			LevelPlayOutcome outcome = ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus;
			int finalScore = ServiceLocator.Get<IScoreService>().CurrentScore;
			LevelPlayStats lps = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats();
			int max = ServiceLocator.Get<IObjectivesService>().MoveLimit.ValueOrDefault;
			int movesRemaining = max - lps.MovesFinished;
			TrackFinishLevel(outcome);
			ServiceLocator.Get<IPlayerStateService>().FinishedLevel(outcome, finalScore, max: max, movesRemaining: movesRemaining);
			ServiceLocator.Get<ITutorialService>().FinishedLevel(outcome);
		}

		public static void TryScheduleLocalNotifications()
		{
			ServiceLocator.Get<ILocalNotificationService>().ScheduleNotifications();
		}

		public static void EndLevelForServices()
		{
			ServiceLocator.Get<ILevelPlayService>().EndLevel();
			ServiceLocator.Get<IScoreService>().EndLevel();
			ServiceLocator.Get<IObjectivesService>().EndLevel();
			ServiceLocator.Get<ITutorialService>().EndLevel();
			ServiceLocator.Get<IPuzzlePieceBuilderService>().EndLevel();
			ServiceLocator.Get<ISpawnerService>().EndLevel();
		}

		static void TrackFinishLevel(LevelPlayOutcome outcome)
		{
			int max = ServiceLocator.Get<IObjectivesService>().MoveLimit.ValueOrDefault;
			FPSInfo fpsStats = GetFPSInfo();
			LevelPlayStats lps = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats();
			int finalScore = ServiceLocator.Get<IScoreService>().CurrentScore;
			float overallProgress = ServiceLocator.Get<IObjectivesService>().OverallProgress();
			List<IObjective> currentObjectives = ServiceLocator.Get<IObjectivesService>().Objectives;
			PuzzlePieceBuilderStats piStats = ServiceLocator.Get<IPuzzlePieceBuilderService>().Stats;
			long loadTimeInMS = ServiceLocator.Get<ISceneLoadService>().LastLoadTimeInMS;
			NodeModel levelNode = ServiceLocator.Get<IMapService>().SelectedNode;
			int tier = ServiceLocator.Get<IMapService>().SelectedTier;
			ChurnGroup churnGroup = ServiceLocator.Get<IChurnPredictionService>().GetCurrentChurnGroup();
			ServiceLocator.Get<ITrackingService>().TrackFinishLevel(levelNode, tier, max, finalScore, outcome, overallProgress, currentObjectives, lps, piStats, fpsStats, loadTimeInMS, churnGroup);
			ServiceLocator.Get<IChurnPredictionService>().TrackFinishLevel();
		}

		internal static void ShowPlayerIsStuckTutorial(string tutorialName, string levelId)
		{
			TutorialConfig sTutorialConfig;
			if (ServiceLocator.Get<IConfigService>().GetTutorialConfig(tutorialName).TryGetValue(out sTutorialConfig))
			{
				ServiceLocator.Get<ITutorialService>().PrepareLevel(sTutorialConfig);
				ServiceLocator.Get<ITutorialService>().OnTutorialFinished += HandleOnTutorialFinished;
				Option<BasicView> hudOption = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.InGameUI);
				if (hudOption.HasValue)
				{
					(hudOption.Value as UIGameHud).ShowPlayerIsStuckTutorial();
				}

				ServiceLocator.Get<ITrackingService>().TrackEvent("tutorial", tutorialName == "TutorialBasicStuck3Match" ? 1 : 2, levelId);
			}
			else
			{
				JPDebug.LogWarning("API.GamePlay", "Failed to load stuck tutorial " + tutorialName);
			}
		}

		static void HandleOnTutorialFinished()
		{
			ServiceLocator.Get<ITutorialService>().OnTutorialFinished -= HandleOnTutorialFinished;
			ServiceLocator.Get<ITutorialService>().ClearConfig();
		}

		static FPSInfo GetFPSInfo()
		{
			if (MonoSingletons.Has<FPSCounter>())
			{
				return MonoSingletons.Get<FPSCounter>().GetFPSStats();
			}
			return new FPSInfo(0f, 0f, 0f);
		}
	}
}
