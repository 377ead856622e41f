/*
 * Holds one purchase record read from purchase JSON. The constructor copies the order id, package,
 * SKU, time, state and token into fields, and the getters expose those fields unchanged.
 */
namespace system.billing.util
{
	using System;
	using System.Text.RegularExpressions;
	using java;
	using bririlin.unity.util;
	
	using java.util;

	public class Purchase
	{
		internal Int32 mItemType;
		internal String mOrderId;
		internal String mPackageName;
		internal String mSku;
		internal Int64 mPurchaseTime;
		internal Int32 mPurchaseState;
		internal String mDeveloperPayload;
		internal String mToken;
		internal String mOriginalJson;
		internal String mSignature;


		public Purchase()
		{

		}
		public Purchase(Int32 itemType, String jsonPurchaseInfo, String signature)
		{
			mItemType = itemType;
			mOriginalJson = jsonPurchaseInfo;
			mOrderId = ReadJSon(mOriginalJson, "orderId");
			mPackageName = ReadJSon(mOriginalJson, "packageName");
			mSku = ReadJSon(mOriginalJson, "productId");
			// purchaseTime and purchaseState must be present and numeric; otherwise Parse throws
			// and no Purchase is built.
			mPurchaseTime = Int64.Parse (ReadJSon(mOriginalJson, "purchaseTime"));
			mPurchaseState = Int32.Parse (ReadJSon(mOriginalJson, "purchaseState"));
			mToken = ReadJSon(mOriginalJson, "token");
			// "token" is preferred, and "purchaseToken" is read only when "token" is missing.
			if (mToken == null)
			{
				mToken = ReadJSon(mOriginalJson, "purchaseToken");
			}
			if (itemType == 2)
			{// 定期購読
				// A subscription without an order id takes the token text before the first '.' as
				// its id, so "abc.def" gives "abc".
				if (mOrderId == null || mOrderId.Length == 0)
				{
					if (mToken != null)
					{
						mOrderId = mToken;
						int n = mOrderId.IndexOf('.');
						if (n != -1)
						{
							mOrderId = mOrderId.Substring(0, n);
						}
					}
				}
			}
			mSignature = signature;
		}

		public Int32 GetItemType()
		{
			return mItemType;
		}

		public String GetOrderId()
		{
			return mOrderId;
		}

		public String GetPackageName()
		{
			return mPackageName;
		}

		public String GetSku()
		{
			return mSku;
		}

		public Int64 GetPurchaseTime()
		{
			return mPurchaseTime;
		}

		public Int32 GetPurchaseState()
		{
			return mPurchaseState;
		}

		public String GetToken()
		{
			return mToken;
		}

		public String GetOriginalJson()
		{
			return mOriginalJson;
		}

		public String GetSignature()
		{
			return mSignature;
		}

		private static String ReadJSon(String json, String key)
		{
			if (key == null || json == null)
			{
				return null;
			}
			// Unlike Json.ReadJSon, only the "key": value form is accepted here.
			Match match = Regex.Match(json, "\"<key>\"\\s*:\\s*(\"[^\"]*\"|[0-9.]*)".Replace("<key>", key));
			
			if (match.Success)
			{
				return match.Groups[1].Value.Trim('\"');
			}
			return null;
		}

		public override string ToString()
		{
			return "PurchaseInfo(type:" + mItemType + "):" + mOriginalJson;
		}

		public override int GetHashCode()
		{
			// Uses the base hash, so it is based on the object reference and not on the purchase
			// data.
			return base.GetHashCode();
		}
	}
}
