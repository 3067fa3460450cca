using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// The order objectives are shown in: the goals to reach first, then the ones not to reach,
    /// then the move limit, and the score last. Objectives of one kind keep their order.
    /// </summary>
    public class VisualObjectiveComparer : IComparer<IObjective>
    {
        public int Compare(IObjective a, IObjective b)
        {
            return Rank(a).CompareTo(Rank(b));
        }

        static int Rank(IObjective objective)
        {
            if (objective is ScoreObjective)
            {
                return 3;
            }
            if (objective is MovesObjective)
            {
                return 2;
            }
            return objective.ObjectiveType == ObjectiveType.LoseObjective ? 1 : 0;
        }
    }
}
