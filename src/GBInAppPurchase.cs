/*
 * Provides the single shared IGBInAppPurchase entry point and passes every call to a
 * GBAmazonInAppPurchase peer. The peer is created once with the lazily built instance. The wrapper
 * adds a guard against overlapping initialization and keeps IsInitialized in step with the peer's
 * result. Other calls forward the arguments and relay the peer's callback unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rentavel
{
public class GBInAppPurchase : IGBInAppPurchase
{
    /// <summary>
    /// Lock object for the first creation of the instance.
    /// </summary>
    private static object syncRoot = new object();

    public string Name { get; private set; }

    public bool IsInitialized { get; private set; }


    /// <summary>
    /// Volatile so a thread checking it outside the lock sees a fully published instance.
    /// </summary>
    private static volatile GBInAppPurchase instance;

    /// <summary>
    /// Private, so instances come only from Instance; the store peer is fixed as Amazon.
    /// </summary>
    private GBInAppPurchase()
    {
        this.Peer = new GBAmazonInAppPurchase();
        this.Name = "Amazon App Store";
    }


    private IGBInAppPurchase Peer { get; set; }

    /// <summary>
    /// True from the start of InitializeInAppPurchases until the peer calls back.
    /// </summary>
    private bool InitializationInProgress { get; set; }


    public void InitializeInAppPurchases(string[] productIDs,
                                         GBInAppPurchaseRestoreCallback autoRestorePurchasesCallback = null, 
                                         GBInAppPurchaseCallback callback = null)
    {
        // Repeat calls are rejected while the peer works on an earlier one.
        if (InitializationInProgress)
        {
            if (callback != null)
            {
                GBInAppPurchaseError error = new GBInAppPurchaseError("GBInAppPurchase Initialization Failed=Initialization already in progress.",
                                                                      GBInAppPurchaseError.INITIALIZATION_ALREADY_IN_PROGRESS);
                callback(error);
            }
        }
        else
        {
            // Set before calling the peer so a second call made during initialization takes the
            // rejecting branch above.
            this.InitializationInProgress = true;
            this.Peer.InitializeInAppPurchases(productIDs, autoRestorePurchasesCallback,
                                               delegate(GBInAppPurchaseError e)
                                               {
                                                   // The flag is reset and IsInitialized is set only
                                                   // when the peer calls back.
                                                   this.InitializationInProgress = false;
                                                   // A later failed initialization sets IsInitialized
                                                   // back to false.
                                                   this.IsInitialized = (e == null);
                                                   if (callback != null) callback(e);
                                               });
        }
    }

    public bool CanMakePayments()
    {
        return this.Peer.CanMakePayments();
    }

    public void GetProducts(string[] productIDs,
                            GBInAppPurchaseGetProductsCallback callback)
    {
        // Wrapped in a new delegate that forwards all three values unchanged.
        this.Peer.GetProducts(productIDs, 
                              delegate(List<IGBProduct> products, List<string> unavailable, GBInAppPurchaseError e)
                              {
                                  callback(products, unavailable, e);
                              });
    }


    public void BuyProduct(string productID,
                           bool displayActivityIndicator, 
                           GBInAppPurchaseCallback callback)
    {
        this.Peer.BuyProduct(productID, displayActivityIndicator,
                             delegate(GBInAppPurchaseError e)
                             {
                                 callback(e);
                             });
    }

    public void RestorePurchases(GBInAppPurchaseRestoreCallback callback)
    {
        this.Peer.RestorePurchases(delegate(List<GBRestoredProduct> products, GBInAppPurchaseError e)
                                    {
                                        callback(products, e);
                                    });
    }

    public static GBInAppPurchase Instance
    {
        get
        {
            // Double-checked locking: the lock is taken only while no instance exists, and the
            // check inside stops two threads from each creating one.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null) instance = new GBInAppPurchase();
                }
            }
            return instance;
        }

    }

}
}
