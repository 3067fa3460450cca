/*
 * Maps each UIElement key to the RectTransform that last registered it, so tutorial code can look
 * up on-screen targets by key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class TutorialUIElementMonitor : MonoBehaviour
    {
        private readonly Dictionary<UIElement, RectTransform> _uiElements =
            new Dictionary<UIElement, RectTransform>();

        public void Register(TutorialUIElement element)
        {
            // The indexer lets a later element with the same key replace the earlier one.
            _uiElements[element.UIElement] = element.RectTransform;
        }

        public void UnRegister(TutorialUIElement element)
        {
            _uiElements.Remove(element.UIElement);
        }

        public Option<RectTransform> Get(UIElement element)
        {
            RectTransform rect;
            // Unity's overloaded null comparison also treats a destroyed RectTransform as null, so
            // the lookup returns None in that case.
            if (_uiElements.TryGetValue(element, out rect) && rect != null)
            {
                return rect;
            }
            return Option.None;
        }
    }
}
