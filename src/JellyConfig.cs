
/*
 * Tuning values for jellies: merge timing and size limits, masses, highlight behaviour and
 * objective display scale.
 */
using UnityEngine;


namespace DorlaRia {
    public class JellyConfig {
        public float MergeDurationInSeconds = 0.4f;
        public int JellyMinMergeSize = 3;
        public int JellyMaxMergeSize = 20;
        public int JellyMinPopSize = 4;
        public float SmallJellyMass = 5f;
        public float FatJellyMassBase = 5f;
        public float FatJellySizeMultiplier = 0.12f;
        public float TerminalJellyRadius = 0;
        public bool ShouldSpinHighlight = false;
        public float ObjectiveVisualScale = 0.6f;


        /// <summary>
        /// Ignores jellySize and returns 1 for every size.
        /// </summary>
        public float JellyDemageForSize(int jellySize) {
            return 1;
        }
    }
}
