/*
 * Sends gameplay, economy, funnel, payment and mission analytics through the static Tracking API,
 * and keeps a small stored record of the current level and of funnel progress. Start must run
 * before the other methods: it sets the session callbacks, initializes Tracking, registers a
 * StandardParameters provider, starts the round lifecycle, and last loads the stored
 * TrackingServiceData that most methods read or write. A level goes through PrepareLevel (base
 * move limit), then PlayLevel (stores world, level, tier and tracking id, writes them, starts the
 * round), then TrackFinishLevel, which ends the round under that stored id. Economy calls all end
 * in one TrackMetaState overload that fills every resource delta key, and each funnel step is sent
 * at most once, in increasing order.
 */
using System;
using System.Collections.Generic;
using DorlaRia.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Tracking;
using Alsanor.Tracking.Parameters;
using ThreadSafeTime = Alsanor.ThreadSafe.Time;
using TrackingEnvironment = Alsanor.Tracking.Parameters.Environment;

namespace DorlaRia {

    /// <summary>
    /// Tracking operations offered to the rest of the game through the service locator;
    /// TrackingService below is the implementation that sends them.
    /// </summary>
    public interface ITrackingService : IService {

        void PrepareLevel (int moveLimit);

        void PlayLevel (NodeModel levelNode, int playedTier, int worldPlayed);

        /// <summary>
        /// Call after PlayLevel for the same round, because the round is closed under the tracking
        /// id that PlayLevel stored.
        /// </summary>
        void TrackFinishLevel (NodeModel currentLevelNode, int playedTier, int moveLimit, int score,
            LevelPlayOutcome outcome, float overallProgress, List<IObjective> objectives,
            LevelPlayStats levelPlayStats, PuzzlePieceBuilderStats builderStats,
            FPSInfo fpsStats, long loadTimeInMS, ChurnGroup churnGroup);

        void TrackEvent (string eventName, int eventValue, string eventParam);

        void TrackLevelRewardsWon (List<Resource> rewards);

        void TrackCollectFromFactory (NodePath path, Resource collectedResource);

        void TrackSpendingOnLives (int spent, int received);

        void TrackSpendingOnMonument (NodePath path, List<Resource> spent);

        void TrackSpendingOnMoves (List<Resource> spent);

        void TrackSpendingOnBoosts (List<Resource> spent, List<Resource> received);

        void TrackUnlockingBoosts (Resource received);

        void TrackUseBoosts (BoostType type, int amount);

        void TrackSpendingOnFactory (NodePath path, FactoryNodeConfig config, int upgradeTier);

        void TrackResourceCardDeal (NodePath path, List<Resource> spent, List<Resource> received);

        void TrackMetaState (MetaStateTrackingData metaStateTrackingData);

        void TrackMetaState (string id, string type, string state, string action, Resource delta);

        /// <summary>
        /// Every overload of TrackMetaState ends here, and missing resource types are sent with a
        /// delta of zero.
        /// </summary>
        void TrackMetaState (string id, string type, string state, string action, List<Resource> deltas = null);

        void TrackPaymentFunnel (BuyHardCurrencyFlowTrackingData trackingData, string step, string transactionId = null, string message = null);

        void TrackFunnel (FunnelStep step);

        void TrackFunnelCompleteLevel ();

        void TrackFunnelCompleteStage ();

        void TrackFunnelRewardsOK ();
        
        void TrackMissionUIOpen();
        
        void TrackMissionUIClose();
        
        void TrackMissionClaim(MissionState missionState);

        void TrackMissionShowMe(MissionState missionState);

        void ResetPersistantData ();

        void AddAllParametersToExternalTrackingCall (Dictionary<string, object> data);

        void AddCurrentLevelInfos (Dictionary<string, object> data);
    }

    /// <summary>
    /// Turns game actions into Tracking events and keeps the level and funnel state in
    /// _persistentData, which is written through _store each time it changes in a way that matters.
    /// </summary>
    public class TrackingService : AbstractService, ITrackingService {
        /// <summary>
        /// State kept across sessions. It is written to the data store under BUCKET_NAME and
        /// VERSION, so renaming or retyping a serialized field affects data that is already stored.
        /// </summary>
        private class TrackingServiceData {
            public const int VERSION = 1;
            public const string BUCKET_NAME = "TrackingServicData";

