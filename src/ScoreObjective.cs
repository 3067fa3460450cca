namespace DorlaRia
{
    /// <summary>
    /// Reach a score of Amount.
    /// </summary>
    public class ScoreObjective : BasicObjective
    {
        protected override int GetCurrentAmount(LevelPlayStats stats, int currentScore)
        {
            return currentScore;
        }
    }
}
