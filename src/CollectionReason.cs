namespace DorlaRia
{
    public enum CollectionReason
    {
        /// <summary>
        /// None is 0, the value of an unset reason field.
        /// </summary>
        None,
        Matched,
        Hit,
        Popped,
        GotMergedInto
    }
}
