using System.Collections.Generic;

namespace DorlaRia
{
    public static class DictionaryUtils
    {
        /// <summary>
        /// Adds delta to the value under key; a missing key starts at 0.
        /// </summary>
        public static void IncreaseValue<TKey>(Dictionary<TKey, int> dict, TKey key, int delta)
        {
            int value;
            dict.TryGetValue(key, out value);
            dict[key] = value + delta;
        }
    }
}
