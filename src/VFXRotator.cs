/*
 * Spins a chosen transform about its Z axis each frame at a rate set in the inspector, in degrees
 * per second.
 */
using UnityEngine;

namespace DorlaRia
{
    public class VFXRotator : MonoBehaviour
    {
        public Transform TransformToRotate;

        [Range(-900f, 900f)]
        public float DegreesPerSecond = -180f;

        private void OnValidate()
        {
        }

        private void LateUpdate()
        {
            // smoothDeltaTime evens out single-frame spikes in the step.
            TransformToRotate.Rotate(0f, 0f, DegreesPerSecond * Time.smoothDeltaTime);
        }
    }
}
