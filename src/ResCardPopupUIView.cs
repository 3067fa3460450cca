/*
 * Shows a resource card popup for a map node and trades resources for the card through the shop.
 * While the node's cooldown is still running, Show starts a scheduled countdown that updates the
 * time label. Once time runs out, the countdown cancels itself and sets the root up again; Hide
 * also cancels it. A successful buy animates the resources and then pops the popup and refreshes
 * the map view, while a failed one opens the shop. The inherited _popped flag guards every button
 * path against repeats.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class ResCardPopupUIView : AnimatedView
    {
        public UIResCardPopupRoot ResCardPopupRoot;

        private ResourcesPopupConfig _config;
        private int _scheduledUpdateID;

        public override void Show(object param, Action onShow)
        {
            if (param != null)
            {
                 _config = (ResourcesPopupConfig)param;
                // CanBuyCard is checked only here; the ID kept from the scheduler is what both
                // Hide and UpdateTimeCounter cancel.
                var isCoolDownOver = _config.CanBuyCard();
                if(!isCoolDownOver)
                {
                    _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(UpdateTimeCounter,1,true);
                    // Called once directly so the label is filled before the first scheduled tick.
                    UpdateTimeCounter();
                }
            }

            base.Show(param, onShow);
        }

        public override void Activate()
        {
            base.Activate();

            ResCardPopupRoot.Setup(_config);

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            _popped = false;
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            // The scheduler may no longer be registered, in which case the countdown is not
            // cancelled.
            if (ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
            }
            base.Hide(onHide);
        }


        private void UpdateTimeCounter()
        {
            // Remaining time is rounded to the nearest whole number, so a value below 0.5 already
            // counts as finished.
            int remainingTime = Mathf.RoundToInt( _config.Node.TimeUntilCanBuyCard());
            if (remainingTime > 0)
            {
                ResCardPopupRoot.UpdateTimeLabel(remainingTime);
            }
            else
            {
                // Once the cooldown ends, the popup is set up again to show the buy state; the
                // timer is stopped here.
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
                ResCardPopupRoot.Setup(_config);
                _popped = false;
            }
        }

        // Start Cheat Method
        public void OnCheatButtonPressed()
        {
            if (!_popped)
            {
                _popped = true;

                TransactionResult result = API.Shop.CheatTradeResources(_config.Node);
                Debug.LogFormat("Transaction result: {0}", result);

                ServiceLocator.Get<ISceneLoadService>().Pop(false, null);
            }
        }

        // End Cheat Method

        public void OnBuyButtonPressed()
        {
            if (!_popped)
            {
                _popped = true;

                TransactionResult result = API.Shop.TradeResources(_config.Node);
                if (result == TransactionResult.Success)
                {
                    ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_BUY_RESCARD);
                    AnimateResourcesThenPop();
                }
                else
                {
                    // _popped must be cleared before GoToShop, which returns early while it is
                    // set; GoToShop then sets it again.
                    _popped = false;

                    GoToShop();
                }
            }
        }

        private void TrackPopupClose()
        {
            var service = ServiceLocator.Get<ITrackingService>();
            var uniquePathID = new NodePath(_config.Node.BranchName, _config.Node.Index);
            
            service.TrackMetaState (
                new MetaStateTrackingData (
                    uniquePathID.ToId(),
                    "card",
                    "active",
                    "close"
                )
            );
        }

        private void AnimateResourcesThenPop()
        {
            // PopAndUpdateMap runs only through the callback handed to the root's
            // AnimateResources.
            ResCardPopupRoot.AnimateResources(() => { PopAndUpdateMap(); }, transform);
        }

        private void PopAndUpdateMap()
        {
            var sceneLoadService = ServiceLocator.Get<ISceneLoadService>();
            Action callback = () =>
            {
                var mapService = ServiceLocator.Get<IMapService>();
                mapService.RefreshView();
            };

            // Refreshing the map is left to the Pop callback.
            sceneLoadService.Pop(false, callback);
        }

        public override void OnCloseButton()
        {
            // Close tracking is skipped once a buy, cheat or shop path has already set _popped.
            if(!_popped)
            {
                TrackPopupClose();
            }
            base.OnCloseButton();
        }

        public void GoToShop()
        {
            if (!_popped)
            {
                _popped = true;
                var trackingData = new BuyHardCurrencyFlowTrackingData(SceneState.ResCardPopup);
                API.Shop.ShowShop(trackingData);
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
            }
        }
    }
}
