using bririlin.unity.util;
using java.io;

namespace system.billing.ui
{
	/// <summary>
	/// A change of the player's goods waiting in BillingManager's list until a form can apply it:
	/// TYPE_ADD gives a purchased item or a gift (a notification value such as "medal_10", or a
	/// support grant), TYPE_SUB takes a cancelled purchase back.
	/// </summary>
	public class ApplyTask
	{
		public const int TYPE_ADD = 0;
		public const int TYPE_SUB = 1;

		public int type_;
		public BillingItem item_;
		/// <summary>The item's id when saved, or -1 for a gift.</summary>
		private int itemId_ = -1;
		/// <summary>Show the player a notice when it is applied.</summary>
		public bool notice_;
		/// <summary>Being applied now (not saved).</summary>
		public bool lock_;
		public SecureString gift_;
		public SecureString talkText_;
		public int talkCharaId_;
		public SecureString provisionType_;
		public SecureInt provisionValueI_;
		public string productId_;

		public ApplyTask()
		{
		}

		/// <summary>The item's purchase (TYPE_ADD) or cancellation (TYPE_SUB).</summary>
		public ApplyTask(BillingItem item, int type, bool notice)
		{
			item_ = item;
			itemId_ = item.id_;
			type_ = type;
			notice_ = notice;
			productId_ = item.GetProductId();
			provisionType_ = new SecureString(item.GetProvisionType());
			provisionValueI_ = new SecureInt(item.GetProvisionValue());
		}

		/// <summary>A gift named "type_value", e.g. "medal_10" gives 10 of provision type "medal".</summary>
		public ApplyTask(string value)
		{
			type_ = TYPE_ADD;
			notice_ = true;
			gift_ = new SecureString(value);
			productId_ = value;
			int i = value.LastIndexOf('_');
			int num;
			if (0 < i && int.TryParse(value.Substring(i + 1), out num))
			{
				provisionType_ = new SecureString(value.Substring(0, i));
				provisionValueI_ = new SecureInt(num);
			}
		}

		/// <summary>False for a task whose item is gone or whose gift names nothing to give.</summary>
		public bool Enable()
		{
			if (itemId_ >= 0)
			{
				return item_ != null;
			}
			return provisionType_ != null && SecureString.ToString(provisionType_).Length > 0;
		}

		public bool IsItem()
		{
			return item_ != null;
		}

		public bool IsGift()
		{
			return item_ == null;
		}

		/// <summary>True when it belongs to the game save rather than the system save.</summary>
		public bool IsGameApply()
		{
			return item_ != null && item_.Check(BillingItem.MODE_GAME);
		}

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, type_);
			StreamUtil.WriteInt(os, itemId_);
			StreamUtil.WriteBoolean(os, notice_);
			StreamUtil.WriteString(os, SecureString.ToString(gift_) ?? string.Empty);
			StreamUtil.WriteString(os, SecureString.ToString(talkText_) ?? string.Empty);
			StreamUtil.WriteInt(os, talkCharaId_);
			StreamUtil.WriteString(os, SecureString.ToString(provisionType_) ?? string.Empty);
			StreamUtil.WriteInt(os, provisionValueI_.Get());
			StreamUtil.WriteString(os, productId_ ?? string.Empty);
		}

		public void Deserialize(InputStream @is)
		{
			type_ = StreamUtil.ReadInt(@is);
			itemId_ = StreamUtil.ReadInt(@is);
			item_ = itemId_ < 0 ? null : BillingManager.GetInstance().GetItem(itemId_);
			notice_ = StreamUtil.ReadBoolean(@is);
			gift_ = ReadSecure(@is);
			talkText_ = ReadSecure(@is);
			talkCharaId_ = StreamUtil.ReadInt(@is);
			provisionType_ = ReadSecure(@is);
			provisionValueI_ = new SecureInt(StreamUtil.ReadInt(@is));
			productId_ = StreamUtil.ReadString(@is);
		}

		private static SecureString ReadSecure(InputStream @is)
		{
			string s = StreamUtil.ReadString(@is);
			return string.IsNullOrEmpty(s) ? null : new SecureString(s);
		}

		/// <summary>The same change: type, item and gift.</summary>
		public override bool Equals(object obj)
		{
			ApplyTask t = obj as ApplyTask;
			return t != null && t.type_ == type_ && t.itemId_ == itemId_
				&& SecureString.ToString(t.gift_) == SecureString.ToString(gift_);
		}

		public override int GetHashCode()
		{
			return type_ * 31 + itemId_;
		}
	}
}
