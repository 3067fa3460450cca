using System;

namespace DorlaRia
{
    /// <summary>
    /// Plays the scripted in-level tutorial of a TutorialConfig step by step. A step either waits
    /// for a tap on the tutorial overlay or for the player's next move.
    /// </summary>
    public interface ITutorialService : IService
    {
        event Action<TutorialStep> OnTutorialStepStart;
        event Action OnTutorialFinished;

        /// <summary>
        /// True from PrepareLevel with a tutorial not yet finished by the player until its last
        /// step is done.
        /// </summary>
        bool IsActive { get; }

        void PrepareLevel(TutorialConfig config);
        void PlayLevel();
        void FinishedLevel(LevelPlayOutcome outcome);
        void EndLevel();
        void Reset();
        void ClearConfig();

        void IncrementTutorialStep();

        /// <summary>
        /// None while no tutorial step is being shown.
        /// </summary>
        Option<TutorialStep> CurrentTutorialStep();

        bool IsValidMergeCountForCurrentStep(int mergeableCount);
    }
}
