/*
 * Offsets the object from the local position captured at enable, along direction. With repeat, the
 * offset loops along per-axis curves driven by global time. Otherwise the object moves linearly at
 * meterPerSecond and stops at maxDistance.
 */
using UnityEngine;

namespace PocketShooter
{
	public class MoveToPosThenReset : MonoBehaviour {

		public AnimationCurve moveCurveX = AnimationCurve.Linear(0, 0, 1, 1);
		public AnimationCurve moveCurveY = AnimationCurve.Linear(0, 0, 1, 1);
		public AnimationCurve moveCurveZ = AnimationCurve.Linear(0, 0, 1, 1);

		public Vector3 direction;
		Vector3 newDirection;
		public float meterPerSecond = 4.0f;
		public float maxDistance = 4.0f;
		public bool repeat = true;

		Vector3 storedPos;
		public float repeatPhase;
		public bool randomRepeatPhaseOnStartup;
		public bool localAxis;
		float meterLerp = 0.0f;

		void OnEnable()
		{
			storedPos = this.transform.localPosition;
			meterLerp = 0.0f;
			// A random phase makes otherwise identical instances loop out of step.
			if (randomRepeatPhaseOnStartup) repeatPhase = UnityEngine.Random.value;
		}

		// Update is called once per frame
		void Update () {

			// The loop position is Time.time × (meterPerSecond / maxDistance) + repeatPhase,
			// wrapped to [0, 1). At 4 m/s over 4 m, that is one cycle per second; each curve value
			// is multiplied by maxDistance and by that axis of direction.
			if (repeat)
			{
				// With localAxis, TransformDirection rotates the offset by the object's own
				// rotation before it is added.
				if (localAxis)
				{
					this.transform.localPosition =
						storedPos + transform.TransformDirection
						(
							Vector3.Scale(direction, new Vector3
		                             	(
					                       	moveCurveX.Evaluate(Mathf.Repeat(Time.time * (meterPerSecond / maxDistance) + repeatPhase, 1)) * maxDistance,
			                            	moveCurveY.Evaluate(Mathf.Repeat(Time.time * (meterPerSecond / maxDistance) + repeatPhase, 1)) * maxDistance,
			                            	moveCurveZ.Evaluate(Mathf.Repeat(Time.time * (meterPerSecond / maxDistance) + repeatPhase, 1)) * maxDistance
		                             	))
						);
				}
				else
				{
					this.transform.localPosition =
						storedPos + Vector3.Scale(direction, new Vector3
		                             	(
					                       	moveCurveX.Evaluate(Mathf.Repeat(Time.time * (meterPerSecond / maxDistance) + repeatPhase, 1)) * maxDistance,
			                            	moveCurveY.Evaluate(Mathf.Repeat(Time.time * (meterPerSecond / maxDistance) + repeatPhase, 1)) * maxDistance,
			                            	moveCurveZ.Evaluate(Mathf.Repeat(Time.time * (meterPerSecond / maxDistance) + repeatPhase, 1)) * maxDistance
		                             	));
				}
			}
			else
			{
				// The distance accumulates and is clamped, so at 4 m/s with a 4 m limit the object
				// stops after 1 s. OnEnable resets it, so re-enabling restarts the move.
				meterLerp += Time.deltaTime * meterPerSecond;
				meterLerp = Mathf.Clamp(meterLerp, 0, maxDistance);	
				if (localAxis)
				{
					this.transform.localPosition = storedPos + meterLerp *  base.transform.TransformDirection(direction);
				}
				else
				{
					this.transform.localPosition = storedPos + meterLerp * direction;
				}

			}
		}
	}
}
