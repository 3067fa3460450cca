/*
 * Holds one world's areas keyed by area ID and answers navigation and search queries over their
 * nodes. The areas are built from area configs and layout configs when the world is constructed.
 * Construction passes a running node number from one area to the next and records, for each soft
 * currency, the first node found that unlocks it. Most queries look up an area by ID and hand
 * branch-and-index lookups to its node container. The closest-node searches take the unlocked
 * areas, order them by area-ID distance from a start node and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaRia.API;
using JetBrains.Annotations;


namespace DorlaRia
{
    public class WorldModel
    {
        #region Public
        public readonly int ID;
        public readonly string Name;

        /// <summary>
        /// Filled by CacheAreas or AddArea; every lookup and search below reads it.
        /// </summary>
        private readonly Dictionary<int, AreaModel> _areasByID = new Dictionary<int, AreaModel>();
        /// <summary>
        /// For each soft currency, the path of the first node that unlocks it, taken from the
        /// earliest area that has one.
        /// </summary>
        private readonly Dictionary<ResourceType, NodePath> _softCurrencyUnlocksByType = new Dictionary<ResourceType, NodePath>();

        public WorldModel(int id, string name, AreaConfig[] areas)
        {
            ID = id;
            Name = name;

            // Every area's layout config must be loadable from the config service at this point,
            // because a missing one throws ConfigException.
            CacheAreas(id, areas);
        }

        [NotNull, Pure]
        public static WorldModel Create([NotNull] AreaOverviewConfig worldConfig)
        {
            return new WorldModel(worldConfig.ID, worldConfig.Name, worldConfig.Areas);
        }

        public void Clear()
        {
            _areasByID.Clear();
            _softCurrencyUnlocksByType.Clear();
        }

        public void AddArea(int id, AreaModel areaModel)
        {
            // Dictionary.Add throws ArgumentException on an ID that is already present, and the
            // soft-currency cache is not updated here.
            _areasByID.Add(id, areaModel);
        }

        [NotNull, Pure]
        public Option<AreaModel> GetAreaModel(int id)
        {
            AreaModel area;
            if (_areasByID.TryGetValue(id, out area))
                return area;

            return Option.None;
        }

        [System.Diagnostics.Contracts.Pure]
        public bool IsAnyFactoryBuilt
        {
            get
            {
                if (_areasByID == null)
                    return false;
                foreach (var area in _areasByID.Values)
                {
                    if (area.Nodes.HasFactoryBuilt)
                        return true;
                }
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                // Completion is read from the highest-ID area only; with no areas, Max throws
                // InvalidOperationException.
                var higgestAreaID = _areasByID.Keys.Max();
                if (_areasByID.TryGetValue(higgestAreaID, out var area))
                {
                    return area.IsCompleted;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsAreaUnlocked(int areaID)
        {
            // Unknown IDs give false, and a known area without a root node throws ConfigException;
            // GetAllUnlockedAreas can throw the same way.
            if (_areasByID.TryGetValue(areaID, out var area))
            {
                var root = area.RootNode;
                if (root.HasValue)
                    return root.Value.State.InteractionState == InteractionState.Unlocked;

                throw new ConfigException($"MapCache: Area {areaID} has no root node.");
            }

            return false;
        }

        [Pure]
        public Option<NodeModel> TryGetLastMonument()
        {
            // Uses the highest-ID area whether or not it is unlocked.
            var heighestAreaId = _areasByID.Keys.Max();
            if (_areasByID.TryGetValue(heighestAreaId, out var area))
            {
                return area.LastMonument;
            }

            return Option.None;
        }


        /// <summary>
        /// Walks down from the last unlocked area's ID until some area has a won level or an ID has
        /// no area. Example: area 3 has no won level and area 2 has one, so idToCheck goes from 3
        /// to 2 and area 2's node is returned. If areas 3, 2 and 1 all lack one, the lookup of ID 0
        /// fails and None is returned.
        /// </summary>
        [Pure]
        public Option<NodeModel> TryGetLastWonLevel()
        {
            var lastUnlockedArea = GetLastUnlockedArea();
            if (!lastUnlockedArea.HasValue)
                return Option.None;

            Option<NodeModel> result = Option<NodeModel>.None;
            var idToCheck = lastUnlockedArea.Value.ID;
            while (lastUnlockedArea.HasValue && !result.HasValue)
            {
                result = lastUnlockedArea.Value.LastWonLevel;
                if (!result.HasValue)
                    idToCheck--;
                // After a hit idToCheck stays the same, so this fetches the same area again and
                // the loop stops on the result.
                lastUnlockedArea = GetAreaModel(idToCheck);
            }
            return result;
        }

        [Pure]
        public Option<NodeModel> TryGetNodeModel(int areaId, string branchName, int index)
        {
            var area = GetAreaModel(areaId);
            if (area.HasValue)
            {
                return area.Value.Nodes.Get(branchName, index);
            }

            return Option.None;
        }

        [Pure]
        public bool IsLastNodeInBranch(NodeModel currentNode)
        {
            var areaModel = GetAreaModel(currentNode.AreaID);
            if (!areaModel.HasValue)
                return false;

            // A node is last when its branch has nothing at Index + 1; a node whose area is
            // unknown gives false.
            return !areaModel.Value.Nodes.Has(currentNode.BranchName, currentNode.Index + 1);
        }

        public bool IsLastArea(NodeModel currentNode)
        {
            // Compares the area count with the node's area ID, which matches the last area when
            // IDs run 1..N; for example, five areas and AreaID 5 give true.
            return _areasByID.Count == currentNode.AreaID;
        }

        [Pure]
        public Option<NodeModel> GetNextNode(NodeModel currentNode)
        {
            Option<NodeModel> nextNode;
            var areaModel = GetAreaModel(currentNode.AreaID);
            if (!areaModel.HasValue)
            {
                return Option.None;
            }
            else
            {
                var val = areaModel.Value;
                nextNode = val.Nodes.Get(currentNode.BranchName, currentNode.Index + 1);
            }

            if (nextNode.HasValue)
                return nextNode;

            // Only a monument at the end of its branch carries on, to the root of the area whose
            // ID is one higher; other branch-end nodes give None.
            if (currentNode.NodeConfig.Type == MapNodeType.Monument)
            {
                return TryGetFirstNodeInArea(currentNode.AreaID + 1);
            }
            return Option.None;
        }

        public Option<NodePath> GetNodeThatUnlocks(ResourceType resourceType)
        {
            NodePath value;
            // Reads the cache built in CacheAreas; a currency that no area unlocks gives None.
            if (_softCurrencyUnlocksByType.TryGetValue(resourceType, out value))
                return value;

            return Option.None;
        }

        [Pure]
        public Option<NodeModel> GetNodeThatUnlocks(NodeModel currentNode)
        {
            var areaModel = GetAreaModel(currentNode.AreaID);
            if (!areaModel.HasValue)
                return Option.None;

            // Factories, resource cards and boosts go through the non-blocking rule, and monuments
            // always use their branch predecessor; every other node type gives None.
            switch (currentNode.NodeConfig.Type)
            {
                case MapNodeType.Factory:
                case MapNodeType.ResourceCard:
                case MapNodeType.Boost:
                    return GetNodeThatUnlocksNonBlockingBuilding(currentNode, areaModel.Value);

                case MapNodeType.Monument:
                    return GetNodeThatUnlocksMonument(currentNode, areaModel.Value);

                default:
                    return Option.None;
            }
        }

        public Option<NodeModel> TryGetClosestFactoryToNode(NodeModel nodeModel)
        {
            var areaModel = GetAreaModel(nodeModel.AreaID);
            if (!areaModel.HasValue)
                return Option.None;
            var am = areaModel.Value;

            // Returns the first factory, in container order, that shares the node's sub-area
            // index; this can be the node itself.
            foreach (var node in am.Nodes)
            {
                if (node.NodeConfig.Type == MapNodeType.Factory && nodeModel.SubAreaIndex == node.SubAreaIndex)
                {
                    return new Option<NodeModel>(node);
                }
            }
            return Option.None;
        }

        [Pure]
        public List<AreaModel> GetAllUnlockedAreas()
        {
            var list = new List<AreaModel>();

            // Areas keep the dictionary's enumeration order.
            foreach (var area in _areasByID)
            {
                if (IsAreaUnlocked(area.Key))
                    list.Add(area.Value);
            }

            return list;
        }

        public Option<AreaModel> GetLastUnlockedArea()
        {
            // The predicate repeats the unlock check GetAllUnlockedAreas already applied, so this
            // takes that list's last element; an empty list yields null and then None.
            var lastArea = GetAllUnlockedAreas().LastOrDefault(
                area =>
                {
                    Option<NodeModel> areaRootModel = area.RootNode;
                    return areaRootModel.HasValue && area.RootNode.Value.State.InteractionState ==InteractionState.Unlocked;
                });
            if (lastArea != null)
                return lastArea;
            return Option.None;
        }

        public List<AreaModel> GetAllAreas()
        {
            // Returns a copy, so callers can change the list without touching the cache.
            return new List<AreaModel>(_areasByID.Values);
        }

        [Pure]
        public Option<NodeModel> TryGetClosestResourceCardForType(NodeModel startNode, ResourceType resourceType)
        {
            var unlockedAreas = GetAllUnlockedAreas();
            unlockedAreas = SortAreaByDistance(startNode, unlockedAreas);
            foreach (var area in unlockedAreas)
            {
                foreach (NodeModel node in area.Nodes)
                {
                    if (node.NodeConfig.Type != MapNodeType.ResourceCard)
                        continue;
                    if (node.State == null || node.State.ResourceCardState == null)
                        continue;

                    bool PredicateFunc(Resource resource) => resource.type == resourceType;

                    // A card matches when its TimeUntilCanBuyCard is negative and it supplies the
                    // requested resource type; the first match in the nearest area wins.
                    if (node.TimeUntilCanBuyCard() < 0 && node.NodeConfig.resourceCardNode.suppliedResources.Any(PredicateFunc))
                    {
                        return new Option<NodeModel>(node);
                    }
                }
            }
            return Option.None;
        }

        [Pure]
        public Option<NodeModel> TryGetClosestFactoryForType(NodeModel startNode, ResourceType resourceType)
        {
            var unlockedAreas = GetAllUnlockedAreas();
            unlockedAreas = SortAreaByDistance(startNode, unlockedAreas);
            foreach (var areaModel in unlockedAreas)
            {
                // get all unlocked/unfinished factories with the right resourceType
                foreach (NodeModel node in areaModel.Nodes)
                {
                    if (node.NodeConfig.Type != MapNodeType.Factory)
                        continue;

                    // Built factories that are not collectable are skipped; unbuilt factories and
                    // collectable ones can still match.
                    if (node.IsFactoryBuilt && !node.IsFactoryCollectable)
                    {
                        continue;
                    }

                    if (node.NodeConfig.Type == MapNodeType.Factory && node.NodeConfig.factoryNode.resourceType == resourceType)
                    {
                        return new Option<NodeModel>(node);
                    }
                }
            }

            return Option.None;
        }

        [Pure]
        public Option<NodeModel> TryGetClosestLevelForType(NodeModel startNode, ResourceType resourceType)
        {
            var unlockedAreas = GetAllUnlockedAreas();
            unlockedAreas = SortAreaByDistance(startNode, unlockedAreas);
            foreach (var areaModel in unlockedAreas)
            {
                foreach (NodeModel node in areaModel.Nodes)
                {
                    // Uses the default offset of 1, so only the tier right after the last finished
                    // one is checked.
                    if (TierIsUnfinishedLevelWithReward(node, resourceType))
                    {
                        return new Option<NodeModel>(node);
                    }
                }
            }
            return Option.None;
        }

        [Pure]
        public Option<NodeModel> TryGetClosestLevelForTypeWithLowestTier(NodeModel startNode, ResourceType resourceType, bool allAreas = false)
        {
            List<AreaModel> areas;
            // Without allAreas, only the start node's own area is searched.
            if (allAreas)
            {
                areas = GetAllUnlockedAreas();
                areas = SortAreaByDistance(startNode, areas);
            }
            else
            {
                areas = new List<AreaModel>(GetAreaModel(startNode.AreaID));
            }
         
            foreach (var areaModel in areas)
            {
                List<NodeModel> sortedLevels = SortLevelsByUnlockedTiers(areaModel.Nodes);

                // Within an area, levels are tried from least to most progressed, first at offset
                // 1 for all levels and then at offset 2. Example: level A has 0 tiers finished and
                // level B has 1. Offset 1 checks A's tier 1 and then B's tier 2, and after that
                // offset 2 checks A's tier 2 and then B's tier 3.
                for (int tier = 1; tier < 3; tier++)
                {
                    foreach (NodeModel node in sortedLevels)
                    {
                        if (TierIsUnfinishedLevelWithReward(node, resourceType, tier))
                        {
                            return new Option<NodeModel>(node);
                        }
                    }
                }
            }
            return Option.None;
        }

        /// <summary>
        /// Matches only levels that have state, are not fully finished, and whose target tier
        /// rewards the given type. The target tier is LastTierFinished + tierOffset, capped at
        /// tiersCount. Example: with 1 of 3 tiers finished, offset 2 reads tier 3; with 2 of 3
        /// finished, offset 2 is also capped to tier 3.
        /// </summary>
        private bool TierIsUnfinishedLevelWithReward(NodeModel node, ResourceType reward, int tierOffset = 1)
        {
            if (node.NodeConfig.Type != MapNodeType.Level)
                return false;
            if (node.State == null || node.State.LevelState == null)
                return false;

            int maxTier = node.NodeConfig.LevelNode.tiersCount;
            if (node.State.LevelState.LastTierFinished == maxTier)
                return false;

            var tierOption = node.NodeConfig.LevelNode.TryGetTierConfig(Math.Min(node.State.LevelState.LastTierFinished + tierOffset, node.NodeConfig.LevelNode.tiersCount));
            if (!tierOption.HasValue)
                return false;
            var tier = tierOption.Value;

            if (node.NodeConfig.Type == MapNodeType.Level && tier.Rewards.Any(resource => resource.type == reward))
            {
                return true;
            }
            return false;
        }

        private List<NodeModel> SortLevelsByUnlockedTiers(NodeModelContainer nodeModelContainer)
        {
            // Keeps only levels that have a level state, ordered by tiers finished in ascending
            // order; orderby is stable, so ties keep container order.
            var query = from i in nodeModelContainer
                        where i.NodeConfig.Type == MapNodeType.Level && i.State != null && i.State.LevelState != null
                        orderby i.State.LevelState.LastTierFinished  
                        select i;
            return query.ToList();
        }

        /// <summary>
        /// Searches the start area's unlocked and unfinished levels from least to most progressed.
        /// It returns the first level where any tier above the one last finished rewards
        /// MidCurrency, checking tiers 1, 2 and 3 in that order and skipping a missing tier 2 or 3.
        /// </summary>
        [Pure]
        [Obsolete("Use TryGetClosestLevelForTypeWithLowestTier instead.")]
#pragma warning disable 618
        public Option<NodeModel> TryGetClosestLevelForMidCurrency(NodeModel startNode)
#pragma warning restore 618
        {
            var areaModel = GetAreaModel(startNode.AreaID);
            if (areaModel.HasValue)
            {
                List<NodeModel> sortedLevels = SortLevelsByUnlockedTiers(areaModel.Value.Nodes);
                foreach (NodeModel node in sortedLevels)
                {
                    if (node.NodeConfig.Type != MapNodeType.Level)
                        continue;
                    if (node.State.InteractionState != InteractionState.Unlocked)
                        continue;

                    LevelNodeConfig levelConfig = node.NodeConfig.LevelNode;

                    if (levelConfig == null || node.State.LevelState == null)
                        continue;

                    int maxTier = levelConfig.tiersCount;
                    int currentTier = node.State.LevelState.LastTierFinished;
                    if (currentTier == maxTier)
                        continue;

                    if (currentTier < 1 )
                    {
                        if (levelConfig.Tier1.Rewards.Any(resource => resource.type == ResourceType.MidCurrency))
                        {
                            return new Option<NodeModel>(node);
                        }
                    }
                    if (currentTier < 2 && levelConfig.Tier2 != null)
                    {
                        if (levelConfig.Tier2.Rewards.Any(resource => resource.type == ResourceType.MidCurrency))
                        {
                            return new Option<NodeModel>(node);
                        }
                    }
                    if (currentTier < 3 && levelConfig.Tier3 != null)
                    {
                        if (levelConfig.Tier3.Rewards.Any(resource => resource.type == ResourceType.MidCurrency))
                        {
                            return new Option<NodeModel>(node);
                        }
                    }
                }
            }
            return Option.None;
        }

        /// <summary>
        /// Orders areas by the absolute difference between the start node's area ID and the area ID
        /// of each area's first node, and ties keep input order. Example: starting in area 3 with
        /// areas 1, 2 and 4 gives distances 2, 1 and 1, so the order is 2, 4, 1. An area with no
        /// nodes makes First throw.
        /// </summary>
        private List<AreaModel> SortAreaByDistance(NodeModel node, List<AreaModel> areaList)
        {
            var query = from i in areaList
                orderby Math.Abs(node.AreaID - i.Nodes.First().AreaID)
                select i;
        
            return query.ToList();
        }

        #endregion

        #region Private

        private void CacheAreas(int worldId, AreaConfig[] areas)
        {
            _areasByID.Clear();
            _softCurrencyUnlocksByType.Clear();

            // Node numbering starts at 1, and each later area starts at the previous area's
            // LastLevelShownIndex + 1, following the array order.
            var firstNodeId = 1;
            var softCurrencies = SoftCurrency.GetAllSoftCurrenciesForWorld(worldId);

            foreach (var areaConfig in areas)
            {
                var layoutConfig = ServiceLocator.Get<IConfigService>().GetAreaLayoutConfig(areaConfig.ID);
                if (!layoutConfig.HasValue)
                    throw new ConfigException($"MapCache: couldn't load layout config for area {areaConfig.ID}");

                // When Create returns false the area is skipped: it is not cached and does not
                // advance the numbering.
                if (AreaModel.Create(worldId, areaConfig.ID, firstNodeId, layoutConfig.Value, out var areaModel))
                {
                    AddArea(areaConfig.ID, areaModel);
                    firstNodeId = areaModel.LastLevelShownIndex + 1;

                    TryCacheSoftCurrencyUnlocks(softCurrencies, areaModel);
                }
            }
        }

        private void TryCacheSoftCurrencyUnlocks(ResourceType[] softCurrencies, AreaModel areaModel)
        {
            foreach (var softCurrency in softCurrencies)
            {
                // A currency already cached is skipped, so the earliest area with an unlocking
                // node keeps the entry.
                if (_softCurrencyUnlocksByType.ContainsKey(softCurrency))
                    continue;

                var nodeModel = areaModel.Nodes.GetNodeThatUnlocks(softCurrency);
                if (nodeModel.HasValue)
                {
                    _softCurrencyUnlocksByType[softCurrency] = new NodePath(nodeModel.Value);
                }
            }
        }

        [Pure]
        private Option<NodeModel> GetNodeThatUnlocksNonBlockingBuilding(NodeModel currentNode, AreaModel areaModel)
        {
            // A node past index 1 is unlocked by its branch predecessor; index 1 and below use the
            // container's GetNodeThatUnlocks.
            if (currentNode.Index > 1)
                return GetPreviousNode(currentNode, areaModel);

            return areaModel.Nodes.GetNodeThatUnlocks(currentNode);
        }

        [Pure]
        private Option<NodeModel> GetNodeThatUnlocksMonument(NodeModel currentNode, AreaModel areaModel)
        {
            return GetPreviousNode(currentNode, areaModel);
        }

        [Pure]
        private Option<NodeModel> GetPreviousNode(NodeModel currentNode, AreaModel areaModel)
        {
            return areaModel.Nodes.Get(currentNode.BranchName, currentNode.Index - 1);
        }

        /// <summary>
        /// Gives the given area's root node, or None when no area has that ID; GetNextNode uses it
        /// to move from a monument into the next area.
        /// </summary>
        [Pure]
        protected Option<NodeModel> TryGetFirstNodeInArea(int areaID)
        {
            var area = GetAreaModel(areaID);
            if (!area.HasValue)
                return Option.None;

            return area.Value.RootNode;
        }
        #endregion
    }
}
