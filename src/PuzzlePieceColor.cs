namespace DorlaRia
{
    /// <summary>
    /// One bit per colour, so several colours can be combined into a mixed colour (see
    /// EnumUtils.IsMixedColor). Colour index i is 1 &lt;&lt; i.
    /// </summary>
    [System.Flags]
    public enum PuzzlePieceColor
    {
        None = 0,
        First = 1,
        Second = 2,
        Third = 4,
        Fourth = 8,
        Fifth = 16
    }
}
