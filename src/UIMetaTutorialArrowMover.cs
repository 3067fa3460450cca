/*
 * Moves a tutorial pointer, shown as either a hand or an arrow, out and back between two points in
 * a repeating cycle lasting ArrowBounceDuration seconds once Setup has been called. Nothing moves
 * until Setup sets _started.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class UIMetaTutorialArrowMover : MonoBehaviour
	{
		private Transform _cachedTransform;
		private Vector3 _startPosition;
		private Vector3 _endPosition;
		private bool _started;
		private float _elapsedTime;
		private float _halfTime;
		public GameObject Hand;
		public Image Arrow;

		[Range(0.1f, 2.0f)]
		public float ArrowBounceDuration = 1.0f;

		private Transform CachedTransform
		{
			// The transform is fetched on first use and cached.
			get { return _cachedTransform ?? (_cachedTransform = gameObject.transform); }
		}

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		private void OnValidate()
		{
			ComponentUtils.ValidateFields(this);
		}

		/******************************************************
		 * Public API
		 ******************************************************/
		public void Setup(Vector3 startPosition, Vector3 endPosition, bool useHand)
		{
			_startPosition = startPosition;
			_endPosition = endPosition;
			CachedTransform.position = startPosition;
			_started = true;
			_elapsedTime = 0.0f;
			// _halfTime is fixed when Setup runs, so changing ArrowBounceDuration afterwards
			// changes the ratio but not the point where the direction switches.
			_halfTime = ArrowBounceDuration / 2.0f;

			Hand.SetActive(useHand);
			Arrow.gameObject.SetActive(!useHand);
		}
		
		/******************************************************
		 * Private Methods
		 ******************************************************/
		private void LateUpdate()
		{
			if (_started)
			{
				// smoothDeltaTime evens out frame-time spikes, which keeps the motion steady.
				_elapsedTime += Time.smoothDeltaTime;
				float ratio = Mathf.Clamp01(_elapsedTime / ArrowBounceDuration);

				// With a duration of 1, at t=0.25 the pointer is 0.2 of the way from start toward
				// end and reaches 0.4 at the half point. The second branch starts at Lerp(end,
				// start, 0.6), which is the same 0.4 point, and ends exactly at start when ratio
				// is 1 (0.5*2*0.4+0.6=1).
				if (_elapsedTime < _halfTime)
					CachedTransform.position = Vector3.Lerp(_startPosition, _endPosition, ratio * 2 * 0.4f);
				else
					CachedTransform.position = Vector3.Lerp(_endPosition, _startPosition, (ratio - 0.5f) * 2 * 0.4f + 0.6f);

				// Resetting to 0 instead of subtracting the duration drops any overshoot, so every
				// cycle restarts from the start position.
				if (_elapsedTime > ArrowBounceDuration)
				{
					_elapsedTime = 0;
				}
			}
		}
	}
}
