/*
 * Mirrors the info popup for the small variant, taking a SmallInfoPopupConfig and using a
 * serialized private root. Activate pauses level play only while a level is playing. Hide first
 * sends the config's tracking event when one was given, then unpauses under the same check.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public class SmallInfoPopupUIView : AnimatedView
    {
        /// <summary>
        /// The root is assigned in the inspector; Show calls Setup on it directly, so it must be
        /// set before any non-null Show.
        /// </summary>
        [SerializeField]
        private UISmallInfoPopupRoot _infoPopupRoot;

        private MetaStateTrackingData _metaStateTrackingData;

        public override void Show(object param, Action onShow)
        {
            if (param != null)
            {
                var config = (SmallInfoPopupConfig)param;
                _metaStateTrackingData = config.MetaStateTrackingData;
                _infoPopupRoot.Setup(config);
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
