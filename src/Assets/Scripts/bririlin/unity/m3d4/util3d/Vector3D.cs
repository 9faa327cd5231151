/*
 * A mutable three-component float vector. Add, Cross, Normalize and the setters change its fields
 * in place, while the operators build a new Vector3D and leave their operands unchanged. Serialize
 * writes x, y, z in that order through StreamUtil, and Deserialize reads them back in the same
 * order, so the two must change together.
 */
using java.lang;
using java.io;
using bririlin.unity.util;


namespace bririlin.unity.m3d4.util3d
{
	/**
	 * 3次元Vectorオブジェクト Float地獄
	 */
	public class Vector3D : ISerializable
	{
		/// <summary>
		/// The fields are public so that Transform.TransVector can pass them by ref and transform a
		/// vector in place.
		/// </summary>
		public float x_;
		public float y_;
		public float z_;

		public Vector3D()
		{
			x_ = y_ = z_ = 0f;
		}

		public Vector3D(float x, float y, float z)
		{
			this.Set(x, y, z);
		}

		public Vector3D(Vector3D v)
		{
			this.Set(v);
		}

		/**
		 * 座標による加算
		 *
		 * @param x x座標
		 * @param y y座標
		 * @param z z座標
		 */
		public void Add(float x, float y, float z)
		{
			x_ += x;
			y_ += y;
			z_ += z;
		}

		/** 加算 */
		public void Add(Vector3D v)
		{
			Add(v.x_, v.y_, v.z_);
		}

		/** 外積演算 */
		public void Cross(Vector3D v)
		{
			// Passing this as u is fine because Cross computes all three components as arguments
			// to Set before any field is overwritten.
			Cross(this, v);
		}

		/** 外積演算 */
		public void Cross(Vector3D u, Vector3D v)
		{
			// For example, u=(1,0,0) and v=(0,1,0) give (0, 0, 1).
			this.Set(u.y_ * v.z_ - u.z_ * v.y_, u.z_ * v.x_ - u.x_ * v.z_,
					u.x_ * v.y_ - u.y_ * v.x_);
		}

		/** 内積演算 */
		public float Dot(Vector3D v)
		{
			return x_ * v.x_ + y_ * v.y_ + z_ * v.z_;
		}
		
		/** 内積演算(v1, v2)*/
		public static float Dot(Vector3D v1, Vector3D v2)
		{
			return v1.x_ * v2.x_ + v1.y_ * v2.y_ + v1.z_ * v2.z_;
		}

		/** X値の取得 */
		public float GetX()
		{
			return x_;
		}

		/** Y値の取得 */
		public float GetY()
		{
			return y_;
		}

		/** Z値の取得 */
		public float GetZ()
		{
			return z_;
		}

		/** 正規化 */
		public void Normalize()
		{
			// A zero vector throws instead of dividing by zero. Example: (3,0,4) has d=5 and
			// becomes (0.6, 0, 0.8).
			if(x_ == 0 && y_ == 0 && z_ == 0)
			{
				throw new System.ArithmeticException();
			}
			float d = FastMath.Sqrt(x_ * x_ + y_ * y_ + z_ * z_);
			// d can still be 0 when the squares underflow. For example, (1e-30, 0, 0) squares to 0
			// in float, so the vector is left unchanged.
			if (d == 0)
			{
				return;
			}
			x_ = x_ / d;
			y_ = y_ / d;
			z_ = z_ / d;
		}


		/** 座標の設定 */
		public void Set(float x, float y, float z)
		{
			x_ = x;
			y_ = y;
			z_ = z;
		}

		/** 各値を設定 */
		public void Set(Vector3D v)
		{
			this.Set(v.x_, v.y_, v.z_);
		}

		/** X値の設定 */
		public void SetX(float x)
		{
			x_ = x;
		}

		/** Y値の設定 */
		public void SetY(float y)
		{
			y_ = y;
		}

		/** Z値の設定 */
		public void SetZ(float z)
		{
			z_ = z;
		}

		/** 保存 */
		public void Serialize(OutputStream stream)
		{
			StreamUtil.WriteFloat(stream, x_);
			StreamUtil.WriteFloat(stream, y_);
			StreamUtil.WriteFloat(stream, z_);
		}
		
		/** 読み込み */ 
		public void Deserialize(InputStream stream)
		{
			x_ = StreamUtil.ReadFloat(stream);
			y_ = StreamUtil.ReadFloat(stream);
			z_ = StreamUtil.ReadFloat(stream);
		}

		// 演算子 /////////////////////////////////////////////////////////

		/** 加算 */
		public static Vector3D operator +(Vector3D z, Vector3D w)
		{
			return new Vector3D(z.x_ + w.x_, z.y_ + w.y_, z.z_ + w.z_);
		}

		/** 減算 */
		public static Vector3D operator -(Vector3D z, Vector3D w)
		{
			return new Vector3D(z.x_ - w.x_, z.y_ - w.y_, z.z_ - w.z_);
		}

		/** 乗算 */
		public static Vector3D operator *(Vector3D z, float w)
		{
			return new Vector3D(z.x_ * w, z.y_ * w, z.z_ * w);
		}

		/** 除算 */
		public static Vector3D operator /(Vector3D z, float w)
		{
			// Dividing by 0 follows float rules and yields infinities or NaN rather than an
			// exception.
			return new Vector3D(z.x_ / w, z.y_ / w, z.z_ / w);
		}
	}

}
