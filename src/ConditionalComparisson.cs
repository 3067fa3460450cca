/*
 * Comparison operators a condition can use, from Equals to LessThan.
 */
namespace DorlaRia
{
    public enum ConditionalComparisson
    {
        Equals,
        GreaterOrEqual,
        GreaterThan,
        LessOrEqual,
        LessThan
    }
}
