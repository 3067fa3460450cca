/*
 * Sets up an asset bundle manager from a CDN-hosted manifest, then reads JSON configs, scenes and
 * prefabs out of loaded bundles. Init downloads the manifest, and on success the manager is
 * initialized in a coroutine. Any download, parse or initialization failure drops to an offline
 * manifest saved earlier. Both successful paths end in WipeCacheIfOutdated, which clears cached
 * bundles when the config version changed. Bundle names are built from the config version and a
 * lower-cased world name, and the Try* readers find assets only in bundles that are already loaded
 * and only while IsEnabled is true.
 */
using System;
using System.Collections;
using AssetBundles;
using JetBrains.Annotations;
using UnityEngine;

namespace DorlaRia
{
    public class AssetBundleService : AbstractService, IAssetBundleService
    {
        /// <summary>
        /// Selects the bundle variant: its lower-cased name (hd, sd) becomes the manager's active
        /// variant, and None keeps whatever variants were already set.
        /// </summary>
        public enum BundleVariant
        {
            None = 0,
            HD,
            SD,
        }
        
        /// <summary>
        /// Cached config version used in bundle names; -1 means not read yet, and Start resets it
        /// so the next name lookup reads the current version.
        /// </summary>
        private int _versionAsNumber = NO_VERSION_SET_UP;

        private const int NO_VERSION_SET_UP = -1;
        /// <summary>
        /// Name templates: {0} is the config version and {1} the lower-cased world name, so version
        /// 42 and world Forest give 42_forest_leveldata.
        /// </summary>
        private const string SHARED_COLOR_PROGRESSION_BUNDLE = "{0}_shared_colorprogressionprofiles";
        private const string SHARED_SIZE_PROGRESSION_BUNDLE = "{0}_shared_sizeprogressionprofiles";
        private const string SHARED_COND_DROPS_BUNDLE = "{0}_shared_conditionaldropsprofiles";
        private const string AREA_OVERVIEW_BUNDLE = "{0}_{1}_worldoverview";
        private const string MAP_NODE_LAYOUT_BUNDLE = "{0}_{1}_layouts";
        private const string MAP_BRANCH_BUNDLE = "{0}_{1}_branches";
        private const string LEVEL_BUNDLE = "{0}_{1}_leveldata";
        /// <summary>
        /// Relative path appended to the environment's CDN base URL to fetch the manifest.
        /// </summary>
        private const string CDN_ASSET_BUNDLE_MANIFEST = "AssetBundles/manifest.json";

        /// <summary>
        /// Reads ConfigService once and keeps the value, so bundle names stay on one version until
        /// Start resets the cache.
        /// </summary>
        private int ConfigVersionAsNumber
        {
            get
            {
                if(_versionAsNumber == NO_VERSION_SET_UP)
                {
                    _versionAsNumber = ConfigService.ConfigVersion.AsNumber;
                }
                return _versionAsNumber;
            }
        }

        /// <summary>
        /// Set false by Start; while it is false, LoadSceneAsync, InstantiateGameObjectAsync and
        /// LoadTextAssetFromAssetBundle (and so every Try* reader) return nothing.
        /// </summary>
        public bool IsEnabled { get; set; }

        public string GetSharedColorProgressionBundleName()
        {
            return string.Format(SHARED_COLOR_PROGRESSION_BUNDLE, ConfigVersionAsNumber);
        }

        public string GetSharedSizeProgressionBundleName()
        {
            return string.Format(SHARED_SIZE_PROGRESSION_BUNDLE, ConfigVersionAsNumber);
        }

        public string GetSharedConditionalDropsBundleName()
        {
            return string.Format(SHARED_COND_DROPS_BUNDLE, ConfigVersionAsNumber);
        }

        /// <summary>
        /// worldName must not be null because it is lower-cased; the same holds for the other
        /// per-world name methods.
        /// </summary>
        public string GetWorldOverviewBundleName(string worldName)
        {
            return string.Format(AREA_OVERVIEW_BUNDLE, ConfigVersionAsNumber, worldName.ToLower());
        }

