namespace bririlin.unity.util
{
	/// <summary>
	/// CRC-64 (ECMA-182).</summary>
	public class CRC64
	{
		private const ulong POLY = 0x42F0E1EBA9EA3693UL;

		private static readonly ulong[] TABLE = MakeTable();

		private CRC64()
		{
		}

		private static ulong[] MakeTable()
		{
			ulong[] table = new ulong[256];
			for (int i = 0; i < 256; i++)
			{
				ulong crc = (ulong)i << 56;
				for (int j = 0; j < 8; j++)
				{
					crc = ((crc & 0x8000000000000000UL) != 0) ? (crc << 1) ^ POLY : crc << 1;
				}
				table[i] = crc;
			}
			return table;
		}

		public static long GetValue(byte[] data)
		{
			ulong crc = 0;
			foreach (byte b in data)
			{
				crc = TABLE[(crc >> 56) ^ b] ^ (crc << 8);
			}
			return (long)crc;
		}
	}
}
