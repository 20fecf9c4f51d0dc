// Stand-in for Unity IAP's product types (UnityEngine.Purchasing): products, their definitions, the
// purchase event and the enums of the purchasing API.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Has no Subscription, unlike Unity IAP.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable }

	/// <summary>
	/// Has no Pending, unlike Unity IAP.
	/// </summary>
	public enum PurchaseProcessingResult { Complete }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

	public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined }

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

	public class Product
	{
		public ProductDefinition definition { get; private set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class ProductCollection
	{
		internal readonly Product[] all;

		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product WithID(string id)
		{
			return System.Array.Find(all, p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}
}
