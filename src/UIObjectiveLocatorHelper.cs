/*
 * Finds the UI transform registered for the current objective of a given type and parameter,
 * returning Option.None when no such objective exists or it is already completed.
 */
using UnityEngine;

namespace DorlaRia
{
    public class UIObjectiveLocatorHelper : UILocatorHelper<ObjectiveConfigType>
    {
        private IObjectivesService _objectivesService;

        private IObjectivesService ObjectivesService
        {
            // The objectives service is fetched on first use and cached.
            get { return _objectivesService ?? ( _objectivesService = ServiceLocator.Get<IObjectivesService>() ); }
        }

        public Option<RectTransform> TryGetObjectiveTransform( ObjectiveConfigType objectiveType, string param )
        {
            IObjective objective = ObjectivesService.GetCurrentObjective( objectiveType, param );

            if ( objective != null && !objective.CurrentStatus.IsCompleted )
            {
                return TryGetTransform( objectiveType, objective );
            }

            return Option.None;
        }
    }
}
