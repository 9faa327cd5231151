using System.Globalization;

namespace java.lang
{
	public class JShort
	{
		private short value_;

		public JShort(short value)
		{
			value_ = value;
		}

		public short ShortValue()
		{
			return value_;
		}

		public static short ParseShort(string s)
		{
			return short.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		}
	}
}
