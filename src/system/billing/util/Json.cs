/*
 * Reads single values from JSON-like text with regular expressions, without a full parser, and
 * builds small flat JSON objects field by field. Store code uses it to read fields such as
 * signature from receipt JSON and to create SKU detail JSON from the game's shop list.
 */
namespace system.billing.util {

using System;
using System.Text.RegularExpressions;

using bririlin.unity.system;
using bririlin.unity.util;
using java;
using system.billing.ui;

class Json
{
	/// <summary>JSON汎用項目</summary>
	internal static class JsonParam
	{
		public const String ORDER_ID = "orderId";
		public const String PACKAGE_NAME = "packageName";
		public const String PRODUCT_ID = "productId";
		public const String PURCHASE_TIME = "purchaseTime";
		public const String PURCHASE_STATE = "purchaseState";
		public const String DEVELOPER_PAYLOAD = "developerPayload";
		public const String TOKEN = "token";
		public const String PURCHASE_TOKEN = "purchaseToken";
		public const String SIGNATURE = "signature";
	}


	public Json()
	{
	}

	public static String ReadJSon(String json, String key)
	{
		if (key == null || json == null)
		{
			return null;
		}
		// The value must be a quoted string without inner quotes or a run of digits and dots; for
		// "price":120 it returns "120". The key is placed into the pattern without escaping.
		Match match = Regex.Match(json, "\"<key>\"\\s*:\\s*(\"[^\"]*\"|[0-9.]*)".Replace("<key>", key));

		if (match.Success)
		{
			return match.Groups[1].Value.Trim('\"');
		}

		// When no "key": value pair is found, a "key" = value form is tried next.
		match = Regex.Match(json, "\"<key>\"\\s*=\\s*(\"[^\"]*\"|[0-9.]*)".Replace("<key>", key));

		if (match.Success)
		{
			return match.Groups[1].Value.Trim('\"');
		}

		return null;
	}


	public static String GetDetailJson(Receipt p)
	{
		ShopListInfo i;
		// Product ids missing from the shop list give an empty string instead of JSON.
		if(Singleton<Globals>.Instance.MGameDataManager.MActorData
		   .MShopListManager.shopListDictionary
		   .TryGetValue(p.GetProductID(),out i)){
			try{
				return MakeJson(new string[]{
					Record("productId", p.GetProductID()),
					Record("type", (int)p.GetProductType() + ""),
					Record("price", i.game_price + ""),
					Record("price_amount_micros", "" + (i.game_price * 1000000L)),
					Record("price_currency_code", "don't know"),
					Record("title", (i.game_name)),
					Record("description", i.goods_describe)
				});

			}catch(Exception e){// 発生しないはず
				Log.Info ("[ 不明なProductID : " + p.GetProductID() + " ]");
				Log.Info ("[ ストアに登録し忘れか、売りたく無い場合はMyBilling.GetBillingTable()で非売品設定しましょう ]");
				throw e;
			}
		}else{
			return "";
		}
	}

	private static String Record(String type, String value, String tag  = "")
	{
		if (value == null || value.Length <= 0)
		{
			if(0 < tag.Length)
			{
				Log.Info("--- " + tag + " に未設定の項目があります ---");
			}
			Log.Info("type:" + type);
		}
		// Values that parse as a decimal are written without quotes, so "0" becomes "type":0 and a
		// numeric title is written as a number too.
		String s = (value == null || value.Length <= 0) ? "" : StringUtil.Escape(value);
		decimal dec = new decimal(0);
		if(decimal.TryParse(s, out dec))
		{
			return "\"" + type + "\":" + dec;
		}else{
			return "\"" + type + "\":\"" + s + "\"";
		}
	}

	private static String MakeJson(String[] records){
		string json = "{";
		for(int i = 0;i<records.Length;i++){
			json += records[i];
			if(i != records.Length - 1){
				json += ",";
			}
		}
		// Records are joined with commas and wrapped in braces, with nothing else around them.
		json += "}";
		return json;
	}

	public static String AdjustJson(String receipt, String productID, String iOSPurchaseTime="0")
	{
		// Returns the receipt unchanged; the other arguments are not used.
		return receipt;
	}
}
}
