using java.io;
using bririlin.unity.util;

namespace bririlin.unity.system.payment
{
	/// <summary>
	/// A record of money paid or spent for the server's payment ledger (sent through
	/// BririlinBase.ConnectPaymemtMoney): product, order, amount, kind, time and purchase token.
	/// </summary>
	public class PaymentDataRecord : ISerializable
	{
		private string productId_;
		private string orderId_;
		private int num_;
		private int type_;
		private long timeStamp_;
		private string purchaseToken_;
		private bool send_;

		public PaymentDataRecord()
		{
		}

		public PaymentDataRecord(string productId, string orderId, int num, int type)
		{
			productId_ = productId;
			orderId_ = orderId;
			num_ = num;
			type_ = type;
		}

		public void SetTimeStamp(long time)
		{
			timeStamp_ = time;
		}

		public void SetPurchaseToken(string token)
		{
			purchaseToken_ = token;
		}

		/// <summary>Marks the record as one still to be sent.</summary>
		public void SetSendFlags(bool send)
		{
			send_ = send;
		}

		public void Serialize(OutputStream stream)
		{
			StreamUtil.WriteString(stream, productId_ ?? string.Empty);
			StreamUtil.WriteString(stream, orderId_ ?? string.Empty);
			StreamUtil.WriteInt(stream, num_);
			StreamUtil.WriteInt(stream, type_);
			StreamUtil.WriteLong(stream, timeStamp_);
			StreamUtil.WriteString(stream, purchaseToken_ ?? string.Empty);
			StreamUtil.WriteBoolean(stream, send_);
		}

		public void Deserialize(InputStream stream)
		{
			productId_ = StreamUtil.ReadString(stream);
			orderId_ = StreamUtil.ReadString(stream);
			num_ = StreamUtil.ReadInt(stream);
			type_ = StreamUtil.ReadInt(stream);
			timeStamp_ = StreamUtil.ReadLong(stream);
			purchaseToken_ = StreamUtil.ReadString(stream);
			send_ = StreamUtil.ReadBoolean(stream);
		}
	}
}
