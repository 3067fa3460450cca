/*
 * Names the boost kinds; None, the first value, is the default zero.
 */
namespace DorlaRia
{
    public enum BoostType
    {
        None,
        Swap,
        Grow,
        Meteor
    }
}
