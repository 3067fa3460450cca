namespace DorlaRia
{
    /// <summary>
    /// Whether reaching the objective wins the level or loses it.
    /// </summary>
    public enum ObjectiveType
    {
        WinObjective,
        LoseObjective
    }
}
