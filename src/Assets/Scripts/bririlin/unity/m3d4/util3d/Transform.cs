using java.lang;


namespace bririlin.unity.m3d4.util3d
{
	/**
	 * 4X4の変換行列オブジェクト Float地獄
	 */
	public class Transform
	{
		/** 内部データ */
		private float[] mtx_ = new float[16];

		/**
		 * このクラスの新しいインスタンスを初期化します。
		 */
		public Transform()
		{
			SetIdentity();
		}

		public Transform(Transform transform)
		{
			this.Set(transform);
		}

		/** 単位行列 */
		private static readonly float[] identityMatrix_ = {
			1, 0, 0, 0,
			0, 1, 0, 0,
			0, 0, 1, 0,
			0, 0, 0, 1,
		};

		/**
		 * 内部データを得る
		 *
		 * @param matrix 格納先の配列
		 */
		public void Get(float[] matrix)
		{
			// Copies matrix.Length elements, so a shorter array receives the leading elements.
			JSystem.Arraycopy(this.mtx_, 0, matrix, 0, matrix.Length);
		}

		/**
		 * 内部データの指定したインデックスの値を得る
		 *
		 * @param index インデックス
		 */
		public float Get(int index)
		{
			return this.mtx_[index];
		}

		public void Invert()
		{
		}

		/**
		 * LookAt行列を作成
		 * @param position 視点位置
		 * @param look 注視点
		 * @param up カメラの上向き
		 */
		public void LookAt(Vector3D position, Vector3D look, Vector3D up)
		{
			// 上方向と視線を正規化しておく。
			// 後で外積とるときに正規化かかるけど、念のため。
			Vector3D v = new Vector3D(
					look.GetX() - position.GetX(), look.GetY() - position.GetY(),
					look.GetZ() - position.GetZ()
					);
			// Normalizing throws ArithmeticException if look equals position or up is all zero; up
			// is normalized in place, so the caller's vector changes.
			v.Normalize();
			up.Normalize();

			// 視線方向ベクトルと上方向ベクトルの外積で、視線からみた横をだす。
			Vector3D s = new Vector3D();
			s.Cross(v, up);

			// sが横方向になるので、その横方向ともとの視線方向の外積が改めて上方向になる。
			Vector3D u = new Vector3D();
			u.Cross(s, v);

			// 求めた軸を行列に設定して回転させる。
			mtx_[0] = s.GetX();
			mtx_[1] = s.GetY();
			mtx_[2] = s.GetZ();
			mtx_[3] = 0.0f;

			// The second row holds the negated up axis.
			mtx_[4] = -u.GetX();
			mtx_[5] = -u.GetY();
			mtx_[6] = -u.GetZ();
			mtx_[7] = 0.0f;

			mtx_[8] = v.GetX();
			mtx_[9] = v.GetY();
			mtx_[10] = v.GetZ();
			mtx_[11] = 0.0f;

			mtx_[12] = 0.0f;
			mtx_[13] = 0.0f;
			mtx_[14] = 0.0f;
			mtx_[15] = 1.0f;

			// 最後に視点の場所に移動する。
			Translate(-position.GetX(), -position.GetY(), -position.GetZ());
		}

