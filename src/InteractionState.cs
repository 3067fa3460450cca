/*
 * Three interaction states; Unavailable, value 0, is what an unset field holds.
 */
namespace DorlaRia
{
    public enum InteractionState
    {
        Unavailable,
        Locked,
        Unlocked
    }
}
