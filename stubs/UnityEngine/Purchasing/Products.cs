// Stand-in for Unity IAP's product catalogue (UnityEngine.Purchasing): products with their definition and
// store metadata, as the store hands them over. Nothing in src calls the billing itself, so no purchase can
// happen here; the catalogue is built by whoever makes the products (a test).
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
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
	}
}
