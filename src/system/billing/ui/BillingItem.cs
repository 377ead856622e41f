using java.io;
using bririlin.unity.util;
using system.billing.util;

namespace system.billing.ui
{
	/// <summary>
	/// One row of the billing table (see MyBilling.GetBillingTable): item number, mode bits, store
	/// product id, display name, price label, a value and a description. The product id names what
	/// it gives: "medal_10_case0" gives 10 of provision type "medal"; "xxx_NN" with four parts is
	/// number NN of series "xxx".
	/// </summary>
	public class BillingItem
	{
		/// <summary>Mode bit 0: consumed when provided (bought again and again).</summary>
		public const int MODE_CANCEL = 1;
		/// <summary>Mode bit 1: belongs to the game save, provided only while a game is played.</summary>
		public const int MODE_GAME = 2;
		/// <summary>Mode bit 2: not sold on this platform.</summary>
		public const int MODE_EXPIRATION = 4;

		public const int STATE_CANCEL = 0;
		public const int STATE_PURCHASE = 1;

		public int id_;
		public int mode_;
		public string productId_;
		public string name_;
		public string price_;
		public int value_;
		public string info_;
		public SecureInt state_ = new SecureInt(STATE_CANCEL);
		/// <summary>Given to the player (and not taken back).</summary>
		public bool provision_;
		/// <summary>Being consumed now (not saved).</summary>
		public bool consuming_;
		/// <summary>Purchased state taken from the server's record rather than the store.</summary>
		public bool recovery_;
		/// <summary>Bought in this run; the server is told again once it is provided.</summary>
		public bool purchaseNow_;
		private Purchase purchase_;
		private string provisionType_ = string.Empty;
		private int provisionValue_;
		private string seriesName_;
		private int seriesNumber_;

		public BillingItem()
		{
		}

		public virtual void Init(int id, int mode, string productId, string name, string price, int value, string info)
		{
			id_ = id;
			mode_ = mode;
			productId_ = productId ?? string.Empty;
			name_ = name;
			price_ = price;
			value_ = value;
			info_ = info;
			string[] parts = productId_.Split('_');
			provisionType_ = parts[0];
			int num;
			provisionValue_ = (1 < parts.Length && int.TryParse(parts[1], out num)) ? num : value;
			seriesName_ = null;
			seriesNumber_ = 0;
			if (parts.Length == 4 && int.TryParse(parts[3], out num))
			{
				seriesName_ = productId_.Substring(0, productId_.LastIndexOf('_'));
				seriesNumber_ = num;
			}
		}

		/// <summary>True when any bit of <paramref name="mode"/> is set.</summary>
		public bool Check(int mode)
		{
			return (mode_ & mode) != 0;
		}

		public int GetId()
		{
			return id_;
		}

		public string GetProductId()
		{
			return productId_;
		}

		public string GetName()
		{
			return name_;
		}

		public string GetPrice()
		{
			return price_;
		}

		public string GetInfo()
		{
			return info_;
		}

		/// <summary>The store's item type: IabHelper's subscription (2) for "subscription" items, else in-app (0).</summary>
		public int GetItemType()
		{
			return provisionType_.Equals(MyBilling.SUBSCRIPTION_PRODUCT) ? 2 : 0;
		}

		public string GetProvisionType()
		{
			return provisionType_;
		}

		public int GetProvisionValue()
		{
			return provisionValue_;
		}

		public string GetSeriesName()
		{
			return seriesName_;
		}

		public int GetSeriesNumber()
		{
			return seriesNumber_;
		}

		/// <summary>A product of the store's test ids ("android.test.*").</summary>
		public bool CheckTestProduct()
		{
			return productId_.StartsWith("android.test.");
		}

		/// <summary>The store's product id of a table id: the item's series number is not part of it.</summary>
		public static string GetPlatformProductID(string productId)
		{
			return productId;
		}

		public int GetState()
		{
			return state_.Get();
		}

		public void ChangeState(int state)
		{
			state_ = new SecureInt(state);
		}

		public Purchase GetPurchase()
		{
			return purchase_;
		}

		public void SetPurchase(Purchase purchase)
		{
			purchase_ = purchase;
		}

		public void SetProvision(bool provision)
		{
			provision_ = provision;
		}

		public bool CheckProvision()
		{
			return CheckProvision(false);
		}

		/// <summary>Provided; with <paramref name="revocable"/> only an item that is not consumed counts.</summary>
		public bool CheckProvision(bool revocable)
		{
			return provision_ && (!revocable || !Check(MODE_CANCEL));
		}

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, state_.Get());
			StreamUtil.WriteBoolean(os, provision_);
			StreamUtil.WriteBoolean(os, purchase_ != null);
			if (purchase_ != null)
			{
				StreamUtil.WriteInt(os, purchase_.GetItemType());
				StreamUtil.WriteString(os, purchase_.GetOriginalJson() ?? string.Empty);
				StreamUtil.WriteString(os, purchase_.GetSignature() ?? string.Empty);
				StreamUtil.WriteString(os, purchase_.GetOrderId() ?? string.Empty);
			}
		}

		public void Deserialize(InputStream @is)
		{
			state_ = new SecureInt(StreamUtil.ReadInt(@is));
			provision_ = StreamUtil.ReadBoolean(@is);
			purchase_ = null;
			if (StreamUtil.ReadBoolean(@is))
			{
				int type = StreamUtil.ReadInt(@is);
				string json = StreamUtil.ReadString(@is);
				string signature = StreamUtil.ReadString(@is);
				string orderId = StreamUtil.ReadString(@is);
				purchase_ = new Purchase();
				purchase_.mItemType = type;
				purchase_.mOriginalJson = json;
				purchase_.mSignature = signature;
				purchase_.mOrderId = orderId;
				purchase_.mSku = productId_;
				long time;
				if (long.TryParse(Json.ReadJSon(json, Json.JsonParam.PURCHASE_TIME), out time))
				{
					purchase_.mPurchaseTime = time;
				}
				purchase_.mToken = Json.ReadJSon(json, Json.JsonParam.TOKEN);
			}
		}
	}
}
