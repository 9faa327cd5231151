using System.Text;

namespace java.lang
{
	public static class JString
	{
		static JString()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		public static string New(byte[] bytes)
		{
			return New(bytes, 0, bytes.Length);
		}

		public static string New(byte[] bytes, string charsetName)
		{
			return New(bytes, 0, bytes.Length, charsetName);
		}

		public static string New(byte[] bytes, int offset, int length)
		{
			return Encoding.UTF8.GetString(bytes, offset, length);
		}

		public static string New(byte[] bytes, int offset, int length, string charsetName)
		{
			return Encoding.GetEncoding(charsetName).GetString(bytes, offset, length);
		}

		public static string ValueOf(object obj)
		{
			return obj == null ? "null" : obj.ToString();
		}

		public static string ValueOf(char[] data)
		{
			return new string(data);
		}

		public static string ValueOf(char[] data, int offset, int count)
		{
			return new string(data, offset, count);
		}

		public static string ValueOf(bool b)
		{
			return b ? "true" : "false";
		}

		public static string ValueOf(char c)
		{
			return c.ToString();
		}

		public static string ValueOf(int i)
		{
			return i.ToString();
		}

		public static string ValueOf(long l)
		{
			return l.ToString();
		}
	}
}
