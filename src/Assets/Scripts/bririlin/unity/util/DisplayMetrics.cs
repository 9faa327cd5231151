namespace bririlin.unity.util
{
	public class DisplayMetrics
	{
		private DisplayMetrics()
		{
		}

		/// <summary>画面の密度 (160dpi を 1 とする). dpi が分からないときは 1</summary>
		public static float Density
		{
			get
			{
				float dpi = UnityEngine.Screen.dpi;
				return (dpi > 0) ? dpi / 160.0f : 1.0f;
			}
		}
	}
}
