/*
 * Lists the active missions as pooled MissionsUIListElement rows and handles their buttons. Show
 * rebuilds the list only when the mission service's active states differ from the cached
 * _activeMissions, then resets the scroll position and records that the screen was opened. A claim
 * goes through the missions API; on success the row flies its reward, is despawned, the claim is
 * announced and the HUD is updated. A find closes this view and hands the mission's node path to
 * the meta tutorial service. Every spawned row is kept in _uiListElementInstances so that Cleanup
 * can unsubscribe each one and return it to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;


namespace DorlaRia
{
	public class MissionsUIView : AnimatedView
	{
		private const string OBJECT_POOL_NAME = "MissionsUI";
		[SerializeField] private GameObject _listElementTemplate;
		[SerializeField] private RectTransform _scrollList;
		[SerializeField] private MissionsUINotifier _missionsNotifier;
		[SerializeField] private ScrollRect _scrollRect;

		private List<MissionState> _activeMissions = new List<MissionState>();
		private List<MissionsUIListElement> _uiListElementInstances = new List<MissionsUIListElement>();

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		protected override void OnValidate()
		{
			base.OnValidate();
		}

		/******************************************************
		 * Public API
		 ******************************************************/
		public override void Show(object param, Action onShow)
		{
			if(NeedsUIUpdate())
			{
				Cleanup();
				UpdateMissionsUI();
			}
			ResetScroll();

			ServiceLocator.Get<ITrackingService>().TrackMissionUIOpen();
			base.Show(param, onShow);
			
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
		}
		
		public override void Hide(Action onHide)
		{
			ServiceLocator.Get<ITrackingService>().TrackMissionUIClose();
			base.Hide(onHide);
		}

		/******************************************************
		 * Private Methods
		 ******************************************************/
		private bool NeedsUIUpdate()
		{
			List<MissionState> missionStates = ServiceLocator.Get<IMissionService>().GetActiveMissionStates();
			// Comparing counts is a cheap early exit before comparing the lists element by
			// element.
			if (_activeMissions.Count != missionStates.Count)
			{
				return true;
			}

			// SequenceEqual uses default equality and respects order. Because _activeMissions is
			// stored reordered, a difference in order alone also triggers a rebuild.
			if (!missionStates.SequenceEqual(_activeMissions))
			{
				return true;
			}

			return false;
		}

		public void UpdateMissionsUI()
		{
			List<MissionState> missionStates = ServiceLocator.Get<IMissionService>().GetActiveMissionStates();
			// OrderBy on a bool puts false first, so completed missions (where the key is false)
			// come before incomplete ones. OrderBy is stable, so the service's order is kept
			// within each group; for example, [A open, B done, C open] becomes [B, A, C].
			_activeMissions = missionStates.OrderBy(e => e.IsComplete == false).ToList();

			// This loop only appends rows, so old rows must be cleared first, as Show does by
			// calling Cleanup.
			for (int i = 0; i < _activeMissions.Count; i++)
			{
				var missionUIListElement = CreateUIListElement();
				missionUIListElement.Setup(_activeMissions[i]);
				missionUIListElement.OnButtonPressed += HandleOnListElementButtonPressed;
			}
			
			_missionsNotifier.UpdateUI();
		}
		
		private void HandleOnListElementButtonPressed(MissionsUIListElement element, MissionsUIListElement.ButtonType buttonType)
		{
			if (buttonType == MissionsUIListElement.ButtonType.Claim)
			{
				// The state is read before the claim call, and its Reward drives the fly animation
				// below.
				MissionState missionState = ServiceLocator.Get<IMissionService>().GetMissionStateById(element.MissionId);
				
				bool success = API.Missions.TryClaimRewardsForMission(element.MissionId);
				if (success)
				{
					API.Animation.FlyResourceFrom(missionState.Definition.Reward, element.transform.position, null, null, duration: 1.5f, delay: 0.2f);
					// Only the claimed row is removed here. _activeMissions still holds the
					// claimed state, so the comparison on the next Show decides whether to
					// rebuild.
					RemoveUIListElement(element);
					ServiceLocator.Get<IMissionService>().NotifyUIOnMissionClaimed();
					API.UIUpdates.UpdateMapHUD(animate: true);
					ResetScroll();
					Debug.Log($"Claimed mission: {element.MissionId}");
				}
			}
			else
			{
				MissionState missionState = ServiceLocator.Get<IMissionService>().GetMissionStateById(element.MissionId);
				
				ServiceLocator.Get<ITrackingService>().TrackMissionShowMe(missionState);
				// The view is closed before the tutorial highlights the mission's node.
				OnCloseButton();
				ServiceLocator.Get<IMetaTutorialService>().ShowResourceFinderTutorial(missionState.NodePath, LocalizationHelper.MissionHightlight(missionState));
				ServiceLocator.Get<IMetaTutorialService>().Resume();
			}
		}

		private void ResetScroll()
		{
			_scrollRect.verticalNormalizedPosition = 1.0f;
		}

		private MissionsUIListElement CreateUIListElement()
		{
			Transform trans = PoolManager.Pools[OBJECT_POOL_NAME].Spawn(_listElementTemplate);
			// Passing false keeps local values rather than world position, so the row takes its
			// place in the list's layout.
			trans.SetParent(_scrollList, false);
			trans.transform.localPosition = Vector3.zero;
			trans.gameObject.SetActive(true);
			
			MissionsUIListElement element = trans.GetComponent<MissionsUIListElement>();
			_uiListElementInstances.Add(element);
			return element;
		}

		private void RemoveUIListElement(MissionsUIListElement element)
		{
			element.OnButtonPressed -= HandleOnListElementButtonPressed;
			_uiListElementInstances.Remove(element);
			// Despawn hands the row back to the pool, and the row is then moved back under the
			// pool's transform so it no longer sits inside the scroll list.
			PoolManager.Pools[OBJECT_POOL_NAME].Despawn(element.transform);
			element.transform.SetParent(PoolManager.Pools[OBJECT_POOL_NAME].transform, false);
		}

		private void Cleanup()
		{
			int count = _uiListElementInstances.Count;
			// The loop runs backwards because RemoveUIListElement removes entries from the same
			// list it is iterating over.
			for (int i = count - 1; i >= 0; i--)
			{
				RemoveUIListElement(_uiListElementInstances[i]);
			}
		}
	}
}
