/*
 * Kinds of map node; NodeModel keeps a separate sub-state for each kind.
 */
namespace DorlaRia
{
    public enum MapNodeType
    {
        None,
        Level,
        Monument,
        Factory,
        Boost,
        ResourceCard
    }
}
