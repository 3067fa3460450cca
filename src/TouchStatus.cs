/*
 * Pointer states reported each frame by TouchController; Null, the default, means no input.
 */
namespace DorlaRia
{
    public enum TouchStatus
    {
        Null,
        TouchDown,
        TouchUp,
        TouchHeld,
        TouchHeldStationary
    }
}
