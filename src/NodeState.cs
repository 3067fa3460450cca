using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Node state for the Boost Node
    /// </summary>
    public class BoostNodeState : IMergeable<BoostNodeState>, ICloneable<BoostNodeState>
    {
        /// <summary>
        /// Has the boost already been used
        /// </summary>
        public bool WasAwarded;
        /// <summary>
        /// Creates a new BoostNodeState using the data from a previous node state.
        /// </summary>
        /// <param name="previousState">The previous state</param>
        public BoostNodeState(BoostNodeState previousState = null)
        {
            // A null previous state gives a boost that has not been awarded.
            if (previousState != null)
            {
                WasAwarded = previousState.WasAwarded;
            }
        }

        /// <summary>
        /// Clones this state, initializing the clone with the current data of this one.
        /// </summary>
        public BoostNodeState Clone()
        {
            return new BoostNodeState(this);
        }

        /// <summary>
        /// Merges another node state into this one.
        /// </summary>
        /// <param name="their">Their version of the state</param>
        public void Merge(BoostNodeState their, MergeByTimestamp mergeByTimestamp)
        {
            // Once either side has awarded the boost it stays awarded. The timestamp argument is
            // not used.
            WasAwarded |= their.WasAwarded;
        }
        /// <summary>
        /// Returns if this boost has been used
        /// </summary>
        [JsonIgnore]
        public bool IsCompleted
        {
            get
            {
                return WasAwarded;
            }
        }
    }

    /// <summary>
    /// CurrentTier is -1 until the first BuildFactory call raises it to 0.
    /// </summary>
    public class FactoryNodeState : IMergeable<FactoryNodeState>, ICloneable<FactoryNodeState>
    {
        public bool IsBuilt;
        public int CurrentTier = -1;
        public Resource BuildProgress = new Resource(ResourceType.MidCurrency, 0);
        public double LastCollected;

        /// <summary>
        /// Creates a new FactoryNodeState using the data from a previous node state.
        /// </summary>
        /// <param name="previousState">The previous state</param>
        public FactoryNodeState(FactoryNodeState previousState = null)
        {
            if (previousState != null)
            {
                IsBuilt = previousState.IsBuilt;
                CurrentTier = previousState.CurrentTier;
                LastCollected = previousState.LastCollected;
                // The clone gets a Resource built from the same type and amount rather than the
                // source's instance.
                BuildProgress = new Resource(previousState.BuildProgress.type, previousState.BuildProgress.amount);
            }
        }

        /// <summary>
        /// Clones this state, initializing the clone with the current data of this one.
        /// </summary>
        public FactoryNodeState Clone()
        {
            return new FactoryNodeState(this);
        }

        /// <summary>
        /// Built if either side is built, with the higher tier, the later LastCollected and the
        /// larger build progress. The timestamp argument is not used. Mine at tier 1 with progress
        /// 40 and theirs at tier 2 with progress 25 merge to tier 2 with progress 40.
        /// </summary>
        public void Merge(FactoryNodeState their, MergeByTimestamp mergeByTimeStamp)
        {
            IsBuilt = IsBuilt || their.IsBuilt;
            CurrentTier = Mathf.Max(CurrentTier, their.CurrentTier);
            LastCollected = LastCollected > their.LastCollected ? LastCollected : their.LastCollected;
            var highest = Mathf.Max(BuildProgress.amount, their.BuildProgress.amount);
            // The merged progress is always typed MidCurrency, whatever type either input held.
            BuildProgress = new Resource(ResourceType.MidCurrency, highest);
        }

        /// <summary>
        /// Returns if this factory is marked as completed
        /// </summary>
        [JsonIgnore]
        public bool IsCompleted
        {
            get
            {
                return IsBuilt;
            }
        }

        internal void IncreaseBuildProgress(Resource resource)
        {
            // A resource of any other type is ignored without error.
            if (resource.type == BuildProgress.type)
            {
                BuildProgress = new Resource(BuildProgress.type, BuildProgress.amount + resource.amount);
            }
        }

        internal void BuildFactory()
        {
            IsBuilt = true;
            // Calling this again on a built factory raises the tier again, the same way Upgrade
            // does.
            CurrentTier++;
            LastCollected = JPTime.DistantPast;
        }

        internal void Collect()
        {
            LastCollected = JPTime.Now;
        }

        internal void Upgrade()
        {
            CurrentTier++;
        }
    }

    /// <summary>
    /// This class contains the state for each node in its different levels,
    /// as well as a "snapshot" view of the state that can be used in a merging process.
    /// </summary>
    public class GeneralNodeState : ISnapshot<GeneralNodeState>
    {
        /// <summary>
        /// Are there changes in this state compared to the stored snapshot that need to be animated?
        /// </summary>
        public bool NeedsHighlight;
        public LevelNodeState LevelState;
        public FactoryNodeState FactoryState;
        public MonumentNodeState MonumentState;
        public ResourceCardNodeState ResourceCardState;
        public BoostNodeState BoostNodeState;
        public InteractionState InteractionState = InteractionState.Unavailable;

        /// <summary>
        /// Only the sub-state for the given type is created. The default None creates none, which
        /// is how snapshots and lookup results start.
        /// </summary>
        public GeneralNodeState(MapNodeType type = MapNodeType.None)
        {
            switch (type)
            {
                case MapNodeType.Boost:
                    BoostNodeState = new BoostNodeState();
                    break;
                case MapNodeType.Factory:
                    FactoryState = new FactoryNodeState();
                    break;
                case MapNodeType.Level:
                    LevelState = new LevelNodeState();
                    break;
                case MapNodeType.Monument:
                    MonumentState = new MonumentNodeState();
                    break;
                case MapNodeType.ResourceCard:
                    ResourceCardState = new ResourceCardNodeState();
                    break;          
            }
        }

        /// <summary>
        /// Returns if this state of the node is marked as completed
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                // Locked or Unavailable nodes are never completed
                if (InteractionState != InteractionState.Unlocked) {
                    return false;
                }

                if (LevelState != null)
                    return LevelState.IsCompleted;
                if (FactoryState != null)
                    return FactoryState.IsCompleted;
                if (MonumentState != null)
                    return MonumentState.IsCompleted;
                if (ResourceCardState != null)
                    return ResourceCardState.IsCompleted;
                if (BoostNodeState != null)
                    return BoostNodeState.IsCompleted;
                throw new ConfigException("PlayerState: ComplexState doesn't have a valid node state.");
            }
        }

        /// <summary>
        /// Makes the state available and locked. 
        /// If the state was previous unavailable, then the interaction state is set to Locked
        /// and the snapshot is taken if given the option
        /// </summary>
        /// <param name="highlightChange">Take snapshot and indicate animation of change?</param>
        public void MakeAvailableAndLocked(bool highlightChange = false)
        {
            // The snapshot is taken before any change, so it holds the prior state. Unlike Unlock,
            // this does not set NeedsHighlight.
            if (highlightChange) {
                SnapshotTake();
            }

            // Interaction stats are only changed if the node was previously unavailable
            if (this.InteractionState == InteractionState.Unavailable) {
                this.InteractionState = InteractionState.Locked;
            }
        }

        /// <summary>
        /// Unlocks this node state and creates the state for the given type of node.
        /// </summary>
        /// <param name="type">The type of the node of this state</param>
        /// <param name="highlightChange"> Sets the needs highlight flag to true</param>
        public void Unlock(MapNodeType type, bool highlightChange = false)
        {
            if (highlightChange)
            {
                // The snapshot is taken before InteractionState changes, so it still shows the
                // pre-unlock state that HighestUnlockedLevel(false) checks.
                SnapshotTake();
                NeedsHighlight = true;
            }

            InteractionState = InteractionState.Unlocked;

            // A fresh sub-state replaces any existing one of this type and drops its progress.
            // Other sub-states are untouched. For any other type this throws after the state has
            // already been set to Unlocked.
            switch (type)
            {
                case MapNodeType.Level:
                    LevelState = new LevelNodeState();
                    break;
                case MapNodeType.Factory:
                    FactoryState = new FactoryNodeState();
                    break;
                case MapNodeType.Monument:
                    MonumentState = new MonumentNodeState();
                    break;
                case MapNodeType.ResourceCard:
                    ResourceCardState = new ResourceCardNodeState();
                    break;
                case MapNodeType.Boost:
                    BoostNodeState = new BoostNodeState();
                    break;
                default:
                    throw new System.NotImplementedException("GeneralNodeState: not yet");
            }
        }

        /// <summary>
        /// An existing sub-state is kept. Only Level and Monument are marked complete here; the
        /// other types only get an empty sub-state if they lack one. Types not listed still end up
        /// Unlocked.
        /// </summary>
        public void CheatComplete(MapNodeType type)
        {
            switch (type)
            {
                case MapNodeType.Level:
                    if (LevelState == null)
                        LevelState = new LevelNodeState();
                    LevelState.CheatComplete();
                    break;
                case MapNodeType.Monument:
                    if (MonumentState == null)
                        MonumentState = new MonumentNodeState();
                    MonumentState.CheatComplete();
                    break;
                case MapNodeType.Factory:
                    if (FactoryState == null)
                        FactoryState = new FactoryNodeState();
                    break;  
                case MapNodeType.ResourceCard:  
                    if (ResourceCardState == null)
                        ResourceCardState = new ResourceCardNodeState();
                    break;  
                case MapNodeType.Boost:
                    if (BoostNodeState == null)
                        BoostNodeState = new BoostNodeState();
                    break;
            }

            // we don't take snapshot here
            InteractionState = InteractionState.Unlocked;
        }

        /// <summary>
        /// Updates this state with another level node state. You cannot replace a state with another (i.e. a Factory by a Level).
        /// </summary>
        public void UpdateLevelState(LevelNodeState updatedState, bool takeSnapshot = true)
        {
            // Passing false replaces the level state without recording the previous one. The other
            // Update methods always take a snapshot first.
            if (takeSnapshot)
            {
                SnapshotTake();
            }
            // The given object is stored by reference, so later changes the caller makes to it
            // also change this node.
            LevelState = updatedState;
        }

        public void UpdateMonumentState(MonumentNodeState updatedState)
        {
            SnapshotTake();
            MonumentState = updatedState;
        }

        public void UpdateBoostState(BoostNodeState updatedState)
        {
            SnapshotTake();
            BoostNodeState = updatedState;
        }

        public void UpdateResourceCardState(ResourceCardNodeState updatedState)
        {
            SnapshotTake();
            ResourceCardState = updatedState;
        }
        public void UpdateFactoryState(FactoryNodeState updatedState)
        {
            SnapshotTake();
            FactoryState = updatedState;
        }

        /// <summary>
        /// The snapshot of a node state, taken before its last change
        /// </summary>
        [JsonIgnore]
        public GeneralNodeState Snapshot { get; private set; }

        /// <summary>
        /// Take a snapshot for this node. 
        /// </summary>
        public void SnapshotTake()
        {
            // Each call replaces the previous snapshot, so two updates without a reset keep only
            // the state before the second one. NeedsHighlight is not copied into the snapshot.
            Snapshot = new GeneralNodeState();
            Snapshot.InteractionState = InteractionState;

            // Some states are null the initialization of the node
            if (LevelState != null) {
                // Sub-states are copied, so later changes to this state do not alter the snapshot.
                Snapshot.LevelState = new LevelNodeState(LevelState);
            }
            if (FactoryState != null) {
                Snapshot.FactoryState = new FactoryNodeState(FactoryState);
            }
            if (MonumentState != null) {
                Snapshot.MonumentState = new MonumentNodeState(MonumentState);
            }
            if (ResourceCardState != null) {
                Snapshot.ResourceCardState = new ResourceCardNodeState(ResourceCardState);
            }
            if (BoostNodeState != null) {
                Snapshot.BoostNodeState = new BoostNodeState(BoostNodeState);
            }
        }

        /// <summary>
        /// Resets the snapshot and needs highlight flag
        /// </summary>
        public void SnapshotReset()
        {
            Snapshot = null;
            NeedsHighlight = false;
        }
    }

    /// <summary>
    /// State of a node that serves as a level
    /// </summary>
    public class LevelNodeState : IMergeable<LevelNodeState>, ICloneable<LevelNodeState>
    {
        /// <summary>
        /// Any value above 0 means the level has been completed at least once.
        /// </summary>
        public int LastTierFinished;
        public int HighScore;
        public int TriesOnCurrentTier;

        /// <summary>
        /// Creates a new LevelNodeState using the data from a previous node state.
        /// </summary>
        /// <param name="previousState">The previous state</param>
        public LevelNodeState(LevelNodeState previousState = null)
        {
            if (previousState != null)
            {
                LastTierFinished = previousState.LastTierFinished;
                HighScore = previousState.HighScore;
                TriesOnCurrentTier = previousState.TriesOnCurrentTier;
            }
        }

        /// <summary>
        /// Clones this state, initializing the clone with the current data of this one.
        /// </summary>
        public LevelNodeState Clone()
        {
            return new LevelNodeState(this);
        }

        /// <summary>
        /// Return if this level is marked as completed.
        /// i.e. Has it been completed at least once?
        /// </summary>
        [JsonIgnore]
        public bool IsCompleted
        {
            get
            {
                return LastTierFinished > 0;
            }
        }

        /// <summary>
        /// Immediately mark level as completed. If already completed, nothing will happen
        /// </summary>
        public void CheatComplete()
        {
            // Progress from a real completion is never overwritten. A first-time cheat sets tier 1
            // and a high score of 1.
            if (!IsCompleted)
            {
                LastTierFinished = 1;
                HighScore = 1;
                TriesOnCurrentTier = 0;
            }
        }

        /// <summary>
        /// Tier and high score take the maximum of both sides. Tries come from this side only with
        /// MyStateNewer and from theirs for any other value. Mine at tier 2, score 500, 3 tries and
        /// theirs at tier 3, score 300, 0 tries merge to tier 3 and score 500, with 3 tries if mine
        /// is newer and 0 otherwise.
        /// </summary>
        public void Merge(LevelNodeState their, MergeByTimestamp mergeByTimestamp)
        {
            LastTierFinished = Mathf.Max(LastTierFinished, their.LastTierFinished);
            HighScore = Mathf.Max(HighScore, their.HighScore);
            TriesOnCurrentTier = mergeByTimestamp == MergeByTimestamp.MyStateNewer ? TriesOnCurrentTier : their.TriesOnCurrentTier;
        }
    }

    public class MonumentNodeState : IMergeable<MonumentNodeState>, ICloneable<MonumentNodeState>
    {
        public bool IsBuilt;
        public bool Awake;

        /// <summary>
        /// Creates a new MonumentNodeState using the data from a previous node state.
        /// </summary>
        /// <param name="previousState">The previous state</param>
        public MonumentNodeState(MonumentNodeState previousState = null)
        {
            if (previousState != null)
            {
                IsBuilt = previousState.IsBuilt;
                Awake = previousState.Awake;
            }
        }

        public void Merge(MonumentNodeState their, MergeByTimestamp mergeByTimeStamp)
        {
            // Both flags only ever go from false to true in a merge. The timestamp argument is not
            // used.
            IsBuilt = IsBuilt || their.IsBuilt;
            Awake = Awake || their.Awake;
        }

        /// <summary>
        /// Clones this state, initializing the clone with the current data of this one.
        /// </summary>
        public MonumentNodeState Clone()
        {
            return new MonumentNodeState(this);
        }

        /// <summary>   
        /// Return if this monument is marked as completed.
        /// i.e. Has it been built?
        /// </summary>
        [JsonIgnore]
        public bool IsCompleted
        {
            get
            {
                return IsBuilt;
            }
        }

        public void CheatComplete()
        {
            if (!IsCompleted)
            {
                IsBuilt = true;
            }
        }
    }

    public class ResourceCardNodeState : IMergeable<ResourceCardNodeState>, ICloneable<ResourceCardNodeState>
    {
        public bool WasUsed;
        /// <summary>
        /// NaN marks a card that has never been bought.
        /// </summary>
        public double LastBought = double.NaN;

        /// <summary>
        /// Creates a new ResourceCardNodeState using the data from a previous node state.
        /// </summary>
        /// <param name="previousState">The previous state</param>
        public ResourceCardNodeState(ResourceCardNodeState previousState = null)
        {
            if (previousState != null)
            {
                WasUsed = previousState.WasUsed;
                // LastBought is still NaN here, and any comparison with NaN is false, so this
                // always takes the previous state's value.
                LastBought = LastBought > previousState.LastBought ? LastBought : previousState.LastBought;
            }
        }

        /// <summary>
        /// WasUsed holds if either side used the card; LastBought takes the later of the two
        /// purchase times, a side never bought (NaN) giving way to the other.
        /// </summary>
        public void Merge(ResourceCardNodeState their, MergeByTimestamp mergeByTimeStamp)
        {
            WasUsed = WasUsed || their.WasUsed;
            LastBought = LastBought > their.LastBought || double.IsNaN(their.LastBought) ? LastBought : their.LastBought;
        }

        /// <summary>
        /// Clones this state, initializing the clone with the current data of this one.
        /// </summary>
        public ResourceCardNodeState Clone()
        {
            return new ResourceCardNodeState(this);
        }

        /// <summary>
        /// Return if this node is marked as completed.
        /// </summary>
        [JsonIgnore]
        public bool IsCompleted
        {
            get
            {
                return WasUsed;
            }
        }

        internal void BuyResourceCard()
        {
            WasUsed = true;
            LastBought = JPTime.Now;
        }
    }

    /// <summary>
    /// Container to store node states. Based on the branch id and index, you can retrieve the corresponding state
    /// </summary>
    public class NodeStateContainer
    {
        /// <summary>
        /// All level node states
        /// </summary>
        public GenericNSContainer<LevelNodeState> Levels = new GenericNSContainer<LevelNodeState>();
        public GenericNSContainer<FactoryNodeState> Factories = new GenericNSContainer<FactoryNodeState>();
        /// <summary>
        /// All monument node states
        /// </summary>
        public GenericNSContainer<MonumentNodeState> Monuments = new GenericNSContainer<MonumentNodeState>();
        /// <summary>
        /// All Resource Card node states
        /// </summary>
        public GenericNSContainer<ResourceCardNodeState> ResourceCards = new GenericNSContainer<ResourceCardNodeState>();
        /// <summary>
        /// All boost nodes
        /// </summary>
        public GenericNSContainer<BoostNodeState> Boosts = new GenericNSContainer<BoostNodeState>();

        public NodeStateContainer()
        {
        }

        public NodeStateContainer(NodeStateContainer other)
        {
            Levels = new GenericNSContainer<LevelNodeState>(other.Levels);
            Factories = new GenericNSContainer<FactoryNodeState>(other.Factories);
            Monuments = new GenericNSContainer<MonumentNodeState>(other.Monuments);
            ResourceCards = new GenericNSContainer<ResourceCardNodeState>(other.ResourceCards);
            Boosts = new GenericNSContainer<BoostNodeState>(other.Boosts);
        }

        /// <summary>
        /// Get amount of nodes in container.
        /// </summary>
        [JsonIgnore]
        public int TotalNodeCount
        {
            get
            {
                // Boost states are not included in this count.
                return Levels.CountNodes() + Factories.CountNodes() + Monuments.CountNodes() + ResourceCards.CountNodes();
            }
        }

        /// <summary>
        /// Merges two node state containers (mine and their) and returns the new merged container
        /// </summary>
        /// <param name="my">My node state container</param>
        /// <param name="their">Their node state container</param>
        /// <param name="mergeByTimestamp">Decide if the state that is the newest is the one that matters</param>
        public static NodeStateContainer Merge(NodeStateContainer my, NodeStateContainer their, MergeByTimestamp mergeByTimestamp)
        {
            // Each category is merged on its own into a new container.
            var mergedContainer = new NodeStateContainer();

            mergedContainer.Levels = GenericNSContainer<LevelNodeState>.Merge(my.Levels, their.Levels, mergeByTimestamp);

            mergedContainer.Factories = GenericNSContainer<FactoryNodeState>.Merge(my.Factories, their.Factories, mergeByTimestamp);

            mergedContainer.Monuments = GenericNSContainer<MonumentNodeState>.Merge(my.Monuments, their.Monuments, mergeByTimestamp);

            mergedContainer.ResourceCards = GenericNSContainer<ResourceCardNodeState>.Merge(my.ResourceCards, their.ResourceCards, mergeByTimestamp);

            mergedContainer.Boosts = GenericNSContainer<BoostNodeState>.Merge(my.Boosts, their.Boosts, mergeByTimestamp);

            return mergedContainer;
        }

        /// <summary>
        /// Every state stored under a removed branch name is dropped from all five categories.
        /// Names with no stored states are skipped.
        /// </summary>
        public void RemoveBranches(IEnumerable<MapBranchConfig> branchesToRemove)
        {
            // remove all states that come from a removed branch
            foreach (var config in branchesToRemove)
            {
                RemoveFromBranch(Levels, config.Name);
                RemoveFromBranch(Factories, config.Name);
                RemoveFromBranch(Monuments, config.Name);
                RemoveFromBranch(ResourceCards, config.Name);
                RemoveFromBranch(Boosts, config.Name);
            }
        }

        private void RemoveFromBranch<T>(GenericNSContainer<T> container, string branchToRemove) 
            where T : class, IMergeable<T>, ICloneable<T>
        {
            if (container.NodeStatesByBranch.ContainsKey(branchToRemove)) {
                container.NodeStatesByBranch.Remove(branchToRemove);
            }
        }

        /// <summary>
        /// Only Unlocked nodes are stored, so Locked and Unavailable nodes read back with default
        /// state. An unknown node type throws whatever its interaction state. The sub-state is
        /// stored by reference.
        /// </summary>
        public void Add(NodeModel node)
        {
            switch (node.NodeConfig.Type) {
                case MapNodeType.Level:
                    if (node.State.InteractionState == InteractionState.Unlocked) {
                        Levels.Add(node.BranchName, node.Index, node.State.LevelState);
                    }
                    break;
                case MapNodeType.Factory:
                    if (node.State.InteractionState == InteractionState.Unlocked) {
                        Factories.Add(node.BranchName, node.Index, node.State.FactoryState);
                    }
                    break;
                case MapNodeType.Monument:
                    if (node.State.InteractionState == InteractionState.Unlocked) {
                        Monuments.Add(node.BranchName, node.Index, node.State.MonumentState);
                    }
                    break;
                case MapNodeType.ResourceCard:
                    if (node.State.InteractionState == InteractionState.Unlocked) {
                        ResourceCards.Add(node.BranchName, node.Index, node.State.ResourceCardState);
                    }
                    break;
                case MapNodeType.Boost:
                    if (node.State.InteractionState == InteractionState.Unlocked) {
                        Boosts.Add(node.BranchName, node.Index, node.State.BoostNodeState);
                    }
                    break;
                default:
                    throw new ConfigException("PlayerState: No, not yet");
            }
        }

        /// <summary>
        /// For a given branch name and index, polls all containers for a state. If it encounters one, returns it
        /// </summary>
        /// <param name="branch">The branch wanted</param>
        /// <param name="index">The index in that branch</param>
        public GeneralNodeState GetAnyState(string branch, int index)
        {
            // Categories are searched in the order Level, Factory, Monument, ResourceCard, Boost,
            // and the first hit wins. With no hit the result is Unavailable with no sub-state, and
            // its IsCompleted is false.
            var state = new GeneralNodeState();
            LevelNodeState level;
            if (Levels.TryGetValue(branch, index, out level))
            {
                state.LevelState = level;
                state.InteractionState = InteractionState.Unlocked;
                return state;
            }
            FactoryNodeState fac;
            if (Factories.TryGetValue(branch, index, out fac))
            {
                state.FactoryState = fac;
                state.InteractionState = InteractionState.Unlocked;
                return state;
            }
            MonumentNodeState mon;
            if (Monuments.TryGetValue(branch, index, out mon))
            {
                state.MonumentState = mon;
                state.InteractionState = InteractionState.Unlocked;
                return state;
            }
            ResourceCardNodeState res;
            if (ResourceCards.TryGetValue(branch, index, out res))
            {
                state.ResourceCardState = res;
                state.InteractionState = InteractionState.Unlocked;
                return state;
            }
            BoostNodeState boost;
            if (Boosts.TryGetValue(branch, index, out boost))
            {
                state.BoostNodeState = boost;
                state.InteractionState = InteractionState.Unlocked;
                return state;
            }

            return state;
        }

        /// <summary>
        /// Only the requested category is searched. A miss returns an Unavailable state with no
        /// sub-state, and an unknown type throws.
        /// </summary>
        public GeneralNodeState GetState(string branch, int index, MapNodeType type)
        {
            var state = new GeneralNodeState();
            LevelNodeState level;
            FactoryNodeState fac;
            MonumentNodeState mon;
            ResourceCardNodeState res;
            BoostNodeState boost;
            switch (type)
            {
                case MapNodeType.Level:
                    if (Levels.TryGetValue(branch, index, out level))
                    {
                        state.LevelState = level;
                        state.InteractionState = InteractionState.Unlocked;
                    }
                    break;
                case MapNodeType.Factory:
                    if (Factories.TryGetValue(branch, index, out fac))
                    {
                        state.FactoryState = fac;
                        state.InteractionState = InteractionState.Unlocked;
                    }
                    break;
                case MapNodeType.Monument:
                    if (Monuments.TryGetValue(branch, index, out mon))
                    {
                        state.MonumentState = mon;
                        state.InteractionState = InteractionState.Unlocked;
                    }
                    break;
                case MapNodeType.ResourceCard:
                    if (ResourceCards.TryGetValue(branch, index, out res))
                    {
                        state.ResourceCardState = res;
                        state.InteractionState = InteractionState.Unlocked;
                    }
                    break;
                case MapNodeType.Boost:
                    if (Boosts.TryGetValue(branch, index, out boost))
                    {
                        state.BoostNodeState = boost;
                        state.InteractionState = InteractionState.Unlocked;
                    }
                    break;
                default:
                    throw new ConfigException("PlayerState: Not yet");
            }

            return state;
        }
    }
}
