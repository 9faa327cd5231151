using java.net;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace bririlin.unity.native
{
	/// <summary>
	/// アプリ固有の端末機能 (デスクトップ版).</summary>
	public static class AppPlugin
	{
		/// <summary>メーラーを件名・本文付きで開きます.</summary>
		public static void LaunchMailer(string subject, string text)
		{
			Canvas.OpenBrowser("mailto:?subject=" + URLEncoder.Encode(subject) + "&body=" + URLEncoder.Encode(text));
		}

		/// <summary>購入履歴を表示します. 履歴の消去が選ばれたら 1 を返します.</summary>
		public static int ShowPurchaseLog(string title, int num, string text, bool log)
		{
			bririlin.unity.native.util.Dialog dialog = new bririlin.unity.native.util.Dialog(log ? 3 : 0, title);
			dialog.SetText(text);
			if (log)
			{
				dialog.SetButtons(Language.Japanese() ? new string[] { "履歴を消去", "閉じる" } : new string[] { "Clear", "Close" });
			}
			return (dialog.Show() == 4) ? 1 : 0;
		}
	}
}
