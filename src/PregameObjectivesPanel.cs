/*
 * Spreads a list of objectives over a fixed set of display rows, one objective per row in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class PregameObjectivesPanel : MonoBehaviour
    {
        public List<PregameObjectiveDisplay> ObjectivesDisplay;

        public void Setup(List<IObjective> objectives, int sortingLayerID, bool showStatus = false)
        {
            CleanupObjectiveDisplays();

            for (var i = 0; i < ObjectivesDisplay.Count; i++)
            {
                // Rows past the end of the list get null and hide; objectives beyond the row count
                // are not shown.
                var objective = i < objectives.Count ? objectives[i] : null;
                ObjectivesDisplay[i].SetupObjective(objective, sortingLayerID, showStatus);
            }
        }

        public void CleanupObjectiveDisplays()
        {
        }
    }
}
