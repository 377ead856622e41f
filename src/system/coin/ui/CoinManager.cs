/*
 * Keeps the coin wallet as a list of CoinSet entries, along with a buffer of payment records to
 * send and a log of balance changes. Index 0 is the free-coin slot, and later entries are
 * purchased coins tied to billing items. LoadGame reads what WriteGame writes, rebuilds purchased
 * entries from the player's pay data, then runs UpdateExpiration. AddCoin and UseCoin hand
 * negative amounts to each other and log unless logType is -1. A subclass must assign instance_
 * before any CoinSet is built, since CoinSet reads the expiry days through GetInstance.
 */
using System.Collections.Generic;
using java.io;
using java.util;
using bririlin.unity.lang;
using bririlin.common.cfg;
using bririlin.unity.system;
using bririlin.unity.system.payment;
using bririlin.unity.util;
using system.billing.ui;
using Object = bririlin.unity.lang.Object;

namespace system.coin.ui {
	public abstract class CoinManager {
		//===============================
		//シングルトン
		//===============================
		protected static CoinManager instance_;
		public static CoinManager GetInstance() {
			return instance_;
		}

		//===============================
		//メンバー
		//===============================
		protected List<CoinSet> conList_;
		/// <summary>
		/// A value of -1 in COIN_MAX, EXPIRE_DAYS or LOG_MAX turns off the cap, the expiry or the
		/// log limit respectively.
		/// </summary>
		public SecureInt COIN_MAX;
		public SecureInt EXPIRE_DAYS;
		public SecureInt LOG_MAX;

		private List<PaymentDataRecord> paymentBuffer_;
		private List<CoinLogRecord> log_;
		/// <summary>
		/// One-shot flag: it lets the next zero-amount AddCoin through to logging and is cleared by
		/// any AddCoin call that gets past the zero check.
		/// </summary>
		public static bool registZeroCoin_ = false;
		
		internal CoinManager() {
			conList_ = new List<CoinSet>();
			COIN_MAX = 9999;
			EXPIRE_DAYS = -1;
			LOG_MAX = -1;
			paymentBuffer_ = new List<PaymentDataRecord>();
			log_ = new List<CoinLogRecord>();
		}
		
		//===============================
		//セーブ
		//===============================
		
		/** 初期化 */
		public void Init() {}
		
		/** セーブデータを読み込む */
		public void Load(byte[] data) {}
		
		/** セーブデータを作成 */
		public byte[] Write() {
			//送信バッファは保存しない
			ByteArrayOutputStream stream = null;
			byte[] bytes = null;
			try {
				stream = new ByteArrayOutputStream();
				bytes = stream.ToByteArray();
			} finally {
				if (stream != null) {
					stream.Close();
				}
				stream = null;
			}
			return bytes;
		}
		
		/// <summary>
		/// With take true, the current wallet, buffer and log are kept untouched; otherwise they
		/// reset to a single empty free slot.
		/// </summary>
		public void NewGame(bool take) {
			if (take) {
				return;
			}
			
			conList_.Clear();
			conList_.Add(new CoinSet());			
			paymentBuffer_.Clear();
			log_.Clear();
		}

		/** アイテムの有無 */
		public void RefrashPayCoin() {
			// Only the first entry with ItemId -1 is kept. If none exists, the rebuilt list starts
			// with a purchased entry, which then gets the index-0 handling in AddCoin, UseCoin and
			// GetFreeCoin.
			List<CoinSet> cur = new List<CoinSet>();
			foreach (CoinSet set in conList_) {
				if (set.ItemId == -1) {
					cur.Add(set);
					break;
				}
			}
			BillingManager manager = BillingManager.GetInstance();
			Vector v = manager.GetItemListAll();
			
			// Each pay-data goods entry becomes a new CoinSet for the first billing item with the
			// same product id; goods without a match are dropped.
			foreach(Assets.MonkeyScript.MonkeyGameLog.PlayerPayGoods goodsData in Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.coinData)
			{
				for (int i = 0; i < v.Size() ; i++) {
					BillingItem item = (BillingItem)v.ElementAt(i);
					if(goodsData.goodsID.Equals((string)item.productId_))
					{
						cur.Add(new CoinSet(item.id_, goodsData.goodsNum));
						break;
					}
				}
			}
			
			conList_ = cur;
		}
		
