/*
 * Economy settings for the meta game: lives renewal, move and life costs, reward multipliers per
 * tier, and boost packs nested by boost type and then by pack type.
 */
using System.Collections.Generic;
using FullInspector;
using DorlaRia;
using Newtonsoft.Json;

namespace DorlaRia
{
    /// <summary>
    /// Meta game config is being set conditionally
    /// </summary>
    public class MetaGameConfig : IValidatable
    {
        public int LivesRenewLimit = 3;
        public int LivesRenewInterval = 60;
        public Resource MoreMovesCost = new Resource(ResourceType.HardCurrency, 5);
        public Resource AddLivesCost = new Resource(ResourceType.HardCurrency, 10);
        public bool RefillCostConstant;
        /// <summary>
        /// Holds one multiplier per tier, with three tiers at 1 by default.
        /// </summary>
        public float[] SCRewardMultiplierByTier = new float[] { 1f, 1f, 1f };
        public Dictionary<BoostType, Dictionary<ResourcePackType, ResourcePack>> BoostPacks;
        public float BonusSoftCurrencyFactor = 700f;

        /// <summary>
        /// Checks both keys before indexing, so a missing boost type or pack type gives None rather
        /// than KeyNotFoundException. It throws NullReferenceException if BoostPacks is null.
        /// </summary>
        public Option<ResourcePack> GetResourcePackageOption(BoostType boostType, ResourcePackType resPackType) {
            if(!BoostPacks.ContainsKey(boostType) || !BoostPacks[boostType].ContainsKey(resPackType)) {
                return Option.None;
            }
            ResourcePack pack = BoostPacks[boostType][resPackType];
            return new Option<ResourcePack>(pack);
        }
    }
}
