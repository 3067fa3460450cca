using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// Shows one resource: its icon and its amount. The amount can count to a new value, and the
    /// container can pulse to draw attention.
    /// </summary>
    public class UIResourceContainer : MonoBehaviour
    {
        public const float PULSE_DURATION = 0.4f;
        public static readonly Vector3 PULSE = new Vector3(0.2f, 0.2f, 0f);

        public Image ResourceIcon;
        public TextMeshProUGUI AmountLabel;

        /// <summary>
        /// Hides the amount when false. Read by the next Setup.
        /// </summary>
        public bool NeedsText = true;

        /// <summary>
        /// A copy of the resource given to Setup; TweenTo moves its amount.
        /// </summary>
        public Resource Resource { get; private set; }

        private Tweener _amountTween;
        private Tweener _pulse;

        public void Setup(Resource resource)
        {
            KillAmountTween();
            Resource = new Resource(resource);

            ResourceIcon.sprite = ResourceLocator.GetSpriteForResource(resource.type);
            AmountLabel.gameObject.SetActive(NeedsText);
            SetAmount(resource.amount);
        }

        /// <summary>
        /// Price view: the held amount against the price, e.g. "3/10". No Resource is kept.
        /// </summary>
        public void Setup(string current, string price, string iconName)
        {
            KillAmountTween();
            Resource = null;

            ResourceIcon.sprite = ResourceLocator.GetSpriteForName(iconName);
            AmountLabel.gameObject.SetActive(true);
            AmountLabel.text = string.Format("{0}/{1}", current, price);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Counts the shown amount to the given one over duration seconds, then calls onFinished.
        /// </summary>
        public void TweenTo(int amount, float duration, Action onFinished)
        {
            KillAmountTween();

            _amountTween = DOTween.To(value => SetAmount(Mathf.RoundToInt(value)), Resource.amount, amount, duration)
                .OnComplete(() =>
                {
                    _amountTween = null;
                    SetAmount(amount);
                    if (onFinished != null)
                    {
                        onFinished();
                    }
                });
        }

        public void Pulse()
        {
            if (_pulse != null)
            {
                _pulse.Kill(true);
            }
            _pulse = transform.DOPunchScale(PULSE, PULSE_DURATION, 10, 1f);
        }

        private void SetAmount(int amount)
        {
            Resource.amount = amount;
            AmountLabel.text = Localization.FormatNumber(amount);
        }

        private void KillAmountTween()
        {
            if (_amountTween != null)
            {
                _amountTween.Kill();
                _amountTween = null;
            }
        }

        void OnDestroy()
        {
            KillAmountTween();
        }
    }
}
