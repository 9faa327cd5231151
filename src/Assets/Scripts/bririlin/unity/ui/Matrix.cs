/*
 * Holds a 2D affine transform as a 3x3 float matrix in row-major order, with points as row
 * vectors, so a point maps to (m0*x + m3*y + m6, m1*x + m4*y + m7). Post operations multiply on
 * the right, so the new step acts after the existing transform. Pre operations multiply on the
 * left, so the new step acts first. Set operations reset to identity and then post-apply. The
 * static helpers build a new instance, while the Temporary helpers reuse one shared instance each,
 * and every mutator returns this for chaining.
 */
using System;
using java.lang;
using bririlin.unity.m3d4.util3d;

namespace bririlin.unity.ui
{
	public class Matrix
	{
		/// <summary>
		/// The current transform as nine row-major values; elements 6 and 7 hold the translation.
		/// </summary>
		private float[] mtx_ = new float[9];

		/// <summary>
		/// Scratch product for the concat methods, so mtx_ is not overwritten while it is still
		/// being read, even when a matrix is concatenated with its own array.
		/// </summary>
		private float[] mul_ = new float[9];

		/// <summary>
		/// Scratch rotation block that the rotate methods fill before concatenating it.
		/// </summary>
		private float[] set_ = new float[9];

		public Matrix()
		{
			this.Reset();
		}

		public Matrix(Matrix transform)
		{
			this.Set(transform);
		}


		private static readonly float[] identityMatrix_ =
		{
			1f, 0f, 0f,
			0f, 1f, 0f,
			0f, 0f, 1f,
		};

		public Matrix Reset()
		{
			JSystem.Arraycopy(identityMatrix_, 0, mtx_, 0, identityMatrix_.Length);
			return this;
		}

		/// <summary>
		/// Passes the given array's length as the count, so a shorter array replaces only the
		/// leading row-major values.
		/// </summary>
		public Matrix SetValues(float[] matrix)
		{
			JSystem.Arraycopy(matrix, 0, mtx_, 0, matrix.Length);
			return this;
		}

		public Matrix Set(Matrix transform)
		{
			JSystem.Arraycopy(transform.mtx_, 0, mtx_, 0, mtx_.Length);
			return this;
		}

		/// <summary>
		/// Likewise fills only as many values as the caller's array holds.
		/// </summary>
		public void GetValues(float[] matrix)
		{
			JSystem.Arraycopy(mtx_, 0, matrix, 0, matrix.Length);
		}

