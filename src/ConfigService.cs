using System;
using System.Collections.Generic;
using Alsanor.Services.ConfigService;

namespace DorlaRia
{
    /// <summary>
    /// The game's configs. The global configs come from the SBS config service through
    /// RemoteConfigServiceHandler: the current set serves GetConfig, and a fetched set waits until
    /// SwitchToPendingConfigs. The world data (overview, area layouts, branches) is cached for one
    /// world by CacheWorldConfigs; level definitions, obstacles and tutorials are read on demand
    /// through LoadUtil (asset bundles first, then Resources) and kept until the next world is
    /// cached. The override configs replace single map nodes, level definitions and obstacle sets.
    /// </summary>
    public class ConfigService : AbstractService, IConfigService
    {
        private static bool _configVersionLoaded;
        private static Versioning.Version _configVersion;

        /// <summary>
        /// The version of the configs shipped with the app (Resources "Configs/Version"). Read once;
        /// a missing or bad file gives 0.0.0.
        /// </summary>
        public static Versioning.Version ConfigVersion
        {
            get
            {
                if (!_configVersionLoaded)
                {
                    _configVersion = Versioning.Version.Load();
                    _configVersionLoaded = true;
                }
                return _configVersion;
            }
        }

        private RemoteConfigServiceHandler _remoteConfigs;

        private int _cachedWorldID = -1;
        private AreaOverviewConfig _cachedWorldConfig;
        private readonly Dictionary<int, MapNodeLayoutConfig> _layoutsByAreaID = new Dictionary<int, MapNodeLayoutConfig>();
        private readonly Dictionary<string, MapBranchConfig> _branchesByName = new Dictionary<string, MapBranchConfig>();
        private readonly Dictionary<string, LevelDefinitionConfig> _levelDefinitionsByName = new Dictionary<string, LevelDefinitionConfig>();
        private readonly Dictionary<string, TutorialConfig> _tutorialsByName = new Dictionary<string, TutorialConfig>();

        /// <summary>
        /// The level config built by the last LoadLevelForDefinition call.
        /// </summary>
        public LevelConfig SelectedLevelConfig { get; private set; }

        public override void Start()
        {
            ClearWorldCache();
            SelectedLevelConfig = null;
            _remoteConfigs = new RemoteConfigServiceHandler();
        }

        public override void Cleanup(bool triggeredManually)
        {
            if (_remoteConfigs != null)
            {
                _remoteConfigs.Cleanup();
                _remoteConfigs = null;
            }
            ClearWorldCache();
            SelectedLevelConfig = null;
        }

        #region Global configs

        public virtual string CurrentABTestGroups
        {
            get { return _remoteConfigs.CurrentABTestGroups; }
        }

        public virtual Option<T> GetConfig<T>()
        {
            return _remoteConfigs.GetConfig<T>();
        }

        public virtual bool SwitchToPendingConfigs()
        {
            return _remoteConfigs.SwitchToPendingConfigs();
        }

        public virtual void OverrideABTestPinning(string abTestPinning)
        {
            _remoteConfigs.OverrideABTestPinning(abTestPinning);
        }

        public virtual List<SbsAbTestConfig> GetABTests()
        {
            return _remoteConfigs.GetABTests();
        }

        public virtual bool FetchAndWait()
        {
            return _remoteConfigs.FetchAndWait();
        }

        /// <summary>
        /// Features missing from FeatureConfig, or a missing FeatureConfig, count as disabled.
        /// </summary>
        public bool IsFeatureEnabled(Feature feature)
        {
            Option<FeatureConfig> featureConfig = GetConfig<FeatureConfig>();
            return featureConfig.HasValue && featureConfig.Value.IsEnabled(feature);
        }

        /// <summary>
        /// Compares the app's version (Configs/Version) with GameConfig: below MinClientVersion an
        /// update is forced, below LatestClientVersion one is offered. A version that is not set is
        /// not checked; one that can't be parsed is logged and not checked.
        /// </summary>
        public VersionCheckResult CheckVersion()
        {
            Option<GameConfig> gameConfig = GetConfig<GameConfig>();
            if (!gameConfig.HasValue)
            {
                JPDebug.LogWarning("ConfigService", "No GameConfig to check the client version against.");
                return VersionCheckResult.None;
            }

            Versioning.Version clientVersion = ConfigVersion;
            if (IsLowerThan(clientVersion, gameConfig.Value.MinClientVersion))
            {
                return VersionCheckResult.ForcedUpdateNeeded;
            }
            if (IsLowerThan(clientVersion, gameConfig.Value.LatestClientVersion))
            {
                return VersionCheckResult.SoftUpdatePossible;
            }
            return VersionCheckResult.None;
        }

