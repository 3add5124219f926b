// Stand-in for Prime31's Google in-app billing plugin: it answers UNPAID; only the members the game calls.
//
// Test hook: GoogleIAB.testPaid is the one member the game never touches. Only a test sets it. While
// it is true, purchaseProduct answers as if the player had paid; while false (the default) every
// purchase fails and nothing is charged.
//
// init reports billing as supported on GoogleIABManager's next Update (see GoogleIABManager);
// queryInventory, purchaseProduct and consumeProduct answer through GoogleIABManager's events before
// they return. Billing response codes used: 1 user cancelled (unpaid), 3 billing unavailable (not
// initialised), 7 item already owned, 8 item not owned.

using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		const int ResponseUserCancelled = 1;
		const int ResponseBillingUnavailable = 3;
		const int ResponseItemAlreadyOwned = 7;
		const int ResponseItemNotOwned = 8;

		/// <summary>
		/// Set only by tests: true makes purchaseProduct succeed as a paid purchase.
		/// </summary>
		public static bool testPaid;

		static bool s_bound;
		static int s_orderCount;
		static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

		public static void enableLogging(bool shouldEnable)
		{
			Debug.Log("[GoogleIAB stand-in] enableLogging(" + shouldEnable + ")");
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
			Debug.Log("[GoogleIAB stand-in] setAutoVerifySignatures(" + shouldVerify + ")");
		}

		/// <summary>
		/// Binds the billing service; billingSupportedEvent follows on GoogleIABManager's next Update.
		/// </summary>
		public static void init(string publicKey)
		{
			Debug.Log("[GoogleIAB stand-in] init");
			s_bound = true;
			GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
		}

		/// <summary>
		/// Releases the binding; an init answer not yet delivered is dropped.
		/// </summary>
		public static void unbindService()
		{
			Debug.Log("[GoogleIAB stand-in] unbindService");
			s_bound = false;
			GoogleIABManager.DropPending();
		}

		/// <summary>
		/// Answers with one GoogleSkuInfo per id asked for (price "$0.00", 0 micros, "USD") and the
		/// purchases owned and not yet consumed (none unless a paid purchase was never consumed).
		/// </summary>
		public static void queryInventory(string[] skus)
		{
			Debug.Log("[GoogleIAB stand-in] queryInventory");
			if (!s_bound)
			{
				GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not initialised; call init first.");
				return;
			}

			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				foreach (string sku in skus)
				{
					GoogleSkuInfo info = new GoogleSkuInfo();
					info.productId = sku;
					info.title = sku;
					info.description = sku;
					info.price = "$0.00";
					info.priceAmountMicros = 0;
					info.priceCurrencyCode = "USD";
					skuInfos.Add(info);
				}
			}

			GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(s_owned), skuInfos);
		}

		/// <summary>
		/// Unpaid: raises purchaseFailedEvent. With testPaid set: the product becomes owned and
		/// purchaseSucceededEvent gets a Purchased GooglePurchase for it.
		/// </summary>
		public static void purchaseProduct(string sku)
		{
			Debug.Log("[GoogleIAB stand-in] purchaseProduct(" + sku + ")");
			if (!s_bound)
			{
				GoogleIABManager.RaisePurchaseFailed("Billing service is not initialised; call init first.", ResponseBillingUnavailable);
				return;
			}

			if (!testPaid)
			{
				GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " was not paid.", ResponseUserCancelled);
				return;
			}

			if (FindOwned(sku) != null)
			{
				GoogleIABManager.RaisePurchaseFailed("Item " + sku + " is already owned.", ResponseItemAlreadyOwned);
				return;
			}

			s_orderCount++;
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = "STANDIN-ORDER-" + s_orderCount;
			purchase.purchaseToken = "STANDIN-TOKEN-" + s_orderCount;
			purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
			s_owned.Add(purchase);

			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}

		/// <summary>
		/// An owned product stops being owned and consumePurchaseSucceededEvent gets its purchase;
		/// a product not owned raises consumePurchaseFailedEvent.
		/// </summary>
		public static void consumeProduct(string sku)
		{
			Debug.Log("[GoogleIAB stand-in] consumeProduct(" + sku + ")");
			if (!s_bound)
			{
				GoogleIABManager.RaiseConsumePurchaseFailed("Billing service is not initialised; call init first. (response " + ResponseBillingUnavailable + ")");
				return;
			}

			GooglePurchase purchase = FindOwned(sku);
			if (purchase == null)
			{
				GoogleIABManager.RaiseConsumePurchaseFailed("Item " + sku + " is not owned. (response " + ResponseItemNotOwned + ")");
				return;
			}

			s_owned.Remove(purchase);
			GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
		}

		static GooglePurchase FindOwned(string sku)
		{
			foreach (GooglePurchase purchase in s_owned)
			{
				if (purchase.productId == sku)
				{
					return purchase;
				}
			}
			return null;
		}
	}
}
