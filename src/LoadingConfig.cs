/*
 * Immutable description of a loading request: the root scene, scenes to preload, the view to put
 * on top, a completion action, the background and an initial loading bar fill.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public class LoadingConfig
    {
        public readonly string RootScene;
        public readonly List<string> ScenesToPreload;
        public readonly string TopViewAfterLoad;
        public readonly Action OnLoadFinished;
        public readonly LoadingBackground Background;
        /// <summary>
        /// Defaults to 0 when not given.
        /// </summary>
        public readonly float FakeLoadingBarFillAtStart;

        public LoadingConfig(string rootScene, List<string> scenesToPreload, string topViewAfterLoad, Action onLoadFinished,
            LoadingBackground background, float fakeLoadingBarFillAtStart = 0f)
        {
            RootScene = rootScene;
            ScenesToPreload = scenesToPreload;
            TopViewAfterLoad = topViewAfterLoad;
            OnLoadFinished = onLoadFinished;
            Background = background;
            FakeLoadingBarFillAtStart = fakeLoadingBarFillAtStart;
        }
    }
}