		/**
		 * 変換行列を再計算する
		 *
		 * @param transform 掛けるTransform
		 * @exception NullPointerException transformがnullの場合
		 */
		public void Multiply(Transform transform)
		{
			if (transform == null)
			{
				throw new System.NullReferenceException();
			}
			// The result goes into a separate array, so transform may be this object itself;
			// M.Multiply(M) squares M.
			float[] newMatrix = new float[16];

			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					newMatrix[i * 4 + j] = 0;
					for (int k = 0; k < 4; ++k)
					{
						// this = this × transform. With TransVector's column-vector convention,
						// the matrix passed in acts on points first.
						newMatrix[i * 4 + j] += this.mtx_[i * 4 + k]
								* transform.mtx_[k * 4 + j];
					}
				}
			}
			Set(newMatrix);
		}

		/**
		 * 指定した回転軸と角度を使って回転させる
		 *
		 * @param x 回転軸:X
		 * @param y 回転軸:Y
		 * @param z 回転軸:Z
		 * @param angle 回転角
		 */
		public void Rotate(float x, float y, float z, float angle)
		{
			if (_checkArgumentException(x, y, z) || _checkArgumentException(angle) || (angle != 0.0f && x == 0 && y == 0 && z == 0))
			{
				throw new System.ArgumentException();
			}
			Vector3D v = new Vector3D(x, y, z);
			v.Normalize();
			x = v.GetX();
			y = v.GetY();
			z = v.GetZ();
			// angle is in degrees.
			float s = FastMath.Sin(angle);
			float c = FastMath.Cos(angle);

			Transform o = new Transform();
			// Axis-angle rotation matrix in row-major layout. Example: axis (0,0,1) and 90 degrees
			// map (1,0,0) to (0,1,0).
			o.Set(new float[] {
					x * x * (1 - c) + c, x * y * (1 - c) - z * s,
					x * z * (1 - c) + y * s, 0,

					y * x * (1 - c) + z * s, y * y * (1 - c) + c,
					y * z * (1 - c) - x * s, 0,

					x * z * (1 - c) - y * s, y * z * (1 - c) + x * s,
					z * z * (1 - c) + c, 0,

					0, 0, 0, 1
			});
			// Post-multiplied, so this rotation applies to points before any earlier operations.
			Multiply(o);
		}
		
		/**
		 * 指定した回転軸と角度を使って回転させる
		 * @param v 回転行列
		 * @param angle 回転角
		 */
		public void Rotate(Vector3D v, float angle)
		{
			Rotate(v.GetX(), v.GetY(), v.GetZ(), angle);
		}

		public void RotateQuat(float x, float y, float z, float w)
		{
		}
		
		public void RotateQuat(Vector3D v, float w)
		{
		}
		
		/**
		 * 拡大縮小行列作成
		 * 
		 * @param x 拡大率:X
		 * @param y 拡大率:Y
		 * @param z 拡大率:Z
		 */
		public void Scale(float x, float y, float z)
		{
			if (_checkArgumentException(x, y, z))
			{
				throw new System.ArgumentException();
			}
			Transform o = new Transform();
			o.Set(new float[] {
					x, 0, 0, 0,
					0, y, 0, 0,
					0, 0, z, 0,
					0, 0, 0, 1
			});
			Multiply(o);
		}

		/**
		 * 拡大縮小行列作成
		 * @param v 拡大率
		 */
		public void Scale(Vector3D v)
		{
			Scale(v.GetX(), v.GetY(), v.GetZ());
		}

		/**
		 * 内部データを設定する
		 *
		 * @param matrix 格納元の配列
		 */
		public void Set(float[] matrix)
		{
			// Copies matrix.Length elements starting at index 0.
			JSystem.Arraycopy(matrix, 0, this.mtx_, 0, matrix.Length);
		}

		/**
		 * 内部データの指定したインデックスに値を設定
		 *
		 * @param index インデックス
		 * @param value 値
		 */
		public void Set(int index, float value)
		{
			this.mtx_[index] = value;
		}

		/**
		 * 指定された行列を設定
		 *
		 * @param transform 設定元のTransform
		 */
		public void Set(Transform transform)
		{
			JSystem.Arraycopy(transform.mtx_, 0, this.mtx_, 0, this.mtx_.Length);
		}

		/** 行列の内容を単位行列にする */
		public void SetIdentity()
		{
			JSystem.Arraycopy(Transform.identityMatrix_, 0, this.mtx_, 0,
					Transform.identityMatrix_.Length);
		}

		/** 平行移動行列作成
		 * @param x 平行移動の距離:X
		 * @param y 平行移動の距離:Y
		 * @param z 平行移動の距離:Z
		 */
		public void Translate(float x, float y, float z)
		{
			if (_checkArgumentException(x, y, z))
			{
				throw new System.ArgumentException();
			}
			Transform o = new Transform();
			// Translation goes in elements 3, 7 and 11, which TransVector adds as offsets.
			o.Set(new float[] {
					1, 0, 0, x,
					0, 1, 0, y,
					0, 0, 1, z,
					0, 0, 0, 1
			});
			Multiply(o);
		}

		/** 平行移動行列作成
		 * @param v 平行移動の距離
		 */
		public void Translate(Vector3D v)
		{
			Translate(v.GetX(), v.GetY(), v.GetZ());
		}

		/** 行列を転置する */
		public void Transpose()
		{
			// A temporary array is used so no element is overwritten before it is read.
			float[] tmpMatrix = new float[16];
			tmpMatrix[0] = mtx_[0];
			tmpMatrix[1] = mtx_[4];
			tmpMatrix[2] = mtx_[8];
			tmpMatrix[3] = mtx_[12];

			tmpMatrix[4] = mtx_[1];
			tmpMatrix[5] = mtx_[5];
			tmpMatrix[6] = mtx_[9];
			tmpMatrix[7] = mtx_[13];

			tmpMatrix[8] = mtx_[2];
			tmpMatrix[9] = mtx_[6];
			tmpMatrix[10] = mtx_[10];
			tmpMatrix[11] = mtx_[14];

			tmpMatrix[12] = mtx_[3];
			tmpMatrix[13] = mtx_[7];
			tmpMatrix[14] = mtx_[11];
			tmpMatrix[15] = mtx_[15];
			Set(tmpMatrix);
		}

		/**
		 * Vectorに座標変換を適用
		 * @param v 座標
		 * @param result 結果
		 * @exception NullPointerException vまたはresultがnullの場合
		 */
		public void TransVector(Vector3D v, Vector3D result)
		{
			if (v == null || result == null)
			{
				throw new System.NullReferenceException();
			}
			// v is copied into result first, so v and result may be the same object.
			result.Set(v);
			TransVector(ref result.x_, ref result.y_, ref result.z_);
		}
		
		/**
		 * 行列と乗算
		 * @param x x座標
		 * @param y y座標
		 * @param z z座標
		 */
		public void TransVector(ref float x, ref float y, ref float z)
		{
			// The originals are kept because x is overwritten before y and z are computed. Row 3
			// is never used, so w is taken as 1 and there is no divide.
			float a = x;
			float b = y;
			float c = z;

			x = mtx_[0] * a + mtx_[1] * b + mtx_[2] * c + mtx_[3];
			y = mtx_[4] * a + mtx_[5] * b + mtx_[6] * c + mtx_[7];
			z = mtx_[8] * a + mtx_[9] * b + mtx_[10] * c + mtx_[11];
		}
		
		public void TransVectorXY(ref float x, ref float y)
		{
			float a = x;
			float b = y;

			// z is taken as 0.
			x = mtx_[0] * a + mtx_[1] * b + mtx_[3];
			y = mtx_[4] * a + mtx_[5] * b + mtx_[7];
		}

		public void TransVectorXZ(ref float x, ref float z)
		{
			float a = x;
			float b = z;

			// y is taken as 0.
			x = mtx_[0] * a + mtx_[2] * b + mtx_[3];
			z = mtx_[8] * a + mtx_[10] * b + mtx_[11];
		}

		/**
		 * 引数チェック用
		 *
		 * @param x パラメータ:X
		 * @param y パラメータ:Y
		 * @param z パラメータ:Z
		 * @return 引数エラーの場合はtrue
		 */
		private static bool _checkArgumentException(float x, float y, float z)
		{
			return _checkArgumentException(x) || _checkArgumentException(y) || _checkArgumentException(z);
		}

		/**
		 * 引数チェック用
		 *
		 * @param v パラメータ
		 * @return 引数エラーの場合はtrue
		 */
		private static bool _checkArgumentException(float v)
		{
			// True for NaN or either infinity; finite values pass.
			return float.IsNaN(v) || v == float.PositiveInfinity || v == float.NegativeInfinity;
		}
	}

}
