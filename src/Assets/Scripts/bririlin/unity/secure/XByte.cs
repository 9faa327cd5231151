/*
 * Keeps an sbyte in memory only as its XOR with a mask built from XConfig.NextInt, so the stored
 * field differs from the plain number. Every write through Value draws a new mask and saves both
 * the plain number in original_ and the masked one in value_. Every read unmasks value_ and, if
 * the result differs from original_, increments XConfig.hacking_. The conversions, ++, --,
 * comparisons, equality, hashing and formatting all go through Value, so they see the decoded
 * number. A default instance has no lock object and reads as 0.
 */
namespace bririlin.unity.secure {
    /// <summary>
    /// byte型をSecure化したクラスです。
    /// byte型の変数を、XByteに変えることで、
    /// 一時的なメモリ特定対策をすることができます。
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XByte : System.IComparable, System.IComparable<sbyte>, System.IEquatable<sbyte> {
        /// <summary>
        /// Mask for the current write; 0x22 is always OR-ed in, so the mask is never zero.
        /// </summary>
        private int bitmask_;
        /// <summary>
        /// Plain copy of the last written value; a read that decodes something else is counted in
        /// XConfig.hacking_ and then stored here.
        /// </summary>
        private sbyte original_;
        /// <summary>
        /// value XOR bitmask_, truncated to eight bits.
        /// </summary>
        private sbyte value_;
        /// <summary>
        /// Created on the first write and reused by later writes; it is null only for a
        /// never-written default instance. Copies of the struct share the same lock object
        /// reference.
        /// </summary>
        private object lock_;

        /// <summary>
        /// 値を取得・設定します。
        /// Secure化された値を復号化して、sbyte型で返します。
        /// </summary>
        internal sbyte Value {
            get {
                if (lock_ == null) {
                    return 0;
                }
                lock (lock_) {
                    // The expression equals value_ XOR bitmask_: with mask 35 (0x22 | 1) a stored
                    // 38 decodes to 5. value_ is sign-extended to int first, but the sbyte cast
                    // keeps only the low eight bits.
                    sbyte v = (sbyte)(~(value_ | (~this.bitmask_)) | value_ & (~this.bitmask_));
                    // Each mismatch is counted once, because original_ then takes the decoded
                    // value and the next read matches.
                    if (v != original_) {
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
                    original_ = (sbyte)value;
                    // Same XOR as the getter: value 5 with mask 35 is stored as 38.
                    value_ = (sbyte)(~(value | (~bitmask_)) | value & (~bitmask_));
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
        /// <param name="value">sbyte型の値</param>
        public XByte(sbyte value) {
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
        /// <param name="src">セキュア化した別のXByte型変数</param>
        public XByte(XByte src) {
            // src is read through its getter, so the copy gets a new mask and its own lock object
            // instead of sharing src's.
            bitmask_ = 0;
            original_ = 0;
            value_ = 0;
            lock_ = null;
            // 代入
            Value = src.Value ;
        }

        public override bool Equals(System.Object obj) {
            // Each secure wrapper is unwrapped to its decoded Value before the comparison.
            if (obj is XByte) {
                return Value.Equals(((XByte)obj).Value);
            } else if (obj is XShort) {
                return Value.Equals(((XShort)obj).Value);
            } else if (obj is XInt) {
                return Value.Equals(((XInt)obj).Value);
            } else if (obj is XLong) {
                return Value.Equals(((XLong)obj).Value);
            } else {
                // Other objects go to sbyte.Equals(object), which is true only for a boxed sbyte
                // of the same value.
                return Value.Equals(obj);
            }
        }

        public bool Equals(sbyte obj) {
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

        public int CompareTo(sbyte value) {
            return this.Value.CompareTo(value);
        }

        public int CompareTo(System.Object value) {
            if (value is XByte) {
                return this.Value.CompareTo(((XByte)value).Value);
            } else if (value is XShort) {
                // The wider wrappers are compared as long, so the other value's whole range takes
                // part.
                return ((long)this.Value).CompareTo(((XShort)value).Value);
            } else if (value is XInt) {
                return ((long)this.Value).CompareTo(((XInt)value).Value);
            } else if (value is XLong) {
                return ((long)this.Value).CompareTo(((XLong)value).Value);
            } else {
                // sbyte.CompareTo(object) returns 1 for null and throws ArgumentException for
                // anything that is not an sbyte.
                return this.Value.CompareTo(value);
            }
        }

        public override int GetHashCode() {
            // Hashes the decoded value, so equal numbers hash alike whatever their masks.
            return Value.GetHashCode();
        }

        /// <summary>
        /// XByteからsbyte型への暗黙変換　=　lvar_hoge = value_; のときの処理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator sbyte(XByte s) {
            return s.Value;
        }
        /// <summary>
        /// sbyte型からXByteへの暗黙変換　= value_ = lvar_hoge; のときの処理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator XByte(sbyte s) {
            return new XByte(s);
        }

        /// <summary>
        /// XByteからbyte型への暗黙変換　= lvar_hoge = value_; のときの処理
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static implicit operator byte(XByte b) {
            // The bits are reinterpreted, so a stored -56 reads back as byte 200.
            return (byte)(b.Value);
        }
        /// <summary>
        /// byte型からXByteへの暗黙変換　= value_ = lvar_hoge; のときの処理
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static implicit operator XByte(byte b) {
            // Bytes above 127 wrap into the negative sbyte range, e.g. 200 is stored as -56, and
            // the byte conversion restores 200.
            return new XByte((sbyte)b);
        }

        /// <summary>
        /// インクリメント演算子
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static XByte operator ++(XByte z) {
            // Builds a new instance with a new mask; 127 + 1 is 128 as an int and wraps to -128
            // under an unchecked cast.
            return new XByte((sbyte)(z.Value + 1));
        }

        /// <summary>
        /// デクリメント演算子
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static XByte operator --(XByte z) {
            // -128 - 1 wraps to 127 in the same way.
            return new XByte((sbyte)(z.Value - 1));
        }
    }
}