            public int CurrentWorld = 0;
            public int CurrentLevelNumber;
            public int CurrentLevelTier;
            public int CurrentLevelTrackingId;
            /// <summary>
            /// Highest level-tier id the player has won, as reported by the map service. It only
            /// ever grows and is updated lazily by AddCurrentLevelInfos.
            /// </summary>
            public int MaxLevelTrackingId = 0;
            /// <summary>
            /// Base move limit from PrepareLevel. TrackFinishLevel subtracts it from the final
            /// limit to count bought extra moves.
            /// </summary>
            public int RoundMoveLimit = 0;
            /// <summary>
            /// Last funnel step sent. TrackFunnel compares new steps against it, so the funnel only
            /// moves forward.
            /// </summary>
            [JsonConverter(typeof(FunnelStringEnumConverter))]
            public FunnelStep LastTrackingStep;

            // Known exception: The reference to MissionState leads the JSON converter to
            // want to store the whole mission state (which is unnecessary).
            [JsonIgnore]
            public MissionState? showMissionState = null;
        }

        // private constants and properties

        private const int MAX_FUNNEL_LEVEL = 21;

        // private members

        private EnvironmentConfig _env;
        /// <summary>
        /// Set in Start and cleared in Cleanup. It is also read by
        /// AddAllParametersToExternalTrackingCall, which checks it for null.
        /// </summary>
        private IParameterProvider _parameterProvider = null;
        /// <summary>
        /// Reset by OnSessionStart on each Tracking session start. OnSessionEnd uses it to compute
        /// the session duration.
        /// </summary>
        private DateTime _sessionStart;
        private DataStore<TrackingServiceData> _store;
        /// <summary>
        /// Null until LoadPersistentData runs at the end of Start. Most methods dereference it
        /// without checks, so they must not be called before Start.
        /// </summary>
        private TrackingServiceData _persistentData;

        public TrackingService (EnvironmentConfig env) {
            _env = env;
        }

        /// <summary>
        /// Initialize tracking.
        /// </summary>
        public override void Start () {
            // Runs before any Tracking setup, because the session callbacks below read ThreadSafe
            // time.
            Alsanor.ThreadSafe.Unity3D.Init ();

            _sessionStart = DateTime.UtcNow;

            // The callbacks are assigned before Init, so a session that Init starts already
            // reaches OnSessionStart.
            Tracking.onSessionEnd = OnSessionEnd;
            Tracking.onSessionStart = OnSessionStart;
            Tracking.Environment = GetTrackingEnvironment();
            Tracking.Init(_env.TrackingHost, true);

            _parameterProvider = new StandardParameters ();
            Tracking.AddParameterProvider (_parameterProvider);

            // Started after the parameter provider is added. LoadPersistentData runs last, so
            // events sent during Init see no stored level data from this service.
            Tracking.roundTracker.StartLifecycle (Tracking.persistentDataPath);

            LoadPersistentData ();
        }

        /// <summary>
        /// Removing and then nulling the provider makes a second call do nothing.
        /// </summary>
        public override void Cleanup (bool triggeredManually) {
            if (_parameterProvider != null) {
                Tracking.RemoveParameterProvider (_parameterProvider);
                _parameterProvider = null;
            }
        }

        /// <summary>
        /// Reset the persistent data. Used when starting a new game.
        /// </summary>
        public void ResetPersistantData () {
            // Everything returns to field defaults, including LastTrackingStep. Earlier funnel
            // steps can then be sent again for the new game.
            _persistentData = new TrackingServiceData ();
            _store.WriteData (_persistentData);
        }

        /// <summary>
        /// Stores data about the level the player is about to play.
        /// </summary>
        public void PrepareLevel (int moveLimit) {
            // Only kept in memory here. It is written later, when PlayLevel or another method
            // writes the whole record.
            _persistentData.RoundMoveLimit = moveLimit;
        }

        /// <summary>
        /// Track starting a new round for a given level.
        /// </summary>
        /// <param name="levelNode">Which level the player is playing.</param>
        /// <param name="playedTier">What tier the player is playing.</param>
        /// <param name="worldPlayed">What world is being played.</param>
        public void PlayLevel (NodeModel levelNode, int playedTier, int worldPlayed) {
            // The shown index is what the funnel step names use, while the tracking id below
            // encodes the internal level id and the tier.
            int levelNumber = levelNode.ShownLevelIndex;
            // Example: a city level id of 57 played at tier 2 gives 57*10+2 = 572. This only stays
            // unique while tiers are 0 to 9.
            int trackingId = levelNode.ToCityLevelId () * 10 + playedTier;

            _persistentData.CurrentWorld = worldPlayed;
            _persistentData.CurrentLevelNumber = levelNumber;
            _persistentData.CurrentLevelTier = playedTier;
            _persistentData.CurrentLevelTrackingId = trackingId;

            // Written before the round starts, so AddCurrentLevelInfos and later funnel calls see
            // this level even if the app stops mid-round.
            _store.WriteData (_persistentData);

            var data = new Dictionary<string, object> ();
            // Adds m_sm, and m_id when a mission "show me" pointed at this node.
            AddMissionData (levelNode, data);

            var definitionName = GetLevelDefinitionName (levelNode, playedTier);
            Tracking.roundTracker.TrackStartOfRound (_persistentData.CurrentLevelTrackingId, definitionName, data);

            var nodePath = new NodePath (levelNode.BranchName, levelNode.Index);

            // Making sure the following event is being tracked after the round start.
            TrackMetaState (nodePath.ToId (), "gameplay", "start", "start");
            TrackFunnelLevelWithSuffix (levelNumber, "_start_level");
        }

