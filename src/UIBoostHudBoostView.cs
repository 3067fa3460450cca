/*
 * Displays one boost button: its owned amount or a plus image when none are owned, a lock when the
 * matching feature is not unlocked, and image alpha that follows the toggle's interactable state.
 * Awake sets the label and lock once; UIBoostHud calls UpdateLabel and UpdateImageTransparency
 * afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIBoostHUDBoostView : MonoBehaviour
    {
        public TextMeshProUGUI AmountLabel;
        public Image PlusImage;
        public Image CounterBackground;
        /// <summary>
        /// Used to read the owned amount from the player state, to map to a Feature for the lock,
        /// and by UIBoostHud to match the armed boost.
        /// </summary>
        public BoostType BoostType;
        public Image Lock;

        Animator _boostButtonAnimator;
        public Animator BoostButtonAnimator {
            get {
                if (_boostButtonAnimator == null) {
                    _boostButtonAnimator = gameObject.GetComponent<Animator>();
                }
                return _boostButtonAnimator;
            }
        }

        Toggle _toggle;
        public Toggle Toggle {
            get {
                if (_toggle == null) {
                    _toggle = gameObject.GetComponent<Toggle>();
                }
                return _toggle;
            }
        }

        /// <summary>
        /// Takes the alpha from the toggle's ColorBlock, normal or disabled, so images outside the
        /// toggle's target graphic fade the same way; their RGB is kept.
        /// </summary>
        public void UpdateImageTransparency()
        {
            float alpha;
            if (Toggle.interactable) {
                alpha = Toggle.colors.normalColor.a;
            } else {
                alpha = Toggle.colors.disabledColor.a;
            }
            Color col = PlusImage.color;
            PlusImage.color = new Color(col.r, col.g, col.b, alpha);
            col = CounterBackground.color;
            CounterBackground.color = new Color(col.r, col.g, col.b, alpha);
            AmountLabel.alpha = alpha;
        }

        /// <summary>
        /// UpdateLock runs only here, so the lock icon shows the unlock state as it was at Awake.
        /// </summary>
        void Awake()
        {
            UpdateLabel();
            UpdateLock();
        }

        void UpdateLock()
        {
            Feature feature = GetBoostAsFeatureEnum();
            bool isUnlocked = ServiceLocator.Get<IPlayerStateService>().IsFeatureUnlocked(feature);
            Lock.gameObject.SetActive(!isUnlocked);
        }

        /// <summary>
        /// Boost types without a case map to Feature.None, and the lock then depends on what the
        /// player state service reports for None.
        /// </summary>
        Feature GetBoostAsFeatureEnum()
        {
            switch (BoostType) {
                case BoostType.Grow:
                    return Feature.BoostGrow;
                case BoostType.Meteor:
                    return Feature.BoostMeteor;
                case BoostType.Swap:
                    return Feature.BoostSwap;
                default:
                    return Feature.None;
            }
        }

        /// <summary>
        /// Example: an amount of 3 shows the label "3" and hides the plus image; an amount of 0
        /// hides the label and shows the plus image.
        /// </summary>
        public void UpdateLabel()
        {
            int boostAmount = ServiceLocator.Get<IPlayerStateService>().GetBoostAmount(BoostType);
            bool hasBoosts = boostAmount > 0;
            AmountLabel.text = boostAmount.ToString();
            AmountLabel.gameObject.SetActive(hasBoosts);
            PlusImage.gameObject.SetActive(!hasBoosts);
        }
    }
}
