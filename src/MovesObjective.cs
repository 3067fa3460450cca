namespace DorlaRia
{
    /// <summary>
    /// The move limit: Amount moves, plus any bought. Reaching it means the player is out of
    /// moves.
    /// </summary>
    public class MovesObjective : BasicObjective
    {
        int _movesAdded;

        public override ObjectiveType ObjectiveType
        {
            get { return ObjectiveType.LoseObjective; }
        }

        public int MoveLimit
        {
            get { return _config.Amount + _movesAdded; }
        }

        public override void Configure(ObjectiveConfig config)
        {
            base.Configure(config);
            _movesAdded = 0;
        }

        public void AddMoves(int count)
        {
            _movesAdded += count;
        }

        protected override int GetTargetAmount(LevelPlayStats stats)
        {
            return MoveLimit;
        }

        protected override int GetCurrentAmount(LevelPlayStats stats, int currentScore)
        {
            return stats.MovesFinished;
        }
    }
}
