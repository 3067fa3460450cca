/*
 * Gives lazy access to the build labels. The first read of Info loads the BuildInfo JSON resource,
 * falls back to a default whose fields read "not_set", and caches the result for later reads.
 * SaveConfig writes a BuildInfo as JSON under the project's data path.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

using DorlaRia;

namespace DorlaRia
{
    public class BuildInfo
    {
        public string Version = "not_set";
        public string Build = "not_set";
    }

    public class Build
    {
        private const string FILE_NAME = "BuildInfo";

        private static BuildInfo _info;
        
        public static BuildInfo Info
        {
            get {
                if(_info == null) {
                    LoadConfig();
                }
                return _info;
            }
        }

        public static void SaveConfig(BuildInfo config)
        {
            JsonWrapper.SaveConfig(config, Application.dataPath + "/" + ResourceLocator.RESOURCE_PATH + FILE_NAME + ".json");
        }

        private static void LoadConfig()
        {
            TextAsset file = Resources.Load<TextAsset>(FILE_NAME);
            if (file != null)
            {
                _info = JsonWrapper.LoadJSON<BuildInfo>(FILE_NAME);
            }
            // Covers both a missing resource and a load that yields null, so Info does not return
            // null.
            if (_info == null)
            {
                _info = new BuildInfo();
            }
        }
    }
}
