// Stand-in for Unity IAP's billing (UnityEngine.Purchasing). It answers as a device that can't reach its store:
// initialisation fails with PurchasingUnavailable. Only a test's own call puts products in StorePrices (product id
// to localized price); the store then lists those of the configured products. Every purchase fails unpaid
// (PaymentDeclined) and a restore finds nothing to restore.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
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

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		/// <summary>Empty, as when the store can't be reached. Filled only by a test's own call.</summary>
		public static readonly Dictionary<string, string> StorePrices = new Dictionary<string, string>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> listed = builder.products.FindAll(definition => StorePrices.ContainsKey(definition.id))
				.ConvertAll(definition => new Product(definition, new ProductMetadata(StorePrices[definition.id])));
			if (listed.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			Store store = new Store(listener, new ProductCollection(listed.ToArray()));
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}
	}
}
