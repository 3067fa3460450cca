/*
 * Turns pointer and touch input into map camera motion. Drag events from the event system move the
 * camera by the world-space distance covered each frame. On release the camera either snaps to one
 * of six evenly spaced area points or coasts with the last frame's delta. Update stops motion on a
 * new tap, applies pinch or scroll-wheel zoom, and advances inertia whenever no drag is active.
 * Zoom and tap-stop are ignored while the UI interaction blocker is blocking or absent, and
 * DisableUserMovement suppresses drag and zoom.
 */
namespace DorlaRia
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class MapCameraControl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public MapCamera MapCamera;
		public float SnapLevel = 0.6f;
		public float SnapWidth = 6.4f;

		private List<Vector3> _snapPoints = new List<Vector3>();
		private bool _dragging;
		private Vector3 _dragDelta;
		private float _dragDirection;
		private float _scrollDist;
		private UIInteractionBlocker _interactionBlocker;

		private UIInteractionBlocker CachedInteractionBlocker
		{
			get
			{
				return _interactionBlocker = _interactionBlocker ?? MonoSingletons.Get<UIInteractionBlocker>(false);
			}
		}

		private bool Blocked
		{
			get
			{
				// A missing blocker counts as blocking.
				return CachedInteractionBlocker == null || CachedInteractionBlocker.IsBlocking;
			}
		}

		public bool DisableUserMovement { get; set; }

		private void Awake()
		{
			SetupSnapPoints();
		}

		private void OnEnable()
		{
			MonoSingletons.Add(this);
		}

		private void OnDisable()
		{
			MonoSingletons.Remove<MapCameraControl>();
		}

		private void Update()
		{
			// A new touch or click halts inertia and tweens, but only outside a drag and while the
			// UI is not blocking.
			if (IsSingleTap() && !_dragging && !Blocked)
			{
				MapCamera.StopMovement();
			}

			Zoom();
			if (!_dragging)
			{
				MapCamera.UpdateTweenVelocity(Time.deltaTime);
			}
		}

		private void Zoom()
		{
			float zoomVal = Pinch();

			if (!Mathf.Approximately(zoomVal, 0))
			{
				MapCamera.ZoomBy(zoomVal);
			}
		}

		public void ZoomOut()
		{
			MapCamera.SetZoom(1);
		}

		public void SnapCameraTo(Vector3 position)
		{
			MapCamera.TweenSnapTo(position);
		}

		private bool IsSingleTap()
		{
			if (Input.touchSupported)
			{
				return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && Input.GetTouch(0).tapCount == 1;
			}
			else
			{
				return Input.GetMouseButtonDown(0);
			}
		}

		private bool IsDoubleTap()
		{
			if (Input.touchSupported)
			{
				return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && Input.GetTouch(0).tapCount == 2;
			}
			else
			{
				return Input.GetMouseButtonDown(0) && Input.GetMouseButton(1);
			}
		}

		private bool IsMaxZoomOut()
		{
			return Mathf.Approximately(MapCamera.ZoomFactor, 1f);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!DisableUserMovement)
			{
				_dragging = true;
				_scrollDist = 0;
				_dragDelta = Vector3.zero;
				MapCamera.SwitchToSmooth(true);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (_dragging && !DisableUserMovement)
			{
				Vector3 currentWorldPoint = MapCamera.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
				Vector3 previousWorldPoint = MapCamera.ScreenToWorldPoint(new Vector3(eventData.position.x - eventData.delta.x, eventData.position.y - eventData.delta.y, 0));
				// Both the current and the previous screen positions are converted, so the delta
				// is in world units at the current zoom.
				_dragDelta = currentWorldPoint - previousWorldPoint;
				// Direction is +1 when the pointer moves left, which carries the camera toward
				// higher x. GetClosestAreaSnap uses it to lean toward the next area.
				_dragDirection = (_dragDelta.x < 0) ? 1f : -1f;
				_scrollDist += _dragDelta.x;

				MapCamera.MoveBy(_dragDelta);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			bool wasDragging = _dragging;
			_dragging = false;

			// Only a drag that OnBeginDrag actually started, with movement still enabled, ends in
			// a snap or in inertia.
			if (!wasDragging || DisableUserMovement)
			{
				_scrollDist = 0;
				return;
			}

			if (ShouldSnap())
			{
				Vector3 closestSnap = GetClosestAreaSnap();
				MapCamera.TweenSnapTo(closestSnap);
			}
			else
			{
				MapCamera.TweenVelocity(_dragDelta);
			}

			_scrollDist = 0;
		}

		private bool ShouldSnap()
		{
			// Snapping applies only when fully zoomed out and when the last frame moved more than
			// 0.4 world units; slower releases coast instead.
			return IsMaxZoomOut() && _dragDelta.magnitude > .4f;
		}

		public void SnapToArea(int areaID, bool slow = false, Action onFinished = null)
		{
			// Area IDs start at 1 and are clamped to the available points, so area 1 maps to point
			// 0 and any ID above 6 maps to the last point.
			int snapID = areaID - 1;
			snapID = Mathf.Clamp(snapID, 0, _snapPoints.Count - 1);
			MapCamera.TweenSnapTo(_snapPoints[snapID], slow, onFinished);
		}

		public void SnapToAreaSlowly(int areaID, Action onFinished = null)
		{
			SnapToArea(areaID, true, onFinished);
		}

		private Vector3 GetClosestAreaSnap()
		{
			float z = MapCamera.Position.z;

			// The probe is pushed half a SnapWidth in the drag direction. From x 7 with direction
			// +1 and width 6.4 it sits at 10.2, so it is nearest to the point at 12.8 rather than
			// 6.4.
			Vector3 position = MapCamera.Position + new Vector3(_dragDirection * SnapWidth * .5f, 0, z);
			Vector3 closestPoint = new Vector3(0, 0, z);

			foreach (Vector3 point in _snapPoints)
			{
				if (Vector3.Distance(point, position) < Vector3.Distance(closestPoint, position))
				{
					closestPoint = point;
				}
			}
			return closestPoint;
		}

		private void SetupSnapPoints()
		{
			float z = MapCamera.Position.z;

			// With the default width this gives six points along x at 0, 6.4, 12.8, 19.2, 25.6 and
			// 32, at the camera's depth.
			for (int i = 0; i < 6; i++)
			{
				Vector3 pos = new Vector3(SnapWidth * i, 0, z);
				_snapPoints.Add(pos);
			}
		}

		private float Pinch()
		{
			// Don't zoom if UI is blocked
			if (Blocked || DisableUserMovement)
			{
				return 0;
			}

			if (!Input.touchSupported)
			{
				return PinchDesktop();
			}

			return PinchMobile();
		}

		private float PinchDesktop()
		{
			float scroll = Input.GetAxis("Mouse ScrollWheel");

			// Scroll input is clamped to ±1. Positive values enlarge the orthographic size in
			// ZoomBy and so zoom out.
			return Mathf.Clamp(scroll, -1f, 1f);
		}

		private float PinchMobile()
		{
			// Only exactly two touches zoom; any other count returns 0.
			if (Input.touchCount == 2)
			{
				// Current positions
				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);

				// Current centered position
				Vector2 touch0WorldPos = MapCamera.ScreenToWorldPoint(touch0.position);
				Vector2 touch1WorldPos = MapCamera.ScreenToWorldPoint(touch1.position);

				// Positions since last frame
				Vector2 prevTouch0WorldPos = MapCamera.ScreenToWorldPoint(touch0.position - touch0.deltaPosition);
				Vector2 prevTouch1WorldPos = MapCamera.ScreenToWorldPoint(touch1.position - touch1.deltaPosition);

				// Difference between diameters
				float prevMagnitude = (prevTouch0WorldPos - prevTouch1WorldPos).magnitude;
				float currentMagnitude = (touch0WorldPos - touch1WorldPos).magnitude;

				// Negative for increment zoom, postive for decrease zoom
				return prevMagnitude - currentMagnitude;
			}

			return 0;
		}
	}
}
