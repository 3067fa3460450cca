/*
 * Pans and zooms the main orthographic camera within the bounds of a 2D collider. Zoom is the
 * ratio of the current orthographic size to the size captured in OnEnable, so 1 is fully zoomed
 * out and MaxZoom is the closest. Each zoom change recomputes a border that keeps the view within
 * the bounds. Movement comes from direct deltas, from decaying inertia advanced by
 * UpdateTweenVelocity, or from DOTween snaps. The frame rate is raised to TweenFPS while motion
 * runs and restored afterwards.
 */
namespace DorlaRia
{
	using System;
	using DG.Tweening;
	using UnityEngine;

	public class MapCamera : MonoBehaviour
	{
		public float ZoomSpeed = 4f;
		public float Friction = 1.5f;
		public Vector2 ReferenceScreenExtends = new Vector2(6.4f, 11.36f);
		public int TweenFPS = 60;
		public BoxCollider2D clampPlane;
		public float MaxZoom = .5f;

		private Camera _camera { get { return Camera.main; } }
		private float _startOrthoSize;
		private Vector3 _startPosition;
		private int _startFPS;
		private Vector2 _border = Vector2.zero;
		private Tweener _zoomMoveTweener;
		private bool _applyVelocity = false;
		private Bounds _clampBounds;
		private bool _snapping;
		private Tweener _snapTweener;

		public float ZoomFactor { get; private set; }
		public Vector3 Velocity { get; private set; }

		public Vector3 Position { get { return _camera.transform.position; } }

		public float CurrentZoom
		{
			get
			{
				return _camera.orthographicSize / _startOrthoSize;
			}
		}

		public void OnEnable()
		{
			// The starting size, position and frame rate captured here are restored in OnDisable.
			_startOrthoSize = _camera.orthographicSize;
			_startPosition = _camera.transform.position;
			_clampBounds = clampPlane.bounds;
			_startFPS = Application.targetFrameRate;

			UpdateBorder();
		}

		public void OnDisable()
		{
			StopMovement();

			if (_camera != null)
			{
				_camera.orthographicSize = _startOrthoSize;
				_camera.transform.position = _startPosition;
				Application.targetFrameRate = _startFPS;
			}
		}

		public void TweenZoomAndMoveTo(Vector2 position)
		{
			Vector3 worldPoint = _camera.ScreenToWorldPoint(position);

			SwitchToSmooth(true);

			TweenSnapTo(worldPoint);

			Velocity = Vector3.zero;
			_applyVelocity = false;

			float targetZoom = 1;
			// Acts as a toggle: when mostly zoomed out (above 0.75) it zooms in to MaxZoom, and
			// otherwise it zooms back to 1.
			if (ZoomFactor > 0.75f)
			{
				targetZoom = MaxZoom;
			}

			_zoomMoveTweener = DOTween.To
				(
					setter: SetZoom,
					startValue: ZoomFactor,
					endValue: targetZoom,
					duration: .3f
				).OnKill
				(
					() =>
					{
						_zoomMoveTweener = null;
						SwitchToSmooth(false);
					}
				);
		}

		public void TweenSnapTo(Vector3 snapPoint, bool slow = false, Action onFinished = null)
		{
			// While _snapping is set, UpdateTweenVelocity leaves the camera alone.
			_snapping = true;
			Velocity = Vector3.zero;
			SwitchToSmooth(true);

			Vector3 clampedTarget = ClampTargetPosition(snapPoint);
			float duration = slow ? 1.2f : .2f;
			float zoomDuration = slow ? 1f : .1f;

			// Move and zoom-out run as two actions of one group. Each reports to the group's
			// ReceiveCallback, and the group was initialised with onFinished.
			AsyncActionGroup actionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
			actionGroup.Init(onFinished);
			actionGroup.Add(() => DoTweenMove(clampedTarget, duration, actionGroup.ReceiveCallback));
			actionGroup.Add(() => DoTweenZoomOut(zoomDuration, actionGroup.ReceiveCallback));
			actionGroup.Play();
		}

		private void DoTweenMove(Vector3 clampedTarget, float duration, Action onFinished)
		{
			// Moves of 0.05 units or less skip the tween and report completion at once.
			float distance = Vector3.Distance(clampedTarget, _camera.transform.position);

			// Move the tween if the distance is big enough to notice
			if (distance > 0.05f)
			{
				// DOTween runs OnKill both when the tween completes and when StopMovement kills
				// it, so the snapping flag and frame rate are reset either way.
				_snapTweener = _camera.transform.DOMove(clampedTarget, duration).SetEase(Ease.OutCubic).OnKill
				(
					() =>
					{
						_snapping = false;
						_snapTweener = null;
						SwitchToSmooth(false);
						if (onFinished != null)
						{
							onFinished();
						}
					}
				);
			}
			else
			{
				_snapping = false;

				if (onFinished != null)
				{
					onFinished();
				}
			}
		}

