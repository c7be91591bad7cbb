// Stand-in for Unity IAP's product catalogue (UnityEngine.Purchasing): products with their definition and
// store metadata, as the store hands them over (UnityPurchasing.cs makes them).
using System;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only the consumable and non-consumable types exist here; Unity IAP also defines
	/// Subscription.
	/// </summary>
	public enum ProductType
	{
		Consumable,
		NonConsumable,
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }

		public ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		public Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		public ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product WithID(string id)
		{
			return Array.Find(all, product => product.definition.id == id);
		}
	}
}
