using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Plays an in-level tutorial. Each step is announced with OnTutorialStepStart and limits the
    /// board to the pieces whose Tutorial modifier is active in it. A "wait" step ends with a tap
    /// on the overlay (UIGameTutorial calls IncrementTutorialStep); any other step ends with the
    /// player's next move. After the last step the board is free again and the drops start.
    /// A tutorial the player has finished, by winning its level, is not shown again.
    /// </summary>
    public class TutorialService : AbstractService, ITutorialService
    {
        public const string POINTER_ACTION_WAIT = "wait";
        const int NO_STEP = -1;

        public event Action<TutorialStep> OnTutorialStepStart = delegate { };
        public event Action OnTutorialFinished = delegate { };

        public bool IsActive { get; private set; }

        TutorialConfig _config;
        int _stepIndex = NO_STEP;
        bool _played;
        bool _listening;

        public override void Start()
        {
        }

        public override void Cleanup(bool triggeredManually)
        {
            RemoveListeners();
            OnTutorialStepStart = delegate { };
            OnTutorialFinished = delegate { };
        }

        #region level life cycle

        public void PrepareLevel(TutorialConfig config)
        {
            RemoveListeners();
            _config = config;
            _stepIndex = NO_STEP;
            _played = false;
            // A level already decided (won, lost, out of moves) takes no tutorial: a stuck tip
            // that comes with the last move would lock the board under the outcome.
            IsActive = config != null && config.Steps != null && config.Steps.Count > 0
                       && !ServiceLocator.Get<IPlayerStateService>().IsTutorialFinished(config.Name)
                       && ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus == LevelPlayOutcome.None;
        }

        /// <summary>
        /// Shows the first step.
        /// </summary>
        public void PlayLevel()
        {
            if (!IsActive)
            {
                return;
            }
            JPDebug.LogInfo("TutorialService: Playing tutorial " + _config.Name);
            AddListeners();
            _played = true;
            _stepIndex = 0;
            ShowCurrentStep();
        }

        /// <summary>
        /// A won level marks its tutorial as finished for good.
        /// </summary>
        public void FinishedLevel(LevelPlayOutcome outcome)
        {
            if (outcome == LevelPlayOutcome.Win && _played && _config != null)
            {
                ServiceLocator.Get<IPlayerStateService>().MarkTutorialFinished(_config.Name);
            }
        }

        public void EndLevel()
        {
            RemoveListeners();
            _stepIndex = NO_STEP;
            IsActive = false;
        }

        public void Reset()
        {
            EndLevel();
            _played = false;
        }

        public void ClearConfig()
        {
            EndLevel();
            _config = null;
        }

        #endregion level life cycle

        #region steps

        public void IncrementTutorialStep()
        {
            if (!IsActive || _stepIndex == NO_STEP)
            {
                return;
            }
            _stepIndex++;
            if (_stepIndex < _config.Steps.Count)
            {
                ShowCurrentStep();
            }
            else
            {
                FinishTutorial();
            }
        }

        public Option<TutorialStep> CurrentTutorialStep()
        {
            if (!IsActive || _stepIndex == NO_STEP)
            {
                return Option.None;
            }
            return Option.Create(_config.Steps[_stepIndex]);
        }

        /// <summary>
        /// A step whose pieces must merge together accepts only a merge of at least that many.
        /// </summary>
        public bool IsValidMergeCountForCurrentStep(int mergeableCount)
        {
            if (!CurrentTutorialStep().HasValue)
            {
                return true;
            }
            int mustMergeCount = 0;
            foreach (var piece in PiecesOnBoard())
            {
                var modifier = piece.GetModifier(ModifierType.Tutorial);
                if (piece.IsAlive && modifier.HasValue && ((TutorialModifier)modifier.Value).MustMergeInStep(_stepIndex))
                {
                    mustMergeCount++;
                }
            }
            return mergeableCount >= mustMergeCount;
        }

        void ShowCurrentStep()
        {
            var step = Option.Create(_stepIndex);
            foreach (var piece in PiecesOnBoard())
            {
                piece.PrepareForTutorialStep(step);
            }
            OnTutorialStepStart(_config.Steps[_stepIndex]);
        }

        void FinishTutorial()
        {
            JPDebug.LogInfo("TutorialService: Finished tutorial " + _config.Name);
            _stepIndex = NO_STEP;
            IsActive = false;
            RemoveListeners();
            foreach (var piece in PiecesOnBoard())
            {
                piece.PrepareForTutorialStep(Option.None);
            }
            OnTutorialFinished();
            // A tutorial level starts without drops, so its opening drop comes now, after the
            // tutorial's moves; a stuck tutorial finds the drops running already.
            MonoSingletons.Get<SimpleRandomSpawner>().StartDrops(true);
        }

        List<IPuzzlePiece> PiecesOnBoard()
        {
            var pieces = new List<IPuzzlePiece>();
            if (MonoSingletons.Has<PieceMonitor>())
            {
                var monitor = MonoSingletons.Get<PieceMonitor>();
                pieces.AddRange(monitor.DeadOrAliveJelliesOnBoard);
                pieces.AddRange(monitor.NonJellyPiecesOnBoard);
            }
            return pieces;
        }

        #endregion steps

        #region event handling

        void AddListeners()
        {
            RemoveListeners();
            ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveFinished += HandlePlayerMoveFinished;
            ServiceLocator.Get<IPuzzlePieceBuilderService>().OnPieceSpawned += HandlePieceSpawned;
            _listening = true;
        }

        void RemoveListeners()
        {
            if (!_listening)
            {
                return;
            }
            if (ServiceLocator.Has<ILevelPlayService>())
            {
                ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveFinished -= HandlePlayerMoveFinished;
            }
            if (ServiceLocator.Has<IPuzzlePieceBuilderService>())
            {
                ServiceLocator.Get<IPuzzlePieceBuilderService>().OnPieceSpawned -= HandlePieceSpawned;
            }
            _listening = false;
        }

        /// <summary>
        /// The move a step asked for ends that step; a wait step waits for its tap.
        /// </summary>
        void HandlePlayerMoveFinished(LevelPlayStats stats)
        {
            var step = CurrentTutorialStep();
            if (step.HasValue && step.Value.PointerAction != POINTER_ACTION_WAIT)
            {
                IncrementTutorialStep();
            }
        }

        /// <summary>
        /// A piece dropped during a step follows the step too.
        /// </summary>
        void HandlePieceSpawned(IPuzzlePiece piece)
        {
            if (_stepIndex != NO_STEP)
            {
                piece.PrepareForTutorialStep(Option.Create(_stepIndex));
            }
        }

        #endregion event handling
    }
}
