// Stands in for the in-app billing plug-in (OpenIAB) and the stores behind it, which are not rebuilt.
// It answers unpaid: billing is supported and the listed products have their prices, but no payment
// can be made here, so purchases and restores fail. Only a test's own call records a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF {

	public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options {
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_iOS {
		public const string STORE = "appstore";
	}

	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class SkuDetails {
		public string Sku;
		public string Price;
	}

	public class Purchase {
		public string Sku;

		public override string ToString() {
			return "Purchase " + Sku;
		}
	}

	public class Inventory {
		private Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();
		private Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		internal void add(SkuDetails product, bool purchased) {
			details[product.Sku] = product;
			if (purchased) {
				purchases[product.Sku] = new Purchase { Sku = product.Sku };
			}
		}

		public SkuDetails GetSkuDetails(string sku) {
			return details.TryGetValue(sku, out SkuDetails found) ? found : null;
		}

		public bool HasPurchase(string sku) {
			return purchases.ContainsKey(sku);
		}

		public override string ToString() {
			return "Inventory: " + details.Count + " products, " + purchases.Count + " purchases";
		}
	}

	public static class OpenIABEventManager {
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action restoreSucceededEvent;
		public static Action<string> restoreFailedEvent;
	}

	public static class OpenIAB {
		public const string NO_PAYMENT = "No payment can be made here";
		private static Dictionary<string, string> prices = new Dictionary<string, string>();
		private static HashSet<string> purchased = new HashSet<string>();

		/// <summary>The store's product list, which its caller fills.</summary>
		public static void listProduct(string sku, string price) {
			prices[sku] = price;
		}

		/// <summary>For tests alone: records that the store has sold sku, or clears the purchases.</summary>
		public static void recordTestPurchase(string sku) {
			if (sku == null) {
				purchased.Clear();
			} else {
				purchased.Add(sku);
			}
		}

		public static void mapSku(string sku, string storeName, string storeSku) {
			Debug.Log("OpenIAB: " + sku + " is " + storeSku + " in " + storeName);
		}

		public static void init(Options options) {
			OpenIABEventManager.billingSupportedEvent?.Invoke();
		}

		public static void queryInventory(string[] skus) {
			Inventory inventory = new Inventory();
			foreach (string sku in skus) {
				if (prices.ContainsKey(sku)) {
					inventory.add(new SkuDetails { Sku = sku, Price = prices[sku] }, purchased.Contains(sku));
				}
			}
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(inventory);
		}

		public static void purchaseProduct(string sku, string developerPayload) {
			OpenIABEventManager.purchaseFailedEvent?.Invoke(-1, NO_PAYMENT);
		}

		public static void restoreTransactions() {
			if (purchased.Count > 0) {
				OpenIABEventManager.restoreSucceededEvent?.Invoke();
			} else {
				OpenIABEventManager.restoreFailedEvent?.Invoke(NO_PAYMENT);
			}
		}
	}
}
