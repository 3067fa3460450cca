namespace DorlaRia
{
    /// <summary>
    /// The number is the level tier: (int)Tier3 is passed where a tier number is expected.
    /// </summary>
    public enum LevelGoalType
    {
        Tier1 = 1,
        Tier2 = 2,
        Tier3 = 3
    }
}
