/*
 * Holds a player's saved progress (node states, inventory, lives, an unlimited-lives timer,
 * tutorials, language and claimed missions) and reconciles two copies of it. MergeStates copies
 * one state wholesale when exactly one side has PrioritizeInMerge set. Otherwise it builds a fresh
 * state field by field, taking most scalars from the copy with the later TimeStamp and combining
 * the collections. The copy constructor and the merge rebuild lives from only an amount and a
 * renew-cycle start, so InitializeLives then reapplies limits from MetaGameConfig. Resource calls
 * send unlimited-lives grants to the timer and all other resources to Inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DorlaRia
{
    public class PlayerState : ITimeStampable
    {
        /// <summary>
        /// Serialized schema version; PlayerStateMigrations builds the migrations up to the 2to3
        /// step.
        /// </summary>
        public const int VERSION = 3;
        /// <summary>
        /// Log category used by the warnings in InitializeLives.
        /// </summary>
        public const string BUCKET_NAME = "PlayerState";

        public int CurrentAreaID = 1; // only used to save last selected world now, world Id not equal area id anymore
        public NodeStateContainer NodeStates = new NodeStateContainer();
        public Inventory Inventory = new Inventory();
        /// <summary>
        /// MAX_LIVES is a static field, so its initializer has run before any instance exists, and
        /// a new state starts with 5 lives unless MAX_LIVES was changed first.
        /// </summary>
        public RenewingResource lives = new RenewingResource(ResourceType.Lives, MAX_LIVES);
        /// <summary>
        /// Starts with zero seconds, so HasUnlimitedLives is false until an UnlimitedLives resource
        /// adds time.
        /// </summary>
        public JPTime UnlimitedLives = new JPTime(0);
        /// <summary>
        /// May stay null; the copy constructor and MergeMetaTutorials both accept a null map.
        /// </summary>
        public Dictionary<string, int> MetaTutorialsSeen;
        public string LanguageID = "en";
        public LocalizationConstants.Language Language = LocalizationConstants.DEFAULT_LANGUAGE;
        public TutorialStateModel InGameTutorialState = new TutorialStateModel ();
        public int LastPlayedWorldID = 1;
        /// <summary>
        /// Set when a life should be deducted; MergeStates takes it from the newer state, applies
        /// it through MergeLives and then clears it.
        /// </summary>
        public bool PendingLifeLoss;
        public bool FutureTimeStamped;
        public DateTime TimeStamp;
        /// <summary>
        /// When exactly one side of a merge has this set, that side wins outright.
        /// </summary>
        public bool PrioritizeInMerge;
        public bool IsPayer;
        /// <summary>
        /// Mission ids whose reward was granted; TryClaimMissionReward checks it so each id pays
        /// out once.
        /// </summary>
        public List<string> MissionClaimedById = new List<string>();

        public PlayerState() {}

        public static int MAX_LIVES = 5;

        /// <summary>
        /// The new state starts with a TimeStamp of now, so a merge against any older save takes
        /// its timestamp-based fields from this one.
        /// </summary>
        public static PlayerState CreateNewPlayerState(bool prioritizeInMerge)
        {
            var stateWithDefaultValues = new PlayerState();
            stateWithDefaultValues.PrioritizeInMerge = prioritizeInMerge;
            stateWithDefaultValues.SetTimeStamp(DateTime.UtcNow);
            return stateWithDefaultValues;
        }

        /// <summary>
        /// Collections and lives are rebuilt, not shared with other. PrioritizeInMerge and IsPayer
        /// are not assigned, so they keep their defaults. Lives get only amount and cycle start,
        /// without limits, which is why MergeStates calls InitializeLives on every copy it returns.
        /// </summary>
        public PlayerState(PlayerState other)
        {
            CurrentAreaID = other.CurrentAreaID;
            NodeStates = new NodeStateContainer(other.NodeStates);
            Inventory = new Inventory(other.Inventory);
            lives = new RenewingResource(ResourceType.Lives, other.lives.amount);
            lives.LastRenewCycleStart = other.lives.LastRenewCycleStart;
            LanguageID = other.LanguageID;
            Language = other.Language;
            if(other.MetaTutorialsSeen != null)
            {
                MetaTutorialsSeen = new Dictionary<string, int>(other.MetaTutorialsSeen);
            }
            if(other.MissionClaimedById != null) {
                MissionClaimedById = new List<string>(other.MissionClaimedById);
            }
            LastPlayedWorldID = other.LastPlayedWorldID;
            InGameTutorialState = new TutorialStateModel(other.InGameTutorialState);
            TimeStamp = other.TimeStamp;
            UnlimitedLives = other.UnlimitedLives;
            FutureTimeStamped = other.FutureTimeStamped;
            PendingLifeLoss = other.PendingLifeLoss;
        }

        /// <summary>
        /// Returns default when there are no level states.
        /// </summary>
        [JsonIgnore]
        public NodePath HighestUnlockedNodePath
        {
            get
            {
                if (NodeStates != null && NodeStates.Levels != null)
                {
                    return NodeStates.Levels.LastNodePath();
                }
                return default;
            }
        }

        /// <summary>
        /// Counts the level nodes in NodeStates, and falls back to 1 when there are none, so
        /// callers always get at least level one.
        /// </summary>
        [JsonIgnore]
        public int HighestUnlockedLevelNumber
        {
            get
            {
                if(NodeStates != null && NodeStates.Levels != null)
                {
                    return NodeStates.Levels.CountNodes();
                }
                return 1;
            }
        }

        /// <summary>
        /// Worlds hold 120 levels here: 120 levels gives Ceiling(1.0) = 1, 121 gives Ceiling(1.008)
        /// = 2, and the fallback of 1 gives world 1.
        /// </summary>
        [JsonIgnore]
        public int HighestUnlockedWorld
        {
            get
            {
                return (int)Math.Ceiling(HighestUnlockedLevelNumber / 120d);
            }
        }

        public void SetTimeStamp(DateTime stamp)
        {
            TimeStamp = stamp;
        }

        /// <summary>
        /// Order of arguments matters: on equal timestamps most fields come from theirState, but
        /// MergeWorldID keeps myState's world, and Language always comes from myState.
        /// </summary>
        public static PlayerState MergeStates(PlayerState myState, PlayerState theirState)
        {
            if (myState.PrioritizeInMerge && !theirState.PrioritizeInMerge)
            {
                var finalState = new PlayerState (myState);
                InitializeLives(finalState);
                return finalState;
            } else if (!myState.PrioritizeInMerge && theirState.PrioritizeInMerge)
            {
                var finalState = new PlayerState (theirState);
                InitializeLives(finalState);
                return finalState;
            }

            var mergedState = new PlayerState();
            mergedState.PrioritizeInMerge = false;

            // The ">" tests below send ties to theirState.
            mergedState.LastPlayedWorldID = MergeWorldID(myState, theirState);

            mergedState.CurrentAreaID = myState.TimeStamp > theirState.TimeStamp ?
                                        myState.CurrentAreaID : theirState.CurrentAreaID;

            var mergeMethod = myState.TimeStamp > theirState.TimeStamp ?
                               MergeByTimestamp.MyStateNewer : MergeByTimestamp.TheirStateNewer;
            mergedState.NodeStates = NodeStateContainer.Merge(myState.NodeStates,
                                                              theirState.NodeStates,
                                                              mergeMethod);

            // Inventory.Merge receives both whole states, not just their inventories.
            mergedState.Inventory = Inventory.Merge(myState, theirState);

            bool pendingLifeLoss = myState.TimeStamp > theirState.TimeStamp ?
                                        myState.PendingLifeLoss : theirState.PendingLifeLoss;
            // The pending loss from the newer state is applied once here and cleared, so merging
            // the result again does not deduct a second life.
            mergedState.lives = MergeLives(myState, theirState, pendingLifeLoss);
            mergedState.PendingLifeLoss = false;

            // Lives built by MergeLives have no limits yet; this reapplies them from config.
            InitializeLives(mergedState);

            // This is hardly merging. Simply use the Language data from My state.
            mergedState.LanguageID = myState.LanguageID;
            mergedState.Language = myState.Language;
            mergedState.MetaTutorialsSeen = MergeMetaTutorials(myState.MetaTutorialsSeen, 
                                                              theirState.MetaTutorialsSeen);

            mergedState.InGameTutorialState = TutorialStateModel.MergeStates(myState.InGameTutorialState, 
                                                             theirState.InGameTutorialState);

            // The result carries the later of the two timestamps, so it counts as the newest copy
            // in a later merge.
            mergedState.TimeStamp =  myState.TimeStamp > theirState.TimeStamp ? 
                            myState.TimeStamp : theirState.TimeStamp;

            // Once either side is flagged, the merged state stays flagged, and the same holds for
            // IsPayer.
            mergedState.FutureTimeStamped = myState.FutureTimeStamped || theirState.FutureTimeStamped;
            mergedState.IsPayer = myState.IsPayer || theirState.IsPayer;

            // Keeps whichever timer has more seconds left; on a tie theirState's timer is used.
            mergedState.UnlimitedLives = myState.UnlimitedLives.SecondsLeft <= theirState.UnlimitedLives.SecondsLeft ? theirState.UnlimitedLives : myState.UnlimitedLives;
            mergedState.MissionClaimedById = new List<string>(myState.MissionClaimedById);
            mergedState.MissionClaimedById.AddRange(theirState.MissionClaimedById);
            
            return mergedState;
        }

        /// <summary>
        /// Unlike the other timestamp picks, a tie keeps myState's world, because theirState must
        /// be strictly newer to win.
        /// </summary>
        static int MergeWorldID(PlayerState myState, PlayerState theirState)
        {
            int mergedWorldID = myState.LastPlayedWorldID;
            if (theirState.TimeStamp > myState.TimeStamp)
            {
                mergedWorldID = theirState.LastPlayedWorldID;
            }

            return mergedWorldID;
        }

        /// <summary>
        /// Does nothing to lives when no IConfigService is registered or MetaGameConfig is absent,
        /// so the lives then keep whatever limits they already had. A null lives object is replaced
        /// with one filled to LivesRenewLimit.
        /// </summary>
        static void InitializeLives(PlayerState state)
        {
            if(ServiceLocator.Has<IConfigService>()) {
                Option<MetaGameConfig> result = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
                if (result.HasValue) {
                    var config = result.Value;
                    if (state.lives == null) {
                        JPDebug.LogWarning(PlayerState.BUCKET_NAME, "Trying to initialize null lives.");
                        state.lives = new RenewingResource(ResourceType.Lives, config.LivesRenewLimit);
                    }
                    state.lives.ConfigureLimits(1, config.LivesRenewLimit, config.LivesRenewInterval);
                    // The returned amount is discarded.
                    state.lives.GetAmount ();
                }
            } else
            {
                JPDebug.LogWarning(PlayerState.BUCKET_NAME, "No ConfigService available.");
            }
        }

        /// <summary>
        /// Keys from both maps are kept, and a shared key keeps the larger count. For example, mine
        /// {a:1} and theirs {a:3, b:2} give {a:3, b:2}. When mine is null a copy of theirs is
        /// returned, or null if both are null.
        /// </summary>
        static Dictionary<string, int> MergeMetaTutorials(Dictionary<string, int> mine, Dictionary<string, int> theirs)
        {
            Dictionary<string, int> merged = null;
            if (mine != null)
            {
                merged = new Dictionary<string, int>(mine);
            } else
            {
                if(theirs != null)
                {
                    merged = new Dictionary<string, int>(theirs);
                }
                return merged;
            }

            if(theirs == null)
            {
                return merged;
            }

            foreach(var kvp in theirs)
            {
                if(!merged.ContainsKey(kvp.Key))
                {
                    merged.Add(kvp.Key, kvp.Value);
                } else {
                    merged[kvp.Key] = UnityEngine.Mathf.Max(merged[kvp.Key], kvp.Value);
                }
            }
            return merged;
        }

        /// <summary>
        /// Starts from the lives of the state with the later TimeStamp. With pendingLifeLoss, 3
        /// lives become 2 and the renew cycle restarts at that state's timestamp, while 0 lives
        /// stay at 0 because of the Max clamp.
        /// </summary>
        static RenewingResource MergeLives(PlayerState mine, PlayerState theirs, bool pendingLifeLoss)
        {
            RenewingResource latest = mine.TimeStamp > theirs.TimeStamp ? mine.lives : theirs.lives;
            DateTime latestTimestamp = mine.TimeStamp > theirs.TimeStamp ? mine.TimeStamp : theirs.TimeStamp;

            int amount = latest.amount;
            int cycleStart = latest.LastRenewCycleStart;
            if (pendingLifeLoss)
            {
                amount = UnityEngine.Mathf.Max(0, amount - 1);
                cycleStart = JPTime.CustomTimeStamp(latestTimestamp);
            }

            RenewingResource merged = new RenewingResource(ResourceType.Lives, amount);
            merged.LastRenewCycleStart = cycleStart;
            return merged;
        }

        /// <summary>
        /// Returns None when the node has no LevelState, so an unplayed node is not read as a score
        /// of zero.
        /// </summary>
        public Option<int> GetHighScore(string branchName, int index)
        {
            var state = NodeStates.GetAnyState(branchName, index);
            if (state.LevelState != null)
            {
                return Option.Create(state.LevelState.HighScore);
            }
            return Option.None;
        }

        /// <summary>
        /// Rebuilds NodeStates from every node of the given areas, then merges the previously held
        /// states in with MergeByTimestamp.TheirStateNewer, passing the area-built container as the
        /// second argument.
        /// </summary>
        public void MergeIntoNodeState(List<AreaModel> areas)
        {
            var parsedNodes = NodeStates;
            NodeStates = new NodeStateContainer();
            try {
                foreach (var area in areas)
                {
                    foreach (var node in area.Nodes)
                    {
                        NodeStates.Add(node);
                    }
                }
                if (parsedNodes != null)
                {
                    NodeStates = NodeStateContainer.Merge(parsedNodes, NodeStates, MergeByTimestamp.TheirStateNewer);
                }
            }
            catch(ConfigException e)
            {
                UnityEngine.Debug.LogError(e.Message);
                // A ConfigException while building or merging restores the states held before the
                // call, dropping the partly built container.
                NodeStates = parsedNodes;
            }
        }

        /// <summary>
        /// For UnlimitedLives the resource amount is added as seconds to the timer and never
        /// reaches Inventory.
        /// </summary>
        public void AddResource(Resource resource)
        {
            if(resource.type == ResourceType.UnlimitedLives) {
                UnlimitedLives.AddSeconds(resource.amount);
            } else {
                Inventory.Add(resource);
            }
        }

        public void AddResources(List<Resource> resources)
        {
            foreach(Resource r in resources)
            {
                this.AddResource(r);
            }
        }

        /// <summary>
        /// Every resource is checked before any is removed, so when one is short the method returns
        /// false with nothing taken.
        /// </summary>
        public bool RemoveResources(List<Resource> resources)
        {
            if(!this.HasEnoughResources(resources))
            {
                return false;
            }
            foreach(Resource r in resources)
            {
                RemoveResource(r);
            }
            return true;
        }

        internal int GetCurrentResourseAmount(ResourceType type)
        {
            return Inventory.GetAmount(type);
        }

        public bool RemoveResource(Resource reward)
        {
            return Inventory.Remove(reward);
        }

        public void ResetResource(ResourceType type)
        {
            Inventory.Reset(type);
        }

        public bool HasEnoughResource(Resource resource)
        {
            return HasEnoughResource(resource.type, resource.amount);
        }

        public bool HasEnoughResource(ResourceType type, int amount)
        {
            return Inventory.HasEnough(type, amount);
        }

        public bool HasEnoughResources(List<Resource> resources)
        {
            foreach(Resource resource in resources)
            {
                if(!HasEnoughResource(resource.type, resource.amount))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlimited lives are checked first, so the lives counter is not consulted while the timer
        /// runs.
        /// </summary>
        public bool HasLives()
        {
            return HasUnlimitedLives () || lives.GetAmount() > 0;
        }

        /// <summary>
        /// While unlimited lives are active no life is subtracted.
        /// </summary>
        public void UseLife()
        {
            if (HasUnlimitedLives()) {
                return;
            }
            lives.Subtract (1, -1);
        }

        public bool HasUnlimitedLives()
        {
            return UnlimitedLives.SecondsLeft > 0;
        }

        /// <summary>
        /// Clears the amount deltas of both lives and Inventory.
        /// </summary>
        public void ResetDelta()
        {
            lives.ResetDelta ();
            Inventory.ResetDelta ();
        }

        public int GetResourceAmountDelta(ResourceType type)
        {
            return Inventory.GetAmountDelta (type);
        }

        public bool HasClaimedMissionReward(string id)
        {
            return MissionClaimedById.Contains(id);
        }

        /// <summary>
        /// Grants the reward and records the id only on the first call for that id; later calls
        /// return false and grant nothing.
        /// </summary>
        public bool TryClaimMissionReward(string id, Resource reward) 
        {
            if (!HasClaimedMissionReward(id)) 
            {
                AddResource(reward);
                MissionClaimedById.Add(id);
                return true;
            }
            return false;
        }
    }
}
