using bririlin.unity.ui;

namespace bririlin.unity.ad
{
	/// <summary>
	/// インタースティシャル広告.
	/// </summary>
	public class InterstitialAd
	{
		/** 広告を読み込み中 */
		internal static bool loading_;

		/// <summary>
		/// 読み込み中は画面を暗くして表示します.
		/// </summary>
		public static void DrawLoading(Graphics g)
		{
			if (!loading_) {
				return;
			}
			g.SetColor(0, 0, 0, 128);
			g.FillRect(0, 0, 10000, 10000);
			g.SetColor(255, 255, 255);
			g.DrawString("Loading", 4, 4);
		}
	}
}