        /// <summary>
        /// Track when the player finishes a level.
        /// </summary>
        /// <param name="currentLevelNode">The level the player was playing.</param>
        /// <param name="score">The score that the player got during the round.</param>
        /// <param name="outcome">How the round ended.</param>
        public void TrackFinishLevel (NodeModel currentLevelNode, int playedTier, int moveLimit, int score,
            LevelPlayOutcome outcome, float overallProgress, List<IObjective> objectives,
            LevelPlayStats levelPlayStats, PuzzlePieceBuilderStats builderStats,
            FPSInfo fpsStats, long loadTimeInMS, ChurnGroup churnGroup) {
            // FPS and load time go to the Unity log here and are also sent below as minFPS,
            // maxFPS, avgFPS and ld_t.
            Debug.LogFormat ("FPS stats: min: {0}, max: {1}, avg: {2}", fpsStats.MinFPS, fpsStats.MaxFPS, fpsStats.AvgFPS);
            Debug.LogFormat ("Gross load time for level: {0} ms", loadTimeInMS);

            // fq is true only for Quit. Quit is also one of the outcomes that maps to
            // RoundQuitOrCanceled below.
            bool quit = outcome == LevelPlayOutcome.Quit;
            var data = new Dictionary<string, object> ();
            data.Add ("acr", levelPlayStats.ChainReactionCount);
            data.Add ("bcr", levelPlayStats.MostCascadesInSingleMove);
            data.Add ("dfj", builderStats.FatJelliesSpawnedCount);
            data.Add ("fj", levelPlayStats.JellySizeHighest);
            data.Add ("fq", quit);

            // Moves left. Example: a limit of 25 with 18 moves made gives ml = 7.
            data.Add ("ml", moveLimit - levelPlayStats.MovesFinished);
            data.Add ("mmoves", moveLimit);
            data.Add ("move", levelPlayStats.MovesFinished);
            // Extra moves bought during the round. Example: a final limit of 25 against a
            // PrepareLevel limit of 20 gives 5. This relies on PrepareLevel having run for this
            // round.
            data.Add ("mvs_xtra", moveLimit - _persistentData.RoundMoveLimit);

            // Keys are added with Add, so no helper may write a key that is already present, or
            // Add throws.
            AddObjectiveStats (objectives, data);

            AddBoostStats (levelPlayStats, data);

            data.Add ("nom", levelPlayStats.MatchCount);
            data.Add ("nop", levelPlayStats.PopCount);
            data.Add ("terminal", levelPlayStats.TerminalJelliesCount);
            // Cast to decimal before it is stored in the event data.
            data.Add ("op", (decimal) overallProgress); // progress

            AddMatchStats (data, levelPlayStats);
            AddPopStats (data, levelPlayStats);

            // Games' additional, non-default data:
            data.Add ("churn", "Rule_Set_" + churnGroup.ToString ());
            data.Add ("minFPS", fpsStats.MinFPS);
            data.Add ("maxFPS", fpsStats.MaxFPS);
            data.Add ("avgFPS", fpsStats.AvgFPS);
            data.Add ("ld_t", loadTimeInMS);

            AddMissionData (currentLevelNode, data);

            // Win maps to RoundWon, Lose and OutOfMoves map to RoundLost, and every other outcome
            // keeps this default.
            RoundTracker.RoundOutcome trackingOutcome = RoundTracker.RoundOutcome.RoundQuitOrCanceled;
            if (outcome == LevelPlayOutcome.Win)
                trackingOutcome = RoundTracker.RoundOutcome.RoundWon;
            else if (outcome == LevelPlayOutcome.Lose || outcome == LevelPlayOutcome.OutOfMoves)
                trackingOutcome = RoundTracker.RoundOutcome.RoundLost;

            string definitionName = GetLevelDefinitionName (currentLevelNode, playedTier);

            // Uses the stored id from PlayLevel rather than recomputing it from the node, so start
            // and end of the round share one id.
            Tracking.roundTracker.TrackEndOfRound (_persistentData.CurrentLevelTrackingId,
                definitionName, score,
                trackingOutcome, data);

            // Losing or quitting costs one life, so a meta_state event with a lives delta of -1 is
            // sent. A win sends nothing here; TrackLevelRewardsWon covers that case.
            if (outcome == LevelPlayOutcome.Lose || outcome == LevelPlayOutcome.OutOfMoves) {
                var nodePath = new NodePath (currentLevelNode.BranchName, currentLevelNode.Index);
                TrackMetaState (nodePath.ToId (), "gameplay", "end", "lost", new Resource (ResourceType.Lives, -1));
            } else if (outcome == LevelPlayOutcome.Quit) {
                var nodePath = new NodePath (currentLevelNode.BranchName, currentLevelNode.Index);
                TrackMetaState (nodePath.ToId (), "gameplay", "end", "quit", new Resource (ResourceType.Lives, -1));
            }
        }

