namespace DorlaRia
{
    /// <summary>
    /// A snapshot of one objective's progress. An objective hands out a new snapshot whenever its
    /// progress changes. Param is what the objective counts (its config param), so displays can
    /// register for updates of just that objective.
    /// </summary>
    public class ObjectiveStatus
    {
        public readonly int TargetAmount;
        public readonly int CurrentAmount;
        public readonly bool IsCompleted;
        public readonly object Param;

        public ObjectiveStatus(int targetAmount, int currentAmount, bool isCompleted, object param)
        {
            TargetAmount = targetAmount;
            CurrentAmount = currentAmount;
            IsCompleted = isCompleted;
            Param = param;
        }
    }
}
