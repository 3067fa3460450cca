/*
 * Controls the start screen. It removes the background image unless the scene loader flags that
 * the start screen should load, and it keeps the play button hidden except while the view is
 * active. Activate also records a funnel step and asks the social identity service for a silent
 * sign-in. The play button hands off to the lifecycle API.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace DorlaRia
{
    public class InitialUIView : AnimatedView
    {
        public GameObject ButtonContainer;
        public GameObject BgImageContainer;

        protected override void OnValidate ()
        {
            base.OnValidate ();
        }

        public void OnMapButtonPressed ()
        {
            // Taps are ignored while the view is inactive. Hiding the container right away stops a
            // second tap from starting play twice.
            if (this.IsActive) {
                ButtonContainer.gameObject.SetActive(false);

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_PLAY);

                ServiceLocator.Get<ITrackingService>().TrackFunnel(FunnelStep.l000_start_tap);

                API.LifeCycle.TryAutoPlayFirstLevelOrShowMap();
            }
        }

        public override void Show(object param, System.Action onShow)
        {
            this.DestroyStartScreenIfNeeded();
            base.Show(param, onShow);
            ButtonContainer.gameObject.SetActive(false);
        }

        private void DestroyStartScreenIfNeeded()
        {
            if (!ServiceLocator.Get<ISceneLoadService>().ShouldLoadStartScreen)
            {
                DestroyStartScreen();
            }
            else
            {
                // The flag is consumed here, so the next Show destroys the background image.
                ServiceLocator.Get<ISceneLoadService>().ShouldLoadStartScreen = false;
            }
        }

        public override void Activate ()
        {
            base.Activate();
            ButtonContainer.gameObject.SetActive(true);
            ServiceLocator.Get<ITrackingService>().TrackFunnel(FunnelStep.l000_load100);

            // ask user for sbs automatic login
            ServiceLocator.Get<ISocialdentityService>().SilentResignIn();
        }

        public void DestroyStartScreen()
        {
            if (BgImageContainer != null) {
                GameObject.Destroy (BgImageContainer);
            }
        }

        public override void Deactivate ()
        {
            base.Deactivate ();
            ButtonContainer.gameObject.SetActive(false);
        }
    }
}
