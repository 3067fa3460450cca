/*
 * Registers this object's RectTransform with the objectives service's locator under objectiveType
 * while enabled, and unregisters it when disabled, so objective lookups can find this UI element.
 */
using UnityEngine;

namespace DorlaRia
{
    public class UIRegistering : MonoBehaviour
    {
        private RectTransform _rectTransform;

        public RectTransform MyRectTransform
        {
            get { return _rectTransform ?? ( _rectTransform = gameObject.GetComponent<RectTransform>() ); }
        }

        public IObjective param;
        public ObjectiveConfigType objectiveType;

        void OnEnable()
        {
            IObjectivesService objectivesService = ServiceLocator.Get<IObjectivesService>();
            objectivesService.ObjectiveLocatorHelper.TryRegister( objectiveType, MyRectTransform );
        }

        void OnDisable()
        {
            // OnEnable requires the service, but disabling checks Has first and skips
            // unregistering once no service is registered.
            if ( ServiceLocator.Has<IObjectivesService>() )
            {
                IObjectivesService objectivesService = ServiceLocator.Get<IObjectivesService>();
                objectivesService.ObjectiveLocatorHelper.TryUnregister( objectiveType );
            }
        }
    }
}
