/*
 * Counts the collected jellies of the colour named by the config param towards the objective's
 * Amount; its HUD piece is a size-1 jelly of that colour.
 */
namespace DorlaRia
{
    /// <summary>
    /// Collect Amount jellies of one colour (Param), whether matched, popped, hit or merged away.
    /// </summary>
    public class CollectColourObjective : BasicObjective
    {
        public PuzzlePieceColor CollectedColour { get; private set; }

        public override void Configure(ObjectiveConfig config)
        {
            base.Configure(config);
            // ParseParam ignores case; an unknown name is logged, and the enum's default colour is
            // used.
            CollectedColour = ParseParam<PuzzlePieceColor>(config.Param);
        }

        protected override int GetCurrentAmount(LevelPlayStats stats, int currentScore)
        {
            // BasicObjective.Evaluate calls this on each evaluation; the objective is completed
            // once this count reaches the target.
            return stats.GetCollectedCount(CollectedColour);
        }

        public override PuzzlePieceConfig ObjectivePuzzlePieceConfig()
        {
            return new PuzzlePieceConfig
            {
                Type = PuzzlePieceType.Jelly,
                Color = CollectedColour,
                Size = 1,
                ModifierConfigs = new ModifierConfig[] { new ModifierConfig(ModifierType.Jelly) }
            };
        }
    }
}
