using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.native;
using bririlin.unity.surface;

namespace bririlin.unity.ui
{
	/// <summary>
	/// アプリケーションの基底 (エンジンの MonoBehaviour)。UI スレッドの処理キューと、
	/// 毎フレームの FormManagerBase の実行 (Update) と描画 (カメラの OnPostRender) を受け持ちます.
	/// サブクラスは Awake() で formManager_ (と resource_) を用意します.
	/// </summary>
	public abstract class IApplication : MonoBehaviour
	{
		public delegate object UIMethod();

		private static IApplication current_;

		protected FormManagerBase formManager_;
		protected ResourceManager resource_;

		private Thread uiThread_;
		private Queue<UIMethod> queue_ = new Queue<UIMethod>();
		private bool touching_;
		private bool termination_, waiting_, focus_ = true, visible_ = true;
		private int totalFrames_;
		private int orientation_ = -1;

		public static IApplication GetCurrentApp()
		{
			return current_;
		}

		protected virtual void Awake()
		{
			current_ = this;
			uiThread_ = Thread.CurrentThread;
			BririlinPlugin.Init(Config.LANGUAGE, Config.PRINT, null);
		}

		/** UI スレッドのキューを処理し、フォームを実行します */
		protected virtual void Update()
		{
			RunUiMethods();
			DispatchTouch();
			if (formManager_ != null) {
				formManager_.Execute();
			}
		}

		/** マウスまたはタッチ (複数の指) の押下・移動・離しを、画面座標のタッチイベントとして各サーフェスへ渡します */
		private void DispatchTouch()
		{
			int count = Input.touchCount;
			bool down = count > 0 || Input.GetMouseButton(0);
			if (!down && !touching_) {
				return;
			}
			int action = !down ? MotionEvent.ACTION_UP : touching_ ? MotionEvent.ACTION_MOVE : MotionEvent.ACTION_DOWN;
			touching_ = down;
			int[] ids = { 0 };
			float[] pos = { Input.mousePosition.x, Screen.height - Input.mousePosition.y };
			if (count > 0) {
				ids = new int[count];
				pos = new float[count * 2];
				for (int i = 0; i < count; i++) {
					Touch t = Input.GetTouch(i);
					ids[i] = t.fingerId;
					pos[i * 2] = t.position.x;
					pos[i * 2 + 1] = Screen.height - t.position.y;
				}
			}
			MotionEvent evt = new MotionEvent(action, ids, pos, null, count == 0);
			java.util.Vector<SurfaceBase> surfaces = Canvas.GetInstance().GetSurfaceManager().GetSurfaceList();
			for (int i = 0; i < surfaces.Size(); i++) {
				surfaces.ElementAt(i).OnReceiveTouchEvent(evt);
			}
		}

		/** フォームを描画します (GL で描けるカメラの描画後) */
		protected virtual void OnPostRender()
		{
			if (formManager_ != null) {
				formManager_.OnDraw();
			}
			totalFrames_++;
		}

		protected virtual void OnApplicationFocus(bool focus)
		{
			focus_ = focus;
		}

		protected virtual void OnApplicationPause(bool pause)
		{
			visible_ = !pause;
		}

		/* ---- UI スレッド ---- */

		public bool CheckUiThread()
		{
			return Thread.CurrentThread == uiThread_;
		}

		/// <summary>
		/// UI スレッドで実行します。UI スレッドからならすぐ実行し、他のスレッドからは
		/// キューに積んで (wait なら) 終わるまで待ち、結果を返します.
		/// </summary>
		public object RunOnUiThread(UIMethod method, bool wait = true)
		{
			if (CheckUiThread()) {
				return method();
			}
			object result = null;
			System.Exception error = null;
			bool done = false;
			lock (queue_) {
				queue_.Enqueue(delegate {
					try {
						result = method();
					} catch (System.Exception e) {
						if (wait) {
							error = e;
						} else {
							Debug.LogError(e);
						}
					} finally {
						done = true;
					}
					return null;
				});
			}
			while (wait && !done && !termination_) {
				Thread.Sleep(1);
			}
			if (error != null) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
			}
			return result;
		}

