/*
 * Keeps an int in memory only as its XOR with a mask built from XConfig.NextInt, together with the
 * plain copy in original_. The Value setter draws a new mask on each write, and the getter unmasks
 * value_ and increments XConfig.hacking_ whenever the result no longer matches original_. Every
 * operator, conversion, comparison, equality check and format call reads through Value. A default
 * instance has no lock object and reads as 0.
 */
namespace bririlin.unity.secure {
    /// <summary>
    /// int型をSecure化したクラスです。
    /// int型の変数を、XIntに変えることで、
    /// 一時的なメモリ特定対策をすることができます。
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XInt : System.IComparable, System.IComparable<int>, System.IEquatable<int> {
        private int bitmask_;
        /// <summary>
        /// Plain copy of the last written value; a read that decodes a different value is counted
        /// and then stored here.
        /// </summary>
        private int original_;
        private int value_;
        private object lock_;

        /// <summary>
        /// 値を取得・設定します。
        /// Secure化された値を復号化して、int型で返します。
        /// </summary>
        internal int Value {
            get {
                if (lock_ == null) {
                    return 0;
                }
                lock (lock_) {
                    // Decodes value_ XOR bitmask_; every int bit pattern, including negative
                    // values, survives the round trip.
                    int v = ~(value_ | (~this.bitmask_)) | value_ & (~this.bitmask_);
                    if (v != original_) {
                        // Counted once per mismatch, since original_ is resynced to the decoded
                        // value.
                        XConfig.hacking_++;
                        original_ = v;
                    }
                    return v;
                }

            }
            set {
                // セキュア化したint型の変数
                object lockObj = lock_ != null ? lock_ : new object();
                lock (lockObj) {
                    // ビットマスクを段階的に生成して施す
                    bitmask_ = 0x22 | XConfig.NextInt();
                    original_ = value;
                    // The stored form is value XOR bitmask_: with mask 35 (0x22 | 1), 1000 is
                    // stored as 971, and the getter turns 971 back into 1000.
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
        /// <param name="value">int型の値</param>
        public XInt(int value) {
            // Every field must be assigned before the Value setter can be called inside a struct
            // constructor.
            bitmask_ = 0;
            original_ = 0;
            value_ = 0;
            lock_ = null;
            // 代入
            Value = value;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="src">セキュア化した別のXInt型の変数</param>
        public XInt(XInt src) {
            // src is read through its getter, so the copy gets a new mask and its own lock object.
            bitmask_ = 0;
            original_ = 0;
            value_ = 0;
            lock_ = null;
            // 代入
            Value = src.Value;
        }

        public override bool Equals(System.Object obj) {
            // The secure wrappers are unwrapped to their decoded Value; any other object goes to
            // int.Equals(object), which is true only for a boxed int of equal value.
            if (obj is XByte) {
                return Value.Equals(((XByte)obj).Value);
            } else if (obj is XShort) {
                return Value.Equals(((XShort)obj).Value);
            } else if (obj is XInt) {
                return Value.Equals(((XInt)obj).Value);
            } else if (obj is XLong) {
                return Value.Equals(((XLong)obj).Value);
            } else {
                return Value.Equals(obj);
            }
        }

        public bool Equals(int obj) {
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

        public int CompareTo(int value) {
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
                // Only XLong needs widening to long; the other wrappers are compared as int.
                return ((long)this.Value).CompareTo(((XLong)value).Value);
            } else {
                // int.CompareTo(object) returns 1 for null and throws ArgumentException for
                // anything that is not an int.
                return this.Value.CompareTo(value);
            }
        }

        public override int GetHashCode() {
            // Hashes the decoded value, so equal numbers hash alike whatever their masks.
            return Value.GetHashCode();
        }

        /// <summary>
        /// XIntからint型への暗黙変換　=　lvar_hoge = value_; のときの処理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator int(XInt s) {
            return s.Value;
        }
        /// <summary>
        /// int型からXIntへの暗黙変換　= value_ = lvar_hoge; のときの処理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator XInt(int s) {
            return new XInt(s);
        }

        /// <summary>
        /// インクリメント演算子
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static XInt operator ++(XInt z) {
            // Each step re-encodes with a new mask; int.MaxValue + 1 wraps to int.MinValue in an
            // unchecked context.
            return new XInt(z.Value + 1);
        }

        /// <summary>
        /// デクリメント演算子
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static XInt operator --(XInt z) {
            // int.MinValue - 1 wraps to int.MaxValue in an unchecked context.
            return new XInt(z.Value - 1);
        }
    }
}
