// Stand-in for Unity IAP (UnityEngine.Purchasing), as PaymentManager calls it. The store answers
// unpaid: Initialize tells the listener that purchasing is unavailable, so nothing is bought.
// Only test code may set UnityPurchasing.Paid; then the store initializes with the configured
// products and a purchase asked for goes straight to the listener's ProcessPurchase.
// What the store was asked to do is written to StandIns.Record.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType {
		Consumable,
		NonConsumable
	}

	public enum InitializationFailureReason {
		PurchasingUnavailable
	}

	// No purchase fails in the stand-in store.
	public enum PurchaseFailureReason {
	}

	public enum PurchaseProcessingResult {
		Complete
	}

	public static class GooglePlay {
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore {
		public const string Name = "AppleAppStore";
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider {
		T GetExtension<T>();
	}

	public interface IAppleExtensions {
		void RestoreTransactions(Action<bool> callback);
	}

	public class StandardPurchasingModule {
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() {
			return instance;
		}
	}

	// The store-specific ids of a product, by store name.
	public class IDs : IEnumerable {
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, string store) {
			byStore[store] = id;
		}

		internal string ForStore(string store) {
			string id;
			return byStore.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator GetEnumerator() {
			return byStore.GetEnumerator();
		}
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) {
			return new ConfigurationBuilder();
		}

		// The stand-in store is Google Play (the player is Android).
		public void AddProduct(string id, ProductType type, IDs storeIDs) {
			string storeSpecificId = storeIDs.ForStore(GooglePlay.Name);
			definitions.Add(new ProductDefinition(id, storeSpecificId ?? id));
		}
	}

	public class ProductDefinition {
		public readonly string id;
		public readonly string storeSpecificId;

		internal ProductDefinition(string id, string storeSpecificId) {
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	public class ProductMetadata {
		public readonly string isoCurrencyCode;
		public readonly decimal localizedPrice;

		internal ProductMetadata(string isoCurrencyCode, decimal localizedPrice) {
			this.isoCurrencyCode = isoCurrencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product {
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata;
		public readonly bool availableToPurchase;

		internal Product(ProductDefinition definition, ProductMetadata metadata) {
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection {
		public readonly Product[] all;

		internal ProductCollection(Product[] all) {
			this.all = all;
		}

		public Product WithID(string id) {
			return Array.Find(all, product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs {
		public readonly Product purchasedProduct;

		internal PurchaseEventArgs(Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	public static class UnityPurchasing {
		// Test switch: false (the default) answers unpaid. Only test code may set it to true.
		public static bool Paid = false;

		// Every product of the paid store has this price.
		const string CurrencyCode = "USD";
		const decimal Price = 0.99m;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			if (Paid == false) {
				StandIns.Record.Add("store: purchasing unavailable");
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}

			var products = builder.definitions.ConvertAll(definition => new Product(definition, new ProductMetadata(CurrencyCode, Price)));
			var store = new Store(listener, new ProductCollection(products.ToArray()));
			StandIns.Record.Add("store: initialized with " + products.Count + " products");
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions {
			readonly IStoreListener listener;

			public ProductCollection products { get; }

			public Store(IStoreListener listener, ProductCollection products) {
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product) {
				StandIns.Record.Add("purchase asked: " + product.definition.id);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() {
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback) {
				StandIns.Record.Add("store: restore asked");
				callback(true);
			}
		}
	}
}
