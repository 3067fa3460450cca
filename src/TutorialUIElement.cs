/*
 * Registers this UIElement key and its RectTransform with the TutorialUIElementMonitor singleton
 * on Start, and removes the key on destroy.
 */
using UnityEngine;

namespace DorlaRia
{
    public class TutorialUIElement : MonoBehaviour
    {
        public UIElement UIElement;
        public RectTransform RectTransform;

        private void Start()
        {
            MonoSingletons.Get<TutorialUIElementMonitor>(true).Register(this);
        }
    
        private void OnDestroy()
        {
            // Skips unregistering when no monitor is present.
            if (MonoSingletons.Has<TutorialUIElementMonitor>())
            {
                MonoSingletons.Get<TutorialUIElementMonitor>(true).UnRegister(this);
            }
        }
    }
}
