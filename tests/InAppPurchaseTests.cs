/*
 * Exercises GBInAppPurchase.Instance, GBAmazonInAppPurchase and GBTestInAppPurchase;
 * AmazonStoreStandIn fields set the store's state (paid, revoked SKUs, failing updates), and
 * SendPurchaseUpdates delivers the owned purchases. xUnit builds a new instance for each test, so
 * the constructor adds gem and coin to the catalogue before every test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Rentavel.Tests
{
	public class InAppPurchaseTests : TestScene
	{
		public InAppPurchaseTests()
		{
			AmazonStoreStandIn.catalogue.Add(new AmazonItem("gem", "Gem", "A shiny gem", "$0.99"));
			AmazonStoreStandIn.catalogue.Add(new AmazonItem("coin", "Coin", "A coin", "$0.49"));
		}

		private static int? Buy(IGBInAppPurchase store, string sku)
		{
			// Starting from a non-null error tells a missing answer apart from success, which the
			// callback reports as null.
			GBInAppPurchaseError error = new GBInAppPurchaseError("not answered");
			store.BuyProduct(sku, false, e => error = e);
			return error == null ? (int?)null : error.Code;
		}

		private static List<string> Restore(IGBInAppPurchase store, List<GBInAppPurchaseError> errors = null)
		{
			var skus = new List<string>();
			store.RestorePurchases((products, e) => {
				products.ForEach(p => skus.Add(p.ProductID()));
				if (errors != null) errors.Add(e);
			});
			return skus;
		}

		[Fact]
		public void InitializeAnswersAndRestoresAtTheNextFrame()
		{
			var errors = new List<GBInAppPurchaseError>();
			List<GBRestoredProduct> restored = null;
			// Initialize answers at once with success and creates exactly one AmazonIAPManager,
			// but the restore callback runs only after a frame, with nothing owned.
			GBInAppPurchase.Instance.InitializeInAppPurchases(new[] { "gem" }, (p, e) => restored = p, e => errors.Add(e));
			Assert.Equal(new GBInAppPurchaseError[] { null }, errors);
			Assert.True(GBInAppPurchase.Instance.IsInitialized);
			Assert.Single(Object.FindObjectsOfType<AmazonIAPManager>());
			Assert.Null(restored);
			Frames(1);
			Assert.Empty(restored);

			// One unknown ID fails the whole initialization and clears IsInitialized.
			GBInAppPurchase.Instance.InitializeInAppPurchases(new[] { "gem", "sword" }, null, e => errors.Add(e));
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE, errors[1].Code);
			Assert.False(GBInAppPurchase.Instance.IsInitialized);
		}

		[Fact]
		public void InitializeThrowsWithTwoManagersInTheScene()
		{
			new GameObject("A").AddComponent<AmazonIAPManager>();
			new GameObject("B").AddComponent<AmazonIAPManager>();
			// A second manager in the scene makes initialization throw GBInAppPurchaseError.
			Assert.Throws<GBInAppPurchaseError>(() => new GBAmazonInAppPurchase().InitializeInAppPurchases(new[] { "gem" }));
		}

		[Fact]
		public void GetProductsGivesTheCatalogueItemsAndTheUnknownSkus()
		{
			List<IGBProduct> products = null;
			List<string> unavailable = null;
			GBInAppPurchase.Instance.GetProducts(new[] { "gem", "sword" }, (p, u, e) => {
				products = p;
				unavailable = u;
			});
			Assert.Equal("Gem", products[0].DisplayName());
			Assert.Equal("$0.99", products[0].DisplayPrice());
			Assert.Equal("A shiny gem", products[0].DisplayDescription());
			Assert.Equal(new[] { "sword" }, unavailable);
		}

		[Fact]
		public void BuyIsRefusedWhileTheStoreIsUnpaid()
		{
			// While unpaid, a known SKU fails as unknown and an unknown SKU as not available.
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_UNKNOWN, Buy(GBInAppPurchase.Instance, "gem"));
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE, Buy(GBInAppPurchase.Instance, "sword"));

			var requests = 0;
			// With the check on, the unknown SKU is refused before any request reaches the store,
			// so the failure event never fires.
			AmazonIAPManager.purchaseFailedEvent += reason => requests++;
			var store = new GBAmazonInAppPurchase { VerifyAvailableBeforePurchase = true };
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE, Buy(store, "sword"));
			Assert.Equal(0, requests);
		}

		[Fact]
		public void PaidPurchaseSucceedsOnce()
		{
			AmazonStoreStandIn.SetPaidForTest();
			var store = new GBAmazonInAppPurchase { VerifyAvailableBeforePurchase = true };
			Assert.Null(Buy(store, "gem"));
			// Buying the same SKU again is refused because the player already owns it.
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_ALREADY_ENTITLED, Buy(store, "gem"));
		}

		[Fact]
		public void NothingIsAttemptedOffAndroid()
		{
			// Off Android, purchases and initialization are not attempted, whether or not the
			// check is on.
			Application.platform = RuntimePlatform.IPhonePlayer;
			var store = new GBAmazonInAppPurchase();
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED, Buy(store, "gem"));
			store.VerifyAvailableBeforePurchase = true;
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED, Buy(store, "gem"));
			GBInAppPurchaseError error = null;
			store.InitializeInAppPurchases(new[] { "gem" }, null, e => error = e);
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_TRANSACTION_NOT_ATTEMPTED, error.Code);
		}

		[Fact]
		public void RestoreListsOwnedSkusOnceAndDropsRevokedOnes()
		{
			AmazonStoreStandIn.SetPaidForTest();
			var store = new GBAmazonInAppPurchase();
			store.InitializeInAppPurchases(new[] { "gem", "coin" });
			Buy(store, "gem");
			Buy(store, "coin");
			// Restore lists nothing until purchase updates are sent; two sends still list each SKU
			// once.
			Assert.Empty(Restore(store));
			AmazonStoreStandIn.SendPurchaseUpdates();
			AmazonStoreStandIn.SendPurchaseUpdates();
			Assert.Equal(new[] { "gem", "coin" }, Restore(store));

			// A revoked SKU disappears from the next restore.
			AmazonStoreStandIn.revoked.Add("gem");
			AmazonStoreStandIn.SendPurchaseUpdates();
			Assert.Equal(new[] { "coin" }, Restore(store));

			// Failing updates empty the list and give RESTORE_ERROR.
			AmazonStoreStandIn.failUpdates = true;
			AmazonStoreStandIn.SendPurchaseUpdates();
			var errors = new List<GBInAppPurchaseError>();
			Assert.Empty(Restore(store, errors));
			Assert.Equal(GBInAppPurchaseError.RESTORE_ERROR, errors[0].Code);
		}

		[Fact]
		public void TestStoreSellsTheProductsItWasGiven()
		{
			// GBTestInAppPurchase names each product after its ID, prices it at $1.99, sells only
			// the IDs it was initialized with and restores nothing.
			var store = new GBTestInAppPurchase();
			store.InitializeInAppPurchases(new[] { "a" });
			List<IGBProduct> products = null;
			store.GetProducts(new[] { "a" }, (p, u, e) => products = p);
			Assert.Equal("Product a", products[0].DisplayName());
			Assert.Equal("$1.99", products[0].DisplayPrice());
			Assert.Null(Buy(store, "a"));
			Assert.Equal(GBInAppPurchaseError.PURCHASE_ERROR_PRODUCT_NOT_AVAILABLE, Buy(store, "b"));
			Assert.Empty(Restore(store));

			var answered = false;
			// A second initialization also answers with success.
			store.InitializeInAppPurchases(new[] { "a" }, null, e => answered = e == null);
			Assert.True(answered);
		}
	}
}
