// Stand-in for the Unity engine: the PNG coding behind Texture2D.EncodeToPNG and LoadImage.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	internal static class Png
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		// 8-bit RGB or RGBA, top row first.
		internal static byte[] Encode(Color[] pixels, int width, int height, bool alpha)
		{
			int channels = alpha ? 4 : 3;
			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * channels];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						Color c = pixels[y * width + x];
						int o = 1 + x * channels;
						row[o] = ToByte(c.r);
						row[o + 1] = ToByte(c.g);
						row[o + 2] = ToByte(c.b);
						if (alpha)
							row[o + 3] = ToByte(c.a);
					}
					z.Write(row);
				}
			}
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			MemoryStream png = new MemoryStream();
			png.Write(Signature);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			byte[] word = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
			s.Write(word);
			s.Write(body);
			BinaryPrimitives.WriteUInt32BigEndian(word, Crc(body));
			s.Write(word);
		}

		static uint Crc(byte[] bytes)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				c ^= b;
				for (int k = 0; k < 8; k++)
					c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1));
			}
			return ~c;
		}

		// Any non-interlaced PNG; pixels bottom row first.
		internal static bool Decode(byte[] data, out int width, out int height, out Color[] pixels)
		{
			width = height = 0;
			pixels = null;
			if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Signature))
				return false;
			int depth = 8, type = 0;
			byte[] palette = null, trns = null;
			MemoryStream idat = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length; )
			{
				int length = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos));
				ReadOnlySpan<byte> chunk = data.AsSpan(pos + 8, length);
				switch (Encoding.ASCII.GetString(data, pos + 4, 4))
				{
				case "IHDR":
					width = BinaryPrimitives.ReadInt32BigEndian(chunk);
					height = BinaryPrimitives.ReadInt32BigEndian(chunk.Slice(4));
					depth = chunk[8];
					type = chunk[9];
					if (chunk[12] != 0)
						return false;
					break;
				case "PLTE": palette = chunk.ToArray(); break;
				case "tRNS": trns = chunk.ToArray(); break;
				case "IDAT": idat.Write(chunk); break;
				}
				pos += 12 + length;
			}
			int channels = type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 1;
			int bits = channels * depth, bpp = Math.Max(1, bits / 8), stride = (width * bits + 7) / 8;
			int max = depth >= 8 ? 255 : (1 << depth) - 1;
			byte[] raw = new byte[height * (stride + 1)];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				z.ReadExactly(raw);
			byte[] prev = new byte[stride], cur = new byte[stride];
			int Sample(int i) => depth == 16 ? cur[i * 2] : depth == 8 ? cur[i] : (cur[i * depth / 8] >> (8 - depth - i * depth % 8)) & max;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				int filter = raw[y * (stride + 1)];
				Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					cur[i] += (byte)(filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0);
				}
				for (int x = 0; x < width; x++)
				{
					int i = x * channels;
					Color color;
					if (type == 3)
					{
						int p = Sample(i);
						color = new Color(palette[p * 3] / 255f, palette[p * 3 + 1] / 255f, palette[p * 3 + 2] / 255f, trns != null && p < trns.Length ? trns[p] / 255f : 1f);
					}
					else if (channels < 3)
						color = new Color(Sample(i) / (float)max, Sample(i) / (float)max, Sample(i) / (float)max, channels == 2 ? Sample(i + 1) / (float)max : 1f);
					else
						color = new Color(Sample(i) / (float)max, Sample(i + 1) / (float)max, Sample(i + 2) / (float)max, channels == 4 ? Sample(i + 3) / (float)max : 1f);
					pixels[(height - 1 - y) * width + x] = color;
				}
				(prev, cur) = (cur, prev);
			}
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}
}
