/*
 * Keeps one BoostConfig per boost type, seeded with empty entries for None, Grow, Meteor and Swap,
 * so lookups for those four keys succeed before any values are set.
 */
using System.Collections.Generic;

using Alsanor.Coroutines;

namespace DorlaRia {
    public class BoostsConfig {
        public Dictionary<BoostType, BoostConfig> BoostConfigs;

        public BoostsConfig() {
            BoostConfigs = new Dictionary<BoostType, BoostConfig>();
            BoostConfigs.Add(BoostType.None, new BoostConfig());
            BoostConfigs.Add(BoostType.Grow, new BoostConfig());
            BoostConfigs.Add(BoostType.Meteor, new BoostConfig());
            BoostConfigs.Add(BoostType.Swap, new BoostConfig());
        }

    }
}
