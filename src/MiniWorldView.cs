/*
 * Holds the animation and container of a world miniature, which a hub page reparents and samples.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class MiniWorldView : MonoBehaviour
    {
        public Animation Animation;
        public RectTransform AnimationContainer;
    }
}
