/*
 * Wraps the coin resource view in the HUD: UpdateUI is forwarded to it unchanged, and the buy-more
 * button is hidden on Awake and otherwise only has its interactable state set by callers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DorlaRia
{
    public class UIHudCoinsView : MonoBehaviour
    {
        public UIMapHUDResourceView CoinContainer;
        public Button BuyMoreCoinsButton;
        public Image BuyMoreImage;

        void OnValidate()
        {
        }

        void Awake()
        {
            DisablePaymentsForNameTest();
        }

        /// <summary>
        /// Because the button is hidden here, ActivateBuyMoreButton changes only interactability,
        /// never visibility.
        /// </summary>
        void DisablePaymentsForNameTest()
        {
            BuyMoreCoinsButton.gameObject.SetActive(false);
        }

        public void ActivateBuyMoreButton(bool state)
        {
            BuyMoreCoinsButton.interactable = state;
        }

        public void UpdateUI(bool showPastState, bool shouldAnimate, Action onUpdateFinished)
        {
            CoinContainer.UpdateUI(showPastState, shouldAnimate, onUpdateFinished);
        }
    }
}
