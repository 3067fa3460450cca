namespace DorlaRia
{
    /// <summary>
    /// Collect Amount modifiers of one type (Param), with their piece or lost in a merge; for locks
    /// this means opening them.
    /// </summary>
    public class CollectModifierObjective : BasicObjective
    {
        public ModifierType CollectedModifier { get; private set; }

        public override void Configure(ObjectiveConfig config)
        {
            base.Configure(config);
            CollectedModifier = ParseParam<ModifierType>(config.Param);
        }

        protected override int GetCurrentAmount(LevelPlayStats stats, int currentScore)
        {
            return stats.GetCollectedCount(CollectedModifier);
        }

        public override PuzzlePieceConfig ObjectivePuzzlePieceConfig()
        {
            return new PuzzlePieceConfig
            {
                Type = PuzzlePieceType.Jelly,
                Size = 1,
                ModifierConfigs = new ModifierConfig[] { new ModifierConfig(ModifierType.Jelly), new ModifierConfig(CollectedModifier) }
            };
        }
    }
}