		/// <summary>
		/// Compares exactly with no tolerance, so a value from trigonometry that is merely close to
		/// 1 or 0 makes this false.
		/// </summary>
		public bool IsIdentity()
		{
			for(int ii=0; ii < identityMatrix_.Length; ii++)
			{
				if(identityMatrix_[ii] != mtx_[ii])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Element (i,j) is row i of the current matrix dotted with column j of the argument,
		/// giving mtx_ × transform, so the argument applies after the current transform.
		/// </summary>
		public Matrix PostConcat(float[] transform)
		{
			if(transform==null)
			{
				throw new NullReferenceException();
			}
			for(int ii=0; ii < mul_.Length; ii++)
			{
				mul_[ii] = 0f;
			}
			for(int ii=0; ii < 3; ii++)
			{
				for(int jj=0; jj < 3; jj++)
				{
					mul_[ii*3+jj] = 0f;
					for(int kk=0; kk < 3; kk++)
					{
						mul_[ii*3+jj] += mtx_[ii*3+kk] * transform[kk*3+jj];
					}
				}
			}
			this.SetValues(mul_);
			return this;
		}

		/// <summary>
		/// Computes transform × mtx_, so the argument applies to points before the current
		/// transform.
		/// </summary>
		public Matrix PreConcat(float[] transform)
		{
			if(transform==null)
			{
				throw new NullReferenceException();
			}
			for(int ii=0; ii < mul_.Length; ii++)
			{
				mul_[ii] = 0f;
			}
			for(int ii=0; ii < 3; ii++)
			{
				for(int jj=0; jj < 3; jj++)
				{
					mul_[ii*3+jj] = 0f;
					for(int kk=0; kk < 3; kk++)
					{
						mul_[ii*3+jj] += transform[ii*3+kk] * mtx_[kk*3+jj];
					}
				}
			}
			this.SetValues(mul_);
			return this;
		}

		/// <summary>
		/// Leaves this equal to a × b: a is applied first, then b.
		/// </summary>
		public Matrix SetConcat(float[] a, float[] b)
		{
			JSystem.Arraycopy(a, 0, mtx_, 0, a.Length);
			this.PostConcat(b);
			return this;
		}

		public Matrix PostConcat(Matrix transform)
		{
			this.PostConcat(transform.mtx_);
			return this;
		}

		public Matrix PreConcat(Matrix transform)
		{
			this.PreConcat(transform.mtx_);
			return this;
		}

		public Matrix SetConcat(Matrix a, Matrix b)
		{
			this.SetConcat(a.mtx_, b.mtx_);
			return this;
		}

		/// <summary>
		/// Moves the pivot to the origin, rotates, and moves it back, all appended after the
		/// current transform. For an angle with sine 1 and cosine 0, (1,0) maps to (0,1). A NaN
		/// angle throws before anything changes.
		/// </summary>
		public Matrix PostRotate(float angle, float px=0.0f, float py=0.0f)
		{
			if(Single.IsNaN(angle))
			{
				throw new ArgumentException();
			}
			if(px != 0.0f || py != 0.0f)
			{
				this.PostTranslate(-px, -py);
			}
			float sin = FastMath.Sin(angle);
			float cos = FastMath.Cos(angle);
			set_[0] = cos;
			set_[1] = sin;
			set_[2] = 0;
			set_[3] = -sin;
			set_[4] = cos;
			set_[5] = 0;
			set_[6] = 0;
			set_[7] = 0;
			set_[8] = 1;
			this.PostConcat(set_);
			if(px != 0.0f || py != 0.0f)
			{
				this.PostTranslate(px, py);
			}
			return this;
		}

		/// <summary>
		/// The pivot steps run in reverse order because each call lands on the left, and the last
		/// call made is applied to a point first.
		/// </summary>
		public Matrix PreRotate(float angle, float px=0.0f, float py=0.0f)
		{
			if(Single.IsNaN(angle))
			{
				throw new ArgumentException();
			}
			if(px != 0.0f || py != 0.0f)
			{
				this.PreTranslate(px, py);
			}
			float sin = FastMath.Sin(angle);
			float cos = FastMath.Cos(angle);
			set_[0] = cos;
			set_[1] = sin;
			set_[2] = 0;
			set_[3] = -sin;
			set_[4] = cos;
			set_[5] = 0;
			set_[6] = 0;
			set_[7] = 0;
			set_[8] = 1;
			this.PreConcat(set_);
			if(px != 0.0f || py != 0.0f)
			{
				this.PreTranslate(-px, -py);
			}
			return this;
		}

		public Matrix SetRotate(float angle, float px=0.0f, float py=0.0f)
		{
			this.Reset();
			this.PostRotate(angle, px, py);
			return this;
		}

		public static Matrix Rotate(float angle, float px=0.0f, float py=0.0f)
		{
			Matrix ret = new Matrix();
			ret.SetRotate(angle, px, py);
			return ret;
		}


		private static Matrix RotateTempMatrix_ = new Matrix();

		/// <summary>
		/// Returns a shared instance that the next call overwrites, so use the result at once and
		/// never keep it; the other Temporary helpers work the same way.
		/// </summary>
		public static Matrix RotateTemporary(float angle, float px=0.0f, float py=0.0f)
		{
			return RotateTempMatrix_.SetRotate(angle, px, py);
		}

		/// <summary>
		/// Multiplies columns 0 and 1 by x and y. SetScale(2,3,10,0) gives m6 -20 after the first
		/// translate and -10 after moving back, so x 10 stays 10 and x 11 becomes 12.
		/// </summary>
		public Matrix PostScale(float x, float y, float px=0.0f, float py=0.0f)
		{
			if(Single.IsNaN(x) || Single.IsNaN(y))
			{
				throw new ArgumentException();
			}
			if(px != 0.0f || py != 0.0f)
			{
				this.PostTranslate(-px, -py);
			}
			mtx_[0] *= x;
			mtx_[1] *= y;
			mtx_[3] *= x;
			mtx_[4] *= y;
			mtx_[6] *= x;
			mtx_[7] *= y;
			if(px != 0.0f || py != 0.0f)
			{
				this.PostTranslate(px, py);
			}
			return this;
		}

		/// <summary>
		/// Multiplies rows 0 and 1 instead, scaling the input point before the existing transform.
		/// </summary>
		public Matrix PreScale(float x, float y, float px=0.0f, float py=0.0f)
		{
			if(Single.IsNaN(x) || Single.IsNaN(y))
			{
				throw new ArgumentException();
			}
			if(px != 0.0f || py != 0.0f)
			{
				this.PreTranslate(px, py);
			}
			mtx_[0] *= x;
			mtx_[1] *= x;
			mtx_[2] *= x;
			mtx_[3] *= y;
			mtx_[4] *= y;
			mtx_[5] *= y;
			if(px != 0.0f || py != 0.0f)
			{
				this.PreTranslate(-px, -py);
			}
			return this;
		}

		public Matrix SetScale(float x, float y, float px=0.0f, float py=0.0f)
		{
			this.Reset();
			this.PostScale(x, y, px, py);
			return this;
		}

		public static Matrix Scale(float x, float y, float px=0.0f, float py=0.0f)
		{
			Matrix ret = new Matrix();
			ret.SetScale(x, y, px, py);
			return ret;
		}

		private static Matrix ScaleTemporaryMatrix_ = new Matrix();

		public static Matrix ScaleTemporary(float x, float y, float px=0.0f, float py=0.0f)
		{
			return ScaleTemporaryMatrix_.SetScale(x, y, px, py);
		}

		/// <summary>
		/// Adds each row's third element times x or y. From identity, SetTranslate(5,3) sets m6 to
		/// 5 and m7 to 3, so (2,1) maps to (7,4).
		/// </summary>
		public Matrix PostTranslate(float x, float y)
		{
			if(Single.IsNaN(x) || Single.IsNaN(y))
			{
				throw new ArgumentException();
			}
			mtx_[0] += mtx_[2] * x;
			mtx_[1] += mtx_[2] * y;
			mtx_[3] += mtx_[5] * x;
			mtx_[4] += mtx_[5] * y;
			mtx_[6] += mtx_[8] * x;
			mtx_[7] += mtx_[8] * y;
			return this;
		}

		/// <summary>
		/// Left-multiplying by a translation adds x times row 0 plus y times row 1 into row 2.
		/// </summary>
		public Matrix PreTranslate(float x, float y)
		{
			if(Single.IsNaN(x) || Single.IsNaN(y))
			{
				throw new ArgumentException();
			}
			mtx_[6] += mtx_[0] * x + mtx_[3] * y;
			mtx_[7] += mtx_[1] * x + mtx_[4] * y;
			mtx_[8] += mtx_[2] * x + mtx_[5] * y;
			return this;
		}

		public Matrix SetTranslate(float x, float y)
		{
			this.Reset();
			this.PostTranslate(x, y);
			return this;
		}

		public static Matrix Translate(float x, float y)
		{
			Matrix ret = new Matrix();
			ret.SetTranslate(x, y);
			return ret;
		}

		private static Matrix TranslateTempMatrix_ = new Matrix();

		public static Matrix TranslateTemporary(float x, float y)
		{
			return TranslateTempMatrix_.SetTranslate(x, y);
		}

		/// <summary>
		/// Copies the inputs first so y is computed from the original x, not the updated one.
		/// </summary>
		public void MapPoints(ref float x, ref float y)
		{
			float px = x;
			float py = y;
			x = mtx_[0] * px + mtx_[3] * py + mtx_[6];
			y = mtx_[1] * px + mtx_[4] * py + mtx_[7];
		}

		public void MapPoints(float[] pts)
		{
			this.MapPoints(pts, pts);
		}

		/// <summary>
		/// Takes src as x,y pairs, so it needs an even length, and dst needs to be at least as
		/// long. Each pair is read before it is written, so src and dst may be the same array.
		/// </summary>
		public void MapPoints(float[] src, float[] dst)
		{
			for(int ii=0; ii < src.Length; ii+=2)
			{
				float px = src[ii];
				float py = src[ii+1];
				dst[ii] = mtx_[0] * px + mtx_[3] * py + mtx_[6];
				dst[ii+1] = mtx_[1] * px + mtx_[4] * py + mtx_[7];
			}
		}

		/// <summary>
		/// Compares all nine values exactly; anything that is not a Matrix falls back to the base
		/// comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(object.ReferenceEquals(obj, null) == false && obj is Matrix)
			{
				Matrix m = (Matrix)obj;
				for(int ii=0; ii < mtx_.Length; ii++)
				{
					if(mtx_[ii] != m.mtx_[ii])
					{
						return false;
					}
				}
				return true;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
