// Stand-in for the Unity engine: textures that keep their pixels.
using System;

namespace UnityEngine
{
	// Values as Unity's.
	public enum TextureFormat
	{
		ARGB4444 = 2,
		RGB24 = 3,
		ARGB32 = 5,
		RGB565 = 7,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		RGB565 = 4,
		ARGB4444 = 5,
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear,
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class RenderTexture : Texture
	{
		public void Release()
		{
		}
	}

	/// <summary>Pixels are kept bottom row first, as in Unity.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels_;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels_ = new Color[width * height];
		}

		public void Apply()
		{
		}

		public Color GetPixel(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % width) + width) % width;
				y = ((y % height) + height) % height;
			}
			return pixels_[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels_[y * width + x] = color;
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			return Lerp(Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
		}

		static Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		public Color[] GetPixels() => (Color[])pixels_.Clone();

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels_, (y + row) * width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, width, height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, pixels_, (y + row) * width + x, blockWidth);
		}

		public byte[] EncodeToPNG() => Png.Encode(pixels_, width, height, format != TextureFormat.RGB24 && format != TextureFormat.RGB565);

		// PNG only; a PNG is loaded as ARGB32, as in Unity.
		public bool LoadImage(byte[] data)
		{
			if (!Png.Decode(data, out int w, out int h, out Color[] pixels))
				return false;
			width = w;
			height = h;
			pixels_ = pixels;
			format = TextureFormat.ARGB32;
			return true;
		}
	}
}