        public string GetLayoutBundleName(string worldName)
        {
            return string.Format(MAP_NODE_LAYOUT_BUNDLE, ConfigVersionAsNumber, worldName.ToLower());
        }

        public string GetBranchBundleName(string worldName)
        {
            return string.Format(MAP_BRANCH_BUNDLE, ConfigVersionAsNumber, worldName.ToLower());
        }

        public string GetLevelBundleName(string worldName)
        {
            return string.Format(LEVEL_BUNDLE, ConfigVersionAsNumber, worldName.ToLower());
        }

        /// <summary>
        /// Creates the shared coroutine runner on first use, so coroutines can be started from this
        /// class, which is not a MonoBehaviour.
        /// </summary>
        private SimpleCoroutineRunner FindCoroutineRunner()
        {
            if(!MonoSingletons.Has<SimpleCoroutineRunner>())
            {
                MonoSingletons.Add<SimpleCoroutineRunner>();
            }
            return MonoSingletons.Get<SimpleCoroutineRunner>();
        }
        
        private void SetupActiveVariants(BundleVariant variant)
        {
            JPDebug.AddBreadcrumb("AssetBundleService - Setting up variants");
            // None leaves ActiveVariants untouched; HD sets it to the single entry hd.
            if(variant != BundleVariant.None)
            {
                AssetBundleManager.ActiveVariants = new[] { variant.ToString().ToLower() };
            }
        }
        
        /// <summary>
        /// Returns at once, and onFinished or onError is invoked later from the download callbacks;
        /// a download failure goes straight to the offline manifest.
        /// </summary>
        public void Init([CanBeNull] Action onFinished, [CanBeNull] Action<string> onError, BundleVariant variant = BundleVariant.None)
        {
            JPDebug.AddBreadcrumb("AssetBundleService - Init");

            SetupActiveVariants(variant);

            JPDebug.AddBreadcrumb("AssetBundleService - Downloading CDN manifest");

            SimpleDownloader loader = new SimpleDownloader(GetCDNManifestUrl(),
                                                           wwwrapper => SetSourceAssetBundleCdnManifest(wwwrapper, onFinished, onError),
                                                           (wwwrapper, errorMsg) => LoadAssetBundleOfflineManifest(wwwrapper, errorMsg, true, onFinished, onError));
            loader.Start();
        }

        private string GetCDNManifestUrl()
        {
            // useLocalFiles is fixed false, so the URL is always CdnUrl followed by
            // AssetBundles/manifest.json.
            var useLocalFiles = false;
            return useLocalFiles ? "ERROR" : JPEnvironment.Config.CdnUrl + CDN_ASSET_BUNDLE_MANIFEST;
        }

        private void SetSourceAssetBundleCdnManifest(WWW www, Action onDone, Action<string> onError)
        {
            // Online mode is set before parsing; if parsing or handing over the manifest throws,
            // the offline fallback switches it back off and disposes www itself, hence the early
            // return.
            AssetBundleManager.OnlineMode = true;
            try
            {
                var cdnManifest = JsonWrapper.DeserializeObject<CdnManifest>(www.text);
                AssetBundleManager.SetSourceAssetBundleCdnManifest(cdnManifest);
            }
            catch(Exception ex)
            {
                LoadAssetBundleOfflineManifest(www, ex.Message, true, onDone, onError);
                return;
            }
            // The response is no longer needed once the manifest has been handed to the manager.
            www.Dispose();
            FindCoroutineRunner().StartCoroutine(Co_FetchAssetBundleManifestAndInitManager(onDone, onError));
        }

