/*
 * Three input states; InProgress, value 0, is what an unset field holds.
 */
namespace DorlaRia
{
    public enum InputStatus
    {
        InProgress,
        ReadyToResolve,
        MoveWasCancelled
    }
}