        /// <summary>
        /// TryGetValue sets count to 0 when a boost was never used, so all three keys are always
        /// present.
        /// </summary>
        private static void AddBoostStats (LevelPlayStats levelPlayStats, Dictionary<string, object> data) {
            int count;
            levelPlayStats.BoostsUsed.TryGetValue (BoostType.Grow, out count);
            data.Add ("b1_use", count);

            levelPlayStats.BoostsUsed.TryGetValue (BoostType.Meteor, out count);
            data.Add ("b2_use", count);

            levelPlayStats.BoostsUsed.TryGetValue (BoostType.Swap, out count);
            data.Add ("b3_use", count);
        }

        /// <summary>
        /// At most one score objective may be in the list, because a second one would Add sc_t
        /// twice. Other objectives are numbered in list order from 1.
        /// </summary>
        private static void AddObjectiveStats (List<IObjective> objectives, Dictionary<string, object> data) {
            int objectiveCounter = 1;
            foreach (IObjective objective in objectives) {
                // Example: [Score, Collect, Collect] gives sc_t/sc_p, then o1_t/o1_p and
                // o2_t/o2_p. The score objective does not use up a number.
                if (objective.ObjectiveConfigType == ObjectiveConfigType.Score) {
                    data.Add ("sc_t", objective.CurrentStatus.TargetAmount);
                    data.Add ("sc_p", objective.CurrentStatus.CurrentAmount);
                } else {
                    string targetKey = string.Format ("o{0}_t", objectiveCounter);
                    string playerKey = string.Format ("o{0}_p", objectiveCounter);
                    data.Add (targetKey, objective.CurrentStatus.TargetAmount);
                    data.Add (playerKey, objective.CurrentStatus.CurrentAmount);

                    ++objectiveCounter;
                }
            }
        }

        /// <summary>
        /// Generic event with name, value and parameter under the short keys en, ev and ep.
        /// </summary>
        public void TrackEvent (string eventName, int eventValue, string eventParam) {
            var type = "event";
            var data = new Dictionary<string, object>{
                { "en", eventName },
                { "ev", eventValue },
                { "ep", eventParam },
            };
            Tracking.Track (type, data);
        }

        /// <summary>
        /// A null list sends nothing. The id comes from the map's selected node, and it stays empty
        /// when no node is selected.
        /// </summary>
        public void TrackLevelRewardsWon (List<Resource> rewards) {
            if (rewards != null) {
                var id = string.Empty;
                NodeModel node = ServiceLocator.Get<IMapService> ().SelectedNode;
                if (node != null) {
                    var path = new NodePath (node.BranchName, node.Index);
                    id = path.ToId ();
                }

                TrackMetaState (id, "gameplay", "end", "won", rewards);
            }
        }

        /// <summary>
        /// A null resource or an amount of zero or less is skipped, so empty collections are not
        /// tracked.
        /// </summary>
        public void TrackCollectFromFactory (NodePath path, Resource collectedResource) {
            if (collectedResource != null && collectedResource.amount > 0) {
                TrackMetaState (path.ToId (), "factory", "active", "collect", collectedResource);
            }
        }

        /// <summary>
        /// Example: spent 10 and received 5 gives delta_hc = -10 and delta_lives = 5, sent with an
        /// empty object id.
        /// </summary>
        public void TrackSpendingOnLives (int spent, int received) {
            var id = string.Empty;
            var type = "lives";
            var state = "active";
            var action = "buy";
            var deltas = new List<Resource> {
                new Resource (ResourceType.HardCurrency, -spent),
                new Resource (ResourceType.Lives, received),
            };
            TrackMetaState (id, type, state, action, deltas);
        }

