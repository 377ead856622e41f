/*
 * Manages the purchase receipts the game keeps locally and moves them through their life cycle: a
 * receipt is recorded, marked complete or consumed, or moved to a separate illegal list, and both
 * lists are saved to and loaded from a stream. Init reads the comma-separated payment product ids
 * and checks the billing table rows before any purchase handling. ProcessIncompletePayments sends
 * each incomplete ticket receipt through ProcessIncompletePayment, which credits the payment,
 * marks the receipt complete and saves. A restore-request flag lives in PlayerPrefs rather than in
 * the saved stream. QueryInventory and the JSON helpers build Inventory, Purchase and SkuDetails
 * objects from the stored receipts.
 */
namespace system.billing.ui {
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text.RegularExpressions;

using java;
using java.io;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.system;
using bririlin.unity.system.payment;
using bririlin.unity.ui;
using bririlin.unity.util;
using UnityEngine.Purchasing;
using bririlin.unity;
using system.billing.util;

public abstract class StoreBase
{
	/// <summary>
	/// Written as the first int by Save; Load only gives special handling to streams whose first
	/// int is 100 or 101.
	/// </summary>
	public const int VERSION = 103;

	/// <summary>
	/// PlayerPrefs key for the restore-request flag; a value of -1 means it was never set.
	/// </summary>
	private const String RESTORE_KEY = "_restore_transactions";

	/// <summary>
	/// Every recorded receipt, in insertion order; Save writes it and Load replaces it with a new
	/// list.
	/// </summary>
	private List<Receipt> receipts_ = new List<Receipt>();
	/// <summary>
	/// Receipts moved out of receipts_ by IllegalPayment; they are kept so they are saved and
	/// loaded with the rest.
	/// </summary>
	private List<Receipt> illegalReceipts_ = new List<Receipt>();

	public abstract BillingItem[] GetItems();

	/// <summary>レシート情報</summary>
	public List<Receipt> GetReceipts()
	{
		return this.receipts_;
	}

	private static BririlinService ks_;

	/** Const */
	protected const int TYPE_CONSUMABLE = 0;
	protected const int TYPE_NON_CONSUMABLE = 1;
	protected const int TYPE_SUBSCRIPTION = 2;

	/// <summary>サービスインスタンス</summary>
	IStoreController storeController_;
	IExtensionProvider storeExtensionProvider_;

	/// <summary>
	/// Static, so it is shared by every store instance; Init resets it on each call, and it stays
	/// null until Init has run.
	/// </summary>
	internal static String[] PAYMENT_PRODUCTS;

	private static bool isPurchaseProcessed_ = false;
	private static Purchase processPurchaseResult_;

	/// <summary>初期化処理を行ったか？</summary>
	protected bool isInit = false;

	/// <summary>initの引数の配列の構成は
	/// productId, billingType(bit0のみ使用。0なら消耗型で1なら非消耗型。bit1以降は予約領域),platformProductId, mUploadFlag, onStoreFlag, IphoneCode, AndroidCode,
	/// </summary>
	public virtual void Init(String[][] data, String paymentProduct, params String[] subscription)
	{
		ks_ = BririlinService.GetInstance();
		PAYMENT_PRODUCTS = new String[]{};
		// Entries are split on ',' and not trimmed, unlike the subscription tokens, so a space
		// next to a comma stays part of the id.
		if (0 < paymentProduct.Length)
		{
			PAYMENT_PRODUCTS = paymentProduct.Split(',');
		}

		// Purchasing setup runs only while no store controller is held; later Init calls only
		// refresh the service and the payment list.
		if (storeController_ == null)
		{
			InitializePurchasing(data, paymentProduct, subscription);
		}
	}

	public enum RestoreResult{Complete, Faild};

	private RestoreResult restoreResult_;