		public void RunOnUiThread(ThreadStart method, bool wait = false)
		{
			RunOnUiThread(delegate {
				method();
				return null;
			}, wait);
		}

		private void RunUiMethods()
		{
			while (true) {
				UIMethod method;
				lock (queue_) {
					if (queue_.Count == 0) {
						return;
					}
					method = queue_.Dequeue();
				}
				method();
			}
		}

		/// <summary>
		/// 条件が満たされるまで待ちます (UI スレッドならその間キューを処理します).
		/// </summary>
		public void Wait(System.Func<bool> condition, int sleep, int timeout)
		{
			long end = java.lang.JSystem.CurrentTimeMillis() + timeout;
			waiting_ = true;
			try {
				while (!condition() && (timeout <= 0 || java.lang.JSystem.CurrentTimeMillis() < end)) {
					if (CheckUiThread()) {
						RunUiMethods();
					}
					Thread.Sleep(sleep);
				}
			} finally {
				waiting_ = false;
			}
		}

		public bool IsWaiting()
		{
			return waiting_;
		}

		/** 保存後の通信を始めます (通信は BririlinBase がフレーム毎に行うので、ここで起こすものはない) */
		public void StartAsyncConnectThread()
		{
		}

		public static void Sleep(long ms)
		{
			Thread.Sleep((int)ms);
		}

		/* ---- 状態 ---- */

		public FormManagerBase GetFormManager()
		{
			return formManager_;
		}

		public ResourceManager GetResource()
		{
			return resource_;
		}

		public int GetTotalFrames()
		{
			return totalFrames_;
		}

		/** アプリを終了します (フォームは次の実行で全て外れます) */
		public void Terminate()
		{
			termination_ = true;
			Application.Quit();
		}

		public bool IsTermination()
		{
			return termination_;
		}

		/** 画面に表示されているか */
		public bool Visibe()
		{
			return visible_;
		}

		public bool Focus()
		{
			return focus_;
		}

		/** ダイアログ等で処理が止まるので、フォームのコマ落ち補正を切ります */
		public void Deactivate()
		{
			if (formManager_ != null) {
				formManager_.Deactivate();
			}
		}

		public string GetDataPath()
		{
			return Application.persistentDataPath;
		}

		public string GetPackageName()
		{
			return BririlinPlugin.GetPackageName();
		}

		public static string GetProperty(string key)
		{
			return key == "microedition.platform" ? Application.platform.ToString() : null;
		}

		/* ---- 画面 ---- */

		public int GetWidth()
		{
			return BririlinPlugin.GetAppWidth();
		}

		public int GetHeight()
		{
			return BririlinPlugin.GetAppHeight();
		}

		public int[] GetViewport()
		{
			return new int[] { GetWidth(), GetHeight() };
		}

		/** 基準画面 (240x320、side なら横向き) に対する拡大率 (%) */
		public float GetScaleRatio(bool side)
		{
			return side ? BririlinPlugin.GetScaleRatio(320, 240) : BririlinPlugin.GetScaleRatio(240, 320);
		}

		/** 描画解像度の倍率 (%)。縮小せずに描きます */
		public int GetResolutionScaleRatio()
		{
			return 100;
		}

		/** 横向きのゲームか */
		public bool IsSide()
		{
			return Config.LANDSCAPE_GAME;
		}

		/** 画面の向き (-1:端末に従う) */
		public void SetOrientation(int orientation)
		{
			orientation_ = orientation;
		}

		public int GetOrientation()
		{
			return orientation_;
		}

		public void ResetOrientation()
		{
			SetOrientation(-1);
		}

		public int GetBattery()
		{
			return BririlinPlugin.GetBatteryInfo()[0];
		}

		public bool IsBatteryCharging()
		{
			return BririlinPlugin.GetBatteryInfo()[1] != 0;
		}
	}
}
