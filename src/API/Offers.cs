/*
 * Finds, shows and pays for in-app offers, and turns completed store transactions into player
 * resources. Offer lists come from the offers service, filtered by offer type and by whether the
 * player state service says the player meets each offer's requirements. A purchase starts in
 * BuyOfferId, which gets a product identifier from the offers service and hands it to the payment
 * service. It ends in ApplyTransactionToUserState, which resolves the product's resources, grants
 * and saves them, and closes the purchase with EndBuyWithProductIdentifier.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Services.InAppPurchase;

namespace DorlaRia.API
{
	
	public static class Offers
	{
		/// <summary>
		/// Returns null when no payment service is registered or it is not authenticated. Otherwise
		/// the first time-limited bundle the player qualifies for is activated and returned; if
		/// none qualifies, nothing is activated and null is returned.
		/// </summary>
		public	static	OfferConfig ActivateAndGetStarterPack()
		{
			if(!ServiceLocator.Has<IPaymentService>() || ServiceLocator.Get<IPaymentService>().AuthState != AuthState.Authenticated)
			{
				return null;
			}

			OfferConfig starterPack = null;
			IPlayerStateService pss = ServiceLocator.Get<IPlayerStateService>();
			List<OfferConfig> allOffers = ServiceLocator.Get<IOffersService>().GetAvailableOffers();
			List<OfferConfig> allStarterPacks = allOffers.Where(v => 
				v.Type == OfferType.TimeLimitedBundle && pss.MetsRequirements(v.PlayerRequirements )).ToList();
			if(allStarterPacks.Count > 0)
			{
				starterPack = allStarterPacks.First();
				ServiceLocator.Get<IOffersService>().ActivateTimeLimitedOffer( starterPack.Id );
			}
			return starterPack;
		}
		
		public	static	void	TryShowStarterPack()
		{
			// The && chain stops at the first failing check, so a starter pack is activated only
			// after the service, reminder, tutorial and popup checks have all passed. The daily
			// reminder is marked seen before the screen is pushed.
			if ( ServiceLocator.Has<IOffersService>() &&
			    !ServiceLocator.Get<IOffersService>().HasSeenDailyReminder () &&
			    ServiceLocator.Has< IMetaTutorialService >() &&
			    !ServiceLocator.Get< IMetaTutorialService >().IsSequenceSet() &&
			    ServiceLocator.Has<ISceneLoadService>() &&
			    !ServiceLocator.Get<ISceneLoadService>().IsShowingPopupOverMap() &&
			    ActivateAndGetStarterPack() != null )
			{
				ServiceLocator.Get<IOffersService>().MarkSeenDailyReminder();
				ShowStarterPack();
			}
		}
		
		public	static	void ShowStarterPack()
		{
			// Selects and activates the pack itself, so this also works when called directly
			// rather than through TryShowStarterPack.
			OfferConfig starterPack = ActivateAndGetStarterPack();
			if(starterPack != null)
			{
				StarterPackUIViewConfig config = new StarterPackUIViewConfig(starterPack);
				ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
				loaderService.Push(SceneState.StarterPack, config);		
			}
		}

		public	static	void BuyOfferId(string offerId, BuyHardCurrencyFlowTrackingData flowTrackingData, IPaymentResultListener resultListener)
		{
			// A null identifier means the offer can't be bought: no payment starts, and the
			// listener, if given, gets ProductUnavailable.
			string productIdentifier = ServiceLocator.Get<IOffersService>().BeginBuyWithOfferId(offerId);
			if(productIdentifier != null)
			{
				ServiceLocator.Get<IPaymentService>().BuyProductIdentifier(productIdentifier, flowTrackingData, resultListener);
			}
			else if(resultListener != null)
			{
				resultListener.OnPaymentFailed(PurchaseFailureReason.ProductUnavailable);
			}
		}

		public	static	List<OfferConfig> GetCoinOffers()
		{
			IPlayerStateService pss = ServiceLocator.Get<IPlayerStateService>();
			List<OfferConfig> allOffers = ServiceLocator.Get<IOffersService>().GetAvailableOffers();
			// LINQ OrderBy is stable, so the second OrderBy becomes the main key. Most-popular
			// offers come first (false sorts before true), and within each group offers keep
			// ascending discount order.
			return allOffers.Where(v => v.Type == OfferType.Coins && pss.MetsRequirements(v.PlayerRequirements )).OrderBy(v => v.DiscountInPercent).OrderBy(v => !v.MetaVisual.MostPopular).ToList();
		}

		public	static	List<OfferConfig> GetBundleOffers()
		{
			IPlayerStateService pss = ServiceLocator.Get<IPlayerStateService>();
			List<OfferConfig> allOffers = ServiceLocator.Get<IOffersService>().GetAvailableOffers();
			return allOffers.Where(v => v.Type == OfferType.Bundle && pss.MetsRequirements(v.PlayerRequirements )).OrderBy(v => v.DiscountInPercent).ToList();
		}

		
		#region Products
		public	static	List<Resource> ResourcesForProductIdentifier(string productIdentifier)
		{	
			// Offer products are looked up first; the payment service is asked only when the
			// offers service returns null.
			List<Resource> result = ServiceLocator.Get<IOffersService>().ResourcesForProductIdentifier(productIdentifier);
			if(result == null)
			{
				result = ServiceLocator.Get<IPaymentService>().ResourcesForProductIdentifier(productIdentifier);
			}
			return result;
		}
		#endregion
		
		#region BuyOffer
		
		/// <summary>
		/// A product with no known resources fails the listener with Unknown and grants nothing.
		/// Otherwise the resources are granted, the player is marked as a payer and the state is
		/// saved before the offer purchase is ended.
		/// </summary>
		public	static	bool ApplyTransactionToUserState(Transaction transaction, BuyHardCurrencyFlowTrackingData flowTrackingData, IPaymentResultListener paymentResultListener)
		{
			List<Resource> purchase = ResourcesForProductIdentifier(transaction.productId);
			if(purchase == null)
			{
				if(paymentResultListener != null)
					paymentResultListener.OnPaymentFailed(PurchaseFailureReason.Unknown);
				return false;
			}
			
			if(ServiceLocator.Has<ITrackingService>())
			{
				ServiceLocator.Get<ITrackingService>().TrackPaymentFunnel(flowTrackingData, "buy_product_success", transaction.transactionId, string.Empty);
			}
			
			IPlayerStateService pss = ServiceLocator.Get<IPlayerStateService>();
			pss.GivePlayerResources(purchase);
			pss.MarkUserAsPayer();
			pss.SaveState(false);
			ServiceLocator.Get<IOffersService>().EndBuyWithProductIdentifier(transaction.productId);

			if (paymentResultListener != null) {
				paymentResultListener.OnPaymentSuccess ();
			} else { // empty paymentResultListener means we are in MetaGameState
				// Here the delta is reset, and the map HUD is refreshed only when a
				// LivesAndCoinsHudStack exists.
				pss.ResetDelta();
				
				if (MonoSingletons.Has<LivesAndCoinsHudStack>())
				{
					UIUpdates.UpdateMapHUD();
				}
			}
			return true;
		}
		
		/// <summary>
		/// Non-coin offers are tracked by offer id with quantity 1. Coin offers, and products with
		/// no offer in purchase, use the first granted resource instead: a first resource of type T
		/// and amount 500 gives item T and quantity 500. A null or empty resource list leaves item
		/// and quantity unset.
		/// </summary>
		public	static	Dictionary<string, object> AddTrackingParametersToTransactionTrackingData(Transaction transaction, Dictionary<string, object> trackingData)
		{
			if(ServiceLocator.Has<ITrackingService>())
			{
				ServiceLocator.Get<ITrackingService>().AddAllParametersToExternalTrackingCall (trackingData);
			}
			
			OfferConfig config = ServiceLocator.Get<IOffersService>().OfferConfigInPurchaseByProductIdentifier( transaction.productId );
			if(config != null && config.Type != OfferType.Coins)
			{
				trackingData["item"] = config.Id;
				trackingData["quantity"] = "1";
			}
			else
			{
				List< Resource > resources = ResourcesForProductIdentifier( transaction.productId );
				if( resources != null && resources.Count > 0 )
				{
					trackingData["item"] = resources[0].type.ToString();
					trackingData["quantity"] = resources[0].amount.ToString();
				}
			}
			return trackingData;
		}
		
		#endregion
	}
}
