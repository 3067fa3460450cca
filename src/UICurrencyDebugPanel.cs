/*
 * Debug readout of hard currency and three soft currencies from the player state service. Awake
 * fills the labels once. While the panel is enabled, it refreshes on each inventory state change.
 * OnDisable unsubscribes only if the service is still registered.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UICurrencyDebugPanel : MonoBehaviour
    {
        public Text hcText;
        public Text scaText;
        public Text scbText;
        public Text sccText;

        void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so each enable adds exactly one handler.
            ServiceLocator.Get<IPlayerStateService>().OnInventoryStateChange += UpdateUI;
        }

        void OnDisable()
        {
            // The Has check lets the panel be disabled after the service has been removed.
            if (ServiceLocator.Has<IPlayerStateService>()) {
                ServiceLocator.Get<IPlayerStateService>().OnInventoryStateChange -= UpdateUI;
            }
        }

        void Awake()
        {
            UpdateUI();
        }

        void UpdateUI()
        {
            hcText.text = "HC: " + ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(ResourceType.HardCurrency);
            scaText.text = "Sc A: "+ ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(ResourceType.SoftCurrencyA);
            scbText.text = "Sc B: " + ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(ResourceType.SoftCurrencyB);
            sccText.text = "Sc C: " + ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(ResourceType.SoftCurrencyC);
        }
    }
}
