/*
 * Five popup illustration choices; None is value 0, the default.
 */
namespace DorlaRia
{
    public enum CustomInfoPopupIllustration
    {
        None,
        Update,
        PurchaseMade,
        PurchaseFailed,
        PostUpdateInfoStarSystemSwitch
    }
}
