/*
 * Fills a boost popup from the node's boost config and a resource pack, showing either a claim
 * state or an already-awarded state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorlaRia
{
	public class UIBoostPopupRoot : MonoBehaviour
	{
		public UIResourceContainer AwardedBoost;
		public Button ClaimButton;
		public TextMeshProUGUI Title;
		public TextMeshProUGUI Info;
		public TextMeshProUGUI AwardedAmount;
		public Button CloseButton;

		void OnValidate()
		{
		}

		public void Setup(ResourcesPopupConfig config, ResourcePack resPack, bool awarded) {
			Title.text = config.Node.NodeConfig.BoostNode.Name;
			Info.text = config.Node.NodeConfig.BoostNode.GetInfoText();
			// awarded switches the whole layout. When false, the resource text, the "You just got
			// N boosts" line and the claim button show. When true, only the close button shows.
			AwardedBoost.NeedsText = !awarded;
			AwardedBoost.Setup(resPack.Content);
			AwardedAmount.text = string.Format("You just got {0} boosts for FREE!", resPack.Content.amount);
			AwardedAmount.enabled = !awarded;
			ClaimButton.gameObject.SetActive(!awarded);
			CloseButton.gameObject.SetActive(awarded);
		}
	}
}
