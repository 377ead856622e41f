// Stands in for Unity IAP (UnityEngine.Purchasing), the app-store purchase service: the types that
// system/billing/ui/StoreBase.cs names, under Unity's names. No store is reachable here, so no
// store controller is ever handed out and nothing is ever bought: the store answers unpaid.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// What a product is sold as. The values match StoreBase's TYPE_CONSUMABLE,
	/// TYPE_NON_CONSUMABLE and TYPE_SUBSCRIPTION, which the billing code casts to and from int.
	/// </summary>
	public enum ProductType
	{
		Consumable = 0,
		NonConsumable = 1,
		Subscription = 2,
	}

	/// <summary>A product's store id and type.</summary>
	public class ProductDefinition
	{
		public string storeSpecificId;
		public ProductType type;
	}

	/// <summary>A product the store sells.</summary>
	public class Product
	{
		public ProductDefinition definition;
	}

	/// <summary>The products a store controller knows.</summary>
	public class ProductCollection
	{
		public Product[] all = new Product[0];
	}

	/// <summary>The store, once initialized (never, here).</summary>
	public interface IStoreController
	{
		ProductCollection products { get; }
	}

	/// <summary>Store-specific extensions, handed out with the controller.</summary>
	public interface IExtensionProvider
	{
	}
}