	private void InitializePurchasing(String[][] data, String paymentProduct, String[] subscriptions)
	{
		// Initializeが2回以上呼ばれないように
		if (IsInitialized())
		{
			return;
		}

		if (subscriptions == null)
		{
			subscriptions = new String[0];
		}

		// Every subscription argument may hold several comma-separated tokens; they are trimmed
		// and blanks are dropped, so "a, b," and "c" give a, b and c.
		List<string> subscriptionList = new List<string>();
		for (int l = 0; l < subscriptions.Length; ++l)
		{
			string[] split = subscriptions[l].Split(',');
			for (int i = 0; i < split.Length; ++i)
			{
				string s = split[i].Trim();
				if (0 < s.Length)
				{
					subscriptionList.Add(s);
				}
			}
		}
		subscriptions = subscriptionList.ToArray();
		foreach (String[] subData in data)
		{
			String deviceProductId = subData[0];
			String billingType = subData[1];
			String platformProductId = subData[2];
			// Rows shorter than eight entries have no column 7 and are treated as having no
			// platform filter.
			String androidCode = 7 >= subData.Length ? String.Empty : subData[7];

			Int32 flag = 0;

			// Each '1' character at position i in the billing-type column sets bit i, masked to
			// 0..31; for example "101" gives 1 + 4 = 5.
			for (int i = 0; i < subData[1].Length; ++i)
			{
				char c = subData[1][i];
				if (c == '1')
				{
					flag |= 1 << (i & 0x1F);
				}
			}

			bool isTiming = false;
			// A non-empty '|'-separated column 7 keeps the row only if it lists "and" while
			// APPLI_TYPE is 2, or "ios" while APPLI_TYPE is 3; any other non-empty value sets bit
			// 2.
			if (androidCode != null && 0 < androidCode.Length)
			{
				// TimingのみISフラグ

				foreach (String s in androidCode.Split('|'))
				{
					if (s == "and" && Config.APPLI_TYPE == 2)
					{
						isTiming = true;
					}
					if (s == "ios" && Config.APPLI_TYPE == 3)
					{
						isTiming = true;
					}
				}
				if (!isTiming)
				{
					flag |= 4;
				}
			}

            /// IS設定
            if ((flag & 4) != 0)
            {
                continue;
            }

            /// プロダクトIDタイプ
            Int32 productType = -1;
            // The first subscription token found as a substring of the platform id makes the row a
            // subscription, before the billing-type bits are checked.
            foreach(String sKind in subscriptions)
            {
                if (platformProductId.Contains(sKind))
                {
                    productType = TYPE_SUBSCRIPTION;
                    break;
                }
            }

            // For rows that are not subscriptions, bit 0 of the flag picks consumable and a clear
            // bit 0 picks non-consumable.
            if (productType == -1)
            {
                if ((flag & 1) != 0)
                {
                    productType = TYPE_CONSUMABLE;
                }
                else
                {
                    productType = TYPE_NON_CONSUMABLE;
                }
            }

            /// 売りたくないアイテム
            if (CheckPaymentProduct_NonConsumable(productType, platformProductId, paymentProduct))
            {
                // A payment product must be consumable, so a non-consumable or subscription row
                // that matches one stops initialisation with an exception.
                throw new Exception("非消費型の資金決済アイテムが存在します。" + platformProductId);
            }

            platformProductId = BillingItem.GetPlatformProductID(platformProductId);
        }
    }

	/// <summary>資金決済IDチェック</summary>
	public virtual bool CheckPaymentProduct_NonConsumable(int productType, String productID, String paymentProduct)
	{
		// Matching is a plain substring test of the whole paymentProduct string, not of each
		// comma-separated entry.
		if(productType != TYPE_CONSUMABLE && productID.Contains(paymentProduct))
		{//非消耗型
			return true;
		}
		return false;
	}

	public bool IsInitialized()
	{
		return this.isInit;
	}

	protected void WaitForInitialized()
	{
		// Blocks the calling thread and yields repeatedly until isInit becomes true.
		while(IsInitialized() == false)
		{
			java.lang.JThread.Yield();
		}
	}

	public Purchase LaunchPurchaseFlow(String productId)
	{
		return null;
	}