        private IEnumerator Co_FetchAssetBundleManifestAndInitManager(Action onDone, Action<string> onError)
        {
            // A null request skips the wait and falls through to the offline fallback with only
            // the base error text.
            AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
            if(request != null)
            {
                yield return FindCoroutineRunner().StartCoroutine(request);
            }
            // simulatedBundles is fixed false, so only a request with no error counts as success.
            var simulatedBundles = false;
            if(((request != null) && string.IsNullOrEmpty(request.Error)) || simulatedBundles)
            {
                // Runs before onDone, so stale bundles are already cleared when callers start
                // loading.
                WipeCacheIfOutdated();
                if(onDone != null)
                {
                    onDone();
                }
                yield break;
            }

            const string errorString =
                "Couldn't initialize AssetBundleManager; ";
            string error = errorString + (request != null ? request.Error : string.Empty);
            JPDebug.LogInfo("AssetBundleService: Falling back to offline manifest");
            // www was already disposed after the manifest was parsed, so null is passed.
            LoadAssetBundleOfflineManifest(null, error, true, onDone, onError);
        }

        private void WipeCacheIfOutdated()
        {
            // Example: stored 41 and current 42 clears both caches and stores 42; on the next
            // launch 42 equals 42 and nothing is cleared.
            int lastConfigVersion = GetCachedConfigVersionAsNumber();
            int currentConfigVersion = ConfigService.ConfigVersion.AsNumber;
            JPDebug.LogInfo(string.Format("AssetBundleService: Cached asset bundled config v: {0}; current: {1}", lastConfigVersion, currentConfigVersion));

            // A stored value equal to NO_CACHED_CONFIG_VERSION also counts as missing, which
            // covers a first launch where the key does not exist yet.
            if(lastConfigVersion == NO_CACHED_CONFIG_VERSION || lastConfigVersion != currentConfigVersion)
            {
                JPDebug.LogInfo("AssetBundleService: Clearing cache");
                // Removes downloaded bundles from Unity's cache and deletes the saved offline
                // manifest, so neither survives a version change.
                Caching.CleanCache();
                JPDebug.LogInfo("AssetBundleService: Deleting outdated offline manifest");
                AssetBundleOfflineManifest.CleanCache();
            }

            // Written on every call, including when nothing was cleared.
            SetCachedConfigVersion(currentConfigVersion);
        }

        /// <summary>
        /// Default returned by PlayerPrefs when the key is absent; as a non-readonly static it is 0
        /// unless code assigns it.
        /// </summary>
        public static int NO_CACHED_CONFIG_VERSION;
        public static string PPREFS_KEY_LAST_CACHED_CONFIG_VERSION = "last_cached_v";

        private int GetCachedConfigVersionAsNumber()
        {
            return PlayerPrefs.GetInt(PPREFS_KEY_LAST_CACHED_CONFIG_VERSION, NO_CACHED_CONFIG_VERSION);
        }

        private void SetCachedConfigVersion(int currentConfigVersionAsNumber)
        {
            PlayerPrefs.SetInt(PPREFS_KEY_LAST_CACHED_CONFIG_VERSION, currentConfigVersionAsNumber);
        }

        /// <summary>
        /// Shared fallback for download, parse and manager-init failures; www may be null. With
        /// onlyLogError true, a total failure only logs a warning and still calls onDone. With
        /// false and an onError, only onError is called.
        /// </summary>
        private void LoadAssetBundleOfflineManifest(WWW www, string errorMessage, bool onlyLogError, Action onDone, Action<string> onError)
        {
            // Callers hand over the response on failure, so it is disposed here.
            if(www != null)
            {
                www.Dispose();
            }

            JPDebug.LogInfo("AssetBundleService: CDN manifest load fail. Set manager to offline. " + errorMessage);

            // The manager instance is created in offline mode before the saved manifest is read.
            AssetBundleManager.OnlineMode = false;
            AssetBundleManager.CreateAssetBundleManagerInstance();

            // On success this path mirrors the online one: cache check, then onDone.
            if(AssetBundleOfflineManifest.Load())
            {
                JPDebug.LogInfo("AssetBundleService - loaded offline CDN manifest");
                WipeCacheIfOutdated();
                if(onDone != null)
                {
                    onDone();
                }
                return;
            }

            // Every call in this class passes onlyLogError true, so Init's onFinished runs even
            // when both manifests fail.
            if(onlyLogError || onError == null)
            {
                JPDebug.LogWarning("AssetBundleService", "Failed to download online manifest and to use offline one");
                if(onlyLogError && onDone != null)
                {
                    onDone();
                }
            }
            else
            {
                onError("Failed to download online manifest and to use offline one");
            }
        }

