/*
 * Holds one stack of coins, either the free slot when ItemId is -1 or a purchase tied to a billing
 * item. It keeps the count, purchase time, days left and expired flag, and writes them in a fixed
 * order. The constructor takes the order id and purchase time from the item's purchase when one
 * exists, and starts the expiry count from the manager's setting.
 */
using System;
using java.io;
using bririlin.unity.lang;
using bririlin.unity.util;
using Object = bririlin.unity.lang.Object;
using system.billing.ui;
using ext.util;
using system.billing.util;

namespace system.coin.ui {
	public class CoinSet : ISerializable {

		public CoinSet() : this(-1, 0) {}
		
		public SecureInt
			ItemId = 0,
			Num = 0;
		public SecureLong
			PurchaseTime = 0,
			RemainDays = 0;
		public SecureString
			OrderId;
		public bool
			Expiration;

		public static bool registRemainDays_ = false;
		
		public CoinSet(int itemId, int num) {
			ItemId = itemId;
			Num = num;
			PurchaseTime = ClockTime.GetTime();
			// -1 keeps UpdateExpiration from counting this set down unless a branch below sets the
			// expiry days.
			RemainDays = -1;
			Expiration = false;
			
			BillingItem item = BillingManager.GetInstance().GetItem((int)ItemId);
			Purchase purchase1 = (item == null) ? (Purchase)null : item.GetPurchase();
			if (purchase1 != null) {
				OrderId = purchase1.GetOrderId();
				if (0 < purchase1.GetPurchaseTime()) {
					PurchaseTime = purchase1.GetPurchaseTime();
				}
			}
			
			int expireDays = CoinManager.GetInstance().GetExpireDays();
			//有効期限が設定されている
			if (expireDays != -1 && item != null) {
				RemainDays = expireDays;
			}
			//有効期限
			if (expireDays != -1 && registRemainDays_ && 0 < Num) {
				RemainDays = expireDays;
			}
			registRemainDays_ = false;
		}
		
		/** ボーナス数を取得 */
		public int GetBonusValue() {
			BillingItem item1 = BillingManager.GetInstance().GetItem(1);
			BillingItem item2 = BillingManager.GetInstance().GetItem(ItemId);
			if (item1 == null || item2 == null) {
				return 0;
			}
			//ログイン成功
			if (item1.CheckProvision() && item1.GetPurchase() != null) {
				long tm1 = item1.GetPurchase().GetPurchaseTime();
				long tm2 = (item2.GetPurchase() == null) ? 0 : item2.GetPurchase().GetPurchaseTime();
				//ログインボーナスまでログインし、付与処理をしていない
				if (tm2 != 0 && tm1 <= tm2) {
					//課金額に応じたボーナスを付与
					return (int)(item2.GetProvisionValue() * ConsumeInfo.BONUS_RATIO / 100);
				}
			}
			return 0;
		}

		public void Serialize(OutputStream stream) {
			StreamUtil.WriteInt(stream, ItemId);
			StreamUtil.WriteInt(stream, Num);
			StreamUtil.WriteLong(stream, PurchaseTime);
			StreamUtil.WriteLong(stream, RemainDays);
			StreamUtil.WriteBoolean(stream, Expiration);
			StreamUtil.WriteString(stream, OrderId);
		}
		
		public void Deserialize(InputStream stream) {
			ItemId = StreamUtil.ReadInt(stream);
			Num = StreamUtil.ReadInt(stream);
			PurchaseTime = StreamUtil.ReadLong(stream);
			RemainDays = StreamUtil.ReadLong(stream);
			Expiration = StreamUtil.ReadBoolean(stream);
			OrderId = StreamUtil.ReadString(stream);
		}
	}
}
