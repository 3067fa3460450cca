/*
 * Configuration that maps a name to scene settings: its scene name, root and blocking flags, and
 * names of scenes to preload.
 */
using System.Collections.Generic;

namespace DorlaRia
{
    public class SceneStatesConfig
    {
        public Dictionary<string, SceneStateItem> ConfigByName;

        public class SceneStateItem
        {
            public string SceneName;
            public bool IsRoot;
            public bool IsNonBlocking;

            /// <summary>
            /// Initialized to an empty list so an item without preloads has no null list.
            /// </summary>
            public List<string> Preload = new List<string>();
        }
    }
}
