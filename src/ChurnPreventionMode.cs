/*
 * Names the churn prevention modes: None as the default, then two drops.
 */
namespace DorlaRia
{
    public enum ChurnPreventionMode
    {
        None,
        SingleFatJellyDrop,
        MultipleSmallJelliesDrop
    }
}
