using UnityEngine;
using UnityEngine.EventSystems;

namespace DorlaRia
{
    /// <summary>
    /// Scales the pixel drag threshold of the given event system by the screen's dpi.
    /// 
    /// As described in http://developer.android.com/guide/practices/ui_guidelines/touch_feedback_gesture.html a touch
    /// device should automatically scale the number of pixels used for the drag threshold based on the screen resolution it's being run on.
    /// </summary>
    public class JellyEventSystem : MonoBehaviour
    {
        /// <summary>
        /// A drag must travel a quarter inch; at the 240 dpi fallback that is 60 pixels.
        /// </summary>
        private const float DRAG_THRESHOLD_INCHES = 0.25f; 
        public EventSystem eventSystem;

        void Awake()
        {
            int defaultDotsPerInch = 240;
            // Screen.dpi returns 0 when the device does not report it, so a fixed density is used
            // instead.
            float dpi = Screen.dpi != 0 ? Screen.dpi : defaultDotsPerInch;

            // The cast truncates, e.g. 0.25 × 326 dpi = 81.5, which becomes 81 pixels.
            eventSystem.pixelDragThreshold = (int)(DRAG_THRESHOLD_INCHES * dpi);
        }
    }
}
