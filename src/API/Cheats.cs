using System;
using System.Collections.Generic;

namespace DorlaRia.API
{
	public static class Cheats
	{

		public static void CheatBuildSelectedMonument()
		{
#if DEV_CHEATS_FEATURE
			Monuments.DoBuildSelectedMonument(true);
			UIUpdates.UpdateMetaGameScene(true, true);
#endif
		}

		public static void CheatWinNextLevel()
		{
#if DEV_CHEATS_FEATURE
			var node = ServiceLocator.Get<IMapService>().SelectLastUnlockedLevel();
			if (node.NodeConfig.Type == MapNodeType.Level && node.State.LevelState.LastTierFinished < 1)
			{
				ServiceLocator.Get<IPlayerStateService>().FinishedLevel(LevelPlayOutcome.Win, score: 1, max: 10, movesRemaining: 2);
			}
			ServiceLocator.Get<IMapService>().RefreshView();
			UIUpdates.UpdateMapHUD(false, () => UIUpdates.UpdateMetaGameScene(enableAutoplay: false));
			ServiceLocator.Get<IMetaTutorialService>().Resume();
#endif
		}

		public static void CheatResetPlayerState()
		{
#if DEV_CHEATS_FEATURE
			int worldIDToLoad = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
			ServiceLocator.Get<ITrackingService>().ResetPersistantData();
			ServiceLocator.Get<IPlayerStateService>().ResetPlayerState(false, true);
			ServiceLocator.Get<IPlayerStateService>().SaveState(sync: false);
			if (worldIDToLoad == 1)
			{
				ReinitMapWithCurrentWorld();
			}
			else
			{
				ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID = worldIDToLoad;
				Worlds.TryLoadWorldOrShowErrorPopup(1, -1, null, null, null);
			}
			#endif
		}

		static void ReinitMapWithCurrentWorld()
		{
			Init.InitializeMapService();
			ServiceLocator.Get<IMapService>().SelectLastUnlockedLevel();
			ServiceLocator.Get<IMapService>().RefreshView();
			UIUpdates.UpdateMapHUD(false, () => UIUpdates.UpdateMetaGameScene(enableAutoplay: false));
		}

		public static void CheatResetCurrentWorldProgress()
		{
#if DEV_CHEATS_FEATURE

			ServiceLocator.Get<ITrackingService>().ResetPersistantData();
			IEnumerable<MapBranchConfig> mapBranchData = ServiceLocator.Get<IConfigService>().AllCachedBranches;
			ServiceLocator.Get<IPlayerStateService>().ResetCurrentWorldProgress(mapBranchData);
			ServiceLocator.Get<IPlayerStateService>().SaveState(sync: false);

			ReinitMapWithCurrentWorld();

			#endif
		}

		public static void CheatUnlockEverything()
		{
#if DEV_CHEATS_FEATURE
			List<AreaModel> loadAreas = ServiceLocator.Get<IMapService>().GetAllAreas();
			foreach (AreaModel area in loadAreas)
			{
				UnlockAllInArea(area);
			}
			UpdateUIAfterCheatUnlock();
#endif
		}

		static void UpdateUIAfterCheatUnlock()
		{
			ServiceLocator.Get<IMapService>()
				.SelectLastUnlockedLevel(); //----- Needed for proper state with LastPlayedLEvel(tryPlay... etc.)
			ServiceLocator.Get<IMapService>().SelectLastUnlockedArea(); //----- Update selected area
			ServiceLocator.Get<IPlayerStateService>().FinishedLevel(LevelPlayOutcome.Win, score: 1, max: 10, movesRemaining: 2);
			ServiceLocator.Get<IMapService>().RefreshView();
			ServiceLocator.Get<IPlayerStateService>().SaveState(sync: false);
			UIUpdates.UpdateMapHUD(false, () => UIUpdates.UpdateMetaGameScene(enableAutoplay: false));
		}

		static void UnlockAllInArea(AreaModel area)
		{
			foreach (NodeModel node in area.Nodes)
			{
				node.State.CheatComplete(node.NodeConfig.Type);
			}
		}

		public static void CheatUnlockUntilArea(int areaID)
		{
#if DEV_CHEATS_FEATURE
			List<AreaModel> loadAreas = ServiceLocator.Get<IMapService>().GetAllAreas();
			foreach (AreaModel area in loadAreas)
			{
				if (area.ID <= areaID)
				{
					UnlockAllInArea(area);
				}
			}
			ServiceLocator.Get<IMapService>().UnlockRootOfArea(areaID + 1);
			UpdateUIAfterCheatUnlock();
#endif
		}
	}
}
