namespace DorlaRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// This class contains the configuration for each map path composed of nodes.
    /// It is the deserialized for the the configuration files *.json
    /// </summary>
    [Serializable]
    public class MapBranchConfig : IValidatable
    {
        #region FIELDS //-------------------------------------------------------

        public string Name;

        /// <summary>
        /// Only a constructed object gets a map; a deserializer that skips the constructor can
        /// leave it null.
        /// </summary>
        public Dictionary<int, MapNodeConfig> MapNodeConfigsMap;

        #endregion

        #region METHODS //------------------------------------------------------

        public MapBranchConfig()
        {
            MapNodeConfigsMap = new Dictionary<int, MapNodeConfig>();
        }

        #endregion
    }
}
