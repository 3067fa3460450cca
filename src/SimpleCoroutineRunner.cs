/*
 * Stops every coroutine this component runs whenever it is disabled.
 */
using UnityEngine;

namespace DorlaRia
{
    public class SimpleCoroutineRunner : MonoBehaviour
    {
        void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
