/*
 * Implements an in-memory test store with no network or platform calls. Every callback runs
 * synchronously. Initialization registers a generated product for each id, and lookups and
 * purchases then succeed only for registered ids. Restore always returns an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rentavel
{
public class GBTestInAppPurchase : IGBInAppPurchase
{
    /// <summary>
    /// Filled only by InitializeInAppPurchases and never cleared, so ids from earlier calls stay
    /// available.
    /// </summary>
    private Dictionary<string, IGBProduct> AvailableItems = new Dictionary<string, IGBProduct>();

    public GBTestInAppPurchase()
    {
    }

    public void InitializeInAppPurchases(string[] productIDs, 
                                         GBInAppPurchaseRestoreCallback autoRestorePurchasesCallback = null, 
                                         GBInAppPurchaseCallback callback = null)
    {
        for (int i = 0; i < productIDs.Length; ++i)
        {
            // Each id gets a name "Product <id>", a description "This is product <id>." and a
            // fixed price of "$1.99".
            GBTestProduct product = new GBTestProduct(productIDs[i], "Product " + productIDs[i], "This is product " + productIDs[i] + ".", "$1.99");
            // A repeated id replaces its product, so initializing again keeps one product per id.
            AvailableItems[product.ProductID()] = product;
        }
        if (callback != null) callback(null);
    }

    public bool CanMakePayments()
    {
        return true;
    }

    public void GetProducts(string[] productIDs, 
                            GBInAppPurchaseGetProductsCallback callback)
    {
        List<IGBProduct> products = new List<IGBProduct>();
        List<string> unavailable = new List<string>();
        for (int i = 0; i < productIDs.Length; ++i)
        {
            // Ids for which this lookup returns non-null are available; the rest go to
            // unavailable. No error is ever reported.
            IGBProduct product = AvailableItems.Get(productIDs[i], null);
            if (product != null) products.Add(product);
            else unavailable.Add(productIDs[i]);
        }
        callback(products, unavailable, null);
    }

    public void BuyProduct(string productID,
                           bool displayActivityIndicator, 
                           GBInAppPurchaseCallback callback)
    {
        GetProducts(new string[] { productID }, 
                    delegate(List<IGBProduct> products, List<string> unavailable, GBInAppPurchaseError e)
                    {
                        if (e != null)
                        {
                            GBInAppPurchaseError error = new GBInAppPurchaseError("Error attempting to buy product=" + productID);
                            callback(error);
                        }
                        else
                        {
                            // Buying succeeds only for ids registered by InitializeInAppPurchases;
                            // nothing is recorded as bought.
                            if (unavailable.Count > 0)
                            {
                                GBInAppPurchaseError error = new GBInAppPurchaseError("Test product does not exist for productID=" + productID, 
                                                                                      GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE);
                                callback(error);
                            }
                            else
                            {
                                callback(null);
                            }
                        }
                    });
    }

    public void RestorePurchases(GBInAppPurchaseRestoreCallback callback)
    {
        // Always an empty list with no error, since nothing is kept as purchased.
        callback(new List<GBRestoredProduct>(), null);
    }

}
}
