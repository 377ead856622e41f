using System.Collections.Generic;

namespace system.billing.util
{
	/// <summary>What the store reports: the purchases owned and the details of the products asked for.</summary>
	public class Inventory
	{
		private Dictionary<string, Purchase> purchases_ = new Dictionary<string, Purchase>();
		private Dictionary<string, SkuDetails> skus_ = new Dictionary<string, SkuDetails>();

		public void AddPurchase(Purchase purchase)
		{
			purchases_[purchase.GetSku() ?? string.Empty] = purchase;
		}

		public void AddSkuDetails(SkuDetails details)
		{
			skus_[details.GetSku() ?? string.Empty] = details;
		}

		public bool HasPurchase(string sku)
		{
			return purchases_.ContainsKey(sku);
		}

		/// <summary>The purchase of <paramref name="sku"/>, or null.</summary>
		public Purchase GetPurchase(string sku)
		{
			Purchase p;
			return purchases_.TryGetValue(sku, out p) ? p : null;
		}
	}
}
