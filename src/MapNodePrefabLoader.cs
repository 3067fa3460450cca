/*
 * Loads the map node prefab from Resources and instantiates node clones under a given parent.
 * CreateRootNode builds the root node from it, renames it and gives it unit local scale.
 */
using UnityEngine;

namespace DorlaRia
{
    public static class MapNodePrefabLoader
    {
        public static Object LoadNodePrefab()
        {
            return Resources.Load(ResourceLocator.MAP_PREFABS_FOLDER + "prefab_map_node");
        }

        public static MapNodePrefabScript CreateRootNode(Transform containerTransform)
        {
            var nodePrefab = LoadNodePrefab();
            var rootNodeScript = AddNewNode(containerTransform, nodePrefab);
            rootNodeScript.name = RuntimeMapUtility.ROOT_NODE_NAME;
            // SetParent keeps world transforms by default, so the local scale is set back to one
            // here.
            rootNodeScript.transform.localScale = Vector3.one;
            return rootNodeScript;
        }

        public static MapNodePrefabScript AddNewNode(Transform rootNodeTransform, Object nodePrefab)
        {
            GameObject clone = Object.Instantiate(nodePrefab) as GameObject;
            // The clone is placed at the world origin before parenting. Because SetParent keeps
            // the world position, its local position becomes whatever keeps it at the origin.
            clone.transform.position = Vector3.zero;
            clone.transform.SetParent(rootNodeTransform);

            // Returns null if the prefab has no MapNodePrefabScript.
            return clone.GetComponent<MapNodePrefabScript>();
        }
    }
}
