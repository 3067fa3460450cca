/*
 * Plain enum naming two contexts, MetaGame and InGame.
 */
namespace DorlaRia
{
    public enum Context
    {
        MetaGame,
        InGame
    }
}
