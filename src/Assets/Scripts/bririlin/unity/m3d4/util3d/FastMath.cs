/*
 * Static float helpers whose trigonometry works in degrees. Sin, Cos and Tan convert their
 * argument to radians before calling System.Math, and Acos, Asin, Atan and Atan2 convert the
 * radian result back to degrees. Also converts between floats and INNER_INT values, which are ints
 * scaled by 4096.
 */
using java.lang;


/**
 * ビューから呼ばれるユーティリティメソッド
 */
namespace bririlin.unity.m3d4.util3d
{
	public class FastMath
	{
		private FastMath() {
		}
		
		/** 絶対値を返す */
		public static float Abs(float a) {
			return (a < 0) ? -a : a;
		}
		
		public static float Acos(float a) {
			return (float)JMath.ToDegrees(System.Math.Acos(a));
		}
		
		public static float Add(float x, float y) {
			return x + y;
		}
		
		/**
		 * @param a
		 *            [-1, 1]の範囲
		 * @return [-90,90]の範囲
		 */
		public static float Asin(float a) {
			// NaN fails both comparisons, so it gets past this range check and is rejected by the
			// ArgumentException check below.
			if (a < -1f || 1.0f < a) {
				throw new System.ArithmeticException("asin OutOfRange:" + a + " / [-1, 1]");
			}

			if (JFloat.IsNaN(a)) {
				throw new System.ArgumentException();
			}
			return (float)JMath.ToDegrees(System.Math.Asin(a));
		}
		
		public static float Atan(float a) {
			return (float)JMath.ToDegrees(System.Math.Atan(a));
		}
		
		public static float Atan2(float a, float b) {
			// a is passed as the x argument and b as the y argument. For example, a=1 and b=-1
			// gives Atan2(-1, 1) = -45, and the branch below turns that into 135.
			float ret = (float)JMath.ToDegrees(System.Math.Atan2(b, a));

			if (b < 0) {
				ret += 180;
			}
			return ret;
		}
		
		public static float Cos(float a) {
			return (float)System.Math.Cos(JMath.ToRadians(a));
		}
		
		public static float Div(float x, float y) {
			return x / y;
		}

		/** floatをINNER_INTに変換 */
		public static int FloatToInnerInt(float v) {
			// The product is computed in float and compared as float. NaN fails both tests, which
			// is why it has its own check; an infinite v already fails one of these tests.
			if (v * 4096f > 2147483647) {
				throw new System.ArgumentException();
			}
			if (v * 4096f < -2147483648) {
				throw new System.ArgumentException();
			}
			if (float.IsNaN(v) || v == float.PositiveInfinity
					|| v == float.NegativeInfinity) {
				throw new System.ArgumentException();
			}
			// The cast truncates toward zero, so 1.5 gives 6144, while -0.0001 gives -0.4096,
			// which becomes 0.
			return (int) (v * 4096f);
		}

		/** INNER_INTをfloatに変換 */
		public static float InnerIntToFloat(int v) {
			return (v / 4096f);
		}

		public static float Mul(float x, float y) {
			return x * y;
		}
		
		public static float Sin(float a) {
			return (float)System.Math.Sin(JMath.ToRadians(a));
		}
		
		public static float Sqrt(float x) {
			return (float)System.Math.Sqrt(x);
		}
		
		public static float Sub(float x, float y) {
			return x - y;
		}
		
		/**
		 * 正接を返す（無限大、NaNの場合は0）
		 */
		public static float Tan(float a) {
			// Infinite and NaN angles give 0 instead of passing through the radian conversion.
			if (JFloat.IsInfinite(a) || JFloat.IsNaN(a)) {
				return 0f;
			}
			return (float)System.Math.Tan(JMath.ToRadians(a));
		}
	}
	
}
