/*
 * Keeps one PlayerState instance, which the language, last played world and current area read and
 * write. Every other query returns a fixed answer, and every write does nothing. GetNodeState
 * hands out a blank state on each call, so map progress never carries over. Start and Cleanup only
 * flip Started. FinishedLevel raises its event so that end-of-level listeners still run.
 */
using System;
using System.Collections.Generic;
using Alsanor.Services.Core.Data;

namespace DorlaRia
{
    /// <summary>
    /// Player state of a game-scene-only run: a fresh state that is never loaded, saved or synced.
    /// The player holds no resources, boosts or unlocked features, so nothing can be bought; lives
    /// never run out, so the level can be played again and again.
    /// </summary>
    public class NullPlayerStateService : NullServiceBase, IPlayerStateService
    {
        /// <summary>
        /// The only state held here. GetCurrentPlayerState returns this same instance each time.
        /// </summary>
        private readonly PlayerState _playerState = new PlayerState();

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check; nothing in this class
        /// raises it.
        /// </summary>
        public event Action OnInventoryStateChange = delegate {};
        /// <summary>
        /// Raised only by FinishedLevel.
        /// </summary>
        public event Action OnPlayerStateLevelFinishUpdate = delegate {};

        public NullPlayerStateService()
        {
        }

        /// <summary>
        /// Set by Start and cleared by Cleanup; nothing else here reads it.
        /// </summary>
        public bool Started { get; private set; }

        public override void Start()
        {
            Started = true;
        }

        public override void Cleanup(bool triggeredManually)
        {
            Started = false;
        }

        /// <summary>
        /// A new state of the requested type on each call, so a change made to one is never seen by
        /// a later call for the same node.
        /// </summary>
        public GeneralNodeState GetNodeState(string branchName, int index, MapNodeType type = MapNodeType.Level)
        {
            return new GeneralNodeState(type);
        }

        public PlayerState GetCurrentPlayerState()
        {
            return _playerState;
        }

        public LocalizationConstants.Language Language
        {
            get { return _playerState.Language; }
            set { _playerState.Language = value; }
        }

        public int LastPlayedWorldID
        {
            get { return _playerState.LastPlayedWorldID; }
            set { _playerState.LastPlayedWorldID = value; }
        }

        public int GetCurrentAreaID()
        {
            return _playerState.CurrentAreaID;
        }

        public void SetCurrentAreaID(int value)
        {
            _playerState.CurrentAreaID = value;
        }

        /// <summary>
        /// Stays 0 whatever has been played, since no progress is recorded.
        /// </summary>
        public int GetMaxLevelUnlocked()
        {
            return 0;
        }

        #region Resources

        /// <summary>
        /// A new empty list on each get, so anything added to it is dropped.
        /// </summary>
        public List<Resource> LastWonRewards
        {
            get { return new List<Resource>(); }
        }

        public Dictionary<ResourceType, Resource> BonusRewardsByType
        {
            get { return new Dictionary<ResourceType, Resource>(); }
        }

        /// <summary>
        /// Always false, so every affordability check fails.
        /// </summary>
        public bool HasEnoughResource(Resource resource)
        {
            return false;
        }

        public bool HasEnoughResources(List<Resource> resources)
        {
            return false;
        }

        public void GivePlayerResources(List<Resource> resources)
        {
        }

        /// <summary>
        /// Takes nothing and returns false. NodeModel.BuildMonument ignores this result and still
        /// marks the monument built.
        /// </summary>
        public bool TakePlayerResources(List<Resource> resources)
        {
            return false;
        }

        public void GiveLevelRewards(List<Resource> wonResources)
        {
        }

        public int GetCurrentResourceAmount(ResourceType type)
        {
            return 0;
        }

        public int GetCurrentResourceAmountDelta(ResourceType type)
        {
            return 0;
        }

        public int GetBoostAmount(BoostType type)
        {
            return 0;
        }

        public void UseBoost(BoostType type)
        {
        }

