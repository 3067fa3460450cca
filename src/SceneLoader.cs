/*
 * Loads scenes additively for the scene service, either one at a time or as a batch of async loads
 * held back from activation. _scenesToPreLoad holds the names requested but not yet registered,
 * and RegisterScene takes them off. A batch load polls its progress through the scheduler, reports
 * it, and once complete activates its scenes from a coroutine at the end of a frame. Single loads
 * requested while a batch is unfinished wait until the batch's scenes activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DorlaRia
{
    public class SceneLoader
    {
        /// <summary>
        /// Interval handed to the scheduler between progress checks on a batch load.
        /// </summary>
        private const float LOAD_TRACK_FREQUENCY = 0.1f;

        /// <summary>
        /// Names requested through either load path and not yet registered; IsLoadingScene answers
        /// from this set.
        /// </summary>
        private HashSet<string> _scenesToPreLoad = new HashSet<string>();
        private event Action<float> _onSceneLoadProgress = delegate(float a) {};
        private int _scheduledLoadCheckID;

        public SceneLoader() { }

        public string ExpectedRootScene { get; set; }
        public string CurrentRootScene { get; set; }
        public AsyncLoadingState CurrentlyLoading { get; private set; }

        public string CurrentlyLoadedScenesToString()
        {
            if (_scenesToPreLoad == null || _scenesToPreLoad.Count < 1)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            foreach (string scene in _scenesToPreLoad)
            {
                sb.AppendFormat("{0}; ", scene);
            }
            return sb.ToString();
        }

        public bool IsLoadingAnything
        {
            get
            {
                return CurrentlyLoading != null &&
                       CurrentlyLoading.FinishedLoading == false;
            }
        }

        public bool IsLoadingScene(string name)
        {
            return _scenesToPreLoad.Contains(name);
        }

        public void Cleanup()
        {
            if(CurrentlyLoading != null) { CurrentlyLoading.Cleanup(); }
            _onSceneLoadProgress = delegate(float a) {};
            _scenesToPreLoad.Clear();
        }

        /// <summary>
        /// Removes the name if present; a name that is not in the set is ignored.
        /// </summary>
        public void RegisterScene(string sceneName)
        {
            _scenesToPreLoad.RemoveWhere(name => name == sceneName);
        }

        public AsyncLoadingState LoadAsync
        (string rootScene, List<string> scenesToPreload, Action<float> onProgress)
        {
            // The operations are wrapped first so CurrentlyLoading exists before the first
            // progress check reads it.
            CurrentlyLoading = new AsyncLoadingState
                                (StartLoadingScenes(rootScene, scenesToPreload));
            StartTrackingLoadProgress(onProgress);
            return CurrentlyLoading;
        }

        /// <summary>
        /// While a batch is unfinished, the load is deferred until the batch's scenes activate, so
        /// the two loads do not interleave.
        /// </summary>
        public void LoadScene(string name)
        {
            if (IsLoadingAnything)
            {
                CurrentlyLoading.OnSceneActivation += () => DoLoadScene(name);
            }
            else
            {
                DoLoadScene(name);
            }
        }

        private void DoLoadScene(string name)
        {
            _scenesToPreLoad.Add(name);
            SceneManager.LoadScene(name, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Both root names are set to the new root, and names from earlier loads are dropped from
        /// the pending set. The list holds one extra slot for the root.
        /// </summary>
        private List<AsyncOperation> StartLoadingScenes(string rootScene, List<string> scenesToPreload)
        {
            ExpectedRootScene = rootScene;
            CurrentRootScene = rootScene;

            _scenesToPreLoad.Clear();
            List<AsyncOperation> loadsInProgress =
                new List<AsyncOperation>(scenesToPreload.Count + 1);
            StartLoadingRootScene(rootScene, loadsInProgress);
            StartLoadingScenesToBePreloaded(scenesToPreload, loadsInProgress);
            return loadsInProgress;
        }

        private void StartLoadingRootScene(string rootScene, List<AsyncOperation> loadsInProgress)
        {
            JPDebug.LogInfo(string.Format("SceneLoader: Starting loading root scene: {0}", rootScene));
            AsyncOperation load = SceneManager.LoadSceneAsync(rootScene, LoadSceneMode.Additive);
            // Held back so the root and the preloaded scenes can all be activated together once
            // everything has loaded.
            load.allowSceneActivation = false;

            loadsInProgress.Add(load);
            _scenesToPreLoad.Add(rootScene);
        }

        private void StartLoadingScenesToBePreloaded
        (List<string> scenesToPreload, List<AsyncOperation> loadsInProgress)
        {
            foreach (var scene in scenesToPreload)
            {
                JPDebug.LogInfo(string.Format("SceneLoader: Starting loading Scene: {0}", scene));
                AsyncOperation load = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
                load.allowSceneActivation = false;
                loadsInProgress.Add(load);
                _scenesToPreLoad.Add(scene);
            }
        }

        /// <summary>
        /// The recurring check replaces any earlier progress handler, and an immediate 0 report
        /// tells listeners the load has begun.
        /// </summary>
        private void StartTrackingLoadProgress(Action<float> onProgress)
        {
            _onSceneLoadProgress = onProgress;
            _scheduledLoadCheckID = ServiceLocator.Get<IScheduler>()
                .ScheduleAction(CheckSceneLoadProgress, LOAD_TRACK_FREQUENCY, true);
            _onSceneLoadProgress(0.0f);
        }

        /// <summary>
        /// Once the completion rate reaches 1 or more, polling is cancelled, the final value is
        /// reported and activation begins; below that, only the value is reported.
        /// </summary>
        private void CheckSceneLoadProgress()
        {
            float loadProgress = CurrentlyLoading.CompletionRate;

            if(loadProgress >= 1.0f)
            {
                JPDebug.LogInfo("Scene loading complete; activating scenes");
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledLoadCheckID);
                _onSceneLoadProgress(loadProgress);
                SceneLoadingComplete();
            }
            else
            {
                _onSceneLoadProgress(loadProgress);
            }
        }

        /// <summary>
        /// Creates the coroutine runner on demand, since the loader itself cannot run coroutines.
        /// </summary>
        private void SceneLoadingComplete()
        {
            if (!MonoSingletons.Has<SimpleCoroutineRunner>())
            {
                MonoSingletons.Add<SimpleCoroutineRunner>(true);
            }

            MonoSingletons.Get<SimpleCoroutineRunner>(true)
                .StartCoroutine(ActivateScenesInNextFrame());
        }

        private IEnumerator ActivateScenesInNextFrame()
        {
            yield return new WaitForEndOfFrame();
            // The handler is reset before activation so later progress reports go nowhere.
            _onSceneLoadProgress = delegate(float a) {};
            CurrentlyLoading.ActivateScenes();
        }
    }
}
