/*
 * Carries the rewards list and a per type map of bonus rewards for a prize panel, storing both as
 * given.
 */
using System.Collections.Generic;

namespace DorlaRia
{
    public class PrizePanelConfig
    {
        public List<Resource> Rewards;
        public Dictionary<ResourceType, Resource> BonusRewardsByType;

        public PrizePanelConfig(List<Resource> rewards, Dictionary<ResourceType, Resource> bonusRewardsByType)
        {
            Rewards = rewards;
            BonusRewardsByType = bonusRewardsByType;
        }
    }
}
