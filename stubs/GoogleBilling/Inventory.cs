// Stand-in for Inventory of Google's in-app-billing helper (IAB sample, util package): the listed products and owned purchases.
using System.Collections.Generic;

namespace system.billing.util
{
	public class Inventory
	{
		internal Dictionary<string, SkuDetails> mSkuMap = new Dictionary<string, SkuDetails>();
		internal Dictionary<string, Purchase> mPurchaseMap = new Dictionary<string, Purchase>();

		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails details;
			return mSkuMap.TryGetValue(sku, out details) ? details : null;
		}

		public Purchase GetPurchase(string sku)
		{
			Purchase purchase;
			return mPurchaseMap.TryGetValue(sku, out purchase) ? purchase : null;
		}

		public bool HasPurchase(string sku)
		{
			return mPurchaseMap.ContainsKey(sku);
		}
	}
}
