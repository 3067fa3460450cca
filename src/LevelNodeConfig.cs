/*
 * Holds up to three level tiers for a level node, with tiersCount saying how many are in use.
 * CleanupUnusedTiers nulls the tiers beyond that count, so DoesGiveAsReward and TryGetTierConfig
 * treat Tier2 and Tier3 as optional. Tier1 is read without a null check.
 */
using System;

namespace DorlaRia
{
    [Serializable]
    public class LevelNodeConfig : IValidatable
    {
        public LevelTierConfig Tier1;
        public LevelTierConfig Tier2;
        public LevelTierConfig Tier3;
        public int tiersCount = 3;

        public LevelNodeConfig()
        {
            Tier1 = new LevelTierConfig();
            Tier2 = new LevelTierConfig();
            Tier3 = new LevelTierConfig();
        }

        /// <summary>
        /// Unlike the constructor's empty tiers, each default tier gets the default reward for its
        /// tier number.
        /// </summary>
        public void CreateDefaultTiers()
        {
            Tier1 = new LevelTierConfig(1);
            Tier2 = new LevelTierConfig(2);
            Tier3 = new LevelTierConfig(3);
        }

        public void CleanupUnusedTiers()
        {
            // For example, tiersCount 1 nulls both Tier3 and Tier2. No count removes Tier1.
            if (tiersCount < 3)
            {
                Tier3 = null;
            }

            if (tiersCount < 2)
            {
                Tier2 = null;
            }
        }

        public bool DoesGiveAsReward(ResourceType resource)
        {
            return Tier1.DoesGiveAsReward(resource) ||
                   (Tier2 != null && Tier2.DoesGiveAsReward(resource)) ||
                   (Tier3 != null && Tier3.DoesGiveAsReward(resource));
        }

        /// <summary>
        /// Tier numbers are 1-based. Any other number, or a tier that was removed, gives None.
        /// </summary>
        public Option<LevelTierConfig> TryGetTierConfig(int selectedTier)
        {
            switch (selectedTier)
            {
                case 1:
                    return new Option<LevelTierConfig>(Tier1);
                case 2:
                    return Tier2 != null
                        ? new Option<LevelTierConfig>(Tier2)
                        : Option.None;
                case 3:
                    return Tier3 != null
                        ? new Option<LevelTierConfig>(Tier3)
                        : Option.None;
            }

            return Option.None;
        }
    }
}
