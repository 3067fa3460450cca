using System;

namespace DorlaRia
{
    /// <summary>
    /// One step of an in-level tutorial (JSON, in TutorialConfig.Steps). Steps are numbered by
    /// their index from 0; a TutorialModifier's InTutorialSteps and MustMergeInStep use that
    /// number. A "wait" step is closed by a tap on the overlay after Timer seconds; any other
    /// PointerAction step is closed by the player's next move.
    /// </summary>
    [Serializable]
    public class TutorialStep
    {
        public string PointerAction;
        public float Timer;
        /// <summary>
        /// Vertical place of the text box, from the top of the screen (0) to the bottom (1).
        /// </summary>
        public float PositionY;
        public string DescriptionTextKey;
        public string ImageName;
    }
}
