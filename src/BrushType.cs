/*
 * Declares a brush kind with a single member, None, whose value is zero.
 */
namespace DorlaRia
{
    public enum BrushType
    {
        None
    }
}