	/** 課金情報の復元処理     */
	public RestoreResult Restore()
	{
		// The result depends only on isInit; no store call is made here.
		if(IsInitialized() == false)
		{

			Log.Info("RestorePurchases FAIL. Not initialized.");
			restoreResult_ = RestoreResult.Faild;
		} else {
			restoreResult_ = RestoreResult.Complete;
		}

		return restoreResult_;
	}
	public void ProcessMonkeyPurchase(Purchase purchase)
	{
		String orderJson;
		orderJson = purchase.GetOriginalJson();
		

		UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase 1");
        try
        {
			// The receipt is built from the purchase and its original JSON, and the checks below
			// decide whether it is appended to receipts_.
			Receipt receipt = new Receipt(purchase, orderJson);
			bool add = true;
			// For a non-consumable, an existing receipt with the same product id takes over the
			// new data through Copy and no second entry is added.
			if (receipt.GetProductType() != ProductType.Consumable)
			{//非消耗型だったら、重複はない
				foreach (Receipt r in receipts_)
				{
					if (r.GetProductID() == receipt.GetProductID())
					{
						UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase false 1");
						r.Copy(receipt);
						add = false;
					}
                }
            }

			UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase 2");
			// Any existing receipt that Equals the new one also blocks adding it, which covers
			// consumables sent twice.
			for ( int i = 0 ; i < receipts_.Count ; i ++  )
            {
					if(receipts_[i].Equals(receipt))
					{
						UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase false 2");
						add = false;
					}
            }
			UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase 3");
            if (add)
			{
				UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase 5" + "    " + receipt.GetOrderId() + "   |   " + purchase.GetOrderId() );
                receipts_.Add(receipt);
            }

            UnityEngine.Debug.LogWarning("ProcessMonkeyPurchase 6");
        }
        catch (Exception ex)
        {
        	return;
        }
        finally
        {
            // Runs on both the normal and the exception path, so isPurchaseProcessed_ is always
            // cleared on exit.
            isPurchaseProcessed_ = false;
        }

	}

	/// <summary>インベントリ情報(未消化権利情報)を取得する</summary>
	public Inventory QueryInventory(bool querySkuDetails, List<String> moreItemSkus, bool checkSubscription = false)
	{
		BillingManager bm = BillingManager.GetInstance();
		Inventory inventory = new Inventory();

		// Server time is used so that the validity window below does not rely on the device clock.
		long nowTime = game.Player.GetServerTime2();

		foreach(String productId in moreItemSkus)
		{
			bool exists = false;

			Receipt ticketReceipt = null;
			String skuJson = null;
			String signature = null;
			String lastPurchaseJson  = null;



			// Only non-consumable receipts whose product id matches the requested SKU can make it
			// appear as owned.
			foreach(Receipt receipt in this.receipts_)
			{
				skuJson = Json.GetDetailJson(receipt); 
				if(receipt.GetProductType() == ProductType.Consumable)
				{
					continue;
				}
				if(receipt.GetProductID() != productId)
				{
					continue;
				}
				lastPurchaseJson = receipt.GetJson();
				signature = Json.ReadJSon(lastPurchaseJson, "signature");

				// The items at index 0 and 1 take their start times from AdTime and VipTime; any
				// other product keeps bTime at 0.
				BillingItem aditem = bm.GetItem (0);
				BillingItem vipitem = bm.GetItem (1);

				long bTime = 0;
				if(aditem != null && aditem.GetProductId().Equals(productId))
				{
					bTime = Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.AdTime;
				}
				if(vipitem != null && vipitem.GetProductId().Equals(productId))
				{
					bTime = Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.VipTime;
				}
				// A receipt counts as owned while the server time is below bTime plus the fixed
				// offset; the first such receipt wins and ends the scan.
				if(nowTime < bTime + 863913600)
				{
					exists = true;
					lastPurchaseJson = receipt.GetJson();
					signature = Json.ReadJSon(lastPurchaseJson, "signature");
					ticketReceipt = receipt;
					break;
				}
			}
			if(exists)
			{
				// The Purchase is rebuilt from the stored receipt JSON, with the product type cast
				// to its int value as the item type.
				inventory.AddPurchase(new Purchase((int)ticketReceipt.GetProductType(), lastPurchaseJson, signature));
			}

			if(skuJson != null)
			{
				inventory.AddSkuDetails(new SkuDetails(skuJson));
			}
		}
		return inventory;
	}
	public static string GetRealTimeStr(Int64 timeMillis)
	{
		// Formats the time in the default time zone as a Japanese date and time string.
		java.util.JCalendar cal = java.util.JCalendar.GetInstance();
		cal.SetTimeZone(java.util.JTimeZone.GetDefault());
		java.util.JDate date = new java.util.JDate();
		date.SetTime(timeMillis);
		cal.SetTime(date);

		int Y = cal.Get(java.util.JCalendar.YEAR);
		int M = cal.Get(java.util.JCalendar.MONTH);
		int D = cal.Get(java.util.JCalendar.DAY_OF_MONTH);
		int H = cal.Get(java.util.JCalendar.HOUR_OF_DAY);
		int m = cal.Get(java.util.JCalendar.MINUTE);
		int s = cal.Get(java.util.JCalendar.SECOND);
		// JCalendar months start at 0, so 1 is added (M = 2 prints 3); day, hour, minute and
		// second are zero-padded to two digits, and the month is not padded.
		return Y
			+ "年" + (M + 1)
			+ "月" + StringUtil.FormatString("" + D, 2, '0')
			+ "日" + StringUtil.FormatString("" + H, 2, '0')
			+ "時" + StringUtil.FormatString("" + m, 2, '0')
			+ "分" + StringUtil.FormatString("" + s, 2, '0') + "秒";
	}
    /// <summary>消費する</summary>
    public Boolean ConsumeItem(Purchase purchase)
	{
		UnityEngine.Debug.LogWarning ("ConsumeItem 1"+ purchase.GetOrderId());
		// Returns false if no receipt has this order id or if it was already consumed, so each
		// receipt is consumed at most once.
		Receipt receipt = SearchMonkeyReceipt(purchase.GetOrderId());
		if(receipt == null)
		{
			return false;
		}
		UnityEngine.Debug.LogWarning ("ConsumeItem 2"+ purchase.GetOrderId());
		if (receipt.IsConsume())
		{
			return false;
		}
		UnityEngine.Debug.LogWarning ("ConsumeItem 3"+ purchase.GetOrderId());
		receipt.Consume();
		return true;
	}