		/** アイテムの取得する */
		public virtual void LoadGame(byte[] data) {
			
			BillingManager billing = BillingManager.GetInstance();
			
			if (data != null && 0 < data.Length) {
				ByteArrayInputStream stream = null;
				try {
					stream = new ByteArrayInputStream(data);
					
					//CRC
					int crc = StreamUtil.ReadInt(stream);
					
					//値の初期化
					conList_ = new List<CoinSet>();
					paymentBuffer_ = new List<PaymentDataRecord>();
					log_ = new List<CoinLogRecord>();
					
					//ストリームから作成
					for (int i = 0; i < 3; i++) {
						int num = StreamUtil.ReadInt(stream);
						for (int j = 0; j < num; j++) {
							ISerializable obj = null;
							if (StreamUtil.ReadBoolean(stream)) {
								if (i == 0) {
									obj = new CoinSet();
									obj.Deserialize(stream);
								}
								if (i == 1) {
									obj = new PaymentDataRecord();
									obj.Deserialize(stream);
								}
								if (i == 2) {
									try {
										obj = new CoinLogRecord();
										obj.Deserialize(stream);
									} catch (System.Exception) {
										// A failed log record ends the log section and keeps the
										// records read before it; since this is the last section,
										// the read ends here.
										break;
									}
								}
							}
							// Only the first saved coin set, the free slot, is kept; later saved
							// sets are read but dropped in favour of entries rebuilt from pay
							// data. Example: saved [free, A, B] becomes [free] plus one entry per
							// matched goods.
							if (i == 0 && j == 0) {
								//FreeCoinの設定
								conList_.Add((CoinSet)obj);
								
								Vector vector = billing.GetItemListAll();
								foreach(Assets.MonkeyScript.MonkeyGameLog.PlayerPayGoods goodsData in Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.coinData)
								{
									for (int check = 0; check < vector.Size() ; check++)
									{
										BillingItem item = (BillingItem)vector.ElementAt(check);
										if(goodsData.goodsID.Equals((string)item.productId_))
										{
											conList_.Add(new CoinSet(item.id_, goodsData.goodsNum));
											break;
										}
									}
								}
							}
							if (i == 1) {paymentBuffer_.Add((PaymentDataRecord)obj);}
							if (i == 2) {log_.Add((CoinLogRecord)obj);}
						}
					}
				} catch (System.Exception ex) {
					// Other failures reset to a new game in debug builds and are rethrown
					// otherwise.
					if (Config.DEBUG) {
						Log.Info(ex);
					}
					if (Config.DEBUG) {
						NewGame(false);
					} else {
						throw ex;
					}
				} finally {
					if (stream != null) {
						stream.Close();
					}
					stream = null;
				}
			}
			
			// Runs even when data is null or empty, so expiry is refreshed on the existing list.
			UpdateExpiration();
		}
		/** セーブデータを作成する */
		public byte[] WriteGame() {
			ByteArrayOutputStream stream = null;
			byte[] bytes = null;
			try {
				stream = new ByteArrayOutputStream();
				
				//CRCの取得
				StreamUtil.WriteInt(stream, 0);
				
				//ストリームに書き出し
				StreamUtil.WriteArray(stream, conList_.ToArray());
				StreamUtil.WriteArray(stream, paymentBuffer_.ToArray());
				StreamUtil.WriteArray(stream, log_.ToArray());
				
				bytes = stream.ToByteArray();
			} finally {
				if (stream != null) {
					stream.Close();
				}
				stream = null;
			}
			return bytes;
		}
		
		
		//===============================
		//コイン数
		//===============================
		
