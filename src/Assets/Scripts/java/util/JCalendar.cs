using System;
using java.lang;

namespace java.util
{
	public class JCalendar
	{
		public const int YEAR = 1;
		public const int MONTH = 2;
		public const int DATE = 5;
		public const int DAY_OF_MONTH = 5;
		public const int HOUR_OF_DAY = 11;
		public const int MINUTE = 12;
		public const int SECOND = 13;
		public const int MILLISECOND = 14;

		private DateTime time_;

		public static JCalendar GetInstance()
		{
			JCalendar calendar = new JCalendar();
			calendar.SetTimeInMillis(JSystem.CurrentTimeMillis());
			return calendar;
		}

		public void SetTime(JDate date)
		{
			SetTimeInMillis(date.time_);
		}

		public void SetTimeInMillis(long millis)
		{
			time_ = JDate.UNIX_TIME.AddMilliseconds(millis).ToLocalTime();
		}

		public int Get(int field)
		{
			switch (field)
			{
			case YEAR: return time_.Year;
			case MONTH: return time_.Month - 1;
			case DATE: return time_.Day;
			case HOUR_OF_DAY: return time_.Hour;
			case MINUTE: return time_.Minute;
			case SECOND: return time_.Second;
			case MILLISECOND: return time_.Millisecond;
			}
			return 0;
		}
	}
}
