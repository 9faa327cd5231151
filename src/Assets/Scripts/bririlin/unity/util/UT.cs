namespace bririlin.unity.util
{
	/// <summary>
	/// 汎用の小さな処理.
	/// </summary>
	public class UT
	{
		/// <summary>
		/// 2つの値が等しいかどうか.
		/// </summary>
		public static bool Eq<T>(T a, T b)
		{
			return System.Collections.Generic.EqualityComparer<T>.Default.Equals(a, b);
		}

		/** 整数として比べる (XInt 等の暗黙変換される値と整数) */
		public static bool Eq(int a, int b)
		{
			return a == b;
		}
	}
}
