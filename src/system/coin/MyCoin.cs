/*
 * Extends the coin manager as the lazily created singleton, sets a coin cap of 9999 and, for one
 * configuration, a 180-day expiry. After a base load, it moves the restored free-coin count into a
 * fresh leading slot. The LOGTYPE_ constants index MEDAL_ADD_LIST for their labels.
 */
using bririlin.common.cfg;
using bririlin.unity.system;
using bririlin.unity.util;
using main;
using system.billing.ui;
using system.coin.ui;

namespace system.coin {
	public class MyCoin : CoinManager {
		public const int LOGTYPE_ETC = 0;
		public const int LOGTYPE_GAME = 1;
		public const int LOGTYPE_BOOT = 2;
		public const int LOGTYPE_SHOP = 3;
		public const int LOGTYPE_NET = 4;
		public const int LOGTYPE_DEBUG = 5;
		public const int LOGTYPE_TAKE = 6;
		public const int LOGTYPE_INSTALL = 7;
		public const int LOGTYPE_TAPJOY = 8;

		/// <summary>
		/// Labels indexed by the LOGTYPE_ constants; index 5, the debug type, has an empty label.
		/// </summary>
		public static string[] MEDAL_ADD_LIST = new string[] {
			"その他",
			"ｹﾞｰﾑ中",
			"起動ﾎﾞｰﾅｽ",
			"ﾒﾀﾞﾙｼｮｯﾌﾟ",
			"通信関連",
			string.Empty,
			"引継",
			"ｲﾝｽﾄｰﾙﾎﾞｰﾅｽ",
			"tap joy",
		};
		
		/** コンストラクタ */
		internal MyCoin() : base() {
			COIN_MAX = 9999;
			if (Config.APPLI_TYPE == 2 && Language.Japanese()) {
				EXPIRE_DAYS = 180;
			}
		}
		/** インスタンスを取得 */
		public static new MyCoin GetInstance() {
			if (instance_ == null) {
				instance_ = new MyCoin();
			}
			return (MyCoin)instance_;
		}
		/** コインが取れるかどうか */
		public bool IsErr() {
			return conList_.Count <= 0;
		}
		
		/** リストを取得 */
		public new System.Collections.Generic.List<CoinSet> GetCoinList() {
			return conList_;
		}

		/**「マイ靴」で「引継」をする時等に呼ばれるメソッド */
		public override void LoadGame(byte[] data) {
			base.LoadGame(data);
			
			if (0 < conList_.Count) {
				// パッチデータなら処理を行わない
				if ((long)conList_[0].RemainDays == -1) {
					return;
				}
				
				Log.Info("---- メダル復旧開始 ----");
				
				// 復旧用のリスト
				System.Collections.Generic.List<CoinSet> conList = new System.Collections.Generic.List<CoinSet>();
				conList.Add(new CoinSet());
				
				foreach (CoinSet set in conList_) {
					conList.Add(set);
				}
				
				if (1 < conList.Count) {
					CoinSet firstSet = conList[0];
					CoinSet checkSet = conList[1];
					// ここで、引継時に入るメダル数を取得
					AppData data1 = AppData.GetInstance();
					
					Log.Info("" + checkSet.Num + " → " + data1.GetOldMedalNum());
					
					firstSet.Num = checkSet.Num.Get();
					checkSet.Num = 0;
					
					if (firstSet.Num < data1.GetOldMedalNum()) {
						firstSet.Num = data1.GetOldMedalNum();
					}
				}
				
				conList_ = conList;
			}
		}
	}
}
