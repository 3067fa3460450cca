/*
 * Maps a size to a weight, and the inspector label names the two columns.
 */
using System.Collections.Generic;
using FullInspector;


namespace DorlaRia
{
    public class SizeWeightConfig
    {
        [FullInspector.InspectorName("Size                 Weight")]
        public Dictionary<int, float> WeightBySize;
    }
}
