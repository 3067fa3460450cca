/*
 * Names the cached jelly sprite states, with Default as the zero value.
 */
namespace DorlaRia
{
    public enum CachedJellySprite
    {
        Default,
        PreparedForExplosion,
        Spirit,
        Touched
    }
}
