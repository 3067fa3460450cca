/*
 * Defines the data for map nodes. MapNodeButtonConfig places a node's button by area, branch,
 * index and position, with an optional parent name. MapNodeConfig holds one node's type and its
 * type-specific sub-configs. PrepareForSave clears the sub-configs that don't match Type through
 * Cleanup, then creates the missing one through CreateNodeForCurrentTypeIfNeeded. Helpers report
 * whether the node unlocks branches or gives a resource, and ToString builds a multi-line debug
 * description.
 */
using UnityEngine;
using System;

namespace DorlaRia
{
    public class MapNodeButtonConfig : IValidatable
    {
        public int AreaId;
        public string BranchName;
        public int Index;
        public Vec2 Position;
        public bool IsRoot;
        public string Parent;

        public MapNodeButtonConfig()
        {
            // The default index starts at BranchUtils.NODE_INDEX_OFFSET, not zero.
            Index = BranchUtils.NODE_INDEX_OFFSET;
            BranchName = string.Empty;
            Position = new Vec2(0.0f, 0.0f);
            IsRoot = false;
            Parent = string.Empty;
        }

        public MapNodeButtonConfig(int area, string branchName, int index, Vector2 position, bool isRoot, string parentName = "")
        {
            AreaId = area;
            BranchName = branchName;
            Index = index;
            Position = new Vec2(position);
            IsRoot = isRoot;
            Parent = parentName;
        }
    }

    [Serializable]
    public class MapNodeConfig : IValidatable
    {
        public int Index;
        public string branchName;
        public string description = "-enter some description here-";
        /// <summary>
        /// Names of the branches this node unlocks. BranchUtils.NONE in the first slot means none.
        /// </summary>
        public string[] branchUnlocks;
        public MapNodeType Type = MapNodeType.Level;
        public LevelNodeConfig LevelNode = new LevelNodeConfig();
        public MonumentNodeConfig monumentNode;
        public FactoryNodeConfig factoryNode;
        public ResourceCardNodeConfig resourceCardNode;
        public BoostNodeConfig BoostNode;

        public bool HasUnlocks()
        {
            // Only the first entry is compared with NONE, while DoesUnlock below scans every
            // entry.
            return branchUnlocks != null &&
                   branchUnlocks.Length > 0 &&
                   branchUnlocks[0] != BranchUtils.NONE;
        }

        public bool DoesGiveAsReward(ResourceType resource)
        {
            // Only level nodes report rewards. Other types return false whatever data they hold.
            return Type == MapNodeType.Level &&
                   LevelNode != null &&
                   LevelNode.DoesGiveAsReward(resource);
        }

        public bool DoesUnlock(string branch)
        {
            if (branchUnlocks == null || branchUnlocks.Length < 1)
            {
                return false;
            }

            foreach (var unlock in branchUnlocks)
            {
                if (unlock == branch)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The order matters: Cleanup first drops the sub-configs that don't match the current
        /// Type, then the one the Type needs is created if it is missing.
        /// </summary>
        public void PrepareForSave(string branch)
        {
            branchName = branch;
            Cleanup();
            CreateNodeForCurrentTypeIfNeeded();
        }

        public void Cleanup()
        {
            if (Type != MapNodeType.Level)
            {
                LevelNode = null;
            }
            else if (LevelNode != null)
            {
                // For a level node, the tiers beyond tiersCount are nulled instead of the whole
                // config.
                LevelNode.CleanupUnusedTiers();
            }

            if (Type != MapNodeType.Factory)
            {
                factoryNode = null;
            }
            
            if (Type != MapNodeType.Monument)
            {
                monumentNode = null;
            }

            if (Type != MapNodeType.ResourceCard)
            {
                resourceCardNode = null;
            }

            if (Type != MapNodeType.Boost)
            {
                BoostNode = null;
            }
        }

        /// <summary>
        /// forceCreateDefaults replaces existing level and monument configs with fresh defaults.
        /// Factory, resource card and boost configs are only created when null.
        /// </summary>
        public void CreateNodeForCurrentTypeIfNeeded(bool forceCreateDefaults = false)
        {
            if (Type == MapNodeType.Level)
            {
                if (forceCreateDefaults || LevelNode == null)
                {
                    LevelNode = new LevelNodeConfig();
                    LevelNode.CreateDefaultTiers();
                }
            }

            if (Type == MapNodeType.Factory && factoryNode == null)
            {
                factoryNode = new FactoryNodeConfig();
            }
            
            if (Type == MapNodeType.Monument)
            {
                if (forceCreateDefaults || monumentNode == null)
                {
                    monumentNode = new MonumentNodeConfig();
                    monumentNode.CreateDefaultBuildPrice();
                }
            }

            if (Type == MapNodeType.ResourceCard && resourceCardNode == null)
            {
                resourceCardNode = new ResourceCardNodeConfig();
            }

            if (Type == MapNodeType.Boost && BoostNode == null)
            {
                BoostNode = new BoostNodeConfig();
            }
        }

        public override string ToString()
        {
            var debugOutput = string.Format("Branch: {0}\nIndex: {1}\nType: {2}\ndescription: \"{3}\"", branchName, Index, Type, description);

            switch (Type)
            {
                case MapNodeType.Level:
                    // Needs LevelNode and Tier1 to be set and Tier1 to have at least one level
                    // name, since this reads the name at Tier1's current stage.
                    debugOutput += "\n" + LevelNode.tiersCount + " tiers\ntier1 name = " + LevelNode.Tier1.CurrentLevelDefinitionName;
                    if (HasUnlocks())
                    {
                        debugOutput += "\nUnlocks: " + branchUnlocks[0];
                    }
                    break;
                case MapNodeType.Factory:
                    if (factoryNode.UpgradeTiers != null && factoryNode.UpgradeTiers.Count > 0)
                    {
                        // For example, limit 10 and duration 60 give "Initially produces
                        // 10/60sec".
                        debugOutput += string.Format("\nInitially produces {0}/{1}sec", factoryNode.UpgradeTiers[0].limit, factoryNode.UpgradeTiers[0].duration);
                    }
                    else
                    {
                        debugOutput += "\nNo upgrade tiers defined yet";
                    }
                    break;
                case MapNodeType.ResourceCard:
                    debugOutput += "\nDemanded resources:\n";
                    foreach (Resource demand in resourceCardNode.demandedResources)
                    {
                        debugOutput += demand.ToString();
                    }
                    debugOutput += "\nSupplied resources:\n";
                    foreach (Resource offer in resourceCardNode.suppliedResources)
                    {
                        debugOutput += offer.ToString();
                    }
                    break;
                case MapNodeType.Boost:
                    debugOutput += BoostNode.Name + "\n";
                    debugOutput += BoostNode.awardedBoost + "\n";
                    break;
                case MapNodeType.Monument:
                    debugOutput += "\nRebuild price:\n";
                    foreach (Resource resource in monumentNode.BuildPrice)
                    {
                        debugOutput += resource.ToString();
                    }
                    break;
                default:
                    // Types without a case log an error and return only the common header.
                    UnityEngine.Debug.LogError("ToString for " + Type + " was not implemented yet!");
                    break;
            }

            return debugOutput;
        }
    }
}