    public Receipt SearchMonkeyReceipt(string OrderId)
	{
		foreach (Receipt receipt in receipts_)
		{
			if(receipt.GetOrderId() != null && receipt.GetOrderId().Equals (OrderId))
			{
				return receipt;
			}
		}
		return null;
	}
	
	public Receipt SearchReceipt(string json)
	{
		foreach (Receipt receipt in receipts_)
		{
			String receiptJson = receipt.GetJson();
			// String == compares contents in C#, so the first receipt with identical JSON text is
			// returned.
			if(receipt.GetJson() == json)
			{
				return receipt;
			}
		}
		return null;
	}
    public ProductType GetProductType(String productID)
	{
		// Matches on the store-specific id and throws when the controller lists no such product.
		foreach(Product p in storeController_.products.all)
		{
			if(p.definition.storeSpecificId == productID)
			{
				return p.definition.type;
			}
		}
		throw new Exception("[ 存在しないproductID : " + productID + " ]");
	}

	public List<Receipt> GetIncompletePayments()
	{
		List<Receipt> ret = new List<Receipt>();
		// Collects receipts that are ticket products and not yet marked complete, keeping the
		// order of receipts_.
		foreach(Receipt receipt in this.receipts_)
		{
			if(receipt.paymentComplete_ == true)
			{
				continue;
			}
			if(receipt.IsTicketProduct() == false)
			{
				continue;
			}
			ret.Add(receipt);
		}
		return ret;
	}

