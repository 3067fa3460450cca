namespace DorlaRia
{
    /// <summary>
    /// Decides which pieces drop into the level: the defined drops per step, restocks, drips,
    /// conditional drops, churn prevention and cascade drops. Configure sets it up per level and
    /// EndLevel clears it.
    /// </summary>
    public interface ISpawnerService : IService
    {
        /// <summary>
        /// Set during splash time, so drops stop growing with the size progression.
        /// </summary>
        bool IgnoreSizeProgression { get; set; }

        FillMethodType CurrentFillMethod { get; }
        float DripFillRate { get; }

        void Configure(LevelConfig levelConfig, int totalSteps, int maxCascadeSteps, int maxJellySize, ChurnGroup churnGroup = ChurnGroup.None);
        void EndLevel();

        DefinedDropConfig TryGetDefinedDropForStep(int step);
        PuzzlePieceConfig[] SpawnCascadeDrop(int levelStep, int cascadeStep);
        PuzzlePieceConfig[] TryGetRestock(int levelStep, int cascadeStep = -1);
        PuzzlePieceConfig[] TryGetDrip(int step);
        PuzzlePieceConfig[] TryGetConditionalDrop();
        PuzzlePieceConfig[] TryGetChurnPreventionDrop(int step);

        void OverrideChurnPreventionDrop(ChurnPreventionMode mode);
    }
}
