using System;
using java.lang;

namespace java.util
{
	public class JDate
	{
		public static readonly DateTime UNIX_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		internal long time_;

		public JDate() : this(JSystem.CurrentTimeMillis())
		{
		}

		public JDate(long date)
		{
			time_ = date;
		}
	}
}
