/*
 * Shows one resource list per reward, keeping only each reward's hard currency entries. Setup
 * hides all lists, then fills and shows CurrencyList[i] for reward i, doubling x and y scale when
 * shouldScale is set. Rewards must not outnumber CurrencyList: three rewards with two lists throw
 * at i = 2.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorlaRia
{
    public class UISoftCurrencyRewardContainer : MonoBehaviour
    {
        void OnValidate()
        {
        }

        public void Setup(List<List<Resource>> rewards, bool shouldScale = false)
        {
            HideAll();

            for (int i = 0; i < rewards.Count; i++) {
                List<Resource> reward = rewards[i];
                // A reward without hard currency still shows its list, with an empty resource set.
                var hardCurrencyReward = reward.Where(r => r.type == ResourceType.HardCurrency).ToList();
                CurrencyList[i].Setup(hardCurrencyReward, null);
                CurrencyList[i].gameObject.SetActive(true);
                // The scale is reset to one when shouldScale is false, so a list scaled by an
                // earlier Setup does not stay doubled.
                CurrencyList[i].transform.localScale = shouldScale ? new Vector3(2f, 2f, 1f) : Vector3.one;
            }
        }

        private void HideAll()
        {
            foreach (var resourceList in CurrencyList) {
                resourceList.gameObject.SetActive(false);
            }
        }

        public UIResourceList[] CurrencyList;
    }
}
