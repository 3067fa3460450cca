/*
 * UI element identifiers; None is 0, the default of an unset field.
 */
namespace DorlaRia
{
    public enum UIElement
    {
        None,
        MeteorBoostButton,
        GrowBoostButton,
        SwapBoostButton,
        MeteorBoostTarget1,
        GrowBoostTarget1
    }
}
