/*
 * Keeps a static dictionary of asset bundle info keyed by bundle name and persists it as JSON in a
 * preference value through the settings service. Load fills the dictionary from that value, but
 * only when the dictionary is empty. Save writes the current dictionary back. CleanCache deletes
 * only the stored value. TryGetDependencies reads a bundle's dependency names from the in-memory
 * dictionary.
 */
using System;
using System.Collections.Generic;
using DorlaRia;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleOfflineManifest
    {
        /// <summary>
        /// This field is public and mutable, so other code can fill it before Save persists it.
        /// </summary>
        public static Dictionary<string, AssetBundleInfo> CachedAssetBundles = new Dictionary<string, AssetBundleInfo>();

        public static string[] TryGetDependencies(string bundleName)
        {
            AssetBundleInfo info;
            if (CachedAssetBundles.TryGetValue(bundleName, out info))
            {
                return info.Dependencies;
            }

            // An unknown bundle name yields an empty array rather than null, so callers can
            // iterate the result without a check.
            return new string[0];
        }

        public static void Save()
        {
            if (CachedAssetBundles != null)
            {
                JPDebug.LogInfo("AssetBundleService: Saving offline asset bundle manifest!");
                var fileContent = JsonWrapper.SerializeObject(CachedAssetBundles);
                ServiceLocator.Get<ISettingsService>().SetPrefValue(SettingsService.PPREFS_KEY_OFFLINE_MANIFEST, fileContent);
            }
        }

        public static bool Load()
        {
            // Check that we haven't already loaded something here
            // This basically suppresses any duplicate loading of the offline manifest
            // we might run into.
            if (CachedAssetBundles != null && CachedAssetBundles.Count > 0)
            {
                JPDebug.LogInfo("There are already existing items in AssetBundleOfflineManifest - Skip loading...");
                return true;
            }

            // An absent or empty stored value counts as a failed load and returns false, leaving
            // the dictionary as it was.
            var loadString = ServiceLocator.Get<ISettingsService>().GetPrefValue(SettingsService.PPREFS_KEY_OFFLINE_MANIFEST);
            if (string.IsNullOrEmpty(loadString))
            {
                JPDebug.LogWarning(nameof(AssetBundleOfflineManifest), "Failed to load AssetbundleOfflineManifest", null);
                return false;
            }

            JPDebug.LogInfo("Loading offline asset bundle manifest!");
            try
            {
                // The deserialized result replaces the dictionary wholesale; if parsing throws,
                // the previous dictionary stays and false is returned.
                CachedAssetBundles = JsonWrapper.DeserializeObject<Dictionary<string, AssetBundleInfo>>(loadString);
            }
            catch (Exception e)
            {
                JPDebug.LogWarning(nameof(AssetBundleOfflineManifest), "Failed to deserialize offline manifest: " + e.Message, null);
                return false;
            }

            return true;
        }

        public static void CleanCache()
        {
            // The in-memory dictionary is left untouched, so a later Save would write the same
            // entries back.
            ServiceLocator.Get<ISettingsService>().DeletePrefEntry(SettingsService.PPREFS_KEY_OFFLINE_MANIFEST);
            Debug.Log("Deleted AssetBundleOfflineManifest from player prefs!");
        }

        public class AssetBundleInfo
        {
            public AssetBundleInfo()
            {
            }

            public string CachedName { get; set; }

            public string VariantName { get; set; }

            public string Hash { get; set; }

            public string[] Dependencies { get; set; }


            /// <summary>
            /// Hash128 is parsed from the Hash string on every read rather than stored, so it
            /// always follows the current Hash value.
            /// </summary>
            public Hash128 Hash128
            {
                get
                {
                    return Hash128.Parse(Hash);
                }
            }
        }
    }
}
