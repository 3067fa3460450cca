/*
 * A named node layout for a map: a root node button plus further buttons keyed by string. The
 * constructor creates an empty NodesMap, so a new instance's map is not null.
 */
using System.Collections.Generic;
using FullInspector;


namespace DorlaRia
{
    public class MapNodeLayoutConfig : IValidatable
    {
        public string Name;
        public MapNodeButtonConfig RootNodeButton;
        public Dictionary<string, MapNodeButtonConfig> NodesMap;

        public MapNodeLayoutConfig()
        {
            this.NodesMap = new Dictionary<string, MapNodeButtonConfig>();
        }
    }
}
