// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that sells nothing. Initialize hands the
// listener a controller on the next frame; every purchase fails as unpaid unless a test sets
// FakeStore.SucceedNextPurchase (plain stand-in, not the plug-in).
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	/// <summary>
	/// The module passed to ConfigurationBuilder.Instance is ignored in this stub, unlike Unity
	/// IAP, where it picks and configures the store.
	/// </summary>
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum PurchaseProcessingResult { Complete }

	/// <summary>Test switch: the stand-in store's purchases fail unless a test asks otherwise.</summary>
	public static class FakeStore
	{
		/// <summary>Set by a test: the next purchase succeeds (with a made-up receipt), then it resets.</summary>
		public static bool SucceedNextPurchase;
	}

	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class ProductDefinition
	{
		public string id;
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		/// <summary>
		/// Every product reports itself available in this stub, unlike Unity IAP, where this
		/// follows what the store returned for the product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition d) { definition = d; }
	}

	public class ProductCollection
	{
		readonly List<Product> mAll = new List<Product>();
		internal ProductCollection(IEnumerable<Product> all) { mAll.AddRange(all); }

		public Product WithID(string id) { return mAll.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule sInstance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return sInstance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type is dropped in this stub, unlike Unity IAP, which keeps it in the
		/// product definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>The listener gets its controller on the next frame, as the store answers later.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new Controller(listener, builder.products.ConvertAll(d => new Product(d)));
			// Initialization never fails here: OnInitializeFailed is never called, unlike Unity
			// IAP.
			EngineLoop.Post(() => listener.OnInitialized(controller, controller));
		}

		class Controller : IStoreController, IExtensionProvider
		{
			readonly IStoreListener mListener;
			readonly ProductCollection mProducts;
			int mNextTransaction = 1;

			public Controller(IStoreListener listener, List<Product> products)
			{
				mListener = listener;
				mProducts = new ProductCollection(products);
			}

			public ProductCollection products { get { return mProducts; } }

			public void InitiatePurchase(Product product)
			{
				bool paid = FakeStore.SucceedNextPurchase;
				FakeStore.SucceedNextPurchase = false;
				if (!paid)
				{
					EngineLoop.Post(() => mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"fake-" + mNextTransaction++
					+ "\",\"Payload\":\"" + product.definition.id + "\"}";
				// The listener's return value is ignored in this stub, unlike Unity IAP, where
				// returning Pending keeps the purchase open until it is confirmed.
				EngineLoop.Post(() => mListener.ProcessPurchase(new PurchaseEventArgs(product)));
			}
		}
	}
}
