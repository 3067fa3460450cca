namespace DorlaRia
{
    /// <summary>
    /// Passed as an int to the node Animator (Animator.SetInteger), so the numbers are part of the
    /// animator controllers' conditions.
    /// </summary>
    public enum AnimatedNodeStates
    {
        Locked = 0,
        Available = 1,
        Appear = 2,
        Unlocked = 3,
        Build = 4,
        Wake = 5,
        Upgrade = 6,
        Completed = 7
    }
}
