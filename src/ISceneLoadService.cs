/*
 * Contract for a stack of scene views. Push adds a scene on top, Pop removes the top,
 * ReplaceTopWith swaps it, and Peek and ViewBelow read the top two entries. LoadAsyncUnderTopView
 * loads a root scene and preloads scenes under the top view, reporting progress through a
 * callback. Load time is measured between StartMeasuringLoadTime and StopMeasuringLoadTime and
 * read back in milliseconds.
 */
using System;
using Alsanor.AsyncOperations;

namespace DorlaRia
{
    public interface ISceneLoadService : IService
    {
        event Action<float> OnLoadProgress;

        bool ShouldLoadStartScreen { get; set; }

        void Push(string name, object param = null, Action onPushComplete = null);

        void Pop(bool pushTransitionClearance = false, Action callback = null);

        /// <summary>
        /// pushFirst defaults to true and destroyPoppedView to false.
        /// </summary>
        void ReplaceTopWith(string name, object param = null, bool pushFirst = true, bool destroyPoppedView = false,
            Action onReplaceFinish = null);

        SceneState Peek();
        SceneState ViewBelow();

        void ClearCache();

        AsyncLoadingState LoadAsyncUnderTopView(
            string rootScene,
            System.Collections.Generic.List<string> scenesToPreload,
            string topViewAfterLoad,
            Action onLoadComplete,
            Action<float> onProgress,
            bool destroyPoppedViews = true);

        void Register(BasicView view);

        string CurrentlyLoadedScenes();

        string CurrentRootScene();
        void StartMeasuringLoadTime();

        void StopMeasuringLoadTime();

        long LastLoadTimeInMS { get; }

        bool IsPushing { get; }
        bool IsPopping { get; }
        bool IsInMetaGame { get; }

        void SetLoadProgress(float progress);
        bool IsShowingPopupOverMap();

        bool IsLightboxViewShown();

        bool IsTopState(string scene);

        Option<BasicView> FindView(string sceneName);
    }
}