		private void DoTweenZoomOut(float zoomDuration, Action onFinished)
		{
			if (!Mathf.Approximately(ZoomFactor, 1f))
			{
				_zoomMoveTweener = DOTween.To
				(
					setter: SetZoom,
					startValue: ZoomFactor,
					endValue: 1f,
					duration: zoomDuration
				).OnKill
				(
					() =>
					{
						_zoomMoveTweener = null;
						SwitchToSmooth(false);
						if (onFinished != null)
						{
							onFinished();
						}
					}
				);
			}
			else
			{
				if (onFinished != null)
				{
					onFinished();
				}
			}
		}

		public void ZoomBy(float deltaMagnitudeDiff)
		{
			_camera.orthographicSize += deltaMagnitudeDiff * ZoomSpeed;
			// Keeps the orthographic size between _startOrthoSize × MaxZoom and _startOrthoSize;
			// with a start size of 10 and MaxZoom 0.5 it stays within 5 to 10. The position is
			// then clamped again because the border changes with zoom.
			_camera.orthographicSize = Mathf.Min(_startOrthoSize, Mathf.Max(_camera.orthographicSize, _startOrthoSize * MaxZoom));
			UpdateBorder();

			_camera.transform.position = ClampTargetPosition(_camera.transform.position);
		}

		public void SetZoom(float zoom)
		{
			_camera.orthographicSize = _startOrthoSize * zoom;
			UpdateBorder();

			_camera.transform.position = ClampTargetPosition(_camera.transform.position);
		}

		private void UpdateBorder()
		{
			ZoomFactor = _camera.orthographicSize / _startOrthoSize;
			// The border is half the visible extent at this zoom, capped at half the bounds. At
			// zoom 1 the reference extents give 3.2 by 5.68, so the camera centre stays at least
			// that far inside each edge.
			_border = Vector2.Min(ReferenceScreenExtends * ZoomFactor, _clampBounds.size) * 0.5f;  //important to not clamp the whole screen beyond the BG border.
		}

		private Vector3 ClampTargetPosition(Vector3 targetPosition)
		{
			targetPosition.x = Mathf.Clamp(targetPosition.x, _clampBounds.min.x + _border.x, _clampBounds.max.x - _border.x);
			targetPosition.y = Mathf.Clamp(targetPosition.y, _clampBounds.min.y + _border.y, _clampBounds.max.y - _border.y);
			// Depth is always reset to the starting depth.
			targetPosition.z = _startPosition.z;

			return targetPosition;
		}

		public void MoveBy(Vector3 delta)
		{
			Vector3 targetPosition = _camera.transform.position;
			// Subtracting the delta moves the camera opposite the drag, so the map follows the
			// pointer.
			targetPosition -= delta;
			_camera.transform.position = ClampTargetPosition(targetPosition);
		}

		public void TweenVelocity(Vector3 velocity)
		{
			_applyVelocity = true;
			Velocity = velocity;
		}

		public void UpdateTweenVelocity(float deltaTime)
		{
			if (_applyVelocity && !_snapping)
			{
				if (Velocity.magnitude > 0.001f)
				{
					if (!Mathf.Approximately(Friction, 0))
					{
						// Decay does not depend on frame rate. With Friction 1.5 the speed falls
						// to 1/1.5 of its value every 0.1 s, about ×0.935 per frame at 60 fps. A
						// friction near zero skips decay.
						Velocity *= Mathf.Pow((1f / Friction), deltaTime * 10f);
					}
				}
				else
				{
					// Below 0.001 units per frame, inertia ends and the normal frame rate returns.
					SwitchToSmooth(false);
					Velocity = Vector3.zero;
					_applyVelocity = false;
				}

				Vector3 targetPosition = _camera.transform.position;
				targetPosition -= Velocity;
				_camera.transform.position = ClampTargetPosition(targetPosition);
			}
		}

		public void SwitchToSmooth(bool smooth)
		{
			Application.targetFrameRate = (smooth) ? TweenFPS : _startFPS;
		}

		public Vector3 ScreenToWorldPoint(Vector3 screenPoint)
		{
			return _camera.ScreenToWorldPoint(screenPoint);
		}

		public void StopMovement()
		{
			Velocity = Vector3.zero;
			_applyVelocity = false;
			if (_zoomMoveTweener != null)
			{
				_zoomMoveTweener.Kill();
			}
			if (_snapTweener != null)
			{
				_snapTweener.Kill();
			}
		}
	}
}