	/// <summary>未処理の支払いがあるかどうか</summary>
	public Boolean HasIncompletePayments()
	{
		if(isRestoreProcessed_)
		{
			return false;
		}
		// Uses the same filter as GetIncompletePayments but stops at the first match.
		foreach(Receipt receipt in this.receipts_)
		{
			if(receipt.paymentComplete_ == true)
			{
				continue;
			}
			if(receipt.IsTicketProduct() == false)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	private bool isRestoreProcessed_;

	/// <summary>支払い完了としてマークさせる</summary>
    protected Purchase CompletePayment(Purchase purchase)
	{

		UnityEngine.Debug.LogWarning ("CompletePayment 1  num    " + this.receipts_.Count +"    "+ purchase.GetOrderId());
		// Every receipt whose order id equals the purchase's is marked complete; receipts with a
		// null order id are skipped.
		foreach(Receipt receipt in this.receipts_)
        {

		UnityEngine.Debug.LogWarning ("CompletePayment P    " + receipt.GetOrderId());
            if (receipt.GetOrderId() != null && receipt.GetOrderId().Equals(purchase.GetOrderId()))
            {
				UnityEngine.Debug.LogWarning ("CompletePayment 2 " );
                receipt.paymentComplete_ = true;
				UnityEngine.Debug.LogWarning ("CompletePayment 3  " ); 
            }
        }
		return purchase;
    }

	protected void IllegalPayment(Purchase purchase)
	{
		// Walks backwards so that removing a receipt does not shift entries that have not been
		// visited yet; all receipts with the order id are moved.
		for (int r = this.receipts_.Count - 1; r >= 0; r--)
		{
			Receipt receipt = this.receipts_[r];
			if (receipt.GetOrderId() != purchase.GetOrderId())
			{
				continue;
			}
			if (Config.DEBUG)
			{
				Log.Info("IllegalPayment[" + receipt.GetProductID() + "][" + receipt.GetOrderId() + "]");
			}
			this.illegalReceipts_.Add(receipt);
			this.receipts_.Remove(receipt);
		}
	}

    /// <summary>支払い完了判定</summary>
	public Boolean IsCompletePayment(Purchase purchase)
	{
		if (purchase == null)
		{
			return false;
		}
		// The first ticket receipt with a matching order id decides the answer; non-ticket
		// receipts and unknown orders give false.
		foreach(Receipt receipt in this.receipts_)
		{
			if(receipt.GetOrderId() != purchase.GetOrderId())
			{
				continue;
			}
			if(receipt.IsTicketProduct() == false)
			{
				continue;
			}
			return receipt.paymentComplete_;
		}
		return false;
	}

	/// <summary>支払いを処理する</summary>
	public void ProcessIncompletePayment(BillingItem item, Purchase purchase)
	{
		// Only items whose provision type matches an entry in PAYMENT_PRODUCTS are processed; all
		// others return without changes.
		if(IsPaymentProduct(item.GetProvisionType()) == false)
		{
			return;
		}
		BririlinBase kbase = BririlinBase.GetInstance();
		BillingManager manager = (BillingManager)this;
		try
		{
			// Reserve saving stays off until the finally block, which saves once explicitly and
			// then turns it back on, even after an exception.
			kbase.SetReserveSaveEnable(false);
			item.provision_ = false;
            try
			{
				BririlinBase ks = BririlinBase.GetInstance();
				ks.AddPaymentMoney(item.GetProductId(), purchase.GetOrderId(), purchase.GetToken(), item.GetProvisionValue(), 1, false);

				// The receipt is marked complete only after AddPaymentMoney returns, so a failed
				// credit leaves it incomplete for a later pass.
				purchase = this.CompletePayment(purchase);
            }
			catch(IllegalPurchaseException)
			{
				// A rejected purchase moves its receipts to the illegal list and skips the
				// purchase handling below; the finally block still saves.
				this.IllegalPayment(purchase);
				return;
			}
			catch(Exception e)
			{
				throw e;
			}
			// Runs only after a successful credit: counts the access, attaches the purchase to the
			// item and passes it to the manager.
			kbase.AccessCounter(0, "purchase");
			item.SetPurchase(purchase);
			manager.Purchase(item);
			manager.UpdateApplyTask(true);
		}
		finally
		{
			kbase.Save();
			kbase.SetReserveSaveEnable(true);
		}
	}

	/// <summary>すべての決済処理を通す</summary>  
	protected void ProcessIncompletePayments()
	{
		if(HasIncompletePayments() == false)
		{
			return;
		}

		List<Receipt> ticketReceipts = this.GetIncompletePayments();

		// Works on a snapshot list; receipts with no matching item are dropped from it but stay
		// incomplete in receipts_.
		while(0 < ticketReceipts.Count)
		{
			// GetItems is called again for each receipt, so changes made while processing the
			// previous receipt are seen.
			BillingItem[] items = this.GetItems();
			
			Receipt receipt = ticketReceipts[0];
			BillingItem item = null;
			foreach(BillingItem i in items)
			{
				if(i != null && i.GetProductId() == receipt.GetProductID())
				{
					item = i;
					break;
				}
			}
			if(item != null)
			{
				this.ProcessIncompletePayment(item, receipt.GetPurchase());
			}
			ticketReceipts.RemoveAt(0);
		}
	}

    private Purchase SetTime(Receipt receipt)
    {
		return null;
    }

    private string GetUnityJson(string json, string orderId, string key)
	{
		// JSONの文字列からin_appのみ抽出する
		List<string> receiptIns = GetSplitReceipt(json, "in_app");
		// Returns null when the JSON has no "in_app" key; otherwise the requested key is read from
		// the entry whose transaction_id equals orderId.
		if(receiptIns == null)
		{
			return null;
		}
		for (int i = 0; i < receiptIns.Count; i++)
		{
			string transacton_id = Json.ReadJSon(receiptIns[i], "transaction_id");
			if(transacton_id != orderId) 
			{
				continue;
			}
			return Json.ReadJSon(receiptIns[i], key);
		}
		return null;
	}
	/// <summary>定期購読の時間を取得する、取得失敗はnull</summary>
	public static long[] GetSubscriptionTime(string json, string productID)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
				// Returns start and expiry in that order; a missing or non-numeric field makes
				// long.Parse throw, which is logged and gives null.
				long[] time = new long[]
				{
					long.Parse (Json.ReadJSon(json, "startTimeMillis")),
					long.Parse (Json.ReadJSon(json, "expiryTimeMillis"))
				};
			return time;
		}
		catch (Exception ex)
		{
			Log.Info(ex);
		}
		return null;
	}

