namespace DorlaRia
{
    /// <summary>
    /// Jelly sizes: compared with a piece's int size. Terminal is the default
    /// JellyConfig.JellyMaxMergeSize, Large the first size drawn fat.
    /// </summary>
    public enum PuzzlePieceSize
    {
        Normal = 1,
        Large = 12,
        Terminal = 20
    }
}
