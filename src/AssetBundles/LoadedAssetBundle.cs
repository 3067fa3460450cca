namespace AssetBundles
{
    // Loaded assetBundle contains the references count which can be used to unload dependent assetBundles automatically.
    public class LoadedAssetBundle
    {
        public UnityEngine.AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(UnityEngine.AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            // Starts at one, counting the load that created it.
            m_ReferencedCount = 1;
        }
    }
}
