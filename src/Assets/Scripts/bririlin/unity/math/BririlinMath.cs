/*
 * Provides static geometry helpers: hit tests between points, circles, rectangles, boxes,
 * triangles and segments, line intersections and projections, angle conversions, triangle circle
 * centres, projectile range formulas, and small sorting and integer-math routines. Methods taking
 * Vector3D work on the X/Z plane and ignore Y, except CheckHitPointBox and GetNormalVector, which
 * use all three axes. Higher-level tests build on lower ones: CheckHitLineRect calls
 * CheckHitPointRect and then CheckHitLinePlane, which runs a cheap bounding-range rejection before
 * a cross-product side test. Several methods fill private static scratch arrays and return that
 * same array, so a later call overwrites an earlier result.
 */
using System;

using java.lang;

using bririlin.unity.m3d4.util3d;

namespace bririlin.unity.math
{
	
	public class BririlinMath
	{
		public const float PI = 3.1415927f;
		
		/// <summary>
		/// The private constructor leaves only the static members usable.
		/// </summary>
		private BririlinMath()
		{
		}
		
		
		/// <summary>
		/// Holds the integer intersection point for CheckHitLine. It is filled on every hit, and
		/// only copied out when the caller passes an array.
		/// </summary>
		private static int[] checkHitLine_tmp = new int[2];
		
		private static float[] checkHitLineF_tmp = new float[2];
		
		/// <summary>
		/// TransPoint returns this same array on every call, so callers must copy its values before
		/// calling TransPoint again.
		/// </summary>
		private static float[] transPoint_tmp1 = new float[3];
		
		/// <summary>
		/// Stays at the origin. TransPoint sends it through the view matrix after the Translate
		/// call.
		/// </summary>
		private static Vector3D transPoint_tmp2 = new Vector3D(0, 0, 0);
		
		private static Vector3D transPoint_tmp3 = new Vector3D();
		
		/// <summary>
		/// These two vectors hold the edge vectors inside GetNormalVector; only the returned normal
		/// is newly allocated.
		/// </summary>
		private static Vector3D[] getNormalVector_tmp = new Vector3D[]{new Vector3D(), new Vector3D()};
		
		/// <summary>
		/// GetNormalVector2D returns this same array on every call.
		/// </summary>
		private static float[] getNormalVector2D_tmp = new float[2];
		/// <summary>
		/// The test is strict on every side, so edges do not count. For rect (0,0,10,10), point
		/// (0,5) gives false and (1,5) gives true.
		/// </summary>
		public static bool CheckHitPointRect(int x, int y, int rcx, int rcy, int rcw, int rch)
		{
			return (rcx < x && x < rcx + rcw && rcy < y && y < rcy + rch);
		}
		
		public static bool CheckHitPointRect(float x, float y, float rcx, float rcy, float rcw, float rch)
		{
			return (rcx < x && x < rcx + rcw && rcy < y && y < rcy + rch);
		}
		
