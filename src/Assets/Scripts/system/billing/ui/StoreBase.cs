using java.io;
using java.lang;
using java.util;
using system.billing.util;
using bririlin.unity.system;
using bririlin.unity.util;
using System.Collections.Generic;

namespace system.billing.ui {

  /// ストアとの購入のやり取り
  public abstract class StoreBase {
      internal static string PAYMENT_PRODUCT;

      private static int restoreRequest_ = 1;

      private IabHelper helper_;

      private string[] subscription_;

      private Vector incomplete_ = new Vector();

      public abstract BillingItem[] GetItems();

      /// 初期化
      public virtual void Init(string[][] data, string paymentProduct, params string[] subscription) {
          PAYMENT_PRODUCT = paymentProduct;
          subscription_ = subscription;
          helper_ = new IabHelper();
      }

      /// 購入の復元要求 (1:起動後に復元する)
      public static int GetRestoreRequest() {
          return restoreRequest_;
      }

      /// 読込み
      public void Load(InputStream strm) {
          restoreRequest_ = StreamUtil.ReadInt(strm);
      }

      /// 書出し
      public void Save(OutputStream strm) {
          StreamUtil.WriteInt(strm, restoreRequest_);
      }

      public void WaitForInitialized() {
          while (helper_ == null) {
              JThread.Sleep(10);
          }
      }

      /// 購入の復元
      public void Restore() {
          QueryInventory(false, null, null);
          restoreRequest_ = 0;
      }

      /// 所持アイテムと商品情報を取得 (未完了の決済を記録)
      public Inventory QueryInventory(bool querySkuDetails, List<string> moreItemSkus, List<string> moreSubsSkus) {
          Inventory inventory = helper_.QueryInventory(querySkuDetails, moreItemSkus, moreSubsSkus != null ? moreSubsSkus : new List<string>(subscription_));
          BillingItem[] items = GetItems();
          for (int i = 0; i < items.Length; i++) {
              BillingItem item = items[i];
              if (IsPayment(item) && inventory.HasPurchase(item.GetProductId()) && !incomplete_.Contains(item)) {
                  item.SetPurchase(inventory.GetPurchase(item.GetProductId()));
                  incomplete_.AddElement(item);
              }
          }
          return inventory;
      }

      public Purchase LaunchPurchaseFlow(string productId) {
          return helper_.LaunchPurchaseFlow(productId);
      }

      public bool ConsumeItem(Purchase purchase) {
          return helper_.Consume(purchase);
      }

      public bool HasIncompletePayments() {
          return incomplete_.Size() > 0;
      }

      /// 未完了の決済をサーバーに登録して完了させる
      public void ProcessIncompletePayments() {
          BririlinBase bririlinBase = BririlinBase.GetInstance();
          for (int i = incomplete_.Size() - 1; i >= 0; i--) {
              BillingItem item = (BillingItem)incomplete_.ElementAt(i);
              Purchase purchase = item.GetPurchase();
              bririlinBase.AddPaymentMoney(item.GetProductId(), purchase.GetOrderId(), purchase.GetToken(), item.GetProvisionValue(), 1, false);
              CompletePayment(purchase);
          }
      }

      /// 決済を完了 (ストアで消費)
      public Purchase CompletePayment(Purchase purchase) {
          ConsumeItem(purchase);
          for (int i = incomplete_.Size() - 1; i >= 0; i--) {
              if (((BillingItem)incomplete_.ElementAt(i)).GetProductId().Equals(purchase.GetSku())) {
                  incomplete_.RemoveElementAt(i);
              }
          }
          return purchase;
      }

      private bool IsPayment(BillingItem item) {
          return item != null && item.GetProvisionType().Equals(PAYMENT_PRODUCT);
      }

      /// 決済商品を売っていて決済がメンテナンス中なら例外
      public void CheckPaymentMaintenance() {
          BillingItem[] items = GetItems();
          for (int i = 0; i < items.Length; i++) {
              if (IsPayment(items[i])) {
                  BririlinBase.Connect("payment/maintenance.php");
                  return;
              }
          }
      }
    }
}
