namespace DorlaRia
{
    /// <summary>
    /// The kind of objective an ObjectiveConfig describes; ObjectiveFactory creates the objective
    /// for it.
    /// </summary>
    public enum ObjectiveConfigType
    {
        Moves,
        Score,
        CollectType,
        CollectColor,
        CollectModifier,
        CollectBrush,
        DontCollectModifier,
        ClearType
    }
}
