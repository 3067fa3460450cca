/*
 * Maps world IDs to scene names. It provides a copy constructor that duplicates the dictionary and
 * an equality check that ignores entry order.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public class WorldSceneConfig : IValidatable
    {
        public Dictionary<int, string> WorldScenesByID;

        public WorldSceneConfig() { }

        /// <summary>
        /// Builds a new dictionary from the other's entries, so adding or removing entries on the
        /// copy leaves the original unchanged. It throws if the other dictionary is null.
        /// </summary>
        public WorldSceneConfig(WorldSceneConfig other) {
            this.WorldScenesByID = new Dictionary<int, string>(other.WorldScenesByID);
        }

        /// <summary>
        /// Two null dictionaries count as equal, and a single null does not. Otherwise equal counts
        /// plus every key of a found in b with the same scene name means identical entries, so
        /// {1:"A"} and {1:"B"} differ.
        /// </summary>
        public static bool AreEquivalent(WorldSceneConfig a, WorldSceneConfig b) {
            if(a.WorldScenesByID == null) return b.WorldScenesByID == null;
            if(b.WorldScenesByID == null) return a.WorldScenesByID == null;
            if(a.WorldScenesByID.Count != b.WorldScenesByID.Count) return false;
            foreach(var pairA in a.WorldScenesByID) {
                string matchingScene;
                if(b.WorldScenesByID.TryGetValue(pairA.Key, out matchingScene)) {
                    if(matchingScene != pairA.Value) { return false; }
                } else { return false; }
            }
            return true;
        }

    }
}
