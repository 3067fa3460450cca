/*
 * Finds map nodes in the loaded scene by GameObject name or tag. A node's name is its branch name
 * cut to 20 characters plus its index padded to three digits, and FindNode rebuilds that name to
 * look a node up. FindNextNodes links a node to index+1 of its own branch and to index 1 of the
 * branch whose node sits as its direct child.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------
//Global Utils
//---------------------------------------------------

namespace DorlaRia {
    public static class RuntimeMapUtility {
        public static string NODE_CONTAINER = "MapNodeContainer";
        public static string ROOT_NODE_NAME = "Root Map Node";
        public static string UNASSIGNED_NAME = "unassigned_node";

        public static string TAG_NODE = "MapNode";
        public static string TAG_CONTAINER = "MapNodeContainer";

        public static MapNodeContainerScript FindNodeContainer() {
            GameObject go = GameObject.Find(NODE_CONTAINER);
            return go != null ? go.GetComponent<MapNodeContainerScript>() : null;
        }

        /// <summary>
        /// "Forest" and 7 give "Forest-007", and index 1234 gives "Forest-1234". Branch names that
        /// agree in their first 20 characters give the same names. A null or empty branch maps
        /// every index to unassigned_node.
        /// </summary>
        public static string CreateNodeName(string branchName, int index) {
            if (string.IsNullOrEmpty(branchName)) {
                return UNASSIGNED_NAME;
            }

            return string.Format("{0}-{1:D3}", branchName.Truncate(20), index);
        }

        public static MapNodePrefabScript FindNode(string branchName, int index) {
            // GameObject.Find only sees active objects, so deactivated nodes, such as Unavailable
            // ones, are not found.
            GameObject go = GameObject.Find(CreateNodeName(branchName, index));
            return go != null ? go.GetComponent<MapNodePrefabScript>() : null;
        }

        public static MapNodePrefabScript FindRootNode() {
            GameObject go = GameObject.Find(ROOT_NODE_NAME);
            return go != null ? go.GetComponent<MapNodePrefabScript>() : null;
        }

        public static GameObject[] FindAllTaggedNodes() {
            return GameObject.FindGameObjectsWithTag(TAG_NODE);
        }

        public static List<MapNodePrefabScript> FindAllNodes() {
            GameObject go = GameObject.Find(NODE_CONTAINER);
            return go != null ? FindAllNodesUnder(go.transform) : new List<MapNodePrefabScript>();
        }

        /// <summary>
        /// The search includes the component on currentNode itself and skips inactive children.
        /// </summary>
        public static List<MapNodePrefabScript> FindAllNodesUnder(Transform currentNode) {
            List<MapNodePrefabScript> nodes = new List<MapNodePrefabScript>();
            nodes.AddRange(currentNode.GetComponentsInChildren<MapNodePrefabScript>());
            return nodes;
        }

        public static void RefreshNamesAndConnections() {
            MapNodeContainerScript nodeContainer = FindNodeContainer();
            if (nodeContainer != null) {
                RefreshNamesAndConnections(FindNodeContainer().transform);
            }
        }

        public static void RefreshNamesAndConnections(Transform selectedNode) {
        }

        /// <summary>
        /// currentNode must be non-null. A missing successor or side node just leaves that part
        /// empty, so an end of branch gives an empty result rather than an error.
        /// </summary>
        public static NextNodes FindNextNodes(MapNodePrefabScript currentNode, string currentBranchName, int index) {
            NextNodes nextNodes = new NextNodes();

            //Find next same node
            MapNodePrefabScript sameBranchNextNode = FindNode(currentBranchName, index + 1);
            if (sameBranchNextNode != null) {
                nextNodes.NextNodeInBranch = sameBranchNextNode;
            }

            //Find sub node
            if (currentNode.gameObject.transform.childCount > 0) {
                string subBranchSearchName = FindSubBranch(currentNode.gameObject.transform);
                // A child node of the same branch is not counted as a side branch.
                if (!string.IsNullOrEmpty(subBranchSearchName) && subBranchSearchName != currentBranchName) {
                    MapNodePrefabScript subNextNode = FindNode(subBranchSearchName, BranchUtils.NODE_INDEX_OFFSET);
                    if (subNextNode != null) {
                        nextNodes.SideNodes.Add(subNextNode);
                    }
                }
            }

            return nextNodes;
        }

        /// <summary>
        /// Only direct children are checked; the first one with a MapNodePrefabScript decides, even
        /// if its BranchName is empty. Null means none was found.
        /// </summary>
        public static string FindSubBranch(Transform parent) {
            foreach (Transform child in parent) {
                MapNodePrefabScript node = child.GetComponent<MapNodePrefabScript>();
                if (node != null) {
                    return node.BranchName;
                }
            }
            return null;
        }
        //-------------------------------------------------------
    }
}
