/*
 * Copies a target's world position onto this object each frame in LateUpdate, after all Update
 * calls have moved the target; rotation and scale are not followed.
 */
using UnityEngine;

namespace DorlaRia {

    public class GameObjectFollower : MonoBehaviour {

        private Transform _target;
        private Transform _cachedTransform;

        private Transform CachedTransform { get { return _cachedTransform ?? (_cachedTransform = gameObject.transform); } }

        public void Follow(Transform target)
        {
            _target = target;
        }

        private void LateUpdate()
        {
            if (_target != null)
            {
                CachedTransform.position = _target.position;
            }
        }
    }
}
