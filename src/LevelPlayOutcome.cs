namespace DorlaRia
{
    /// <summary>
    /// None is the value while a level is still being played.
    /// </summary>
    public enum LevelPlayOutcome
    {
        None,
        Win,
        Lose,
        OutOfMoves,
        Quit
    }
}
