/*
 * Accepts every tracking call and drops it. No method here reads its arguments, returns a value or
 * raises an event, so callers run as they would with real tracking but nothing is sent or stored.
 * The lifecycle calls come from NullServiceBase, which does nothing either.
 */
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Tracking service of a game-scene-only run: nothing is tracked or stored, and external
    /// tracking calls get no parameters added.
    /// </summary>
    public class NullTrackingService : NullServiceBase, ITrackingService
    {
        public NullTrackingService()
        {
        }

        /// <summary>
        /// The move limit is not kept, so later level calls have nothing to refer to.
        /// </summary>
        public void PrepareLevel(int moveLimit)
        {
        }

        public void PlayLevel(NodeModel levelNode, int playedTier, int worldPlayed)
        {
        }

        /// <summary>
        /// The full end-of-level report is discarded, including objectives, stats and load time.
        /// </summary>
        public void TrackFinishLevel(NodeModel currentLevelNode, int playedTier, int moveLimit, int score,
            LevelPlayOutcome outcome, float overallProgress, List<IObjective> objectives,
            LevelPlayStats levelPlayStats, PuzzlePieceBuilderStats builderStats,
            FPSInfo fpsStats, long loadTimeInMS, ChurnGroup churnGroup)
        {
        }

        public void TrackEvent(string eventName, int eventValue, string eventParam)
        {
        }

        public void TrackLevelRewardsWon(List<Resource> rewards)
        {
        }

        public void TrackCollectFromFactory(NodePath path, Resource collectedResource)
        {
        }

        public void TrackSpendingOnLives(int spent, int received)
        {
        }

        public void TrackSpendingOnMonument(NodePath path, List<Resource> spent)
        {
        }

        public void TrackSpendingOnMoves(List<Resource> spent)
        {
        }

        public void TrackSpendingOnBoosts(List<Resource> spent, List<Resource> received)
        {
        }

        public void TrackUnlockingBoosts(Resource received)
        {
        }

        public void TrackUseBoosts(BoostType type, int amount)
        {
        }

        public void TrackSpendingOnFactory(NodePath path, FactoryNodeConfig config, int upgradeTier)
        {
        }

        public void TrackResourceCardDeal(NodePath path, List<Resource> spent, List<Resource> received)
        {
        }

        public void TrackMetaState(MetaStateTrackingData metaStateTrackingData)
        {
        }

        public void TrackMetaState(string id, string type, string state, string action, Resource delta)
        {
        }

        public void TrackMetaState(string id, string type, string state, string action, List<Resource> deltas = null)
        {
        }

        public void TrackPaymentFunnel(BuyHardCurrencyFlowTrackingData trackingData, string step, string transactionId, string message)
        {
        }

        public void TrackFunnel(FunnelStep step)
        {
        }

        public void TrackFunnelCompleteLevel()
        {
        }

        public void TrackFunnelCompleteStage()
        {
        }

        public void TrackFunnelRewardsOK()
        {
        }

        public void TrackMissionUIOpen()
        {
        }

        public void TrackMissionUIClose()
        {
        }

        public void TrackMissionClaim(MissionState missionState)
        {
        }

        public void TrackMissionShowMe(MissionState missionState)
        {
        }

        /// <summary>
        /// Nothing is stored, so there is nothing to reset.
        /// </summary>
        public void ResetPersistantData()
        {
        }

        /// <summary>
        /// Leaves data as it was passed, so an external call built from it carries only the
        /// caller's own entries.
        /// </summary>
        public void AddAllParametersToExternalTrackingCall(Dictionary<string, object> data)
        {
        }

        /// <summary>
        /// Adds no level entries, so data stays unchanged.
        /// </summary>
        public void AddCurrentLevelInfos(Dictionary<string, object> data)
        {
        }
    }
}
