namespace bririlin.unity.util
{
	/// <summary>
	/// フラグ操作と、上位・下位に分けた値の結合・分割.</summary>
	public class BitUtil
	{
		private BitUtil()
		{
		}

		/// <summary>bits のどれかが立っているか</summary>
		public static bool Check(int value, int bits)
		{
			return (value & bits) != 0;
		}

		/// <summary>bits を落とした値</summary>
		public static int Off(int value, int bits)
		{
			return value & ~bits;
		}

		/// <summary>上位16bit・下位16bitを結合</summary>
		public static int Join(short hi, short lo)
		{
			return (hi << 16) | (ushort)lo;
		}

		/// <summary>上位32bit・下位32bitを結合</summary>
		public static long Join(int hi, int lo)
		{
			return ((long)hi << 32) | (uint)lo;
		}

		/// <summary>{上位16bit, 下位16bit}</summary>
		public static int[] Split(int value)
		{
			return new int[] { value >> 16, (short)value };
		}

		/// <summary>{上位32bit, 下位32bit}</summary>
		public static int[] Split(long value)
		{
			return new int[] { (int)(value >> 32), (int)value };
		}
	}
}
