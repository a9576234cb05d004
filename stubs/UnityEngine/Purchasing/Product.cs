// Stand-in for Unity IAP's UnityEngine.Purchasing.Product (with its definition and metadata): what the store hands back.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id { get; private set; }

		/// <summary>
		/// Takes only an id in this stub, while Unity IAP's public ProductDefinition constructors
		/// also take a ProductType.
		/// </summary>
		public ProductDefinition(string id)
		{
			this.id = id;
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
		public string receipt { get; private set; }

		public Product(string id, string localizedPriceString = null, string receipt = null)
		{
			definition = new ProductDefinition(id);
			metadata = new ProductMetadata(localizedPriceString);
			this.receipt = receipt;
		}
	}
}
