using UnityEngine;
using bririlin.unity.native;

namespace bririlin.unity.ad
{
	/// <summary>
	/// AdMob のバナー広告ビュー (AdMobPlugin の Android 側ビュー).
	/// </summary>
	public class AdMobView
	{
		private AndroidJavaObject view_;

		public AdMobView(int adSize, string adUnitId)
		{
			view_ = AdMobPlugin.CreateAdMobView(adSize, adUnitId);
		}

		public void Start()
		{
			AdMobPlugin.Start(view_);
		}

		public bool IsStart()
		{
			return AdMobPlugin.IsStart(view_);
		}

		public bool IsLoad()
		{
			return AdMobPlugin.IsLoad(view_);
		}
	}
}
