/*
 * Level-lost popup view: Show waits 0.1 seconds through the scheduler, then clears the level,
 * shows the root with won = false, runs the base show and plays the slide-in sound. Activate hands
 * root activation to the scheduler with a 0.2 second delay.
 */
using System;

namespace DorlaRia
{
    public class LevelRetryUIView : AnimatedView
    {
        public LevelRetryUIRoot LevelRetryRoot;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, Action onShow)
        {
            ServiceLocator.Get<IScheduler>().ScheduleAction(() =>
                                                            {
                                                                ShowAfterFrame(param, onShow);
                                                            },
                                                            0.1f,
                                                            false, null);
        }

        public override void Activate()
        {
            ServiceLocator.Get<IScheduler>().ScheduleAction(LevelRetryRoot.Activate, 0.2f, false, null);

            base.Activate();
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1F, AudioConfig.UI_SLIDE_DELAY, false);
            // The lives and coins HUD is unregistered before the base hide turns the GameObject
            // off.
            LevelRetryRoot.UnregisterLivesAndCoinsHUD();
            base.Hide(onHide);
        }

        private void ShowAfterFrame(object param, Action onShow)
        {
            API.GamePlay.CleanupAfterLevel();

            LevelRetryRoot.Show(false);

            base.Show(param, onShow);

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1F, 0F, false);
        }
    }
}
