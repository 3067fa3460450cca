/*
 * Contract for reading game configuration: levels, branches, layouts, worlds, tutorials, A/B test
 * groups and feature switches. Lookups by name or id return Option, so callers must handle the
 * case where nothing is found. CacheWorldConfigs loads the configs for one world id.
 * SwitchToPendingConfigs and FetchAndWait report their result as a bool.
 */
using System.Collections.Generic;
using Alsanor.Services.ConfigService;

namespace DorlaRia
{
    public interface IConfigService : IService
    {
        PreGameUIConfig CreatePreGameUIConfig(int shownLevelIndex, string branchName, int index, int selectedTier);
        LevelConfig SelectedLevelConfig { get; }

        string CurrentABTestGroups { get; }

        bool IsFeatureEnabled(Feature feature);

        IEnumerable<MapBranchConfig> AllCachedBranches { get; }
        IEnumerable<MapNodeLayoutConfig> AllCachedLayouts { get; }

        /// <summary>
        /// This name-based overload returns an Option and gives branchName and index defaults. The
        /// overload that takes a LevelDefinitionConfig returns the LevelConfig directly and
        /// requires both values.
        /// </summary>
        Option<LevelConfig> LoadLevelForDefinition(string levelDefinitionName, string branchName = "", int index = 0);

        LevelConfig LoadLevelForDefinition(LevelDefinitionConfig levelDefinitionConfig, string branchName, int index);

        Option<MapNodeLayoutConfig> GetAreaLayoutConfig(int areaID);

        Option<MapBranchConfig> GetBranchConfig(string branchName);

        Option<LevelDefinitionConfig> GetLevelDefinition(string levelDefinitionName);

        Option<AreaOverviewConfig> GetWorldConfig(int id);

        Option<AreaOverviewConfig> GetCurrentWorldConfig();

        Option<TutorialConfig> GetTutorialConfig(string tutorialName);

        Option<T> GetConfig<T>();

        string CacheWorldConfigs(int worldID);

        bool SwitchToPendingConfigs();

        void OverrideABTestPinning(string abTestPinning);

        List<SbsAbTestConfig> GetABTests();

        bool FetchAndWait();

        VersionCheckResult CheckVersion();
    }
}
