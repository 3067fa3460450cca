/*
 * Polls AssetBundleManager on each update for a named bundle until the bundle is loaded or an
 * error is reported. Update keeps requesting updates while the bundle is missing. IsDone completes
 * on either outcome and logs the error when no bundle arrived.
 */
namespace AssetBundles
{
    /*
     * AssetBundleLoadOperation to preload AssetBundles.
     */
    public abstract class AssetBundlePreloadOperationBase : AssetBundleLoadOperation
    {
        public abstract string Error { get; }
    }

    public class AssetBundlePreloadOperation : AssetBundlePreloadOperationBase
    {
        protected string _assetBundleName;
        protected string _downloadingError;

        protected LoadedAssetBundle _loadedBundle;

        public AssetBundlePreloadOperation(string assetBundleName)
        {
            _assetBundleName = assetBundleName;
        }

        public override string Error
        {
            get { return _downloadingError; }
        }

        public override bool Update()
        {
            // The out argument overwrites the stored error on every poll, so Error reflects the
            // latest attempt.
            _loadedBundle = AssetBundleManager.GetLoadedAssetBundle(_assetBundleName, out _downloadingError);
            if (_loadedBundle != null)
                return false;

            return true;
        }

        public override bool IsDone()
        {
            // Return if meeting downloading error.
            if (_loadedBundle == null && _downloadingError != null)
            {
                DorlaRia.JPDebug.LogInfo(_downloadingError);
            }

            // An error also counts as done, so a failed download ends a coroutine's wait; callers
            // should check Error to tell the outcomes apart.
            return _downloadingError != null || _loadedBundle != null;
        }
    }
}
