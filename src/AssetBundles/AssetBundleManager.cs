using System;
using System.Collections.Generic;
using DorlaRia;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Loads asset bundles and keeps them with their dependencies. Online (a CDN manifest was
    /// downloaded) a bundle comes from its CDN url through Unity's cache, versioned by the hash in
    /// the bundles' manifest, which Initialize loads first. Offline a bundle can only come from
    /// Unity's cache, under the name and hash the offline manifest recorded when it was last
    /// loaded online; a bundle the offline manifest doesn't know fails at once. The loading
    /// operations are driven by the Update of the one manager object.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        private const string MANIFEST_BUNDLE_NAME = "Android";
        private const string MANIFEST_ASSET_NAME = "AssetBundleManifest";

        private class BundleSource
        {
            public string Url;
            public Hash128 Hash;
            public string Variant;
        }

        private static AssetBundleManager s_Instance;
        private static CdnManifest s_CdnManifest;
        private static AssetBundleManifest s_AssetBundleManifest;
        private static string[] s_ActiveVariants = new string[0];

        private static readonly Dictionary<string, LoadedAssetBundle> s_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
        private static readonly Dictionary<string, WWW> s_DownloadingWWWs = new Dictionary<string, WWW>();
        private static readonly Dictionary<string, string> s_DownloadingErrors = new Dictionary<string, string>();
        private static readonly Dictionary<string, string[]> s_Dependencies = new Dictionary<string, string[]>();
        private static readonly Dictionary<string, BundleSource> s_SourcesByBundleName = new Dictionary<string, BundleSource>();
        private static readonly List<AssetBundleLoadOperation> s_InProgressOperations = new List<AssetBundleLoadOperation>();

        /// <summary>
        /// True while bundles are taken from the CDN manifest, false while only the offline
        /// manifest serves.
        /// </summary>
        public static bool OnlineMode { get; set; }

        /// <summary>
        /// Variant names such as "hd"; a bundle "name.variant" known to the manifests is loaded in
        /// place of "name".
        /// </summary>
        public static string[] ActiveVariants
        {
            get { return s_ActiveVariants; }
            set { s_ActiveVariants = value ?? new string[0]; }
        }

        public static AssetBundleManifest AssetBundleManifestObject
        {
            set { s_AssetBundleManifest = value; }
        }

        public static void SetSourceAssetBundleCdnManifest(CdnManifest manifest)
        {
            s_CdnManifest = manifest;
        }

        public static void CreateAssetBundleManagerInstance()
        {
            if (s_Instance != null)
            {
                return;
            }

            GameObject managerObject = new GameObject("AssetBundleManager");
            s_Instance = managerObject.AddComponent<AssetBundleManager>();
            DontDestroyOnLoad(managerObject);
        }

        /// <summary>
        /// Starts loading the bundles' manifest from the CDN. The returned operation is done once
        /// the manifest is loaded or failed; its Error tells which.
        /// </summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            CreateAssetBundleManagerInstance();

            LoadAssetBundleInternal(MANIFEST_BUNDLE_NAME, true);
            AssetBundleLoadManifestOperation operation = new AssetBundleLoadManifestOperation(MANIFEST_BUNDLE_NAME, MANIFEST_ASSET_NAME, typeof(AssetBundleManifest));
            s_InProgressOperations.Add(operation);
            return operation;
        }

        public static AssetBundlePreloadOperationBase PreloadAssetBundleAsync(string assetBundleName)
        {
            CreateAssetBundleManagerInstance();

            string bundleName = RemapVariantName(assetBundleName);
            LoadAssetBundle(bundleName);
            AssetBundlePreloadOperation operation = new AssetBundlePreloadOperation(bundleName);
            s_InProgressOperations.Add(operation);
            return operation;
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            CreateAssetBundleManagerInstance();

            string bundleName = RemapVariantName(assetBundleName);
            LoadAssetBundle(bundleName);
            AssetBundleLoadAssetOperationFull operation = new AssetBundleLoadAssetOperationFull(bundleName, assetName, type);
            s_InProgressOperations.Add(operation);
            return operation;
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            CreateAssetBundleManagerInstance();

            string bundleName = RemapVariantName(assetBundleName);
            LoadAssetBundle(bundleName);
            AssetBundleLoadLevelOperation operation = new AssetBundleLoadLevelOperation(bundleName, levelName, isAdditive);
            s_InProgressOperations.Add(operation);
            return operation;
        }

        /// <summary>
        /// The bundle once it and all its dependencies are loaded, else null. A failed download of
        /// the bundle or of a dependency is given in error, which is null otherwise.
        /// </summary>
        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            if (s_DownloadingErrors.TryGetValue(assetBundleName, out error))
            {
                return null;
            }

            LoadedAssetBundle bundle;
            if (!s_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                return null;
            }

            string[] dependencies;
            if (!s_Dependencies.TryGetValue(assetBundleName, out dependencies))
            {
                return bundle;
            }

            foreach (string dependency in dependencies)
            {
                if (s_DownloadingErrors.TryGetValue(dependency, out error))
                {
                    return null;
                }

                if (!s_LoadedAssetBundles.ContainsKey(dependency))
                {
                    return null;
                }
            }

            return bundle;
        }

        /// <summary>
        /// Records every loaded bundle with the name and hash it is cached under, so that it can be
        /// loaded from the cache while offline, and stores the offline manifest.
        /// </summary>
        public static void SaveOfflineManifest()
        {
            foreach (string bundleName in s_LoadedAssetBundles.Keys)
            {
                BundleSource source;
                if (bundleName == MANIFEST_BUNDLE_NAME || !s_SourcesByBundleName.TryGetValue(bundleName, out source))
                {
                    continue;
                }

                string[] dependencies;
                s_Dependencies.TryGetValue(bundleName, out dependencies);

                AssetBundleOfflineManifest.CachedAssetBundles[bundleName] = new AssetBundleOfflineManifest.AssetBundleInfo
                {
                    CachedName = source.Url,
                    VariantName = source.Variant,
                    Hash = source.Hash.ToString(),
                    Dependencies = dependencies ?? new string[0]
                };
            }

            AssetBundleOfflineManifest.Save();
        }

        /// <summary>
        /// Unloads every loaded bundle (with the objects loaded from it when forceClean is set) and
        /// forgets downloads, errors and dependencies, so the next load starts anew. Operations in
        /// progress go on and wait for their bundle to be loaded again.
        /// </summary>
        public static void UnloadAll(bool forceClean)
        {
            foreach (LoadedAssetBundle bundle in s_LoadedAssetBundles.Values)
            {
                if (bundle.m_AssetBundle != null)
                {
                    bundle.m_AssetBundle.Unload(forceClean);
                }
            }
            s_LoadedAssetBundles.Clear();

            foreach (WWW download in s_DownloadingWWWs.Values)
            {
                download.Dispose();
            }
            s_DownloadingWWWs.Clear();

            s_DownloadingErrors.Clear();
            s_Dependencies.Clear();
        }

        private void Update()
        {
            List<string> finishedDownloads = new List<string>();
            foreach (KeyValuePair<string, WWW> entry in s_DownloadingWWWs)
            {
                WWW download = entry.Value;
                if (!string.IsNullOrEmpty(download.error))
                {
                    s_DownloadingErrors[entry.Key] = string.Format("Failed downloading bundle {0}: {1}", entry.Key, download.error);
                    finishedDownloads.Add(entry.Key);
                }
                else if (download.isDone)
                {
                    AssetBundle bundle = download.assetBundle;
                    if (bundle == null)
                    {
                        s_DownloadingErrors[entry.Key] = string.Format("{0} is not a valid asset bundle.", entry.Key);
                    }
                    else
                    {
                        s_LoadedAssetBundles[entry.Key] = new LoadedAssetBundle(bundle);
                    }
                    finishedDownloads.Add(entry.Key);
                }
            }

            foreach (string bundleName in finishedDownloads)
            {
                s_DownloadingWWWs[bundleName].Dispose();
                s_DownloadingWWWs.Remove(bundleName);
            }

            // An operation stays while it asks for more updates and is not done.
            for (int i = 0; i < s_InProgressOperations.Count;)
            {
                AssetBundleLoadOperation operation = s_InProgressOperations[i];
                if (operation.Update() && !operation.IsDone())
                {
                    i++;
                }
                else
                {
                    s_InProgressOperations.RemoveAt(i);
                }
            }
        }

        private static void LoadAssetBundle(string assetBundleName)
        {
            bool isAlreadyProcessed = LoadAssetBundleInternal(assetBundleName, false);
            if (!isAlreadyProcessed)
            {
                LoadDependencies(assetBundleName);
            }
        }

        /// <summary>
        /// Returns true when the bundle is already loaded (its reference count goes up) or being
        /// downloaded. A bundle with no source gets its error at once.
        /// </summary>
        private static bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            LoadedAssetBundle bundle;
            if (s_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                bundle.m_ReferencedCount++;
                return true;
            }

            if (s_DownloadingWWWs.ContainsKey(assetBundleName))
            {
                return true;
            }

            s_DownloadingErrors.Remove(assetBundleName);

            BundleSource source;
            string error = TryGetBundleSource(assetBundleName, isLoadingAssetBundleManifest, out source);
            if (!string.IsNullOrEmpty(error))
            {
                s_DownloadingErrors[assetBundleName] = error;
                return false;
            }

            s_SourcesByBundleName[assetBundleName] = source;
            WWW download = isLoadingAssetBundleManifest ? new WWW(source.Url) : WWW.LoadFromCacheOrDownload(source.Url, source.Hash);
            s_DownloadingWWWs.Add(assetBundleName, download);
            return false;
        }

        private static void LoadDependencies(string assetBundleName)
        {
            string[] dependencies;
            if (OnlineMode)
            {
                if (s_AssetBundleManifest == null)
                {
                    return;
                }
                dependencies = s_AssetBundleManifest.GetAllDependencies(assetBundleName);
            }
            else
            {
                dependencies = AssetBundleOfflineManifest.TryGetDependencies(assetBundleName);
            }

            if (dependencies == null || dependencies.Length == 0)
            {
                return;
            }

            s_Dependencies[assetBundleName] = dependencies;
            foreach (string dependency in dependencies)
            {
                LoadAssetBundleInternal(dependency, false);
            }
        }

        /// <summary>
        /// Online the url is the newest file of the bundle in the CDN manifest and the hash comes
        /// from the bundles' manifest (the manifest bundle itself is always downloaded). Offline
        /// both come from the offline manifest.
        /// </summary>
        private static string TryGetBundleSource(string assetBundleName, bool isManifest, out BundleSource source)
        {
            source = null;

            if (!OnlineMode)
            {
                AssetBundleOfflineManifest.AssetBundleInfo info;
                if (AssetBundleOfflineManifest.CachedAssetBundles == null ||
                    !AssetBundleOfflineManifest.CachedAssetBundles.TryGetValue(assetBundleName, out info))
                {
                    return string.Format("Bundle {0} is not in the offline manifest.", assetBundleName);
                }

                source = new BundleSource { Url = info.CachedName, Hash = info.Hash128, Variant = info.VariantName };
                return string.Empty;
            }

            List<CdnManifest.CdnFileInfo> files;
            if (s_CdnManifest == null || !s_CdnManifest.TryGetValue(assetBundleName, out files) || files == null || files.Count == 0)
            {
                return string.Format("Bundle {0} is not in the CDN manifest.", assetBundleName);
            }

            CdnManifest.CdnFileInfo newest = files[0];
            foreach (CdnManifest.CdnFileInfo file in files)
            {
                if (file.fileVersion > newest.fileVersion)
                {
                    newest = file;
                }
            }

            source = new BundleSource { Url = newest.url, Variant = VariantOf(assetBundleName) };
            if (!isManifest)
            {
                if (s_AssetBundleManifest == null)
                {
                    source = null;
                    return string.Format("Bundle {0} can't be loaded before the bundles' manifest.", assetBundleName);
                }
                source.Hash = s_AssetBundleManifest.GetAssetBundleHash(assetBundleName);
            }
            return string.Empty;
        }

        private static string RemapVariantName(string assetBundleName)
        {
            foreach (string variant in s_ActiveVariants)
            {
                string variantName = assetBundleName + "." + variant;
                bool known = OnlineMode
                    ? s_CdnManifest != null && s_CdnManifest.ContainsKey(variantName)
                    : AssetBundleOfflineManifest.CachedAssetBundles != null && AssetBundleOfflineManifest.CachedAssetBundles.ContainsKey(variantName);
                if (known)
                {
                    return variantName;
                }
            }
            return assetBundleName;
        }

        private static string VariantOf(string assetBundleName)
        {
            int dot = assetBundleName.LastIndexOf('.');
            return dot < 0 ? string.Empty : assetBundleName.Substring(dot + 1);
        }
    }
}
