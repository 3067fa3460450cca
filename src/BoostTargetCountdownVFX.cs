/*
 * Grows a marker object from zero scale toward a target scale over a countdown. Activate stores
 * the countdown time and end ratio and shows the marker and particle objects. Update then
 * subtracts smoothDeltaTime each frame and sets the marker's uniform local scale to the elapsed
 * fraction times the end ratio. OnEnable hides both objects and resets the scale to zero. When
 * time runs out, updates stop, and the marker stays visible at its last scale.
 */
using UnityEngine;

namespace DorlaRia
{
	public class BoostTargetCountdownVFX : MonoBehaviour
	{
		public const float START_RATIO = 0.0f;


		private float _endRatio;
		private float _totalTime;
		private float _timeLeft;
		private bool _active;

		public GameObject CountdownMarker;
		public GameObject CountdownParticles;
	    private Transform _cachedCountdownMarkerTransform;
	    private Transform CachedCountdownMarkerTransform => _cachedCountdownMarkerTransform ??
	                                                        ( _cachedCountdownMarkerTransform = CountdownMarker.gameObject.transform );

	    public void Activate(float timeLeft, float endRatio)
		{
			this._timeLeft = timeLeft;
			this._totalTime = timeLeft;
			this._endRatio = endRatio;

			Show(true);
	    }

		void OnEnable()
		{
			Show(false);
			this.ResetState();
		}

		private void Show(bool state)
		{
			_active = state;
			if (this.CountdownMarker != null) this.CountdownMarker.gameObject.SetActive(state);
			if (this.CountdownParticles != null) this.CountdownParticles.gameObject.SetActive(state);
		}

		void Update()
		{
			if (this._active)
			{
				this._timeLeft -= Time.smoothDeltaTime;
				if (this._timeLeft > 0)
				{
					// Elapsed fraction times _endRatio: with a total of 2 s, 0.5 s left and an end
					// ratio of 2, the ratio is 0.75 and the scale is 1.5. This branch runs only
					// while _timeLeft is still positive, so _totalTime is positive here and the
					// division is defined.
					float ratio = 1 - (this._timeLeft / this._totalTime);
					this.SetState(ratio * _endRatio);
				}
				else
				{
					this._active = false;
				}
			}
		}

		private void ResetState()
		{
			SetState(START_RATIO);
	    }

		private void SetState(float ratio)
		{
			if (this.CountdownMarker != null) this.CachedCountdownMarkerTransform.localScale = Vector3.one * ratio;
		}
	}
}
