using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// One complete set of global configs, one object per config type, and the A/B test groups
    /// they were read with. The set is never changed after it is built; a new set replaces it.
    /// </summary>
    public class ConfigContainer
    {
        private readonly Dictionary<Type, object> _configsByType;

        public readonly string ABTestGroups;

        /// <summary>
        /// An empty set: every Get gives None.
        /// </summary>
        public ConfigContainer()
            : this(new Dictionary<Type, object>(), string.Empty)
        {
        }

        public ConfigContainer(Dictionary<Type, object> configs, string abTestGroups)
        {
            _configsByType = new Dictionary<Type, object>(configs);
            ABTestGroups = abTestGroups;
        }

        public Option<T> Get<T>()
        {
            object config;
            if (_configsByType.TryGetValue(typeof(T), out config) && config is T)
            {
                return (T)config;
            }
            return Option.None;
        }
    }
}
