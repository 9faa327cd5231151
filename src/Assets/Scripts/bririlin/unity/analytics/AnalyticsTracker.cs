using System.Collections.Generic;
using bririlin.unity.util;

namespace bririlin.unity.analytics
{
	/// <summary>
	/// ページビューの記録. 溜めたページビューを DispatchPageView でまとめて送り出す (ログに出力する).</summary>
	public class AnalyticsTracker
	{
		private static List<string> pageViews_ = new List<string>();

		private AnalyticsTracker()
		{
		}

		/// <param name="sp">スマートフォン版のページか</param>
		/// <param name="code">トラッキングコード</param>
		/// <param name="pages">ページのパス (階層ごと)</param>
		public static void TrackPageView(bool sp, string code, params string[] pages)
		{
			lock (pageViews_)
			{
				pageViews_.Add(code + (sp ? " /sp/" : " /") + string.Join("/", pages));
			}
		}

		public static void DispatchPageView()
		{
			lock (pageViews_)
			{
				foreach (string view in pageViews_)
				{
					Log.Info("PageView " + view);
				}
				pageViews_.Clear();
			}
		}
	}
}
