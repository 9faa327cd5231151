namespace bririlin.unity.util
{
	public class ClockTime
	{
		private ClockTime()
		{
		}

		/// <summary>現在時刻 (1970/1/1 からのミリ秒)</summary>
		public static long GetTime()
		{
			return java.lang.JSystem.CurrentTimeMillis();
		}
	}
}
