/*
 * Five testable display actions, valued 0 through 4 in the order listed.
 */
namespace DorlaRia
{
    public enum TestableDisplayAction
    {
        Hilight,
        Touch,
        Blink,
        Explode,
        Merge
    }
}
