/*
 * Holds the map's selection (area, node, tier) on top of a cached world model and a node state
 * manager. It turns player actions on map nodes into state changes, saves, fly animations and
 * events. Init must run before most members, because they dereference the world model or the state
 * manager, which stay null until then and again after Cleanup. Selection methods set
 * SelectedAreaID, SelectedNode and SelectedTier. Actions that take a node address first reselect
 * that node when it differs from the selection, then act on SelectedNode. Reward queries read the
 * selected level's tier configs and scale soft-currency amounts by a per-tier multiplier from the
 * meta game config.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.LambdaService;
using Alsanor.Coroutines;
using Option = Alsanor.Utils.Option;

namespace DorlaRia
{
    public class MapService : AbstractService, IMapService
    {
        /// <summary>
        /// Sentinel tier that SelectLevelAndTier compares against, so a real tier of -1 can never
        /// be passed through explicitly.
        /// </summary>
        public static int GET_CURRENT_TIER = -1; //indicates we should get the SelectedTier for the SelectedNode

        //Cache
        protected WorldModel _cachedWorldModel;
        /// <summary>
        /// Created in Init over the same world model and used for all unlocking and availability
        /// changes; set to null by Cleanup.
        /// </summary>
        protected MapNodeStateManager _stateManager;

        /// <summary>
        /// Reference snapshot taken by PrepareCurrentlySelectedLevel and compared by reference in
        /// EnsureSelectedLevelPrepared.
        /// </summary>
        protected NodeModel _preparedLevelNode;

        //Events
        public event System.Action OnMapStateChange = delegate{};
        /// <summary>
        /// Carries branch name, node index and outcome of the finished level, raised after the next
        /// nodes were unlocked.
        /// </summary>
        public event System.Action<string, int, LevelPlayOutcome> OnLevelPlayFinished = delegate{};
        /// <summary>
        /// Carries branch name and node index; raised by CollectFromFactory only when the node's
        /// prefab is found on the map.
        /// </summary>
        public event System.Action<string, int> OnFactoryCollected = delegate{};

        /// <summary>
        /// Locate Button Index of ResourceType
        /// </summary>
        /// <value>UI locator helper</value>
        public UILocatorHelper<ResourceType> UILocatorHelper { get; private set; }

        // Selected Stuff

        /// <summary>
        /// Selected AreaID
        /// </summary>
        /// <value>-1 or AreaId of currently selected Area</value>
        public int SelectedAreaID { get; set; }

        public AreaModel SelectedAreaModel
        {
            // Null when SelectedAreaID does not match an area in the world model, for example when
            // it is -1.
            get { return GetAreaModel(SelectedAreaID); }
        }

        public bool IsAnyFactoryBuilt
        {
            // Yields false before Init or after Cleanup instead of throwing.
            get { return (_cachedWorldModel != null && _cachedWorldModel.IsAnyFactoryBuilt); }
        }

        /// <value>Selected node</value>
        public NodeModel SelectedNode { get; private set; }

        /// <value>Selected tier</value>
        public int SelectedTier { get; private set; }

        /// <summary>
        /// Get the world info (ID, Name)
        /// </summary>
        public WorldInfo CurrentWorld
        {
            get
            {
                // A new WorldInfo value is built on each read, so it doesn't follow later changes
                // to the model.
                if (_cachedWorldModel != null)
                {
                    return new WorldInfo(_cachedWorldModel.ID, _cachedWorldModel.Name, _cachedWorldModel.IsCompleted);
                }
                // Without a loaded model the result has ID -1 and IsCompleted false, which callers
                // can test for the unloaded case.
                return new WorldInfo(-1, "ERROR", false);
            }
        }

        // Lifetime
        public override void Start()
        {
            // Clears a world model still held from an earlier Init; nothing happens when none is
            // loaded.
            ClearCache();

            UILocatorHelper = new UILocatorHelper<ResourceType>();
        }

        public override void Cleanup(bool triggeredManually)
        {
            UILocatorHelper = null;

            ClearCache();
            // Replacing listeners with empty delegates stops old subscribers from being called
            // while keeping the raise calls valid.
            ClearDelegates();

            //clear selected
            SelectedNode = null;

            _stateManager = null;

            // The model is dropped only after ClearCache above ran on it, so this order must be
            // kept.
            _cachedWorldModel = null;
        }

        private void ClearDelegates()
        {
            OnMapStateChange = delegate{};
            OnLevelPlayFinished = delegate{};
        }


        private void ClearCache()
        {
            if (_cachedWorldModel != null)
            {
                _cachedWorldModel.Clear();
            }
        }

        /// <summary>
        /// Builds the world model from the config, wraps it in a new state manager and refreshes
        /// node availability before any selection runs; only the area is selected, and SelectedNode
        /// keeps its old value.
        /// </summary>
        public void Init(AreaOverviewConfig worldConfig, int selectedAreaID)
        {
            _cachedWorldModel = WorldModel.Create(worldConfig);
            _stateManager = new MapNodeStateManager(_cachedWorldModel);
            _stateManager.MakeNodesAvailableAfterLastBuiltMonument(false);

            SelectedAreaID = selectedAreaID;
        }

        /// <summary>
        /// Reselects the prepared level if the selection has moved away from it; logs an error and
        /// does nothing when no level was prepared. The mismatch warning reads SelectedNode, so it
        /// must be non-null at that point.
        /// </summary>
        public void EnsureSelectedLevelPrepared()
        {
            if(_preparedLevelNode == null)
            {
                JPDebug.LogError("MapService", "No level prepared");
                return;
            }

            if(_preparedLevelNode != SelectedNode)
            {
                JPDebug.LogWarning("MapService", string.Format("Selected / prepared mismatch: {0} {1} / {2} {3}",
                    SelectedNode.BranchName, SelectedNode.Index,
                    _preparedLevelNode.BranchName, _preparedLevelNode.Index));

                // Going through the sentinel recomputes the tier from the node's progress rather
                // than keeping the tier selected at prepare time.
                SelectLevelAndTier(_preparedLevelNode.AreaID, _preparedLevelNode.BranchName, _preparedLevelNode.Index, MapService.GET_CURRENT_TIER);
            }
        }

        public void PrepareCurrentlySelectedLevel()
        {
            // Stores the node reference, so later selection changes don't alter what was prepared.
            _preparedLevelNode = SelectedNode;
        }

        public void SelectLastUnlockedArea()
        {
            // When no area is unlocked, the selection stays unchanged.
            Option<AreaModel> maybeLastArea = _cachedWorldModel.GetLastUnlockedArea();
            if (maybeLastArea.HasValue)
            {
                SelectAreaModel(maybeLastArea.Value.ID);
            }
        }

        /// <summary>
        /// Selects the Last unlocked level that is not a monument nor reward.
        /// If all are completed/locked, select the last unlocked monument/reward.
        /// </summary>
        public NodeModel SelectLastUnlockedLevel()
        {
            // TryGetLastUnlockedLevel puts the node selection back, so the result has to be
            // selected here.
            Option<NodeModel> maybeLastLevel = TryGetLastUnlockedLevel();
            if (maybeLastLevel.HasValue)
            {
                SelectedNode = maybeLastLevel.Value;
                // The floor of 1 keeps the tier valid even when GetCurrentTier yields 0, as with a
                // tiers count of 0.
                SelectedTier = Mathf.Max(GetCurrentTier(SelectedNode), 1);
                return SelectedNode;
            }

            // Fallback is the root of the last unlocked area; SelectedNode stays as it was if that
            // area has no root.
            SelectLastUnlockedAreaRoot();
            return SelectedNode;
        }

        /// <summary>
        /// Starts from the root of the last unlocked area and walks forward while the next node is
        /// Unlocked, remembering the last Level node seen. SelectedNode and SelectedAreaID are
        /// backed up and restored, but SelectedTier is not and keeps the value set for the root.
        /// </summary>
        public Option<NodeModel> TryGetLastUnlockedLevel()
        {
            //Backup Selected Node
            NodeModel selectedNode = SelectedNode;
            int selectedAreaID = SelectedAreaID;

            // Used only to find the walk's start node; this temporarily changes the selection.
            SelectLastUnlockedAreaRoot();

            NodeModel currentNode = SelectedNode;

            //Browse the branch to get until something unlocked
            Option<NodeModel> nextNode = _cachedWorldModel.GetNextNode(currentNode);
            // The start node itself is never counted. Example: root, then unlocked L1, then an
            // unlocked monument, then locked L2 gives L1; with only monuments or rewards unlocked
            // the result is None.
            NodeModel lastLevel = null; //Return here if no level

            // Stops at the end of the branch or at the first node that is not Unlocked.
            while (nextNode.HasValue && nextNode.Value.State.InteractionState == InteractionState.Unlocked)
            {
                currentNode = nextNode.Value;
                nextNode = _cachedWorldModel.GetNextNode(currentNode);
                if(currentNode.NodeConfig.Type == MapNodeType.Level)
                {
                    lastLevel = currentNode;
                }
            }

            //Restore Selected Node
            SelectedNode = selectedNode;
            SelectedAreaID = selectedAreaID;

            //If no level found, end up on monument.
            if(lastLevel != null)
                return lastLevel;
            else
                return Option.None;
        }

        public NodeModel SelectLevelAndTier(int areaID, string branchName, int index)
        {
            return SelectLevelAndTier(areaID, branchName, index, MapService.GET_CURRENT_TIER);
        }

        /// <summary>
        /// SelectedAreaID is changed before the lookup, so it stays changed even when the
        /// ConfigException is thrown for a missing node.
        /// </summary>
        public NodeModel SelectLevelAndTier(int areaID, string branchName, int index, int tier)
        {
            //Selecting the Area
            SelectAreaModel(areaID);

            //Selecting the Node
            Option<NodeModel> foundNode = SelectedAreaModel.Nodes.Get(branchName, index);

            if (foundNode.HasValue)
            {
                //Selecting the Tier
                SelectedNode = foundNode.Value;

                // An explicit tier is kept without a range check. The sentinel path uses
                // GetCurrentTier without the floor of 1 that the other selection paths apply.
                SelectedTier = (tier != MapService.GET_CURRENT_TIER) ? tier : GetCurrentTier(SelectedNode);

                return SelectedNode;
            }

            //No Node found.
            throw new ConfigException(string.Format("MapService: No node found on branch {0}, index {1}", branchName, index));
        }

        /// <summary>
        /// No range check; GetRewardsForTier and TryGetCurrentTierConfig later use the value as
        /// given.
        /// </summary>
        public void SelectTier(int selectedTier)
        {
            SelectedTier = selectedTier;
        }

        public void SelectLastUnlockedAreaRoot()
        {
            SelectLastUnlockedArea();
            // Reads the area just chosen by SelectLastUnlockedArea, which is null if that area ID
            // is not found.
            Option<NodeModel> selectedNode = SelectedAreaModel.RootNode;
            if (selectedNode.HasValue)
            {
                SelectNode(SelectedAreaID, selectedNode.Value.BranchName, selectedNode.Value.Index);
                JPDebug.Assert(selectedNode.Value.NodeConfig.Type == MapNodeType.Level, string.Format("MapService: {0} {1} {2} is a branch root that's not a level.", selectedNode.Value.AreaID, selectedNode.Value.BranchName, selectedNode.Value.Index));

                SelectedTier = Mathf.Max(GetCurrentTier(SelectedNode), 1);
            }
        }

        /// <summary>
        /// Returns the node or None; the selection changes only when the node is found, and
        /// SelectedAreaID is taken from the node's own AreaID.
        /// </summary>
        public Option<NodeModel> SelectNode(int areaID, string branchName, int index)
        {
            Option<AreaModel> maybeAreaModel = _cachedWorldModel.GetAreaModel(areaID);
            if(maybeAreaModel.HasValue)
            {
                Option<NodeModel> foundNode = maybeAreaModel.Value.Nodes.Get(branchName, index);
                if(foundNode.HasValue)
                {
                    SelectedNode = foundNode.Value;
                    SelectedAreaID = foundNode.Value.AreaID;

                    if (foundNode.Value.NodeConfig.Type == MapNodeType.Level)
                    {
                        // A level node without level state gets an empty one, so that
                        // GetCurrentTier can read LastTierFinished.
                        if (foundNode.Value.State.LevelState == null) foundNode.Value.State.LevelState = new LevelNodeState(null);
                        SelectedTier = Mathf.Max(GetCurrentTier(SelectedNode), 1);
                    }
                }
                return foundNode;
            }
            return Option.None;
        }

        public void SelectAreaModel(int areaID)
        {
            SelectedAreaID = areaID;
        }

        /// <summary>
        /// In the last unlocked area, picks the first monument in list order that is not completed,
        /// is unlocked and can be built. Only then does it change SelectedAreaID; SelectedNode is
        /// left alone.
        /// </summary>
        public void SelectAreaOfReadyToUnlockMonumentIfNeeded()
        {
            Option<AreaModel> maybeLastArea = _cachedWorldModel.GetLastUnlockedArea();
            if (maybeLastArea.HasValue)
            {
                List<NodeModel> monuments = _stateManager.FindNodesOfTypeInArea(maybeLastArea.Value, MapNodeType.Monument);
                NodeModel monumentToBuild = monuments.Find(monument => !monument.State.IsCompleted && monument.State.InteractionState == InteractionState.Unlocked && DorlaRia.API.Monuments.CouldBuildMonument(monument));
                if (monumentToBuild != null)
                {
                    SelectAreaModel(monumentToBuild.AreaID);
                }
            }
        }

        public List<Resource> GetRewardsForSelectedTier()
        {
            return GetRewardsForTier(SelectedTier);
        }

        public List<List<Resource>> GetRewardsForAllTiers()
        {
            List<List<Resource>> result = new List<List<Resource>>();

            // SelectedNode must be a level node. Tiers are 1-based, so a count of 3 yields entries
            // for tiers 1, 2 and 3; finished tiers give empty lists.
            int tiersCount = SelectedNode.NodeConfig.LevelNode.tiersCount;
            for (int i = 1; i < 1 + tiersCount; ++i)
            {
                result.Add(GetRewardsForTier(i));
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when nothing or a non-level node is selected, when the tier is
        /// already finished, or when the tier has no config.
        /// </summary>
        public List<Resource> GetRewardsForTier(int tier)
        {
			List<Resource> rewards = new List<Resource>();

            if (SelectedNode != null && SelectedNode.NodeConfig.Type == MapNodeType.Level)
            {
                int lastTierFinished = SelectedNode.State.LevelState.LastTierFinished;
                int tiersCount = SelectedNode.NodeConfig.LevelNode.tiersCount;

                // Example: with LastTierFinished 2, tier 2 returns empty and tier 3 returns its
                // rewards.
                if (tier <= lastTierFinished) //Prevent giving rewards twice for a tier
                    return rewards;

                Option<LevelTierConfig> levelTierConfig = SelectedNode.NodeConfig.LevelNode.TryGetTierConfig(tier);

                if (levelTierConfig.HasValue)
                {
                    foreach (Resource reward in levelTierConfig.Value.Rewards)
                    {  
                        // Works on a copy, so the authored tier config stays unchanged.
                        var modifiedReward = ApplyRewardMultiplier(reward, tier);
                       
                        // The icon comes from the modified reward's type; MidCurrency rewards
                        // instead get a sprite chosen for the selected node.
                        string resourceIconName = ResourceLocator.GetSpriteNameForResource(modifiedReward.type, 0);

                        if(reward.type == ResourceType.MidCurrency)
                        {
                            resourceIconName = ResourceLocator.GetMidCurrencySprite(SelectedNode);
                        }

                        // Overwrites the icon name only when a lookup found one, keeping any name
                        // already on the copy.
                        if(string.IsNullOrEmpty(resourceIconName) == false)
                        {
                            modifiedReward.currencyIconName = resourceIconName;
                        }

                        rewards.Add(modifiedReward);
                    }
                }


                //Filter reward for last tier
                if (tier == tiersCount) //Last level
                {
                    if (lastTierFinished == tiersCount) 
                    {
                        OnlyKeepSoftCurrencies(rewards);   
                    }
                }
            }

            return rewards;
        }

        /// <summary>
        /// Applies the multiplier of level tier to the SC rewards.
        /// </summary>
        protected Resource ApplyRewardMultiplier(Resource reward, int tier)
        {
            //Create a duplicate of the reward, so we won't modify the authored ones.
            Resource result = new Resource(reward);

            if (reward.IsSoftCurrency())
            {
                // The config is fetched again for each soft-currency reward.
                MetaGameConfig metaGameConfig = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>().Value;

                if(metaGameConfig.SCRewardMultiplierByTier == null || metaGameConfig.SCRewardMultiplierByTier.Length != 3)
                {
                    JPDebug.LogWarning("MapService", "Invalid SCRewardMultiplierByTier on MetaGameConfig");
                    return result; //No changes to the multiplication
                }

                int index = tier - 1; //rewards are 1-indexed, multipliers are 0-indexed

                // Tier 4 gives index 3 and is rejected here, as is tier 0 with index -1.
                if(index < 0 || index > 2)
                {
                    JPDebug.LogWarning("MapService", string.Format("Invalid tier number: {0}", tier));
                    return result;  //No changes to the multiplication
                }

                float multiplier = metaGameConfig.SCRewardMultiplierByTier[index];
                Resource.ApplyAmountMultiplier(result, multiplier);
            }

            return result;
        }

        protected void OnlyKeepSoftCurrencies(List<Resource> rewards)
        {
            rewards.RemoveAll(resource => resource.type == ResourceType.SoftCurrency || resource.type == ResourceType.MidCurrency);
        }

        public Option<NodeModel> TryGetNodeModel(int areaId, NodePath nodePath)
        {
            // Unpacks the path into branch name and index for the world model lookup.
            return _cachedWorldModel.TryGetNodeModel(areaId, nodePath.BranchName, nodePath.Index);
        }

        public bool IsLastNodeInBranch(NodeModel node)
        {
            return _cachedWorldModel.IsLastNodeInBranch(node);
        }

        private bool IsLastArea(NodeModel node)
        {
            return _cachedWorldModel.IsLastArea(node);
        }

        public bool IsLastLevel(NodeModel node)
        {
            // True only for a node that is both in the last area and the last node of its branch.
            return IsLastArea(node) && IsLastNodeInBranch(node);
        }

        public Option<NodeModel> TryGetLastMonument()
        {
            return _cachedWorldModel.TryGetLastMonument();
        }

        public Option<NodeModel> TryGetLastWonLevel()
        {
            // Only this query tolerates a missing world model, returning None instead of throwing.
            if(_cachedWorldModel != null)
            {
                return _cachedWorldModel.TryGetLastWonLevel();
            }
            return Option.None;
        }

        public Option<NodeModel> TryGetNodeThatUnlocks(NodeModel node)
        {
            return _cachedWorldModel.GetNodeThatUnlocks(node);
        }

        public Option<NodePath> TryGetNodePathThatUnlocks(ResourceType resourceType)
        {
            return _cachedWorldModel.GetNodeThatUnlocks(resourceType);
        }

        public Option<NodeModel> TryGetClosestFactoryToNode(NodeModel currentLevel)
        {
            return _cachedWorldModel.TryGetClosestFactoryToNode(currentLevel);
        }

		public Option<NodeModel> TryGetClosestResourceCardForType(NodeModel node, ResourceType resourceType)
		{
			return _cachedWorldModel.TryGetClosestResourceCardForType (node, resourceType);
		}

        public Option<NodeModel> TryGetClosestFactoryForType(NodeModel startNode, ResourceType resourceType)
        {
            return _cachedWorldModel.TryGetClosestFactoryForType(startNode, resourceType);
        }

		public Option<NodeModel> TryGetClosestLevelForType(NodeModel startNode, ResourceType resourceType)
		{
			return _cachedWorldModel.TryGetClosestLevelForType(startNode, resourceType);
		}

        public Option<NodeModel> TryGetClosestLevelForTypeWithLowestTier(NodeModel startNode, ResourceType resourceType, bool allAreas = false)
        {
			return _cachedWorldModel.TryGetClosestLevelForTypeWithLowestTier(startNode, resourceType, allAreas);
        }


        public Option<NodeModel> TryGetClosestLevelForMidCurrency(NodeModel startNode)
        {
            // Uses the lowest-tier search for MidCurrency with allAreas left at its default of
            // false.
            return _cachedWorldModel.TryGetClosestLevelForTypeWithLowestTier(startNode, ResourceType.MidCurrency);
        }


        /// <summary>
        /// Returns the next unfinished tier, capped at the tier count. Example with 3 tiers: 0
        /// finished gives 1, 2 finished gives 3, and 3 finished gives min(4, 3) = 3. The node's
        /// level state must be non-null; with a count of 0 the result is 0.
        /// </summary>
        public static int GetCurrentTier(NodeModel levelNode)
        {
            JPDebug.Assert(levelNode != null, "MapService: Trying to access levelNode that is null.");

            int lastTierFinished = levelNode.State.LevelState.LastTierFinished;
            int tiersCount = levelNode.NodeConfig.LevelNode.tiersCount;

            return Mathf.Min(lastTierFinished + 1, tiersCount);
        }

        public Option<LevelTierConfig> TryGetCurrentTierConfig()
        {
            // SelectedNode must be non-null; non-level nodes give None.
            if (SelectedNode.NodeConfig.Type == MapNodeType.Level)
            {
                return SelectedNode.NodeConfig.LevelNode.TryGetTierConfig(SelectedTier);
            }

            return Option.None;
        }

        public AreaModel GetAreaModel(int areaID)
        {
            AreaModel areaModel;

            // Turns the model's Option into null when the area is missing.
            if (_cachedWorldModel.GetAreaModel(areaID).TryGetValue(out areaModel))
            {
                return areaModel;
            }
            return null;
        }

        public List<AreaModel> GetAllUnlockedAreas()
        {
            return _cachedWorldModel.GetAllUnlockedAreas();
        }

        public List<AreaModel> GetAllAreas()
        {
            return _cachedWorldModel.GetAllAreas();
        }

        /// <summary>
        /// Needs a non-null SelectedNode for the field-by-field comparison. A mismatch reselects
        /// through SelectNode, which also updates the area and tier.
        /// </summary>
        public void UseResourceCard(int areaID, string branchName, int index)
        {
            //If want to use on another node, select it first.
            if (SelectedNode.AreaID != areaID || SelectedNode.BranchName != branchName || SelectedNode.Index != index)
            {
                SelectNode(areaID, branchName, index);
            }
            SelectedNode.UseResourceCard();
        }

        public void BuildMonument(int areaID, string branchName, int index)
        {
            //If want to build another node, select it first.
            if (SelectedNode.AreaID != areaID || SelectedNode.BranchName != branchName || SelectedNode.Index != index)
            {
                SelectNode(areaID, branchName, index);
            }
            BuildSelectedMonument();
        }

        public void AwakeMonument(int areaID, string branchName, int index)
        {
            // Unlike the other node actions, this one checks for null, so it works with nothing
            // selected.
            if (SelectedNode == null || SelectedNode.AreaID != areaID || SelectedNode.BranchName != branchName || SelectedNode.Index != index)
            {
                SelectNode(areaID, branchName, index);
            }
            AwakeSelectedMonument();
        }

        protected void AwakeSelectedMonument()
        {
            // Only nodes that carry monument state are marked awake, and only then is the player
            // state saved.
            if (SelectedNode.State.MonumentState != null)
            {
                SelectedNode.State.MonumentState.Awake = true;
                ServiceLocator.Get<IPlayerStateService>().SaveState();
            }
        }

        /// <summary>
        /// Builds first, because the unlocking below starts from the selected node's new monument
        /// state.
        /// </summary>
        protected void BuildSelectedMonument()
        {
            SelectedNode.BuildMonument();
            UnlockNodesFromMonument();
        }

        public void UnlockRootOfArea(int areaID)
        {
            _stateManager.TryUnlockArea(areaID);
        }

        public void UnlockNodesFromMonument()
        {
            // Opens nodes from the selected monument up to the next monument before trying the
            // regular unlock chain.
            _stateManager.MakeNodesAvailableUntilNextMonument(SelectedNode);
            //We have to explicitly try unlock next nodes at the end,
            // to ensure we don't break the unlock chain in case the 
            // newly-built monument has a prereq none.
            _stateManager.TryUnlockNextNodes(SelectedNode);
        }

        /// <summary>
        /// Records the outcome at SelectedTier, then unlocks the next nodes, then raises the event,
        /// so listeners already see the unlocked nodes.
        /// </summary>
        public void FinishSelectedLevel(LevelPlayOutcome outcome, int score)
        {
            //Finish the level on the state.
            SelectedNode.FinishLevel(outcome, score, SelectedTier);

            //Unlock the next nodes.
            _stateManager.TryUnlockNextNodes(SelectedNode);

            //Notify event
            if (OnLevelPlayFinished != null)
            {
                OnLevelPlayFinished(SelectedNode.BranchName, SelectedNode.Index, outcome);
            }
        }

        public void BuildFactory(int areaID, string branchName, int index)
        {
            //If want to build another node, select it first.
            if (SelectedNode.AreaID != areaID || SelectedNode.BranchName != branchName || SelectedNode.Index != index)
            {
                SelectNode(areaID, branchName, index);
            }
            BuildSelectedFactory();
        }

        /// <summary>
        /// Raises the change event right after building; no save happens here.
        /// </summary>
        protected void BuildSelectedFactory()
        {
            SelectedNode.BuildFactory();
            OnMapStateChange();
        }

        /// <summary>
        /// Acts only when the generated amount is above 0: it grants the resources, marks the
        /// factory collected, animates, notifies, refreshes the HUD and saves. The read amount is
        /// returned even when it is 0.
        /// </summary>
        public Resource CollectFromFactory(NodeModel node)
        {
            Resource resourceAmount = node.GetFactoryGeneratedResources();
            if (resourceAmount.amount > 0)
            {
                //Give the resources to the player
                ServiceLocator.Get<IPlayerStateService>().GivePlayerResources(new List<Resource> { resourceAmount });
                // Collection comes after the grant, and the returned Resource still holds the
                // amount read above.
                node.State.FactoryState.Collect();


                //Fly to the Node
                Option<MapNodePrefabScript> maybeNodePrefab = MonoSingletons.Get<MapNodeMonitor>().Get(node.BranchName, node.Index);
                if (maybeNodePrefab.HasValue)
                {
                    DorlaRia.API.Animation.FlyResourceFrom(resourceAmount, maybeNodePrefab.Value.transform.position, null, null, 1.5f, 0.2f);
                    if (OnFactoryCollected != null)
                    {
                        OnFactoryCollected(node.BranchName, node.Index);
                    }
                }

                //Update UI.
                DorlaRia.API.UIUpdates.UpdateMapHUD();

                //Save State ASAP
                ServiceLocator.Get<IPlayerStateService>().SaveState();
            }

            return resourceAmount;
        }

        public void UpgradeFactory(NodeModel node)
        {
            // The cost is read before the upgrade, so the player is charged the amount read from
            // the node before UpgradeFactory.
            Resource buildCost = node.GetFactoryBuildCost();
            node.UpgradeFactory();

            //Take resources from the player
            ServiceLocator.Get<IPlayerStateService>().TakePlayerResources(new List<Resource> { buildCost });

            //Save State ASAP
            ServiceLocator.Get<IPlayerStateService>().SaveState();

            //Fly to the Node
            Option<MapNodePrefabScript> maybeNodePrefab = MonoSingletons.Get<MapNodeMonitor>().Get(node.BranchName, node.Index);
            JPDebug.Assert(maybeNodePrefab.HasValue, string.Format("MapService: Upgrading factory whose node is not found: {0} {1}", node.BranchName, node.Index));
            // The resources fly from the HUD toward the node's cached transform position.
            DorlaRia.API.Animation.FlyResourceTo(buildCost, maybeNodePrefab.Value.CachedTransform.position, null, null, 1.5f, 0.2f);

            OnMapStateChange();
        }

        /// <summary>
        /// Applies the node's boost, saves at once and notifies listeners to redraw the map.
        /// </summary>
        public void ClaimBoostNode(NodeModel node)
        {
            node.GetBoost();

			//Save State ASAP
			ServiceLocator.Get<IPlayerStateService>().SaveState();

            OnMapStateChange();
        }

        public void RefreshView()
        {
            // Raises the change event without altering any state, to force listeners to redraw.
            if (OnMapStateChange != null)
            {
                OnMapStateChange();
            }
        }
    }

    /// <summary>
    /// Immutable snapshot of the world's ID, name and completion flag returned by CurrentWorld.
    /// </summary>
    public struct WorldInfo
    {
        public readonly int ID;
        public readonly string Name;
        public readonly bool IsCompleted;

        public WorldInfo(int id, string name, bool isCompleted)
        {
            this.ID = id;
            this.Name = name;
            this.IsCompleted = isCompleted;
        }
    }
}
