/*
 * Keeps a badge with the number of completed missions up to date and opens the missions screen on
 * request. The count is refreshed whenever the mission service reports a claim or the map service
 * reports a state change. Handlers are subscribed in OnEnable and removed in OnDisable, and
 * OnDestroy repeats the removal; removing a handler that is not attached is harmless for C#
 * events.
 */
using UnityEngine;
using TMPro;

namespace DorlaRia
{
	public class MissionsUINotifier : MonoBehaviour
	{
		[SerializeField] private GameObject _notificationIcon;
		[SerializeField] private TextMeshProUGUI _notificationCounter;

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		private void OnValidate()
		{
			ComponentUtils.ValidateFields(this);
		}

		private void OnEnable()
		{
			ServiceLocator.Get<IMissionService>().OnMissionClaimed += UpdateUI;
			ServiceLocator.Get<IMapService>().OnMapStateChange += UpdateUI;
		}

		private void OnDisable()
		{
			// Each service is null-checked so that unsubscribing does not throw when a service
			// cannot be resolved.
			IMissionService missionService = ServiceLocator.Get<IMissionService>();
			if (missionService != null)
			{
				missionService.OnMissionClaimed -= UpdateUI;
			}
			IMapService mapService = ServiceLocator.Get<IMapService>();
			if (mapService != null)
			{
				mapService.OnMapStateChange -= UpdateUI;
			}
		}

		private void OnDestroy()
		{
			OnDisable();
		}

		/******************************************************
		 * Public API
		 ******************************************************/
		public void UpdateUI()
		{
			int missionsCompletedCount = ServiceLocator.Get<IMissionService>().MissionsCompletedCount();
			_notificationCounter.text = missionsCompletedCount.ToString();
			// The icon is hidden at zero, so a count of 0 is never shown.
			_notificationIcon.SetActive(missionsCompletedCount > 0);
		}

		public void ShowMissionsUI()
		{
			ISceneLoadService sceneLoadService = ServiceLocator.Get<ISceneLoadService>();
			// Prevents pushing MissionsUI a second time when it is already on top of the scene
			// stack; the camera only zooms out when a push actually happens.
			if (!sceneLoadService.IsTopState(SceneState.MissionsUI))
			{
				TryZoomOut();
				sceneLoadService.Push(SceneState.MissionsUI);
			}
		}

		private void TryZoomOut()
		{
			// The map camera may be absent from the current scene, and in that case a null result
			// simply skips the zoom.
			MapCameraControl control = MonoSingletons.Get<MapCameraControl>(false);
			if (control != null)
			{
				control.ZoomOut();
			}
		}
	}
}
