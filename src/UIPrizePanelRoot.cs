/*
 * Fills a prize panel's three holders from PrizePanelUIView's sorted rewards and flies them out as
 * one async action group. Setup hides every holder that has nothing to show and sets up and shows
 * the others. FlyResources queues a HUD update plus a fly action for each visible prize with a
 * positive amount, then plays the group. Every queued action reports to ReceiveCallback, and the
 * group's finish callback is the one passed to FlyResources.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace DorlaRia
{
	/*
	 * This class contains references to the holder objects for the soft
	 * currency list, the hard currency prize, and the medium currency prize,
	 * plus methods for transitioning their display and sending them to be
	 * animated.
	 */
	
	public class UIPrizePanelRoot : MonoBehaviour
	{
		public UIResourceList SoftCurrencyPrizes;
		public UIResourceContainer HardCurrencyPrize;
		public UIResourceContainer MediumCurrencyPrize;

		private void OnValidate()
		{
			JPDebug.ValidatePropertyAsserted(this, SoftCurrencyPrizes);
			JPDebug.ValidatePropertyAsserted(this, HardCurrencyPrize);
			JPDebug.ValidatePropertyAsserted(this, MediumCurrencyPrize);		
		}

		public void Setup(List<Resource> softPrizes, 
			Resource hardPrize, Resource medPrize,
			Dictionary<ResourceType, Resource> bonusByType)
		{
			// An empty list is treated like null, so the soft list is hidden instead of being set
			// up with nothing.
			if (softPrizes == null || softPrizes.Count < 1)
			{
				SoftCurrencyPrizes.gameObject.SetActive(false); 
			}
			else
			{
				SoftCurrencyPrizes.Setup(softPrizes, bonusByType);
				SoftCurrencyPrizes.gameObject.SetActive(true);
			}
			if (hardPrize == null)
			{
				HardCurrencyPrize.gameObject.SetActive(false); 
			}
			else
			{
				HardCurrencyPrize.Setup(hardPrize);
				HardCurrencyPrize.gameObject.SetActive(true);
			}
			if (medPrize == null)
			{
				MediumCurrencyPrize.gameObject.SetActive(false);
			}
			else
			{
				MediumCurrencyPrize.Setup(medPrize);
				MediumCurrencyPrize.gameObject.SetActive(true);
			}
		}

		public void FlyResources(Action onFinished, Transform viewTransform, Transform targetTransform)
		{
			AsyncActionGroup actionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
			actionGroup.Init(onFinished);
			// The HUD update reports through ReceiveCallback, in the same way as each fly action.
			actionGroup.Add(() => API.UIUpdates.UpdateMapHUD(true, actionGroup.ReceiveCallback));
			AnimateSoftCurrencies(viewTransform, actionGroup);
			AnimateMediumCurrencies(viewTransform, targetTransform, actionGroup);
			AnimateHardCurrencies(viewTransform, actionGroup);
			actionGroup.Play();
		}

		private void AnimateSoftCurrencies(Transform viewTransform, AsyncActionGroup actionGroup)
		{
			foreach (UIResourceContainer container in SoftCurrencyPrizes.Containers)
			{
				// Only containers active in the hierarchy are flown, so entries the list left
				// hidden are skipped.
				if (container.gameObject.activeInHierarchy)
				{
					AnimateCurrencies(container.Resource, container.ResourceIcon.transform.position, 
								viewTransform, actionGroup);
				}
			}
		}

		private void AnimateMediumCurrencies(Transform viewTransform, 
						Transform targetTransform, AsyncActionGroup actionGroup)
		{
			// The mid prize flies only when it is visible, a target transform exists and its
			// amount is positive. Without a factory target it is skipped entirely, including its
			// sound.
			if (MediumCurrencyPrize.gameObject.activeInHierarchy
					&& targetTransform != null
					&& MediumCurrencyPrize.Resource != null
					&& MediumCurrencyPrize.Resource.amount > 0)
			{
				actionGroup.Add(() => 
							API.Animation.FlyResource(MediumCurrencyPrize.Resource, 
								MediumCurrencyPrize.ResourceIcon.transform.position, 
								targetTransform.position, viewTransform, actionGroup.ReceiveCallback));
				// The earn sound is queued as its own action, which reports back straight after
				// playing.
				actionGroup.Add(() =>
				{
					ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_EARN_HONEYCOMB, 1, 0);
					actionGroup.ReceiveCallback();
				});
			}
		}

		private void AnimateHardCurrencies(Transform viewTransform, AsyncActionGroup actionGroup)
		{
			if (HardCurrencyPrize.gameObject.activeInHierarchy)
			{
				AnimateCurrencies(HardCurrencyPrize.Resource, 
							HardCurrencyPrize.ResourceIcon.transform.position, 
							viewTransform, 
							actionGroup);
			}
		}

		private void AnimateCurrencies(Resource resource, Vector3 position, 
						Transform parent, AsyncActionGroup actionGroup)
		{
			// A null or zero-amount resource queues nothing for the group.
			if (resource != null && resource.amount > 0)
			{
				actionGroup.Add(() => API.Animation.FlyResourceFrom(resource, position, parent, actionGroup.ReceiveCallback));
			}
		}
	}
}
