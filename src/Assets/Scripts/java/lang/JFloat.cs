using System.Globalization;

namespace java.lang
{
	public static class JFloat
	{
		public static bool IsNaN(float v)
		{
			return float.IsNaN(v);
		}

		public static bool IsInfinite(float v)
		{
			return float.IsInfinity(v);
		}

		public static float ParseFloat(string s)
		{
			return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
		}
	}
}
