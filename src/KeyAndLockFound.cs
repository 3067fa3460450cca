namespace DorlaRia
{
    public enum KeyAndLockFound
    {
        BothOrNeither,
        OnlyLock,
        OnlyKeyAndCannotMove,
        OnlyKeyAndCanMove,
        Possible,
        KeyBlocked
    }
}
