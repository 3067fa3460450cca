/*
 * Reports the combined progress of a group of scene AsyncOperations and lets them finish together.
 * CompletionRate averages their progress against the point where Unity holds a load that is not
 * yet allowed to activate. ActivateScenes (or Cleanup) marks loading finished. ActivateScenes
 * releases every held operation and fires OnSceneActivation once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Tracks async loading of scenes.
    /// </summary>
    public class AsyncLoadingState
    {
        /// <summary>
        /// Unity's AsyncOperation.progress stops at 0.9 while allowSceneActivation is false, so
        /// this is treated as "fully loaded".
        /// </summary>
        public const float WEIRD_UNITY_CONSTANT = 0.9f;

        private readonly List<AsyncOperation> _loadsInProgress;

        public AsyncLoadingState(List<AsyncOperation> loadsInProgress)
        {
            this._loadsInProgress = loadsInProgress;
            FinishedLoading = false;
        }

        public event Action OnSceneActivation = delegate { };

        public bool FinishedLoading { get; private set; }

        public float CompletionRate
        {
            get
            {
                float completionRate = 0;
                foreach (AsyncOperation operation in _loadsInProgress)
                {
                    completionRate += operation.progress;
                }

                // Example: two loads at 0.45 and 0.9 give 1.35 / (0.9 * 2) = 0.75.
                return completionRate / (WEIRD_UNITY_CONSTANT * this._loadsInProgress.Count);
            }
        }

        public void Cleanup()
        {
            FinishedLoading = true;
            this._loadsInProgress.Clear();
        }

        public void ActivateScenes()
        {
            FinishedLoading = true;

            if (_loadsInProgress != null)
            {
                foreach (AsyncOperation operation in _loadsInProgress)
                {
                    operation.allowSceneActivation = true;
                }
            }
            OnSceneActivation();
            // Replaces the event with a no-op, so listeners run once and do not fire again on a
            // later call.
            OnSceneActivation = () => {};
        }
    }
}
