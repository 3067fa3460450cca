/*
 * Shows a processing popup and, as soon as it is shown, starts buying the configured offer,
 * passing itself as the listener for the result. One of three callbacks then closes the popup
 * through the scene load service. On success the pop runs the shop's after-purchase sync. A user
 * cancel pops with no follow-up, any other failure pops and then shows a purchase-failed info
 * popup, and a deferred payment pops and shows a waiting message. Each callback does nothing if no
 * scene load service is registered.
 */
using System;
using Alsanor.Services.InAppPurchase;

using UnityEngine;
using TMPro;

using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class PaymentPopupUIView : AnimatedView, IPaymentResultListener
	{
		public TextMeshProUGUI ProcessingLabel;

		public override void Show(object param, Action onShow)
		{
			base.Show (param, onShow);
			Localise();
			// param must be a PaymentPopupConfig, because the cast throws for any other type.
			PaymentPopupConfig config = (PaymentPopupConfig)param; 
			API.Offers.BuyOfferId(config.OfferId, config.FlowTrackingData, this);
		}

		private void Localise()
		{
			ProcessingLabel.text = JPLocalization.uiPaymentProcessing;
		}

		public void OnPaymentSuccess()
		{
			if(ServiceLocator.Has<ISceneLoadService>())
			{
				ServiceLocator.Get<ISceneLoadService>().Pop(true, API.Shop.SyncAfterPurchaseInMetaGame);
			}
		}

		// NOTE: If this function got too big we would create a strategy pattern which could generate popup infos from the failure reason.

		public void OnPaymentFailed(PurchaseFailureReason reason)
		{
			if(ServiceLocator.Has<ISceneLoadService>())
			{
				if(reason == PurchaseFailureReason.UserCancelled)
				{
					ServiceLocator.Get<ISceneLoadService>().Pop(false, null);
				}
				else
				{
					InfoPopupConfig infoPopup = new InfoPopupConfig(JPLocalization.uiPaymentFailed, 
						JPLocalization.uiPaymentTryAgainLater, false, "OK");
					infoPopup.CustomIllustration = CustomInfoPopupIllustration.PurchaseFailed;
					infoPopup.PopBeforeCallback = true;
					infoPopup.ShowOnTopLayer = true;
					ServiceLocator.Get<ISceneLoadService>().Pop(true, 
					() => API.MetaGame.ShowInfoPopup(infoPopup));
				}
			}

		}

		public void OnPaymentDeferred()
		{
			if (ServiceLocator.Has<ISceneLoadService> ()) 
			{
				ServiceLocator.Get<ISceneLoadService> ().Pop (true, delegate {
					API.MetaGame.ShowInfoPopup ("Purchase waiting!", "Talk to your mom");
				});
			}
		}
	}
}
