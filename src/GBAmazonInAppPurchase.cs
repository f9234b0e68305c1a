/*
 * Implements IGBInAppPurchase for the Amazon store through the static AmazonIAPManager events and
 * AmazonIAP request calls. Each request method subscribes a success and a failure delegate and
 * sends the request only on Android. When either delegate fires, both are detached and the result
 * goes to the caller's callback. Off Android the callback is answered at once with a not-attempted
 * error. InitializeInAppPurchases makes sure one AmazonIAPManager exists, attaches the restore
 * handlers and queries the product ids. Restored purchases are not fetched on demand: the
 * purchase-updates handlers collect them into restoredProducts, which RestorePurchases then
 * reports, so before initialization that list stays empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Rentavel
{
public class GBAmazonInAppPurchase : IGBInAppPurchase
{
    /// <summary>
    /// Domain given to errors that come from Amazon responses. Errors built without a domain get
    /// the "Rentavel" default of GBInAppPurchaseError instead.
    /// </summary>
    private const string AMAZON_ERROR_DOMAIN = "Amazon";
    /// <summary>
    /// Code used when the item data request fails and Amazon gives no reason string to map.
    /// </summary>
    private const int AMAZON_DEFAULT_ERROR_CODE = -1;

    /// <summary>
    /// Set by the purchase-updates failure event and cleared by the next successful one. While it
    /// is true, RestorePurchases reports RESTORE_ERROR instead of the cached list.
    /// </summary>
    private bool restoreProductsFailed = false;

    /// <summary>
    /// Cache of owned SKUs, built up across purchase-updates events. It holds at most one entry per
    /// SKU and is read by RestorePurchases.
    /// </summary>
    private List<GBRestoredProduct> restoredProducts = new List<GBRestoredProduct>();
    /// <summary>
    /// Gates every GB.Log call in this class except the null-receipt warning.
    /// </summary>
    private bool verbose = true;

    /// <summary>
    /// When true, BuyProduct first runs GetProducts for the single id and only sends the purchase
    /// if it comes back available; when false it sends the purchase directly.
    /// </summary>
    public bool VerifyAvailableBeforePurchase;

    public GBAmazonInAppPurchase()
    {
    }

    /// <summary>
    /// When set, each successful purchase-updates event ends by pushing the refreshed restore list
    /// to this callback.
    /// </summary>
    private GBInAppPurchaseRestoreCallback AutoRestorePurchasesCallback { get; set; }


    ////////////////////////////////////
    /////  INITIALIZE
    ////////////////////////////////////

    public void InitializeInAppPurchases(string[] productIDs, 
                                 GBInAppPurchaseRestoreCallback autoRestorePurchasesCallback = null, 
                                 GBInAppPurchaseCallback callback = null)
    {
        if (verbose)
        {
            GB.Log(this, "InitializeInAppPurchases()", GB.LogType.ALL);
        }
        // Stored before the events are attached, so an updates event that fires during
        // initialization already sees the callback.
        AutoRestorePurchasesCallback = autoRestorePurchasesCallback;

        // Throws GBInAppPurchaseError synchronously if the scene holds more than one manager; that
        // error reaches the caller as an exception, not through the callback.
        p_AddAmazonIapManager();
        // The SDK-available handler removes itself on first use. The two restore handlers stay
        // attached for the life of this object.
        AmazonIAPManager.onSdkAvailableEvent += p_onSdkAvailableEvent;
        AmazonIAPManager.purchaseUpdatesRequestFailedEvent += p_RestorePurchasesRequestFailedEvent;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += p_RestorePurchasesRequestSuccessfulEvent;

        if (verbose) GB.Log(this, "InitializeInAppPurchases() - Attempting to get products for item skus.", GB.LogType.ALL);
        // The callback is answered when the product query ends.
        GetProducts(productIDs,
                    delegate(List<IGBProduct> products, List<string> unavailable, GBInAppPurchaseError e)
                    {
                        // A query failure, such as running off Android, is forwarded unchanged.
                        if (e != null)
                        {
                            if (callback != null) callback(e);
                        }
                        else if (unavailable.Count > 0)
                        {
                            if (verbose) GB.Log(this, "InitializeInAppPurchases() - Failed. Unavailable items found.", GB.LogType.ALL);
                            // Any unavailable id fails initialization as a whole, e.g. unavailable
                            // ["gold", "gems"] gives the message "...unavailable products=gold,
                            // gems" with PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE.
                            if (callback != null) callback(new GBInAppPurchaseError("InitializeInAppPurchases Failed; unavailable products=" + string.Join(", ", unavailable),
                                                                                    GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE, AMAZON_ERROR_DOMAIN));
                        }
                        else
                        {
                            if (verbose) GB.Log(this, "InitializeInAppPurchases() - Success.", GB.LogType.ALL);
                            if (verbose) for (int i = 0; i < products.Count; ++i) GB.Log(this, "...product#" + i + "=" + products[i].DisplayName(), GB.LogType.ALL);
                            if (verbose) for (int i = 0; i < unavailable.Count; ++i) GB.Log(this, "...unavailable#" + i + "=" + unavailable[i], GB.LogType.ALL);
                            // A null error signals success; the product list itself is not handed
                            // back.
                            if (callback != null) callback(null);
                        }                        
                    });
    }

    private void p_AddAmazonIapManager()
    {
        // Searches the loaded scene for live AmazonIAPManager components; the branches below keep
        // exactly one.
        AmazonIAPManager[] managers = GameObject.FindObjectsOfType<AmazonIAPManager>();
        if (managers == null || managers.Length == 0)
        {
            if (verbose) GB.Log(this, "p_AddAmazonIapManager() - Manager not found, adding.", GB.LogType.ALL);
            // A new GameObject is created to host the manager when none exists.
            var managerObject = new GameObject("AmazonIAPManager");
            managerObject.AddComponent<AmazonIAPManager>();
        }
        else if (managers.Length > 1)
        {
            if (verbose) GB.Log(this, "p_AddAmazonIapManager() - Multiple managers found in the scene.", GB.LogType.ALL);
            throw new GBInAppPurchaseError("GBInAppPurchase - the scene must have only one instance of AmazonIAPManager");
        }
        else if (verbose) GB.Log(this, "p_AddAmazonIapManager() - One manager found in the scene.", GB.LogType.ALL);
    }

    private void p_onSdkAvailableEvent(bool isTestMode)
    {
        // Detaching inside the handler makes it run at most once per subscription.
        AmazonIAPManager.onSdkAvailableEvent -= p_onSdkAvailableEvent;
    }
    
    /// <summary>
    /// Linear search returning the first item whose sku equals productID, or null when none
    /// matches.
    /// </summary>
    private AmazonItem GetItemBySku(List<AmazonItem> list, string productID)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].sku == productID) return list[i];
        }
        return null;
    }


    ////////////////////////////////////
    /////  PURCHASING
    ////////////////////////////////////

    public bool CanMakePayments()
    {
        // This store reports payments as always possible; no device check is made.
        return true;
    }

    /// <summary>
    /// The result arrives through callback exactly once per request: from Success or Failure when
    /// the SDK answers, or immediately when not on Android. Every path passes non-null lists, and
    /// the lists are empty whenever an error is given.
    /// </summary>
    public void GetProducts(string[] productIDs, 
                            GBInAppPurchaseGetProductsCallback callback)
    {
        if (verbose) GB.Log(this, "GetProducts()", GB.LogType.ALL);
        if (verbose) for(int i = 0; i < productIDs.Length; ++i) GB.Log(this, "...productID#" + i + "=" + productIDs[i], GB.LogType.ALL);

        // Declared as null first so CleanUp can capture the variables; the closure reads them when
        // it runs, after the delegates below have been assigned.
        Action<List<String>, List<AmazonItem>> Success = null;
        Action Failure = null;
        // Removes both handlers, so whichever event fires first also stops the other from calling
        // back later for this request.
        Action CleanUp = delegate
        {
            AmazonIAPManager.itemDataRequestFinishedEvent -= Success;
            AmazonIAPManager.itemDataRequestFailedEvent -= Failure;
        };
        Success = delegate(List<String> unavailableSkus, List<AmazonItem> availableItems)
        {
            if (verbose) GB.Log(this, "GetProducts() - Success.", GB.LogType.ALL);
            CleanUp();
            // Null lists from the SDK are turned into empty ones so the loops and the callback
            // never see null.
            if (unavailableSkus == null) unavailableSkus = new List<String>();
            if (availableItems == null) availableItems = new List<AmazonItem>();
            List<IGBProduct> products = new List<IGBProduct>();
            // Drops any item also listed as unavailable. For example, items [A, C] with
            // unavailable [C] leave products [A], while C is still reported as unavailable.
            for (int i = 0; i < unavailableSkus.Count; ++i)
            {
                AmazonItem item = GetItemBySku(availableItems, unavailableSkus[i]);
                if (item != null) availableItems.Remove(item);
            }
            for (int i = 0; i < availableItems.Count; ++i)
            {
                products.Add(new GBAmazonProduct(availableItems[i]));
            }
            if (verbose)
            {
                for (int i = 0; i < availableItems.Count; ++i) GB.Log(this, "...product#" + i + "=" + availableItems[i].title, GB.LogType.ALL);
                for (int i = 0; i < unavailableSkus.Count; ++i) GB.Log(this, "...unavailable#" + i + "=" + unavailableSkus[i], GB.LogType.ALL);

            }
            // The handlers are attached to static events, so every GetProducts call still waiting
            // at the time also receives this same event.
            callback(products, unavailableSkus, null);
        };
        Failure = delegate
        {
            if (verbose) GB.Log(this, "GetProducts() - Failure.", GB.LogType.ALL);
            CleanUp();
            GBInAppPurchaseError error = new GBInAppPurchaseError("Failed attempt to get products from server.", AMAZON_DEFAULT_ERROR_CODE, AMAZON_ERROR_DOMAIN);
            // The failure event carries no detail, so the error uses the Amazon domain with code
            // -1.
            callback(new List<IGBProduct>(), new List<string>(), error);
        };

        // Handlers are attached before the request is sent so they are in place when the result
        // event is raised.
        AmazonIAPManager.itemDataRequestFinishedEvent += Success;
        AmazonIAPManager.itemDataRequestFailedEvent += Failure;
        if (verbose) GB.Log(this, "GetProducts() - Attempting to check availability of items.", GB.LogType.ALL);
        // p_attemptCheckAvailability returns false off Android, and no event will follow.
        if (!p_attemptCheckAvailability(productIDs))
        {
            if (verbose) GB.Log(this, "GetProducts() - Failed to check for availability of items.", GB.LogType.ALL);
            CleanUp();
            GBInAppPurchaseError error = new GBInAppPurchaseError("Failed attempt to get products from server. Check not supported when not on device.",
                                                                  GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED);
            // Answered synchronously with PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED in the default
            // domain, after the handlers have already been detached.
            callback(new List<IGBProduct>(), new List<string>(), error);
        }
    }

    /// <summary>
    /// The callback receives null on a successful purchase event or a GBInAppPurchaseError
    /// otherwise. The displayActivityIndicator argument is not read here.
    /// </summary>
    public void BuyProduct(string productID, bool displayActivityIndicator, GBInAppPurchaseCallback callback)
    {
        if (verbose) GB.Log(this, "BuyProduct() - Product to purchase=" + productID, GB.LogType.ALL);

        // Same subscribe, detach-on-first-event pattern as GetProducts, using the purchase events.
        Action<AmazonReceipt> Success = null;
        Action<string> Failure = null;
        Action CleanUp = delegate
        {
            AmazonIAPManager.purchaseSuccessfulEvent -= Success;
            AmazonIAPManager.purchaseFailedEvent -= Failure;
        };
        Success = delegate(AmazonReceipt reciept)
        {
            if (verbose) GB.Log(this, "BuyProduct() - Success.", GB.LogType.ALL);
            CleanUp();
            // The receipt is not passed on; the caller only learns that the purchase succeeded.
            callback(null);
        };
        Failure = delegate(string reason)
        {
            if (verbose) GB.Log(this, "BuyProduct() - Failure; " + reason, GB.LogType.ALL);
            CleanUp();
            // The Amazon reason string becomes a GB code through GetGBPurchaseErrorCode, and the
            // raw reason is kept in the message.
            int code = GetGBPurchaseErrorCode(reason);
            GBInAppPurchaseError error = new GBInAppPurchaseError("Purchase Failed for Product=" + productID + "; " + reason, code, AMAZON_ERROR_DOMAIN);
            callback(error);
        };

        // Verify path: the purchase handlers are attached only after the availability check
        // succeeds, so a failed check leaves nothing subscribed.
        if (VerifyAvailableBeforePurchase) //check availability of item
        {
            GetProducts(new string[] { productID },
                        delegate(List<IGBProduct> available, List<string> unavailable, GBInAppPurchaseError e)
                        {
                            // A failed availability check is wrapped as TRANSACTION_NOT_ATTEMPTED,
                            // with the inner error's text added to the message.
                            if (e != null) //general failure
                            {
                                if (verbose) GB.Log(this, "BuyProduct() - Failed to check availability of item, e=" + e.ToString(), GB.LogType.ALL);
                                GBInAppPurchaseError error = new GBInAppPurchaseError("Purchase Failed for Product=" + productID + "; " +
                                                           "Transaction was not attempted because of product availability error; " + e.ToString(),
                                                           GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED);
                                callback(error);
                            }
                            else if (unavailable.Count > 0) //item not available in this market
                            {
                                if (verbose) GB.Log(this, "BuyProduct() - Product unavailable.", GB.LogType.ALL);
                                if (verbose) for (int i = 0; i < available.Count; ++i) GB.Log(this, "...product#" + i + "=" + available[i].DisplayName(), GB.LogType.ALL);
                                if (verbose) for (int i = 0; i < unavailable.Count; ++i) GB.Log(this, "...unavailable#" + i + "=" + unavailable[i], GB.LogType.ALL);
                                // Uses PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE in the default domain,
                                // unlike the Amazon-domain errors from the purchase events.
                                GBInAppPurchaseError error = new GBInAppPurchaseError("Test product does not exist for productID=" + productID,
                                                                                      GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE);
                                callback(error);
                            }
                            else //item is available
                            {
                                //subscribe to actual purchase event
                                AmazonIAPManager.purchaseSuccessfulEvent += Success;
                                // Subscribed only at this point so that no purchase handlers are
                                // left attached when no purchase is sent.
                                AmazonIAPManager.purchaseFailedEvent += Failure;
                                //attempt to purchase
                                if (verbose) GB.Log(this, "BuyProduct() - VERITY ATTEMPT. Products available.", GB.LogType.ALL);
                                if (verbose) for (int i = 0; i < available.Count; ++i) GB.Log(this, "...product#" + i + "=" + available[i].DisplayName(), GB.LogType.ALL);
                                if (verbose) for (int i = 0; i < unavailable.Count; ++i) GB.Log(this, "...unavailable#" + i + "=" + unavailable[i], GB.LogType.ALL);
                                if (verbose) GB.Log(this, "BuyProduct() - Attempting actual purchase.", GB.LogType.ALL);
                                // False means not on Android. CleanUp then detaches the handlers
                                // that were just attached, and the callback gets
                                // TRANSACTION_NOT_ATTEMPTED.
                                if (!p_attemptPurchase(productID))
                                {
                                    if (verbose) GB.Log(this, "BuyProduct() - Failed attempt to purchase product = " + productID, GB.LogType.ALL);
                                    CleanUp();
                                    GBInAppPurchaseError error = new GBInAppPurchaseError("Purchase Failed for Product=" + productID + "; " +
                                                                                          "Transaction was not attempted.",
                                                                                          GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED);
                                    callback(error);
                                }
                            }
                        });
        }
        else //spend no time verifying
        {
            //subscribe to actual purchase event
            AmazonIAPManager.purchaseSuccessfulEvent += Success;
            // Speed path: no availability query, and the purchase request is sent straight away.
            AmazonIAPManager.purchaseFailedEvent += Failure;
            //attempt to purchase
            if (verbose) GB.Log(this, "BuyProduct() - SPEED ATTEMPT. No checking item availability; going to attempt purchase. If is test version, it will fail.", GB.LogType.ALL);
            if (!p_attemptPurchase(productID))
            {
                if (verbose) GB.Log(this, "BuyProduct() - Failed attempt to purchase product = " + productID, GB.LogType.ALL);
                CleanUp();
                GBInAppPurchaseError error = new GBInAppPurchaseError("Purchase Failed for Product=" + productID + "; Transaction was not attempted.",
                                                                      GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED);
                callback(error);
            }
        }
    }

    /// <summary>
    /// True only means the request was sent; the outcome comes later through
    /// purchaseSuccessfulEvent or purchaseFailedEvent.
    /// </summary>
    private bool p_attemptPurchase(string productID)
    {
        if (Application.platform != RuntimePlatform.Android) return false;
        if (verbose) GB.Log(this, "p_attemptPurchase() - product id to purchase = " + productID, GB.LogType.ALL);
        AmazonIAP.initiatePurchaseRequest(productID);
        return true;
    }

    /// <summary>
    /// Same contract as p_attemptPurchase, for item data. The outcome comes through
    /// itemDataRequestFinishedEvent or itemDataRequestFailedEvent.
    /// </summary>
    private bool p_attemptCheckAvailability(string[] productIDs)
    {
        if (Application.platform != RuntimePlatform.Android) return false;
        if (verbose) GB.Log(this, "p_attemptCheckAvailability() - product ids toSKU and check if is item = " + productIDs[0], GB.LogType.ALL);
        AmazonIAP.initiateItemDataRequest(productIDs);
        return true;
    }

    
    ////////////////////////////////////
    /////  RESTORING
    ////////////////////////////////////

    public void RestorePurchases(GBInAppPurchaseRestoreCallback callback)
    {
        // No request is made here; the answer reflects only the last purchase-updates event that
        // was received.
        if (restoreProductsFailed)
        {
            if (verbose) GB.Log(this, "RestorePurchases(), last attempt failed.", GB.LogType.ALL);
            GBInAppPurchaseError error = new GBInAppPurchaseError("Restore Purchases Failed; Unknown Error",
                                                                    GBInAppPurchaseError.RESTORE_ERROR, AMAZON_ERROR_DOMAIN);
            callback(new List<GBRestoredProduct>(), error);
        }
        else
        {
            // The caller gets a new list, so changing it does not alter the cache.
            List<GBRestoredProduct> products = new List<GBRestoredProduct>();
            products.AddRange(restoredProducts);
            if (verbose) GB.Log(this, "RestorePurchases() - Success! (count=" + products.Count + ")", GB.LogType.ALL);
            if (verbose) for (int i = 0; i < products.Count; ++i) GB.Log(this, "...restoreProduct#" + i + "=" + products[i].ProductID(), GB.LogType.ALL);
            callback(products, null);
        }
    }

    /// <summary>
    /// Only sets the flag; the next RestorePurchases call reports the failure.
    /// </summary>
    private void p_RestorePurchasesRequestFailedEvent()
    {
        if (verbose) GB.Log(this, "p_RestorePurchasesRequestFailedEvent() - Failed attempt to restore purchases.", GB.LogType.ALL);
        restoreProductsFailed = true;
    }

    /// <summary>
    /// Merges one batch of purchase updates into restoredProducts and then, if set, reports the
    /// result through AutoRestorePurchasesCallback.
    /// </summary>
    private void p_RestorePurchasesRequestSuccessfulEvent(List<string> revokedSkus,
                                                          List<AmazonReceipt> receipts)
    {
        if (verbose) GB.Log(this, "p_RestorePurchasesRequestSuccessfulEvent() - Successful attempt to restore purchases.", GB.LogType.ALL);
        if (verbose) for(int i = 0; i < revokedSkus.Count; ++i)
        {
            GB.Log(this, "...revoked#" + i + "=" + revokedSkus[i], GB.LogType.ALL);
        }
        if (verbose)
        {
            for (int i = 0; i < receipts.Count; ++i)
            {
                GB.Log(this, "...receipt#" + i + "=" + (receipts[i] == null ? "null" : receipts[i].sku + "; exp=" + receipts[i].expiryDate), GB.LogType.ALL);
            }
        }
        // Cleared before merging, so a success after a failure makes RestorePurchases report the
        // cached list again.
        restoreProductsFailed = false;
        for (int i = 0; i < receipts.Count; ++i)
        {
            AmazonReceipt current = receipts[i];
            if (current != null)
            {
                // A receipt whose SKU is also revoked removes that SKU from the cache. A revoked
                // SKU with no receipt in this batch stays cached.
                if (revokedSkus.Contains(current.sku))
                {
                    GBRestoredProduct product = GetRestoredProduct(current.sku);
                    if (product != null)
                    {
                        restoredProducts.Remove(product);
                    }
                }
                else if (GetRestoredProduct(current.sku) == null)
                {
                    // Added only when not already cached, with quantity 1, so repeated receipts
                    // for a SKU give one entry. Example: cache [a], revoked [a], receipts [a, b]
                    // leaves the cache as [b].
                    restoredProducts.Add(new GBRestoredProduct(receipts[i].sku, 1));
                    if (verbose) GB.Log(this, "p_RestorePurchasesRequestSuccessfulEvent() - Adding new restored product, sku = " + receipts[i].sku + ", exp="+receipts[i].expiryDate, GB.LogType.ALL);
                }
            }
            else
            {
                // Logged whatever the verbose setting, and the receipt is skipped.
                GB.LogWarning("GBInAppPurchase (Amazon) - Got null IAP receipt from server", GB.LogType.ALL);
            }
        }
        // Goes through RestorePurchases, which now sees the flag cleared and passes a copy of the
        // updated cache.
        if (AutoRestorePurchasesCallback != null)
        {
            if (verbose) GB.Log(this, "p_RestorePurchasesRequestSuccessfulEvent() - Executing restore callback.", GB.LogType.ALL);
            RestorePurchases(AutoRestorePurchasesCallback);
        }
    }

    /// <summary>
    /// Linear search of the cache by ProductID, returning the first match or null.
    /// </summary>
    private GBRestoredProduct GetRestoredProduct(string productID)
    {
        for (int i = 0; i < restoredProducts.Count; ++i)
        {
            if (restoredProducts[i].ProductID() == productID) return restoredProducts[i];
        }
        return null;
    }

    /// <summary>
    /// Maps Amazon purchase failure reasons to GB codes: "INVALID_SKU" becomes
    /// PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE (7), "ALREADY_ENTITLED" becomes
    /// PURCHASE_ERROR_ALREADY_ENTITLED (10), and any other string, including null, becomes
    /// PURCHASE_ERROR_UNKNOWN (2).
    /// </summary>
    private int GetGBPurchaseErrorCode(string amazonErrorString)
    {
        if ("INVALID_SKU" == amazonErrorString) return GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE;
        if ("ALREADY_ENTITLED" == amazonErrorString) return GBInAppPurchaseError.PURCHASE_ERROR_ALREADY_ENTITLED;
        return GBInAppPurchaseError.PURCHASE_ERROR_UNKNOWN;
    }
}
}
