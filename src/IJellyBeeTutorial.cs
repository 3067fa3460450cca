/*
 * Implemented by objects that set themselves up from a meta tutorial step config.
 */
namespace DorlaRia
{
    public interface IJellyBeeTutorial
    {
        void SetupTutorial(MetaTutorialStepConfig stepConfig);
    }
}
