namespace DorlaRia
{
    /// <summary>
    /// Collect Amount pieces made with one brush (Param), e.g. "BadBlockerSmallBrush".
    /// </summary>
    public class CollectBrushObjective : BasicObjective
    {
        public string CollectedBrushName
        {
            get { return _config.Param; }
        }

        protected override int GetCurrentAmount(LevelPlayStats stats, int currentScore)
        {
            return stats.GetCollectedCount(CollectedBrushName);
        }

        public override PuzzlePieceConfig ObjectivePuzzlePieceConfig()
        {
            return new PuzzlePieceConfig { BrushName = CollectedBrushName };
        }
    }
}
