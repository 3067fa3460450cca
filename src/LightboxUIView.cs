/*
 * Shows a tutorial lightbox step. Show stores the step config passed as its parameter, and
 * Activate asks the tutorial service for a spotlight target for that config. When a target is
 * found, touch input is restricted to the target's rect, map camera user movement is turned off,
 * and the lightbox root is shown and set up. When no target is found, the scene is popped and the
 * current tutorial sequence is completed. Hide lifts the touch restriction before the base hide
 * runs.
 */
using UnityEngine;

namespace DorlaRia
{
    public class LightboxUIView : BasicView
    {
        public UILightboxRoot LightboxRoot;

        private MetaTutorialStepConfig _config;

        protected override void Awake()
        {
            base.Awake();
            ViewCanvasGroup.blocksRaycasts = true;
        }

        public override void Show(object param, System.Action onShow)
        {
            // A null parameter keeps the config from an earlier Show. A parameter of another type
            // sets the config to null through the as-cast.
            if (param != null)
            {
                _config = param as MetaTutorialStepConfig;
            }

            base.Show(param, onShow);

            // The root stays hidden until Activate has found a spotlight target.
            LightboxRoot.gameObject.SetActive(false);
        }

        public override void Hide(System.Action onHide)
        {
            var touch = MonoSingletons.Get<TouchController>(false);
                if (touch)
                {
                    touch.UnRestrict();
                }
            base.Hide(onHide);
        }

        public override void Deactivate()
        {
            LightboxRoot.gameObject.SetActive(false);
            base.Deactivate();
        }

        public override void Activate()
        {
            // Repeated Activate calls while active return here, so the lookup, sound and setup run
            // once per activation.
            if (IsActive)
            {
                return;
            }

            base.Activate();

            SpotlightConfig spotlightConfig;
            if (!ServiceLocator.Get<IMetaTutorialService>().TryFindSpotlightTarget(_config, out spotlightConfig))
            {
                ServiceLocator.Get<ISceneLoadService>().Pop(false,
                    () => { ServiceLocator.Get<IMetaTutorialService>().CompleteCurrentSequence(true); });
            }
            else
            {
                EnableControllers(spotlightConfig);
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f,
                    AudioConfig.UI_SLIDE_DELAY); 
                LightboxRoot.gameObject.SetActive(true);
                LightboxRoot.Setup(_config, spotlightConfig, null);
            }
        }

        private void EnableControllers(SpotlightConfig spotlightConfig)
        {
            JPDebug.Assert(spotlightConfig != null, "LightboxUIView: Couldn't find spotlight target.");
            
            var mapSceneCameraController = MonoSingletons.Get<MapCameraControl>(false);
            if (mapSceneCameraController)
            {
                mapSceneCameraController.DisableUserMovement = true;
            }

            var touch = MonoSingletons.Get<TouchController>(false);
            if (touch)
            {
                JPDebug.Assert(spotlightConfig.Rect != null, "LightboxUIView: Found target but w/ Rect == null.");

                touch.IsActive = true;
                touch.Restrict(spotlightConfig.Rect);
            }
        }
    }
}
