/*
 * Builds the read-only data the pre-game screen is shown with: a NodePath made from the area ID,
 * the map node's branch name and index, and the overall level number, plus the level's objectives
 * grouped by tier. The constructor stores its inputs and then turns the list of objective config
 * arrays into IObjective lists, so ObjectivesByTier is filled by the time the object is returned.
 */
using System.Collections.Generic;

namespace DorlaRia
{
    public class PreGameUIConfig
    {
        public readonly MapNodeConfig MapNodeConfig;
        
        public readonly int SelectedTier;
        
        public readonly Dictionary<int, List<IObjective>> ObjectivesByTier;

        public readonly NodePath LevelIdentifier;

        public PreGameUIConfig(int overallLevelNumber, int areaID, MapNodeConfig mapNodeConfig, int selectedTier, List<ObjectiveConfig[]> objectives)
        {
            // Compute level identifier
            LevelIdentifier = new NodePath(areaID, mapNodeConfig.branchName, mapNodeConfig.Index, overallLevelNumber);
            
            MapNodeConfig = mapNodeConfig;
            
            SelectedTier = selectedTier;

            ObjectivesByTier = new Dictionary<int, List<IObjective>>();
            CreateObjectives(objectives);
        }

        /// <summary>
        /// Tier keys are the list index plus one, so configs[0] becomes tier 1. A null list leaves
        /// the dictionary empty, and a null array still gets an empty list for its tier.
        /// </summary>
        private void CreateObjectives(List<ObjectiveConfig[]> configs)
        {
            if (configs != null)
            {
                for (var i = 0; i < configs.Count; i++)
                {
                    var tier = i + 1;
                    ObjectivesByTier.Add(tier, new List<IObjective>());
                    if (configs[i] != null)
                    {
                        for (var j = 0; j < configs[i].Length; j++)
                        {
                            var o = configs[i][j];
                            ObjectivesByTier[tier].Add(ObjectiveFactory.CreateObjective(o));
                        }

                        MoveScoreObjectiveToLastPosition(ObjectivesByTier[tier]);
                    }

                }
            }
        }

        private void MoveScoreObjectiveToLastPosition(List<IObjective> objectives)
        {
            // Reorders the list in place; the final order is whatever VisualObjectiveComparer
            // defines.
            objectives.Sort(new VisualObjectiveComparer());
        }
    }
}
