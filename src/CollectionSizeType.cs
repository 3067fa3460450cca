namespace DorlaRia
{
    public enum CollectionSizeType
    {
        /// <summary>
        /// Normal is 0, the value of an unset size field.
        /// </summary>
        Normal,
        Medium,
        Fat
    }
}
