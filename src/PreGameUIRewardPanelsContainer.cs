/*
 * Fills the pre-game rewards area: one PregameRewardsPanel per tier, the soft-currency reward
 * container, the completion chart and the fill bars between tiers. Setup is the single entry
 * point. It sets up the container, fills and highlights the panels, and then shows fill bars based
 * on the current tier and whether the highest tier is being replayed.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class PreGameUIRewardPanelsContainer : MonoBehaviour
   {
       public PregameRewardsPanel[] Panels;
       public UISoftCurrencyRewardContainer HCRewardContainer;
       public Image[] FillBars;
       public TextMeshProUGUI RewardsLabel; 
       public TextMeshProUGUI SoftCurrencyRewardLabel;
       public GameObject CompletionChart;

       private void OnValidate()
       {
       }

       private void SetupSoftCurrencyContainer(List<List<Resource>> rewards, int tier)
       {
           // The flag handed to HCRewardContainer is true only when HasEnoughResource reports the
           // player lacks one SoftCurrencyA and the checked rewards contain no soft currency type.
           var hasSoftCurrency = ServiceLocator.Get<IPlayerStateService>().HasEnoughResource(new Resource(ResourceType.SoftCurrencyA, 1));
           var rewardSoftCurrency = false;
           foreach (List<Resource> currentResources in rewards)
           {
               rewardSoftCurrency = currentResources.Where(resource => API.SoftCurrency.IsSoftCurrency(resource.type)).Count() > 0;
           }
           HCRewardContainer.Setup(rewards, hasSoftCurrency == false && rewardSoftCurrency == false);
       }

       /// <summary>
       /// Tier is 1-based, so tier 1 reads resources[0]. The overload below returns the first
       /// matching resource's amount, or 0 when none matches.
       /// </summary>
       private int CurrencyCount(ResourceType requestedType, List<List<Resource>> resources, int tier)
       {
           return CurrencyCount(requestedType, resources[tier - 1]);
       }

       private int CurrencyCount(ResourceType requestedType, List<Resource> resources)
       {
           Resource r = resources.FirstOrDefault(res => res.type == requestedType);
           return r != null ? r.amount : 0;
       }
       
       public void Setup(List<List<Resource>> rewardsForTiers, int currentTier, bool replayHighestTier, bool showCompletionChart)
       {
            CompletionChart.gameObject.SetActive(showCompletionChart);
            SetupSoftCurrencyContainer(rewardsForTiers, currentTier);
            
            for (int i = 0; i < rewardsForTiers.Count; i++)
            {
                Panels[i].SetupRewards(rewardsForTiers[i]);
                Panels[i].ShowTierHighlight(currentTier - 1 == i);
            }

            // This loop assumes at least three panels. With two tiers, panels 0 and 1 stay visible
            // and panel 2 is hidden.
            for (int i = 0; i < 3; i++)
            {
                bool visible = i < rewardsForTiers.Count;
                Panels[i].gameObject.SetActive(visible);
            }

           for (int i = 0; i < FillBars.Length; i++)
           {
               FillBars[i].gameObject.SetActive(false);
           }

           // Replaying needs at least four fill bars: tier 3 shows bar 2 and any other tier shows
           // bar 3. Otherwise bar i shows when currentTier exceeds i + 1, so tier 3 shows bars 0
           // and 1.
           if (replayHighestTier)
           {
               if (currentTier == 3)
               {
                   FillBars[2].gameObject.SetActive(true);
               }
               else
               {
                   FillBars[3].gameObject.SetActive(true);
               }
           }
           else
           {
               for (int i = 0; i < 3; i++)
               {
                   FillBars[i].gameObject.SetActive(currentTier > i + 1);
               }
           }

           RewardsLabel.enabled = !replayHighestTier;
       }
   }
}
