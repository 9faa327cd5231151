/*
 * Turns position, scale, rotation, a local offset and a protected image offset and scale into a
 * 2x3 affine matrix in integer fixed point, where 4096 stands for 1.0. Sin and cos of the last
 * rotation are cached in static fields shared by all instances, so alternating between rotations
 * recomputes them on each call. GetTransform returns the instance's own array and GetPoint returns
 * one static array, so each call overwrites what the previous call returned.
 */
using System;
using java.lang;
using bririlin.unity.m3d4.util3d;

namespace bririlin.unity.ui
{
	public class ImageTransform
	{
		/// <summary>
		/// NaN compares unequal to every float, so the first GetTransform always fills cacheSin and
		/// cacheCos.
		/// </summary>
		private static float cacheRotate = Single.NaN;

		private static int[] getPoint_result = new int[2];

		private static ImageTransform getPoint_transform = new ImageTransform();

		private static float cacheSin, cacheCos;

		public int x, y;
		public float scaleX, scaleY;
		public float rotate;
		public int localX, localY;

		protected int imageTransX_, imageTransY_;
		protected float imageScaleX_, imageScaleY_;

		/// <summary>
		/// Layout: [0], [1], [3] and [4] hold the rotate-scale part, and [2] and [5] hold the x and
		/// y translation, all times 4096.
		/// </summary>
		protected int[] transform = new int[6];

		public ImageTransform()
		{
			Init();
			return;
		}

		public void Init()
		{
			x = y = 0;
			scaleX = scaleY = 1.0f;
			rotate = 0;
			localX = localY = 0;
			imageTransX_ = imageTransY_ = 0;
			imageScaleX_ = imageScaleY_ = 1.0f;
			return;
		}

		/// <summary>
		/// Copies values only; each instance keeps its own transform array.
		/// </summary>
		public void Copy(ImageTransform from)
		{
			x = from.x;
			y = from.y;
			scaleX = from.scaleX;
			scaleY = from.scaleY;
			rotate = from.rotate;
			localX = from.localX;
			localY = from.localY;
			imageTransX_ = from.imageTransX_;
			imageTransY_ = from.imageTransY_;
			imageScaleX_ = from.imageScaleX_;
			imageScaleY_ = from.imageScaleY_;
		}

		public void Set(int x, int y, float scaleX, float scaleY, float rotate)
		{
			// The public overloads reset the image offset to 0 and the image scale to 1.
			Set(x, y, scaleX, scaleY, rotate, 0, 0, 0, 0, 1.0f, 1.0f);
		}

		public void Set(int x, int y, float scaleX, float scaleY, float rotate, int localX, int localY)
		{
			Set(x, y, scaleX, scaleY, rotate, localX, localY, 0, 0, 1.0f, 1.0f);
		}

		protected void Set(int x, int y, float scaleX, float scaleY, float rotate, int localX, int localY, int imageTransX, int imageTransY, float imageScaleX, float imageScaleY)
		{
			this.x = x;
			this.y = y;
			this.scaleX = scaleX;
			this.scaleY = scaleY;
			this.rotate = rotate;
			this.localX = localX;
			this.localY = localY;
			imageTransX_ = imageTransX;
			imageTransY_ = imageTransY;
			imageScaleX_ = imageScaleX;
			imageScaleY_ = imageScaleY;
		}

		public void SetPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public void SetScale(float scale)
		{
			scaleX = scale;
			scaleY = scale;
		}

		public void SetScale(float sx, float sy)
		{
			scaleX = sx;
			scaleY = sy;
		}

		public void SetRotate(float angle)
		{
			rotate = angle;
		}

		public void SetLocalOffset(int x, int y)
		{
			localX = x;
			localY = y;
		}

		public int[] GetTransform()
		{
			return this.GetTransform(false);
		}

		protected int[] GetTransform(bool translate)
		{
			if(cacheRotate != rotate)
			{
				cacheRotate = rotate;
				cacheSin = FastMath.Sin(cacheRotate);
				cacheCos = FastMath.Cos(cacheRotate);
			}
			float sin = cacheSin;
			float cos = cacheCos;
			int[] transform = this.transform;
			// With translate true, only [2] and [5] are refreshed; the other entries keep whatever
			// an earlier call wrote.
			if(translate == false)
			{
				transform[0] = (int)(cos * scaleX * imageScaleX_ * 4096f);
				transform[1] = (int)(-sin * scaleY * imageScaleY_ * 4096f);
				transform[3] = (int)(sin * scaleX * imageScaleX_ * 4096f);
				transform[4] = (int)(cos * scaleY * imageScaleY_ * 4096f);
			}
			// Translation is the rotated, scaled sum of image offset and local offset, plus (x,
			// y). E.g. with cos 1, sin 0, scaleX 2, localX 10, x 5 and no image offset: (2*10 + 5)
			// * 4096 = 102400.
			transform[2] = (int)(((cos * scaleX * imageTransX_) +
				(-sin * scaleY * imageTransY_) +
				(cos * scaleX * localX) + 
				(-sin * scaleY * localY) + x) * 4096f);
			transform[5] = (int)(((sin * scaleX * imageTransX_) +
				(cos * scaleY * imageTransY_) +
				(sin * scaleX * localX) +
				(cos * scaleY * localY) + y) * 4096f);
			return transform;
		}

		public int[] GetPoint()
		{
			int[] ret = getPoint_result;
			int[] transform = this.GetTransform(true);
			// Integer division truncates toward zero, so -2048 gives 0, not -1.
			ret[0] = transform[2] / 4096;
			ret[1] = transform[5] / 4096;
			return ret;
		}

		public static int[] GetPoint(int x, int y, float scaleX, float scaleY, float rotate, int localX, int localY)
		{
			// Works through one shared static instance, overwriting its state and the shared
			// result array.
			getPoint_transform.Set(x, y, scaleX, scaleY, rotate, localX, localY);
			return getPoint_transform.GetPoint();
		}
	}
}
