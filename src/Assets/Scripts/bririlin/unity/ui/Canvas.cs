using bririlin.unity.ad;
using bririlin.unity.native;
using bririlin.unity.surface;

namespace bririlin.unity.ui
{
	/// <summary>
	/// 画面（描画の開始と終了）、キー入力、ソフトラベルを管理します.
	/// キーはビットで表します (1 &lt;&lt; キー番号).
	/// </summary>
	public class Canvas
	{
		public const int KEY_PLUS = 1 << 10;
		public const int KEY_POINT = 1 << 11;
		public const int KEY_LEFT = 1 << 16;
		public const int KEY_UP = 1 << 17;
		public const int KEY_RIGHT = 1 << 18;
		public const int KEY_DOWN = 1 << 19;
		public const int KEY_OK = 1 << 20;
		public const int KEY_MENU = 1 << 21;
		/** ステータスバーの位置：上 */
		public const int TOP = 0;

		private static Canvas instance_;

		private SurfaceManagerBase surfaceManager_;
		private Graphics graphics_;
		private int background_ = Graphics.GetColorOfRGB(0, 0, 0);
		private bool linearFilter_;

		/* キー：入力バッファ、確定した状態、押された瞬間、リピート、クリック */
		private int keyBuffer_, keyState_, keyPulse_, keyRepeat_, keyClick_;
		private int repeatFrames_, repeatInterval_ = 5, doubleInterval_;

		/* ソフトラベル：設定値と表示中の値 */
		private string[] softLabels_ = new string[4];
		private string[] shownSoftLabels_ = new string[4];

		public static Canvas GetInstance()
		{
			if (instance_ == null) {
				instance_ = new Canvas();
			}
			return instance_;
		}

		public SurfaceManagerBase GetSurfaceManager()
		{
			return surfaceManager_;
		}

		public void SetSurfaceManager(SurfaceManagerBase surfaceManager)
		{
			surfaceManager_ = surfaceManager;
		}

		/// <summary>
		/// 描画を始め、背景色で塗った画面の Graphics を返します.
		/// </summary>
		public Graphics BeginPaint()
		{
			if (graphics_ == null) {
				graphics_ = new Graphics();
			}
			graphics_.BeginPaint();
			graphics_.LinearFilter(linearFilter_);
			graphics_.SetColor(background_);
			graphics_.FillRect(0, 0, GetWidth(), GetHeight());
			return graphics_;
		}

		/// <summary>
		/// 描画を終えて画面へ出します.
		/// </summary>
		public void EndPaint()
		{
			graphics_.EndPaint();
		}

		public void SetBackground(int color)
		{
			background_ = color;
		}

		public void SetLinearFilterEnable(bool enable)
		{
			linearFilter_ = enable;
		}

		public bool IsLinearFilterEnable()
		{
			return linearFilter_;
		}

		/** 画面の幅 (縦横比の指定があれば画面に収まるその比の幅) */
		public int GetWidth()
		{
			int w = BririlinPlugin.GetWidth(), h = BririlinPlugin.GetHeight();
			return aspect_ == null ? w : System.Math.Min(w, h * aspect_[0] / aspect_[1]);
		}

		public int GetHeight()
		{
			int w = BririlinPlugin.GetWidth(), h = BririlinPlugin.GetHeight();
			return aspect_ == null ? h : System.Math.Min(h, w * aspect_[1] / aspect_[0]);
		}

		/** アプリの表示領域の幅 */
		public int GetWidth2()
		{
			return BririlinPlugin.GetAppWidth();
		}

		/** アプリの表示領域の高さ */
		public int GetHeight2()
		{
			return BririlinPlugin.GetAppHeight();
		}

		/* ---- キー ---- */

		/// <summary>
		/// キーを押します (touch:タッチ領域から).
		/// </summary>
		public void KeyDown(int key, bool touch)
		{
			keyBuffer_ |= key;
		}

		public void KeyUp(int key)
		{
			keyBuffer_ &= ~key;
		}

		/// <summary>
		/// 次の DecideKeyState() で1回だけ押されたことにします.
		/// </summary>
		public void KeyClick(int key)
		{
			keyClick_ |= key;
		}