        private static bool IsLowerThan(Versioning.Version version, string otherVersion)
        {
            if (string.IsNullOrEmpty(otherVersion))
            {
                return false;
            }

            try
            {
                return version.IsLowerThan(Versioning.Version.GetVersionFromString(otherVersion));
            }
            catch (ArgumentException e)
            {
                JPDebug.LogWarning("ConfigService", e.Message);
                return false;
            }
        }

        #endregion

        #region World data

        public IEnumerable<MapBranchConfig> AllCachedBranches
        {
            get { return _branchesByName.Values; }
        }

        public IEnumerable<MapNodeLayoutConfig> AllCachedLayouts
        {
            get { return _layoutsByAreaID.Values; }
        }

        /// <summary>
        /// Replaces the cached world with the given one: its overview, every area layout and every
        /// branch the layouts name. Returns an empty string on success, else the error; after an
        /// error no world is cached.
        /// </summary>
        public string CacheWorldConfigs(int worldID)
        {
            ClearWorldCache();

            AreaOverviewConfig worldConfig;
            string error = TryLoadWorldConfig(worldID, out worldConfig);
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            foreach (AreaConfig area in worldConfig.Areas)
            {
                MapNodeLayoutConfig layout;
                error = LoadUtil.TryLoadAreaLayout(worldConfig.Name, area.NodeLayoutFilePath, out layout);
                if (!string.IsNullOrEmpty(error) || layout == null)
                {
                    ClearWorldCache();
                    return string.Format("ConfigService: Couldn't load layout {0} of area {1}: {2}", area.NodeLayoutFilePath, area.ID, error);
                }
                _layoutsByAreaID[area.ID] = layout;

                error = TryCacheBranch(worldConfig.Name, layout.RootNodeButton.BranchName);
                foreach (MapNodeButtonConfig node in layout.NodesMap.Values)
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        break;
                    }
                    error = TryCacheBranch(worldConfig.Name, node.BranchName);
                }
                if (!string.IsNullOrEmpty(error))
                {
                    ClearWorldCache();
                    return error;
                }
            }

