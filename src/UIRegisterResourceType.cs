/*
 * While enabled, registers this RectTransform with the map service's UI locator under the resource
 * type mapped to the current world.
 */
using DorlaRia.API;
using UnityEngine;

namespace DorlaRia {
    public class UIRegisterResourceType : MonoBehaviour {
        private RectTransform _rectTransform;
        public ResourceType ResourceType;

        /// <summary>
        /// Keeps the mapped type from enable, so unregistering uses that same key.
        /// </summary>
        private ResourceType _typeInWorld;

        private RectTransform MyRectTransform {
            get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
        }

        private void OnEnable() {
            _typeInWorld = SoftCurrency.ResourceTypeInCurrentWorld(ResourceType);
            
            ServiceLocator.Get<IMapService>().UILocatorHelper.TryRegister(_typeInWorld, MyRectTransform);
        }

        private void OnDisable() {
            // OnEnable requires IMapService, while OnDisable also works when it is already gone.
            if (ServiceLocator.Has<IMapService>()) {
                ServiceLocator.Get<IMapService>().UILocatorHelper.TryUnregister(_typeInWorld);
            }
        }
    }
}
