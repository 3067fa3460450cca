/*
 * Serializable list of maps, each a MapConfig with an ID and a path.
 */
using System;

namespace DorlaRia
{
    [Serializable]
    public class MapOverviewConfig
    {
        public MapConfig[] Maps;
    } 
}