		/** コイン数を増加させる */
		public void AddCoin(int num, BillingItem item = null) {
			AddCoin(num, item, 0);
		}
		public void AddCoin(int num, int logType, params int[] logParams) {
			AddCoin(num, null, logType, logParams);
		}
		/// <summary>
		/// Free coins are capped at COIN_MAX: with 9950 held and 100 added, only 49 go in, and a
		/// balance already above the cap adds 0. Purchased coins bypass the cap and become a new
		/// entry.
		/// </summary>
		public void AddCoin(int num, BillingItem item, int logType, params int[] logParams) {
			
			if (num == 0 && !registZeroCoin_) {
				return;
			}
			registZeroCoin_ = false;
			
			if (num < 0) {
				UseCoin(-num, logType, logParams);
				return;
			}
			
			int before = GetCoin();
			
			if (item == null) {
				int addNum = num;
				//上限コイン数が設定されている場合
				if (COIN_MAX != -1) {
					int freeCoin = COIN_MAX - GetCoin();
					//取得できるコイン数がマイナスでた場合
					if (freeCoin < 0) {
						freeCoin = 0;
					}
					if (freeCoin < addNum) {
						addNum = freeCoin;
					}
				}
				
				CoinSet coin = conList_[0];
				coin.Num += addNum;
			} else {
				conList_.Add(new CoinSet(item.id_, num));
			}

			if (logType != -1) {
				AddLog(logType, before, GetCoin(), logParams);
			}
		}
		/** コイン数を減少させる */
		public void UseCoin(int num, int logType = 0, params int[] logParams) {
			
			if (num == 0) {
				return;
			}
			
			if (num < 0) {
				AddCoin(-num, logType, logParams);
				return;
			}
			
			int before = GetCoin();
			
			//コイン数よりも使用するコイン数が大きい場合
			if (num > GetCoin()) {
				return;
			}
			
			// The whole amount comes off the free slot, so that slot can go negative while GetCoin
			// still drops by num. Example: free 30 and paid 100, minus 50, give free -20 and a
			// total of 80.
			int sum = (int)conList_[0].Num;
			CoinSet coin = conList_[0];
			coin.Num -= num;
			
			//報酬のリストを取得
			int rest = 0;
			int login = 0;
			rest += sum;
			for (int i = 1; i < conList_.Count; i++) {
				CoinSet set = conList_[i];
				CoinSet used = set;
				//期限切れもしくは、使用済みverを支払いへ
				if (set.Expiration && 0 < set.Num) {
					continue;
				}
				//使用途中だった場合はポップアウトするよ
				rest += (int)set.Num;
				if (0 < rest) {
					int lastUse = num;
					BillingItem item = BillingManager.GetInstance().GetItem((int)used.ItemId);
					if (item != null && item.Check(1)) {
						PaymentDataRecord record = new PaymentDataRecord(item.productId_, used.OrderId, lastUse, 2);
						long time = ClockTime.GetTime();
						if (time == -1) {
							time = java.lang.JSystem.CurrentTimeMillis();
						}
						record.SetTimeStamp(time);
						record.SetPurchaseToken("ex");
						record.SetSendFlags(true);
						paymentBuffer_.Add(record);
					}
					break;
				}
			}
			
			if (logType != -1) {
				AddLog(logType, before, GetCoin(), logParams);
			}
		}
		