		/// <summary>
		/// Compares squared distances on X/Z only, so no square root is needed; a point exactly on
		/// the rim counts as a hit.
		/// </summary>
		public static bool CheckHitPointCircle(Vector3D pos1, Vector3D pos2, float r)
		{
			float x = pos2.GetX() - pos1.GetX();
			float z = pos2.GetZ() - pos1.GetZ();
			if (x * x + z * z <= r * r)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Two circles touch when the centre distance is at most the sum of the radii. That
		/// distance is compared squared on X/Z, and touching counts as a hit.
		/// </summary>
		public static bool CheckHitCircle(Vector3D pos1, float rad1, Vector3D pos2, float rad2)
		{
			float x = pos2.GetX() - pos1.GetX();
			float z = pos2.GetZ() - pos1.GetZ();
			float rad = rad1 + rad2;
			if (x * x + z * z <= rad * rad)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Unlike the X/Z helpers, this tests all three axes, and the faces are inclusive.
		/// </summary>
		public static bool CheckHitPointBox(Vector3D point, Vector3D min, Vector3D max)
		{
			if (point.GetX() < min.GetX() || max.GetX() < point.GetX() || point.GetY() < min.GetY() || max.GetY() < point.GetY() || point.GetZ() < min.GetZ() || max.GetZ() < point.GetZ())
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Each t is the cross product of two vertex vectors taken relative to p. If all three
		/// share a sign, p lies on the same side of every edge, so either winding works. A zero
		/// counts for both signs, so points on an edge or vertex count as inside.
		/// </summary>
		public static bool CheckHitPointTriangle(Vector3D p, Vector3D v1, Vector3D v2, Vector3D v3)
		{
			Vector3D a = new Vector3D(v1.GetX() - p.GetX(), 0, v1.GetZ() - p.GetZ());
			Vector3D b = new Vector3D(v2.GetX() - p.GetX(), 0, v2.GetZ() - p.GetZ());
			Vector3D c = new Vector3D(v3.GetX() - p.GetX(), 0, v3.GetZ() - p.GetZ());
			float t1 = (a.GetX() * b.GetZ()) - (b.GetX() * a.GetZ());
			float t2 = (b.GetX() * c.GetZ()) - (c.GetX() * b.GetZ());
			float t3 = (c.GetX() * a.GetZ()) - (a.GetX() * c.GetZ());
			return (t1 >= 0 && t2 >= 0 && t3 >= 0) || (t1 <= 0 && t2 <= 0 && t3 <= 0);
		}
		/// <summary>
		/// Edges that merely touch count as overlapping; the last clause is the same as y1 + h1
		/// &gt;= y2. Example: (0,0,10,10) against (10,0,5,5) gives true.
		/// </summary>
		public static bool CheckHitRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2)
		{
			return (x1 <= x2 + w2 && y1 <= y2 + h2 && x1 + w1 >= x2 && !(y1 + h1 < y2));
		}
		
		public static bool CheckHitRect(float x1, float y1, float w1, float h1, float x2, float y2, float w2, float h2)
		{
			return (x1 <= x2 + w2 && y1 <= y2 + h2 && x1 + w1 >= x2 && y1 + h1 >= y2);
		}
		
		/// <summary>
		/// Each array is laid out as {x, y, w, h} and tested exactly like the int overload.
		/// </summary>
		public static bool CheckHitRect(int[] rect1, int[] rect2)
		{
			return (rect1[0] <= rect2[0] + rect2[2] && rect1[1] <= rect2[1] + rect2[3] && rect1[0] + rect1[2] >= rect2[0] && !(rect1[1] + rect1[3] < rect2[1]));
		}
		
		/// <summary>
		/// Treats the segment as pos1 + vec1*t for t in [0,1] and solves the quadratic below for
		/// where it meets the circle. A zero direction returns early, which keeps a from being 0 in
		/// the division.
		/// </summary>
		public static bool CheckHitLineCircle(Vector3D pos1, Vector3D vec1, Vector3D pos2, float r, Vector3D cross)
		{
			if (vec1.GetX() == 0 && vec1.GetZ() == 0)
			{
				return false;
			}
			
			// X と Y の2 次方程式の解の公式を利用
			// (vx*t+x1-x2)*(vx*t+x1-x2)+(vy*t+y1-y2)*(vy*t+y1-y2) = r*r
			// (x1 - x2)^2 + 2(x1 - x2)vx*t + t^2*vx^2 + (y1 - y2)^2 + 2(y1 - y2)vy*t + t^2*vy^2 = r^2
			// t^2*(vx^2 + vy^2) + 2t(vx*(x1 - x2)+vy*(y1 - y2)) + (x1 - x2)^2 + (y1 - y2)^2 - r^2 = 0
			float a, b, c, d, t;
			
			Vector3D p = new Vector3D(pos1.GetX() - pos2.GetX(), 0, pos1.GetZ() - pos2.GetZ());
			
			a = (vec1.GetX() * vec1.GetX()) + (vec1.GetZ() * vec1.GetZ());
			b = 2 * (p.GetX() * vec1.GetX() + p.GetZ() * vec1.GetZ());
			c = p.GetX() * p.GetX() + p.GetZ() * p.GetZ() - (r * r);
			
			d = b * b - 4 * a * c;
			if (d < 0)
			{
				return false;
			}
			
			// Takes the smaller root, the point where the segment enters the circle. A segment
			// that starts inside the circle gets a negative t here and returns false. Example:
			// pos1 (0,0), vec1 (10,0), centre (5,0), r 1 give a=100, b=-100, c=24, d=400, t=0.4,
			// so cross is (4,0,0).
			t = (-b - FastMath.Sqrt(d)) / (2 * a);
			if (t < 0 || 1 < t)
			{
				return false;
			}
			if (cross != null)
			{
				cross.Set(pos1.GetX() + (vec1.GetX()) * t, 0, pos1.GetZ() + (vec1.GetZ()) * t);
			}
			
			return true;
		}
		
		
		
		
		
		/// <summary>
		/// Tests segment AB against segment CD. The first t is the cross product of the two
		/// directions, and zero means the segments are parallel or collinear, which returns false.
		/// u is then the position along AB and t the position along CD, both in [0,1] on a hit.
		/// Example: A(0,0) B(10,10) C(0,10) D(10,0) give denominator -200 and u = t = 0.5, so the
		/// hit is (5,5).
		/// </summary>
		public static bool CheckHitLine(int ax, int ay, int bx, int by, int cx, int cy, int dx, int dy, int[] cross)
		{
			float t, u;
			t = ((bx - ax) * (dy - cy) - (by - ay) * (dx - cx));
			if (t == 0)
			{
				return false;
			}
			
			int k1 = cx - ax;
			int k2 = cy - ay;
			
			u = (float) ((dy - cy) * k1 - (dx - cx) * k2) / t;
			
			t = ((by - ay) * k1 - (bx - ax) * k2) / t;
			
			if (u < 0 || 1 < u || t < 0 || 1 < t)
			{
				return false;
			}
			
			float hitx, hity;
			hitx = ax + u * (bx - ax);
			hity = ay + u * (by - ay);
			// If a segment is vertical or horizontal, the hit coordinate is set to that segment's
			// constant value. This avoids rounding drift, and for the int overload it keeps the
			// truncating cast from landing one off.
			if (ax == bx)
			{
				hitx = ax;
			}
			if (cx == dx)
			{
				hitx = cx;
			}
			if (ay == by)
			{
				hity = ay;
			}
			if (cy == dy)
			{
				hity = cy;
			}
			checkHitLine_tmp[0] = (int) hitx;
			checkHitLine_tmp[1] = (int) hity;
			if (cross != null)
			{
				// Copies as many values as cross holds from the two-element buffer.
				JSystem.Arraycopy(checkHitLine_tmp, 0, cross, 0, cross.Length);
			}
			return true;
		}
		
		
		/// <summary>
		/// Same parametric solution as the int overload, but the hit point keeps its fraction
		/// instead of being truncated.
		/// </summary>
		public static bool CheckHitLine(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy, float[] cross)
		{
			float t, u;
			t = (((float) (bx - ax)) * (dy - cy) - ((float) (by - ay)) * (dx - cx));
			if (t == 0)
			{
				return false;
			}
			
			float k1 = cx - ax;
			float k2 = cy - ay;
			
			u = ((dy - cy) * k1 - (dx - cx) * k2) / t;
			
			t = (((float) (by - ay)) * k1 - ((float) (bx - ax)) * k2) / t;
			
			if (u < 0 || 1 < u || t < 0 || 1 < t)
			{
				return false;
			}
			
			float hitx, hity;
			hitx = ax + u * (bx - ax);
			hity = ay + u * (by - ay);
			if (ax == bx)
			{
				hitx = ax;
			}
			if (cx == dx)
			{
				hitx = cx;
			}
			if (ay == by)
			{
				hity = ay;
			}
			if (cy == dy)
			{
				hity = cy;
			}
			checkHitLineF_tmp[0] = hitx;
			checkHitLineF_tmp[1] = hity;
			if (cross != null)
			{
				JSystem.Arraycopy(checkHitLineF_tmp, 0, cross, 0, cross.Length);
			}
			return true;
		}
		
		/// <summary>
		/// The rectangle lies on X/Z, with rcy as its Z origin. An endpoint strictly inside gives a
		/// hit at once. Otherwise the segment is tested against the top, bottom, left and right
		/// edges in turn, which catches segments that pass through with both ends outside.
		/// </summary>
		public static bool CheckHitLineRect(Vector3D p1, Vector3D p2, float rcx, float rcy, float rcw, float rch)
		{
			// 全部の点が範囲内かどうか
			float r = rcx + rcw;
			float b = rcy + rch;
			if (CheckHitPointRect(p1.GetX(), p1.GetZ(), rcx, rcy, rcw, rch) || CheckHitPointRect(p2.GetX(), p2.GetZ(), rcx, rcy, rcw, rch))
			{
				return true;
			}
			
			if (CheckHitLinePlane(p1, p2, new Vector3D(rcx, 0, rcy), new Vector3D(r, 0, rcy)))
			{
				return true;
			}
			if (CheckHitLinePlane(p1, p2, new Vector3D(rcx, 0, b), new Vector3D(r, 0, b)))
			{
				return true;
			}
			if (CheckHitLinePlane(p1, p2, new Vector3D(rcx, 0, rcy), new Vector3D(rcx, 0, b)))
			{
				return true;
			}
			if (CheckHitLinePlane(p1, p2, new Vector3D(r, 0, rcy), new Vector3D(r, 0, b)))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Cheap rejection: if both ends of b lie past the same end of a's X range, or of its Z
		/// range, the segments cannot cross. Equal coordinates pass. This is the step that
		/// separates collinear but disjoint segments, because the side test gives zeros for them.
		/// </summary>
		private static bool CheckLineCrossRough(Vector3D a1, Vector3D a2, Vector3D b1, Vector3D b2)
		{
			// それぞれの全ての座標が
			// 直線分の X 座標の範囲外かどうか
			if (a1.GetX() >= a2.GetX())
			{
				if (a1.GetX() < b1.GetX() && a1.GetX() < b2.GetX())
				{
					return false;
				}
				if (a2.GetX() > b1.GetX() && a2.GetX() > b2.GetX())
				{
					return false;
				}
			}
			else
			{
				if (a2.GetX() < b1.GetX() && a2.GetX() < b2.GetX())
				{
					return false;
				}
				if (a1.GetX() > b1.GetX() && a1.GetX() > b2.GetX())
				{
					return false;
				}
			}
			
			// 直線分の Z 座標の範囲外かどうか
			if (a1.GetZ() >= a2.GetZ())
			{
				if (a1.GetZ() < b1.GetZ() && a1.GetZ() < b2.GetZ())
				{
					return false;
				}
				if (a2.GetZ() > b1.GetZ() && a2.GetZ() > b2.GetZ())
				{
					return false;
				}
			}
			else
			{
				if (a2.GetZ() < b1.GetZ() && a2.GetZ() < b2.GetZ())
				{
					return false;
				}
				if (a1.GetZ() > b1.GetZ() && a1.GetZ() > b2.GetZ())
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// t and t2 are the signed sides of b1 and b2 against line a, and the second pair gives the
		/// sides of a's ends against line b. A positive product means both points are on the same
		/// side, so there is no crossing. A zero means a point lies on the line and counts as
		/// crossing.
		/// </summary>
		private static bool CheckLineCrossLeftRight(Vector3D a1, Vector3D a2, Vector3D b1, Vector3D b2)
		{
			// 直線分の右か左かどちらにもないかどうかを、
			// ベクトルの外積で判定して確認する
			float t;
			
			t = ((a1.GetX() - a2.GetX()) * (b1.GetZ() - a1.GetZ())) + ((a1.GetZ() - a2.GetZ()) * (a1.GetX() - b1.GetX()));
			float t2 = ((a1.GetX() - a2.GetX()) * (b2.GetZ() - a1.GetZ())) + ((a1.GetZ() - a2.GetZ()) * (a1.GetX() - b2.GetX()));
			if (t * t2 > 0)
				return false;
			
			t = ((b1.GetX() - b2.GetX()) * (a1.GetZ() - b1.GetZ())) + ((b1.GetZ() - b2.GetZ()) * (b1.GetX() - a1.GetX()));
			t2 = ((b1.GetX() - b2.GetX()) * (a2.GetZ() - b1.GetZ())) + ((b1.GetZ() - b2.GetZ()) * (b1.GetX() - a2.GetX()));
			if (t * t2 > 0)
				return false;
			
			return true;
		}
		
		
		
		
		/// <summary>
		/// Same bounding-range rejection as the Vector3D overload, using x and y in place of X and
		/// Z.
		/// </summary>
		private static bool CheckLineCrossRough(float a1x, float a1y, float a2x, float a2y, float b1x, float b1y, float b2x, float b2y)
		{
			// それぞれの全ての座標が
			// 直線分の X 座標の範囲外かどうか
			if (a1x >= a2x)
			{
				if (a1x < b1x && a1x < b2x)
				{
					return false;
				}
				if (a2x > b1x && a2x > b2x)
				{
					return false;
				}
			}
			else
			{
				if (a2x < b1x && a2x < b2x)
				{
					return false;
				}
				if (a1x > b1x && a1x > b2x)
				{
					return false;
				}
			}
			
			// 直線分の Z 座標の範囲外かどうか
			if (a1y >= a2y)
			{
				if (a1y < b1y && a1y < b2y)
				{
					return false;
				}
				if (a2y > b1y && a2y > b2y)
				{
					return false;
				}
			}
			else
			{
				if (a2y < b1y && a2y < b2y)
				{
					return false;
				}
				if (a1y > b1y && a1y > b2y)
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Same two-way side test as the Vector3D overload, on plain x/y values.
		/// </summary>
		private static bool CheckLineCrossLeftRight(float a1x, float a1y, float a2x, float a2y, float b1x, float b1y, float b2x, float b2y)
		{
			// 直線分の右か左かどちらにもないかどうかを、
			// ベクトルの外積で判定して確認する
			float t;
			
			t = ((a1x - a2x) * (b1y - a1y)) + ((a1y - a2y) * (a1x - b1x));
			float ttt = ((a1x - a2x) * (b2y - a1y)) + ((a1y - a2y) * (a1x - b2x));
			if (t * ttt > 0)
				return false;
			
			t = ((b1x - b2x) * (a1y - b1y)) + ((b1y - b2y) * (b1x - a1x));
			ttt = ((b1x - b2x) * (a2y - b1y)) + ((b1y - b2y) * (b1x - a2x));
			if (t * ttt > 0)
				return false;
			
			return true;
		}		
		
		
		// 面に含む、面に含まないどちらもあり
		public static bool CheckHitLinePlane(Vector3D a1, Vector3D a2, Vector3D b1, Vector3D b2)
		{
			// The range check runs first. On its own the side test would accept collinear segments
			// that do not overlap.
			if (!CheckLineCrossRough(a1, a2, b1, b2))
			{
				return false;
			}
			if (!CheckLineCrossLeftRight(a1, a2, b1, b2))
			{
				return false;
			}
			return true;
		}
		
		public static bool CheckHitLinePlane(float a1x, float a1y, float a2x, float a2y, float b1x, float b1y, float b2x, float b2y)
		{
			if (!CheckLineCrossRough(a1x, a1y, a2x, a2y, b1x, b1y, b2x, b2y))
			{
				return false;
			}
			if (!CheckLineCrossLeftRight(a1x, a1y, a2x, a2y, b1x, b1y, b2x, b2y))
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Projects p onto the infinite line through a1 and a2 on X/Z, with t = (va·vp)/|va|². t is
		/// not clamped, so the foot can lie outside the segment. Returns null when a1 and a2 share
		/// X and Z. Example: a1 (0,0), a2 (10,0), p (3,5) give t=0.3 and (3,0,0).
		/// </summary>
		public static Vector3D GetCrossPlane(Vector3D a1, Vector3D a2, Vector3D p)
		{
			Vector3D hitPos = new Vector3D();
			Vector3D va = new Vector3D(a2.GetX() - a1.GetX(), 0, a2.GetZ() - a1.GetZ());
			Vector3D vp = new Vector3D(p.GetX() - a1.GetX(), 0, p.GetZ() - a1.GetZ());
			float p1 = va.GetX() * vp.GetX() + va.GetZ() * vp.GetZ();
			float p2 = va.GetX() * va.GetX() + va.GetZ() * va.GetZ();
			if (p2 == 0)
				return null;
			float t = (float) p1 / (float) p2;
			Vector3D cross = new Vector3D(va.GetX() * t, 0, va.GetZ() * t);
			hitPos.Set(a1.GetX() + cross.GetX(), 0, a1.GetZ() + cross.GetZ());
			
			return hitPos;
		}
		
		
		// 直線の交点を求める
		public static Vector3D GetCrossLine(Vector3D v1, Vector3D v2, Vector3D v3, Vector3D v4)
		{
			return GetCrossLine(v1.GetX(), v1.GetZ(), v2.GetX(), v2.GetZ(), v3.GetX(), v3.GetZ(), v4.GetX(), v4.GetZ());
		}

		/// <summary>
		/// Returns the crossing as a new Vector3D, with the second 2D coordinate put into Z and Y
		/// set to 0.
		/// </summary>
		public static Vector3D GetCrossLine(float v1x, float v1y, float v2x, float v2y, float v3x, float v3y, float v4x, float v4y)
		{
			float x;
			float y;
			GetCrossLine(v1x, v1y, v2x, v2y, v3x, v3y, v4x, v4y, out x, out y);
			return new Vector3D(x, 0, y);
		}
		
		/// <summary>
		/// Writes each infinite line as A·x + B·y + C = 0, with (t3, t5, t7) and (v, t, v2), then
		/// solves by Cramer's rule with determinant t9. Parallel lines make t9 zero, and float
		/// division then yields Infinity or NaN instead of throwing. Example: (0,0)-(10,10) and
		/// (0,10)-(10,0) give t9=200 and (5,5).
		/// </summary>
		public static void GetCrossLine(float v1x, float v1y, float v2x, float v2y, float v3x, float v3y, float v4x, float v4y, out float cx, out float cy)
		{
			float t3 = (v2y - v1y);
			float t5 = (v1x - v2x);
			float t7 = -t3 * v1x - t5 * v1y;
			
			float v = (v4y - v3y);
			float t = (v3x - v4x);
			float v2 = -v * v3x - t * v3y;
			
			float t9 = t5 * v - t * t3;
			
			float ret = (t7 * t - v2 * t5) / t9;
			float rey = (t3 * v2 - v * t7) / t9;
			cx = ret;
			cy = rey;
		}
		
		/// <summary>
		/// Builds vectors from each vertex to the point, then the edges between them. Each cross
		/// product's sign is compared with the first edge's sign, and any opposite sign returns
		/// false, so the test only fits convex polygons of either winding. An empty array returns
		/// true.
		/// </summary>
		public static bool IsContainPoint(Vector3D[] v, float x, float z)
		{
			Vector3D[] vt = new Vector3D[v.Length];
			int i;
			for (i = 0; i < vt.Length; i++)
			{
				vt[i] = new Vector3D(x - v[i].GetX(), 0, z - v[i].GetZ());
			}
			
			Vector3D[] vl = new Vector3D[v.Length];
			for (i = 0; i < vl.Length; i++)
			{
				vl[i] = new Vector3D(vt[(i + 1) % vt.Length].GetX() - vt[i].GetX(), 0, vt[(i + 1) % vt.Length].GetZ() - vt[i].GetZ());
			}
			float beforeCross = 0;
			
			for (int n = 0; n < v.Length; n++)
			{
				float cross = vt[n].GetX() * vl[n].GetZ() - vt[n].GetZ() * vl[n].GetX();
				if (n == 0)
				{
					beforeCross = cross;
				}
				else
				{
					if (beforeCross >= 0 && cross < 0)
					{
						return false;
					}
					else if (beforeCross <= 0 && cross > 0)
					{
						return false;
					}
				}
			}
			// 脱出しなかったら
			return true;
		}		
		
		
		// 0 ～ 359
		public static float VecToAngle(float x, float z)
		{
			// A zero vector has no direction and returns 0 instead of calling Atan2.
			if (x == 0 && z == 0)
			{
				return 0;
			}
			float c = FastMath.Atan2(z, x);
			if (x < 0)
			{
				c = (c + 180f) % 360f;
			}
			else if (x >= 0)
			{
				if (x == 0 && z < 0)
				{
					return 180;
				}
			}
			return c;
		}
		
		/// <summary>
		/// Returns the angle between two 2D vectors, within [0,360) with Acos taken in degrees as
		/// the 360 below assumes. Vectors whose squared length is already near 1 skip
		/// normalisation. A zero vector divides into NaN, and the clamps do not change NaN because
		/// comparisons with it are false, so the IsNaN check returns it.
		/// </summary>
		public static float VecToAngle(float v1x, float v1y, float v2x, float v2y)
		{
			float t;
			t = v1x * v1x + v1y * v1y;
			float g;
			if ((float) (0.9999) < t && t < (float) (1.0001))
			{
			}
			else
			{
				g = (float) FastMath.Sqrt(t);
				v1x = v1x / g;
				v1y = v1y / g;
			}
			
			t = v2x * v2x + v2y * v2y;
			float z;
			if ((float) (0.9999) < t && t < (float) (1.0001))
			{
			}
			else
			{
				z = (float) FastMath.Sqrt(t);
				v2x = v2x / z;
				v2y = v2y / z;
			}
			
			float c = v2x * v1x + v2y * v1y;
			if (c < - 1)
			{
				c = - 1;
			}
			if (c > 1)
			{
				c = 1;
			}
			if (JFloat.IsNaN(c))
				return float.NaN;
			c = FastMath.Acos(c);
			// The sign of the cross product picks the side. Example: v1 (1,0) and v2 (0,1) give
			// 90, and swapping them gives 270.
			t = v2x * v1y - v2y * v1x;
			if (t > 0)
			{
				c = 360 - c;
			}
			return c;
		}
		
		/// <summary>
		/// viewAngle / 2 is integer division, so 61 is treated as 30. The view matrix carries the
		/// point to tmp3. X and Y are then divided by Z, scaled by rate and offset by 120, while Z
		/// is returned unchanged. A Z of 0 produces Infinity.
		/// </summary>
		public static float[] TransPoint(float x, float y, float z, Transform viewMatrix, int viewAngle)
		{
			float rate = 1 / FastMath.Tan(viewAngle / 2) * 120;
			viewMatrix.Translate(x, y, z);
			viewMatrix.TransVector(transPoint_tmp2, transPoint_tmp3);
			transPoint_tmp3.SetX(transPoint_tmp3.GetX() * rate / transPoint_tmp3.GetZ());
			transPoint_tmp3.SetY(transPoint_tmp3.GetY() * rate / transPoint_tmp3.GetZ());
			transPoint_tmp1[0] = 120 + transPoint_tmp3.GetX();
			transPoint_tmp1[1] = 120 + transPoint_tmp3.GetY();
			transPoint_tmp1[2] = transPoint_tmp3.GetZ();
			return transPoint_tmp1;
		}
		
		
		/// <summary>
		/// Returns (B−A)·(D−C).
		/// </summary>
		public static int DotProduct(int ax, int ay, int bx, int by, int cx, int cy, int dx, int dy)
		{
			int aax = bx - ax;
			int aay = by - ay;
			int bbx = dx - cx;
			int bby = dy - cy;
			return aax * bbx + aay * bby;
		}
		
		/// <summary>
		/// Returns (B−A)·(C−A), so both vectors start at A.
		/// </summary>
		public static int DotProduct(int ax, int ay, int bx, int by, int cx, int cy)
		{
			int aax = bx - ax;
			int aay = by - ay;
			int bbx = cx - ax;
			int bby = cy - ay;
			return aax * bbx + aay * bby;
		}
		
		public static float DotProduct(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy)
		{
			float aax = bx - ax;
			float aay = by - ay;
			float bbx = dx - cx;
			float bby = dy - cy;
			return aax * bbx + aay * bby;
		}
		
		public static float DotProduct(float ax, float ay, float bx, float by, float cx, float cy)
		{
			float aax = bx - ax;
			float aay = by - ay;
			float bbx = cx - ax;
			float bby = cy - ay;
			return aax * bbx + aay * bby;
		}

		public static float DotProduct(float v1x, float v1y, float v2x, float v2y)
		{
			return v1x * v2x + v1y * v2y;
		}
		
		/// <summary>
		/// A y of zero or below returns 1. Otherwise it multiplies y times, for example Pow(3,4) =
		/// 81.
		/// </summary>
		public static int Pow(int x, int y)
		{
			int r = 1;
			if (y > 0)
			{
				r = x;
			}
			for (int i = 1; i < y; i++)
			{
				r *= x;
			}
			return r;
		}
		
		/// <summary>
		/// First steps g up linearly to the smallest value with g*g &gt;= c, which takes about √c
		/// iterations. Then it applies ten Newton steps with integer division. Example: c=10 starts
		/// at g=4 and settles at 3.
		/// </summary>
		public static long Sqrt(long c)
		{
			if (c == 0)
			{
				return 0;
			}

			long g;
			int i;

			int kaisu = 10;
			
			g = 0;
			do
			{
				g++;
			}
			while (g * g < c);
			
			for (i = 0; i < kaisu; i++)
			{
				g = (g + c / g) / 2;
			}
			return g;
		}
		
		/// <summary>
		/// Starts at 1 and repeats Newton's step until a step changes x by no more than eps.
		/// Example: c=8 goes 1, 3.33 and so on down to 2.
		/// </summary>
		public static float Cbrt(float c)
		{
			// 収束条件よく安くわからなかったので目安定数値
			double eps = 1e-11;
			
			double x1 = (double) c;
			double x0;
			
			// 初期値
			double x = 1.0;
			
			// Newton 法などで解くための関数 f(x)
			// f(x) = x^3 - c
			// 導関数
			// f'(x) = 3x^2
			// f(x)/f'(x) = x/3 - c / 3x^2
			
			do
			{
				// 現在の値
				x0 = x;
				
				// x - ( f(x) / f'(x) )  = 2x/3 + c / 3x^2
				x = (2 * x0 + x1 / (x0 * x0)) / 3;
				
				// x が十分 x0 に収束すれば
			}
			while ((JMath.Abs(x - x0) > eps));
			
			return (float) x;
		}
		
		/// <summary>
		/// Bubble sort, ascending and in place. Each inner pass carries the smallest remaining
		/// value down to index i.
		/// </summary>
		public static void Sort(int[] list)
		{
			for (int i = 0; i < list.Length - 1; i++)
			{
				for (int j = list.Length-1; j > i; j--)
				{
					if (list[j - 1] > list[j])
					{
						int tmp = list[j];
						list[j] = list[j - 1];
						list[j - 1] = tmp;
					}
				}
			}
		}
		
		/// <summary>
		/// Sorts the rows of data in place, ascending by column target. When upOrDown is false, a
		/// new outer array is returned with the row references in reverse order, while data itself
		/// stays ascending.
		/// </summary>
		public static int[][] QSort(int[][] data, int target, bool upOrDown)
		{
			int[][] sortedData = null;
			
			QuickSort(data, 0, data.Length - 1, target);
			
			if (!upOrDown)
			{
				sortedData = new int[data.Length][];
				for (int i = 0; i < sortedData.Length; i++)
				{
					sortedData[i] = data[sortedData.Length - i - 1];
				}
			}
			else
			{
				sortedData = data;
			}
			
			return sortedData;
		}
		
		/// <summary>
		/// Finds the first row after i whose key differs from row i's and returns the index of the
		/// larger of the two keys. It returns -1 when every key in the range is equal, which means
		/// the range is already sorted. Because the pivot key is larger than some key, both
		/// partitions are non-empty and the recursion always shrinks.
		/// </summary>
		private static int Pivot(int[][] a, int i, int j, int target)
		{
			int k = i + 1;
			while (k <= j && a[i][target] == a[k][target])
				k++;
			if (k > j)
				return -1;
			return (int) ((a[i][target] >= a[k][target]) ? i : k);
		}
		
		/// <summary>
		/// Swaps whole row references so that keys below x end up on the left and keys of x or more
		/// on the right. It returns l, the first index of the right part.
		/// </summary>
		private static int Partition(int[][] a, int i, int j, int x, int target)
		{
			int l = i;
			int r = j;
			while (l <= r)
			{
				while (l <= j && a[l][target] < x)
					l++;
				while (r >= i && a[r][target] >= x)
					r--;
				if (l > r)
					break;
				int[] t = a[l];
				a[l] = a[r];
				a[r] = t;
				l++;
				r--;
			}
			return l;
		}
		
		private static void QuickSort(int[][] a, int i, int j, int target)
		{
			// A single-row range is already sorted.
			if (i == j)
				return ;
			int p = Pivot(a, i, j, target);
			if (p != -1)
			{
				int k = Partition(a, i, j, a[p][target], target);
				QuickSort(a, i, k - 1, target);
				QuickSort(a, k, j, target);
			}
		}
		
		public static float[] GetInscribedCircle(float ax, float ay, float bx, float by, float cx, float cy)
		{
			return GetInscribedCircle(ax, ay, bx, by, cx, cy, null);
		}
		
		/// <summary>
		/// The incentre is the vertex average weighted by the opposite side lengths: l1=|BC| for A,
		/// l2=|CA| for B and l3=|AB| for C. The radius is area divided by semiperimeter. A passed
		/// vout is reused and needs at least three elements. Example: A(0,0) B(4,0) C(0,3) give
		/// centre (1,1) and r=1.
		/// </summary>
		public static float[] GetInscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, float[] vout)
		{
			if (vout == null)
			{
				vout = new float[3];
			}
			float v1x = bx - ax;
			float v1y = by - ay;
			float v2x = cx - bx;
			float v2y = cy - by;
			
			float v3x = ax - cx;
			float v3y = ay - cy;
			
			// 辺の長さ
			float l1 = FastMath.Sqrt(v2x * v2x + v2y * v2y);
			float l2 = FastMath.Sqrt(v3x * v3x + v3y * v3y);
			float l3 = FastMath.Sqrt(v1x * v1x + v1y * v1y);
			
			float x = (l1 * ax + l2 * bx + l3 * cx) / (l1 + l2 + l3);
			float y = (l1 * ay + l2 * by + l3 * cy) / (l1 + l2 + l3);
			// 半周長
			float p = (l1 + l2 + l3) / 2;
			// 三角形の面積 / 半周長
			float r = GetTriangleArea(ax, ay, bx, by, cx, cy) / p;
			
			vout[0] = x;
			vout[1] = y;
			vout[2] = r;
			return vout;
		}
		
		public static float[] GetCircumscribedCircle(float ax, float ay, float bx, float by, float cx, float cy)
		{
			return GetCircumscribedCircle(ax, ay, bx, by, cx, cy, null);
		}
		
		/// <summary>
		/// Uses barycentric weights a²(b²+c²−a²) and so on. These sum to 16·area², which is why
		/// that is the divisor, and r = abc/(4·area). Collinear points give zero area and Infinity
		/// or NaN. Example: A(0,0) B(4,0) C(0,3) give (2,1.5) and r=2.5.
		/// </summary>
		public static float[] GetCircumscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, float[] vout)
		{
			if (vout == null)
			{
				vout = new float[3];
			}

			float v1x = bx - ax;
			float v1y = by - ay;
			float v2x = cx - bx;
			float v2y = cy - by;
			
			float v3x = ax - cx;
			float v3y = ay - cy;
			
			// 辺の長さ
			float l1 = FastMath.Sqrt(v2x * v2x + v2y * v2y);
			float l2 = FastMath.Sqrt(v3x * v3x + v3y * v3y);
			float l3 = FastMath.Sqrt(v1x * v1x + v1y * v1y);
			
			float s = GetTriangleArea(ax, ay, bx, by, cx, cy);
			
			float l1l1 = l1 * l1;
			float l2l2 = l2 * l2;
			float l3l3 = l3 * l3;
			
			float x = (l1l1 * (l2l2 + l3l3 - l1l1) * ax + l2l2 * (l3l3 + l1l1 - l2l2) * bx + l3l3 * (l1l1 + l2l2 - l3l3) * cx) / (16 * s * s);
			float y = (l1l1 * (l2l2 + l3l3 - l1l1) * ay + l2l2 * (l3l3 + l1l1 - l2l2) * by + l3l3 * (l1l1 + l2l2 - l3l3) * cy) / (16 * s * s);
			float r = l1 * l2 * l3 / (4 * s);
			
			vout[0] = x;
			vout[1] = y;
			vout[2] = r;
			return vout;
		}
		
		public static float[] GetEscribedCircle(float ax, float ay, float bx, float by, float cx, float cy)
		{
			return BririlinMath.GetEscribedCircle(ax, ay, bx, by, cx, cy, 0, null);
		}
		
		public static float[] GetEscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, float[] vout)
		{
			return BririlinMath.GetEscribedCircle(ax, ay, bx, by, cx, cy, 0, vout);
		}
		
		public static float[] GetEscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, int side)
		{
			return BririlinMath.GetEscribedCircle(ax, ay, bx, by, cx, cy, side, null);
		}
		
		//side a=0 b=1 c=2
		public static float[] GetEscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, int side, float[] vout)
		{
			// Negating one side length turns the incentre formula into an excentre formula, and
			// the radius becomes area/(semiperimeter − that side). Side 0 negates |AB|, side 1
			// |BC| and side 2 |CA|. Any other value negates nothing and returns the inscribed
			// circle. Example: A(0,0) B(4,0) C(0,3) with side 0 give (3,−3) and r=3.
			if (vout == null)
			{
				vout = new float[3];
			}
			float v1x = bx - ax;
			float v1y = by - ay;
			float v2x = cx - bx;
			float v2y = cy - by;
			
			float v3x = ax - cx;
			float v3y = ay - cy;
			
			// 辺の長さ
			float l1 = FastMath.Sqrt(v2x * v2x + v2y * v2y);
			float l2 = FastMath.Sqrt(v3x * v3x + v3y * v3y);
			float l3 = FastMath.Sqrt(v1x * v1x + v1y * v1y);
			
			float s = BririlinMath.GetTriangleArea(ax, ay, bx, by, cx, cy);
			
			if (side == 0)
			{
				l3 *= - 1;
			}
			if (side == 1)
			{
				l1 *= - 1;
			}
			if (side == 2)
			{
				l2 *= - 1;
			}
			
			float x = (l1 * ax + l2 * bx + l3 * cx) / (l1 + l2 + l3);
			float y = (l1 * ay + l2 * by + l3 * cy) / (l1 + l2 + l3);
			float r = 2 * s / (l3 + l1 + l2);
			
			vout[0] = x;
			vout[1] = y;
			vout[2] = r;
			return vout;
		}
		/// <summary> 三角形の面積を求める</summary>
		public static float GetTriangleArea(float ax, float ay, float bx, float by, float cx, float cy)
		{
			// Half the absolute cross product of AB and AC. It is 0 for collinear points.
			return 0.5f * JMath.Abs((bx - ax) * (cy - ay) - (cx - ax) * (by - ay));
		}
		
		/// <summary>
		/// Returns the sign of the determinant. Example: p(0,1) against the line (0,0)→(1,0) gives
		/// 1, a point on the other side gives −1, and a point on the line gives 0.
		/// </summary>
		public static int GetLineSide(float px, float py, float x1, float y1, float x2, float y2)
		{
			float s = px * (y1 - y2) + x1 * (y2 - py) + x2 * (py - y1);
			if (s > 0)
			{
				return 1;
			}
			else if (s < 0)
			{
				return - 1;
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// When the raw gap is over 180, angle1 is shifted once by 360 toward angle2. Example: 350
		/// and 10 give 20. Inputs more than one turn apart are not reduced further.
		/// </summary>
		public static float GetDifferenceAngle(float angle1, float angle2)
		{
			float di = JMath.Abs(angle2 - angle1);
			// 2方向で短い方を返す
			if (di > 180)
			{
				if (angle2 < angle1)
				{
					angle1 -= 360;
				}
				else
				{
					angle1 += 360;
				}
				di = JMath.Abs(angle2 - angle1);
			}
			return di;
		}
		
		/// <summary>
		/// Cross product of (p2−p1) and (p3−p1), normalised, so swapping p2 and p3 flips the
		/// normal. A new vector is returned on each call.
		/// </summary>
		public static Vector3D GetNormalVector(Vector3D p1, Vector3D p2, Vector3D p3)
		{
			Vector3D a, b;
			a = getNormalVector_tmp[0];
			b = getNormalVector_tmp[1];
			a.Set(p2.GetX() - p1.GetX(), p2.GetY() - p1.GetY(), p2.GetZ() - p1.GetZ());
			b.Set(p3.GetX() - p1.GetX(), p3.GetY() - p1.GetY(), p3.GetZ() - p1.GetZ());
			
			Vector3D c = new Vector3D();
			c.Cross(a, b);
			c.Normalize();
			return c;
		}
		
		
		
		
		/// <summary>
		/// Rotates the direction (dx,dy) to (dy,−dx) and normalises it, unless its length is zero.
		/// Example: (0,0)→(1,0) gives (0,−1).
		/// </summary>
		public static float[] GetNormalVector2D(float x1, float y1, float x2, float y2)
		{
			float x = y2 - y1;
			float y = - (x2 - x1);
			if (x * x + y * y != 0)
			{
				float l = FastMath.Sqrt(x * x + y * y);
				x = x / l;
				y = y / l;
			}
			getNormalVector2D_tmp[0] = x;
			getNormalVector2D_tmp[1] = y;
			return getNormalVector2D_tmp;
		}
		
		
		// sin2θ :　ｇ/2v^2	
		// Where :
		// g = gravity distance/s*s
		// speed m/s
		public static float GetArrivalAngle(float speed, float gravity, float distance)
		{
			float sin2;
			// Rearranges range = v²·sin2θ/g. Targets beyond reach give sin2 > 1 and return NaN.
			// Asin returns the principal value, so this is the lower of the two possible angles.
			// Example: speed 10, gravity 10, distance 5 give sin2 = 0.5.
			sin2 = (distance * gravity) / (speed * speed);
			if (sin2 > 1)
			{
				return float.NaN;
			}
			return FastMath.Asin(sin2) / 2;
		}
		
		//s=2sinθcosθ	
		//v^2	
		//ｇ
		public static float GetArrivalDistance(float speed, float gravity, float angle)
		{
			float x, y;
			x = FastMath.Cos(angle) * speed;
			y = FastMath.Sin(angle) * speed;
			// 2·(v·cosθ)(v·sinθ)/g equals v²·sin2θ/g. Example: speed 10 and gravity 10 at 45
			// degrees give 10.
			return (2 * (x * y) / gravity);
		}
		
		
		public static float GetArrivalSpeed(float gravity, float angle, float distance)
		{
			// Solves the same range formula for speed. An angle whose sin2θ is 0 divides by zero
			// here.
			return (FastMath.Sqrt(distance / (FastMath.Sin(2 * angle) / gravity)));
		} 
		
	}
}
