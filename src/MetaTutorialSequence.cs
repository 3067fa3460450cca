/*
 * Hands out tutorial steps keyed by step number, one at a time and in order. A step is given out
 * only when its feature is enabled and its trigger checks pass. The counter is not serialized:
 * SetCurrentStep restores it and GetNextStep advances it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorlaRia
{
    public class MetaTutorialSequence : IValidatable
    {
        #region Public

        public string Name;
        public Feature RequiredFeature;
        public Dictionary<int, MetaTutorialStepConfig> _steps;
        /// <summary>
        /// Key of the next step to hand out.
        /// </summary>
        [JsonIgnore] private int _currentStep;

        public MetaTutorialSequence(Dictionary<int, MetaTutorialStepConfig> steps)
        {
            _steps = steps;
        }

        [JsonIgnore]
        public int CurrentStep
        {
            get { return _currentStep; }
        }

        public bool IsFinished
        {
            // Compares the counter with the entry count, so this means finished only when the keys
            // run from 0 to Count-1.
            get { return _currentStep >= _steps.Count; }
        }

        public void SetCurrentStep(Option<int> currentStep)
        {
            // With no stored value, progress restarts at step 0.
            _currentStep = currentStep.HasValue ? currentStep.Value : 0;
        }

        public Option<MetaTutorialStepConfig> GetNextStep(HashSet<string> activeViews, NodeModel selectedNode = null)
        {
            if (RequiredFeature == Feature.None || ServiceLocator.Get<IConfigService>().IsFeatureEnabled(RequiredFeature))
            {
                // A missing key returns None and does not advance the counter.
                if (_steps.ContainsKey(_currentStep))
                {
                    var worldId = ServiceLocator.Get<IMapService>().CurrentWorld.ID;
                    if (_steps[_currentStep].IsTriggerViewActive(activeViews, worldId) && _steps[_currentStep].IsTriggerNodeSelected(selectedNode))
                    {
                        // The key is saved before advancing, so a step is returned exactly once.
                        var currentValue = _currentStep;
                        AdvanceStepCounter();
                        return _steps[currentValue];
                    }
                }
            }
            return Option.None;
        }

        private void AdvanceStepCounter()
        {
            _currentStep++;
        }
        #endregion
    }
}
