using System.IO;
using System.IO.Compression;

namespace bririlin.unity.util
{
	public class Compressor
	{
		private Compressor()
		{
		}

		/// <summary>zlib 形式で圧縮されたデータを展開</summary>
		public static byte[] Expand(byte[] data)
		{
			using (ZLibStream zs = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
			using (MemoryStream ms = new MemoryStream())
			{
				zs.CopyTo(ms);
				return ms.ToArray();
			}
		}
	}
}
