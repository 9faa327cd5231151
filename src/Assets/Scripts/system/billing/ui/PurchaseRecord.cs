using java.io;
using java.lang;
using system.billing.util;
using bririlin.unity.util;

namespace system.billing.ui {

  /// 購入履歴 (0:購入 1:消費 2:付与 の各時刻)
  public class PurchaseRecord {
      internal string productId_;
      internal string orderId_;
      internal int state_;
      internal long[] timestamp_ = new long[3];
      internal bool send_;

      public PurchaseRecord() {
      }

      public PurchaseRecord(string productId, string orderId) {
          productId_ = productId;
          orderId_ = orderId;
      }

      /// 状態を変更し、サーバーへの送信対象にする
      public void ChangeState(int state, Purchase purchase) {
          state_ = state;
          timestamp_[state] = JSystem.CurrentTimeMillis();
          send_ = true;
      }

      public void Serialize(OutputStream os) {
          StreamUtil.WriteString(os, productId_);
          StreamUtil.WriteString(os, orderId_);
          StreamUtil.WriteInt(os, state_);
          StreamUtil.WriteBoolean(os, send_);
          for (int i = 0; i < timestamp_.Length; i++) {
              StreamUtil.WriteLong(os, timestamp_[i]);
          }
      }

      public void Deserialize(InputStream stream) {
          productId_ = StreamUtil.ReadString(stream);
          orderId_ = StreamUtil.ReadString(stream);
          state_ = StreamUtil.ReadInt(stream);
          send_ = StreamUtil.ReadBoolean(stream);
          for (int i = 0; i < timestamp_.Length; i++) {
              timestamp_[i] = StreamUtil.ReadLong(stream);
          }
      }
    }
}
