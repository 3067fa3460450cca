/*
 * Shop cell for one coin offer, showing the price from the payment service, a bonus line, an
 * optional deal badge and the base coin amount. A buy press plays a sound and raises OnCellPressed
 * with the offer Id.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIShopTableCell : MonoBehaviour
    {
        // ---------------------------------------------------------------
        // Inspector
        // ---------------------------------------------------------------
        
        public TextMeshProUGUI PriceLabel;
        public TextMeshProUGUI DiscountLabel;
        public TextMeshProUGUI AmountLabel;
        public Image DealImage;
        public TextMeshProUGUI DealLabel;
        
        // ---------------------------------------------------------------
        // Private
        // ---------------------------------------------------------------
        private string _bundleId;

        // ---------------------------------------------------------------
        // Events
        // ---------------------------------------------------------------

        public event Action<string> OnCellPressed = (bundleId) => { };

        // ---------------------------------------------------------------
        // Public
        // ---------------------------------------------------------------
        
        public void Setup(OfferConfig shopItem)
        {
            _bundleId = shopItem.Id;
            var paymentService = ServiceLocator.Get<IPaymentService>();
            PriceLabel.text = paymentService.PriceTextForProductIdentifier(shopItem.ProductIdentifier);
            // A bonus of 0 or less leaves the bonus label empty.
            DiscountLabel.text = shopItem.MetaVisual.CoinBonus <= 0 ? string.Empty : JPLocalization.UiShopPlusFreeWithAmount(shopItem.MetaVisual.CoinBonus.ToString());

            // The badge shows when either flag is set; with both set, the most-popular text wins
            // because it is assigned last.
            if (shopItem.MetaVisual.BestDeal || shopItem.MetaVisual.MostPopular)
            {
                DealImage.gameObject.SetActive(true);
                
                if (shopItem.MetaVisual.BestDeal)
                {
                    DealLabel.text = JPLocalization.uiShopBestDeal;
                }
                if (shopItem.MetaVisual.MostPopular)
                {
                    DealLabel.text = JPLocalization.uiShopMostPopular;
                }
            }
            else
            {
                DealImage.gameObject.SetActive(false);
            }

            // The amount shown excludes the bonus: a hard-currency entry of 120 with CoinBonus 20
            // shows "100" beside the bonus label for 20. With several hard-currency entries the
            // last one wins, and with none, AmountLabel keeps its earlier text.
            if (shopItem.Content != null)
            {
                foreach (Resource resource in shopItem.Content)
                {
                    if (resource.type == ResourceType.HardCurrency)
                    {
                        AmountLabel.text = (resource.amount - shopItem.MetaVisual.CoinBonus).ToString();
                    }
                }
            }
        }
        
        // ---------------------------------------------------------------
        // EventHandlers
        // ---------------------------------------------------------------
        
        public void OnBuyButtonPressed()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
            // OnCellPressed starts with an empty handler, so raising it with no subscribers does
            // not throw.
            OnCellPressed(_bundleId);
        }
    }
}
