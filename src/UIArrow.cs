using UnityEngine;

namespace DorlaRia
{
    public class UIArrow : MonoBehaviour
    {
        public const float Y_OFFSET_ABS = 8;
        public const float X_OFFSET_ABS = 8;
        public const float Y_OFFSET_MIN = 75;
        public const float Y_OFFSET_MAX = 150;
        public const float X_OFFSET_MIN = 20;
        public const float X_OFFSET_MAX = 120;

        public UIMetaTutorialArrowMover Mover;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (Mover == null)
            {
                Mover = GetComponent<UIMetaTutorialArrowMover>();
            }
#endif
        }

        internal void Setup(MetaTutorialArrowConfig arrowConf, RectTransform spotlightReference)
        {
            var offsetY = arrowConf.offsetPosition.Y;
            var offsetX = arrowConf.offsetPosition.X;
            var rotation = arrowConf.rotation;
            
            float yAdjust = 0f;
            float xAdjust = 0f;
            
            var useOffsetY = !Mathf.Approximately(arrowConf.offsetPosition.Y, 0);
            var useOffsetX = !Mathf.Approximately(arrowConf.offsetPosition.X, 0);
            if (useOffsetY)
            {
                var spotlightSize = spotlightReference.sizeDelta;
                yAdjust = spotlightSize.y / 2;
                yAdjust = Mathf.Clamp(yAdjust, Y_OFFSET_MIN, Y_OFFSET_MAX);
            }

            if (useOffsetX)
            {
                xAdjust = spotlightReference.sizeDelta.x / 2;
                xAdjust = Mathf.Clamp(xAdjust, X_OFFSET_MIN, X_OFFSET_MAX);
            }
            
            if (!arrowConf.isFixed)
            {
                offsetY = GetVerticalOffset(spotlightReference);
                offsetX = 0;
                xAdjust = 0;
                rotation = GetRotation(spotlightReference);
                if (offsetY > 0f)
                {
                    yAdjust *= -1f;
                }
            }

            
            transform.localPosition = new Vector3(spotlightReference.localPosition.x + xAdjust + offsetX,
                                                  spotlightReference.localPosition.y + yAdjust + offsetY,
                                                  spotlightReference.localPosition.z);
            transform.localScale = Vector3.one;
            transform.localScale *= arrowConf.scale;
            transform.rotation = Quaternion.identity;
            transform.Rotate(0f, 0f, rotation);
            Mover.Setup(transform.position, spotlightReference.transform.position, arrowConf.useHand);
        }
        
        private float GetVerticalOffset(RectTransform spotlight)
        {
            var factor = spotlight.transform.position.y < 0f ? -1.0f : 1.0f;
            return factor * Y_OFFSET_ABS;
        }

        private float GetRotation(RectTransform spotlight)
        {
            return spotlight.transform.position.y >= 0f ? 0f : 180f;
        }
    }
}
