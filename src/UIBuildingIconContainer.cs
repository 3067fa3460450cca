using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// The world scene's icons of its buildings (monuments, factories), by node id
    /// (NodePath.ToId, e.g. "Root_2"), with the slime that covers a building not yet cleaned.
    /// Popups reach it as a mono singleton while the world scene is loaded.
    /// </summary>
    public class UIBuildingIconContainer : MonoBehaviour
    {
        [Serializable]
        public class BuildingIcon
        {
            public string NodeId;
            public Image Icon;
            public Image Slime;
        }

        public List<BuildingIcon> Icons;

        void Awake()
        {
            MonoSingletons.Add(this);
        }

        void OnDestroy()
        {
            // Only this instance is removed; a newer registered container stays.
            if (MonoSingletons.Get<UIBuildingIconContainer>(false) == this)
            {
                MonoSingletons.Remove<UIBuildingIconContainer>();
            }
        }

        /// <summary>
        /// Null when the node has no icon.
        /// </summary>
        public Image GetIconFor(NodeModel node)
        {
            BuildingIcon entry = Find(new NodePath(node.BranchName, node.Index));
            return entry != null ? entry.Icon : null;
        }

        /// <summary>
        /// Null when the node has no icon or no slime.
        /// </summary>
        public Image GetSlimeFor(NodeModel node)
        {
            BuildingIcon entry = Find(new NodePath(node.BranchName, node.Index));
            return entry != null ? entry.Slime : null;
        }

        public Image GetMonumentIcon(NodePath path)
        {
            BuildingIcon entry = Find(path);
            return entry != null ? entry.Icon : null;
        }

        private BuildingIcon Find(NodePath path)
        {
            string id = path.ToId();
            foreach (BuildingIcon entry in Icons)
            {
                if (entry.NodeId == id)
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
