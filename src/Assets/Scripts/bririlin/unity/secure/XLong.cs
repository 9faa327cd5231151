/*
 * Keeps a long in memory XORed with a random mask and decodes it on each read. The setter draws a
 * fresh mask from XConfig and stores the encoded value along with a plain copy; the getter
 * decodes, and on a mismatch with the copy it bumps XConfig's counter and adopts the decoded
 * value. Constructors, conversions and operators all go through Value, so every new instance gets
 * its own mask.
 */
namespace bririlin.unity.secure {

    /// <summary>
    /// long型をSecure化したクラスです。
    /// long型の変数を、XLongに変えることで、
    /// 一時的なメモリ特定対策をすることができます。
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XLong : System.IComparable, System.IComparable<long>, System.IEquatable<long> {
        private long bitmask_;
        private long original_;
        private long value_;
        /// <summary>
        /// Null only in a default instance that was never assigned through Value; it also serves as
        /// the lock object.
        /// </summary>
        private object lock_;

        /// <summary>
        /// 値を取得・設定します。
        /// Secure化された値を復号化して、long型で返します。
        /// </summary>
        internal long Value {

            get {
                // A default(XLong) reads as 0 because its fields were never encoded.
                if (lock_ == null) {
                    return 0L;
                }
                lock (lock_) {
                    // The expression equals value_ XOR bitmask_, which undoes the setter's
                    // encoding.
                    long v = ~(value_ | (~this.bitmask_)) | value_ & (~this.bitmask_);
                    if (v != original_) {
                        XConfig.hacking_++;
                        original_ = v;
                    }
                    return v;
                }

            }
            set {
                // セキュア化したlong型の変数
                object lockObj = lock_ != null ? lock_ : new object();
                lock (lockObj) {
                    // ビットマスクを段階的に生成して施す
                    bitmask_ = 0x22 | XConfig.NextInt();
                    original_ = value;
                    // Example with mask 0x22: 5 ^ 34 = 39 is stored, and decoding 39 ^ 34 gives 5
                    // again.
                    value_ = ~(value | (~bitmask_)) | value & (~bitmask_);
                    lock_ = lockObj;
                }
            }
        }

        //==========================================
        // 生成系
        //==========================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value">long型の値</param>
        public XLong(long value) {
            // A struct constructor must assign every field before it can call the Value setter.
            bitmask_ = 0L;
            original_ = 0L;
            value_ = 0L;
            lock_ = null;
            // 代入
            Value = value;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="src">セキュア化した別のXLong型の変数</param>
        public XLong(XLong src) {
            // Re-encodes the decoded value under a fresh mask instead of copying src's fields.
            bitmask_ = 0L;
            original_ = 0L;
            value_ = 0L;
            lock_ = null;
            // 代入
            Value = src.Value;
        }

        public override bool Equals(System.Object obj) {
            if (obj is XByte) {
                return Value.Equals(((XByte)obj).Value);
            } else if (obj is XShort) {
                return Value.Equals(((XShort)obj).Value);
            } else if (obj is XInt) {
                return Value.Equals(((XInt)obj).Value);
            } else if (obj is XLong) {
                return Value.Equals(((XLong)obj).Value);
            } else {
                // For other objects, long.Equals(object) is true only for a boxed long with the
                // same value.
                return Value.Equals(obj);
            }
        }

        public bool Equals(long obj) {
            return Value.Equals(obj);
        }

        public override string ToString() {
            return Value.ToString();
        }

        public string ToString(System.IFormatProvider provider) {
            return Value.ToString(provider);
        }

        public string ToString(string format) {
            return Value.ToString(format);
        }

        public string ToString(string format, System.IFormatProvider provider) {
            return Value.ToString(format, provider);
        }

        public int CompareTo(long value) {
            return this.Value.CompareTo(value);
        }

        public int CompareTo(System.Object value) {
            if (value is XByte) {
                return this.Value.CompareTo(((XByte)value).Value);
            } else if (value is XShort) {
                return this.Value.CompareTo(((XShort)value).Value);
            } else if (value is XInt) {
                return this.Value.CompareTo(((XInt)value).Value);
            } else if (value is XLong) {
                return this.Value.CompareTo(((XLong)value).Value);
            } else {
                // long.CompareTo(object) returns 1 for null and throws ArgumentException for any
                // non-long object.
                return this.Value.CompareTo(value);
            }
        }

        public override int GetHashCode() {
            // Hashes the decoded value, so instances holding the same number hash alike despite
            // different masks.
            return Value.GetHashCode();
        }

        /// <summary>
        /// XLongからlong型への暗黙変換　=　lvar_hoge = value_; のときの処理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator long(XLong s) {
            return s.Value;
        }
        /// <summary>
        /// long型からXLongへの暗黙変換　= value_ = lvar_hoge; のときの処理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator XLong(long s) {
            return new XLong(s);
        }

        /// <summary>
        /// インクリメント演算子
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static XLong operator ++(XLong z) {
            // Returns a new instance with a new mask; long.MaxValue wraps to long.MinValue unless
            // overflow checking is enabled.
            return new XLong(z.Value + 1L);
        }

        /// <summary>
        /// デクリメント演算子
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static XLong operator --(XLong z) {
            return new XLong(z.Value - 1L);
        }
    }
}
