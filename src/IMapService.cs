/*
 * Contract for the world map: areas, nodes, tiers, monuments, factories and resource cards. It
 * keeps a current selection of area, node and tier, set through SelectAreaModel, SelectNode,
 * SelectTier or SelectLevelAndTier. GetRewardsForSelectedTier and PrepareCurrentlySelectedLevel
 * work on that selection. Nodes are addressed by area id, branch name and index, and lookups that
 * may find nothing return an Option. Events report map state changes, finished level plays and
 * factory collections.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public interface IMapService : IService
    {
        event Action OnMapStateChange;
        event Action<string, int, LevelPlayOutcome> OnLevelPlayFinished;
        event Action<string, int> OnFactoryCollected;

        UILocatorHelper<ResourceType> UILocatorHelper { get; }

        List<AreaModel> GetAllAreas();
        List<AreaModel> GetAllUnlockedAreas();

        Option<NodeModel> TryGetLastWonLevel();

        Option<NodeModel> TryGetNodeModel(int areaId, NodePath nodePath);

        AreaModel SelectedAreaModel { get; }
        int SelectedAreaID { get; set; }

        NodeModel SelectedNode { get; }
        int SelectedTier { get; }

        WorldInfo CurrentWorld { get; }

        bool IsAnyFactoryBuilt { get; }

        bool IsLastNodeInBranch(NodeModel node);

        bool IsLastLevel(NodeModel node);

        void SelectLastUnlockedArea();

        NodeModel SelectLastUnlockedLevel();

        Option<NodeModel> TryGetNodeThatUnlocks(NodeModel node);

        Option<NodeModel> TryGetLastUnlockedLevel();

        Option<NodeModel> TryGetLastMonument();

        Option<NodePath> TryGetNodePathThatUnlocks(ResourceType resourceType);

        /// <summary>
        /// Rewards are a list per tier, so GetRewardsForAllTiers returns one inner list for each
        /// tier.
        /// </summary>
        List<Resource> GetRewardsForSelectedTier();
        List<Resource> GetRewardsForTier(int tier);
        List<List<Resource>> GetRewardsForAllTiers();

        void FinishSelectedLevel(LevelPlayOutcome outcome, int score);

        void BuildMonument(int areaID, string branchName, int index);

        void UnlockNodesFromMonument();

        void AwakeMonument(int areaID, string branchName, int index);

        void UseResourceCard(int areaID, string branchName, int index);

        void UnlockRootOfArea(int areaID);

        /// <summary>
        /// Takes the world config and the id of the area to select.
        /// </summary>
        void Init(AreaOverviewConfig worldConfig, int selectedAreaID);
        AreaModel GetAreaModel(int areaID);
        
        void SelectAreaModel(int areaID);

        Option<NodeModel> SelectNode(int areaID, string branchName, int index);

        void SelectTier(int selectedTier);

        /// <summary>
        /// The overload without selectedTier leaves the tier choice to the implementation.
        /// </summary>
        NodeModel SelectLevelAndTier(int areaID, string branchName, int index);

        NodeModel SelectLevelAndTier(int areaID, string branchName, int index, int selectedTier);

        void SelectAreaOfReadyToUnlockMonumentIfNeeded();

        void BuildFactory(int areaID, string branchName, int index);

        Resource CollectFromFactory(NodeModel node);

        Option<NodeModel> TryGetClosestFactoryToNode(NodeModel currentLevel);

        /// <summary>
        /// Each TryGetClosest method searches outward from a start node for a card, factory or
        /// level of a resource type. It returns an empty Option when nothing matches.
        /// </summary>
        Option<NodeModel> TryGetClosestResourceCardForType(NodeModel node, ResourceType type);
        Option<NodeModel> TryGetClosestFactoryForType(NodeModel startNode, ResourceType resourceType);
        Option<NodeModel> TryGetClosestLevelForType(NodeModel startNode, ResourceType resourceType);

        Option<NodeModel> TryGetClosestLevelForTypeWithLowestTier(NodeModel startNode, ResourceType resourceType, bool allAreas = false);

        Option<NodeModel> TryGetClosestLevelForMidCurrency(NodeModel startNode);

        void ClaimBoostNode(NodeModel node);

        void UpgradeFactory(NodeModel node);

        void PrepareCurrentlySelectedLevel();
        void EnsureSelectedLevelPrepared();

        void RefreshView();

        Option<LevelTierConfig> TryGetCurrentTierConfig();
    }
}
