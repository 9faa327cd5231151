// Stand-in for SkuDetails of Google's in-app-billing helper (IAB sample, util package): a product as the store lists it.
namespace system.billing.util
{
	public class SkuDetails
	{
		internal string mType;
		internal string mPrice;
		internal string mDescription;

		public string GetTypeA()
		{
			return mType;
		}

		public string GetPrice()
		{
			return mPrice;
		}

		public string GetDescription()
		{
			return mDescription;
		}
	}
}
