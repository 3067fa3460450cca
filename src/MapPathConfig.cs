/*
 * Serializable map entries (an ID and a path) and the array of node configs for a map path.
 */
using System;

namespace DorlaRia {
    [Serializable]
    public class MapConfig
    {
        public int ID;
        public string Path;
    }

    [Serializable]
    public class MapPathConfig {
        public MapNodeConfig[] MapNodeConfigs;
    }    
}
