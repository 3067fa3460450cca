/*
 * Shows one pre-game objective row: a localized label, plus either the objective icon or a
 * complete/incomplete marker.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class PregameObjectiveDisplay : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public Image Icon;
        public Image Complete;
        public Image Incomplete;

        public void SetupObjective(IObjective objective, int sortingLayerID, bool showStatus=false)
        {
            // Null and MovesObjective entries hide the row entirely, so a panel with spare rows
            // simply shows fewer.
            if (objective == null || objective is MovesObjective)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            
            Label.text = LocalizationHelper.Localize(objective);
            SetupVisuals(showStatus, objective);

            // Without showStatus both markers are hidden; with it, exactly one shows, chosen by
            // CurrentStatus.IsCompleted.
            Complete.gameObject.SetActive(showStatus && objective.CurrentStatus.IsCompleted );
            Incomplete.gameObject.SetActive(showStatus && !objective.CurrentStatus.IsCompleted );
        }

        public void SetupVisuals(bool showStatus, IObjective objective)
        {
            string iconPath = ResourceLocator.GetObjectiveIconFor(objective);

            // With no icon path the previous sprite stays on Icon, and Icon is hidden whenever
            // showStatus is set.
            if (!String.IsNullOrEmpty(iconPath))
            {
                Icon.sprite = Resources.Load<Sprite>(iconPath);
                Icon.enabled = true;
            }
            
            Icon.gameObject.SetActive(!showStatus);
        }

    }
    
}
