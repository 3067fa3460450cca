/*
 * Two resource pack kinds, Single and Tutorial; Single is default value 0.
 */
namespace DorlaRia
{
    public enum ResourcePackType
    {
        Single,
        Tutorial
    }
}
