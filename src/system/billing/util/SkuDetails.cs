namespace system.billing.util
{
	/// <summary>A product's store details, as JSON (see Json.GetDetailJson).</summary>
	public class SkuDetails
	{
		private string json_;
		private string sku_;

		public SkuDetails(string json)
		{
			json_ = json;
			sku_ = Json.ReadJSon(json, Json.JsonParam.PRODUCT_ID);
		}

		public string GetSku()
		{
			return sku_;
		}

		public override string ToString()
		{
			return "SkuDetails:" + json_;
		}
	}
}
