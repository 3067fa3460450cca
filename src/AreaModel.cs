/*
 * Builds and holds the ordered node models of one map area. It either wraps an existing
 * NodeModelContainer or walks a MapNodeLayoutConfig. The layout path reads branch configs from
 * IConfigService and saved node states from IPlayerStateService. It adds the root node first, then
 * every entry of NodesMap, and keeps a running subarea index and shown level number as it goes.
 * The root, last won level and last monument are read back from the container, and completion
 * depends on the last monument's state.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public class AreaModel
    {
        public static int FIRST_AREA_ID = 1;

        public readonly int ID;

        public readonly NodeModelContainer Nodes;

        /// <summary>
        /// Shown level number reached after counting levels on the root's branch. It equals the
        /// starting number when no further such level was found, and it comes from the container's
        /// own value when an existing container is wrapped.
        /// </summary>
        public readonly int LastLevelShownIndex;

        /// <summary>
        /// In the layout constructor the root is added before any other node, so index 0 holds it.
        /// </summary>
        public Option<NodeModel> RootNode
        {
            get
            {
                JPDebug.Assert(Nodes != null && Nodes.Count > 0, "AreaModel: trying to get empty NodeModelContainer's root node.");
                return Nodes[0];
            }
        }

        public Option<NodeModel> LastWonLevel 
        { 
            get
            {
                JPDebug.Assert(Nodes != null && Nodes.Count > 0, "AreaModel: trying to get node from empty NodeModelContainer.");
                return Nodes.LastWonLevel;
            } 
        }

        public Option<NodeModel> LastMonument
        {
            get
            {
                JPDebug.Assert(Nodes != null && Nodes.Count > 0, "AreaModel: trying to get node from empty NodeModelContainer.");
                return Nodes.LastMonument;
            }
        }

        /// <summary>
        /// False when the container has no last monument; otherwise follows that monument's
        /// completed flag.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                NodeModel lastMonument;

                return LastMonument.TryGetValue(out lastMonument) && lastMonument.State.IsCompleted;
            }
        }

		private AreaModel(int worldId, int id, NodeModelContainer nodes)
        {
            ID = id;
            Nodes = nodes;
            LastLevelShownIndex = nodes.LastLevelShownIndex;
        }

        private AreaModel(int worldId, int id, int firstLevelShownIndex, MapNodeLayoutConfig layout)
        {
            ID = id;

            Nodes = new NodeModelContainer();

            int subareaIndex = 0;
            int levelIndex = firstLevelShownIndex;

            IConfigService configService = ServiceLocator.Get<IConfigService>();

            // Root node
            Option<MapBranchConfig> branchConfigOption = configService.GetBranchConfig(layout.RootNodeButton.BranchName);
            if (!branchConfigOption.HasValue)
            {
                throw new ConfigException("AreaModel: Couldn't load branch " + layout.RootNodeButton.BranchName);
            }

            string areaLevelBranchName = branchConfigOption.Value.Name;

            IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();

            GeneralNodeState rootState = playerStateService.GetNodeState(layout.RootNodeButton.BranchName, layout.RootNodeButton.Index, MapNodeType.Level);

            // In the first area the root level is unlocked if it is not already. The highlight
            // flag is set only outside world 1 and only when the root has no level state yet; for
            // example, world 2 with a null LevelState gives true.
            if (id == FIRST_AREA_ID && rootState.InteractionState != InteractionState.Unlocked)
            {
                bool newlyUnlocked = worldId != 1 && rootState.LevelState == null;
                rootState.Unlock(MapNodeType.Level, false);
                rootState.NeedsHighlight = newlyUnlocked;
            }

            // The root takes the starting shown level number itself, before any increment.
            CreateNode(worldId, ID, subareaIndex, layout.RootNodeButton, branchConfigOption.Value, rootState, levelIndex);

            // Other nodes
            foreach (KeyValuePair<string, MapNodeButtonConfig> entryNode in layout.NodesMap)
            {
                MapNodeButtonConfig node = entryNode.Value;

                branchConfigOption = configService.GetBranchConfig(node.BranchName);
                if (!branchConfigOption.HasValue)
                {
                    throw new ConfigException("AreaModel: Couldn't load branch " + node.BranchName);
                }

                MapNodeConfig nodeConfig = null;
                try
                {
                    nodeConfig = branchConfigOption.Value.MapNodeConfigsMap[node.Index];

                    // Counters advance before the node is created, so a monument and the nodes
                    // after it carry the next subarea index. Each level on the root's branch gets
                    // the next number: starting at 10, the root is 10 and the next such level is
                    // 11, while a level on another branch reuses the current number without
                    // advancing it.
                    switch (nodeConfig.Type)
                    {
                        case MapNodeType.Monument:
                            subareaIndex++;
                            break;

                        case MapNodeType.Level:
                            if (nodeConfig.branchName == areaLevelBranchName)
                                levelIndex++;
                            break;
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    throw new ConfigException($"AreaModel: Couldn't load node {node.Index} on branch {node.BranchName}");
                }

                // nodeConfig is set by this point, because a failed branch lookup above throws
                // before reaching here.
                GeneralNodeState nodeState =
                    playerStateService.GetNodeState(node.BranchName, node.Index, nodeConfig.Type);

                // Non-level nodes get -1, the same default CreateNode uses.
                int shownLevelIndex = nodeConfig.Type == MapNodeType.Level ? levelIndex : -1;
                CreateNode(worldId, ID, subareaIndex, node, branchConfigOption.Value, nodeState, shownLevelIndex);
            }

            LastLevelShownIndex = levelIndex;
        }

        /// <summary>
        /// Always returns true; config problems surface as a ConfigException thrown from the
        /// constructor instead.
        /// </summary>
        public static bool Create(int worldId, int id, int firstLevelVisualIndex, MapNodeLayoutConfig layoutConfig, out AreaModel model)
        {
            model = new AreaModel(worldId, id, firstLevelVisualIndex, layoutConfig);
            return true;
        }

        public static bool Create(int worldId, int id, NodeModelContainer nodes, out AreaModel model)
        {
            model = new AreaModel(worldId, id, nodes);
            return true;
        }

        /// <summary>
        /// Looks up the node config again by index on the branch and appends the new node, so call
        /// order decides each node's position in the container.
        /// </summary>
        private void CreateNode(int worldID, int areaID, int subareaIndex, MapNodeButtonConfig node, MapBranchConfig branchConfig,
            GeneralNodeState state, int shownLevelIndex = -1)
        {
            Nodes.Add(new NodeModel(worldID, areaID, subareaIndex, node.IsRoot, node.BranchName, node.Index, state, node.Position,
                    branchConfig.MapNodeConfigsMap[node.Index], shownLevelIndex));
        }
    }
}
