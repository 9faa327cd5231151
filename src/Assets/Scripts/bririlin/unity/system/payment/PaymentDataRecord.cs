/*
 * Holds one payment record: product, order, token, timestamp, sent flag, amount and action code.
 * The record is written to or read from a stream one field at a time. Serialize and Deserialize
 * must keep the same field order, because the stream carries no field names.
 */
namespace bririlin.unity.system.payment {
	
	using java.io;
	using java.util;

	using bririlin.unity.util;
	
	public class PaymentDataRecord : ISerializable {
		
		/// <summary>
		/// Action codes stored in actCode_ and returned by GetActionCode.
		/// </summary>
		public const int ACT_NONE			= 0x00;		
		public const int ACT_NORMAL_BUY		= 0x01;		
		public const int ACT_NORMAL_USE		= 0x02;		
		
		internal string productId_;		
		internal string orderId_;		
		internal string purchaseToken_;	
		internal long timestamp_;		
		internal bool send_;			
		internal int amount_;			
		internal int actCode_;			
		
		/// <summary>
		/// Defaults to empty ids, a zero amount and ACT_NONE.
		/// </summary>
		public PaymentDataRecord()
			: this(string.Empty, string.Empty, 0, 0) {
		}
		
		// コンストラクタ
		public PaymentDataRecord(string productId, string orderId, int amount, int actCode) {
			productId_   = productId;
			orderId_     = orderId;
			amount_      = amount;
            actCode_     = actCode;
            send_        = false;
            // New records start with a one-space token and a timestamp of -1, which GetTimeStamp
            // reports as an empty string.
            purchaseToken_ = " ";
            timestamp_ = -1;
		}

		public override string ToString() {
			return GetProductId() + "[" + timestamp_ + "]\n" + GetOrderId();
		}
		
		public string GetProductId() {
			return productId_;
		}
		
		public string GetOrderId() {
			return orderId_;
		}
		
		public int GetAmount() {
			return amount_;
		}
		
		public int GetActionCode() {
			return actCode_;
		}
		
		public void SetTimeStamp(long time) {
			timestamp_ = time;
		}
		
		public void SetSendFlags(bool send) {
			send_ = send;
		}
		
		public void SetPurchaseToken(string token) {
			purchaseToken_ = token;
		}

		/// <summary>
		/// Formats the timestamp as "YYYY-MM-DD hh:mm:ss", or as the date part only when dayling is
		/// true. MONTH gets 1 added to make it 1-based, and single-digit fields are zero-padded, so
		/// a minute of 5 becomes "05". Zero or negative timestamps return an empty string.
		/// </summary>
		public string GetTimeStamp(bool dayling = false) {
			if (timestamp_ <= 0) {
				return string.Empty;
			}

			JCalendar calendar = JCalendar.GetInstance();
			calendar.SetTimeInMillis(timestamp_);
			string YY = string.Empty + calendar.Get(JCalendar.YEAR);
			string MM = string.Empty + (calendar.Get(JCalendar.MONTH) + 1);
			string DD = string.Empty + calendar.Get(JCalendar.DAY_OF_MONTH);
			string hh = string.Empty + calendar.Get(JCalendar.HOUR_OF_DAY);
			string mm = string.Empty + calendar.Get(JCalendar.MINUTE);
			string ss = string.Empty + calendar.Get(JCalendar.SECOND);
			if (MM.Length == 1) {
				MM = "0" + MM;
            }
			if (DD.Length == 1) {
				DD = "0" + DD;
            }
			if (hh.Length == 1) {
				hh = "0" + hh;
            }
			if (mm.Length == 1) {
				mm = "0" + mm;
            }
			if (ss.Length == 1) {
				ss = "0" + ss;
            }
            if (dayling) {
                return YY + "-" + MM + "-" + DD;
            }
            return YY + "-" + MM + "-" + DD + " " + hh + ":" + mm + ":" + ss;
        }

        /// <summary>
        /// The write order here is the stream format; Deserialize reads the fields back in the same
        /// order.
        /// </summary>
        public void Serialize(OutputStream stream) {

            StreamUtil.WriteString(stream, productId_);
            StreamUtil.WriteString(stream, orderId_);
            StreamUtil.WriteString(stream, purchaseToken_);
            StreamUtil.WriteLong(stream, timestamp_);
            StreamUtil.WriteBoolean(stream, send_);
            StreamUtil.WriteInt(stream, amount_);
            StreamUtil.WriteInt(stream, actCode_);
        }

        public void Deserialize(InputStream stream) {

            productId_ = StreamUtil.ReadString(stream);
            orderId_ = StreamUtil.ReadString(stream);
            purchaseToken_ = StreamUtil.ReadString(stream);
            timestamp_ = StreamUtil.ReadLong(stream);
            send_ = StreamUtil.ReadBoolean(stream);
            amount_ = StreamUtil.ReadInt(stream);
            actCode_ = StreamUtil.ReadInt(stream);
        }
    }
}