	private static List<string> GetSplitReceipt(string json, string key)
	{
		if (!json.Contains(key))
		{
			return null;
		}
		// Only the first occurrence of the key is used, and collection runs from the first '['
		// after it up to the next ']'.
		int keyIndex = json.IndexOf(key);
		
		bool collect = false;
		string inreceipt = string.Empty;
		int i;
		// A later '[' only switches collection on again and is not copied, so nested arrays are
		// not kept whole.
		for (i = keyIndex; i < json.Length; i++)
		{
			if (json[i] == '[')
			{
				collect = true;
			}
			else
			{
				if (json[i] == ']')
				{
					break;
				}
				if(collect)
				{
					inreceipt += json[i];
				}
			}
		}
		
		List<string> receiptInfo = new List<string>();
		collect = false;
		string receiptTmp = string.Empty;
		// Splits the array text into the contents of each {...}, without the braces; for
		// [{"a":1},{"b":2}] the result is "a":1 and "b":2. An inner '}' ends the current entry, so
		// entries must not contain objects.
		for (int j = 0; j < inreceipt.Length; j++)
		{
			if (inreceipt[j] == '{')
			{
				collect = true;
				receiptTmp = string.Empty;
			}
			else if (inreceipt[j] == '}')
			{
				collect = false;
				receiptInfo.Add(receiptTmp);
				receiptTmp = string.Empty;
			}
			else
			{
				if (collect)
				{
					// '{' の直後のみ
					if (receiptTmp.Length == 0 && inreceipt[j] == ',')
					{
						continue;
					}
					receiptTmp += inreceipt[j];
				}
			}
		}
		return receiptInfo;
	}

	public bool CheckPaymentMaintenance()
	{
		// Returns false whenever it returns; any failure shows an error dialog and rethrows
		// instead.
		bool ret = true;

		try
		{
			BririlinBase kbase = BririlinBase.GetInstance();
			int paymentManey = kbase.GetPaymentMoney();
			// -1 from GetPaymentMoney is treated as a failed request and goes to the error dialog.
			if (paymentManey == -1)
			{
				throw new Exception();
			}
			ret = false;
		}
		catch (Exception e)
		{
			String err = "通信に失敗しました";
			if (Http.GetErrorCode() != 0)
			{
				err = Http.GetErrorText();
			}
			
			Dialog dialog = new Dialog(2, "ｴﾗｰ");
			dialog.SetText(err);
			dialog.Show();
			
			throw e;
		}

		return ret;
	}

	public void Save(java.io.OutputStream stream)
	{
		// Layout: version, receipt count, receipts, illegal receipt count, illegal receipts; Load
		// reads the same order.
		StreamUtil.WriteInt(stream, VERSION);

		StreamUtil.WriteInt(stream, this.receipts_.Count);
		for(int i = 0; i < this.receipts_.Count; i ++)
		{
			this.receipts_[i].Save(stream);
		}

		StreamUtil.WriteInt(stream, this.illegalReceipts_.Count);
		for(int i = 0; i < this.illegalReceipts_.Count; i ++)
		{
			this.illegalReceipts_[i].Save(stream);
		}
	}

