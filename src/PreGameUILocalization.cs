/*
 * Sets the objectives label from JPLocalization once, when Unity calls Start.
 */
using TMPro;
using UnityEngine;

namespace DorlaRia
{
    public class PreGameUILocalization : MonoBehaviour
    {
        public TextMeshProUGUI ObjectivesLabel;
        
        private void Start()
        {
            ObjectivesLabel.text = JPLocalization.uiPregameSceneObjectives;
        }
    }
}
