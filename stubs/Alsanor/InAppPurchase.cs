// Alsanor framework stand-in: in-app purchase through the platform store. The store initialises, is
// reachable and gives the price text of each product it knows, but a purchase ends unpaid (the
// failure callback, reason Unknown), unless a test has called StoreStandIn.PayNextPurchaseForTest()
// just before.
using System;
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase;

namespace Alsanor.Services.InAppPurchase
{
	public class Transaction
	{
		public string productId;
		public string transactionId;
	}

	public enum PurchaseFailureReason
	{
		Unknown,
		UserCancelled,
		ProductUnavailable
	}
}

namespace Alsanor.Services.IAPServiceUnifier
{
	/// <summary>
	/// One interface over the platform stores.
	/// </summary>
	public static class IAPServiceUnifier
	{
		private static readonly HashSet<string> _products = new HashSet<string>();

		/// <summary>
		/// The store's product list: the localized price text of each product the game sells.
		/// </summary>
		private static readonly Dictionary<string, string> _prices = new Dictionary<string, string>
		{
			{ "com.example.puzzlegame.coins.small", "$0.99" },
			{ "com.example.puzzlegame.coins.medium", "$1.99" },
			{ "com.example.puzzlegame.coins.large", "$4.99" },
			{ "com.example.puzzlegame.bundle.boosts", "$2.99" },
			{ "com.example.puzzlegame.starterpack", "$1.99" }
		};

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Registers the products the game sells; onDone(true) once the store is reached.
		/// </summary>
		public static void Initialize(IEnumerable<string> productIds, Action<bool> onDone)
		{
			_products.UnionWith(productIds);
			IsInitialized = true;
			onDone(true);
		}

		/// <summary>
		/// The price text of a registered product; empty for a product the store does not know.
		/// </summary>
		public static string PriceText(string productId)
		{
			string price;
			return _products.Contains(productId) && _prices.TryGetValue(productId, out price) ? price : string.Empty;
		}

		/// <summary>
		/// A product that was not registered is unavailable. The store answers on a later frame.
		/// </summary>
		public static void Purchase(string productId, Action<Transaction> onPurchased, Action<PurchaseFailureReason> onFailed)
		{
			UnityEngine.EngineHost.NextFrame(() => Answer(productId, onPurchased, onFailed));
		}

		private static void Answer(string productId, Action<Transaction> onPurchased, Action<PurchaseFailureReason> onFailed)
		{
			if (!IsInitialized || !_products.Contains(productId))
			{
				onFailed(PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!StoreStandIn.TakePayment())
			{
				UnityEngine.Debug.Log("Store: purchase of " + productId + " not paid");
				onFailed(PurchaseFailureReason.Unknown);
				return;
			}
			onPurchased(new Transaction { productId = productId, transactionId = Guid.NewGuid().ToString("N") });
		}
	}

	/// <summary>
	/// The only way to make a purchase pay: a test's own call, good for the next purchase only.
	/// </summary>
	public static class StoreStandIn
	{
		private static bool _payNext;

		public static void PayNextPurchaseForTest()
		{
			_payNext = true;
		}

		internal static bool TakePayment()
		{
			bool paid = _payNext;
			_payNext = false;
			return paid;
		}
	}
}
