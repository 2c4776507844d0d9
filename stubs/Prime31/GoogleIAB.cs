// Stand-in for Prime31's Google Play In-App Billing plugin (namespace Prime31), written from StoreManager's calls.
// It answers UNPAID: every purchase fails as cancelled by the user. Only a test's own call to
// GoogleIAB.TestOnlySucceedNextPurchase() makes the next purchase succeed (nothing in src/ or host/ calls it).
//
// API for the game's listener (every answer comes on a later frame, through the static events of GoogleIABManager):
//   GoogleIAB.init(publicKey)             -> billingSupportedEvent()
//   GoogleIAB.queryInventory(skus)        -> queryInventorySucceededEvent(List<GooglePurchase> owned, List<GoogleSkuInfo> skus)
//                                            (queryInventoryFailedEvent(string) before init)
//   GoogleIAB.purchaseProduct(sku)        -> purchaseSucceededEvent(GooglePurchase)
//                                            or purchaseFailedEvent(string message, int response):
//                                            1 user cancelled (the unpaid answer), 7 already owned, 6 before init
//   GoogleIAB.consumeProduct(sku)         -> consumePurchaseSucceededEvent(GooglePurchase)
//                                            or consumePurchaseFailedEvent(string) when the sku is not owned
// GooglePurchase: orderId, packageName, productId, purchaseState (GooglePurchase.GooglePurchaseState).
// GoogleSkuInfo: productId, title, price, description; the prices are empty, as there is no store catalogue.
// A bought item is owned until it is consumed (for this process).
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string orderId;
		public string packageName;
		public string productId;
		public GooglePurchaseState purchaseState;

		public override string ToString() { return productId + " (" + purchaseState + ", order " + orderId + ")"; }
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;
		public string description;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
		internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
		internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	public static class GoogleIAB
	{
		const int ResponseUserCancelled = 1;
		const int ResponseError = 6;
		const int ResponseAlreadyOwned = 7;
		const string PackageName = "local.standin.game";

		static bool s_initialized;
		static bool s_succeedNext;
		static int s_orders;
		static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

		/// <summary>FOR TESTS ONLY: the next purchaseProduct succeeds as if paid. Nothing in the game or host calls it.</summary>
		public static void TestOnlySucceedNextPurchase() { s_succeedNext = true; }

		public static void init(string publicKey)
		{
			StandInLater.Run(0f, () =>
			{
				s_initialized = true;
				GoogleIABManager.BillingSupported();
			});
		}

		public static void queryInventory(string[] skus)
		{
			StandInLater.Run(0f, () =>
			{
				if (!s_initialized) { GoogleIABManager.QueryInventoryFailed("billing is not set up"); return; }
				var infos = new List<GoogleSkuInfo>();
				foreach (string sku in skus ?? new string[0])
					infos.Add(new GoogleSkuInfo { productId = sku, title = sku, price = string.Empty, description = string.Empty });
				GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(s_owned), infos);
			});
		}

		public static void purchaseProduct(string sku)
		{
			bool paid = s_succeedNext;
			s_succeedNext = false;
			StandInLater.Run(0f, () =>
			{
				if (!s_initialized) { Fail(sku, "billing is not set up", ResponseError); return; }
				if (s_owned.Exists(p => p.productId == sku)) { Fail(sku, "item already owned", ResponseAlreadyOwned); return; }
				if (!paid) { Fail(sku, "user cancelled", ResponseUserCancelled); return; }
				s_orders++;
				var purchase = new GooglePurchase { orderId = "GPA.local-" + s_orders, packageName = PackageName, productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
				s_owned.Add(purchase);
				Console.WriteLine("[Billing] purchased " + purchase);
				GoogleIABManager.PurchaseSucceeded(purchase);
			});
		}

		static void Fail(string sku, string message, int response)
		{
			Console.WriteLine("[Billing] purchase of " + sku + " failed: " + message);
			GoogleIABManager.PurchaseFailed(message, response);
		}

		public static void consumeProduct(string sku)
		{
			StandInLater.Run(0f, () =>
			{
				GooglePurchase owned = s_owned.Find(p => p.productId == sku);
				if (owned == null) { GoogleIABManager.ConsumeFailed("item not owned: " + sku); return; }
				s_owned.Remove(owned);
				Console.WriteLine("[Billing] consumed " + owned);
				GoogleIABManager.ConsumeSucceeded(owned);
			});
		}
	}
}