        /// <summary>
        /// Does not check IsEnabled; it returns quietly when the manager gives no request or the
        /// request reports an error, and logs the load time only on success.
        /// </summary>
        public IEnumerator PreloadAssetBundleAsync(string assetBundleName)
        {
            float startTime = Time.realtimeSinceStartup;

            AssetBundlePreloadOperationBase request = AssetBundleManager.PreloadAssetBundleAsync(assetBundleName);
            if(request == null)
            {
                yield break;
            }

            yield return FindCoroutineRunner().StartCoroutine(request);
            if(request.Error != null)
            {
                yield break;
            }

            float elapsedTime = Time.realtimeSinceStartup - startTime;
            JPDebug.LogInfo("Finished preloading AssetBundle " + assetBundleName + " in " + elapsedTime + " seconds");
        }

        public IEnumerator LoadSceneAsync(string sceneName, bool isAdditive)
        {
            if (!IsEnabled)
                yield break;

            float startTime = Time.realtimeSinceStartup;

            // The lower-cased scene name doubles as the bundle name, so scene Level01 is loaded
            // from bundle level01.
            AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(sceneName.ToLower(), sceneName, isAdditive);
            if(request == null)
            {
                yield break;
            }
            yield return FindCoroutineRunner().StartCoroutine(request);
            float elapsedTime = Time.realtimeSinceStartup - startTime;
            JPDebug.LogInfo("Finished loading scene " + sceneName + " in " + elapsedTime + " seconds");
        }

        public IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName)
        {
            if (!IsEnabled)
                yield break;

            float startTime = Time.realtimeSinceStartup;

            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
            if(request == null)
            {
                yield break;
            }
            yield return FindCoroutineRunner().StartCoroutine(request);

            // Instantiation happens only when the asset resolves to a GameObject; the log line
            // reports either outcome along with the elapsed time.
            GameObject prefab = request.GetAsset<GameObject>();
            if(prefab != null)
            {
                UnityEngine.Object.Instantiate(prefab);
            }

            float elapsedTime = Time.realtimeSinceStartup - startTime;
            JPDebug.LogInfo(assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
        }

        /// <summary>
        /// True only when the manager already holds the bundle and reported no error; nothing is
        /// loaded here.
        /// </summary>
        public bool HasBundlePreloaded(string bundleName)
        {
            string error;
            LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out error);
            return bundle != null && string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Each Try* reader picks a bundle name by config type, reads the named text asset and
        /// JSON-deserializes it. False covers a disabled service, an unloaded bundle, a missing or
        /// empty asset, and a deserializer returning null.
        /// </summary>
        public bool TryGetMetaTutorialSequence(string worldName, string tutorialName, out MetaTutorialSequence sequence)
        {
            string assetBundleName = GetLevelBundleName(worldName);
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, tutorialName);
            sequence = GetConfigFromTextAsset<MetaTutorialSequence>(asset);
            return sequence != null;
        }

