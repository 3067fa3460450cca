/*
 * Shows one progress item per resource in a monument's build price. Setup hides the panel when the
 * player holds no SoftCurrencyA. Otherwise it clears old items, clones ProgressItemPrefab once per
 * price entry and subscribes to inventory changes, and each change tells every item, with
 * animation, whether the whole price is affordable. OnDisable runs Cleanup, which unsubscribes and
 * destroys the items.
 */
using System.Collections.Generic;

using UnityEngine;

using DorlaRia;
using DorlaRia.API;

namespace DorlaRia.UI.Map.Monument
{
	public class UIMonumentProgress : MonoBehaviour
	{
		public UIMonumentProgressItemStars ProgressItemPrefab;

		MonumentNodeConfig _monumentConfig;
		List<UIMonumentProgressItemStars> _progressItems = new List<UIMonumentProgressItemStars>();

		void OnValidate()
		{

		}

		public void Setup (MonumentNodeConfig monumentConfig)
		{
			var ps = ServiceLocator.Get<IPlayerStateService>();

			if(!ps.HasEnoughResource(new Resource(ResourceType.SoftCurrencyA, 1)))
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);

			_monumentConfig = monumentConfig;

			var hasEnoughResources = ps.HasEnoughResources(_monumentConfig.BuildPrice);

			// The prefab shares a parent with its clones and stays hidden as a template; Cleanup
			// runs first so repeated Setup calls stack neither items nor handlers.
			ProgressItemPrefab.gameObject.SetActive(false);
			Cleanup();

			foreach (var resource in _monumentConfig.BuildPrice)
			{
				UIMonumentProgressItemStars progressItem = GameObject.Instantiate(ProgressItemPrefab);
				progressItem.name = ProgressItemPrefab.name;
				progressItem.transform.SetParent(ProgressItemPrefab.transform.parent);
				progressItem.transform.localScale = ProgressItemPrefab.transform.localScale;
				progressItem.gameObject.SetActive (true);

				progressItem.Setup(resource);
				_progressItems.Add(progressItem);
				// First refresh is not animated, and every item receives the same whole-price
				// flag.
				progressItem.ScheduleRefresh(hasEnoughResources,false);
			}

			ps.OnInventoryStateChange += HandleOnInventoryStateChange;
		}

		void Cleanup()
		{
			var ps = ServiceLocator.Get<IPlayerStateService>();

			if (ps != null)
			{
				ps.OnInventoryStateChange -= HandleOnInventoryStateChange;
			}

			foreach (var progressItem in _progressItems)
			{
				// Unity's null check skips items already destroyed elsewhere.
				if (progressItem)
				{
					GameObject.Destroy(progressItem.gameObject);
				}
			}

			_progressItems.Clear();
		}

		void OnDisable()
		{
			Cleanup();
		}

		void HandleOnInventoryStateChange()
		{
			var hasEnoughResources = ServiceLocator.Get<IPlayerStateService>().HasEnoughResources(_monumentConfig.BuildPrice);

			foreach (var progressItem in _progressItems)
			{
				progressItem.ScheduleRefresh(hasEnoughResources, true);
			}
		}
	}
}