        /// <summary>
        /// Each cost becomes a negative delta. Example: a cost of 30 soft currency is sent as -30.
        /// </summary>
        public void TrackSpendingOnMonument (NodePath path, List<Resource> spent) {
            var deltas = new List<Resource> ();
            foreach (var cost in spent) {
                var delta = new Resource (cost);
                delta.amount = -delta.amount;
                deltas.Add (delta);
            }
            TrackMetaState (path.ToId (), "monument", "unlocked", "build", deltas);

            // Building the monument at index 11 or 22 also advances the funnel. TrackFunnel
            // ignores these steps if they were already reached.
            if (path.Index == 11) { // The one after level 10.
                TrackFunnel (FunnelStep.l010_clear_spend);
            } else if (path.Index == 22) { // The one after level 20.
                TrackFunnel (FunnelStep.l020_clear_spend);
            }
        }

        /// <summary>
        /// Extra-move purchases are reported as a boost with the fixed id boost_0 and negated
        /// costs.
        /// </summary>
        public void TrackSpendingOnMoves (List<Resource> spent) {
            var deltas = new List<Resource> ();
            foreach (var cost in spent) {
                var delta = new Resource (cost);
                delta.amount = -delta.amount;
                deltas.Add (delta);
            }
            TrackMetaState ("boost_0", "boost", "active", "purchase", deltas);
        }

        /// <summary>
        /// Costs are negated and received packs are appended unchanged, so the event shows both
        /// what left and what came in.
        /// </summary>
        public void TrackSpendingOnBoosts (List<Resource> spent, List<Resource> received) {
            JPDebug.Assert (spent.Count == received.Count, "TrackingService: Mismatch between bought/sold boost packs.");

            var allDeltas = new List<Resource> ();
            foreach (var delta in spent) {
                var negDelta = new Resource (delta);
                negDelta.amount = -negDelta.amount;
                allDeltas.Add (negDelta);
            }
            foreach (var r in received) {
                allDeltas.Add (r);
            }
            for (var i = 0; i < spent.Count; i++) {
                TrackMetaState (GetIdForBoostResourceType (received[i].type), "boost", "active", "purchase", allDeltas);
            }
        }

        /// <summary>
        /// Unlocking through the tutorial is reported as a boost moving out of the locked state.
        /// </summary>
        public void TrackUnlockingBoosts (Resource received) {
            TrackMetaState (GetIdForBoostResourceType (received.type), "boost", "locked", "tutorial", received);
        }

        /// <summary>
        /// Example: using 2 Meteor boosts sends id boost_2 with a delta of -2 for the matching
        /// boost resource.
        /// </summary>
        public void TrackUseBoosts (BoostType type, int amount) {
            TrackMetaState (GetIdForBoostResourceType (Resource.ResourceForBoostType (type)), "boost", "active", "spend",
                new Resource (Resource.ResourceForBoostType (type), -amount));
        }

        /// <summary>
        /// upgradeTier indexes config.UpgradeTiers, so it has to be below the count that the assert
        /// checks.
        /// </summary>
        public void TrackSpendingOnFactory (NodePath path, FactoryNodeConfig config, int upgradeTier) {
            JPDebug.Assert (config.UpgradeTiers != null && config.UpgradeTiers.Count > upgradeTier,
                "TrackingService: Factory spending fail; invalid upgrade tier: " + upgradeTier);

            // Only the build cost of the chosen tier is sent, negated. Tier 0 is reported as
            // "build" and higher tiers as "upgrade_N".
            Resource cost = config.UpgradeTiers[upgradeTier].buildCost;
            Resource delta = new Resource (cost.type, -cost.amount);

            TrackMetaState (path.ToId (), "factory", "upgrade", GetActionParamForFactory (upgradeTier), delta);
        }

        /// <summary>
        /// Tracks buying a resource card at a factory.
        /// </summary>
        /// <param name="spent">List of resources spent.</param>
        /// <param name="received">The received resource card.</param>
        public void TrackResourceCardDeal (NodePath path, List<Resource> spent, List<Resource> received) {
            // Both lists are iterated below, so a null one would fail at the foreach after the
            // assert.
            JPDebug.Assert (spent != null && received != null, "TrackingService: invalid ResCard, with spent or received resources null.");

            var deltas = new List<Resource> ();
            foreach (var cost in spent) {
                var delta = new Resource (cost);
                delta.amount = -delta.amount;
                deltas.Add (delta);
            }
            foreach (var r in received) {
                deltas.Add (r);
            }

            TrackMetaState (path.ToId (), "card", "active", "buy", deltas);
        }