            _cachedWorldID = worldID;
            _cachedWorldConfig = worldConfig;
            return string.Empty;
        }

        public Option<AreaOverviewConfig> GetCurrentWorldConfig()
        {
            return Option.Create(_cachedWorldConfig);
        }

        /// <summary>
        /// The cached world is served from the cache; any other world is read anew and not cached.
        /// </summary>
        public Option<AreaOverviewConfig> GetWorldConfig(int id)
        {
            if (_cachedWorldConfig != null && id == _cachedWorldID)
            {
                return _cachedWorldConfig;
            }

            AreaOverviewConfig worldConfig;
            string error = TryLoadWorldConfig(id, out worldConfig);
            if (!string.IsNullOrEmpty(error))
            {
                JPDebug.LogWarning("ConfigService", error);
                return Option.None;
            }
            return worldConfig;
        }

        public Option<MapNodeLayoutConfig> GetAreaLayoutConfig(int areaID)
        {
            MapNodeLayoutConfig layout;
            if (_layoutsByAreaID.TryGetValue(areaID, out layout))
            {
                return layout;
            }
            return Option.None;
        }

        /// <summary>
        /// A branch the cached world did not name is read from the current world and cached too.
        /// </summary>
        public Option<MapBranchConfig> GetBranchConfig(string branchName)
        {
            MapBranchConfig branch;
            if (!_branchesByName.TryGetValue(branchName, out branch))
            {
                string error = TryCacheBranch(CurrentWorldName, branchName);
                if (!string.IsNullOrEmpty(error))
                {
                    JPDebug.LogWarning("ConfigService", error);
                    return Option.None;
                }
                branch = _branchesByName[branchName];
            }
            return branch;
        }

        /// <summary>
        /// The world's file name is its scene name from WorldSceneConfig in lower case, as the
        /// world's asset bundles are named.
        /// </summary>
        private string TryLoadWorldConfig(int worldID, out AreaOverviewConfig worldConfig)
        {
            worldConfig = null;

            Option<WorldSceneConfig> worldSceneConfig = GetConfig<WorldSceneConfig>();
            string worldName;
            if (!worldSceneConfig.HasValue || worldSceneConfig.Value.WorldScenesByID == null ||
                !worldSceneConfig.Value.WorldScenesByID.TryGetValue(worldID, out worldName))
            {
                return string.Format("ConfigService: No world scene for world {0}", worldID);
            }

            string error = LoadUtil.TryLoadAreaOverview(worldName.ToLower(), out worldConfig);
            if (!string.IsNullOrEmpty(error) || worldConfig == null)
            {
                worldConfig = null;
                return string.Format("ConfigService: Couldn't load overview of world {0}: {1}", worldID, error);
            }
            return string.Empty;
        }

        private string TryCacheBranch(string worldName, string branchName)
        {
            if (_branchesByName.ContainsKey(branchName))
            {
                return string.Empty;
            }

            MapBranchConfig branch;
            string error = LoadUtil.TryLoadBranch(worldName, branchName, out branch);
            if (!string.IsNullOrEmpty(error) || branch == null)
            {
                return string.Format("ConfigService: Couldn't load branch {0}: {1}", branchName, error);
            }

            ApplyMapNodeOverrides(branchName, branch);
            _branchesByName[branchName] = branch;
            return string.Empty;
        }

        /// <summary>
        /// MapNodeOverrides is keyed by node id ("branch_index"); each entry replaces that node's
        /// config in its branch.
        /// </summary>
        private void ApplyMapNodeOverrides(string branchName, MapBranchConfig branch)
        {
            Option<MapNodeOverrideConfig> overrideConfig = GetConfig<MapNodeOverrideConfig>();
            if (!overrideConfig.HasValue || overrideConfig.Value.MapNodeOverrides == null)
            {
                return;
            }

            foreach (KeyValuePair<string, MapNodeConfig> entry in overrideConfig.Value.MapNodeOverrides)
            {
                NodePath path = NodePath.PathNameToNode(entry.Key);
                if (path.BranchName == branchName)
                {
                    branch.MapNodeConfigsMap[path.Index] = entry.Value;
                }
            }
        }

        private string CurrentWorldName
        {
            get { return _cachedWorldConfig != null ? _cachedWorldConfig.Name : string.Empty; }
        }

        private void ClearWorldCache()
        {
            _cachedWorldID = -1;
            _cachedWorldConfig = null;
            _layoutsByAreaID.Clear();
            _branchesByName.Clear();
            _levelDefinitionsByName.Clear();
            _tutorialsByName.Clear();
        }

        #endregion

        #region Levels

        /// <summary>
        /// An entry of LevelDefOverrideConfig under the same name replaces the definition.
        /// </summary>
        public Option<LevelDefinitionConfig> GetLevelDefinition(string levelDefinitionName)
        {
            LevelDefinitionConfig definition;
            if (_levelDefinitionsByName.TryGetValue(levelDefinitionName, out definition))
            {
                return definition;
            }

            Option<LevelDefOverrideConfig> overrideConfig = GetConfig<LevelDefOverrideConfig>();
            if (overrideConfig.HasValue && overrideConfig.Value.LevelDefOverrides != null &&
                overrideConfig.Value.LevelDefOverrides.TryGetValue(levelDefinitionName, out definition))
            {
                _levelDefinitionsByName[levelDefinitionName] = definition;
                return definition;
            }

            string error = LoadUtil.TryLoadLevelDefinition(CurrentWorldName, levelDefinitionName, out definition);
            if (!string.IsNullOrEmpty(error) || definition == null)
            {
                JPDebug.LogWarning("ConfigService", string.Format("Couldn't load level definition {0}: {1}", levelDefinitionName, error));
                return Option.None;
            }

            _levelDefinitionsByName[levelDefinitionName] = definition;
            return definition;
        }

        public Option<LevelConfig> LoadLevelForDefinition(string levelDefinitionName, string branchName = "", int index = 0)
        {
            LevelDefinitionConfig definition;
            if (!GetLevelDefinition(levelDefinitionName).TryGetValue(out definition))
            {
                return Option.None;
            }
            return LoadLevelForDefinition(definition, branchName, index);
        }

        /// <summary>
        /// Builds the level from its definition with its obstacles and tutorial, and makes it the
        /// selected level.
        /// </summary>
        public LevelConfig LoadLevelForDefinition(LevelDefinitionConfig levelDefinitionConfig, string branchName, int index)
        {
            TutorialConfig tutorialConfig = null;
            if (!string.IsNullOrEmpty(levelDefinitionConfig.TutorialName))
            {
                GetTutorialConfig(levelDefinitionConfig.TutorialName).TryGetValue(out tutorialConfig);
            }

            SelectedLevelConfig = new LevelConfig
            {
                LevelName = levelDefinitionConfig.LevelName,
                BranchName = branchName,
                Index = index,
                LevelBackground = levelDefinitionConfig.Background,
                LevelBoundary = levelDefinitionConfig.LevelBoundary,
                LevelObstacles = LoadObstacles(levelDefinitionConfig.Obstacles),
                TutorialConfig = tutorialConfig,
                DropsDefinitionConfig = levelDefinitionConfig.DropsDefinitionConfig,
                LevelObjectives = levelDefinitionConfig.Objectives
            };
            return SelectedLevelConfig;
        }

        /// <summary>
        /// No obstacle file gives no obstacles. An entry of LevelObstacleOverrideConfig under the
        /// file's name replaces the file.
        /// </summary>
        private PuzzlePieceConfig[] LoadObstacles(string obstacleFileName)
        {
            if (string.IsNullOrEmpty(obstacleFileName))
            {
                return new PuzzlePieceConfig[0];
            }

            ObstacleConfig obstacleConfig;
            Option<LevelObstacleOverrideConfig> overrideConfig = GetConfig<LevelObstacleOverrideConfig>();
            if (!overrideConfig.HasValue || overrideConfig.Value.LevelObstacleOverrides == null ||
                !overrideConfig.Value.LevelObstacleOverrides.TryGetValue(obstacleFileName, out obstacleConfig))
            {
                string error = LoadUtil.TryLoadObstacle(CurrentWorldName, obstacleFileName, out obstacleConfig);
                if (!string.IsNullOrEmpty(error) || obstacleConfig == null)
                {
                    JPDebug.LogWarning("ConfigService", string.Format("Couldn't load obstacles {0}: {1}", obstacleFileName, error));
                    return new PuzzlePieceConfig[0];
                }
            }

            return obstacleConfig.Obstacles ?? new PuzzlePieceConfig[0];
        }

        public Option<TutorialConfig> GetTutorialConfig(string tutorialName)
        {
            TutorialConfig tutorialConfig;
            if (_tutorialsByName.TryGetValue(tutorialName, out tutorialConfig))
            {
                return tutorialConfig;
            }

            string error = LoadUtil.TryLoadTutorial(CurrentWorldName, tutorialName, out tutorialConfig);
            if (!string.IsNullOrEmpty(error) || tutorialConfig == null)
            {
                JPDebug.LogWarning("ConfigService", string.Format("Couldn't load tutorial {0}: {1}", tutorialName, error));
                return Option.None;
            }

            _tutorialsByName[tutorialName] = tutorialConfig;
            return tutorialConfig;
        }

        /// <summary>
        /// The pre-level screen's data: the node's config and, per tier, the objectives of the
        /// tier's first stage (null for a tier whose definition can't be read). The area is the
        /// map's selected one.
        /// </summary>
        public PreGameUIConfig CreatePreGameUIConfig(int shownLevelIndex, string branchName, int index, int selectedTier)
        {
            Option<MapBranchConfig> branch = GetBranchConfig(branchName);
            if (!branch.HasValue)
            {
                throw new ConfigException(string.Format("ConfigService: No branch {0} for the pre-game screen", branchName));
            }
            MapNodeConfig nodeConfig = branch.Value.MapNodeConfigsMap[index];

            List<ObjectiveConfig[]> objectivesByTier = new List<ObjectiveConfig[]>();
            for (int tier = 1; tier <= nodeConfig.LevelNode.tiersCount; tier++)
            {
                ObjectiveConfig[] objectives = null;
                LevelTierConfig tierConfig;
                LevelDefinitionConfig definition;
                if (nodeConfig.LevelNode.TryGetTierConfig(tier).TryGetValue(out tierConfig) &&
                    GetLevelDefinition(tierConfig.GetLevelDefinitionForStage(1)).TryGetValue(out definition))
                {
                    objectives = definition.Objectives;
                }
                objectivesByTier.Add(objectives);
            }

            int areaID = ServiceLocator.Get<IMapService>().SelectedAreaID;
            return new PreGameUIConfig(shownLevelIndex, areaID, nodeConfig, selectedTier, objectivesByTier);
        }

        #endregion
    }
}
