namespace DorlaRia
{
    /// <summary>
    /// Which of two states is the newer one when they are merged.
    /// </summary>
    public enum MergeByTimestamp
    {
        MyStateNewer,
        TheirStateNewer
    }
}
