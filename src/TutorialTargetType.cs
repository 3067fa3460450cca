/*
 * Tutorial target kinds: a map node, a UI element or a position.
 */
namespace DorlaRia
{
    public enum TutorialTargetType
    {
        MapNode,
        Ui,
        Position
    }
}
