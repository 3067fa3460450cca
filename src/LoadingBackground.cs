/*
 * Three loading backgrounds; Default, value 0, is also what an unset field holds.
 */
namespace DorlaRia
{
    public enum LoadingBackground
    {
        Default,
        MetaGame,
        Ingame
    }
}
