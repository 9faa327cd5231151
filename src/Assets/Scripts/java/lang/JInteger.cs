using System;
using System.Globalization;

namespace java.lang
{
	public class JInteger
	{
		private int value_;

		public JInteger(int value)
		{
			value_ = value;
		}

		public int IntValue()
		{
			return value_;
		}

		public static explicit operator int(JInteger i)
		{
			return i.value_;
		}

		public static int ParseInt(string s)
		{
			return int.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		}

		public static int ParseInt(string s, int radix)
		{
			return Convert.ToInt32(s, radix);
		}

		public static JInteger ValueOf(string s)
		{
			return new JInteger(ParseInt(s));
		}

		public static string ToHexString(int i)
		{
			return Convert.ToString(i, 16);
		}
	}
}