	public void Load(java.io.InputStream stream)
	{
		// An empty stream leaves both lists as they are.
		if(0 < stream.Available())
		{
			int version = StreamUtil.ReadInt(stream);

			// A version 100 stream requests a restore, but only if no restore request has been
			// stored yet.
			if (version == 100 && GetRestoreRequest() == -1)
			{//1.01アップデーター用差分ロード
				SetRestoreRequest(1);
			}

			this.receipts_ = new List<Receipt>();
			int num = StreamUtil.ReadInt(stream);
			for(int i = 0; i < num; i ++)
			{
				this.receipts_.Add(Receipt.Load(stream));
			}

			// Only version 101 has the restore-request int between the receipts and the illegal
			// list; other versions go straight to the illegal list.
			if( version == 101 )
			{
				int request = StreamUtil.ReadInt(stream);
				if (GetRestoreRequest() == -1)
				{
					SetRestoreRequest(request == 1 ? 1 : 0);
				}
			}

			// The illegal list is optional, so older streams that end after the receipts still
			// load.
			if(0 < stream.Available())
			{
				this.illegalReceipts_ = new List<Receipt>();
				int n = StreamUtil.ReadInt(stream);
				for(int i = 0; i < n; i ++)
				{
					this.illegalReceipts_.Add(Receipt.Load(stream));
				}
				
				if(Config.DEBUG)
				{
					Log.Info("--- illegalReceipts_.Count(" + this.illegalReceipts_.Count + ") ---");
					for(int i = 0; i < this.illegalReceipts_.Count; i ++)
					{
						Log.Info("    illegalReceipts_[" + i + "]" + this.illegalReceipts_[i].GetProductID());
					}
				}
			}
		}
	}

	protected static int GetRestoreRequest()
	{
		IApplication app = IApplication.GetCurrentApp();
		// The PlayerPrefs read goes through RunOnUiThread, and the boxed result is cast back to
		// int.
		return (int)app.RunOnUiThread(new IApplication.UIMethod(() =>
		{
			return (object)UnityEngine.PlayerPrefs.GetInt(RESTORE_KEY, defaultValue: -1);
		}), true);
	}

	protected static void SetRestoreRequest(int request)
	{
		IApplication app = IApplication.GetCurrentApp();
		// Writes the flag and saves PlayerPrefs at once, through the UI thread like the read.
		app.RunOnUiThread(new ThreadStart(() =>
		{            
			UnityEngine.PlayerPrefs.SetInt(RESTORE_KEY, request);
            UnityEngine.PlayerPrefs.Save();
		}), true);
	}

	/// <summary>リストア(復元)処理</summary>
	/// <returns>The restore flow.</returns>
	public bool CallRestoreFlow(out String message)
	{
		try
		{
			BririlinService ks = BririlinService.GetInstance();
			BillingManager bm = BillingManager.GetInstance();
			
			// Only a Complete result goes on to refresh billing items and the apply task; any
			// exception is logged and its HTTP error text returned.
			RestoreResult result = bm.Restore();
			if(result != RestoreResult.Complete)
			{
				message = Language.Japanese() ? "復元エラー" : "Error";
				return false;
			}
			
			bm.UpdateBillingItems(false);
			bm.UpdateApplyTask(false);
			message = Language.Japanese() ? "課金情報の復元が完了しました。" : "Purchase info restored.";
			return true;
		}
		catch (Exception e)
		{
			Log.Info(e);
			message = Http.GetErrorText();
			return false;
		}
	}

	internal static bool IsPaymentProduct(String productId)
	{
		if (PAYMENT_PRODUCTS == null)
		{
			return false;
		}
		for(int i = 0; i < PAYMENT_PRODUCTS.Length; i ++)
		{
			// Each entry is placed into the pattern without escaping, so regex characters in an
			// entry act as pattern syntax; an underscore or the start of the string must come
			// before it.
			if (Regex.IsMatch(productId, "(_|^)" + PAYMENT_PRODUCTS[i] + "(_|￥)"))
			{
				return true;
			}
		}
		return false;
	}
}
}
