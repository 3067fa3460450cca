/*
 * Keeps a stack of UI views that arrive as additively loaded Unity scenes. Each view calls
 * Register when it comes up; it is moved into the main scene, parented under a shared container
 * and cached by name. Push reuses a cached inactive state or asks SceneLoader to load the scene,
 * and Register finishes the push once the view arrives. _scenesExpectedOnStack holds the parameter
 * and callback of every push still in flight, and FinishPush consumes them. LoadAsyncUnderTopView
 * lifts the top view off the stack, clears the rest, and pushes the lifted view back once no more
 * scenes are expected. Start must run first because it creates the loader, the stack and the
 * expected list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DorlaRia
{
    public class SceneLoadService : AbstractService, ISceneLoadService
    {
        private const string SCENE_CONTAINER = "SceneContainer";
        /// <summary>
        /// Sorting order of the lifted top view while a transition runs; pushed views take their
        /// stack depth, so it stays above any stack shallower than 50.
        /// </summary>
        private const int TRANSITION_LAYER_SORTING_ORDER = 50;

        private SceneLoader _sceneLoader;
        private Stack<SceneState> _sceneStack;
        /// <summary>
        /// Scenes whose push was requested but has not finished, together with their parameters and
        /// completion callbacks.
        /// </summary>
        private ExpectedScenes _scenesExpectedOnStack;
        private GameObject _sceneContainer;

        /// <summary>
        /// Views by GameObject name; ClearCompleteStack destroys every view listed here when it
        /// destroys popped views.
        /// </summary>
        private Dictionary<string, GameObject>
            _registeredViews = new Dictionary<string, GameObject>();

        private SceneCache _sceneCache = new SceneCache();

        /// <summary>
        /// One callback is queued for each lift of the top view and one is dequeued for each
        /// re-push, so the lifts and re-pushes must pair up.
        /// </summary>
        private Queue<Action> _onRePushTopView =
            new Queue<Action>();

        /// <summary>
        /// Non-null while a top view is lifted off; FinishPush then re-pushes it instead of
        /// activating the newly pushed view.
        /// </summary>
        private SceneState _cachedTopState;
        /// <summary>
        /// Names from the current async load that have not registered yet.
        /// </summary>
        private HashSet<string> _waitingForRegistration;
        private Stopwatch _stopWatch = new Stopwatch();

        /// <summary>
        /// Starts out as an empty delegate, and ClearDelegates resets it to one, so it is never
        /// null after a reset.
        /// </summary>
        private Action<float> _onLoadProgress = delegate(float a) {};

        public SceneLoadService() { }

        public event Action<float> OnLoadProgress
        {
            add
            {
                _onLoadProgress += value;
            }
            remove
            {
                _onLoadProgress -= value;
            }
        }

        public bool IsPushing { get; private set; }
        public bool IsPopping { get; private set; }

        public long LastLoadTimeInMS { get; private set; }

        public bool ShouldLoadStartScreen { get; set; }

        public bool IsInMetaGame
        {
            get
            {
                // Matches a state anywhere in the stack, not only the top one.
                return FindView(SceneState.MetaGameUI).HasValue;
            }
        }

        public bool IsLightboxViewShown()
        {
            Option<BasicView> opt = FindView(SceneState.Lightbox);
            if (opt.HasValue)
            {
                return opt.Value.IsShown;
            }

            return false;
        }

        public bool IsShowingPopupOverMap()
        {
            return (!IsPopping && !IsPushing && !IsTopState(SceneState.MetaGameUI)) ||
                   (IsPopping || IsPushing);
        }

        public bool IsTopState(string sceneName)
        {
            SceneState state = Peek();
            return state != null && state.Name == sceneName;
        }

        public void SetLoadProgress(float progress)
        {
            if (_onLoadProgress != null)
            {
                _onLoadProgress(progress);
            }
        }

        /// <summary>
        /// Empties the cache, the loader and the expected list, then drops them and resets the
        /// stopwatch and all stored callbacks.
        /// </summary>
        public override void Cleanup(bool triggeredManually)
        {
            _sceneCache.Cleanup();
            _sceneLoader.Cleanup();
            _scenesExpectedOnStack.Cleanup();

            _sceneCache = null;
            _sceneLoader = null;
            _scenesExpectedOnStack = null;

            _stopWatch.Stop();
            _stopWatch.Reset();

            ClearDelegates();
        }
        
        public void StartMeasuringLoadTime()
        {
            _stopWatch.Reset();
            _stopWatch.Start();
        }

        /// <summary>
        /// LastLoadTimeInMS ends up as the time between the latest StartMeasuringLoadTime and this
        /// call.
        /// </summary>
        public void StopMeasuringLoadTime()
        {
            _stopWatch.Stop();
            LastLoadTimeInMS = _stopWatch.ElapsedMilliseconds;
        }

        public override void Start()
        {
            SetupSceneContainer();
            _sceneLoader = new SceneLoader();
            _sceneStack = new Stack<SceneState>();
            _scenesExpectedOnStack = new ExpectedScenes();
        }

        private void ClearDelegates()
        {
            _onLoadProgress = delegate(float a) {};
            _onRePushTopView.Clear();
        }

        /// <summary>
        /// The view is always disabled and cached first. It is then counted toward a running async
        /// load, pushed as root when the stack is empty and no other root is expected, or pushed
        /// over the current top when its name is expected. Otherwise it only sits in the cache.
        /// </summary>
        public void Register(BasicView view)
        {
            view.ViewCanvas.worldCamera = Camera.main;
            view.gameObject.SetActive(false);
            CacheScene(view);
            _sceneLoader.RegisterScene(view.name);

            if (AsyncLoadUnderway())
            {
                UpdateAsyncLoadWith(view);
            }
            else if (NoScenesOnStack() && CanBeRoot(view))
            {
                // The root expectation is met, so it is cleared before the push.
                _sceneLoader.ExpectedRootScene = string.Empty;
                FinishPush(new SceneState(view, view.gameObject.name));
            }
            else if (_sceneStack.Count > 0 && _scenesExpectedOnStack.Has(view.name))
            {
                SceneState newState = new SceneState(view, view.name);
                SceneState currentState = Peek();
                // The current top stays interactable when the new view is non-blocking, so the
                // view underneath still takes input.
                DeActivateState(currentState, newState.IsNonBlocking);
                FinishPush(newState);
            }
        }

        private bool AsyncLoadUnderway()
        {
            return _waitingForRegistration != null &&
                   _waitingForRegistration.Count > 0;
        }

        /// <summary>
        /// Example: a root "Map" with preload ["Shop"] waits on {Map, Shop}. Whichever registers
        /// last triggers the push of Map's cached state. The root was in the waiting set and every
        /// registering view is cached first, so the lookup finds it.
        /// </summary>
        private void UpdateAsyncLoadWith(BasicView view)
        {
            _waitingForRegistration.Remove(view.name);
            
            if (!AsyncLoadUnderway())
            {
                SceneState rootState = _sceneCache.Get(_sceneLoader.ExpectedRootScene).Value;
                _sceneLoader.ExpectedRootScene = string.Empty;
                FinishPush(rootState);
            }
        }

        private bool NoScenesOnStack()
        {
            return _sceneStack.Count == 0;
        }

        private bool CanBeRoot(BasicView view)
        {
            return string.IsNullOrEmpty(_sceneLoader.ExpectedRootScene) ||
                _sceneLoader.ExpectedRootScene == view.name;
        }

        /// <summary>
        /// The top view is popped here, so the stack must not be empty, and onLoadComplete is
        /// queued to run when that view goes back on. The rest of the stack and the cache are
        /// cleared before loading. When the root's push empties the expected list, for example when
        /// topSceneAfterLoad equals rootScene, FinishPush re-pushes the lifted view.
        /// </summary>
        public AsyncLoadingState LoadAsyncUnderTopView
        (string rootScene, List<string> scenesToPreload, string topSceneAfterLoad,
         Action onLoadComplete, Action<float> onProgress, bool destroyPoppedViews = true)
        {
            // Built before anything registers, so views from this load go to UpdateAsyncLoadWith
            // and are not pushed directly.
            _waitingForRegistration = new HashSet<string>(scenesToPreload);
            _waitingForRegistration.Add(rootScene);

            CacheTopView(onLoadComplete);
            ClearCompleteStack(destroyPoppedViews);
            ExpectOnStack(topSceneAfterLoad);
            return _sceneLoader.LoadAsync(rootScene, scenesToPreload, onProgress);
        }

        public string CurrentlyLoadedScenes()
        {
            System.Text.StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Expected on view stack: {0}; ", _scenesExpectedOnStack);
            if (_sceneLoader.CurrentlyLoading == null)
            {
                sb.Append("currently not loading anything async.");
            }
            else
            {
                sb.AppendFormat("Async loaded: {0}; scenes activated: {1}",
                                _sceneLoader.CurrentlyLoadedScenesToString(),
                                _sceneLoader.CurrentlyLoading.FinishedLoading);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Refused with a warning while another push is in flight. The expectation is recorded
        /// first so FinishPush can find the parameter and callback, whether the push finishes right
        /// away or later in Register. For an uncached scene, IsPushing stays true until the loaded
        /// view registers.
        /// </summary>
        public void Push(string name, object param, Action onPushComplete = null)
        {
            if (IsPushing)
            {
                JPDebug.LogWarning("SceneLoadService", "Trying to push " + name + " while already pushing.");
                return;
            }

            IsPushing = true;
            ExpectOnStack(name, param, onPushComplete);
            if (_sceneCache.Has(name))
            {
                SceneState currentState = Peek();
                Option<SceneState> opt = _sceneCache.Get(name);
                if (opt.HasValue)
                {
                    if (currentState != null)
                    {
                        DeActivateState(currentState, opt.Value.IsNonBlocking);
                    }
                    FinishPush(opt.Value);
                }
                else
                {
                    IsPushing = false;
                    _scenesExpectedOnStack.PopSceneInfoFor(name);
                    throw new UIException("MenuStateService: couldn't load cached scene " + name);
                }
            }
            else if (!_sceneLoader.IsLoadingScene(name))
            {
                _sceneLoader.LoadScene(name);
            }
        }

        /// <summary>
        /// The state leaves the stack right away, which throws on an empty stack. Deactivation,
        /// optional destruction, activation of the new top and onHide all wait for the hide
        /// animation to call back.
        /// </summary>
        public void Pop(bool destroyPoppedView = false, Action onHide = null)
        {
            if (IsPopping)
            {
                JPDebug.LogWarning("SceneLoadService", "Yo dawg, trying to pop while popping.");
                return;
            }

            IsPopping = true;
            SceneState currentState =  _sceneStack.Pop();

            HideState(currentState, delegate
            {
                DoPop(currentState, destroyPoppedView);
                IsPopping = false;
                if (onHide != null)
                {
                    onHide();
                }
            });
        }

        public SceneState Peek()
        {
            return _sceneStack.Count <= 0 ? null : _sceneStack.Peek();
        }

        public SceneState ViewBelow()
        {
            if (_sceneStack.Count < 2)
            {
                return null;
            }

            // ToArray lists a Stack from the top down, so index 1 is the view directly below the
            // top.
            return _sceneStack.ToArray()[1];
        }

        /// <summary>
        /// With pushFirst, the top view is held above the new one. Once the push completes, it is
        /// pushed back and then popped by the queued callback, revealing the new view.
        /// onReplaceFinish runs after that pop. Without pushFirst, the current view hides first and
        /// the push follows; onReplaceFinish runs once that push completes.
        /// </summary>
        public void ReplaceTopWith
        (string name, object param, bool pushFirst = true,
         bool destroyPoppedView = false, Action onReplaceFinish = null)
        {
            if (pushFirst)
            {
                CacheTopView(() => Pop(destroyPoppedView, onReplaceFinish));
                // Clearing the flag lets the Push below through even if an earlier push has not
                // finished.
                IsPushing = false;
                Push(name, param);
            }
            else
            {
                PopThenPush(name, param, destroyPoppedView, onReplaceFinish);
            }
        }

        /// <summary>
        /// Walks the stack from the top down and returns the topmost state whose SceneName matches.
        /// </summary>
        public Option<BasicView> FindView(string sceneName)
        {
            foreach (SceneState state in _sceneStack)
            {
                if (state.SceneName == sceneName)
                {
                    return state.View;
                }
            }

            return Option.None;
        }

        private void ExpectOnStack(string name, object param = null, Action onPushFinish = null)
        {
            _scenesExpectedOnStack.Add(name, param, onPushFinish);
        }

        public string CurrentRootScene()
        {
            return _sceneLoader.CurrentRootScene;
        }

        private void SetupSceneContainer()
        {
            _sceneContainer = new GameObject(SCENE_CONTAINER);
            _sceneContainer.AddComponent<CanvasGroup>();
        }

        private void CacheTopView(Action onRePushTopView = null)
        {
            _cachedTopState = _sceneStack.Pop();
            // Taking it out of the registered views keeps ClearCompleteStack from destroying the
            // lifted view.
            _registeredViews.Remove(_cachedTopState.Name);
            _cachedTopState.View.ViewCanvas.sortingOrder = TRANSITION_LAYER_SORTING_ORDER;
            // A null callback is queued as well, so every lift still pairs with one dequeue.
            _onRePushTopView.Enqueue(onRePushTopView);
        }

        private void RePushCachedTopView(Action onPushComplete)
        {
            SceneState cachedTopState = _cachedTopState;
            _cachedTopState = null;
            // With delegate combination, the push's own callback runs first, then the queued one.
            onPushComplete = onPushComplete + _onRePushTopView.Dequeue();

            _sceneStack.Push(cachedTopState);
            _registeredViews[cachedTopState.Name] = cachedTopState.View.gameObject;
            // Example: when only the root is on the stack, the re-pushed view goes back to order 2
            // from the transition order.
            cachedTopState.View.ViewCanvas.sortingOrder = _sceneStack.Count;

            Callback(onPushComplete);
        }

        /// <summary>
        /// Every popped state is purged even when it was not active. When destroying, registered
        /// views that were not on the stack are destroyed too. The cache is emptied either way.
        /// </summary>
        private void ClearCompleteStack(bool destroyPoppedViews = true)
        {
            while (_sceneStack.Count > 0)
            {
                SceneState state = _sceneStack.Pop();
                PurgeState(state);
                if (destroyPoppedViews)
                {
                    UnityEngine.Object.Destroy(state.View.gameObject);
                }
            }

            if (destroyPoppedViews)
            {
                foreach (var keyValue in _registeredViews)
                {
                    UnityEngine.Object.Destroy(keyValue.Value);
                }
                _registeredViews.Clear();
            }

            _sceneCache.Cleanup();
        }

        /// <summary>
        /// The push starts only after the hide finishes. The popped view is destroyed and uncached
        /// after that push has begun.
        /// </summary>
        private void PopThenPush(string name, object param, bool destroyPoppedView = false, Action onPushComplete = null)
        {
            IsPopping = true;
            SceneState currentState = _sceneStack.Pop();

            HideState(currentState, delegate
            {
                DeActivateState(currentState);
                IsPopping = false;
                Push(name, param, onPushComplete);
                if (destroyPoppedView)
                {
                    UnityEngine.Object.Destroy(currentState.View.gameObject);
                    _sceneCache.Remove(currentState);
                }
            });
        }

        private void DoPop(SceneState currentState, bool destroyPoppedView)
        {
            DeActivateState(currentState);

            if (destroyPoppedView)
            {
                UnityEngine.Object.Destroy(currentState.View.gameObject);
                _sceneCache.Remove(currentState);
            }

            SceneState newState = Peek();
            if (newState != null)
            {
                ActivateState(newState);
            }
        }

        /// <summary>
        /// The sorting order equals the stack depth, so a third view gets 3 and draws above the two
        /// below it. A push nobody expected gets a fresh empty info. IsPushing is cleared before
        /// any callback runs, so a callback may push again. A view that still has pushes pending
        /// after it is shown but not activated.
        /// </summary>
        private void FinishPush(SceneState newState, Action onPushComplete = null)
        {
            _sceneStack.Push(newState);
            newState.View.ViewCanvas.sortingOrder = _sceneStack.Count;
            Option<SceneInfo> opt = _scenesExpectedOnStack.PopSceneInfoFor(newState.Name);
            SceneInfo info;
            if (!opt.TryGetValue(out info))
            {
                info = SceneInfo.Empty;
            }

            info.OnPushComplete += onPushComplete;
            ShowState(newState, info.Param);
            IsPushing = false;

            if (_scenesExpectedOnStack.IsEmpty)
            {
                if (_cachedTopState != null)
                {
                    RePushCachedTopView(info.OnPushComplete);
                }
                else
                {
                    ActivateState(newState);
                    Callback(info.OnPushComplete);
                }
            }
            else
            {
                Callback(info.OnPushComplete);
            }
        }

        private void Callback(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        private void ActivateState(SceneState menuState)
        {
            menuState.Active = true;
            menuState.View.ViewCanvasGroup.interactable = true;
            menuState.View.Activate();
        }

        /// <summary>
        /// Only an active state is touched; the interactable flag lets a non-blocking view on top
        /// leave this one usable.
        /// </summary>
        private void DeActivateState(SceneState menuState, bool interactable = false)
        {
            if (menuState.Active)
            {
                menuState.Active = false;
                menuState.View.ViewCanvasGroup.interactable = interactable;
                menuState.View.Deactivate();
            }
        }

        /// <summary>
        /// Unlike DeActivateState, this runs whether or not the state is active.
        /// </summary>
        private void PurgeState(SceneState menuState)
        {
            menuState.Active = false;
            menuState.View.ViewCanvasGroup.interactable = false;
            menuState.View.Deactivate();
        }

        private void ShowState(SceneState menuState, object param, Action onShow = null)
        {
            JPDebug.AddBreadcrumb("Showing scene: " + menuState.Name);
            menuState.View.Show(param, onShow);
        }

        private void HideState(SceneState menuState, Action onHide = null)
        {
            JPDebug.AddBreadcrumb("Hiding scene: " + menuState.Name);
            menuState.View.Hide(onHide);
        }

        /// <summary>
        /// The key is the GameObject name, used both for the registered views and for the cached
        /// state.
        /// </summary>
        private void CacheScene(BasicView view)
        {
            GameObject viewGO = view.gameObject;
            string key = viewGO.name;
            MoveViewToTopScene(viewGO);

            _registeredViews[key] = viewGO;

            _sceneCache.Add(new SceneState(view, key));
            view.transform.SetParent(_sceneContainer.transform);
        }

        /// <summary>
        /// Skipped when PlayingGameSceneOnly is set. Otherwise it unloads the scene named after the
        /// view, so each view's scene must share its GameObject's name.
        /// </summary>
        private void MoveViewToTopScene(GameObject viewGO)
        {
            if(!API.LifeCycle.PlayingGameSceneOnly)
            {
                // The first scene in the build list is the main game scene,
                // this is always where we want any Canvases.
                Scene mainScene = SceneManager.GetSceneAt(0);
                if (mainScene.IsValid())
                {
                    SceneManager.MoveGameObjectToScene(viewGO, mainScene);
                    SceneManager.UnloadScene(viewGO.name);
                }
            }
        }

        public void ClearCache()
        {
            _sceneCache.Cleanup();
        }
    }
}
