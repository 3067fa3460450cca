/*
 * Base for services with lifecycle hooks and a dispose pattern; Dispose and the finalizer both
 * reach Cleanup at most once, and triggeredManually tells which path ran.
 */
using System;

namespace DorlaRia
{
    public abstract class AbstractService : IService, IDisposable
    {
        private bool _disposed;

        public abstract void Start();

        public virtual void OnApplicationPause(bool paused)
        {
        }

        public virtual void OnApplicationQuit()
        {
        }

        public void Dispose()
        {
            DoDispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        private void DoDispose(bool triggeredManually)
        {
            if (_disposed) return;
            Cleanup(triggeredManually);
            _disposed = true;
        }

        ~AbstractService()
        {
            DoDispose(false);
        }

        public abstract void Cleanup(bool triggeredManually);
    }
}
