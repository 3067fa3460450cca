/*
 * Names the four states of a boost input, from InProgress to Cancelled.
 */
namespace DorlaRia
{
    public enum BoostInputStatus
    {
        InProgress,
        Targeted,
        Triggered,
        Cancelled
    }
}
