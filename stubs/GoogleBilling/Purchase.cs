// Stand-in for Purchase of Google's in-app-billing helper (IAB sample, util package): one order the store holds.
namespace system.billing.util
{
	public class Purchase
	{
		public string mOrderId;
		public string mSku;
		public string mToken;

		public string GetOrderId()
		{
			return mOrderId;
		}

		public string GetSku()
		{
			return mSku;
		}

		public string GetToken()
		{
			return mToken;
		}
	}
}
