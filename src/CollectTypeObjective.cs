namespace DorlaRia
{
    /// <summary>
    /// Collect Amount pieces of one type (Param). As a ClearType objective it asks for every piece
    /// of that type on the board: its target is then the number still on the board (what the HUD
    /// shows), and it is done once the board holds none after the first move.
    /// </summary>
    public class CollectTypeObjective : BasicObjective
    {
        public PuzzlePieceType CollectedTypeName { get; private set; }

        bool IsClearObjective
        {
            get { return _config.Type == ObjectiveConfigType.ClearType; }
        }

        public override float Progress
        {
            get
            {
                if (!IsClearObjective || CurrentStatus.IsCompleted)
                {
                    return base.Progress;
                }
                int total = CurrentStatus.CurrentAmount + CurrentStatus.TargetAmount;
                return total > 0 ? (float)CurrentStatus.CurrentAmount / total : 0f;
            }
        }

        public override void Configure(ObjectiveConfig config)
        {
            base.Configure(config);
            CollectedTypeName = ParseParam<PuzzlePieceType>(config.Param);
        }

        protected override int GetCurrentAmount(LevelPlayStats stats, int currentScore)
        {
            return stats.GetCollectedCount(CollectedTypeName);
        }

        protected override int GetTargetAmount(LevelPlayStats stats)
        {
            if (IsClearObjective && MonoSingletons.Has<PieceMonitor>())
            {
                return MonoSingletons.Get<PieceMonitor>().CountLivingTypeOnBoard(CollectedTypeName);
            }
            return base.GetTargetAmount(stats);
        }

        protected override bool IsCompleted(LevelPlayStats stats, int targetAmount, int currentAmount)
        {
            if (IsClearObjective)
            {
                // The obstacles are on the board before the first move, so an empty board before
                // it means the level is not set up yet.
                return stats.MovesStarted > 0 && MonoSingletons.Has<PieceMonitor>() && targetAmount == 0;
            }
            return base.IsCompleted(stats, targetAmount, currentAmount);
        }

        public override PuzzlePieceConfig ObjectivePuzzlePieceConfig()
        {
            return new PuzzlePieceConfig { Type = CollectedTypeName };
        }
    }
}
