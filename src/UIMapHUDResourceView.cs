using System;
using UnityEngine;
using UnityEngine.UI;
using DorlaRia.API;

namespace DorlaRia
{
    public class UIMapHUDResourceView : MonoBehaviour
    {
        public const float MIN_UPDATE_DURATION = 1.0f;
        public const float MAX_UPDATE_DURATION = 1.5f;

        public UIResourceContainer ResourceContainer;
        public ResourceType ResourceType;

        private ResourceType _typeInWorld;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (ResourceContainer == null)
            {
                ResourceContainer = GetComponent<UIResourceContainer>();
            }
#endif
        }

        private void OnEnable()
        {
            _typeInWorld = SoftCurrency.ResourceTypeInCurrentWorld(ResourceType);
        }

        public void UpdateUI(bool showPastState, bool shouldAnimate, Action onUpdateFinished)
        {
            if (!(ResourceContainer.gameObject.activeSelf))
            {
                Callback(onUpdateFinished);
                return;
            }

            int pastAmount, currentAmount;
            GetResourceAmounts(out pastAmount, out currentAmount);
            
            if (showPastState)
            {
                ResourceContainer.Setup(new Resource(_typeInWorld, pastAmount));
                Callback(onUpdateFinished);
            }
            else if (shouldAnimate)
            {
                ResourceContainer.Setup(new Resource(_typeInWorld, pastAmount));
                var updateDuration = Math.Abs(currentAmount - pastAmount) * 0.001f;
                ResourceContainer.TweenTo(currentAmount, Mathf.Clamp(updateDuration, MIN_UPDATE_DURATION, MAX_UPDATE_DURATION), onUpdateFinished);
            }
            else
            {
                ResourceContainer.Setup(new Resource(_typeInWorld, currentAmount));
                Callback(onUpdateFinished);
            }
        }

        private void Callback(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        private void GetResourceAmounts(out int pastAmount, out int currentAmount)
        {
            var playerService = ServiceLocator.Get<IPlayerStateService>();
            currentAmount = playerService.GetCurrentResourceAmount(_typeInWorld);
            var deltaAmount = playerService.GetCurrentResourceAmountDelta(_typeInWorld);

            JPDebug.Assert(currentAmount >= deltaAmount, string.Format("UIMapHUDResourceView: Invalid resource quantity: {0} curr: {1}, delta: {2}", _typeInWorld.ToString(), currentAmount, deltaAmount));
            
            pastAmount = currentAmount - deltaAmount;
        }
    }
}