		public void ClearKeyBuffer()
		{
			keyBuffer_ = keyState_ = keyPulse_ = keyRepeat_ = keyClick_ = 0;
			repeatFrames_ = 0;
		}

		/// <summary>
		/// 入力バッファを読み出し、このフレームのキー状態を確定します.
		/// </summary>
		public void DecideKeyState()
		{
			int state = keyBuffer_ | keyClick_;
			keyClick_ = 0;
			keyPulse_ = state & ~keyState_;
			if (keyPulse_ != 0 || state == 0) {
				repeatFrames_ = 0;
			} else {
				repeatFrames_++;
			}
			keyRepeat_ = (repeatFrames_ == 0 || (repeatFrames_ >= repeatInterval_ && repeatFrames_ % 2 == 0)) ? state : 0;
			keyState_ = state;
		}

		public bool CheckKeyState(int key)
		{
			return (keyState_ & key) != 0;
		}

		public bool CheckKeyPulse(int key)
		{
			return (keyPulse_ & key) != 0;
		}

		/** 押された瞬間と、押し続けてリピート間隔を超えた後 */
		public bool CheckKeyRepeat(int key)
		{
			return (keyRepeat_ & key) != 0;
		}

		public int GetKeypadState()
		{
			return keyState_;
		}

		public void SetKeyRepeatInterval(int frames)
		{
			repeatInterval_ = frames;
		}

		public void SetKeyDoubleInterval(int frames)
		{
			doubleInterval_ = frames;
		}

		/* ---- ソフトラベル ---- */

		public void SetSoftLabel(string left, string right, string label3, string label4)
		{
			softLabels_[0] = left;
			softLabels_[1] = right;
			softLabels_[2] = label3;
			softLabels_[3] = label4;
		}

		/** 設定されたソフトラベルを表示に反映します */
		public void UpdateSoftLabel()
		{
			System.Array.Copy(softLabels_, shownSoftLabels_, 4);
		}

		public string GetSoftLabel(int index)
		{
			return shownSoftLabels_[index];
		}

		public string GetSoftLabelL()
		{
			return shownSoftLabels_[0];
		}

		public string GetSoftLabelR()
		{
			return shownSoftLabels_[1];
		}

		/* ---- 端末 ---- */

		public void Fullscreen(bool enable)
		{
			BririlinPlugin.Fullscreen(enable);
		}

		public bool IsFullscreen()
		{
			return BririlinPlugin.IsFullscreen();
		}

		/** 画面の縦横比の指定を解除します */
		public void SetAspectRatio()
		{
			SetAspectRatio(0, 0);
		}

		/** 画面を width:height の比で使い、サーフェスを配置し直します (撮影用) */
		public void SetAspectRatio(int width, int height)
		{
			aspect_ = width == 0 ? null : new int[] { width, height };
			if (surfaceManager_ != null) {
				surfaceManager_.AdjustSurfaceLayout();
			}
		}

		private int[] aspect_;

		public int GetStatusBarHeight()
		{
			statusBarHeightGot_ = true;
			return BririlinPlugin.GetStatusBarHeight();
		}

		public bool IsGetStatusBarHeight()
		{
			return statusBarHeightGot_;
		}

		public int GetStatusBarPosition()
		{
			statusBarPositionGot_ = true;
			return BririlinPlugin.GetStatusBarPosition();
		}

		public bool IsGetStatusBarPosition()
		{
			return statusBarPositionGot_;
		}

		private bool statusBarHeightGot_, statusBarPositionGot_;

		/** 広告ビュー (Android の AdMob を使うときだけある) */
		public AdMobView GetAdMobView()
		{
			return adMobView_;
		}

		private AdMobView adMobView_;

		/** 文字入力パネルで文字列を入力します */
		public string ImeOnBlock(string text, int displayMode, int inputMode)
		{
			return BririlinPlugin.ImeOnBlock(text, displayMode, inputMode);
		}

		public static void Vibrator(int ms)
		{
			BririlinPlugin.Vibrator(ms);
		}

		/** 画面の明かりを保ちます（端末側で常時点灯） */
		public static void BackLight(bool on)
		{
		}

		public static void OpenBrowser(string url)
		{
			UnityEngine.Application.OpenURL(url);
		}
	}
}
