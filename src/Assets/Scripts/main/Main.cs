using bririlin.unity.ui;
using form;

namespace main
{
	/// <summary>
	/// ゲームのアプリケーション (エンジンが起動するクラス).
	/// フォーム管理を作り、起動フォームを積みます。フレーム毎の実行と描画は IApplication が行います.
	/// </summary>
	public class Main : IApplication
	{
		/** 鳴っているジングル (鳴り終わると BGM の音量を戻します) */
		public static SoundBase jingle_;

		private AppData apdat_;

		public static Main GetInstance()
		{
			return (Main)GetCurrentApp();
		}

		/** ジングルを鳴らす間、BGM を消します */
		public static void SetJingle(SoundBase jingle)
		{
			jingle_ = jingle;
			SoundPlayer.GetInstance().SetVolume(SoundPlayer.TYPE_BGM, 0);
		}

		protected override void Awake()
		{
			base.Awake();
			_ = Globals.Instance;	// 通信と SDK の受け口 (GSNetManager, CYReceiver) を作ります
			formManager_ = FormManager.GetInstance();
			apdat_ = AppData.GetInstance();
			system.BririlinService.GetInstance();
			bririlin.unity.util.Language.Init();
			StartCoroutine(data.StreamingData.GetInstance().LoadBanWordData());
			formManager_.Push(apdat_.frmBoot_);
		}

		protected override void Update()
		{
			resource_ = apdat_.resCom_;
			if (jingle_ != null && jingle_.GetState() != SoundBase.PLAYING) {
				jingle_ = null;
				SoundPlayer.GetInstance().SetVolume(SoundPlayer.TYPE_BGM, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] * 51);
			}
			base.Update();
		}
	}
}
