/*
 * Pre-game popup view that hands a PreGameUIConfig to StartLevelRoot and plays slide sounds as it
 * opens and hides. Activate and Deactivate enable and disable the start button around the base
 * transitions. Closing ends the level for services. It then loads the meta game when the root
 * scene is the game scene, or calls MSService.Pop otherwise.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public class PreGameUIView : AnimatedView, IJellyBeeTutorial
    {
        // ---------------------------------------------------------------
        // Sub components
        // ---------------------------------------------------------------
        
        public UIStartLevelRoot StartLevelRoot;
        
        // ---------------------------------------------------------------
        // Overrides
        // ---------------------------------------------------------------
        protected override void OnValidate()
        {
            base.OnValidate();
        }

        // ---------------------------------------------------------------
        // ICloseable
        // ---------------------------------------------------------------

        public override void OnCloseButton()
        {
            // _popped makes the close path run once; repeat taps return here before any sound or
            // scene change.
            if (_popped)
            {
                return;
            }

            _popped = true;

            Resources.UnloadUnusedAssets();
            
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

            API.GamePlay.EndLevelForServices();

            if (ServiceLocator.Get<ISceneLoadService>().CurrentRootScene() == SceneState.GameScene)
            {
                API.LifeCycle.LoadMetaGame(error =>
                {
                    API.Worlds.ShowWorldInitErrorPopup(error, -1);
                });
            }
            else
            {
                MSService.Pop(false);
            }
        }

        // ---------------------------------------------------------------
        // IView
        // ---------------------------------------------------------------
        
        public override void Show(object param, Action onShow)
        {
            // A null param keeps whatever StartLevelRoot was set up with before. Any other value
            // must be a PreGameUIConfig, or the cast throws InvalidCastException.
            if (param != null)
            {
                var config = (PreGameUIConfig) param;
                StartLevelRoot.SetupView(config);
                
            }

            base.Show(param, onShow);
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            base.Hide(onHide);
        }

        public override void Activate()
        {
            // Returning early when already active keeps the slide-in sound and the button enable
            // from repeating.
            if (IsActive)
            {
                return;
            }

            base.Activate();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            StartLevelRoot.ToggleButton(true);
        }

        public override void Deactivate()
        {
            // The start button is disabled before the base deactivation runs.
            StartLevelRoot.ToggleButton(false);
            
            base.Deactivate();
        }

        public void SetupTutorial(MetaTutorialStepConfig stepConfig)
        {
            StartLevelRoot.SetupTutorial(stepConfig);
        }
    }
}
