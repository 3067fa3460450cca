/*
 * Picks piece sizes whose weighting changes over the course of a level. Configure must run first;
 * it stores base weights per size and an equation, and each GetRandomSizeForStep call reweights
 * them for the given step before drawing one.
 */
using UnityEngine;

namespace DorlaRia {
    internal class SizeProgression {
        public SizeProgression() {
        }

        // variables used to calculate the complex sizes
        int _totalSteps;
        IndexedWeights _baseSizeWeights;
        IndexedWeights _currentSizeWeights;
        ISizeEquation _equation;

        public void Configure(SizeWeightConfig sizeWeightConfig, int totalSteps, int maxJellySize,
            ISizeEquation equation) {
            _totalSteps = totalSteps;
            _equation = equation;
            // There is one slot per size from 0 to maxJellySize, so a maxJellySize of 5 gives 6
            // slots.
            _baseSizeWeights = new IndexedWeights(maxJellySize + 1);
            foreach (var keyVal in sizeWeightConfig.WeightBySize) {
                // A size above the maximum is logged as an error but still passed to
                // SetWeightByIndex.
                if (keyVal.Key > maxJellySize) {
                    Debug.LogError("This is not the size you are looking for...");
                }

                _baseSizeWeights.SetWeightByIndex(keyVal.Key, keyVal.Value);
            }
        }

        public int GetRandomSizeForStep(int step) {
            // calculate the weights for the current step, find the weighted piece and return it
            _currentSizeWeights = _equation.CalculateWeights(_baseSizeWeights, step, _totalSteps);
            return _currentSizeWeights.GetRandomIndex();
        }
    }
}
