using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The Android counterpart of StoreKitEventListener: hands Google Play billing results to
/// StoreManager, which polls CurrentPurchaseState in its Update. Sits on StoreManager's object, so
/// it is subscribed (OnEnable) before StoreManager.Start sets billing up and queries the inventory.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	// Google Play billing response codes
	private const int BILLING_RESPONSE_USER_CANCELED = 1;
	private const int BILLING_RESPONSE_ITEM_ALREADY_OWNED = 7;

	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void billingSupportedEvent()
	{
		ObsatixLogger.Log("GoogleIABEventListener::billingSupportedEvent()");
	}

	/// <summary>
	/// The owned items feed RestorePurchases; the sku details are kept for the store.
	/// </summary>
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		ObsatixLogger.Log("GoogleIABEventListener::queryInventorySucceededEvent() purchases=" + purchases.Count + " skus=" + skus.Count);
		if (null == StoreManager.Instance)
		{
			return;
		}
		StoreManager.Instance.Purchases = purchases;
		StoreManager.Instance.Skus = skus;
	}

	void queryInventoryFailedEvent(string error)
	{
		ObsatixLogger.LogWarning("GoogleIABEventListener::queryInventoryFailedEvent() " + error);
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		ObsatixLogger.Log("GoogleIABEventListener::purchaseSucceededEvent() " + purchase.productId);
		if (null == StoreManager.Instance)
		{
			return;
		}
		StoreManager.Instance.Purchases.RemoveAll(p => p.productId == purchase.productId);
		StoreManager.Instance.Purchases.Add(purchase);
		StoreManager.Instance.LogEcommerceEvent(purchase);
		StoreManager.Instance.CurrentPurchaseState = StoreManager.PurchaseState.PurchaseSuccessful;
	}

	/// <summary>
	/// An item already owned goes on as bought (StoreManager consumes or grants it); a cancel is
	/// logged as one; anything else is a failed purchase.
	/// </summary>
	void purchaseFailedEvent(string error, int response)
	{
		ObsatixLogger.Log("GoogleIABEventListener::purchaseFailedEvent() " + error + " response=" + response);
		if (null == StoreManager.Instance)
		{
			return;
		}
		if (BILLING_RESPONSE_ITEM_ALREADY_OWNED == response)
		{
			StoreManager.Instance.CurrentPurchaseState = StoreManager.PurchaseState.AlreadyOwned;
			return;
		}
		if (BILLING_RESPONSE_USER_CANCELED == response)
		{
			StoreManager.Instance.PurchaseCancelledEvent();
		}
		StoreManager.Instance.CurrentPurchaseState = StoreManager.PurchaseState.PurchaseFailed;
	}

	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		ObsatixLogger.Log("GoogleIABEventListener::consumePurchaseSucceededEvent() " + purchase.productId);
		if (null == StoreManager.Instance)
		{
			return;
		}
		StoreManager.Instance.Purchases.RemoveAll(p => p.productId == purchase.productId);
		StoreManager.Instance.CurrentPurchaseState = StoreManager.PurchaseState.ConsumeSuccesful;
	}

	void consumePurchaseFailedEvent(string error)
	{
		ObsatixLogger.LogWarning("GoogleIABEventListener::consumePurchaseFailedEvent() " + error);
		if (null == StoreManager.Instance)
		{
			return;
		}
		StoreManager.Instance.CurrentPurchaseState = StoreManager.PurchaseState.ConsumeFailed;
	}
}
