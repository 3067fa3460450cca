namespace DorlaRia
{
    /// <summary>
    /// Collecting Amount modifiers of one type (Param) loses the level.
    /// </summary>
    public class DontCollectModifierObjective : CollectModifierObjective
    {
        public override ObjectiveType ObjectiveType
        {
            get { return ObjectiveType.LoseObjective; }
        }
    }
}
