/*
 * Names game features that can be checked as enabled or unlocked. Every value except None is a
 * distinct power of two, so each feature maps to one bit.
 */
namespace DorlaRia
{
    public enum Feature
    {
        None = 0,
        Boosts = 1,
        SoftCurrencyA = 2,
        SoftCurrencyB = 4,
        SoftCurrencyC = 8,
        BoostMeteor = 32,
        BoostGrow = 64,
        BoostSwap = 128,
        FloatingClouds = 256,
        AskForLives = 512,
        ChurnPrevention = 1024,
        TutorialStuck = 2048,
        WorldHub = 4096,
        Localization = 8192,
        Missions = 16384
    }
}
