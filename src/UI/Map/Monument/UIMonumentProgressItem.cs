/*
 * Shows progress toward one resource amount. Setup copies the target, sets its currency sprite and
 * tints the fill, the honey image and three particle systems with the resource color.
 * ScheduleRefresh refreshes at once while active and enabled; otherwise it stores the flags for
 * OnEnable to apply later.
 */
using DG.Tweening;

using DorlaRia;
using DorlaRia.API;

using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia.UI.Map.Monument
{
	public class UIMonumentProgressItem : MonoBehaviour
	{
		Resource _targetResource;

		public Image              FillImage;
		public Image              HoneyImage;
		public Image              CurrencyImage;
		public ParticleSystem     Floating;
		public ParticleSystem     Stars;
		public ParticleSystem     Shake;
		public Animator           Animator;

		bool _shouldRefresh;
		bool _animated;
		bool _finishedAll;

		void OnValidate()
		{
		}

		public void Setup (Resource resource)
		{
			_targetResource = new Resource(resource);
			CurrencyImage.sprite = ResourceLocator.GetSpriteForResource(_targetResource.type, true);

			Color color = SoftCurrency.ColorForType(_targetResource.type);

			FillImage.color = color;
			HoneyImage.color = color;

			Floating.startColor = color;
			Stars.startColor = color;
			Shake.startColor = color;

		}

		void OnEnable ()
		{
			// _shouldRefresh is never cleared, so every later enable refreshes again with the last
			// stored flags.
			if (_shouldRefresh)
				Refresh(_finishedAll, _animated);
		}

		public void ScheduleRefresh (bool finishedAll, bool animated)
		{
			// The Unity-overloaded this check makes a destroyed component store the flags instead
			// of refreshing.
			if (this && isActiveAndEnabled)
			{
				Refresh(finishedAll, animated);
			}
			else
			{
				_finishedAll = finishedAll;
				_animated = animated;
				_shouldRefresh = true;
			}
		}

		void Refresh (bool finishedAll, bool animated)
		{
			var amount = ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(_targetResource.type);
			// The target is floored at 1 so the division never divides by zero. For example,
			// holding 30 of 50 tweens the fill to 0.6 over half a second, and holding 50 or more
			// counts as full.
			var max = Mathf.Max(_targetResource.amount, 1);
			float currentTarget = (float)amount / (float)max;
			var full = amount >= max;

			FillImage.DOFillAmount(currentTarget, 0.5f);

			if (Animator)
			{
				// "full" fires when this resource alone is reached but the whole price is not, and
				// "finished" fires once the whole price is affordable.
				if (full && finishedAll == false)
				{
					Animator.SetTrigger("full");
				}
				else if(finishedAll)
				{
					Animator.SetTrigger("finished");
				}
			}
		}
	}
}
