/*
 * Declares a store's requests and the delegates that answer them. A null GBInAppPurchaseError
 * means success, and GetProducts splits the IDs it is given into found products and unavailable
 * IDs.
 */
using System.Collections.Generic;

namespace Rentavel
{
	public delegate void GBInAppPurchaseCallback(GBInAppPurchaseError error);
	public delegate void GBInAppPurchaseRestoreCallback(List<GBRestoredProduct> products, GBInAppPurchaseError error);
	public delegate void GBInAppPurchaseGetProductsCallback(List<IGBProduct> products, List<string> unavailable, GBInAppPurchaseError error);

	/// <summary>
	/// A store's in-app purchases; each request answers its callback.
	/// </summary>
	public interface IGBInAppPurchase
	{
		/// <summary>
		/// Both callbacks are optional; the tests show the restore callback answering a frame
		/// later, with an empty list when nothing is owned.
		/// </summary>
		void InitializeInAppPurchases(string[] productIDs,
		                              GBInAppPurchaseRestoreCallback autoRestorePurchasesCallback = null,
		                              GBInAppPurchaseCallback callback = null);
		bool CanMakePayments();
		void GetProducts(string[] productIDs, GBInAppPurchaseGetProductsCallback callback);
		void BuyProduct(string productID, bool displayActivityIndicator, GBInAppPurchaseCallback callback);
		void RestorePurchases(GBInAppPurchaseRestoreCallback callback);
	}
}
