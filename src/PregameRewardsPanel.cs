/*
 * Shows one tier's rewards by filling the display slots in order, and shows the tier highlight and
 * blocker according to whether this tier is the current one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
   public class PregameRewardsPanel : MonoBehaviour
   {
       public List<PregameRewardDisplay> RewardsDisplay;
       public Image TierHighlight;
       public Image TierBlocker;

       public void SetupRewards(List<Resource> rewards)
       {
           // Only resources whose type value lies from 100 to 110 inclusive are shown; extra slots
           // get null and hide.
           var tierRewards =
               rewards.Where(reward => (int) reward.type >= 100 && (int) reward.type <= 110).ToList();

           TierHighlight.gameObject.SetActive(tierRewards != null && tierRewards.Count > 0);

           for (var i = 0; i < RewardsDisplay.Count; i++)
           {
               Resource r = tierRewards == null || i >= tierRewards.Count ? null : tierRewards[i];
               RewardsDisplay[i].SetupReward(r);
           }
       }

       public void ShowTierHighlight(bool value)
       {
           // Only the Image's enabled state is set here, while SetupRewards activates its
           // GameObject; both must be on for the highlight to appear.
           TierHighlight.enabled = value;
           if (TierBlocker != null)
           {
               TierBlocker.gameObject.SetActive(!value);
           }
       }
   }
}
