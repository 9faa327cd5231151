/*
 * Holds one lazily created random generator from which XLong draws its masks, and a counter that
 * XLong increments whenever a decoded value disagrees with the copy it saved.
 */
using bririlin.unity.native ;

namespace bririlin.unity.secure {

    /// <summary>
    /// Secure化→復号化のときに日和を避けるために旨い具合に算出するのに使用する。
    /// </summary>
    public class XConfig {

        /// <summary>
        /// 常設インスタンスの利用
        /// </summary>
        protected static java.util.JRandom random_;

        /// <summary>
        /// Incremented only by XLong's Value getter; HackingCount exposes it read-only.
        /// </summary>
        internal static int hacking_;

        public static int HackingCount {
            get {
                return hacking_;
            }
        }

        /// <summary>
        /// randomに用いるSeed(?)となるIntを取得する
        /// </summary>
        public static int NextInt() {
            // Created on first use by either method and shared afterwards.
            if (random_ == null) {
                random_ = new java.util.JRandom();
            }
            return random_.NextInt();
        }

        /// <summary>
        /// randomに用いるSeed(?)となるLongを取得する
        /// </summary>
        public static long NextLong() {
            if (random_ == null) {
                random_ = new java.util.JRandom();
            }
            return random_.NextLong();
        }
    }
}
