using System.Net;
using System.Text;

namespace java.net
{
	public static class URLEncoder
	{
		public static string Encode(string s)
		{
			return Encode(s, "UTF-8");
		}

		public static string Encode(string s, string enc)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.GetEncoding(enc).GetBytes(s))
			{
				char c = (char)b;
				if (char.IsAsciiLetterOrDigit(c) || ".-*_".IndexOf(c) >= 0)
				{
					sb.Append(c);
				}
				else if (c == ' ')
				{
					sb.Append('+');
				}
				else
				{
					sb.Append('%').Append(b.ToString("X2"));
				}
			}
			return sb.ToString();
		}
	}

	public static class URLDecoder
	{
		public static string Decode(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}
}