		/** ログ関係 */
		private void AddLog(int type, int before, int after, params int[] param) {
			CoinLogRecord instance = new CoinLogRecord();
			instance.Type = type;
			instance.Before = before;
			instance.After = after;
			instance.Params = null;
			if (param != null) {
				instance.Params = new SecureInt[param.Length];
				for (int i = 0; i < instance.Params.Length; i++) {
					instance.Params[i] = (SecureInt)param[i];
				}
				instance.Time = ClockTime.GetTime();
			}
			log_.Add(instance);
			
			//最大ログ数をこえる場合
			while (LOG_MAX != -1 && 0 < log_.Count && LOG_MAX <= log_.Count) {
				log_.RemoveAt(0);
			}
		}
		/** 手に入れたコイン数を取得する */
		public int GetCoin() {
			int result = 0;
			for (int i = 0; i < conList_.Count; i++) {
				CoinSet set = conList_[i];
				if (!set.Expiration) {
					result += (int)set.Num;
				}
			}
			return result;
		}
		public int GetFreeCoin() {
			return (int)conList_[0].Num;
		}
		public int GetPayCoin() {
			int result = 0;
			for (int i = 1; i < conList_.Count; i++) {
				CoinSet set = conList_[i];
				if (!set.Expiration) {
					result += (int)set.Num;
				}
			}
			return result;
		}
		
		/** 日にちがかわった */
		public void UpdateExpiration() {
			//期限切れない
			if (EXPIRE_DAYS == -1) {
				return;
			}
			
			long now = ClockTime.GetTime();
			
			for (int i = 0; i < conList_.Count; i++) {
				CoinSet set = conList_[i];
				// A RemainDays of -1 or 0 skips the entry, so sets built without an expiry never
				// count down.
				if (set.Expiration || set.Num <= 0 || set.RemainDays <= 0) {
					continue;
				}
				
				// Both times are cut to local midnight so that whole calendar days are counted.
				// Example: bought at 23:00 ten calendar days ago and checked at 01:00 gives 10,
				// which with EXPIRE_DAYS 180 leaves 170.
				JTimeZone timeZone1 = JTimeZone.GetDefault();
				JCalendar calendar1 = JCalendar.GetInstance(timeZone1);
				calendar1.SetTime(new JDate(set.PurchaseTime));
				calendar1.Set(JCalendar.HOUR_OF_DAY, 0);
				calendar1.Set(JCalendar.MINUTE, 0);
				calendar1.Set(JCalendar.SECOND, 0);
				calendar1.Set(JCalendar.MILLISECOND, 0);
				long st = calendar1.GetTimeInMillis();
				
				JTimeZone timeZone2 = JTimeZone.GetDefault();
				JCalendar calendar2 = JCalendar.GetInstance(timeZone2);
				calendar2.SetTime(new JDate(ClockTime.GetTime()));
				calendar2.Set(JCalendar.HOUR_OF_DAY, 0);
				calendar2.Set(JCalendar.MINUTE, 0);
				calendar2.Set(JCalendar.SECOND, 0);
				calendar2.Set(JCalendar.MILLISECOND, 0);
				long ed = calendar2.GetTimeInMillis();
				
				long time = ed - st;
				long days = time / ((long)1000 * 60 * 60 * 24);
				
				// RemainDays is held between 0 and EXPIRE_DAYS. Reaching 0 marks the entry
				// expired, which removes it from GetCoin and GetPayCoin.
				set.RemainDays = EXPIRE_DAYS - days;
				if (EXPIRE_DAYS < set.RemainDays) {
					set.RemainDays = (int)EXPIRE_DAYS;
				}
				if (set.RemainDays <= 0) {
					set.RemainDays = 0;
					set.Expiration = true;
				}
			}
		}
		
		/** 送信バッファを送信する */
		internal void SendPaymentRecord(bool async = true) {
			// The buffer is handed over with the argument 3 and emptied right after the call
			// returns.
			if (0 < paymentBuffer_.Count) {
				BririlinBase bririlin = BririlinBase.GetInstance();
				bririlin.ConnectPaymemtMoney(3, paymentBuffer_, async);
				paymentBuffer_.Clear();
			}
		}
		
		/** MaxCoinの値もらう */
		public int GetCoinMax() {
			return COIN_MAX;
		}
		/** 有効期限（日）を取得 */
		public int GetExpireDays() {
			return EXPIRE_DAYS;
		}
		/** リストを取得 */
		public List<CoinSet> GetCoinList() {
			return conList_;
		}
		public List<CoinLogRecord> GetLog() {
			return log_;
		}
	}
}
