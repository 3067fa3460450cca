/*
 * Load and preload operations double as IEnumerator objects, so a coroutine can yield on them.
 * MoveNext keeps the coroutine waiting until IsDone reports true, and Current is always null.
 * Subclasses advance their work in Update, which returns true while more updates are needed. The
 * simulation variant wraps an object that is already available and is done at once. The manifest
 * operation hands the loaded AssetBundleManifest to AssetBundleManager when its request finishes.
 */
using System;
using System.Collections;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            // Returning true while the operation is unfinished makes a yielding coroutine wait
            // another frame; once IsDone is true, iteration stops.
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool Update();

        public abstract bool IsDone();
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    // Stores AssetBundle asset request in the Editor.
    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        private UnityEngine.Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation(UnityEngine.Object simulatedObject)
        {
            m_SimulatedObject = simulatedObject;
        }

        public override T GetAsset<T>()
        {
            // The `as` cast yields null instead of throwing when the stored object is not a T.
            return m_SimulatedObject as T;
        }

        public override bool Update()
        {
            // There is nothing to advance because the object is supplied at construction, so no
            // further updates are requested.
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation(string bundleName, string assetName, Type type)
            : base(bundleName, assetName, type)
        {
        }

        public override bool Update()
        {
            base.Update();
            // The null check on m_Request comes first so the manifest is published only once the
            // request exists and has finished; until then, true asks for more updates.
            if (m_Request != null && m_Request.isDone)
            {
                AssetBundleManager.AssetBundleManifestObject = GetAsset<UnityEngine.AssetBundleManifest>();
                return false;
            }

            return true;
        }
    }
}
