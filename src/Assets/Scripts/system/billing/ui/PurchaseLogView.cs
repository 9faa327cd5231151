/*
 * Shows the purchase history in a native view. When the view returns 1, the shared billing
 * manager's log is cleared and saved.
 */
using java.lang;
using system.billing.ui;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.native;
using System;

namespace system.billing.ui {
  
  /// 購入履歴表示
  public class PurchaseLogView {
      private string title_;
      private int num_;
      private string text_;
      private bool log_;

      public PurchaseLogView(String title) {
          title_ = title;
      }

      public void SetLog(int num, String text, bool log) {
          num_ = num;
          // Turns HTML-style <br> tags into line breaks for the native view.
          text_ = StringUtil.Replace(text, "<br>", "\n");
          log_ = log;
      }

      public void Show() {
          int ret = AppPlugin.ShowPurchaseLog(title_, num_, text_, log_);
          if (ret == 1) {
              IApplication app = IApplication.GetCurrentApp();
              BillingManager manager = BillingManager.GetInstance();
              manager.ClearPurchaseLog();
              BririlinBase bririlinBase = BririlinBase.GetInstance();
              try {
                  // A failed save is ignored, so the cleared log stays in memory only.
                  bririlinBase.Save();
              } catch (Exception e) {
              }
          }
      }
    }
}
