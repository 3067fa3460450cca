/*
 * Level-won popup that lists rewards and then flies them to the HUD. Show expects a
 * PrizePanelConfig and sorts its rewards into soft, hard and mid groups for the prize panel. The
 * mid group also looks up the nearest factory on the map as a fly target. A single button press
 * closes any active lightbox first. It then blocks input, animates the prizes and finally pops
 * this view and refreshes the meta game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class LevelResultUIView : AnimatedView, IJellyBeeTutorial
    {
        public LevelResultUIRoot LevelResultRoot;

        private bool _buttonPressed;
        private List<Resource> _soft;
        private Resource _hard;
        private Resource _mid;

        public UIPrizePanelRoot PrizePanelRoot;

        private Transform _factoryReference;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, Action onShow)
        {
            // Rewards are set up before the base show so the panel is filled when the Show
            // animation trigger fires.
            SetupPrizePanel(param);
            LevelResultRoot.Show(true);
            base.Show(param, onShow);
        }

        public void SetupTutorial(MetaTutorialStepConfig stepConfig)
        {
            LevelResultRoot.SetupTutorial(stepConfig);
        }

        public override void Activate()
        {
            // Root activation is delayed 0.2 seconds while this view activates at once.
            ServiceLocator.Get<IScheduler>().ScheduleAction(LevelResultRoot.Activate, 0.2F, false, null);
            base.Activate();
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1F, AudioConfig.UI_SLIDE_DELAY, false);
            base.Hide(onHide);
        }

        private void SetupPrizePanel(object param)
        {
            // A param that is not a PrizePanelConfig becomes null here.
            PrizePanelConfig prizePanelConfig = param as PrizePanelConfig;

            List<Resource> list = prizePanelConfig.Rewards;
            if (list == null)
            {
                Debug.LogError("PrizePanelUIView: invalid List<Resource> passed in.");
                return;
            }

            // An empty list shows the no-rewards label and still shows an empty prize panel.
            LevelResultRoot.ShowNoRewardsLabel(list.Count == 0);

            _soft = null;
            _hard = null;
            _mid = null;
            _factoryReference = null;

            // Hard and mid rewards keep only the last entry of their type. All other types are
            // added to _soft, which stays null when there are none.
            foreach (Resource reward in list)
            {
                Resource rewardCopy = new Resource(reward.type, reward.amount, reward.currencyIconName);
                switch (reward.type)
                {
                    case ResourceType.HardCurrency:
                        _hard = rewardCopy;
                        break;
                    case ResourceType.MidCurrency:
                        _mid = rewardCopy;
                        // Only a mid-currency reward needs a factory target. _factoryReference
                        // stays null if no factory or prefab is found.
                        FindFactory();
                        break;
                    default:
                        if (_soft == null)
                        {
                            _soft = new List<Resource>();
                        }
                        _soft.Add(reward);
                        break;
                }
            }

            PrizePanelRoot.gameObject.SetActive(true);
            PrizePanelRoot.Setup(_soft, _hard, _mid, prizePanelConfig.BonusRewardsByType);
        }

        public void OnButtonPressed()
        {
            // Presses are ignored after the first one and while only the game scene is playing.
            if (!_buttonPressed && !(API.LifeCycle.PlayingGameSceneOnly))
            {
                _buttonPressed = true;
                ServiceLocator.Get<ITrackingService>().TrackFunnelRewardsOK();

                Option<BasicView> lightbox = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.Lightbox);
                if (lightbox.HasValue && lightbox.Value.IsActive)
                {
                    // An active lightbox is popped first, and the reward flow continues in its
                    // completion callback.
                    ServiceLocator.Get<ISceneLoadService>().Pop(false, HandleButtonPressed);
                }
                else
                {
                    HandleButtonPressed();
                }
            }
        }

        void HandleButtonPressed()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1F, 0F, false);

            // Blocks UI interaction during the fly animation, which ends with this view being
            // popped.
            MonoSingletons.Get<UIInteractionBlocker>(true).Block();

            _buttonPressed = true;
            StartAnimatingPrizes();
        }

        private void StartAnimatingPrizes()
        {
            PrizePanelRoot.FlyResources(FinishAnimatingPrizes, transform, _factoryReference);
        }

        private void FinishAnimatingPrizes()
        {
            // close ourselves
            ServiceLocator.Get<ISceneLoadService>().Pop(true, delegate
            {
                API.UIUpdates.UpdateMetaGameScene(false, true);
            });
        }

        private void FindFactory()
        {
            IMapService mapService = ServiceLocator.Get<IMapService>();
            Option<NodeModel> maybeClosestFactory = mapService.TryGetClosestFactoryToNode(mapService.SelectedNode);
            if (maybeClosestFactory.HasValue)
            {
                NodeModel closestFactory = maybeClosestFactory.Value;
                Option<MapNodePrefabScript> maybeFactoryPrefab = MonoSingletons.Get<MapNodeMonitor>(true).Get(closestFactory.BranchName, closestFactory.Index);
                if (maybeFactoryPrefab.HasValue)
                {
                    _factoryReference = maybeFactoryPrefab.Value.transform;
                }
            }
        }
    }
}
