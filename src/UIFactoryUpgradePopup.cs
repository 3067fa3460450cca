using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// Upgrade view of the factory popup for a built factory: the upgrade price against the amount
    /// held. A maxed factory shows neither price nor upgrade button.
    /// </summary>
    public class UIFactoryUpgradePopup : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public UIResourceContainer UpgradeCost;
        public Button UpgradeButton;

        void OnValidate()
        {
        }

        /// <summary>
        /// config.CurrentAmount is the player's amount of the cost resource.
        /// </summary>
        public void Setup(FactoryResourcesPopupConfig config)
        {
            Title.text = JPLocalization.uiFactorypopupUpgradeTitle;
            Description.text = JPLocalization.uiFactorypopupDescription;

            bool maxed = config.Node.IsFactoryMaxed;
            UpgradeCost.gameObject.SetActive(!maxed);
            UpgradeButton.gameObject.SetActive(!maxed);

            if (!maxed)
            {
                Resource cost = config.Node.GetFactoryBuildCost();
                UpgradeCost.Setup(config.CurrentAmount.ToString(), cost.amount.ToString(), ResourceLocator.GetSpriteNameForResource(cost.type));
            }
        }
    }
}
