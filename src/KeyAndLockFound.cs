namespace DorlaRia
{
    public enum KeyAndLockFound
    {
        BothOrNeither,
        OnlyLock,
        OnlyKeyAndCannotMove,
        OnlyKeyAndCanMove,
        // the key unlocker's names for the same two outcomes
        Possible = OnlyKeyAndCanMove,
        KeyBlocked = OnlyKeyAndCannotMove
    }
}
