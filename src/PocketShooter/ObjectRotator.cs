/*
 * Spins the object about axis by degreeInSec per second, scaled by the axis length, in the chosen
 * space.
 */
using UnityEngine;

namespace PocketShooter
{
	public class ObjectRotator : MonoBehaviour
	{
		public float degreeInSec = 0;
		public Space space = Space.Self;
		public Vector3 axis;

		void Update()
		{
			var eulerAngles = axis * degreeInSec;
			transform.Rotate(eulerAngles * Time.deltaTime, space);
		}
	}
}
