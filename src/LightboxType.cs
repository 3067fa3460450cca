/*
 * Four lightbox types; WaitForTapAnywhere, value 0, is what an unset field holds.
 */
namespace DorlaRia
{
    public enum LightboxType
    {
        WaitForTapAnywhere,
        WaitForTapOnOKButton,
        WaitForTapOnCloseButton,
        Continue
    }
}
