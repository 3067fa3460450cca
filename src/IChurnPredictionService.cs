/*
 * Tracks finished levels and reports the player's current churn group.
 */
namespace DorlaRia
{
    public interface IChurnPredictionService : IService
    {
        void TrackFinishLevel();
        ChurnGroup GetCurrentChurnGroup();
    }
}