        public bool TryGetTutorialConfig(string worldName, string tutorialName, out TutorialConfig config)
        {
            string assetBundleName = GetLevelBundleName(worldName);
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, tutorialName);
            config = GetConfigFromTextAsset<TutorialConfig>(asset);
            return config != null;
        }

        public bool TryGetLevelDefinition(string worldName, string levelDefinitionName, out LevelDefinitionConfig config)
        {
            string assetBundleName = GetLevelBundleName(worldName);
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, levelDefinitionName);
            config = GetConfigFromTextAsset<LevelDefinitionConfig>(asset);
            return config != null;
        }

        public bool TryGetLevelObstacle(string worldName, string obstacleFileName, out ObstacleConfig config)
        {
            string assetBundleName = GetLevelBundleName(worldName);
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, obstacleFileName);
            config = GetConfigFromTextAsset<ObstacleConfig>(asset);
            return config != null;
        }

        public bool TryGetAreaOverviewConfig(string worldName, out AreaOverviewConfig config)
        {
            string assetBundleName = GetWorldOverviewBundleName(worldName);
            // The overview asset inside the bundle is named after the world itself.
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, worldName);
            config = GetConfigFromTextAsset<AreaOverviewConfig>(asset);
            return config != null;
        }

        public bool TryGetMapNodeLayoutConfig(string worldName, string layoutFile, out MapNodeLayoutConfig config)
        {
            string assetBundleName = GetLayoutBundleName(worldName);
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, layoutFile);
            config = GetConfigFromTextAsset<MapNodeLayoutConfig>(asset);
            return config != null;
        }

        public bool TryGetMapBranchConfig(string worldName, string branchName, out MapBranchConfig config)
        {
            string assetBundleName = GetBranchBundleName(worldName);
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, branchName);
            config = GetConfigFromTextAsset<MapBranchConfig>(asset);
            return config != null;
        }

        public bool TryGetColorProgressionProfile(string profileName, out ColorProgressionProfile profile)
        {
            string assetBundleName = GetSharedColorProgressionBundleName();
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, profileName);
            profile = GetConfigFromTextAsset<ColorProgressionProfile>(asset);
            return profile != null;
        }

        public bool TryGetSizeProgressionProfile(string profileName, out SizeWeightConfig profile)
        {
            string assetBundleName = GetSharedSizeProgressionBundleName();
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, profileName);
            profile = GetConfigFromTextAsset<SizeWeightConfig>(asset);
            return profile != null;
        }

        public bool TryGetConditionalDropsProfile(string profileName, out ConditionalProfile profile)
        {
            string assetBundleName = GetSharedConditionalDropsBundleName();
            TextAsset asset = LoadTextAssetFromAssetBundle(assetBundleName, profileName);
            profile = GetConfigFromTextAsset<ConditionalProfile>(asset);
            return profile != null;
        }

        /// <summary>
        /// Works only on bundles already loaded, for example through PreloadAssetBundleAsync; it
        /// never starts a load and returns null on any failure.
        /// </summary>
        public TextAsset LoadTextAssetFromAssetBundle(string assetBundleName, string assetName)
        {
            if(!IsEnabled)
            {
                return null;
            }

            string error = string.Empty;
            LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out error);
            if(string.IsNullOrEmpty(error) && bundle != null)
            {
                TextAsset asset = bundle.m_AssetBundle.LoadAsset<TextAsset>(assetName);
                if(asset != null)
                {
                    return asset;
                }
                error = string.Format("Couldn't load asset {0} from bundle {1}", assetName, assetBundleName);
            }

            return null;
        }


        /// <summary>
        /// Null or empty text yields null without calling the deserializer; an exception from the
        /// deserializer is not caught here.
        /// </summary>
        private T GetConfigFromTextAsset<T>(TextAsset asset) where T : class
        {
            if(asset != null && !string.IsNullOrEmpty(asset.text))
            {
                return JsonWrapper.DeserializeObject<T>(asset.text);
            }
            return null;
        }

        // calling this provides the downloaded CDN manifest as a local file to be used as an offline manifest next time
        public void TrySaveAssetBundleOfflineManifest()
        {
            AssetBundleManager.SaveOfflineManifest();
        }

        /// <summary>
        /// Disables bundle reads until IsEnabled is set true, and makes the next bundle name reread
        /// the config version.
        /// </summary>
        public override void Start()
        {
            IsEnabled = false;
            _versionAsNumber = NO_VERSION_SET_UP;
        }

        public override void Cleanup(bool triggeredManually)
        {
            // Bundles are unloaded, with forceClean false, only on an explicit Dispose; the
            // finalizer path leaves AssetBundleManager alone.
            if(triggeredManually)
            {
                UnloadAllLoadedAssetBundles(false);
            }
        }
        
        public void UnloadAllLoadedAssetBundles(bool forceClean = false)
        {
            AssetBundleManager.UnloadAll(forceClean);
        }
    }
}
