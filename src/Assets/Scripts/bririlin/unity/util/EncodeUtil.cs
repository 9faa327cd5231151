using System;
using System.Buffers.Binary;

namespace bririlin.unity.util
{
	/// <summary>
	/// 数値とバイト配列の相互変換. bigEndian が false ならリトルエンディアン.</summary>
	public class EncodeUtil
	{
		private EncodeUtil()
		{
		}

		public static short ByteAryToShort(byte[] buf, bool bigEndian)
		{
			return (short)ByteAryToUShort(buf, bigEndian);
		}

		public static ushort ByteAryToUShort(byte[] buf, bool bigEndian)
		{
			return bigEndian ? BinaryPrimitives.ReadUInt16BigEndian(buf) : BinaryPrimitives.ReadUInt16LittleEndian(buf);
		}

		public static int ByteAryToInt(byte[] buf, bool bigEndian)
		{
			return (int)ByteAryToUInt(buf, bigEndian);
		}

		public static uint ByteAryToUInt(byte[] buf, bool bigEndian)
		{
			return bigEndian ? BinaryPrimitives.ReadUInt32BigEndian(buf) : BinaryPrimitives.ReadUInt32LittleEndian(buf);
		}

		public static long ByteAryToLong(byte[] buf, bool bigEndian)
		{
			return (long)ByteAryToULong(buf, bigEndian);
		}

		public static ulong ByteAryToULong(byte[] buf, bool bigEndian)
		{
			return bigEndian ? BinaryPrimitives.ReadUInt64BigEndian(buf) : BinaryPrimitives.ReadUInt64LittleEndian(buf);
		}

		public static float ByteAryToFloat(byte[] buf, bool bigEndian)
		{
			return BitConverter.Int32BitsToSingle(ByteAryToInt(buf, bigEndian));
		}

		public static double ByteAryToDouble(byte[] buf, bool bigEndian)
		{
			return BitConverter.Int64BitsToDouble(ByteAryToLong(buf, bigEndian));
		}

		public static byte[] ShortToByteAry(ushort value, bool bigEndian)
		{
			byte[] buf = new byte[2];
			if (bigEndian) BinaryPrimitives.WriteUInt16BigEndian(buf, value); else BinaryPrimitives.WriteUInt16LittleEndian(buf, value);
			return buf;
		}

		public static byte[] ShortToByteAry(short value, bool bigEndian)
		{
			return ShortToByteAry((ushort)value, bigEndian);
		}

		public static byte[] IntToByteAry(uint value, bool bigEndian)
		{
			byte[] buf = new byte[4];
			if (bigEndian) BinaryPrimitives.WriteUInt32BigEndian(buf, value); else BinaryPrimitives.WriteUInt32LittleEndian(buf, value);
			return buf;
		}

		public static byte[] IntToByteAry(int value, bool bigEndian)
		{
			return IntToByteAry((uint)value, bigEndian);
		}

		public static byte[] LongToByteAry(ulong value, bool bigEndian)
		{
			byte[] buf = new byte[8];
			if (bigEndian) BinaryPrimitives.WriteUInt64BigEndian(buf, value); else BinaryPrimitives.WriteUInt64LittleEndian(buf, value);
			return buf;
		}

		public static byte[] LongToByteAry(long value, bool bigEndian)
		{
			return LongToByteAry((ulong)value, bigEndian);
		}

		public static byte[] FloatToByteAry(float value, bool bigEndian)
		{
			return IntToByteAry(BitConverter.SingleToInt32Bits(value), bigEndian);
		}

		public static byte[] DoubleToByteAry(double value, bool bigEndian)
		{
			return LongToByteAry(BitConverter.DoubleToInt64Bits(value), bigEndian);
		}
	}
}
