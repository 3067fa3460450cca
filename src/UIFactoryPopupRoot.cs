using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// Build view of the factory popup: the build cost, the build progress collected from levels,
    /// and a note when the player cannot pay the cost.
    /// </summary>
    public class UIFactoryPopupRoot : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public UIResourceList BuildCost;
        public TextMeshProUGUI ProgressLabel;
        public Image ProgressBar;
        public TextMeshProUGUI BuildButtonLabel;
        public TextMeshProUGUI NotEnoughLabel;

        void OnValidate()
        {
        }

        /// <summary>
        /// config.CurrentAmount is the build progress. The note uses the same check as the build
        /// button (FactoryPopupUIView.OnBuyButtonPressed).
        /// </summary>
        public void Setup(FactoryResourcesPopupConfig config)
        {
            Resource cost = config.Node.GetFactoryBuildCost();

            Title.text = JPLocalization.uiFactorypopupRebuildTitle;
            Description.text = JPLocalization.uiFactorypopupDescription;
            BuildButtonLabel.text = JPLocalization.uiFactorypopupRebuildButton;

            BuildCost.Setup(cost);

            ProgressLabel.text = string.Format("{0}/{1}", config.CurrentAmount, cost.amount);
            ProgressBar.fillAmount = cost.amount > 0 ? Mathf.Clamp01((float)config.CurrentAmount / cost.amount) : 1f;

            NotEnoughLabel.text = JPLocalization.uiFactorypopupNotenough;
            NotEnoughLabel.gameObject.SetActive(!ServiceLocator.Get<IPlayerStateService>().HasEnoughResource(cost));
        }

        /// <summary>
        /// The cost containers, pulsed by the view when the player cannot pay.
        /// </summary>
        public UIResourceList GetResourceContainers()
        {
            return BuildCost;
        }
    }
}
