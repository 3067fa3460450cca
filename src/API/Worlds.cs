using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DorlaRia.API {
	public static class Worlds {
		/// Format of valid world scene names. Accounts for optional A/B test suffix
		public static Regex rexSceneFormat = new Regex(@"([W|w]orld_[1-9][0-9]*)");

		/// <summary>
		/// Tries to load a world with the given ID and configuration. * Shows error popup if loading didn't work.
		/// This method tries to lead the world and trigger `LifeCycle.LoadMetaGame` which loads the
		/// associated config. If the config and scene were loaded successfully, it will show the map.
		/// * If the world configuration can't be loaded, an error popup will be shown and the world
		///   switching and the scene change will stop. Subsequent calls of `LifeCycle.LoadMetaGame`
		///   will then use the previous configuration.
		/// </summary>
		/// <param name="worldID">The ID of the world to switch to</param>
		/// <param name="areaId">The ID for the area to switch to, use -1 to default to the first area of the world</param>
		/// <param name="onConfigLoadFinished">Called when the new config was loaded successfully</param>
		/// <param name="onConfigLoadError">Called when loading the new config has failed. Fills the error popup label with error</param>
		/// <param name="onWorldChangeFinished">Called after the new world was loaded and the map is visible</param>
		public static void TryLoadWorldOrShowErrorPopup(int worldID, int areaId, Action onConfigLoadFinished,
                                                        Action<string> onConfigLoadError, Action onWorldChangeFinished) {
			// The world ID is read before it is overwritten below, so the error popup can fall
			// back to the world that was active before this call.
			int currentWorldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
			// Asking for the current world only calls onConfigLoadFinished; onWorldChangeFinished
			// is not called on this path and the area is not changed.
			if (currentWorldID == worldID)
			{
				// Early exit here to avoid reloading the config for no good reason
				if (onConfigLoadFinished != null) {
					onConfigLoadFinished();
				}
				return;
			}
				
			// Update state
			ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID = worldID;
			// Default to the first area of the world if no specific area was given
			if (areaId == -1) {
				areaId = (worldID == 1) ? 6 : 1; // first areas for tutorial world are ids 6-7
			}
			ServiceLocator.Get<IPlayerStateService>().SetCurrentAreaID(areaId);
			ServiceLocator.Get<IMapService>().SelectedAreaID = areaId;
			// The new world and area are saved before the config load starts, so they are already
			// stored when either load callback runs.
			ServiceLocator.Get<IPlayerStateService>().SaveState();
			
			// Update config
			JPDebug.AddBreadcrumb("API.Worlds: Trying to set up world " + worldID);

			// Wraps the caller's error callback so the error popup is always shown, with the
			// previous world as its fallback.
			Action<string> onConfigLoadErrorExt = (error) => {
				if (onConfigLoadError != null) onConfigLoadError(error);
				
				ShowWorldInitErrorPopup(error, currentWorldID);
			};
			
			// The callbacks are passed by position; the slots given null here get nothing from
			// this method.
			LifeCycle.LoadMetaGame(onConfigLoadErrorExt, null, null, onConfigLoadFinished, null, onWorldChangeFinished);
		}


		/// <summary> Opens the world hub, pushing the WorldHub scene </summary>
		/// 
		public static void ShowWorldHub() {
			// Holds one entry per configured world, followed by one locked placeholder.
			List<WorldConfig> worldConfigs = new List<WorldConfig>();

			// Get number of available worlds from config
			var config = ServiceLocator.Get<IConfigService>().GetConfig<WorldSceneConfig>();
			if (!config.HasValue) {
				// Let's hope this doesn't happen often
				return;
			}
			// World IDs are assumed to run from 1 to the number of map entries. With 3 entries,
			// worlds 1 to 3 are listed and the placeholder gets index 4.
			int numberOfAvailableWorlds = config.Value.WorldScenesByID.Count;
            
			// Add a WorldConfig for each world up to our current maximum
			for (int i = 1; i < numberOfAvailableWorlds + 1; ++i)
			{
				worldConfigs.Add(new WorldConfig {
					Index = i,
					NameLocalKey = LocalizationHelper.WorldNameForId(i),
					IsUnlocked = IsWorldUnlocked(i)
				});
			}
			
			// Add an empty WorldConfig to represent upcoming worlds, if we've unlocked the max. one
			worldConfigs.Add(new WorldConfig {
				Index = numberOfAvailableWorlds + 1,
				NameLocalKey = string.Empty,
				IsUnlocked = false
			});
			
			WorldHubUIViewConfig viewConfig = new WorldHubUIViewConfig(worldConfigs);
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.WorldHub, viewConfig);
		}

		/// <summary> Get the name of a world scene using its world ID </summary>
		/// <param name="id"> World ID </param>
		public static string GetWorldSceneName(int id) {
			var worldSceneConfig = ServiceLocator.Get<IConfigService>().GetConfig<WorldSceneConfig>();
			if (worldSceneConfig.HasValue) {
				string sceneName = string.Empty;
				// Gives an empty string when the config is missing or the ID has no scene.
				if(worldSceneConfig.Value.WorldScenesByID.TryGetValue(id, out sceneName)) {
					return GetRawSceneName(sceneName);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Scene names may include an A/B test suffix (e.g. "World_19_8.1"). This will strip any additional
		/// characters and return the raw scene name (e.g. "World_19").
		/// </summary>
		public static string GetRawSceneName(string sceneNameWithABTestSuffix) {
			Match match = rexSceneFormat.Match(sceneNameWithABTestSuffix);
			// The first match anywhere in the name is returned. A name with no match, such as one
			// with "_0" after "World", is returned unchanged.
			return (match.Success) ? match.Value : sceneNameWithABTestSuffix;
		}

		/// <summary> Convenience function to get the current world's scene name </summary>
		public static string GetCurrentWorldSceneName() {
			int worldID = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
			string sceneName = GetWorldSceneName(worldID);
			JPDebug.Assert(!string.IsNullOrEmpty(sceneName), "API.MetaGame: Couldn't find scene name for " + worldID);
			return sceneName;
		}
		
		/// <summary>
		/// Returns the last world in the unbroken unlocked run starting at world 1, or 1 when the
		/// config is missing. If worlds 1 to 5 exist and 4 is locked, this gives 3 even when 5 is
		/// unlocked.
		/// </summary>
		public static int GetMaxWorldUnlocked() {
			// Get number of available worlds from config
			var config = ServiceLocator.Get<IConfigService>().GetConfig<WorldSceneConfig>();
			if (!config.HasValue) {
				// Let's hope this doesn't happen often
				return 1;
			}
			int numberOfAvailableWorlds = config.Value.WorldScenesByID.Count;
			
			// Find the next locked world and return the one before it. Returs the last world, if all are unlocked
			for (int i = 2; i <= numberOfAvailableWorlds; ++i)
			{
				if (!IsWorldUnlocked(i)) {
					return i-1;
				}
			}
			return numberOfAvailableWorlds;
		}

		/// <summary>
		/// Returns true if the given world is unlocked for the current player.
		/// Note: Worlds once considered unlocked (from a gameplay perspective) don't get re-locked if more of the
		/// previous world gets removed or carved off (e.g. granite marker etc.)
		/// </summary>
		/// <param name="id"> World ID </param>
		public static bool IsWorldUnlocked(int id) {
			// Every ID below 2 counts as unlocked, including zero and negative IDs.
			if (id < 2) {
				// First world is unlocked by default
				return true;
			}			
			if (id == ServiceLocator.Get<IMapService>().CurrentWorld.ID ||
			   (id - 1 == ServiceLocator.Get<IMapService>().CurrentWorld.ID &&
			    ServiceLocator.Get<IMapService>().CurrentWorld.IsCompleted)) {
				// Current world, or the one after a completed current world, and is therefore unlocked
				return true;
			}
			GeneralNodeState lastNodeInPreviousWorld;
			// Otherwise the world is unlocked only if the last level node of the previous world is
			// completed. If that world's layout can't be loaded, this gives false.
			return GetLastNodeStateInWorld(id - 1).TryGetValue(out lastNodeInPreviousWorld) && lastNodeInPreviousWorld.IsCompleted;
		}

		/// <summary> Get the last node state of the world with the given ID </summary>
		/// <param name="worldID"> World ID </param>
		private static Option<GeneralNodeState> GetLastNodeStateInWorld(int worldID) {
			NodePath nodeID;
			if (GetLastNodeID(worldID).TryGetValue(out nodeID)) {
				return ServiceLocator.Get<IPlayerStateService>().GetNodeState(nodeID.BranchName, nodeID.Index, MapNodeType.Level);
			}
			return Option.None;
		}
		
		/// <summary>
		/// Gets the last node ID of the world with the given ID. Unless null is returned, the source is guaranteed to be a valid ID.
		/// </summary>
		/// <param name="worldID"> World ID </param>
		private static Option<NodePath> GetLastNodeID(int worldID)
		{
			var worldConfig = ServiceLocator.Get<IConfigService>().GetWorldConfig(worldID);
			if (worldConfig.HasValue) {
				// Only the last area in config order is checked for the world's last node.
				AreaConfig[] areas = worldConfig.Value.Areas;
				if (areas != null && areas.Length > 0) {
					AreaConfig area = areas[areas.Length - 1];
					return LastNodeInLayoutID(worldConfig.Value.Name, area);
				}
			}
			return Option.None;
		}
        
		/// <summary>
		/// Gets the last node in branch ID of the world defined by configuration at the given ID and the given area.
		/// Assumes the nodes in an area are ordered.
		/// </summary>
		private static Option<NodePath> LastNodeInLayoutID(string worldName, AreaConfig area) {
			var filePath = area.NodeLayoutFilePath;
				
			// A null moduleConfig means loading failed. The error text is only logged.
			MapNodeLayoutConfig moduleConfig = null;
			string error = string.Empty;
			bool loadFromResources = true;
			if (loadFromResources)
			{
				error = LoadUtil.TryLoadAreaLayout(worldName, filePath, out moduleConfig);
			}
			else
			{
				try
				{
					moduleConfig = EditorLoadUtil.LoadAreaLayout(filePath);
				}
				catch (Exception ex)
				{
					error = ex.Message;
				}
			}

            if (moduleConfig == null) {
                JPDebug.LogWarning("API.Worlds", error);
                return Option.None;
            }

			// The last node is looked up on the branch of the area's root node button.
			return LastNodeInBranchID(worldName, moduleConfig.RootNodeButton.BranchName);
		}

		/// <summary> Shows an error popup with the given message </summary>
		/// <param name="error"> The popup's message body </param>
		/// <param name="fallbackToWorld"> If set to something other than -1, the game will switch to the world identified through this parameter when the popup is closed with the OK button </param>
		public static void ShowWorldInitErrorPopup(string error, int fallbackToWorld = -1) {
			JPDebug.LogWarning("API.Worlds", error);
			// The error text is shown only when cheats are allowed; otherwise the popup gets an
			// empty value.
			string messageDetails = JPEnvironment.Config.CanCheat ? error : string.Empty;
			var popupConfig = new InfoPopupConfig(JPLocalization.uiPopupNetErrorTitle,
			                                      JPLocalization.UiPopupNetErrorTextWithValue(messageDetails),
			                                      false,
			                                      JPLocalization.uiButtonLabelOk,
			                                      () => {
                IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();
                // Without an explicit fallback, the game steps back one world from the stored ID;
                // 5 becomes 4 and world 1 stays 1.
                if (fallbackToWorld == -1) {
                    int previousWorldID = playerStateService.LastPlayedWorldID;
                    fallbackToWorld = (previousWorldID > 1) ? previousWorldID - 1 : previousWorldID;
                }
                
                // NOTE: During debugging this has already popped the scene if it doesn't work. Thus Pop(true) with smash popup down.
                ServiceLocator.Get<ISceneLoadService>().Pop(true, () => {
                    // The stored ID is set before setup, so a repeated failure, which passes no
                    // fallback, steps back one more world each time.
                    playerStateService.LastPlayedWorldID = fallbackToWorld;
                    Init.SetupWorldOrTryReinitABS(fallbackToWorld, () => {
                        LifeCycle.LoadMetaGame(newError => ShowWorldInitErrorPopup(newError));
                    }, newError => ShowWorldInitErrorPopup(newError));
                });
			});
			popupConfig.ShowDebugUserInfo = true;
			popupConfig.ShowOnTopLayer = true;
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.InfoPopup, popupConfig);	
		}

		/// <summary> Gets the last node ID in the given branch of the world defined by configuration at the given ID </summary>
		private static Option<NodePath> LastNodeInBranchID(string worldName, string branchName) {
			MapBranchConfig branchConfig = null;
			string error = string.Empty;
			bool loadFromResources = true;
			if (loadFromResources)
			{
				error = LoadUtil.TryLoadBranch(worldName, branchName, out branchConfig);
			}
			else
			{
				try
				{
					branchConfig = EditorLoadUtil.LoadBranch(branchName);

				}
				catch (Exception ex)
				{
					error = ex.Message;
				}
			}

            if (branchConfig == null) {
                JPDebug.LogWarning("API.Worlds", error);
                return Option.None;
            }
            
			// The highest key in the branch is taken as the last node. An empty node map makes Max
			// throw InvalidOperationException.
			return new NodePath(branchName, branchConfig.MapNodeConfigsMap.Keys.Max());
		}

		/// <summary> Gets the ID of the world a node belongs to </summary>
		/// <param name="path"> Path to a certain node, excluding the `branch` portion. </param>
		/// <exception cref="ArgumentOutOfRangeException"> If called with an invalid node ID </exception>
		public static int GetWorldForNode(NodePath path) {
			// When the node exists in the currently loaded map, the last played world is returned
			// without searching.
			int result = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
			var node = ServiceLocator.Get<IMapService>().TryGetNodeModel(path.Area, path);
			if (node.HasValue) {
				return result;
			}
			
			// If no world contains the node, the result stays the last played world.
			Option<int> newResult = TryFindWorldIdForNode(path);
			if (newResult.HasValue) {
				result = newResult.Value;
			}
			
			return result;
		}
		
		/// <summary>
		/// Tries all worlds and layouts for the given node id. If its found it returns a wold id for it otherwise None is returned.
		/// </summary>
		/// <param name="path"> The path to the node in the world </param>
		public static Option<int> TryFindWorldIdForNode(NodePath path) {
			Option<int> result = Option.None;
			
			IConfigService configService = ServiceLocator.Get<IConfigService>();
			Option<WorldSceneConfig> maybeConfig = configService.GetConfig<WorldSceneConfig>();
			if (!maybeConfig.HasValue) {
				return result;
			}
			
			// The first matching world in the dictionary's enumeration order wins.
			foreach(var entry in maybeConfig.Value.WorldScenesByID) {
				int worldId = entry.Key;
				Option<AreaOverviewConfig> maybeWorldConfig = configService.GetWorldConfig(worldId);
				if (!maybeWorldConfig.HasValue || !WorldContainsNode(maybeWorldConfig.Value, path)) {
					continue;
				}
				
				// The ID comes from the world config, not from the dictionary key.
				result = new Option<int>(maybeWorldConfig.Value.ID);
				break;
			}
			
			return result;
		}
		
		/// <summary>
		/// True if any area layout holds the node ID. Layouts that fail to load are skipped.
		/// </summary>
		private static bool WorldContainsNode(AreaOverviewConfig worldConfig, NodePath path) {
			Option<int> result = Option.None;
			foreach (AreaConfig areaConfig in worldConfig.Areas) {
				MapNodeLayoutConfig moduleConfig = null;
				LoadUtil.TryLoadAreaLayout(worldConfig.Name, areaConfig.NodeLayoutFilePath, out moduleConfig);
				if (moduleConfig == null || !moduleConfig.NodesMap.ContainsKey(path.ToId())) {
					continue;
				}

				result = new Option<int>(worldConfig.ID);
			}
			
			return result.HasValue;
		}
	}
}
