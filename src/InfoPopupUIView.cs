/*
 * Shows an info popup configured by an InfoPopupConfig and pauses level play around it. Show keeps
 * the config's tracking data and sets up the root. Activate pauses only when a level is playing,
 * and Hide sends the stored tracking event if there is one, then unpauses under the same playing
 * check.
 */
using System;

namespace DorlaRia
{
    public class InfoPopupUIView : AnimatedView
    {
        public UIInfoPopupRoot InfoPopupRoot;

        private MetaStateTrackingData _metaStateTrackingData;

        public override void Show(object param, Action onShow)
        {
            if (param != null)
            {
                var config = (InfoPopupConfig)param;
                _metaStateTrackingData = config.MetaStateTrackingData;
                InfoPopupRoot.Setup(config);
            }

            base.Show(param, onShow);
        }

        public override void Activate()
        {
            if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                ServiceLocator.Get<ILevelPlayService>().PauseGame();
            }

            base.Activate();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);
        }

        public override void Hide(Action onHide)
        {
            // Tracking data stays from the last non-null Show, so a null parameter keeps the
            // earlier event.
            if (_metaStateTrackingData != null)
            {
                ServiceLocator.Get<ITrackingService>().TrackMetaState(_metaStateTrackingData);
            }

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                ServiceLocator.Get<ILevelPlayService>().UnPauseGame();
            }

            base.Hide(onHide);
        }
    }
}
