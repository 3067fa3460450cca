using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Holds the objectives of the level being played, keeps them up to date with the level's stats
    /// and score, and decides the outcome when a move has finished: Win once every win objective is
    /// reached, Lose once a lose objective is reached, OutOfMoves once the move limit is used up.
    /// </summary>
    public class ObjectivesService : AbstractService, IObjectivesService
    {
        public event Action OnObjectivesSetup = delegate { };
        public event Action<LevelPlayOutcome> OnLevelFinished = delegate { };
        public event Action<LevelPlayOutcome> OnObjectivesChanged = delegate { };

        public UIObjectiveLocatorHelper ObjectiveLocatorHelper { get; private set; }

        public List<IObjective> Objectives { get; private set; }

        /// <summary>
        /// None until a level has finished; kept after EndLevel for the end-of-level screens.
        /// </summary>
        public LevelPlayOutcome CurrentObjectiveStatus { get; private set; }

        string _levelName;
        MovesObjective _movesObjective;
        bool _listening;

        public ObjectivesService()
        {
            ObjectiveLocatorHelper = new UIObjectiveLocatorHelper();
            Objectives = new List<IObjective>();
            CurrentObjectiveStatus = LevelPlayOutcome.None;
        }

        public override void Start()
        {
        }

        public override void Cleanup(bool triggeredManually)
        {
            RemoveListeners();
            CleanupObjectives();
            OnObjectivesSetup = delegate { };
            OnLevelFinished = delegate { };
            OnObjectivesChanged = delegate { };
        }

        public Option<int> MoveLimit
        {
            get { return _movesObjective != null ? Option.Create(_movesObjective.MoveLimit) : Option.None; }
        }

        #region level life cycle

        /// <summary>
        /// Runs after LevelPlayService and ScoreService are prepared for the level, so it listens to
        /// their fresh events.
        /// </summary>
        public void PrepareLevel(string levelName, ObjectiveConfig[] objConfigs)
        {
            _levelName = levelName;
            CleanupObjectives();

            if (objConfigs != null)
            {
                foreach (var config in objConfigs)
                {
                    Objectives.Add(ObjectiveFactory.CreateObjective(config));
                }
            }
            Objectives.Sort(new VisualObjectiveComparer());
            // A level without a Moves objective has no move limit.
            _movesObjective = Objectives.Find(objective => objective is MovesObjective) as MovesObjective;

            CurrentObjectiveStatus = LevelPlayOutcome.None;
            AddListeners();
            Evaluate(ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats());

            OnObjectivesSetup();
        }

        /// <summary>
        /// Stops following the level. The objectives and the outcome stay readable.
        /// </summary>
        public void EndLevel()
        {
            RemoveListeners();
        }

        /// <summary>
        /// The level goes on after OutOfMoves, with the moves bought in AddMoreMoves.
        /// </summary>
        public void ContinueLevel()
        {
            CurrentObjectiveStatus = LevelPlayOutcome.None;
            Evaluate(ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats());
        }

        /// <summary>
        /// A restart: the objectives start over from the given stats.
        /// </summary>
        public void Reset(LevelPlayStats currentLevelStats)
        {
            CurrentObjectiveStatus = LevelPlayOutcome.None;
            Evaluate(currentLevelStats);
        }

        public void AddMoreMoves(int count)
        {
            if (_movesObjective == null)
            {
                return;
            }
            _movesObjective.AddMoves(count);
            Evaluate(ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats());
        }

        #endregion level life cycle

        #region updates

        public Option<List<ObjectiveStatus>> RegisterForUpdates<T>(Action<ObjectiveStatus> callback) where T : IObjective
        {
            return Register<T>(callback, false, null, true);
        }

        /// <summary>
        /// Only the objectives of type T whose status Param equals param.
        /// </summary>
        public Option<List<ObjectiveStatus>> RegisterForUpdates<T>(Action<ObjectiveStatus> callback, object param) where T : IObjective
        {
            return Register<T>(callback, true, param, true);
        }

        public Option<List<ObjectiveStatus>> UnregisterForUpdates<T>(Action<ObjectiveStatus> callback) where T : IObjective
        {
            return Register<T>(callback, false, null, false);
        }

        /// <summary>
        /// Returns the current statuses of the objectives found; None when there are none.
        /// </summary>
        Option<List<ObjectiveStatus>> Register<T>(Action<ObjectiveStatus> callback, bool matchParam, object param, bool register) where T : IObjective
        {
            var statuses = new List<ObjectiveStatus>();
            foreach (var objective in Objectives)
            {
                if (!(objective is T) || (matchParam && !Equals(objective.CurrentStatus.Param, param)))
                {
                    continue;
                }
                if (register)
                {
                    objective.OnUpdate += callback;
                }
                else
                {
                    objective.OnUpdate -= callback;
                }
                statuses.Add(objective.CurrentStatus);
            }
            return statuses.Count > 0 ? Option.Create(statuses) : Option.None;
        }

        #endregion updates

        #region queries

        public bool IsCurrentObjective(ObjectiveConfigType objectiveType, string param)
        {
            var objective = GetCurrentObjective(objectiveType, param);
            return objective != null && !objective.CurrentStatus.IsCompleted;
        }

        /// <summary>
        /// The level's objective of this type and param, completed or not; null when there is none.
        /// </summary>
        public IObjective GetCurrentObjective(ObjectiveConfigType objectiveType, string param)
        {
            return Objectives.Find(objective => objective.CompareTo(objectiveType, param));
        }

        /// <summary>
        /// The mean progress of the win objectives, from 0 to 1.
        /// </summary>
        public float OverallProgress()
        {
            float sum = 0f;
            int count = 0;
            foreach (var objective in Objectives)
            {
                if (objective.ObjectiveType == ObjectiveType.WinObjective)
                {
                    sum += ((BasicObjective)objective).Progress;
                    count++;
                }
            }
            return count > 0 ? sum / count : 0f;
        }

        #endregion queries

        #region cheats

        public void CheatLoseLevel()
        {
            FinishLevel(LevelPlayOutcome.Lose);
        }

        public void CheatWinLevel()
        {
            FinishLevel(LevelPlayOutcome.Win);
        }

        #endregion cheats

        #region evaluation

        void AddListeners()
        {
            RemoveListeners();
            var levelPlayService = ServiceLocator.Get<ILevelPlayService>();
            levelPlayService.OnLevelStatsUpdated += HandleLevelStatsUpdated;
            levelPlayService.OnPlayerMoveFinished += HandlePlayerMoveFinished;
            ServiceLocator.Get<IScoreService>().OnScoreChange += HandleScoreChange;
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
                var levelPlayService = ServiceLocator.Get<ILevelPlayService>();
                levelPlayService.OnLevelStatsUpdated -= HandleLevelStatsUpdated;
                levelPlayService.OnPlayerMoveFinished -= HandlePlayerMoveFinished;
            }
            if (ServiceLocator.Has<IScoreService>())
            {
                ServiceLocator.Get<IScoreService>().OnScoreChange -= HandleScoreChange;
            }
            if (ServiceLocator.Has<IPuzzlePieceBuilderService>())
            {
                ServiceLocator.Get<IPuzzlePieceBuilderService>().OnPieceSpawned -= HandlePieceSpawned;
            }
            _listening = false;
        }

        void HandleLevelStatsUpdated(LevelPlayStats stats)
        {
            Evaluate(stats);
        }

        /// <summary>
        /// Pieces on the board are what a clear objective counts.
        /// </summary>
        void HandlePieceSpawned(IPuzzlePiece piece)
        {
            Evaluate(ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats());
        }

        void HandleScoreChange(int score)
        {
            Evaluate(ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats());
        }

        /// <summary>
        /// The outcome is decided only once the move has played out.
        /// </summary>
        void HandlePlayerMoveFinished(LevelPlayStats stats)
        {
            Evaluate(stats);
            if (CurrentObjectiveStatus == LevelPlayOutcome.None)
            {
                var outcome = DecideOutcome();
                if (outcome != LevelPlayOutcome.None)
                {
                    FinishLevel(outcome);
                }
            }
        }

        void Evaluate(LevelPlayStats stats)
        {
            int score = ServiceLocator.Get<IScoreService>().CurrentScore;
            bool changed = false;
            foreach (var objective in Objectives)
            {
                var before = objective.CurrentStatus;
                objective.Evaluate(stats, score);
                changed |= before != objective.CurrentStatus;
            }
            if (changed)
            {
                OnObjectivesChanged(DecideOutcome());
            }
        }

        /// <summary>
        /// Winning goes first, so the move that reaches the last goal wins even if it also used up
        /// the last move.
        /// </summary>
        LevelPlayOutcome DecideOutcome()
        {
            bool anyWinObjective = false;
            bool allWinObjectivesDone = true;
            bool loseObjectiveDone = false;

            foreach (var objective in Objectives)
            {
                if (objective is MovesObjective)
                {
                    continue;
                }
                if (objective.ObjectiveType == ObjectiveType.WinObjective)
                {
                    anyWinObjective = true;
                    allWinObjectivesDone &= objective.CurrentStatus.IsCompleted;
                }
                else
                {
                    loseObjectiveDone |= objective.CurrentStatus.IsCompleted;
                }
            }

            if (anyWinObjective && allWinObjectivesDone)
            {
                return LevelPlayOutcome.Win;
            }
            if (loseObjectiveDone)
            {
                return LevelPlayOutcome.Lose;
            }
            if (_movesObjective != null && _movesObjective.CurrentStatus.IsCompleted)
            {
                return LevelPlayOutcome.OutOfMoves;
            }
            return LevelPlayOutcome.None;
        }

        void FinishLevel(LevelPlayOutcome outcome)
        {
            CurrentObjectiveStatus = outcome;
            JPDebug.LogInfo("ObjectivesService: Level " + _levelName + " finished: " + outcome);
            OnLevelFinished(outcome);
        }

        void CleanupObjectives()
        {
            foreach (var objective in Objectives)
            {
                objective.Cleanup();
            }
            Objectives.Clear();
            _movesObjective = null;
        }

        #endregion evaluation
    }
}
