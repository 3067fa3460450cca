using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class PauseUIView : AnimatedView
    {
        public Button quit;
        public Image MinusHeart;

        public TextMeshProUGUI title;

        public GameObject FlyingHeartDestination;

        public UIAudioSettings AudioSettings;
        public UIVisualSettings VisualSettings;


        protected override void OnValidate()
        {
            base.OnValidate();
#if UNITY_EDITOR
            if (quit != null)
            {
                quit.SetTag("button_quit");
            }
#endif
        }
        
        public override void Activate()
        {
            if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
            {
                ServiceLocator.Get<ILevelPlayService>().PauseGame();
            }

            SetButtons();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            title.text = JPLocalization.uiPausePopupTitle;

            base.Activate();
        }

        private void SetButtons()
        {
            AudioSettings.SetButtons();
            VisualSettings.SetButtons();

            int currentMoveCount = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats().MovesStarted;
            bool hasUnlimitedLives = ServiceLocator.Get<IPlayerStateService>().HasUnlimitedLives();
            MinusHeart.gameObject.SetActive(!hasUnlimitedLives && currentMoveCount > 0);
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            ServiceLocator.Get<ISettingsService>().SaveIfChanged();

            base.Hide(onHide);
        }

        public override void Deactivate()
        {
            ServiceLocator.Get<ILevelPlayService>().UnPauseGame(0.5f);
            base.Deactivate();
        }
        
        public void OnMapButtonPressed()
        {
            if (!_popped && !API.LifeCycle.PlayingGameSceneOnly)
            {
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                _popped = true;

                int currentMoveCount = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats().MovesStarted;

                if (currentMoveCount > 0)
                {
                    AnimateFlyingHeartAndContinue();
                }
                else
                {
                    QuitToMap();
                }
            }
        }

        private void QuitToMap()
        {
            ServiceLocator.Get<ISceneLoadService>().Pop(false, () =>
            {
                API.GamePlay.QuitLevel();
                API.LifeCycle.LoadMetaGame((error) =>
                {
                    API.Worlds.ShowWorldInitErrorPopup(error);
                });
            });
        }

        void AnimateFlyingHeartAndContinue()
        {
            var group = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup ();
            group.Init (QuitToMap);
            group.Add (() =>
            {
                API.Animation.FlyResource(
                    new Resource(ResourceType.Lives, 1),
                    quit.transform.position,
                    FlyingHeartDestination.transform.position,
                    MinusHeart.transform,
                    group.ReceiveCallback
                );
            });
            group.Play();
        }
    }
}
