/*
 * Keeps an ordered list of map nodes and answers queries over it, and defines NodePath, a
 * branch-and-index key for a node. Most level and monument queries treat the branch of the first
 * node in the list as the root branch. They scan from the end, so the result is the last matching
 * node in list order, and the order of Add calls therefore matters. Lookups return Option values,
 * with Option.None for an empty list, a missing node or an out-of-range index. NodePath also
 * parses underscore-separated path names back into world, area, branch and index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace DorlaRia
{
    public class NodeModelContainer : IEnumerable<NodeModel>
    {

        readonly List<NodeModel> _list = new List<NodeModel>();
        /// <summary>
        /// Stores the given list itself rather than a copy, so later changes the caller makes to it
        /// show up here; null starts an empty list.
        /// </summary>
        public NodeModelContainer(List<NodeModel> list = null)
        {
            _list = list ?? new List<NodeModel>();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public IEnumerator<NodeModel> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Returns -1 both for an empty container and when the root branch has no level node;
        /// otherwise it gives the shown index of the last root-branch level.
        /// </summary>
        public int LastLevelShownIndex
        {
            get
            {
                if (_list.Count < 1)
                    return -1;
                var lastLevel = LastLevel;
                return lastLevel != null ? lastLevel.ShownLevelIndex : -1;
            }
        }

        /// <summary>
        /// Picks the last Level node whose branch equals the first node's branch; levels in other
        /// branches are ignored even if they come later in the list.
        /// </summary>
        public NodeModel LastLevel
        {
            get
            {
                if (_list != null && _list.Count > 0)
                {
                    var branchName = _list[0].BranchName;
                    // The root branch is always the first element of the container
                    return _list.LastOrDefault(node => node.NodeConfig.Type == MapNodeType.Level && node.BranchName == branchName);
                }

                return null;
            }
        }

        public NodeModel LastMonument
        {
            get
            {
                if (_list != null && _list.Count > 0)
                {
                    var branchName = _list[0].BranchName;
                    // The root branch is always the first element of the container
                    return _list.LastOrDefault(node => node.NodeConfig.Type == MapNodeType.Monument && node.BranchName == branchName);
                }

                return null;
            }
        }


        public Option<NodeModel> LastWonLevel
        {
            get
            {
                if (_list.Count < 1)
                    return Option.None;
                var branchName = _list[0].BranchName;
                // The root branch is always the first element of the container
                var lastWonLevel = _list.LastOrDefault(node => (node.NodeConfig.Type == MapNodeType.Level && node.BranchName == branchName && node.State.IsCompleted));
                if (lastWonLevel == null)
                    return Option.None;
                return Option.Create(lastWonLevel);
            }
        }

        /// <summary>
        /// Finds the last unlocked root-branch level. Unless ignoreSnapshot is true, a level whose
        /// snapshot records a non-unlocked state is skipped. A level unlocked with highlightChange
        /// keeps its earlier state in the snapshot, so if that was Locked the previous unlocked
        /// level is returned until SnapshotReset clears it.
        /// </summary>
        public Option<NodeModel> HighestUnlockedLevel(bool ignoreSnapshot)
        {
            if (_list.Count < 1)
                return Option.None;
            var branchName = _list[0].BranchName;
            var lastUnlockedLevel = _list.LastOrDefault(node =>
                (node.NodeConfig.Type == MapNodeType.Level &&
                node.BranchName == branchName &&
                node.State.InteractionState == InteractionState.Unlocked
                && (ignoreSnapshot || node.State.Snapshot == null || node.State.Snapshot.InteractionState == InteractionState.Unlocked)));
            if (lastUnlockedLevel == null)
                return Option.None;
            return Option.Create(lastUnlockedLevel);
        }

        public Option<NodeModel> this[int i]
        {
            get
            {
                // Both bounds are checked, so a negative or too-large index gives Option.None
                // instead of throwing.
                if (_list.Count > i && i >= 0)
                {
                    return _list[i];
                }

                return Option.None;
            }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool HasFactoryBuilt {
            get {
                // Unlike the root-branch queries above, this looks at factories in every branch; a
                // factory with no factory state counts as not built.
                return _list.Any(node => node.NodeConfig.Type == MapNodeType.Factory && node.State.FactoryState != null && node.State.FactoryState.IsBuilt);
            }
        }

        /// <summary>
        /// Adds a new node in the container.
        /// </summary>
        /// <param name="model">New node</param>
        public void Add(NodeModel model)
        {
            _list.Add(model);
        }

        public bool Has(string branchName, int index)
        {
            return _list.Any(node => node.Index == index && node.BranchName == branchName);
        }

        public Option<NodeModel> Get(string branchName, int index)
        {
            // Returns the first node matching both branch and index, so if duplicates were added
            // only the earliest is seen.
            var node = _list.FirstOrDefault(n => n.Index == index && n.BranchName == branchName);
            if (node == null)
                return Option.None;

            return node;
        }


        /// <summary>
        /// Gets the list of available nodes that have a snapshot (freshly changed)
        /// </summary>
        public List<NodeModel> GetNodesThatNeedUpdate()
        {
            return _list.Where( node => 
                node.State.InteractionState != InteractionState.Unavailable &&
                    node.State.Snapshot != null).ToList();
        }

        public Option<NodeModel> GetNodeThatUnlocks(NodeModel node)
        {
            // The first node whose config reports that it unlocks the given node's branch wins;
            // the node's index plays no part.
            var result = _list.FirstOrDefault(aNode => aNode.NodeConfig.DoesUnlock(node.BranchName));

            return result != null ? new Option<NodeModel>(result) : Option.None;
        }

        public Option<NodeModel> GetNodeThatUnlocks(ResourceType resource)
        {
            // The first node whose config gives the resource as a reward wins.
            var result = _list.FirstOrDefault(aNode => aNode.NodeConfig.DoesGiveAsReward(resource));

            return result != null ? new Option<NodeModel>(result) : Option.None;
        }
    }

    /// <summary>
    /// A path represents the actual physical location of a node in the map. Given two different branch names and two indices it's possible to
    /// know if the node is in the same physical location.
    /// i.e. 
    /// Node A = Branch: Root, Index 2 
    /// Node B = Branch: Factory, Index 1
    /// Node B is located at [Root 2].Children[0], so they are the same physical point in the map
    /// </summary>
    public struct NodePath : IEquatable<NodePath>
    {
        public readonly string BranchName;
        public readonly int Index;
        public readonly int WorldId;
        public readonly int Area;
        public readonly int ShownIndex;

        public NodePath(int worldId, int area, string branchName, int index, int shownIndex)
        {
            WorldId = worldId;
            Area = area;
            BranchName = branchName;
            Index = index;
            ShownIndex = shownIndex;
        }

        /// <summary>
        /// ShownIndex defaults to the index, and world and area to 0.
        /// </summary>
        public NodePath(string branchName, int index)
            : this (0, 0, branchName, index, index)
        {
        }

        public NodePath(int area, string branchName, int index, int shownIndex)
            : this (0, area, branchName, index, shownIndex)
        {
        }

        public NodePath(int area, string branchName, int index)
            : this (0, area, branchName, index, index)
        {
        }

        public NodePath(NodeModel node)
            : this (node.WorldID, node.AreaID, node.BranchName, node.Index, node.ShownLevelIndex)
        {
        }

        public string ToId()
        {
            return BranchName + "_" + Index;
        }

        /// <summary>
        /// Only BranchName and Index take part, so paths that differ in world, area or shown index
        /// still compare equal.
        /// </summary>
        public bool Equals(NodePath other)
        {
            return BranchName == other.BranchName && Index == other.Index;
        }

        public static NodePath PathNameToNode(string pathName)
        {
            // Splits at the last underscore so branch names may contain underscores: Root_2 gives
            // branch Root, index 2. A name with no underscore makes Substring throw, and a
            // non-numeric suffix makes int.Parse throw.
            var underscore = pathName.LastIndexOf('_');
            return new NodePath(pathName.Substring(0, underscore),
                int.Parse(pathName.Substring(underscore + 1)));
        }

        public static bool IsInFirstWorld(string branchName)
        {
            // Any branch name not starting with an uppercase W counts as first world.
            return !branchName.StartsWith("W");
        }

        /// <summary>
        /// Expects an optional W-and-world part, then a prefix, an area and a level, all joined by
        /// underscores. Branch_3_5 becomes W1_Branch_3_5, giving world 1, area 3, branch name
        /// Branch_3 and index 5. For W2_Branch_3_5 the world is 2 and the branch name keeps the
        /// world part, W2_Branch_3. Fewer than four parts throws.
        /// </summary>
        public static NodePath NameToFullNodePath(string pathName)
        {
            // If world is not specified, we are on first world
            bool firstWorld = IsInFirstWorld(pathName);
            pathName = firstWorld ? "W1_" + pathName : pathName;
            string[] splitName = pathName.Split('_');
            string wName = splitName[0];
            // Removes every W, not just the leading one, before parsing the world number.
            int world = firstWorld ? 1 : int.Parse(wName.Replace("W", string.Empty));
            int area = int.Parse(splitName[2]);
            string name = firstWorld ? string.Format("{0}_{1}", splitName[1], splitName[2]) : string.Format("{0}_{1}_{2}", splitName[0], splitName[1], splitName[2]);
            int level = int.Parse(splitName[3]);
            return new NodePath(world, area, name, level, level);
        }

        public override string ToString()
        {
            return BranchName + "_" + Index;
        }
    }
}
