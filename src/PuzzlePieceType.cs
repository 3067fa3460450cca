/*
 * Piece kinds: Jelly, JellyObstacle and three blockers, from BlockerSmall to BlockerHard.
 */
namespace DorlaRia
{
    public enum PuzzlePieceType
    {
        Jelly,
        JellyObstacle,
        BlockerSmall,
        BlockerMedium,
        BlockerHard
    }
}
