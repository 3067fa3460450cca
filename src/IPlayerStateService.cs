/*
 * Contract for the player's saved state: node states, current area, resources, boosts, lives,
 * tutorial progress, mission rewards and payer status. SaveState takes flags for updating progress
 * and for syncing. SyncUser, SyncWithServer and MergePendingStateAndSaveWithoutSync handle the
 * server side, with pending state and timestamps checked by their own methods.
 */
using System;
using System.Collections.Generic;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Saga;

namespace DorlaRia
{
    public interface IPlayerStateService : IService
    {
        event Action OnInventoryStateChange;
        event Action OnPlayerStateLevelFinishUpdate;
        bool Started { get; }
        /// <summary>
        /// type defaults to MapNodeType.Level, so nodes of other types must pass it.
        /// </summary>
        GeneralNodeState GetNodeState(string branchName, int index,
                                      MapNodeType type = MapNodeType.Level);
        PlayerState GetCurrentPlayerState();
        LocalizationConstants.Language Language { get; set; }
        int GetCurrentAreaID();
        void SetCurrentAreaID(int value);
        int GetMaxLevelUnlocked();
        bool HasEnoughResource(Resource resource);
        bool HasEnoughResources(List<Resource> resources);
        List<Resource> LastWonRewards { get; }
        Dictionary<ResourceType, Resource> BonusRewardsByType { get; }
        bool IsFeatureUnlocked(Feature featureUnlocked);
        /// <summary>
        /// Returns an Option, so a tutorial with no step to continue from can be told apart.
        /// </summary>
        Option<int> StepToContinueMetaTutorial(string tutorialName);
        bool MetsRequirements(PlayerRequirements requirements);

        int LastPlayedWorldID { get; set; }

        void SaveState(bool updateProgress = true, bool sync = false);
        void QuitLevel(LevelPlayStats stats);
        void FinishedLevel(LevelPlayOutcome outcome, int score, int max, int movesRemaining);
        void ResetPlayerState(bool onlyClear = false, bool prioritizeInMerge = true);
        void ResetCurrentWorldProgress(IEnumerable<MapBranchConfig> branchesUsedInCurrentWorld);
        void ReplacePlayerState(PlayerState playerState);
        void GivePlayerResources(List<Resource> resources);
        /// <summary>
        /// TakePlayerResources reports success through its bool, unlike GivePlayerResources.
        /// </summary>
        bool TakePlayerResources(List<Resource> resources);
        void GiveLevelRewards(List<Resource> wonResources);
        int GetCurrentResourceAmount(ResourceType type);
        int GetBoostAmount(BoostType type);
        void UseBoost(BoostType type);
        void SaveMetaTutorialProgress(string tutorialName, int stepToContinueFrom);
        void SetLifeLossPending(bool state, bool saveImmediately);
        void MigrateToCurrentState(ISbsData sbsData);
        bool HasLives();
        bool HasUnlimitedLives();
        int GetLivesAmount();
        /// <summary>
        /// GetLivesSecondsUntilRenew returns an Option, so there may be no renewal time to report.
        /// </summary>
        int GetUnlimitedLivesSecondsLeft();
        void RefillLives();
        Option<int> GetLivesSecondsUntilRenew();
        void UseLife();
        void AddLives(int amount);
        bool IsTutorialFinished(string name);
        void MarkTutorialFinished(string name);
        void ClearTutorialsFinished();
        void ResetDelta();
        int GetLivesAmountDelta();
        int GetCurrentResourceAmountDelta(ResourceType type);
        /// <summary>
        /// completionHandler receives a bool result, and forceImmediateUse defaults to false.
        /// </summary>
        void SyncUser(Action<bool> completionHandler = null, bool forceImmediateUse = false);
        bool SyncWithServer();
        void MergePendingStateAndSaveWithoutSync();
        bool HasFutureTimeStamp();
        void SetTimeStampToPast();
        bool HasPendingUserState();
        bool IsPayer();
        void MarkUserAsPayer();
        bool TryClaimMissionReward(string missionId, Resource reward);
    }
}
