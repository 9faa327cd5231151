// Stand-in for IabHelper of Google's in-app-billing helper (IAB sample, util package) and the store behind it:
// the store lists no product, sells nothing (a purchase flow ends unpaid) and owns only what a test puts there.
using System.Collections.Generic;

namespace system.billing.util
{
	public class IabHelper
	{
		private static readonly Dictionary<string, Purchase> owned_ = new Dictionary<string, Purchase>();

		// test hook: the store now holds this purchase
		public static void SetOwnedForTest(Purchase purchase)
		{
			lock (owned_) owned_[purchase.mSku] = purchase;
		}

		public Inventory QueryInventory(bool querySkuDetails, List<string> moreItemSkus, List<string> moreSubsSkus)
		{
			Inventory inventory = new Inventory();
			lock (owned_) foreach (Purchase purchase in owned_.Values) inventory.mPurchaseMap[purchase.mSku] = purchase;
			return inventory;
		}

		public Purchase LaunchPurchaseFlow(string sku)
		{
			return null;
		}

		public bool Consume(Purchase purchase)
		{
			lock (owned_) return owned_.Remove(purchase.mSku);
		}
	}
}
