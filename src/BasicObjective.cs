using System;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Base of the level objectives. An objective is configured from an ObjectiveConfig (Type,
    /// Param, Amount) and evaluated against the level's stats and score; it raises OnUpdate with a
    /// new status whenever its progress changes.
    /// </summary>
    public abstract class BasicObjective : IObjective
    {
        public event Action<ObjectiveStatus> OnUpdate = delegate { };

        protected ObjectiveConfig _config;

        /// <summary>
        /// Reaching a win objective is needed to win; reaching a lose objective loses.
        /// </summary>
        public virtual ObjectiveType ObjectiveType
        {
            get { return ObjectiveType.WinObjective; }
        }

        public ObjectiveConfigType ObjectiveConfigType
        {
            get { return _config.Type; }
        }

        public ObjectiveStatus CurrentStatus { get; private set; }

        /// <summary>
        /// Progress from 0 to 1 towards completion.
        /// </summary>
        public virtual float Progress
        {
            get
            {
                if (CurrentStatus.IsCompleted || CurrentStatus.TargetAmount <= 0)
                {
                    return 1f;
                }
                return Mathf.Clamp01((float)CurrentStatus.CurrentAmount / CurrentStatus.TargetAmount);
            }
        }

        /// <summary>
        /// Before any evaluation the status shows the configured amount and nothing done.
        /// </summary>
        public virtual void Configure(ObjectiveConfig config)
        {
            _config = config;
            CurrentStatus = new ObjectiveStatus(config.Amount, 0, false, config.Param);
        }

        /// <summary>
        /// Returns whether the objective is completed.
        /// </summary>
        public bool Evaluate(LevelPlayStats stats, int currentScore)
        {
            int target = GetTargetAmount(stats);
            int current = GetCurrentAmount(stats, currentScore);
            bool completed = IsCompleted(stats, target, current);

            if (target != CurrentStatus.TargetAmount || current != CurrentStatus.CurrentAmount || completed != CurrentStatus.IsCompleted)
            {
                CurrentStatus = new ObjectiveStatus(target, current, completed, _config.Param);
                OnUpdate(CurrentStatus);
            }
            return completed;
        }

        protected abstract int GetCurrentAmount(LevelPlayStats stats, int currentScore);

        protected virtual int GetTargetAmount(LevelPlayStats stats)
        {
            return _config.Amount;
        }

        protected virtual bool IsCompleted(LevelPlayStats stats, int targetAmount, int currentAmount)
        {
            return currentAmount >= targetAmount;
        }

        public void Cleanup()
        {
            OnUpdate = delegate { };
        }

        public bool CompareTo(ObjectiveConfigType type, string param)
        {
            return type == _config.Type && string.Equals(param, _config.Param, StringComparison.OrdinalIgnoreCase);
        }

        public string GetText()
        {
            return LocalizationHelper.Localize(this);
        }

        /// <summary>
        /// A piece that shows what the objective asks for; objectives about no piece give null.
        /// </summary>
        public virtual PuzzlePieceConfig ObjectivePuzzlePieceConfig()
        {
            return null;
        }

        /// <summary>
        /// Reads an enum value from the config param, ignoring case ("first" or "First").
        /// </summary>
        protected static T ParseParam<T>(string param) where T : struct
        {
            T value;
            if (!Enum.TryParse(param, true, out value))
            {
                JPDebug.LogError("Objective", "Unknown " + typeof(T).Name + " in objective param: " + param);
            }
            return value;
        }
    }
}
