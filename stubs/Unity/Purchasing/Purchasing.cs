// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that sells nothing. Initialize hands the
// listener a controller on the next frame; every purchase fails as unpaid unless a test sets
// FakeStore.SucceedNextPurchase (plain stand-in, not the plug-in).
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
		UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
	}

	public enum PurchaseProcessingResult { Complete, Pending }

	/// <summary>Test switch: the stand-in store's purchases fail unless a test asks otherwise.</summary>
	public static class FakeStore
	{
		/// <summary>Set by a test: the next purchase succeeds (with a made-up receipt), then it resets.</summary>
		public static bool SucceedNextPurchase;
		/// <summary>The product id of the last purchase asked for.</summary>
		public static string LastProductId;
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
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
		public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "";
		public string localizedTitle = "";
		public string localizedDescription = "";
		public string isoCurrencyCode = "";
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata(); }
	}

	public class ProductCollection
	{
		readonly List<Product> mAll = new List<Product>();
		internal ProductCollection(IEnumerable<Product> all) { mAll.AddRange(all); }

		public Product[] all { get { return mAll.ToArray(); } }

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

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>The listener gets its controller on the next frame, as the store answers later.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new Controller(listener, builder.products.ConvertAll(d => new Product(d)));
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

			public void InitiatePurchase(string productId)
			{
				FakeStore.LastProductId = productId;
				Product p = mProducts.WithID(productId);
				if (p == null) { EngineLoop.Post(() => mListener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable)); return; }
				InitiatePurchase(p);
			}

			public void InitiatePurchase(Product product)
			{
				FakeStore.LastProductId = product.definition.id;
				bool paid = FakeStore.SucceedNextPurchase;
				FakeStore.SucceedNextPurchase = false;
				if (!paid)
				{
					EngineLoop.Post(() => mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				product.transactionID = "fake-" + mNextTransaction++;
				product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID
					+ "\",\"Payload\":\"" + product.definition.id + "\"}";
				EngineLoop.Post(() => mListener.ProcessPurchase(new PurchaseEventArgs(product)));
			}

			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
