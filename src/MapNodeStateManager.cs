/*
 * Advances the map's node states held in a WorldModel: nodes become available-but-locked ahead of
 * the player and are unlocked as progress is made. The nodes of an area form a chain through
 * GetNextNode, starting at the area root. Monuments act as stopping points, and side branches
 * attach to nodes through branchUnlocks names. Reveal walks run from a starting node to the next
 * monument and recurse into side branches. The TryUnlock methods only unlock the node after a
 * completed one, its branches, or an area's root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Object = UnityEngine.Object;

namespace DorlaRia
{
    public class MapNodeStateManager
    {

        private readonly WorldModel _cache;

        public MapNodeStateManager(WorldModel cache)
        {
            _cache = cache;
        }

        public void MakeNodesAvailableAfterLastBuiltMonument(bool highlightChange)
        {
            Option<NodeModel> lastBuiltMonumentOrRoot = FindLastBuiltMonumentOrRoot(_cache.GetLastUnlockedArea());
            JPDebug.Assert(lastBuiltMonumentOrRoot.HasValue, "MapService: Find last built monument or root fail.");

            // Make node available / selected
            NodeModel lastBuiltMonumentModel = lastBuiltMonumentOrRoot.Value;

            // The reveal walk starts at the built monument itself, so it also handles that node if
            // it is still Unavailable. The unlock step then acts only if that node is completed.
            MakeNodesAvailableUntilNextMonument(lastBuiltMonumentModel, highlightChange);
            TryUnlockNextNodes(lastBuiltMonumentModel, highlightChange);
        }

        protected Option<NodeModel> FindLastBuiltMonumentOrRoot(Option<AreaModel> lastUnlockedAreaOption)
        {
            if (!lastUnlockedAreaOption.HasValue)
            {
                return Option.None;
            }

            AreaModel lastUnlockedArea = lastUnlockedAreaOption.Value;

            // The root goes first so it sits at index 0 as the fallback. The monument list keeps
            // chain order, so LastOrDefault returns the furthest built one: with monuments A, B
            // and C where A and B are built, B is chosen.
            List<NodeModel> nodesOfTypeMonument = new List<NodeModel> { lastUnlockedArea.RootNode.Value };
            nodesOfTypeMonument.AddRange(FindNodesOfTypeInArea(lastUnlockedArea, MapNodeType.Monument));

            // Find last built Monument
            NodeModel lastBuildMonument = nodesOfTypeMonument.LastOrDefault(node => node.State.MonumentState != null && node.State.MonumentState.IsBuilt);

            // if no other Monument is built then use root
            if (lastBuildMonument == null)
            {
                lastBuildMonument = nodesOfTypeMonument[0];
            }

            return new Option<NodeModel>(lastBuildMonument);
        }

        /// <summary>
        /// Walks the chain from nextNode, turning each Unavailable node into available-and-locked.
        /// The starting node is handled even if it is a monument, but the walk stops at the first
        /// monument after it.
        /// </summary>
        public void MakeNodesAvailableUntilNextMonument(Option<NodeModel> nextNode, bool highlightChange = false)
        {
            while (nextNode.HasValue)
            {
                if (nextNode.Value.State.InteractionState == InteractionState.Unavailable)
                {
                    nextNode.Value.State.MakeAvailableAndLocked(highlightChange);
                }

                if (nextNode.Value.NodeConfig.HasUnlocks())
                {
                    foreach (string unlock in nextNode.Value.NodeConfig.branchUnlocks)
                    {
                        // Each named branch's first node is looked up in the current node's area
                        // and revealed only if it is still Unavailable. The branch is then walked
                        // recursively, unless that first node is a monument, which stays locked.
                        if (unlock != BranchUtils.NONE)
                        {
                            Option<AreaModel> maybeArea = _cache.GetAreaModel(nextNode.Value.AreaID);

                            if (maybeArea.HasValue)
                            {
                                AreaModel area = maybeArea.Value;
                                Option<NodeModel> maybeNextNode = area.Nodes.Get(unlock, BranchUtils.NODE_INDEX_OFFSET);

                                if (maybeNextNode.HasValue && maybeNextNode.Value.State.InteractionState == InteractionState.Unavailable)
                                {
                                    maybeNextNode.Value.State.MakeAvailableAndLocked(highlightChange);
                                    if (maybeNextNode.Value.NodeConfig.Type != MapNodeType.Monument)
                                    {
                                        MakeNodesAvailableUntilNextMonument(maybeNextNode.Value, highlightChange);
                                    }
                                }
                            }
                        }
                    }
                }

                nextNode = _cache.GetNextNode(nextNode.Value);
                if (nextNode.HasValue && nextNode.Value.NodeConfig.Type == MapNodeType.Monument)
                {
                    break;
                }
            }

            // A monument that ended the walk is revealed and then unlocked without highlight,
            // while the nodes before it stay locked. Reaching the end of the chain instead changes
            // nothing more.
            if (nextNode.HasValue &&  nextNode.Value.NodeConfig.Type == MapNodeType.Monument)
            {
                nextNode.Value.State.MakeAvailableAndLocked(highlightChange);
                nextNode.Value.State.Unlock(nextNode.Value.NodeConfig.Type, false);
            }
        }

        /// <summary>
        /// Scans from the node after the root until GetNextNode runs out, so the root itself is
        /// never included; the area must have a root.
        /// </summary>
        public List<NodeModel> FindNodesOfTypeInArea(AreaModel areaModel, MapNodeType nodeType)
        {
            Option<NodeModel> maybeRoot = areaModel.RootNode;
            Option<NodeModel> nextNode = _cache.GetNextNode(maybeRoot.Value);

            List<NodeModel> nodes = new List<NodeModel>();
            while (nextNode.HasValue)
            {
                if (nextNode.Value.NodeConfig.Type == nodeType)
                {
                    nodes.Add(nextNode.Value);
                }

                nextNode = _cache.GetNextNode(nextNode.Value);
            }

            return nodes;
        }

        public void TryUnlockNextNodes(NodeModel currentNode, bool highlightChange = true)
        {
            // Nothing unlocks until the node is completed, and a next node that is already
            // Unlocked is left untouched.
            if (currentNode.State.IsCompleted)
            {
                Option<NodeModel> maybeNextNode = _cache.GetNextNode(currentNode);
                if (maybeNextNode.HasValue && maybeNextNode.Value.State.InteractionState != InteractionState.Unlocked)
                {
                    maybeNextNode.Value.State.Unlock(maybeNextNode.Value.NodeConfig.Type, highlightChange);
                }

                TryUnlockSideBranches(currentNode);
            }
        }

        public void TryUnlockSideBranches(NodeModel currentNode)
        {
            if (currentNode.NodeConfig.HasUnlocks())
            {
                foreach (string gotoBranch in currentNode.NodeConfig.branchUnlocks)
                {
                    if (gotoBranch != BranchUtils.NONE)
                    {
                        TryUnlockBranch(currentNode.AreaID, gotoBranch);
                    }
                }
            }
        }

        /// <summary>
        /// Unlocks the root, then reveals from the node after it up to and including the first
        /// monument, which is also unlocked.
        /// </summary>
        public void TryUnlockArea(int areaID, bool hilightChange = false)
        {
            Option<AreaModel> maybeArea = _cache.GetAreaModel(areaID);
            if (maybeArea.HasValue)
            {
                Option<NodeModel> maybeRoot = maybeArea.Value.RootNode;
                if (maybeRoot.HasValue)
                {
                    maybeRoot.Value.State.Unlock(maybeRoot.Value.NodeConfig.Type, hilightChange);

                    Option<NodeModel> maybeNextNode = _cache.GetNextNode(maybeRoot.Value);
                    if (maybeNextNode.HasValue)
                    {
                        MakeNodesAvailableUntilNextMonument(maybeNextNode.Value, hilightChange);
                    }
                }
            }
        }

        /// <summary>
        /// Only the branch's first node is unlocked here, using Unlock's own default highlight.
        /// </summary>
        public void TryUnlockBranch(int areaID, string branch)
        {
            Option<AreaModel> maybeArea = _cache.GetAreaModel(areaID);
            if (maybeArea.HasValue)
            {
                Option<NodeModel> maybeNextNode = maybeArea.Value.Nodes.Get(branch, BranchUtils.NODE_INDEX_OFFSET);
                if (maybeNextNode.HasValue && maybeNextNode.Value.State.InteractionState != InteractionState.Unlocked)
                {
                    maybeNextNode.Value.State.Unlock(maybeNextNode.Value.NodeConfig.Type);
                }
            }
        }
    }
}