        public void TrackMetaState (MetaStateTrackingData metaStateTrackingData) {
            // The cast picks the list overload. A null list means all eight delta keys are sent as
            // zero.
            TrackMetaState (metaStateTrackingData.Id, metaStateTrackingData.Type, metaStateTrackingData.State, metaStateTrackingData.Action, (List<Resource>) null);
        }

        public void TrackMetaState (string id, string type, string state, string action, Resource delta) {
            // Wraps a single delta in a list.
            TrackMetaState (id, type, state, action, new List<Resource> () { delta });
        }

        /// <summary>
        /// Builds one meta_state event. It holds the object id, type, state and action, the current
        /// count of each boost when the player-state service is available, and one delta key per
        /// tracked resource type.
        /// </summary>
        public void TrackMetaState (string id, string type, string state, string action, List<Resource> deltas = null) {
            var data = new Dictionary<string, object> ();
            data["obj_id"] = id;
            data["obj_type"] = type;
            data["obj_state"] = state;
            data["user_action"] = action;

            var playerState = ServiceLocator.Get<IPlayerStateService> ();
            if (playerState != null) {
                data["boost_grow"] = playerState.GetCurrentResourceAmount (ResourceType.GrowBoost);
                data["boost_meteor"] = playerState.GetCurrentResourceAmount (ResourceType.MeteorBoost);
                data["boost_color"] = playerState.GetCurrentResourceAmount (ResourceType.SwapBoost);
            }

            // Starts with all eight tracked types. Each type found in deltas is removed, and the
            // rest are then sent as zero.
            var emptyDeltas = new HashSet<ResourceType> {
                ResourceType.HardCurrency, ResourceType.SoftCurrencyA, ResourceType.SoftCurrencyB,
                ResourceType.SoftCurrencyC, ResourceType.MeteorBoost, ResourceType.GrowBoost,
                ResourceType.SwapBoost, ResourceType.Lives
            };
            if (deltas != null) {
                foreach (var delta in deltas) {
                    // The key comes from GetDeltaParamFor, which maps the type through the current
                    // world first. A type it does not recognize writes the key "unknown".
                    data[GetDeltaParamFor (delta.type)] = delta.amount;
                    emptyDeltas.Remove (delta.type);
                }
            }

            // Example: a single HardCurrency delta of -50 gives delta_hc = -50, and the other
            // seven delta keys are set to 0.
            foreach (var missingType in emptyDeltas) {
                data[GetDeltaParamFor (missingType)] = 0;
            }

            Tracking.Track ("meta_state", data);
        }

        /// <summary>
        /// When tracking data is given, its step index is incremented before its parameters are
        /// copied, so each call reports the next index. The step, message and order_id keys are
        /// always set, even to null.
        /// </summary>
        public void TrackPaymentFunnel (BuyHardCurrencyFlowTrackingData trackingData, string step, string transactionId, string message) {
            var data = new Dictionary<string, object> ();
            if (trackingData != null) {
                trackingData.IncrementStepIndex ();
                trackingData.AddParametersToTrackingCall (data);
            }
            data["step"] = step;
            data["message"] = message;
            data["order_id"] = transactionId;

            Tracking.Track ("payment_details", data);
        }

        public void TrackFunnel (FunnelStep step) {
            // Steps are compared by enum value, so a repeated or earlier step is dropped. Nothing
            // is sent before Start has loaded the data.
            if (_persistentData != null && _persistentData.LastTrackingStep < step) {
                var data = new Dictionary<string, object> ();
                data["step_number"] = (int) step;
                data["step_description"] = step.ToString ();
                Tracking.Track ("funnel", data);

                // Stored right after sending, so a step is not sent again in a later session.
                _persistentData.LastTrackingStep = step;
                _store.WriteData (_persistentData);
            }
        }

        public void TrackFunnelCompleteLevel () {
            // These three use the level stored by PlayLevel, not a level passed in.
            TrackFunnelLevelWithSuffix (_persistentData.CurrentLevelNumber, "_complete_level");
        }

        public void TrackFunnelCompleteStage () {
            TrackFunnelLevelWithSuffix (_persistentData.CurrentLevelNumber, "_end_stage_1");
        }

        public void TrackFunnelRewardsOK () {
            TrackFunnelLevelWithSuffix (_persistentData.CurrentLevelNumber, "_rewards_ok");
        }

