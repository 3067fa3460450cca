/*
 * Base MonoBehaviour for a UI view that lives in its own scene. In Awake it keeps its camera or
 * destroys it, and registers with ISceneLoadService. That service then drives Show/Hide and
 * Activate/Deactivate. Show and Hide toggle the GameObject and raise callbacks and events.
 * Activate and Deactivate add and remove the view from the meta tutorial service.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorlaRia
{
    public class BasicView : MonoBehaviour
    {
        public Camera ViewCamera;
        public Canvas ViewCanvas;
        public CanvasGroup ViewCanvasGroup;

        /// <summary>
        /// Set by OnCloseButton, cleared by Show; it stops one shown view from being popped twice.
        /// </summary>
        protected bool _popped;
        public bool IsBlocking;
        public bool OnTopSortingLayer;

        public ISceneLoadService MSService { get; private set; }

        public bool IsShown { get; protected set; }

        public bool IsActive { get; protected set; }

        public event Action OnViewShow = delegate { };
        public event Action OnViewHide = delegate { };
        public event Action OnViewActive = delegate { };

        protected virtual void OnValidate()
        {
            if (!Application.isPlaying)
            {
                AssertSceneName();
            }
        }

        protected void AssertSceneName()
        {
            string sceneName = SceneManager.GetActiveScene().name;
        }

        protected virtual void Awake()
        {
            // A second scene's camera is destroyed when another main camera exists. The first
            // view's camera is moved under the persistent object, if found.
            if (Camera.main != null && Camera.main != ViewCamera)
            {
                Destroy(ViewCamera.gameObject);
            }
            else
            {
                GameObject monoGo = GameObject.Find("PersistentMonoBehaviours");
                if (monoGo != null)
                {
                    ViewCamera.gameObject.transform.SetParent(monoGo.transform);
                }
            }

            // Set before registering so the scene load service sees the view's configured blocking
            // state.
            ViewCanvasGroup.blocksRaycasts = IsBlocking;
            ViewCanvasGroup.interactable = true;

            MSService = ServiceLocator.Get<ISceneLoadService>();
            MSService.Register(this);
        }

        public virtual void Show(System.Object param, Action onShow)
        {
            _popped = false;
            IsShown = true;
            gameObject.SetActive(true);

            // Copies the sorting layer of the view below, so this view renders on that same layer.
            if (OnTopSortingLayer)
            {
                SceneState viewBelow = ServiceLocator.Get<ISceneLoadService>().ViewBelow();
                if (viewBelow != null)
                {
                    int viewBelowSortingLayerID = viewBelow.View.ViewCanvas.sortingLayerID;
                    ViewCanvas.sortingLayerID = viewBelowSortingLayerID;
                }
            }

            if (onShow != null)
            {
                onShow();
            }

            OnViewShow();
        }

        public virtual void Activate()
        {
            // Guard keeps repeated Activate calls from raising OnViewActive or registering with
            // the tutorial service twice.
            if (IsActive)
            {
                return;
            }

            IsActive = true;

            OnViewActive();

            ServiceLocator.Get<IMetaTutorialService>().Register(this);
        }

        public virtual void Deactivate()
        {
            ServiceLocator.Get<IMetaTutorialService>().Unregister(this);

            IsActive = false;
        }

        public virtual void Purge()
        {
        }

        public virtual void Hide(Action onHide)
        {
            IsShown = false;

            gameObject.SetActive(false);

            if (onHide != null)
            {
                onHide();
            }

            OnViewHide();
        }

        /// <summary>
        /// Plays the quit sound and pops this view only once per Show.
        /// </summary>
        public virtual void OnCloseButton()
        {
            if (!_popped)
            {
                _popped = true;
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                MSService.Pop();
            }
        }
    }
}
