/*
 * Static helpers that turn a progress value into a point or an interpolated value for animation.
 * Bezier and BezierF evaluate a quadratic curve with the ratio t in fixed point, where 4096 means
 * the end point. Both fill a caller-supplied two-element array when one is given, so repeated
 * calls need not allocate. Lerp and the Easing overloads map a frame within a length to a value
 * between two endpoints.
 */
using bririlin.unity.m3d4.util3d;

namespace bririlin.unity.graph
{
	public class Graph
	{
		/// <summary>
		/// Private so the class is used only through its static methods.
		/// </summary>
		private Graph()
		{
		}

		/// <summary>
		/// ベジェの計算.
		/// </summary>
		/// <returns>座標.</returns>
		/// <param name="x1">開始座標x.</param>
		/// <param name="y1">開始座標y.</param>
		/// <param name="x2">制御点.</param>
		/// <param name="y2">制御点.</param>
		/// <param name="x3">終点.</param>
		/// <param name="y3">終点.</param>
		/// <param name="t">比率.</param>
		public static int[] Bezier(
			int x1, int y1, int x2, int y2, int x3, int y3, int t,
			int[] result = null)
		{
			if (result == null) {
				result = new int[2];
			}
			// The weights (4096-t)², 2t(4096-t) and t² sum to 4096², so dividing by 4096² below
			// yields the point. long is needed because 4096² times a coordinate overflows int.
			// Example: x1=0, x2=100, x3=0, t=2048 gives 2*100*2048*2048 / 16777216 = 50.
			long tx = (long)x1 * (4096 - t) * (4096 - t) + 2L * x2 * t * (4096 - t) + (long)x3 * t * t;
			long ty = (long)y1 * (4096 - t) * (4096 - t) + 2L * y2 * t * (4096 - t) + (long)y3 * t * t;
			result[0] = (int)(tx / (4096L * 4096L));
			result[1] = (int)(ty / (4096L * 4096L));
			return result;
		}

		public static float[] BezierF(
			float x1, float y1, float x2, float y2, float x3, float y3, int t,
			float[] result = null)
		{
			if (result == null) {
				result = new float[2];
			}
			// Same weighting as Bezier but in floating point, so the fraction is kept; t still
			// uses the 4096 scale.
			float tx = x1 * (4096 - t) * (4096 - t) + 2 * x2 * t * (4096 - t) + x3 * t * t;
			float ty = y1 * (4096 - t) * (4096 - t) + 2 * y2 * t * (4096 - t) + y3 * t * t;
			result[0] = tx / (4096 * 4096);
			result[1] = ty / (4096 * 4096);
			return result;
		}

		/// <summary>
		/// イージング.
		/// </summary>
		/// <returns>値</returns>
		/// <param name="v1">開始値.</param>
		/// <param name="v2">終了値.</param>
		/// <param name="length">長さ.</param>
		/// <param name="frame">現在フレーム.</param>
		public static int Lerp(int v1, int v2, int length, int frame)
		{
			if (frame >= length) {
				return v2;
			}
			// Values are scaled by 10^8 so the integer divisions keep precision.
			long vv1 = v1 * 100000000L;
			long vv2 = v2 * 100000000L;
			long diff = vv2 - vv1;
			// The first step is span*length and each later one is span smaller, so the movement
			// starts fast and slows. Over length frames the steps sum to about diff. Example:
			// v1=0, v2=10, length=4 gives span=10^8, frames 1, 2 and 3 give 4, 7 and 9, and frame
			// 4 returns 10.
			long span = diff / ((length + 1) * length / 2);
			long step = span * length;
			long begin = vv1;
			for (int i = 0; i < frame; i++) {
				begin += step;
				step -= span;
			}
			return (int)(begin / (100000000L));
		}

		/// <summary>
		/// イージング.
		/// </summary>
		/// <returns>値</returns>
		/// <param name="v0">開始値.</param>
		/// <param name="v1">終了値.</param>
		/// <param name="length">長さ.</param>
		/// <param name="frame">現在フレーム.</param>
		public static int Easing(int v0, int v1, int length, int frame, int edging)
		{
			if (frame < 0) return v0;
			if (frame >= length) return v1;

			// The π factors cancel, so FastMath.Sin receives pos*180. With edging 0 the result is
			// plain linear interpolation; otherwise edging/314.159265 times the sine term is added
			// to pos.
			float pos = frame / (float)length;
			float sin = FastMath.Sin(3.14159265f * pos * 180 / 3.14159265f);
			float res = (float)(v0 + (v1 - v0) * (pos + (edging / 314.159265f) * sin));
			int result = (int)res;
			// Clamps the result between the two endpoints whatever their order; when v0 equals v1
			// the result is v0.
			if (v0 < v1) {
				if (result < v0) {
					result = v0;
				}
				if (result > v1) {
					result = v1;
				}
			} else {
				if (result > v0) {
					result = v0;
				}
				if (result < v1) {
					result = v1;
				}
			}
			return result;
		}

		/// <summary>
		/// イージング.
		/// </summary>
		/// <returns>値</returns>
		/// <param name="v0">開始値.</param>
		/// <param name="v1">終了値.</param>
		/// <param name="length">長さ.</param>
		/// <param name="frame">現在フレーム.</param>
		public static long Easing(long v0, long v1, long length, long frame, int edging)
		{
			if (frame < 0) return v0;
			if (frame >= length) return v1;

			float pos = frame / (float)length;
			float sin = FastMath.Sin(3.14159265f * pos * 180 / 3.14159265f);
			float res = (float)(v0 + (v1 - v0) * (pos + (edging / 314.159265f) * sin));
			long result = (long)res;
			if (v0 < v1) {
				if (result < v0) {
					result = v0;
				}
				if (result > v1) {
					result = v1;
				}
			} else {
				if (result > v0) {
					result = v0;
				}
				if (result < v1) {
					result = v1;
				}
			}
			return result;
		}

		/// <summary>
		/// イージング.
		/// </summary>
		/// <returns>値</returns>
		/// <param name="v0">開始値.</param>
		/// <param name="v1">終了値.</param>
		/// <param name="length">長さ.</param>
		/// <param name="frame">現在フレーム.</param>
		public static float Easing(float v0, float v1, float length, float frame, float edging)
		{
			if (frame < 0) return v0;
			if (frame >= length) return v1;

			float pos = frame / (float)length;
			float sin = FastMath.Sin(3.14159265f * pos * 180 / 3.14159265f);
			// Same curve without a truncating cast, and edging may be fractional.
			float res = (float)(v0 + (v1 - v0) * (pos + (edging / 314.159265f) * sin));
			float result = (float)res;
			if (v0 < v1) {
				if (result < v0) {
					result = v0;
				}
				if (result > v1) {
					result = v1;
				}
			} else {
				if (result > v0) {
					result = v0;
				}
				if (result < v1) {
					result = v1;
				}
			}
			return result;
		}
	}
}
