/*
 * Churn groups; ChurnPredictionService returns None when the player fits no group.
 */
namespace DorlaRia
{
    public enum ChurnGroup
    {
        None,
        Normal
    }
}
