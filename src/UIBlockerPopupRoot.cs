/*
 * Fills a blocker popup from a BlockerPopupConfig: the header texts, then price and unlock info,
 * the main or blocked button, the required-level label and the illustration with its optional
 * slime overlay.
 */
using DG.Tweening;
using Substance.Collections.Immutable;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class UIBlockerPopupRoot : MonoBehaviour
	{
		//HEADER
		public TextMeshProUGUI Title;
		public TextMeshProUGUI Info;

		//LOCKED
		public TextMeshProUGUI UnlockPriceInfo;
		public TextMeshProUGUI RequiresLevelLabel;
		public Button MainButton;
		public TextMeshProUGUI MainButtonLabel;
		public Button BlockedButton;
		public TextMeshProUGUI BlockedButtonLabel;
		public Image Illustration;
		public Image SlimeThatCovers;
		public GameObject UnlockInfo;
		public UIResourceContainer PriceContainer;

		private UIBuildingIconContainer _buildingIconContainer;
		public UIBuildingIconContainer BuildingIconContainer
		{
			get
			{
				// The ?? caches the first non-null lookup; while the lookup returns null it is
				// retried on every access.
				return _buildingIconContainer ?? (_buildingIconContainer = MonoSingletons.Get<UIBuildingIconContainer>());
			}
		}

		private void OnValidate()
		{
		}

		internal UIResourceContainer GetResourceContainers()
		{
			return PriceContainer;
		}

		public void Setup(BlockerPopupConfig config)
		{
			Title.text = config.Title;
			Info.text = config.Info;

			SetupUnlockInfo(config);
			SetupButtons(config);
			SetupRequiredLevel(config);
			SetupIllustration(config);
		}

		/// <summary>
		/// If the required level is not completed, the label is shown and turned red; otherwise it
		/// is hidden and its colour is left unchanged.
		/// </summary>
		private void SetupRequiredLevel(BlockerPopupConfig config)
		{
			RequiresLevelLabel.text = JPLocalization.UiMonumentLockedPopupRequireLevelWithValue(config.RequiredLevel.ShownLevelIndex.ToString());

			Color greenColor;
			ColorUtility.TryParseHtmlString("#6aa84f", out greenColor);

			Color redColor;
			ColorUtility.TryParseHtmlString("#c30000", out redColor);

			if(!config.RequiredLevel.State.IsCompleted)
				RequiresLevelLabel.color = redColor;

			RequiresLevelLabel.gameObject.SetActive(!config.RequiredLevel.State.IsCompleted);
		}

		/// <summary>
		/// With no icon for the node, the method returns before touching the slime, so the slime
		/// keeps whatever state it had. Otherwise the slime is hidden and shown again only if a
		/// slime sprite exists.
		/// </summary>
		private void SetupIllustration(BlockerPopupConfig config)
		{
			if(BuildingIconContainer == null)
			{
				JPDebug.LogWarning("UIBlockerPopupRoot", "Couldn't find BuildingIconContainer.");
				Illustration.gameObject.SetActive(false);
				return;
			}

			var monumentImage = BuildingIconContainer.GetIconFor(config.Node);

			if(monumentImage != null)
			{
				Illustration.sprite = monumentImage.sprite;
				Illustration.gameObject.SetActive(true);
			}
			else
			{
				Illustration.gameObject.SetActive(false);
				return;
			}

			SlimeThatCovers.gameObject.SetActive(false);

			monumentImage = BuildingIconContainer.GetSlimeFor(config.Node);

			if(monumentImage != null)
			{
				SlimeThatCovers.sprite = monumentImage.sprite;
				SlimeThatCovers.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// The unlock info shows only when the node is Unlocked and the player holds at least 1
		/// SoftCurrencyA, whatever HasEnoughResources says.
		/// </summary>
		private void SetupUnlockInfo(BlockerPopupConfig config)
		{
			SetupPriceContainer(config.Price, config.CurrentResources);

			UnlockPriceInfo.text = config.HasEnoughResources ? JPLocalization.uiMonumentReadyToGetCleanPopupUseJellyBees : JPLocalization.uiMonumentReadyToGetCleanPopupNotEnoughJellybees;

			UnlockInfo.gameObject.SetActive(config.Node.State.InteractionState == InteractionState.Unlocked && ServiceLocator.Get<IPlayerStateService>().HasEnoughResource(new Resource(ResourceType.SoftCurrencyA, 1)));
		}

		/// <summary>
		/// Both buttons start hidden. When ShowMainButton is set, enough resources shows MainButton
		/// and too few shows BlockedButton, and either gets the same label and "Normal" trigger.
		/// </summary>
		private void SetupButtons(BlockerPopupConfig config)
		{
			MainButton.gameObject.SetActive(false);
			BlockedButton.gameObject.SetActive(false);

			bool showMainButton = config.ShowMainButton;

			if(showMainButton)
			{
				var mainButtonText = config.MainButtonLabel;
				var enabledButtonAnimation = "Normal";
				var mainButton = config.HasEnoughResources ? MainButton : BlockedButton;
				var mainButtonLabel = config.HasEnoughResources ? MainButtonLabel : BlockedButtonLabel;

				mainButton.gameObject.SetActive(true);
				mainButtonLabel.text = mainButtonText;

				mainButton.animationTriggers.normalTrigger = enabledButtonAnimation;
			}
		}

		/// <summary>
		/// A null price hides the container, and nothing here shows it again for a later non-null
		/// price.
		/// </summary>
		private void SetupPriceContainer(Resource price, int CurrentResources)
		{
			if(price != null)
				PriceContainer.Setup(CurrentResources.ToString(), price.amount.ToString(), ResourceLocator.GetSpriteNameForResource(price.type));
			else
				PriceContainer.gameObject.SetActive(false);
		}
	}
}
