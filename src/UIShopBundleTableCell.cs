/*
 * Shop cell for one bundle offer. It fills the price, pre-discount price, discount and title
 * labels from the OfferConfig and the payment service, and shows up to ItemCells.Count content
 * items. It also shows a countdown to the offer's end, which Setup refreshes immediately and the
 * scheduler refreshes while the cell is enabled. A buy press plays a sound and raises
 * OnCellPressed with the offer Id, which the owning view listens to.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIShopBundleTableCell : MonoBehaviour
    {
        // ---------------------------------------------------------------
        // Inspector
        // ---------------------------------------------------------------

        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI PriceLabel;
        public TextMeshProUGUI NonDiscountedPriceLabel;
        public TextMeshProUGUI DiscountLabel;
        public TextMeshProUGUI TimeLabel;
        public List<UIBundleItemCell> ItemCells;
        
        // ---------------------------------------------------------------
        // Private
        // ---------------------------------------------------------------
        
        private string _offerId;
        /// <summary>
        /// The ID returned by ScheduleAction in OnEnable, which OnDisable uses to cancel that
        /// scheduled refresh.
        /// </summary>
        private int _scheduledUpdateID;
        
        // ---------------------------------------------------------------
        // Events
        // ---------------------------------------------------------------
        public event Action<string> OnCellPressed = (str) => {};

        public void Setup(OfferConfig offerConfig)
        {
            _offerId = offerConfig.Id;
            
            var paymentService = ServiceLocator.Get<IPaymentService>();
            PriceLabel.text = paymentService.PriceTextForProductIdentifier(offerConfig.ProductIdentifier);
            NonDiscountedPriceLabel.text = paymentService.NonDiscountedPriceText(offerConfig.ProductIdentifier, offerConfig.DiscountInPercent);
            // DiscountLabel, TimeLabel and TitleLabel are optional; Unity's object truth test
            // skips them when they are unassigned.
            if (DiscountLabel)
            {
                DiscountLabel.text = JPLocalization.UiBundleDiscountWithPercentage(offerConfig.DiscountInPercent.ToString());
            }

            if (TimeLabel)
            {
                TimeLabel.gameObject.SetActive(false);
            }

            if (TitleLabel && offerConfig.MetaVisual != null)
            {
                TitleLabel.text = JPLocalization.GetContent(offerConfig.MetaVisual.NameLocalisationKey);
            }

            UpdateItemCells(offerConfig.Content);
            UpdateTimeLabel();
        }

        private void OnEnable()
        {
            // Each enable schedules UpdateTimeLabel again and OnDisable cancels it by this ID, so
            // toggling the cell does not leave old schedules behind.
            _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(UpdateTimeLabel, 1, true);
        }

        private void OnDisable()
        {
            // The scheduler service may already be gone when the cell is disabled, in which case
            // the cancel is skipped.
            if (ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
            }
        }
        
        private void UpdateItemCells(List<Resource> resources)
        {
            for (int i = 0; i < ItemCells.Count; i++)
            {
                // Item cells past the content count, or all of them when Content is null, are
                // hidden.
                if (resources != null && resources.Count > i)
                {
                    var resource = resources[i];
                    ItemCells[i].Setup(resource);
                    ItemCells[i].gameObject.SetActive(true);
                }
                else
                {
                    ItemCells[i].gameObject.SetActive(false);
                }
            }
        }

        private void UpdateTimeLabel()
        {
            // Before the first Setup, _offerId is null and the label is left alone.
            if (_offerId != null && TimeLabel)
            {
                int secondsLeft = ServiceLocator.Get<IOffersService>().SecondsLeftForOfferId(_offerId);
                int hours, minutes, seconds;
                // Example: 3725 seconds gives 1 hour, 62 % 60 = 2 minutes and 5 seconds, shown as
                // "1:02:05".
                hours = secondsLeft / 3600;
                minutes = Mathf.FloorToInt(secondsLeft / 60f) % 60;
                seconds = Mathf.FloorToInt(secondsLeft) % 60;

                TimeLabel.text = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
            
                // With 0 or fewer seconds left, the label is hidden.
                TimeLabel.gameObject.SetActive(secondsLeft > 0);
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
            OnCellPressed(_offerId);
        }
        
    }
}
