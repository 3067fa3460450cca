/*
 * Where a meta-tutorial banner's message box is placed on screen.
 */
namespace DorlaRia
{
    public enum MessageBoxPosition
    {
        Top,
        Middle,
        Bottom,
        Dynamic,
        Intro
    }
}
