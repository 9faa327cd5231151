namespace bririlin.unity.util
{
	/// <summary>
	/// 鍵との排他的論理和による暗号化. Encode と Decode は同じ変換で、配列をその場で書き換える.</summary>
	public class Encrypter
	{
		private static byte[] key_ = new byte[1];

		private Encrypter()
		{
		}

		public static void SetEncryptionKey(byte[] key)
		{
			key_ = key;
		}

		public static void Encode(byte[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				data[i] ^= key_[i % key_.Length];
			}
		}

		public static void Decode(byte[] data)
		{
			Encode(data);
		}
	}
}
