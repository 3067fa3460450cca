/*
 * Runs one level's play loop: it turns touch input into pops, collections, merges and explosions
 * on a shared LevelPlayModel, and reports each step through events. PrepareLevel must run before
 * PlayLevel and before any input. It loads the configs and builds the model and the helper objects
 * that the other methods then use without null checks. HandleInput sends touches to the input
 * handler, or to the boost controller when a boost is active. ResolveTouch then chooses a pop,
 * collection or merge, and each of these opens a round through StartRound. EndRound either starts
 * a cascade for pops left over from a batch, or closes the move by updating stats, ending the
 * resolvers' rounds and checking life loss and stuck tutorials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// The main service to handle the actual game play on a level.
    /// </summary>
    public class LevelPlayService : AbstractService, ILevelPlayService
    {
        /// <summary>
        /// Every event starts with an empty delegate so that Invoke never needs a null check.
        /// ClearDelegates puts all fifteen back to this state.
        /// </summary>
        public event Action<IPuzzlePiece, int> OnGettingMerged = delegate { };
        public event Action OnChainReaction = delegate { };
        public event Action<IPuzzlePiece> OnPieceCollected = delegate { };
        public event Action<LevelPlayStats> OnLevelStatsUpdated = delegate { };
        public event Action<LevelPlayStats> OnPlayerMoveStarted = delegate { };
        public event Action<LevelPlayStats> OnPlayerMoveAboutToFinish = delegate { };
        public event Action<LevelPlayStats> OnPlayerMoveFinished = delegate { };
        public event Action OnBoostResolved = delegate { };
        public event Action OnMoveCancelled = delegate { };
        /// <summary>
        /// Not invoked in this class. It is passed as a delegate to LevelPlayServiceMerger.DoMerge
        /// when a merge starts.
        /// </summary>
        public event Action<IPuzzlePiece, int, float> OnStartingMerge = delegate { };

        public event Action<IPuzzlePiece> OnPop = delegate { };
        public event Action<IPuzzlePiece, int> OnExplodeCollect = delegate { };
        public event Action<IPuzzlePiece, int> OnExplodeHit = delegate { };
        public event Action<List<IPuzzlePiece>> OnMatch = delegate { };
        public event Action<int, int> OnCascadeDrop = delegate { };

        public const int NO_UNPAUSE_SCHEDULED = -1;
        /// <summary>
        /// Holds the scheduler id of a pending delayed DoUnPause so that PauseGame can cancel it.
        /// NO_UNPAUSE_SCHEDULED means nothing is stored.
        /// </summary>
        int _scheduledUnPause = NO_UNPAUSE_SCHEDULED;

        /// <summary>
        /// While true, HandleInput ignores every touch. StopProcessingInputs sets it, and Reset and
        /// HandleLevelFinished clear it.
        /// </summary>
        bool _noMoreInputAllowed;

        LevelPlayModel _levelPlayModel;

        public LevelPlayModel LevelPlayModel { get { return _levelPlayModel; } }
        GameConfig _gameConfig;
        JellyConfig _jellyConfig;
        LevelPlayRoundAdministrator _roundAdmin;
        InputHandler _inputHandler;

        LevelPlayMatchResolver _matchResolver;
        LevelPlayBoostsResolver _boostsResolver;
        LevelPlayBoostController _boostController;
        LevelPlaySplashTimeResolver _splashTimeResolver;

        /// <summary>
        /// Set to 0 by StartRound and pre-incremented for each piece absorbed, so the first piece
        /// merged in a move reports 1 and the second reports 2.
        /// </summary>
        int _mergeCountInCurrentMove;
        /// <summary>
        /// Counts the cascade drops in the current move. DoCascade increments it, and
        /// UpdateCascadeCount records it and sets it back to 0 when the move closes.
        /// </summary>
        int _cascadeStep;

        /// <summary>
        /// The first piece that did not fit into the last pop batch. If it is non-null when
        /// EndRound runs, the move goes on with a cascade instead of finishing.
        /// </summary>
        IPuzzlePiece PieceToPopAfterCascadeDrop = null;

        public NodePath LastPlayedLevel { get; protected set; }

        public bool IsPlaying { get; private set; }

        #region initialisation

        /// <summary>
        /// Stops level play, unsubscribes from events and resets everything.
        /// </summary>
        public override void Cleanup(bool triggeredManually)
        {
            // Every helper is null-checked because Cleanup can run before PrepareLevel ever
            // created them.
            if (_roundAdmin != null) { _roundAdmin.Cleanup(); }
            if (_inputHandler != null) { _inputHandler.Cleanup(); }
            if (_matchResolver != null) { _matchResolver.Cleanup(); }
            if (_boostsResolver != null) { _boostsResolver.Cleanup(); }
            if (_splashTimeResolver != null) { _splashTimeResolver.Cleanup(); }
            if (_boostController != null) { _boostController.Cleanup(); }
            PieceToPopAfterCascadeDrop = null;
            InvalidateConfigs();
            // PuzzlePiece.OnDied is static, so without this unsubscription every piece death would
            // still reach HandlePuzzlePieceDeath after cleanup.
            RemoveListeners();
            ClearDelegates();
        }

        public override void Start()
        {
            // Only the piece-death listener is attached here. The model and configs come later
            // from PrepareLevel.
            AddListeners();
        }

        void GetConfigs()
        {
            var configService = ServiceLocator.Get<IConfigService>();
            var jellyConfig = configService.GetConfig<JellyConfig>();
            var gameConfig = configService.GetConfig<GameConfig>();
            // The asserts report a missing config, and the values are then read directly.
            JPDebug.Assert(jellyConfig.HasValue, "LevelPlayService: Missing JellyConfig");
            JPDebug.Assert(gameConfig.HasValue, "LevelPlayService: Missing GameConfig");
            _jellyConfig = jellyConfig.Value;
            _gameConfig = gameConfig.Value;
        }

        void InvalidateConfigs()
        {
            _jellyConfig = null;
            _gameConfig = null;
        }

        /// <summary>
        /// Prepares level play by creating a new model.
        /// </summary>
        public void PrepareLevel(NodePath levelID)
        {
            // Each call replaces the previous level's model and helpers. The input handler, boost
            // controller and both resolvers get the same model instance, so their changes to it
            // are visible here. The round administrator receives this service itself.
            LastPlayedLevel = levelID;
            GetConfigs();
            _levelPlayModel = new LevelPlayModel();
            _roundAdmin = new LevelPlayRoundAdministrator(this);
            _inputHandler = new InputHandler(_levelPlayModel, _gameConfig);
            _boostController = new LevelPlayBoostController(_levelPlayModel);
            _matchResolver = new LevelPlayMatchResolver(_levelPlayModel);
            _boostsResolver = new LevelPlayBoostsResolver(_levelPlayModel);
            _splashTimeResolver = new LevelPlaySplashTimeResolver();
        }

        /// <summary>
        /// Actually starts the game after the level has been prepared and the scene is populated.
        /// </summary>
        public void PlayLevel()
        {
            // The no-match check is scheduled before IsPlaying becomes true, which is the same
            // check EndRound schedules after every finished move.
            _matchResolver.ScheduleNoMatchesCheck();
            IsPlaying = true;
        }

        #endregion initialisation

        #region destruction

        void HandleLevelFinished(LevelPlayOutcome unused)
        {
            // Re-enables input the same way StartProcessingInputs does. The outcome argument is
            // not read.
            _noMoreInputAllowed = false;
        }

        public void EndLevel()
        {
            // Subscribers are cleared first, so the despawns and model resets done by Reset reach
            // no listener through this service's events.
            ClearDelegates();
            Reset();
        }

        void StartProcessingInputs()
        {
            _noMoreInputAllowed = false;
        }

        public void StopProcessingInputs()
        {
            _noMoreInputAllowed = true;
        }

        /// <summary>
        /// Resets everything to its original state without notifying.
        /// </summary>
        public void Reset()
        {
            IsPlaying = false;
            // PieceMonitor may be absent, so pieces are despawned only when it exists.
            if (MonoSingletons.Has<PieceMonitor>())
            {
                MonoSingletons.Get<PieceMonitor>().DespawnAllSilently();
            }
            if (_levelPlayModel != null) { _levelPlayModel.Reset(); }
            if (_roundAdmin != null) { _roundAdmin.Reset(); }
            if (_matchResolver != null) { _matchResolver.Reset(); }
            // Input is re-enabled last, so a level that is reset after StopProcessingInputs
            // accepts touches again.
            StartProcessingInputs();
        }

        #endregion destruction

        #region public API

        public void HandleInput(TouchStatus touchStatus, Option<IPuzzlePiece> pieceOption, Vec2 position, TouchController.TouchBlockerState touchOverBlockingUIElement)
        {
            // Input is dropped when processing is stopped. It is also dropped when the config
            // revokes control while actions play out and the round administrator reports that the
            // player has no control.
            if (_noMoreInputAllowed || (_gameConfig.RevokeControlWhileActionsPlayOut && !_roundAdmin.PlayerHasControl))
            {
                return;
            }
            if (_boostController.NoBoostIsActive)
            {
                // A touch over any blocking UI element cancels the move in progress instead of
                // extending it.
                var inputStatus = (touchOverBlockingUIElement != TouchController.TouchBlockerState.None) ? _inputHandler.CancelMove(true) : _inputHandler.HandleInput(touchStatus, pieceOption, position);

                // Finished and cancelled moves both go through ResolveTouch, which decides from
                // the touched pieces and config whether anything happens. Touches are cleared in
                // either case, and only a cancel then raises OnMoveCancelled.
                if (inputStatus == InputStatus.ReadyToResolve || inputStatus == InputStatus.MoveWasCancelled)
                {
                    ResolveTouch(pieceOption);
                    _inputHandler.UntouchEverything();
                }
                if (inputStatus == InputStatus.MoveWasCancelled)
                {
                    OnMoveCancelled.Invoke();
                }
            }
            else
            {
                // While a boost is active, touches reach the boost controller only when they are
                // not over UI. The pause button pauses through the boost controller, and other
                // blocking elements are ignored.
                if (touchOverBlockingUIElement == TouchController.TouchBlockerState.None) {
                    _boostController.HandleBoostInput(touchStatus, pieceOption, position);
                }
                else if (touchOverBlockingUIElement == TouchController.TouchBlockerState.PauseButton)
                {
                    _boostController.PauseGame(OnBoostResolved);
                }
            }
        }

        public void AcknowledgeMove(IPuzzlePiece piece)
        {
            // A dead piece settles every explosion that hit it and is flagged as already dead. A
            // living piece settles only the hit it currently carries.
            if (!piece.IsAlive)
            {
                foreach (var hit in piece.ExplosionsThatHitMe)
                {
                    UpdateExplosionStats(hit.HitID, piece, true);
                }
            }
            else
            {
                UpdateExplosionStats(piece.HitData.HitID, piece);
            }

            // if we killed it, just count its remaining deadly hits and move on
            _roundAdmin.TryFinishRound(piece.IsAlive ? 0 : piece.RemainingHitsToResolve);
        }

        public void ExplodePiece(IPuzzlePiece firstPiece, float explosionRadius)
        {
            // The explosion radius is scaled by ExplosionRadiusFactor. The neighbour filter
            // excludes the exploding piece itself and any piece that is not hitable.
            float realRadius = explosionRadius * _gameConfig.ExplosionRadiusFactor;
            var neighbours = _levelPlayModel.GetNeighbours(firstPiece, realRadius, (startingPiece, neighbourPiece) => (startingPiece != neighbourPiece) && (neighbourPiece.IsHitable()));
            // One explosion record covers all neighbours. Its handle travels with each hit so that
            // UpdateExplosionStats can later tell when the whole explosion has finished.
            var hit = _roundAdmin.ScheduleExplosion(neighbours);

            for (int i = 0; i < neighbours.Count; i++)
            {
                neighbours[i].PrepareForExplosion(true);

                // The neighbouring jellies should not die at once, but slightly after another.
                // Not all jellies will need the same amount of time to explode themselves/their neighbours.
                // The explosion order needs to be predictable, so we can only add a linear delay.
                float hitDelay = neighbours[i].HasModifier(ModifierType.DestroyOnLastHit) ? _gameConfig.HitDelay : _gameConfig.HitDelay * ((i + 1) * (1f / 4f));
                // The damage depends on the size of the exploding piece, not on the size of the
                // neighbour being hit.
                neighbours[i].Hit(UnityEngine.Vector2.zero, _jellyConfig.JellyDemageForSize(firstPiece.Size), hit, hitDelay);
            }
        }

        public void CollectPiece(IPuzzlePiece piece)
        {
            // The model is updated first so the stats event carries the new totals.
            // AcknowledgeMove then settles explosions and the round.
            _levelPlayModel.CollectPiece(piece);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
            OnPieceCollected.Invoke(piece);
            AcknowledgeMove(piece);
        }

        public void CollectModifiers(IEnumerable<IModifier> modifiers)
        {
            _levelPlayModel.CollectModifiers(modifiers);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
            // Collecting modifiers leaves no pending hits, so the round is offered to finish with
            // zero remaining tasks.
            _roundAdmin.TryFinishRound(0);
        }

        public LevelPlayStats GetCurrentLevelStats()
        {
            return _levelPlayModel.Stats;
        }

        public void PauseGame()
        {
            // Cancelling a pending delayed unpause stops an earlier UnPauseGame(delay) from
            // turning touch back on in the middle of this pause.
            if (_scheduledUnPause != NO_UNPAUSE_SCHEDULED)
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUnPause);
                _scheduledUnPause = NO_UNPAUSE_SCHEDULED;
            }
            _inputHandler.UntouchEverything();
            _boostController.PauseGame(OnBoostResolved);
            // Switches the touch controller off. DoUnPause is the only place here that turns it
            // back on.
            MonoSingletons.Get<TouchController>().IsActive = false;
        }

        public void UnPauseGame(float delayInSecs = 0f)
        {
            // A positive delay schedules the unpause and keeps its id for PauseGame to cancel.
            // Zero or a negative delay unpauses at once.
            if (delayInSecs > 0f)
            {
                _scheduledUnPause = ServiceLocator.Get<IScheduler>().ScheduleAction(DoUnPause, delayInSecs);
            }
            else
            {
                DoUnPause();
            }
        }

        void DoUnPause()
        {
            MonoSingletons.Get<TouchController>().IsActive = true;
        }

        public int TouchedJellyCount()
        {
            return _levelPlayModel.TouchedPieces.Count;
        }

        public int TotalTouchedJellySize()
        {
            return _levelPlayModel.TotalTouchedJellySize;
        }

        #endregion public API

        /// <summary>
        /// Each event gets a fresh empty delegate, which drops all outside subscribers while
        /// keeping Invoke null-safe. Cleanup and EndLevel both call this.
        /// </summary>
        void ClearDelegates()
        {
            OnChainReaction = delegate { };
            OnPieceCollected = delegate { };
            OnLevelStatsUpdated = delegate { };
            OnPlayerMoveStarted = delegate { };
            OnPlayerMoveAboutToFinish = delegate { };
            OnPlayerMoveFinished = delegate { };
            OnPop = delegate { };
            OnExplodeCollect = delegate { };
            OnExplodeHit = delegate { };
            OnMatch = delegate { };
            OnCascadeDrop = delegate { };
            OnBoostResolved = delegate { };
            OnMoveCancelled = delegate { };
            OnStartingMerge = delegate { };
            OnGettingMerged = delegate { };
        }

        #region event handling

        /// <summary>
        /// Subscribes to events like per-round game logic, input, and how to resolve pieces.
        /// </summary>
        void AddListeners()
        {
            PuzzlePiece.OnDied += HandlePuzzlePieceDeath;
        }

        void RemoveListeners()
        {
            PuzzlePiece.OnDied -= HandlePuzzlePieceDeath;
        }

        #endregion event handling

        #region delegate methods

        /// <summary>
        /// A dying piece is taken out of the highlighted and touched lists so that ResolveTouch
        /// never counts it.
        /// </summary>
        void HandlePuzzlePieceDeath(IPuzzlePiece piece)
        {
            _levelPlayModel.HighlightedPieces.Remove(piece);
            _levelPlayModel.TouchedPieces.Remove(piece);
        }

        void HandleChainReactionHappening(IPuzzlePiece piece)
        {
            // Each of these handlers unsubscribes itself first, so it fires once for each
            // subscription. TryPopPieceList subscribes again for every pop.
            piece.OnPop -= HandleChainReactionHappening;
            _levelPlayModel.IncreaseChainReactionCount(1);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
            OnChainReaction.Invoke();
        }

        void HandlePop(IPuzzlePiece piece)
        {
            piece.OnPop -= HandlePop;
            // Pops are counted per colour, using the colour stored in the piece's persistent
            // state.
            _levelPlayModel.UpdatePopCount(piece.PersistentState.Color);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
            OnPop.Invoke(piece);
        }

        void HandleMatch(List<IPuzzlePiece> matchedPieces)
        {
            // The boosts resolver sees the match before stats are updated. The list passed in is
            // the model's own TouchedPieces.
            _boostsResolver.HandleMatch(matchedPieces);
            _levelPlayModel.UpdateMatchCount(matchedPieces);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
            OnMatch.Invoke(matchedPieces);
        }

        public void HandlePieceHit(IPuzzlePiece piece)
        {
            // Clears the explosion preparation set in ExplodePiece before the hit is recorded.
            UnprepareForExplosion(piece);
            HandleExplodeHit(piece);
        }

        void UnprepareForExplosion(IPuzzlePiece piece)
        {
            piece.PrepareForExplosion(false);
        }

        void HandleExplodeHit(IPuzzlePiece pieceCaughtInExplosion)
        {
            int hitId = pieceCaughtInExplosion.HitData.HitID;
            int piecesInHitCount = pieceCaughtInExplosion.HitData.PiecesInExplosionCount;
            _levelPlayModel.UpdateExplodeHitCount(piecesInHitCount);

            // Whether the piece is alive is read once, before stats are settled. Only a surviving
            // piece raises OnExplodeHit and offers the round to finish from here.
            bool pieceWasAlive = pieceCaughtInExplosion.IsAlive;
            if (pieceWasAlive)
            {
                OnExplodeHit.Invoke(pieceCaughtInExplosion, piecesInHitCount);
            }

            UpdateExplosionStats(hitId, pieceCaughtInExplosion);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);

            if (pieceWasAlive)
            {
                _roundAdmin.TryFinishRound(0);
            }
        }

        void UpdateExplosionStats(int hitID, IPuzzlePiece pieceCaughtInExplosion, bool pieceAlreadyDead = false)
        {
            // The round administrator tracks each scheduled explosion by its hit id. Collect stats
            // are emitted only on the update that completes that explosion.
            var result = _roundAdmin.UpdateScheduledExplosion(hitID, pieceCaughtInExplosion, pieceAlreadyDead);
            if (result != ExplosionState.Completed)
            {
                return;
            }

            var piecesInExplosion = _roundAdmin.PiecesExplodedInExplosion(hitID);
            if (piecesInExplosion == null)
            {
                return;
            }

            // Example: when an explosion of 4 pieces completes, OnExplodeCollect fires 4 times
            // with count 4, and UpdateExplodeCollectCount(4) is called 4 times.
            foreach (var jelly in piecesInExplosion)
            {
                OnExplodeCollect.Invoke(jelly, piecesInExplosion.Count);
                _levelPlayModel.UpdateExplodeCollectCount(piecesInExplosion.Count);
            }
        }

        public void HandleOnMergeFinished(IPuzzlePiece mergingPiece)
        {
            mergingPiece.OnMergeFinished -= HandleOnMergeFinished;
            // Records the size the merging piece reached as a candidate for the highest jelly
            // size.
            _levelPlayModel.UpdateJellySizeHighest(mergingPiece.Size);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
        }

        void HandleGettingMerge(IPuzzlePiece mergedPiece)
        {
            mergedPiece.OnGettingMerged -= HandleGettingMerge;
            _levelPlayModel.UpdateMergeCount(++_mergeCountInCurrentMove);
            OnLevelStatsUpdated.Invoke(_levelPlayModel.Stats);
            OnGettingMerged.Invoke(mergedPiece, _mergeCountInCurrentMove);
        }

        #endregion delegate methods

        #region game logic per round

        void ResolveTouch(Option<IPuzzlePiece> currentlyTouchedPieceOption)
        {
            int totalCount = _levelPlayModel.TouchedPieces.Count;

            // With zero or exactly two touched pieces, the touch pops, collects and merges
            // nothing.
            if (totalCount == 0 || totalCount == 2)
            {
                return;
            }
            IPuzzlePiece currentlyTouchedPiece;
            bool hasCurrentlyTouchedPiece = currentlyTouchedPieceOption.TryGetValue(out currentlyTouchedPiece);

            // A single piece pops only if the release lands on that same piece. There is no return
            // after this, so the checks below still run and compare the count against
            // JellyMinMergeSize.
            if (totalCount == 1)
            {
                if (hasCurrentlyTouchedPiece && currentlyTouchedPiece == _levelPlayModel.TouchedPieces[0])
                {
                    TryPopPiece(_levelPlayModel.TouchedPieces[0]);
                }
            }
            // With move cancel enabled, the move resolves only when the release is over a piece
            // that is still marked Touched. Releasing anywhere else abandons it.
            if (_gameConfig.HasMoveCancel && (!hasCurrentlyTouchedPiece || !currentlyTouchedPiece.Touched))
            {
                return;
            }
            // The key and lock check runs before any match, and it may carry out its own swap
            // round.
            if (totalCount >= _jellyConfig.JellyMinMergeSize && KeyOrLockPreventsMatching())
            {
                return;
            }

            // Example with JellyMinMergeSize 3: three collectable pieces are collected. Four
            // pieces, or three that include a non-collectable one, go on to the merge attempt.
            // Both successful paths report the touched list as a match.
            if (totalCount == _jellyConfig.JellyMinMergeSize && TryCollectTouchedPieces())
            {
                HandleMatch(_levelPlayModel.TouchedPieces);
                return;
            }
            if (totalCount >= _jellyConfig.JellyMinMergeSize && TryMergeTouchedPieces())
            {
                HandleMatch(_levelPlayModel.TouchedPieces);
                return;
            }
        }

        bool KeyOrLockPreventsMatching()
        {
            // A lone lock, or a key that cannot move, blocks matching. A movable key also blocks,
            // but it first swaps inside a one-task round and offers that round to finish. Any
            // other status lets matching go ahead.
            var keyAndLockStatus = LevelPlayKeyUnlocker.TouchedKeyOrLock(_levelPlayModel);
            switch (keyAndLockStatus)
            {
                case KeyAndLockFound.OnlyLock:
                    return true;
                case KeyAndLockFound.OnlyKeyAndCannotMove:
                    return true;
                case KeyAndLockFound.OnlyKeyAndCanMove:
                    // hack new round for piece monitoring
                    StartRound(1, true);
                    LevelPlayKeyUnlocker.SwapLastKeyWithLastTouchedPiece(_levelPlayModel);
                    _roundAdmin.TryFinishRound(0);
                    return true;
            }
            return false;
        }

        bool TryPopPiece(IPuzzlePiece piece, bool startNewRound = true)
        {
            // Returns false with no side effects when the piece cannot handle a pop. Otherwise the
            // pop goes through the list path.
            if (!piece.CanHandlePop())
            {
                return false;
            }
            List<IPuzzlePiece> piecesToPop = new List<IPuzzlePiece>() {
                (piece)
            };
            return TryPopPieceList(piecesToPop, startNewRound);
        }

        bool TryPopPieceList(List<IPuzzlePiece> pieces, bool startNewRound = true, bool allowChains = true)
        {
            // popsDone is the 1-based index of the next pop. The model spreads out from the given
            // pieces to connected pieces within each one's pop radius that can handle a pop.
            int popsDone = 1;
            Option<IPuzzlePiece> optionalChainReaction = Option<IPuzzlePiece>.None;
            // Cleared so that a piece deferred by an earlier batch is never popped twice.
            PieceToPopAfterCascadeDrop = null;

            foreach (var item in _levelPlayModel.ConnectPiecesList(pieces, pPiece => pPiece.GetPopRadius(), (a, b) => b.CanHandlePop()))
            {
                // Example with BatchSize 5 and FatPopDelay 0.1: five pieces pop at 0 to 0.4, and
                // the sixth stops the loop. If cascade steps remain, the sixth is kept and
                // prepared with a 0.5 delay. Without allowChains, batching and chain reactions are
                // skipped and every connected piece pops.
                if (allowChains && popsDone > _gameConfig.BatchSize)
                {
                    if (_cascadeStep < _gameConfig.MaxCascadeSteps)
                    {
                        PieceToPopAfterCascadeDrop = item;
                        PieceToPopAfterCascadeDrop.PrepareForExplosion(true, (popsDone - 1) * _gameConfig.FatPopDelay);
                    }
                    break;
                }
                if (allowChains && popsDone == _gameConfig.ChainReactionTargetCount)
                {
                    // The piece popped at position ChainReactionTargetCount later counts a chain
                    // reaction when it pops.
                    optionalChainReaction = Option.Create<IPuzzlePiece>(item);
                }
                item.OnPop += HandlePop;
                item.Pop((popsDone - 1) * _gameConfig.FatPopDelay);
                popsDone++;
            }

            if (optionalChainReaction.HasValue)
            {
                optionalChainReaction.Value.OnPop += HandleChainReactionHappening;
            }
            // A cascade resumes with startNewRound false. ContinueRound then adds tasks to the
            // open round instead of starting a new move.
            if (startNewRound)
            {
                StartRound(popsDone - 1, true);
            }
            else
            {
                ContinueRound(popsDone - 1, true);
            }
            return true;
        }

        bool TryCollectTouchedPieces()
        {
            // The collectability check is all-or-nothing, so no piece is collected unless every
            // touched piece can be.
            for (int i = 0; i < _levelPlayModel.TouchedPieces.Count; i++)
            {
                if (!_levelPlayModel.TouchedPieces[i].IsCollectable())
                {
                    return false;
                }
            }
            StartRound(_levelPlayModel.TouchedPieces.Count, _gameConfig.SuspendPhysicsForMerge);
            for (int i = 0; i < _levelPlayModel.TouchedPieces.Count; i++)
            {
                // Collections are staggered: with ActionDelay 0.2, pieces are collected at 0, 0.2
                // and 0.4.
                var collectionDelay = _gameConfig.ActionDelay * i;
                _levelPlayModel.TouchedPieces[i].Collect(CollectionReason.Matched, collectionDelay);
            }
            return true;
        }

        bool TryMergeTouchedPieces()
        {
            IPuzzlePiece centralPiece;
            int combinedSize;
            int terminalCount;

            // The merger reports the central piece, combined size and terminal count through out
            // parameters. Nothing changes unless it says a merge is possible.
            bool merge = LevelPlayServiceMerger.CouldMergeTouchedPieces(_levelPlayModel, _gameConfig, _jellyConfig, out centralPiece, out combinedSize, out terminalCount);

            if (merge)
            {
                _levelPlayModel.TryUpdateTerminalCount(terminalCount, combinedSize, _jellyConfig.JellyMaxMergeSize);

                // Opens a round with one task per touched piece. Physics is suspended only if the
                // config asks for it.
                StartRound(_levelPlayModel.TouchedPieces.Count, _gameConfig.SuspendPhysicsForMerge);
                LevelPlayServiceMerger.DoMerge(_levelPlayModel, _gameConfig, _jellyConfig, centralPiece, OnStartingMerge, HandleOnMergeFinished, HandleGettingMerge);
            }
            return merge;
        }

        void StartRound(int tasksToCarryOutThisRound, bool shouldTurnOffPhysics)
        {
            // The resolvers and the model start their rounds before OnPlayerMoveStarted, so
            // listeners see fresh stats. The round administrator starts counting tasks last.
            _mergeCountInCurrentMove = 0;
            _matchResolver.StartRound();
            _levelPlayModel.StartRound();
            OnPlayerMoveStarted.Invoke(_levelPlayModel.Stats);
            _roundAdmin.StartRound(tasksToCarryOutThisRound, shouldTurnOffPhysics);
        }

        void ContinueRound(int tasksToCarryOutThisRound, bool shouldTurnOffPhysics)
        {
            _roundAdmin.ContinueRound(tasksToCarryOutThisRound, shouldTurnOffPhysics);
        }

        public void EndRound()
        {
            // Touches are cleared every time. When a piece was deferred, the move continues as a
            // cascade and none of the end-of-move steps run.
            _inputHandler.UntouchEverything();
            if (PieceToPopAfterCascadeDrop != null)
            {
                DoCascade();
            }
            else
            {
                // Closes the move in this order: moves finished, cascade count, no-match check,
                // the about-to-finish and finished events, the resolvers, life loss, and the stuck
                // tutorial.
                UpdateMovesFinished();
                UpdateCascadeCount();
                _matchResolver.ScheduleNoMatchesCheck();
                OnPlayerMoveAboutToFinish.Invoke(_levelPlayModel.Stats);
                OnPlayerMoveFinished.Invoke(_levelPlayModel.Stats);
                _boostsResolver.EndRound();
                _boostController.EndRound();
                _splashTimeResolver.EndRound();
                SetLifeLossPendingIfNeeded();
                ShowStuckTutorialIfNeeded();
            }
        }

        /// <summary>
        /// Updates Moves Finished field in Stats, requires a MovesStarted update first.
        /// </summary>
        void UpdateMovesFinished()
        {
            // Finished moves must equal started moves. SplashTimePhasePop lowers both counters so
            // they stay equal.
            _levelPlayModel.MovesFinished += 1;
            JPDebug.Assert(_levelPlayModel.MovesStarted == _levelPlayModel.MovesFinished,
                           $"LevelPlayService: Move mismatch: {_levelPlayModel.MovesStarted} started, {_levelPlayModel.MovesFinished} finished.");
        }

        void UpdateCascadeCount()
        {
            // Example: a move with two cascades records 2, then the step count goes back to 0 for
            // the next move.
            _levelPlayModel.UpdateCascadeCount(_cascadeStep);
            _cascadeStep = 0;
        }

        void DoCascade()
        {
            // Control is revoked before the delay, so when RevokeControlWhileActionsPlayOut is
            // set, input stays blocked during the wait. The lambda reads
            // PieceToPopAfterCascadeDrop when it runs and continues the same round.
            _roundAdmin.RevokePlayerControl();

            ServiceLocator.Get<IScheduler>().ScheduleAction(() => { TryPopPiece(PieceToPopAfterCascadeDrop, false); }, _gameConfig.CascadeDelayInSeconds);
            // The step is reported before it increments, so the first cascade of a move reports 0.
            OnCascadeDrop.Invoke(_levelPlayModel.MovesFinished, _cascadeStep);
            _cascadeStep++;
        }

        #endregion game logic per round

        #region tutorials

        /// <summary>
        /// Should be called after each round, after the stats have been updated.
        /// This will decide whether the stuck tutorials should be triggered.
        /// </summary>
        void ShowStuckTutorialIfNeeded()
        {
            // Runs only outside game-scene-only play, when the stuck tutorial feature is enabled
            // but not yet unlocked. The match-three case takes precedence, at most one tutorial
            // shows per call, and its counter is reset after showing.
            if (!API.LifeCycle.PlayingGameSceneOnly && ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.TutorialStuck) && !ServiceLocator.Get<IPlayerStateService>().IsFeatureUnlocked(Feature.TutorialStuck))
            {
                // The count must exceed the threshold: with MatchThreeStuckTutorial 4, the
                // tutorial shows on the fifth such match.
                if (_levelPlayModel.Stats.ThreeJelliesMatches > _gameConfig.MatchThreeStuckTutorial)
                {
                    string tutorialViewName = "TutorialBasicStuck3Match";
                    var levelId = LastPlayedLevel.ToId();
                    API.GamePlay.ShowPlayerIsStuckTutorial(tutorialViewName, levelId);
                    _levelPlayModel.ResetTutorialMatchStuckCount();
                }
                else if (_levelPlayModel.Stats.NoPopJelliesMoves > _gameConfig.PopStuckTutorial)
                {
                    string tutorialViewName = "TutorialBasicStuckPop";
                    var levelId = LastPlayedLevel.ToId();
                    API.GamePlay.ShowPlayerIsStuckTutorial(tutorialViewName, levelId);
                    _levelPlayModel.ResetTutorialPopStuckCount();
                }
            }
        }

        /// <summary>
        /// The first move decreases a life. This call announces, that the first move has been done.
        /// </summary>
        void SetLifeLossPendingIfNeeded()
        {
            // True only when exactly one move has finished, so the life loss is announced once,
            // after the first move.
            if (_levelPlayModel.MovesFinished == 1)
            {
                ServiceLocator.Get<IPlayerStateService>().SetLifeLossPending(true, true);
            }
        }

        #endregion tutorials

        #region splash time

        public void StartSplashTime()
        {
            var moveLimit = ServiceLocator.Get<IObjectivesService>().MoveLimit;
            // Example: a move limit of 20 with 17 moves finished starts splash time with 3
            // remaining moves.
            int remainingMoves = moveLimit.ValueOrDefault - GetCurrentLevelStats().MovesFinished;
            _splashTimeResolver.Start(remainingMoves);
        }

        public void SplashTimePhasePop()
        {
            List<IPuzzlePiece> piecesToPop = new List<IPuzzlePiece>();
            // Takes every living jelly on the board that can handle a pop and pops them in one new
            // round, with no batching and no chain reactions.
            foreach (var piece in MonoSingletons.Get<PieceMonitor>().LivingJelliesOnBoard)
            {
                if (piece.CanHandlePop())
                {
                    piecesToPop.Add(piece);
                }
            }
            if (piecesToPop.Count > 0)
            {
                //Have to decrease the counters, so that these won't count as turn
                _levelPlayModel.MovesFinished -= 1;
                _levelPlayModel.MovesStarted -= 1;
                TryPopPieceList(piecesToPop, true, false);
            }
            else
            {
                // With nothing left to pop, the splash time resolver is told the round has ended
                // directly.
                _splashTimeResolver.EndRound();
            }
        }

        #endregion splash time

        #region boost

        public void ArmBoost(BoostType typeToArm)
        {
            // Clears any chain the player was drawing before input switches to the boost
            // controller.
            _inputHandler.UntouchEverything();
            _boostController.ArmBoost(typeToArm);
        }

        public void ChargeBoost(BoostConfig boostConfig)
        {
            _boostsResolver.ChargeBoost(boostConfig);
        }

        public void ExecuteBoost(Boost boost, List<PuzzlePiece> affectedPieces)
        {
            _boostController.ExecuteBoost(boost, affectedPieces);
        }

        public void MockNewRoundForBoostResolution(int tasksToCarryOut)
        {
            // Opens a round with the given task count and physics off, then raises OnBoostResolved
            // immediately.
            StartRound(tasksToCarryOut, true);
            OnBoostResolved.Invoke();
        }
        #endregion boost
    }
}
