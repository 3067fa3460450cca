/*
 * Satisfies the asset bundle service without loading any bundle. Init reports success at once,
 * every bundle counts as preloaded, every TryGet lookup gives null and false, and the coroutines
 * end without loading anything. Only the bundle-name getters do work: they format names from the
 * config version number, which is read lazily from ConfigService and cached until Start resets it.
 */
using System;
using System.Collections;

namespace DorlaRia
{
    public class NullAssetBundleService : NullServiceBase, IAssetBundleService
    {
        /// <summary>
        /// Marks the version as not yet read. If AsNumber itself returns -1, it is read again on
        /// each access.
        /// </summary>
        private const int NO_VERSION_SET_UP = -1;

        /// <summary>
        /// Here {0} receives the config version number.
        /// </summary>
        private const string SHARED_COLOR_PROGRESSION_BUNDLE = "{0}_shared_colorprogressionprofiles";
        private const string SHARED_SIZE_PROGRESSION_BUNDLE = "{0}_shared_sizeprogressionprofiles";
        private const string SHARED_COND_DROPS_BUNDLE = "{0}_shared_conditionaldropsprofiles";

        /// <summary>
        /// Here {0} is the config version number and {1} is the world name. Version 42 and world
        /// "forest" give "42_forest_worldoverview".
        /// </summary>
        private const string AREA_OVERVIEW_BUNDLE = "{0}_{1}_worldoverview";
        private const string MAP_NODE_LAYOUT_BUNDLE = "{0}_{1}_layouts";
        private const string MAP_BRANCH_BUNDLE = "{0}_{1}_branches";
        private const string LEVEL_BUNDLE = "{0}_{1}_leveldata";

        public bool IsEnabled { get; set; }

        private int _versionAsNumber = NO_VERSION_SET_UP;
        private int ConfigVersionAsNumber
        {
            get
            {
                if (_versionAsNumber == NO_VERSION_SET_UP)
                {
                    _versionAsNumber = DorlaRia.ConfigService.ConfigVersion.AsNumber;
                }
                return _versionAsNumber;
            }
        }

        public NullAssetBundleService()
        {
        }

        public override void Start()
        {
            // Forgets the cached version so the next name request reads it from ConfigService
            // again.
            _versionAsNumber = NO_VERSION_SET_UP;
        }

        public void UnloadAllLoadedAssetBundles(bool forceClean = false)
        {
        }

        /// <summary>
        /// onError is never called and variant is ignored. A null onSuccess is skipped.
        /// </summary>
        public void Init(Action onSuccess, Action<string> onError, AssetBundleService.BundleVariant variant = AssetBundleService.BundleVariant.None)
        {
            if (onSuccess != null)
            {
                onSuccess();
            }
        }

        public bool HasBundlePreloaded(string bundleName)
        {
            // Returns true for any name, including null or empty.
            return true;
        }

        #region SharedAssetBundle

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
        #endregion

        #region WorldAssetBundle
        public string GetWorldOverviewBundleName(string worldName)
        {
            return string.Format(AREA_OVERVIEW_BUNDLE, ConfigVersionAsNumber, worldName) ;
        }

        public string GetLayoutBundleName(string worldName)
        {
            return string.Format(MAP_NODE_LAYOUT_BUNDLE, ConfigVersionAsNumber, worldName);
        }

        public string GetBranchBundleName(string worldName)
        {
            return string.Format(MAP_BRANCH_BUNDLE, ConfigVersionAsNumber, worldName);
        }

        public string GetLevelBundleName(string worldName)
        {
            return string.Format(LEVEL_BUNDLE, ConfigVersionAsNumber, worldName);
        }
        #endregion;

        #region ReadFromSharedAssetBundle
        public bool TryGetSizeProgressionProfile(string profileName, out SizeWeightConfig profile)
        {
            // Every lookup below reports not found with a null result.
            profile = null;
            return false;
        }

        public bool TryGetConditionalDropsProfile(string profileName, out ConditionalProfile profile)
        {
            profile = null;
            return false;
        }
        #endregion

        #region ReadFromWorldAssetBundle

        public bool TryGetMetaTutorialSequence(string worldName, string tutorialName, out MetaTutorialSequence sequence)
        {
            sequence = null;
            return false;
        }

        public bool TryGetTutorialConfig(string worldName, string tutorialName, out TutorialConfig config)
        {
            config = null;
            return false;
        }

        public bool TryGetLevelDefinition(string worldName, string levelDefinitionName, out LevelDefinitionConfig config)
        {
            config = null;
            return false;
        }

        public bool TryGetLevelObstacle(string worldName, string obstacleFileName, out ObstacleConfig config)
        {
            config = null;
            return false;
        }

        public bool TryGetColorProgressionProfile(string profileName, out ColorProgressionProfile profile)
        {
            profile = null;
            return false;
        }

        public bool TryGetAreaOverviewConfig(string worldName, out AreaOverviewConfig config)
        {
            config = null;
            return false;
        }

        public bool TryGetMapNodeLayoutConfig(string worldName, string layoutFile, out MapNodeLayoutConfig config)
        {
            config = null;
            return false;
        }

        public bool TryGetMapBranchConfig(string worldName, string branchName, out MapBranchConfig config)
        {
            config = null;
            return false;
        }

        #endregion

        public IEnumerator PreloadAssetBundleAsync(string assetBundleName)
        {
            // Yields once and then ends; when run as a Unity coroutine, that is one frame.
            yield return null;
        }

        public void TrySaveAssetBundleOfflineManifest()
        {
        }

        public IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName)
        {
            // Ends without yielding or loading anything.
            yield break;
        }

        public IEnumerator LoadSceneAsync(string sceneName, bool isAdditive)
        {
            yield break;
        }
    }
}
