/*
 * Derives weights from base weights for a given step out of totalSteps.
 */
namespace DorlaRia
{
    public interface ISizeEquation
    {
        IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps);
    }
}
