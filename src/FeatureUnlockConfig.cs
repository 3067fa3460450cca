using System;
using System.Collections.Generic;

using FullInspector;

namespace DorlaRia
{
    public class FeatureUnlockConfig: IValidatable
    {
        /// <summary>
        /// Keys have the form "{branch}_{index}". For example, branch "Levels_0001" with index 3
        /// gives "Levels_0001_3".
        /// </summary>
        public Dictionary<String, Feature> FeatureUnlockLevelHooks;

        public FeatureUnlockConfig() { }

        internal bool Contain(String branch, int index) {
            return this.FeatureUnlockLevelHooks.ContainsKey($"{branch}_{index}");
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key, so check Contain first.
        /// </summary>
        internal Feature GetFeature(String branch, int index) {
            return this.FeatureUnlockLevelHooks[$"{branch}_{index}"];
        }

        /// <summary>
        /// Returns None when no key maps to the feature. Otherwise the key is parsed into a node
        /// path.
        /// </summary>
        public Option<NodePath> GetNodeThatUnlocks(Feature feature) {
            string nodeString = GetRawKeyFor(feature);
            if(string.IsNullOrEmpty(nodeString)) {
                return Option.None;
            }
            return new Option<NodePath>(NodePath.PathNameToNode(nodeString));
        }

        /// <summary>
        /// Returns the first key that maps to the given feature.
        /// </summary>
        /// <returns>Some key if any key maps to this feature, None otherwise</returns>
        /// <param name="feature">The query feature.</param>
        public Option<String> GetKeyForFeatureOption(Feature feature) {
            string key = GetRawKeyFor(feature);
            return !string.IsNullOrEmpty(key) ? new Option<String>(key) : Option.None;
        }

        /// <summary>
        /// Returns the first key that maps to the given feature.
        /// </summary>
        private string GetRawKeyFor(Feature feature) {
            // If several keys map to one feature, the one returned follows the dictionary's
            // enumeration order.
            foreach(var pair in FeatureUnlockLevelHooks) {
                if(pair.Value == feature) {
                    return pair.Key;
                }
            }
            // An empty string means "not found"; both callers turn it into None.
            return string.Empty;
        }
    }
}
