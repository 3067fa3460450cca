/*
 * Shows a currency icon bubble on a factory node and rescales it every frame to follow the map
 * camera zoom.
 */
using DorlaRia;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class FactoryNodeCurrencyBubble : MonoBehaviour
    {
        public Image CurrencyIcon;
        private MapCameraControl _mapCameraControl;

        internal void SetIcon(Sprite sprite)
        {
            CurrencyIcon.sprite = sprite;
        }

        private void OnEnable()
        {
            // If no camera control is found, Update leaves the scale as it is.
            _mapCameraControl = MonoSingletons.Get<MapCameraControl>(false);

        }

        void Update()
        {
            if(_mapCameraControl)
            {
                // The scale moves half as far as the zoom: zoom 1 gives 1, zoom 0.5 gives 0.75,
                // and zoom 0 gives 0.5.
                var scale = 1.0f - ((1.0f - _mapCameraControl.MapCamera.CurrentZoom) / 2.0f);
                transform.localScale = new Vector3(scale, scale, scale);
            }
        }
        
    }
    
}
