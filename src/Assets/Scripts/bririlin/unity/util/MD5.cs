/*
 * Computes the MD5 hash of a byte buffer and returns it as hex text. Each of the 16 digest bytes
 * becomes two hex digits, which gives 32 characters.
 */
using java.lang;
using System.Security.Cryptography;
using System.Text;

namespace bririlin.unity.util
{
	public class MD5
	{
		private MD5()
		{
		}

		public static string GetValue(byte[] buf)
		{
			System.Security.Cryptography.MD5 mD5 = System.Security.Cryptography.MD5.Create();
			byte[] array = mD5.ComputeHash(buf);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				// Masking with 255 makes the byte 0–255. A value below 16, such as 10, gives one
				// hex digit and is padded with "0".
				string text = JInteger.ToHexString(255 & array[i]);
				if (StringEx.Length(text) == 1)
				{
					text = "0" + text;
				}
				stringBuilder.Append(text);
			}
			string result = stringBuilder.ToString();
			return result;
		}
	}
}
