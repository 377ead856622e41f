using java.io;
using bririlin.unity.util;
using system.billing.ui;
using UnityEngine.Purchasing;

namespace system.billing.util
{
	/// <summary>
	/// A paid order as StoreBase keeps it until it is consumed: the purchase's JSON, whether it has
	/// been consumed and whether the payment has been reported to the server (paymentComplete_).
	/// </summary>
	public class Receipt
	{
		private Purchase purchase_;
		private string json_;
		private bool consume_;
		public bool paymentComplete_;

		private Receipt()
		{
		}

		public Receipt(Purchase purchase, string json)
		{
			purchase_ = purchase;
			json_ = json;
		}

		public Purchase GetPurchase()
		{
			return purchase_;
		}

		public string GetJson()
		{
			return json_;
		}

		public string GetOrderId()
		{
			return purchase_.GetOrderId();
		}

		public string GetProductID()
		{
			return purchase_.GetSku();
		}

		/// <summary>Consumable for an item consumed when provided, subscription for a "subscription" item, else non-consumable.</summary>
		public ProductType GetProductType()
		{
			BillingManager bm = BillingManager.GetInstance();
			BillingItem item = (bm == null || GetProductID() == null) ? null : bm.GetItem(GetProductID());
			if (item != null && item.Check(BillingItem.MODE_CANCEL))
			{
				return ProductType.Consumable;
			}
			if (item != null && item.GetItemType() == 2)
			{
				return ProductType.Subscription;
			}
			return ProductType.NonConsumable;
		}

		/// <summary>A product paid for with the payment (ticket) products, whose payment is reported to the server.</summary>
		public bool IsTicketProduct()
		{
			return GetProductID() != null && StoreBase.IsPaymentProduct(GetProductID());
		}

		public bool IsConsume()
		{
			return consume_;
		}

		public void Consume()
		{
			consume_ = true;
		}

		/// <summary>Takes over another receipt of the same product (a repurchase of a non-consumable).</summary>
		public void Copy(Receipt r)
		{
			purchase_ = r.purchase_;
			json_ = r.json_;
			consume_ = r.consume_;
			paymentComplete_ = r.paymentComplete_;
		}

		public override bool Equals(object obj)
		{
			Receipt r = obj as Receipt;
			return r != null && r.GetOrderId() == GetOrderId() && r.GetProductID() == GetProductID();
		}

		public override int GetHashCode()
		{
			return (GetOrderId() ?? string.Empty).GetHashCode();
		}

		public void Save(OutputStream os)
		{
			StreamUtil.WriteInt(os, purchase_.GetItemType());
			StreamUtil.WriteString(os, json_ ?? string.Empty);
			StreamUtil.WriteString(os, purchase_.GetSignature() ?? string.Empty);
			StreamUtil.WriteBoolean(os, consume_);
			StreamUtil.WriteBoolean(os, paymentComplete_);
		}

		public static Receipt Load(InputStream @is)
		{
			Receipt r = new Receipt();
			int type = StreamUtil.ReadInt(@is);
			r.json_ = StreamUtil.ReadString(@is);
			r.purchase_ = new Purchase(type, r.json_, StreamUtil.ReadString(@is));
			r.consume_ = StreamUtil.ReadBoolean(@is);
			r.paymentComplete_ = StreamUtil.ReadBoolean(@is);
			return r;
		}
	}
}
