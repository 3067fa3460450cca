/*
 * Maps level hooks to tutorial sequence names. Keys are formed as branch, underscore and index,
 * and the separate key "introduction" holds the intro sequence.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using Newtonsoft.Json;

namespace DorlaRia {

    public class MetaTutorialConfig: IValidatable
    {
        [JsonIgnore]
        public const string INTRO_HOOK = "introduction";

        public Dictionary<String, String> MetaTutorialLevelHooks;
        public int MaxAutoPlayIndex;
        
        public MetaTutorialConfig() {}

        /// <summary>
        /// For example, branch "Levels" with index 3 gives the key "Levels_3". Call this before
        /// GetSequenceName, because the indexer there throws on a missing key.
        /// </summary>
        public bool Contain(String branch, int index) {
            return this.MetaTutorialLevelHooks.ContainsKey($"{branch}_{index}");
        }

        public String GetSequenceName(String branch, int index) {
            return this.MetaTutorialLevelHooks[$"{branch}_{index}"];
        }

        /// <summary>
        /// Uses TryGetValue, so a missing intro entry gives None instead of an exception.
        /// </summary>
        public Option<string> GetIntroductionSequenceName() {
            string result;
            if(this.MetaTutorialLevelHooks.TryGetValue(INTRO_HOOK, out result)) {
                return new Option<string>(result);
            }
            return Option.None;
        }
    }
}
