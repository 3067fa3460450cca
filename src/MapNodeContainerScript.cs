/*
 * Holds a map's node hierarchy and gives lazy access to its root node.
 */
using UnityEngine;

namespace DorlaRia
{
    public class MapNodeContainerScript : MonoBehaviour
    {
        private MapNodePrefabScript _rootNode;

        public MapNodePrefabScript RootNode
        {
            get
            {
                // The first access searches the children. If none is found, a new root node is
                // created from the prefab and marked IsRoot, and the result is cached.
                if (_rootNode == null)
                {
                    _rootNode = GetComponentInChildren<MapNodePrefabScript>();
                    if (_rootNode == null)
                    {
                        CreateRootNode();
                    }
                }

                return _rootNode;
            }
        }

        public void CreateRootNode()
        {
            _rootNode = MapNodePrefabLoader.CreateRootNode(transform);
            _rootNode.IsRoot = true;
        }
    }
}
