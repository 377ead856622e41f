using java.io;
using bririlin.unity.util;
using system.billing.util;

namespace system.billing.ui
{
	/// <summary>
	/// The purchase history of one order: its last state (0 purchased, 1 consumed or cancelled,
	/// 2 provided) and when each state was reached. send_ marks it for the server's
	/// regist_market_purchase.php.
	/// </summary>
	public class PurchaseRecord
	{
		public string productId_ = string.Empty;
		public string orderId_ = string.Empty;
		public int state_ = -1;
		/// <summary>The time (ms) each state was reached, 0 when not yet.</summary>
		public long[] timestamp_ = new long[3];
		public bool send_;

		public PurchaseRecord()
		{
		}

		public PurchaseRecord(string productId, string orderId)
		{
			productId_ = productId;
			orderId_ = orderId;
		}

		/// <summary>Moves to <paramref name="state"/>, stamped with the purchase's time or now, and marks it to send.</summary>
		public void ChangeState(int state, Purchase purchase)
		{
			state_ = state;
			long time = (state == 0 && purchase != null && 0 < purchase.GetPurchaseTime()) ? purchase.GetPurchaseTime() : java.lang.JSystem.CurrentTimeMillis();
			if (0 <= state && state < timestamp_.Length)
			{
				timestamp_[state] = time;
			}
			send_ = true;
		}

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteString(os, productId_);
			StreamUtil.WriteString(os, orderId_);
			StreamUtil.WriteInt(os, state_);
			StreamUtil.WriteBoolean(os, send_);
			for (int i = 0; i < timestamp_.Length; i++)
			{
				StreamUtil.WriteLong(os, timestamp_[i]);
			}
		}

		public void Deserialize(InputStream @is)
		{
			productId_ = StreamUtil.ReadString(@is);
			orderId_ = StreamUtil.ReadString(@is);
			state_ = StreamUtil.ReadInt(@is);
			send_ = StreamUtil.ReadBoolean(@is);
			for (int i = 0; i < timestamp_.Length; i++)
			{
				timestamp_[i] = StreamUtil.ReadLong(@is);
			}
		}

		public override string ToString()
		{
			return productId_ + "," + orderId_ + "," + state_ + "," + string.Join(",", timestamp_);
		}
	}
}
