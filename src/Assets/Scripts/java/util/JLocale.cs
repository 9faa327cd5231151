using System.Globalization;

namespace java.util
{
	public class JLocale
	{
		public static readonly JLocale JAPAN = new JLocale("ja", "JP");
		public static readonly JLocale JAPANESE = new JLocale("ja", "");

		private string language_;
		private string country_;

		private JLocale(string language, string country)
		{
			language_ = language;
			country_ = country;
		}

		public static JLocale GetDefault()
		{
			string[] names = CultureInfo.CurrentCulture.Name.Split('-');
			return new JLocale(names[0], names.Length > 1 ? names[names.Length - 1] : "");
		}

		public string GetLanguage()
		{
			return language_;
		}

		public string GetCountry()
		{
			return country_;
		}

		public override string ToString()
		{
			return country_.Length > 0 ? language_ + "-" + country_ : language_;
		}

		public override bool Equals(object obj)
		{
			return obj is JLocale && obj.ToString() == ToString();
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}
}
