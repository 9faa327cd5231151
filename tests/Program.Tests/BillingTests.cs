using system.billing.ui;
using system.billing.util;
using Xunit;

namespace Program.Tests
{
    public class BillingTests
    {
        class Store : StoreBase
        {
            public BillingItem[] items_;

            public override BillingItem[] GetItems()
            {
                return items_;
            }
        }

        [Fact]
        public void UnpaidRemoveAdsOrderLeavesAdsOn()
        {
            CYReceiver receiver = Globals.Instance.MCYReceiver;
            Globals.Instance.MGameDataManager.MActorData.MShopListManager.shopListDictionary["removead"] =
                new ShopListInfo { goods_id = "removead", goods_name = "remove ads", goods_price = "12", goods_number = "1" };
            CYReceiver.PayFailed = false;

            receiver.GetPayOrderIDSucess("order-1", "removead", string.Empty);

            Assert.True(CYReceiver.PayFailed);
            Assert.False(receiver.IfPayOrderFinish("order-1"));
            Assert.False(main.AppData.Success_removeAD());
        }

        [Fact]
        public void StoreSellsNothingAndRestoresWhatItHoldsOnce()
        {
            BillingItem item = new BillingItem();
            item.Init(30, 1, "payment_100_case0", "Coins", "", 0, "");
            Store store = new Store { items_ = new[] { item } };
            store.Init(new string[0][], "payment");

            Assert.Null(store.LaunchPurchaseFlow("payment_100_case0"));
            Assert.False(store.HasIncompletePayments());

            Purchase held = new Purchase { mSku = "payment_100_case0", mOrderId = "GPA.1", mToken = "t" };
            IabHelper.SetOwnedForTest(held);
            Assert.Equal(1, StoreBase.GetRestoreRequest());
            store.Restore();
            Assert.Equal(0, StoreBase.GetRestoreRequest());
            Assert.True(store.HasIncompletePayments());

            store.CompletePayment(held);
            Assert.False(store.HasIncompletePayments());
            Assert.False(store.QueryInventory(false, null, null).HasPurchase("payment_100_case0"));
        }
    }
}
