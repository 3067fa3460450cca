/*
 * Maps localization keys to strings using a ScriptableObject's serialized entries. An internal
 * dictionary is built lazily on the first Localize call and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia {
    public class LocalizationDictionary : ScriptableObject {

    [System.Serializable]
    public class LocalizationDictionaryEntry {
        public string key = string.Empty;

        public string value = string.Empty;
    }

    public LocalizationDictionaryEntry[] entries = new LocalizationDictionaryEntry[0];

    private Dictionary<string, string> _lookupCache;

    private void PopulateCache() {
        // After the first build the cache is never rebuilt, so later changes to entries are not
        // seen.
        if (_lookupCache != null) {
            return;
        }

        _lookupCache = new Dictionary<string, string>();
        
        foreach (var entry in entries) {
            // The indexer overwrites, so with duplicate keys the last entry wins.
            _lookupCache[entry.key] = entry.value;
        }
    }

    public string Localize(string key) {
        PopulateCache();
        
        string value;
        var localizationFound = _lookupCache.TryGetValue(key, out value);
        if (localizationFound) {
            return value;
        }

        // A missing key returns null rather than the key or an empty string.
        return null;
    }
}
}
