using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// One map node at run time: where it sits (world, area, subarea, branch and index), its config
    /// and its state. The state comes from the player state, and PlayerStateService.SaveState
    /// merges it back there. A change the map animates passes the sub-state through the state's
    /// Update method first, which takes the snapshot. Resources are given and taken by the callers,
    /// except a monument's build price, which BuildMonument takes.
    /// </summary>
    public class NodeModel
    {
        public readonly int WorldID;
        public readonly int AreaID;
        public readonly int SubAreaIndex;
        public readonly bool IsRoot;
        public readonly string BranchName;
        public readonly int Index;
        public readonly GeneralNodeState State;
        public readonly MapNodeConfig NodeConfig;

        /// <summary>
        /// Shown level number within the world; -1 for nodes that are not levels.
        /// </summary>
        public readonly int ShownLevelIndex;

        private readonly Vec2 _position;

        public NodeModel(int worldID, int areaID, int subareaIndex, bool isRoot, string branchName, int index,
            GeneralNodeState state, Vec2 position, MapNodeConfig nodeConfig, int shownLevelIndex)
        {
            WorldID = worldID;
            AreaID = areaID;
            SubAreaIndex = subareaIndex;
            IsRoot = isRoot;
            BranchName = branchName;
            Index = index;
            State = state;
            _position = position;
            NodeConfig = nodeConfig;
            ShownLevelIndex = shownLevelIndex;
        }

        public Vector2 Position
        {
            get { return _position.ToVector2(); }
        }

        public static NodePath GetNodeId(NodeModel node)
        {
            return new NodePath(node);
        }

        /// <summary>
        /// Level number unique over all worlds: each world holds BranchUtils.MAX_NODE_COUNT levels.
        /// World 2, shown level 5 gives 125.
        /// </summary>
        public int ToCityLevelId()
        {
            return (WorldID - 1) * BranchUtils.MAX_NODE_COUNT + ShownLevelIndex;
        }

        /// <summary>
        /// The city level id with the last finished tier as its last digit, the same packing that
        /// tracking uses for a played tier.
        /// </summary>
        public int ToCityLevelTierId()
        {
            int lastTierFinished = State.LevelState != null ? State.LevelState.LastTierFinished : 0;
            return ToCityLevelId() * 10 + lastTierFinished;
        }

        #region Level

        /// <summary>
        /// A win on a tier above the last finished one raises it and resets the tries; a win keeps
        /// the higher score. A loss counts one more try on the current tier. Only a win takes a
        /// snapshot, so only a win is animated on the map.
        /// </summary>
        public void FinishLevel(LevelPlayOutcome outcome, int score, int tier)
        {
            LevelNodeState levelState = State.LevelState ?? new LevelNodeState();

            if (outcome == LevelPlayOutcome.Win)
            {
                State.UpdateLevelState(levelState);
                if (tier > levelState.LastTierFinished)
                {
                    levelState.LastTierFinished = tier;
                    levelState.TriesOnCurrentTier = 0;
                }
                levelState.HighScore = Mathf.Max(levelState.HighScore, score);
            }
            else
            {
                State.UpdateLevelState(levelState, false);
                levelState.TriesOnCurrentTier++;
            }
        }

        #endregion

        #region Monument

        /// <summary>
        /// Building pays the monument's build price; nobody else takes it. Payment is all or
        /// nothing, so a build the player can't pay (only a cheat gets here) is free.
        /// </summary>
        public void BuildMonument()
        {
            ServiceLocator.Get<IPlayerStateService>().TakePlayerResources(NodeConfig.monumentNode.BuildPrice);
            State.UpdateMonumentState(State.MonumentState ?? new MonumentNodeState());
            State.MonumentState.IsBuilt = true;
        }

        #endregion

        #region Factory

        public bool IsFactoryBuilt
        {
            get { return State.FactoryState != null && State.FactoryState.IsBuilt; }
        }

        /// <summary>
        /// True when the current tier is the last of the config's upgrade tiers.
        /// </summary>
        public bool IsFactoryMaxed
        {
            get
            {
                return State.FactoryState != null &&
                       State.FactoryState.CurrentTier >= NodeConfig.factoryNode.UpgradeTiers.Count - 1;
            }
        }

        public bool IsFactoryFull
        {
            get { return IsFactoryBuilt && GetProductionFactoryProgress() >= 1f; }
        }

        public bool IsFactoryCollectable
        {
            get { return IsFactoryBuilt && GetFactoryGeneratedResources().amount > 0; }
        }

        /// <summary>
        /// The price of the next tier: for an unbuilt factory (tier -1) the build cost of tier 0,
        /// for a built one the upgrade cost. A maxed factory gives its last tier's cost.
        /// </summary>
        public Resource GetFactoryBuildCost()
        {
            List<FactoryUpgradeTier> tiers = NodeConfig.factoryNode.UpgradeTiers;
            int currentTier = State.FactoryState != null ? State.FactoryState.CurrentTier : -1;
            int nextTier = Mathf.Min(currentTier + 1, tiers.Count - 1);

            Resource buildCost = tiers[nextTier].buildCost;
            if (buildCost.type == ResourceType.MidCurrency)
            {
                return new Resource(buildCost.type, buildCost.amount, ResourceLocator.GetMidCurrencySprite(this));
            }
            return new Resource(buildCost.type, buildCost.amount);
        }

        /// <summary>
        /// Share of the current tier's duration passed since the last collection, from 0 to 1.
        /// A factory that is not built, or a tier without duration, shows 0.
        /// </summary>
        public float GetProductionFactoryProgress()
        {
            Option<FactoryUpgradeTier> tier = CurrentFactoryTier();
            if (!IsFactoryBuilt || !tier.HasValue || tier.Value.duration <= 0f)
            {
                return 0f;
            }

            double elapsed = JPTime.Now - State.FactoryState.LastCollected;
            return Mathf.Clamp01((float)(elapsed / tier.Value.duration));
        }

        /// <summary>
        /// The current tier produces its limit over its duration, so the amount grows with the time
        /// since the last collection and stops at the limit. Example: limit 10, duration 100 s and
        /// 35 s passed give 3.
        /// </summary>
        public Resource GetFactoryGeneratedResources()
        {
            ResourceType type = NodeConfig.factoryNode.resourceType;
            Option<FactoryUpgradeTier> tier = CurrentFactoryTier();
            if (!IsFactoryBuilt || !tier.HasValue)
            {
                return new Resource(type, 0);
            }

            int amount = Mathf.FloorToInt(GetProductionFactoryProgress() * tier.Value.limit);
            return new Resource(type, amount);
        }

        public void BuildFactory()
        {
            State.UpdateFactoryState(State.FactoryState ?? new FactoryNodeState());
            State.FactoryState.BuildFactory();
        }

        public void UpgradeFactory()
        {
            State.UpdateFactoryState(State.FactoryState);
            State.FactoryState.Upgrade();
        }

        private Option<FactoryUpgradeTier> CurrentFactoryTier()
        {
            if (State.FactoryState == null || NodeConfig.factoryNode == null)
            {
                return Option.None;
            }

            List<FactoryUpgradeTier> tiers = NodeConfig.factoryNode.UpgradeTiers;
            int currentTier = State.FactoryState.CurrentTier;
            if (tiers == null || currentTier < 0 || currentTier >= tiers.Count)
            {
                return Option.None;
            }
            return tiers[currentTier];
        }

        #endregion

        #region Resource card

        /// <summary>
        /// Seconds until the card renews: last purchase plus the config's renew time, minus now.
        /// A card never bought gives -1. Negative means it can be bought.
        /// </summary>
        public float TimeUntilCanBuyCard()
        {
            ResourceCardNodeState cardState = State.ResourceCardState;
            if (cardState == null || !cardState.WasUsed || double.IsNaN(cardState.LastBought))
            {
                return -1f;
            }

            return (float)(cardState.LastBought + NodeConfig.resourceCardNode.renewTime - JPTime.Now);
        }

        /// <summary>
        /// Share of the renew time already passed, from 0 to 1. A card that can be bought gives 1.
        /// </summary>
        public float ProgressUntilCanBuyCard()
        {
            int renewTime = NodeConfig.resourceCardNode.renewTime;
            float timeLeft = TimeUntilCanBuyCard();
            if (timeLeft < 0f || renewTime <= 0)
            {
                return 1f;
            }

            return Mathf.Clamp01(1f - timeLeft / renewTime);
        }

        public void UseResourceCard()
        {
            State.UpdateResourceCardState(State.ResourceCardState ?? new ResourceCardNodeState());
            State.ResourceCardState.BuyResourceCard();
        }

        #endregion

        #region Boost

        /// <summary>
        /// Marks the boost as awarded. The boost itself is given by the purchase that leads here.
        /// </summary>
        public void GetBoost()
        {
            State.UpdateBoostState(State.BoostNodeState ?? new BoostNodeState());
            State.BoostNodeState.WasAwarded = true;
        }

        #endregion

        public override string ToString()
        {
            return string.Format("NodeModel {0}_{1} (world {2}, area {3})", BranchName, Index, WorldID, AreaID);
        }
    }
}
