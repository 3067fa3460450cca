/*
 * Fills in the level and last save labels for a player state, skipping any label left unassigned
 * and doing nothing for a null state.
 */
using TMPro;
using UnityEngine;

namespace DorlaRia
{
    public class PlayerStateLevelView : MonoBehaviour
    {
        public TextMeshProUGUI LevelDescriptionText;
        public TextMeshProUGUI LevelNumberText;
        public TextMeshProUGUI SaveTimeDescriptionText;
        public TextMeshProUGUI SaveTimeText;
        
        public void Setup(PlayerState playerState, string levelDescription)
        {
            if (playerState == null)
            {
                return;
            }

            if (LevelDescriptionText)
            {
                LevelDescriptionText.text = levelDescription;
            }
            
            if (LevelNumberText)
            {
                // Without node states or level data, the highest level shows as "1".
                if (playerState.NodeStates != null && playerState.NodeStates.Levels != null)
                {
                    LevelNumberText.text = playerState.HighestUnlockedLevelNumber.ToString();
                }
                else
                {
                    LevelNumberText.text = "1";
                }
            }

            if (SaveTimeDescriptionText)
            {
                SaveTimeDescriptionText.text = JPLocalization.uiIdentityConflictLastSaved;
            }

            if (SaveTimeText)
            {
                var currentTime = JPTime.Now;
                var stateTime = JPTime.CustomTimeStamp(playerState.TimeStamp);
                var difference = currentTime - stateTime;
                // Minutes round up a partial minute and wrap at 60, so 61 seconds shows 2m.
                var tMinutes = Mathf.CeilToInt(difference / 60f) % 60;
                var tHours = difference / 3600;
                var tDays = tHours / 24;
        
                // Days appear only past 24 hours, with hours reduced to the remainder; at exactly
                // 24 hours days is zeroed and the text reads 0d 24h.
                if (tHours > 24)
                    tHours = tHours - (tDays * 24);
                else
                    tDays = 0;

                SaveTimeText.text = string.Format("{0}d {1}h {2}m", tDays, tHours, tMinutes);
            }
        }
    }
}
