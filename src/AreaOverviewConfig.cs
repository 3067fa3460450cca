/*
 * Data classes for an area overview: each AreaConfig pairs an area ID with a node layout file
 * path, and AreaOverviewConfig groups these under a name and ID. The two field attributes only
 * carry metadata, a slider range with a label and a bare marker, for whatever code reads them.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    [AttributeUsage(AttributeTargets.Field)]
    public class IntSliderAttribute : Attribute
    {
        public readonly int From;
        public readonly int To;
        public readonly string Label;
        public IntSliderAttribute(int from, int to, string label)
        {
            this.From = from;
            this.To = to;
            this.Label = label;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class NodeLayoutSelectorAttribute : Attribute
    {
        public NodeLayoutSelectorAttribute(){}
    }

    public class AreaConfig
    {
        [IntSlider(1, 6, "ID")]
        public int ID;
        [NodeLayoutSelector]
        public string NodeLayoutFilePath;

        public AreaConfig(int id): base(){
            this.ID = id;
            // The path is looked up from the ID once, at construction, so it does not follow later
            // changes to ID.
            this.NodeLayoutFilePath = ResourceLocator.GetLayoutFilePathForArea(id);
        }

        /// <summary>
        /// Starts at ID 1, the slider's lower bound, with an empty layout path.
        /// </summary>
        public AreaConfig() { 
            this.ID = 1;
            this.NodeLayoutFilePath = String.Empty;
        }
    }

    public class AreaOverviewConfig: IValidatable
    {
        [FullInspector.InspectorHidePrimary]
        public string Name;
        public int ID;
        public AreaConfig[] Areas;

        public AreaOverviewConfig() { }
    }

    
}
