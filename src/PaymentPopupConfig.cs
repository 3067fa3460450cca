/*
 * Immutable parameter bundle of an offer id and purchase-flow tracking data, read by
 * PaymentPopupUIView.Show to start a purchase.
 */
using System;
using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class PaymentPopupConfig
	{
		public readonly string OfferId;
		public readonly BuyHardCurrencyFlowTrackingData FlowTrackingData;
		public PaymentPopupConfig(string offerId, BuyHardCurrencyFlowTrackingData flowTrackingData)
		{
			OfferId = offerId;
			FlowTrackingData = flowTrackingData;
		}
	}
}
