/*
 * Header choices for an info popup; None, value 0, is what an unset field holds.
 */
namespace DorlaRia
{
    public enum InfoPopupHeader
    {
        None,
        Intro,
        Outro,
        Slime,
        Jellies,
        BouncamonSign,
        BouncamonCastleSign
    }
}
