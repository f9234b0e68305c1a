// Stand-in for Amazon in-app purchasing, a billing service: an in-memory store that answers at once and
// answers unpaid. AmazonStoreStandIn holds its catalogue (empty until a test or the example adds items),
// and only a test's own call to SetPaidForTest lets a purchase go through.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class AmazonItem
{
	public string sku;
	public string title;
	public string description;
	public string price;

	public AmazonItem(string sku, string title, string description, string price)
	{
		this.sku = sku;
		this.title = title;
		this.description = description;
		this.price = price;
	}
}

public class AmazonReceipt
{
	public string sku;
	public string expiryDate;
}

/// <summary>
/// The store's events; when it starts, the store says it is available and sends its purchase updates.
/// </summary>
public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	// Item data requests never fail here.
#pragma warning disable CS0067
	public static event Action itemDataRequestFailedEvent;
#pragma warning restore CS0067
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	void Start()
	{
		if (onSdkAvailableEvent != null) onSdkAvailableEvent(false);
		AmazonStoreStandIn.SendPurchaseUpdates();
	}

	internal static void ItemData(List<string> unavailable, List<AmazonItem> available)
	{
		if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailable, available);
	}

	internal static void Purchased(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt);
	}

	internal static void PurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(reason);
	}

	internal static void PurchaseUpdates(bool failed, List<string> revoked, List<AmazonReceipt> receipts)
	{
		if (failed) {
			if (purchaseUpdatesRequestFailedEvent != null) purchaseUpdatesRequestFailedEvent();
		} else if (purchaseUpdatesRequestSuccessfulEvent != null) {
			purchaseUpdatesRequestSuccessfulEvent(revoked, receipts);
		}
	}
}

public static class AmazonIAP
{
	/// <summary>
	/// Answers the catalogue's items among the skus, and the skus it does not hold.
	/// </summary>
	public static void initiateItemDataRequest(string[] items)
	{
		var available = new List<AmazonItem>();
		var unavailable = new List<string>();
		foreach (var sku in items) {
			var item = AmazonStoreStandIn.catalogue.Find(i => i.sku == sku);
			if (item != null) available.Add(item);
			else unavailable.Add(sku);
		}
		AmazonIAPManager.ItemData(unavailable, available);
	}

	/// <summary>
	/// Unpaid, every purchase fails; paid by a test, a sku is bought once.
	/// </summary>
	public static void initiatePurchaseRequest(string sku)
	{
		if (!AmazonStoreStandIn.catalogue.Exists(i => i.sku == sku)) AmazonIAPManager.PurchaseFailed("INVALID_SKU");
		else if (!AmazonStoreStandIn.paid) AmazonIAPManager.PurchaseFailed("FAILED");
		else if (AmazonStoreStandIn.owned.Contains(sku)) AmazonIAPManager.PurchaseFailed("ALREADY_ENTITLED");
		else {
			AmazonStoreStandIn.owned.Add(sku);
			AmazonIAPManager.Purchased(new AmazonReceipt { sku = sku, expiryDate = "" });
		}
	}
}

public static class AmazonStoreStandIn
{
	public static List<AmazonItem> catalogue;
	/// <summary>
	/// Skus the next purchase updates report revoked.
	/// </summary>
	public static List<string> revoked;
	/// <summary>
	/// When set, purchase updates fail.
	/// </summary>
	public static bool failUpdates;
	internal static List<string> owned;
	internal static bool paid;

	static AmazonStoreStandIn()
	{
		Reset();
	}

	/// <summary>
	/// For a test's own use only: the user pays from here on.
	/// </summary>
	public static void SetPaidForTest()
	{
		paid = true;
	}

	/// <summary>
	/// The store's purchase updates: a receipt for each owned sku, and the revoked skus.
	/// </summary>
	public static void SendPurchaseUpdates()
	{
		var receipts = new List<AmazonReceipt>();
		foreach (var sku in owned) receipts.Add(new AmazonReceipt { sku = sku, expiryDate = "" });
		AmazonIAPManager.PurchaseUpdates(failUpdates, new List<string>(revoked), receipts);
	}

	/// <summary>
	/// Unpaid, with an empty catalogue, nothing owned or revoked, and no handlers left on the events.
	/// </summary>
	public static void Reset()
	{
		catalogue = new List<AmazonItem>();
		revoked = new List<string>();
		owned = new List<string>();
		failUpdates = false;
		paid = false;
		foreach (var f in typeof(AmazonIAPManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		}
	}
}
