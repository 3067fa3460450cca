/*
 * Refill panel labels in the lives shop. Setup stores the cost rules, draws once and then redraws
 * every second through the scheduler until disabled. Each redraw computes missing lives from the
 * player state. If no renew timer is present, it asks the shop view to close. Labels are rewritten
 * only when the missing count changes.
 */
using System;
using TMPro;
using UnityEngine;

namespace DorlaRia
{
    public class UIRefillLives : MonoBehaviour
    {
        public TextMeshProUGUI PurchasedLifeCountLabel;
        public TextMeshProUGUI CoinCost;
        public LivesShopUIView LivesShopUIView;

        private int _scheduledUpdateID;

        private int _maxLivesCount;
        private int _singleLifeCost;
        private int _fullLivesCost;
        private bool _refillCostConstant;

        /// <summary>
        /// Starts at -1 so the first update always writes the labels.
        /// </summary>
        private int _shownLivesMissing = -1;

        void OnValidate()
        {
        }

        public void Setup(int maxLivesCount, int singleLifeCost, int fullLivesCost, bool refillCostConstant)
        {
            _maxLivesCount = maxLivesCount;
            _singleLifeCost = singleLifeCost;
            _fullLivesCost = fullLivesCost;
            _refillCostConstant = refillCostConstant;

            UpdateLabels();

            // Repeating one-second action. Its ID is kept so Deactivate or OnDisable can cancel
            // it.
            _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(UpdateLabels, 1f, true,
                null);
        }

        public void DisableLabelUpdate()
        {
            if (ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
            }
        }

        private void OnDisable()
        {
            DisableLabelUpdate();
        }

        private void UpdateLabels()
        {
            IPlayerStateService playerState = ServiceLocator.Get<IPlayerStateService>();
            int currentLives = playerState.GetLivesAmount();

            Option<int> nextLivesUpdateDateSeconds = playerState.GetLivesSecondsUntilRenew();
            if (!nextLivesUpdateDateSeconds.HasValue)
            {
                // No renew time is treated as nothing to refill, so the shop is asked to close
                // without updating labels.
                LivesShopUIView.RequestClose();
                return;
            }

            int missingLives = _maxLivesCount - currentLives;
            DoUpdateLabels(missingLives);
        }

        private void DoUpdateLabels(int missingLives)
        {
            // Unchanged counts skip all work, which keeps the one-second tick cheap.
            if (missingLives != _shownLivesMissing && PurchasedLifeCountLabel != null && CoinCost != null)
            {
                _shownLivesMissing = missingLives;

                PurchasedLifeCountLabel.text = (missingLives == 1) ?
                                                   JPLocalization.uiLivesshopBuyLife :
                                                   JPLocalization.UiLivesshopBuyLivesWithValue(Convert.ToString(missingLives));

                if (_refillCostConstant)
                {
                    CoinCost.text = string.Format("{0}", _fullLivesCost);
                    return;
                }

                // With a max of 5, 10 per life and 52 in full: 3 missing shows 30, and 5 missing
                // shows 52 rather than 50. A constant refill cost always shows 52.
                int coinCost = missingLives == _maxLivesCount ? _fullLivesCost : missingLives * _singleLifeCost;
                CoinCost.text = string.Format("{0}", coinCost);
            }
        }
    }
}
