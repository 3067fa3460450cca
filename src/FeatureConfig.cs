using System.Collections.Generic;

namespace DorlaRia {
    /// <summary>
    /// Feature config is not being set conditionally
    /// </summary>
    public class FeatureConfig {
        public Dictionary<Feature, bool> Features = new Dictionary<Feature, bool>();
        
        /// <summary>
        /// Features missing from the map count as disabled, because TryGetValue writes false on a
        /// miss.
        /// </summary>
        public bool IsEnabled(Feature feature) {
            bool result;
            Features.TryGetValue(feature, out result);
            return result;
        }

    }
}
