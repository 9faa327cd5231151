namespace bririlin.unity.util
{
	public class IntentUtil
	{
		private IntentUtil()
		{
		}

		/// <summary>送信データを Intent に載せられる文字列 (Base64) にする</summary>
		public static SecureString PackSendData(byte[] data)
		{
			return new SecureString(System.Convert.ToBase64String(data));
		}
	}
}