        private void TrackFunnelLevelWithSuffix (int levelNumber, string suffix) {
            // Levels above 21 have no funnel steps.
            if (levelNumber <= MAX_FUNNEL_LEVEL) {
                // Name format is 'lXXX_suffix'.
                var stepName = string.Format ("l{0}{1}", levelNumber.ToString ("D3"), suffix);
                // A name with no matching FunnelStep makes Enum.Parse throw ArgumentException,
                // which is caught so that gaps in the enum are skipped quietly.
                try {
                    TrackFunnel ((FunnelStep) Enum.Parse (typeof (FunnelStep), stepName));
                } catch (ArgumentException) { }
            }
        }

        public void TrackMissionUIOpen()
        {
            TrackMissionAction("open", Option.None);
        }

        public void TrackMissionUIClose()
        {
            TrackMissionAction("close", Option.None);
        }

        public void TrackMissionClaim(MissionState missionState)
        {
            TrackMissionAction("claim", (Option<MissionState>) missionState);
        }

        public void TrackMissionShowMe(MissionState missionState)
        {
            // Kept so that a later PlayLevel or TrackFinishLevel on the same node reports m_sm =
            // true. JsonIgnore leaves it out of JSON serialization of the record.
            _persistentData.showMissionState = missionState;
            TrackMissionAction("show_me", (Option<MissionState>) missionState);
        }

        /// <summary>
        /// Opening and closing the mission UI sends only m_act. Claim and show_me also send the
        /// mission's id, reward, type, target and progress.
        /// </summary>
        private void TrackMissionAction(string action, Option<MissionState> missionStateOption)
        {
            var data = new Dictionary<string, object>();
            data["m_act"] = action;

            if (missionStateOption.HasValue)
            {
                var missionState = missionStateOption.Value;
                data["m_name"] = missionState.Id;
                // The numeric id is the hash code of the string id, matching the m_id that
                // AddMissionData sends.
                data["m_id"] = missionState.Id.GetHashCode();
                data["rwd_hc"] = missionState.Definition.Reward.amount;
                data["obj_ty"] = missionState.Type;
                data["obj_ta"] = missionState.TargetAmount;
                data["obj_pr"] = missionState.CurrentAmount;
            }

            Tracking.Track("missions", data);
        }

        private void AddMissionData(NodeModel nodeModel, Dictionary<string, object> data)
        {
            // True only when a "show me" mission was recorded and its node path equals this node's
            // path.
            var showMission = _persistentData.showMissionState != null
                && _persistentData.showMissionState.Value.NodePath.Equals(new NodePath(nodeModel));
            
            data.Add("m_sm", showMission);
            if(showMission)
                data.Add("m_id", _persistentData.showMissionState.Value.Id.GetHashCode());
        }
        
        /// <summary>
        /// Matches the environment name exactly. "Production" maps to Release, and any other string
        /// gives NotSet.
        /// </summary>
        private TrackingEnvironment GetTrackingEnvironment()
        {
            switch (JPEnvironment.Type)
            {
                case "AdHoc"    : return TrackingEnvironment.AdHoc;
                case "Prototype": return TrackingEnvironment.Prototype;
                case "CI"       : return TrackingEnvironment.CI;
                case "Staging"  : return TrackingEnvironment.Staging;
                case "Production": return TrackingEnvironment.Release;
            }
            return TrackingEnvironment.NotSet;
        }

        /// <summary>
        /// Match counts per piece color, from m_1 for First to m_5 for Fifth. The pop counts below
        /// use the same order with p_ keys.
        /// </summary>
        private void AddMatchStats (Dictionary<string, object> data, LevelPlayStats stats) {
            data.Add ("m_1", stats.GetMatchCount (PuzzlePieceColor.First));
            data.Add ("m_2", stats.GetMatchCount (PuzzlePieceColor.Second));
            data.Add ("m_3", stats.GetMatchCount (PuzzlePieceColor.Third));
            data.Add ("m_4", stats.GetMatchCount (PuzzlePieceColor.Fourth));
            data.Add ("m_5", stats.GetMatchCount (PuzzlePieceColor.Fifth));
        }

        private void AddPopStats (Dictionary<string, object> data, LevelPlayStats stats) {
            data.Add ("p_1", stats.GetPopCount (PuzzlePieceColor.First));
            data.Add ("p_2", stats.GetPopCount (PuzzlePieceColor.Second));
            data.Add ("p_3", stats.GetPopCount (PuzzlePieceColor.Third));
            data.Add ("p_4", stats.GetPopCount (PuzzlePieceColor.Fourth));
            data.Add ("p_5", stats.GetPopCount (PuzzlePieceColor.Fifth));
        }

