using System;
using System.Collections.Generic;
using FullInspector;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorlaRia {
    public class MetaTutorialStepConfig : IValidatable
    {
        /// <summary>
        /// Means the step applies in every world.
        /// </summary>
        [JsonIgnore]
        public const int NO_WORLD_SPECIFIED = -1;

        public string TriggerView;
        public int OnInterruptionContinueFrom;

        public bool HasTriggerNode;
        public string TriggerNodeBranch;
        public int TriggerNodeIndex;
        public bool TriggerNextLevel;

        public MetaTutorialTargetConfig LightboxTarget;
        public MetaTutorialBannerConfig BannerConfig;
        public MetaTutorialArrowConfig ArrowConfig;

        [JsonConverter(typeof(Newtonsoft.Json.Converters.FunnelStringEnumConverter))]
        public FunnelStep FunnelStep;

        public MetaTutorialStepConfig() { }

        /// <summary>
        /// In some cases overlapping tutorial sequences can make it impossible to figure out what the TriggerView for a step is.
        /// World IDs are appended (e.g. TapJellyInMap_2, when the view is supposed to show while zoomedout in world 2) to disambiguate in those cases.
        /// This method accouunts for that, so that the actual View given in JSON config is properly compared.
        /// </summary>
        /// <returns><c>true</c>, if view active was ised, <c>false</c> otherwise.</returns>
        /// <param name="activeViews">Active views.</param>
        /// <param name="currentWorldID">Current world I.</param>
        public bool IsTriggerViewActive(HashSet<String> activeViews, int currentWorldID) {
            // Example: "TapJellyInMap_2" is active only in world 2 while the view "TapJellyInMap"
            // is open. Plain "TapJellyInMap" is active in any world.
            String rawTriggerView;
            int worldID;
            GetTriggerViewAndWorldID(this.TriggerView, out rawTriggerView, out worldID);

            bool hasCorrectWorldIDOrNone = worldID == NO_WORLD_SPECIFIED || worldID == currentWorldID;
            // An empty raw view is never treated as active.
            return hasCorrectWorldIDOrNone && !string.IsNullOrEmpty(rawTriggerView) && activeViews.Contains(rawTriggerView);
        }

        public String GetRawTriggerView() {
            String rawTriggerView;
            int worldID;
            GetTriggerViewAndWorldID(this.TriggerView, out rawTriggerView, out worldID);
            return rawTriggerView;
        }

        /// <summary>
        /// Parses view and optional world id, which is split at _.
        /// </summary>
        public static void GetTriggerViewAndWorldID(String fullTriggerView, out String triggerView, out int worldID) {
            triggerView = String.Empty;
            worldID = NO_WORLD_SPECIFIED;
            // A null TriggerView throws here. String.Split always returns at least one element, so
            // the guard below always passes.
            string[] viewNameAndWorldID = fullTriggerView.Split('_');
            if(viewNameAndWorldID != null && viewNameAndWorldID.Length > 0) {
                // Only the first segment becomes the view name. For example, "Tap_Jelly_2" yields
                // "Tap" with world 2.
                triggerView = viewNameAndWorldID[0];
                if(viewNameAndWorldID.Length > 1) {
                    // Only the last segment is parsed. A non-numeric last segment sets worldID to
                    // 0, not NO_WORLD_SPECIFIED, because TryParse writes 0 on failure. For
                    // example, "Tap_Jelly" only matches world 0.
                    Int32.TryParse(viewNameAndWorldID[viewNameAndWorldID.Length - 1], out worldID);
                }
            }
        }

        /// <summary>
        /// Without a trigger node, any selection passes, including null. With one, selectedNode
        /// must be non-null.
        /// </summary>
        public bool IsTriggerNodeSelected(NodeModel selectedNode) {
            if(!this.HasTriggerNode) {
                return true;
            }
            return selectedNode.BranchName == this.TriggerNodeBranch && selectedNode.Index == this.TriggerNodeIndex;
        }

        internal bool IsIntroTutorial() {
            // A null lightbox target is never the intro tutorial.
            return this.LightboxTarget != null && this.LightboxTarget.AreaID == 1 && this.LightboxTarget.BranchIndex == 1 && this.LightboxTarget.Branch == "Levels_0001";
        }
    }
}
