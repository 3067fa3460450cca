/*
 * Shop offer kinds; OffersService gives TimeLimitedBundle offers a run time and one purchase.
 */
namespace DorlaRia
{
    public enum OfferType
    {
        Coins,
        Bundle,
        TimeLimitedBundle
    }
}