        private string GetDeltaParamFor (ResourceType type) {
			// The type is first mapped through the current world, so the eight keys below are what
			// the input resolves to there.
			switch (API.SoftCurrency.ResourceTypeInCurrentWorld (type)) {
            case ResourceType.HardCurrency:
                return "delta_hc";
            case ResourceType.SoftCurrencyA:
                return "delta_r1";
            case ResourceType.SoftCurrencyB:
                return "delta_r2";
            case ResourceType.SoftCurrencyC:
                return "delta_r3";
            case ResourceType.MeteorBoost:
                return "delta_meteor";
            case ResourceType.GrowBoost:
                return "delta_grow";
            case ResourceType.SwapBoost:
                return "delta_color";
            case ResourceType.Lives:
                return "delta_lives";
            }
            return "unknown";
        }

        /// <summary>
        /// Returns fixed error names instead of throwing, so round tracking still goes ahead when
        /// the node or its tier config is missing.
        /// </summary>
        private string GetLevelDefinitionName (NodeModel levelNode, int playedTier) {
            if (levelNode == null)
                return "_node_config_error_";

            var config = levelNode.NodeConfig.LevelNode.TryGetTierConfig (playedTier);
            if (config.HasValue)
                return config.Value.CurrentLevelDefinitionName;

            return "_tier_config_error_";
        }

        /// <summary>
        /// Grow, Meteor and Swap map to boost_1, boost_2 and boost_3, matching b1_use to b3_use in
        /// the level stats. Any other type gives "_unknown_".
        /// </summary>
        private string GetIdForBoostResourceType (ResourceType type) {
            switch (type) {
            case ResourceType.MeteorBoost:
                return "boost_2";
            case ResourceType.GrowBoost:
                return "boost_1";
            case ResourceType.SwapBoost:
                return "boost_3";
            }
            return "_unknown_";
        }

        /// <summary>
        /// Example: tier 0 gives "build" and tier 2 gives "upgrade_2".
        /// </summary>
        private string GetActionParamForFactory (int upgradeTier) {
            var action = "build";
            if (upgradeTier > 0)
                action = string.Format ("upgrade_{0}", upgradeTier);
            return action;
        }

        private void LoadPersistentData () {
            _store = new DataStore<TrackingServiceData> (TrackingServiceData.BUCKET_NAME, TrackingServiceData.VERSION, null, null);
            // When ReadData returns null, a fresh record with defaults is used and is only written
            // on the next change.
            _persistentData = _store.ReadData ();
            if (_persistentData == null)
                _persistentData = new TrackingServiceData ();
        }

        private bool OnSessionStart (Dictionary<string, object> data) {
            // Returning true lets the session start go ahead.
            _sessionStart = ThreadSafeTime.UtcNow ();
            return true;
        }

        private void OnSessionEnd (Dictionary<string, object> data) {
            // Whole seconds since the last session start. Example: a start at 10:00:00 and an end
            // at 10:02:30 gives 150.
            int sessionDurationInSeconds = (int) ThreadSafeTime.UtcNow ().Subtract (_sessionStart).TotalSeconds;
            data["duration"] = sessionDurationInSeconds;
        }

        // Use this method every time you need to add Current Round Info to an external tracking call.  
        public void AddAllParametersToExternalTrackingCall (Dictionary<string, object> data) {
            // Copies the shared Tracking base parameters and then this service's standard
            // parameters into a dictionary built outside Tracking. Each source is skipped when it
            // is null.
            if (Tracking.baseParameters != null)
                Tracking.baseParameters.AddParametersTo (data);
            if (_parameterProvider != null)
                _parameterProvider.AddParametersTo (data);

        }

        // Getting the Round Info only for external tracking calls
        public void AddCurrentLevelInfos (Dictionary<string, object> data) {
            IMapService mapService = ServiceLocator.Get<IMapService> ();
            // The stored maximum only grows, and it is written only when the last won level has a
            // higher id.
            var lastWonNodeOption = mapService.TryGetLastWonLevel ();
            if (lastWonNodeOption.HasValue) {
                int lastLevelTrackingId = lastWonNodeOption.Value.ToCityLevelTierId ();
                if (lastLevelTrackingId > _persistentData.MaxLevelTrackingId) {
                    _persistentData.MaxLevelTrackingId = lastLevelTrackingId;
                    _store.WriteData (_persistentData);
                }
            }

            // The lvl_ values are whatever PlayLevel stored last, and they stay at their defaults
            // until a level has been played.
            data["max_id"] = _persistentData.MaxLevelTrackingId;
            data["lvl_w"] = _persistentData.CurrentWorld;
            data["lvl_nb"] = _persistentData.CurrentLevelNumber;
            data["lvl_t"] = _persistentData.CurrentLevelTier;
            data["lvl_id"] = _persistentData.CurrentLevelTrackingId;
        }
    }
}
