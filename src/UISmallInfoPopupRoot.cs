/*
 * Holds the settings for a small info popup and displays them: a title, a body, up to two buttons
 * with callbacks, an optional slime graphic and a canvas sorting layer. Setup copies a
 * SmallInfoPopupConfig into the view and activates the popup. It then uses the shared coroutine
 * runner to move the canvas to the "TopScreens" or "Screens" layer at the end of the frame. Only
 * the first button tap after each Setup is acted on; the popup either pops through the scene load
 * service, handing it the callback, or runs the callback directly and then accepts taps again.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class SmallInfoPopupConfig
    {
        public readonly string Title;
        public readonly string Body;
        
        /// <summary>
        /// Both label keys default to empty, so the single-button constructor leaves the second
        /// button hidden.
        /// </summary>
        public readonly string FirstButtonLocaKey = string.Empty;
        public readonly Action OnFirstButtonTap;
        
        public readonly string SecondButtonLocaKey = string.Empty;
        public readonly Action OnSecondButtonTap;
        
        public readonly MetaStateTrackingData MetaStateTrackingData;

        public readonly bool ShowSlime;
        /// <summary>
        /// These two fields are not readonly and have no constructor parameter, so they can only be
        /// changed after construction. PopBeforeCallback defaults to true.
        /// </summary>
        public bool ShowOnTopLayer;
        public bool PopBeforeCallback = true;

        public SmallInfoPopupConfig(string title, string body, string buttonLabel, Action onButtonTap, MetaStateTrackingData metaStateTrackingData, bool showSlime = true)
        {
            Title = title;
            Body = body;
            FirstButtonLocaKey = buttonLabel;
            OnFirstButtonTap = onButtonTap;
            MetaStateTrackingData = metaStateTrackingData;
            ShowSlime = showSlime;
        }
        
        public SmallInfoPopupConfig(string title, string body, string firstButtonLabel, Action onFirstButtonTap, string secondButtonLabel, Action onSecondButtonTap, MetaStateTrackingData metaStateTrackingData, bool showSlime = true)
        : this (title, body, firstButtonLabel, onFirstButtonTap, metaStateTrackingData, showSlime)
        {
            SecondButtonLocaKey = secondButtonLabel;
            OnSecondButtonTap = onSecondButtonTap;
        }
    }

    public class UISmallInfoPopupRoot : MonoBehaviour
    {
        // ---------------------------------------------------------------
        // Inspector
        // ---------------------------------------------------------------
                
        [SerializeField]
        private GameObject _smallInfoPopup;
        
        [SerializeField]
        private Canvas _smallInfoPopupCanvas;
        
        [SerializeField]
        private GameObject _slimeObject;

        [SerializeField]
        private TextMeshProUGUI _title;
        
        [SerializeField]
        private TextMeshProUGUI _body;
        
        [SerializeField]
        private Button _firstButton;
        
        [SerializeField]
        private LocalizedText _firstButtonLoca;
        
        [SerializeField]
        private Button _secondButton;
        
        [SerializeField]
        private LocalizedText _secondButtonLoca;

        
        // ---------------------------------------------------------------
        // Private
        // ---------------------------------------------------------------
        
        private Action _onFirstButtonTap;
        private Action _onSecondButtonTap;

        /// <summary>
        /// Cleared in SetupButtons and set by the first tap, so any further tap is ignored until it
        /// is cleared again.
        /// </summary>
        private bool _buttonTapped;

        private bool _popBeforeCallback;

        private void OnValidate()
        {
        }

        public void Setup(SmallInfoPopupConfig config)
        {
            _title.text = config.Title;
            _body.text = config.Body;
            
            SetupButtons(config);
            _slimeObject.SetActive(config.ShowSlime);
            _smallInfoPopup.SetActive(true);

            _popBeforeCallback = config.PopBeforeCallback;
            
            SimpleCoroutineRunner coroutineRunner = MonoSingletons.Get<SimpleCoroutineRunner>();
            if (coroutineRunner != null)
            {
                // Without the runner, the canvas keeps its previous sorting layer and an error is
                // logged.
                coroutineRunner.StartCoroutine(SetCanvasLayer(config.ShowOnTopLayer ? "TopScreens" : "Screens"));
            }
            else
            {
                JPDebug.LogError("UISmallInfoPopupRoot", "Coroutine runner not found! Could not set canvas layer.");
            }
        }

        private IEnumerator SetCanvasLayer(string layerName)
        {
            // The layer name is applied only at the end of the current frame, so during the frame
            // in which Setup runs, the canvas keeps its earlier layer.
            yield return new WaitForEndOfFrame();
           _smallInfoPopupCanvas.sortingLayerName = layerName;
           yield return null;
        }

        private void SetupButtons(SmallInfoPopupConfig config)
        {
            // A button shows only when its loca key is non-empty, but its LocalizedText key is set
            // either way.
            _firstButton.gameObject.SetActive(!string.IsNullOrEmpty(config.FirstButtonLocaKey));
            _firstButtonLoca.CurrentLocaKey = config.FirstButtonLocaKey;
            _onFirstButtonTap = config.OnFirstButtonTap;
            
            _secondButton.gameObject.SetActive(!string.IsNullOrEmpty(config.SecondButtonLocaKey));
            _secondButtonLoca.CurrentLocaKey = config.SecondButtonLocaKey;
            _onSecondButtonTap = config.OnSecondButtonTap;
            
            _buttonTapped = false;
        }

        public void OnFirstButtonTap()
        {
            if (!_buttonTapped)
            {
                _buttonTapped = true;
                PopAndCallback(_onFirstButtonTap);
            }
        }
        
        public void OnSecondButtonTap()
        {
            if (!_buttonTapped)
            {
                _buttonTapped = true;
                PopAndCallback(_onSecondButtonTap);
            }
        }

        private void PopAndCallback(Action callback)
        {
            // When popping first, the callback goes to the scene load service's Pop and
            // _buttonTapped stays set. Otherwise the callback runs here and taps are accepted
            // again; a null callback does nothing and leaves taps blocked until the next Setup.
            if (_popBeforeCallback)
            {
                ServiceLocator.Get<ISceneLoadService>().Pop(false, callback);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                    _buttonTapped = false;
                }
            }
        }
    }
}