        public void ResetDelta()
        {
        }

        public bool IsPayer()
        {
            return false;
        }

        public void MarkUserAsPayer()
        {
        }

        /// <summary>
        /// No requirement is ever counted as met.
        /// </summary>
        public bool MetsRequirements(PlayerRequirements requirements)
        {
            return false;
        }

        public bool TryClaimMissionReward(string missionId, Resource reward)
        {
            return false;
        }

        #endregion

        #region Progress

        public bool IsFeatureUnlocked(Feature featureUnlocked)
        {
            return false;
        }

        /// <summary>
        /// None: no meta tutorial has a saved step to continue from.
        /// </summary>
        public Option<int> StepToContinueMetaTutorial(string tutorialName)
        {
            return Option.None;
        }

        public void SaveMetaTutorialProgress(string tutorialName, int stepToContinueFrom)
        {
        }

        /// <summary>
        /// Always false, and MarkTutorialFinished records nothing, so every check of a tutorial
        /// gives the same answer.
        /// </summary>
        public bool IsTutorialFinished(string name)
        {
            return false;
        }

        public void MarkTutorialFinished(string name)
        {
        }

        public void ClearTutorialsFinished()
        {
        }

        public void QuitLevel(LevelPlayStats stats)
        {
        }

        /// <summary>
        /// Stores no result and only raises the finish event, so listeners still refresh after a
        /// level.
        /// </summary>
        public void FinishedLevel(LevelPlayOutcome outcome, int score, int movesLimit, int movesLeft)
        {
            OnPlayerStateLevelFinishUpdate();
        }

        public void ResetPlayerState(bool onlyClear = false, bool prioritizeInMerge = true)
        {
        }

        public void ResetCurrentWorldProgress(IEnumerable<MapBranchConfig> branchesUsedInCurrentWorld)
        {
        }

        public void ReplacePlayerState(PlayerState playerState)
        {
        }

        #endregion

        #region Lives

        /// <summary>
        /// UseLife takes nothing, so a lost level never costs a life.
        /// </summary>
        public bool HasLives()
        {
            return true;
        }

        public bool HasUnlimitedLives()
        {
            return false;
        }

        public int GetLivesAmount()
        {
            // Reports a full bar, using the cap from PlayerState.
            return PlayerState.MAX_LIVES;
        }

        public int GetLivesAmountDelta()
        {
            return 0;
        }

        public int GetUnlimitedLivesSecondsLeft()
        {
            return 0;
        }

        /// <summary>
        /// None: with full lives there is no renew timer.
        /// </summary>
        public Option<int> GetLivesSecondsUntilRenew()
        {
            return Option.None;
        }

        public void RefillLives()
        {
        }

        public void UseLife()
        {
        }

        public void AddLives(int amount)
        {
        }

        public void SetLifeLossPending(bool state, bool saveImmediately)
        {
        }

        #endregion

        #region Storage and sync

        /// <summary>
        /// Nothing is written, so a restart always begins from a fresh PlayerState.
        /// </summary>
        public void SaveState(bool updateProgress = true, bool sync = false)
        {
        }

        public void MigrateToCurrentState(ISbsData sbsData)
        {
        }

        /// <summary>
        /// There is no server: the handler hears that the sync failed.
        /// </summary>
        public void SyncUser(Action<bool> completionHandler = null, bool forceImmediateUse = false)
        {
            if (completionHandler != null)
            {
                // Runs at once, before SyncUser returns, instead of after a server round trip.
                completionHandler(false);
            }
        }

        public bool SyncWithServer()
        {
            return false;
        }

        public void MergePendingStateAndSaveWithoutSync()
        {
        }

        /// <summary>
        /// No timestamp is kept, so none can be in the future.
        /// </summary>
        public bool HasFutureTimeStamp()
        {
            return false;
        }

        public void SetTimeStampToPast()
        {
        }

        public bool HasPendingUserState()
        {
            return false;
        }

        #endregion
    }
}
