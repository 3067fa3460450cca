/*
 * Fills in the resource card popup for a ResourcesPopupConfig and animates the purchase. Setup
 * shows the first supplied resource and derives a hard currency price from the demanded resources.
 * It then shows either a buy button with that price, or a countdown with a new-offer label,
 * depending on whether the card can be bought yet. A not-enough-coins label appears when the card
 * is buyable but unaffordable. AnimateResources runs one async action group that updates the map
 * HUD, flies the price from the buy button, and flies out each supplied resource while tweening
 * its counter to zero.
 */
using System;
using System.Collections.Generic;
using Alsanor.Broker;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class UIResCardPopupRoot : MonoBehaviour
	{
		public UIResourceList SuppliedResources;
		public Button BuyButton;
		public TextMeshProUGUI BuyButtonLabel;
		public TextMeshProUGUI NotEnoughCoinsLabel;
		public TextMeshProUGUI Title;
		public TextMeshProUGUI ExplanationLabel;
		public TextMeshProUGUI NewOfferLabel;
		public TextMeshProUGUI TimeLeft;
		public UILargeSoftCurrencyImageContainer SCImageContainer;

/// <summary>
/// Used as the price whenever the demanded list is not exactly one hard currency entry.
/// </summary>
public const int FALLBACK_PRICE_HC = 100;
public const float SUPPLIED_RES_LABEL_UPDATE_DURATION = 1.0f;

		private Resource _price;

		private void OnValidate()
		{
			JPDebug.ValidatePropertyAsserted(this, SuppliedResources);
			JPDebug.ValidatePropertyAsserted(this, BuyButton);
			JPDebug.ValidatePropertyAsserted(this, BuyButtonLabel);
			JPDebug.ValidatePropertyAsserted(this, NotEnoughCoinsLabel);
			JPDebug.ValidatePropertyAsserted(this, Title);
			JPDebug.ValidatePropertyAsserted(this, ExplanationLabel);
			JPDebug.ValidatePropertyAsserted(this, NewOfferLabel);
			JPDebug.ValidatePropertyAsserted(this, TimeLeft);
		}

		public void Setup(ResourcesPopupConfig config)
		{
			List<Resource> demand = config.Node.NodeConfig.resourceCardNode.demandedResources;
			List<Resource> supply = config.Node.NodeConfig.resourceCardNode.suppliedResources;
			SetupSuppliedResourceContainer(supply);

			// _price must be set before SetupBuyButton, which reads its amount, and before
			// AnimateResources flies it.
			_price = GetPrice(demand);

			bool canBuy = config.CanBuyCard();
			SetupBuyButton(canBuy);
			bool playerCanAffordCard = ServiceLocator.Get<IPlayerStateService>().HasEnoughResources(demand);
			// Shown only when the card is buyable but the player lacks the demanded resources;
			// during the countdown it stays hidden.
			NotEnoughCoinsLabel.gameObject.SetActive(!playerCanAffordCard && canBuy);
			Title.text = JPLocalization.uiRescardPopupTitle;
			ExplanationLabel.text = LocalizationHelper.GetResCardExplanation(supply);
			NewOfferLabel.text = JPLocalization.uiRescardNewoffer;

			ServiceLocator.Get<ITrackingService>().TrackFunnel(FunnelStep.l018_card_open);
		}

		/// <summary>
		/// time is in seconds, and zero parts are dropped. For example, 3725 gives 01h 02m 05s,
		/// 86400 gives 01d, and 0 or a negative value gives an empty label.
		/// </summary>
		public void UpdateTimeLabel(int time)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds(time);

			string formattedTimeRemaining = string.Empty;

			if(timeSpan.Days > 0)
			{
				formattedTimeRemaining += string.Format("{0:00}d ", timeSpan.Days);
			}

			if(timeSpan.Hours > 0)
			{
				formattedTimeRemaining += string.Format("{0:00}h ", timeSpan.Hours);
			}

			if(timeSpan.Minutes > 0)
			{
				formattedTimeRemaining += string.Format("{0:00}m ", timeSpan.Minutes);
			}

			if(timeSpan.Seconds > 0)
			{
				formattedTimeRemaining += string.Format("{0:00}s", timeSpan.Seconds);
			}

			TimeLeft.text = formattedTimeRemaining;
		}

		private Resource GetPrice(List<Resource> resources)
		{
			int amount = FALLBACK_PRICE_HC;
			// For example, a demand of one hard currency entry of 50 gives 50. Two entries, or one
			// soft currency entry, log a warning and give 100.
			if (resources == null || resources.Count != 1 || 
			    resources[0].type != ResourceType.HardCurrency)
			{
				JPDebug.LogWarning("UIResCardPopupRoot", 
					"Invalid demanded resources on resource card; using fallback HC price.");
			}
			else
			{
				amount = resources[0].amount;
			}

			return new Resource(ResourceType.HardCurrency, amount);
		}

		private void SetupBuyButton(bool canBuy)
		{
			if(canBuy)
			{
				BuyButtonLabel.text = Convert.ToString(_price.amount);
				BuyButton.gameObject.SetActive(true);
				TimeLeft.gameObject.SetActive(false);
				NewOfferLabel.gameObject.SetActive(false);
			}
			else
			{
				BuyButton.gameObject.SetActive(false);
				TimeLeft.gameObject.SetActive(true);
				NewOfferLabel.gameObject.SetActive(true);
			}
		}

		private void SetupSuppliedResourceContainer(List<Resource> resources)
		{
			if(resources != null && resources.Count > 0)
			{
				// Only the first supplied resource is shown, and only when the image container has
				// an image for its type; otherwise the list is left as it was.
				Resource supplied = resources[0];
				Option<Image> imageOption = SCImageContainer.GetImageFor(supplied.type);
				if(imageOption.HasValue)
				{
					SuppliedResources.Setup(supplied, imageOption.Value); 
				}
			}
		}

		public void AnimateResources(Action onFinished, Transform parent)
		{
			AsyncActionGroup actionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
			actionGroup.Init(onFinished);

			actionGroup.Add(() => API.UIUpdates.UpdateMapHUD(true, actionGroup.ReceiveCallback));
			// The price is flown from the buy button's position, using the amount derived in
			// Setup.
			actionGroup.Add(() => API.Animation.FlyResourceTo(_price, BuyButton.transform.position, 
								null, actionGroup.ReceiveCallback));

			// Iterate over resource containers and perform any necessary tween-in animations on
			// the individual components. Don't do this, however, on already-active resources,
			// as this is handled elsewhere.
			foreach (UIResourceContainer container in SuppliedResources.Containers)
			{
				// activeSelf is checked, not activeInHierarchy, so a container switched on under
				// an inactive parent is still animated.
				if (container.gameObject.activeSelf && container.Resource != null) 
				{
					// The flight uses a new Resource built from the container's resource and
					// captured per iteration, while the tween below counts the container itself
					// down to zero over one second.
					Resource res = new Resource(container.Resource);
					actionGroup.Add(() => API.Animation.FlyResourceFrom(res, SuppliedResources.transform.position,
											null, actionGroup.ReceiveCallback));
					void doTween() {
						container.TweenTo(0, SUPPLIED_RES_LABEL_UPDATE_DURATION, actionGroup.ReceiveCallback);
					}
					actionGroup.Add(doTween);
				}
			}

			actionGroup.Play();
		}
	}
}
