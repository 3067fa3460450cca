/*
 * Contract for loading asset bundles and reading typed configs from them. Init takes a success
 * callback, an error callback that receives a message, and an optional bundle variant.
 * PreloadAssetBundleAsync, InstantiateGameObjectAsync and LoadSceneAsync return IEnumerator, so a
 * caller can yield on them as coroutines. The Get...BundleName methods map a world name or a
 * shared category to a bundle name. The TryGet methods follow the out-parameter pattern and return
 * false when no config is produced.
 */
using System.Collections;

namespace DorlaRia
{
    public interface IAssetBundleService : IService
    {
        /// <summary>
        /// Reports its outcome only through the two callbacks, since it returns void. The variant
        /// defaults to BundleVariant.None.
        /// </summary>
        void Init(System.Action onSuccess, System.Action<string> onError, AssetBundleService.BundleVariant variant = AssetBundleService.BundleVariant.None);

        IEnumerator PreloadAssetBundleAsync(string assetBundleName);
        IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName);
        IEnumerator LoadSceneAsync(string sceneName, bool isAdditive);

        void TrySaveAssetBundleOfflineManifest();
        void UnloadAllLoadedAssetBundles(bool forceClean = false);

        bool HasBundlePreloaded(string bundleName);
        bool IsEnabled { get; set; }

        string GetSharedColorProgressionBundleName();
        string GetSharedSizeProgressionBundleName();
        string GetSharedConditionalDropsBundleName();

        string GetWorldOverviewBundleName(string worldName);
        string GetLayoutBundleName(string worldName);
        string GetBranchBundleName(string worldName);

        string GetLevelBundleName(string worldName);

        /// <summary>
        /// C# requires every out parameter to be assigned before return, but its value on false
        /// carries no config, so callers should read it only when true comes back. The same holds
        /// for every TryGet method below.
        /// </summary>
        bool TryGetAreaOverviewConfig(string worldName, out AreaOverviewConfig config);
        bool TryGetMapNodeLayoutConfig(string worldName, string layoutFile, out MapNodeLayoutConfig config);
        bool TryGetMapBranchConfig(string worldName, string branchName, out MapBranchConfig config);
        bool TryGetColorProgressionProfile(string profileName, out ColorProgressionProfile profile);
        bool TryGetSizeProgressionProfile(string profileName, out SizeWeightConfig profile);
        bool TryGetConditionalDropsProfile(string profileName, out ConditionalProfile profile);
        bool TryGetLevelDefinition(string worldName, string levelDefinitionName, out LevelDefinitionConfig config);
        bool TryGetLevelObstacle(string worldName, string obstacleFileName, out ObstacleConfig config);
        bool TryGetTutorialConfig(string worldName, string tutorialName, out TutorialConfig config);
        bool TryGetMetaTutorialSequence(string worldName, string tutorialName, out MetaTutorialSequence sequence);
    }
}
