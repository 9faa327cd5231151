/*
 * Keeps a stack of forms (index 0 is the bottom, the last element is the top) and moves each form
 * through the modes INIT, PREUPDATE, UPDATE and DRAW, with FINISH marking a form for teardown.
 * Execute runs once per frame: it handles a pending resume, runs pending Finish and Init calls,
 * dispatches surface events, then calls the top form's Update as many times as its update rate
 * needs; OnDraw and Draw then paint the stack. Threads other than the update thread edit the stack
 * only after a handshake on requestSynchronize_ and synchronizing_, which parks the update loop at
 * the end of a frame. A form change can run Init and Finish on a background thread while Draw
 * shows a loading animation. The same loop also paces the frame rate, measures fps, counts down
 * vibration, retries pending saves and supports pausing and multi-size screenshots.
 */
namespace bririlin.unity.form {
	using bririlin.common.cfg;

	using bririlin.unity.util;
	using bririlin.unity.ad;
	using bririlin.unity.ui;
	using Dialog = bririlin.unity.native.util.Dialog;
	using bririlin.unity.panel;
	using bririlin.unity.native;
	using bririlin.unity.surface;
	using bririlin.unity.system;
	using bririlin.unity.system.notification.ui;

	using java.lang;
	using java.util;

	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Threading;

	/**
	 * 端末の画面時間/物理キー制御を行います。
	 */
	public class FormManagerBase
	{
		/// <summary>
		/// Set by the constructor to the most recently created manager; GetInstance returns it.
		/// </summary>
		private static FormManagerBase instance_;

		/** Formの処理モード：初期化中 */
		public const int MODE_INIT = 0;
		/** Formの処理モード：PreUpdate() 時 */
		public const int MODE_PREUPDATE = 1;
		/** Formの処理モード：アップデート中 */
		public const int MODE_UPDATE = 2;
		/** Formの処理モード：Draw() 時 */
		public const int MODE_DRAW = 3;
		/** Formの処理モード：終了処理中 */
		public const int MODE_FINISH = 4;

		/** 描画スタック */
		protected Vector formStack_ = new Vector();
		/// <summary>
		/// Set by Resume(); _execute keeps calling the top form's Resume() each frame until it
		/// returns true.
		/// </summary>
		protected bool resume_;
		/** 全体描画を行うかどうか */
		protected bool drawall_ = true;
		/** 描画を行わないかどうか */
		protected bool drawskip_;

		/// <summary>
		/// Drawn above every surface in OnDraw; SetPrintForm calls its Init and Finish itself,
		/// outside the stack's mode cycle.
		/// </summary>
		protected FormBase printForm_;

		/// <summary>
		/// Form whose callback is running right now, set around Init, Finish, Resume, Update and
		/// Draw and cleared in finally, so GetCurrentForm falls back to the top form between
		/// callbacks.
		/// </summary>
		protected FormBase currentForm_;

		/// <summary>
		/// Raised by ShowTerminationDialog and consumed once by _execute, which then shows the
		/// confirmation dialog.
		/// </summary>
		protected bool showTerminationDialog_;
		/// <summary>
		/// Once true, ChangeCurrentForm and Push return true without changing the stack.
		/// </summary>
		protected bool termination_;

		/// <summary>
		/// While true, _execute only refreshes key state through PreUpdate and calls no form
		/// Update.
		/// </summary>
		protected bool pause_;
		protected bool pauseToast_;

		/// <summary>
		/// Set by SurfaceChanged; the next OnDraw that gets a Graphics forces a full redraw and
		/// clears it.
		/// </summary>
		protected bool surfaceChanged_;

		protected long lastGcTime_;
		protected long execGcTime_;

		/// <summary>
		/// Handshake pair: a caller raises requestSynchronize_, the update thread answers by
		/// setting synchronizing_ at the end of _execute and waits until the request is lowered.
		/// </summary>
		protected bool requestSynchronize_;
		protected bool synchronizing_;

		/// <summary>
		/// Thread that last ran _execute; a caller on any other thread must synchronize before
		/// editing the stack.
		/// </summary>
		protected JThread thread_;

		/// <summary>
		/// True once the service update has run in the current frame; cleared after OnUpdated so it
		/// runs once per completed frame even though Execute may call _execute several times.
		/// </summary>
		protected bool serviceUpdate_;

		/** ソフトラベルに関するフラグ */
		protected bool softlabel_ = true;

		/// <summary>
		/// Previous keyguard state; the Sleep event is sent only when the state changes to locked.
		/// </summary>
		protected bool lastKeyguard_;

		/// <summary>
		/// Guards ProcessEvent so the Exit event reaches the forms at most once.
		/// </summary>
		protected bool notifiedExitEvent_;

		protected bool lastVisibleActivity_ = true;

		/// <summary>
		/// True while Capture's worker thread runs; captureCount_ gives each temporary screenshot
		/// file a distinct name.
		/// </summary>
		protected bool capturing_;

		protected int captureCount_;

		/// <summary>
		/// Game state remembered per form; ChangeCurrentForm restores it when a form becomes
		/// current again, or records the present state the first time it sees a form.
		/// </summary>
		protected List<KeyValuePair<FormBase, bool>> formIsGame_ = new List<KeyValuePair<FormBase, bool>>();

		/// <summary>
		/// After the first Init, Finish or Resume that returns false has shown a toast, later ones
		/// are not shown.
		/// </summary>
		protected bool warning_;

		/// <summary>
		/// Raised by WaitLateUpdate and lowered by _execute when a frame completes.
		/// </summary>
		protected bool waitLateUpdate_;

		/// <summary>
		/// Counting lock taken by LockUpdate; while it is held _execute spins before updating, and
		/// lockUpdateTime_ records when that spin began so UnlockUpdate can report the blocked
		/// time.
		/// </summary>
		protected bool lockUpdate_;
		protected long lockUpdateTime_;
		protected int lockUpdateCount_;
		protected object lockUpdateLock_ = new object();

		/// <summary>
		/// Start time of the current frame; if two frames start in the same millisecond T the
		/// second gets T+1, so values stay distinct.
		/// </summary>
		protected long updateStartTime_;

		/// <summary>
		/// When Execute last finished and which top form it finished with; the next frame uses them
		/// to add catch-up updates, and a null form disables that.
		/// </summary>
		protected long endUpdateTime_;
		protected FormBase endUpdateForm_;
		/// <summary>
		/// Carry in milliseconds between the form's update period and the frame period, so
		/// fractional update rates even out over frames.
		/// </summary>
		protected int frameRateBuf_;

		/* FPS計算用 */
		private long oldTime_, fpsTime_;
		/// <summary>
		/// Frames counted in the current one-second window; fps_ receives it when the window
		/// closes.
		/// </summary>
		private int frameCount_;
		/// <summary>
		/// Target frame rate set by SetTargetFps; 0 disables pacing, fps measurement and the
		/// vibration countdown in OnUpdated.
		/// </summary>
		private int tagFps_;
		private int fps_;

		/* バイブレータ用 */
		private int vibeTime_;
		/// <summary>
		/// 0 idle, 1 start requested, 2 running with vibeTime_ milliseconds remaining.
		/// </summary>
		private int vibeFlag_;

		/* コマ抜け発生中 */
		private bool frameSkipped_;

		/* 非同期処理用 */
		private bool asyncChange_;
		/// <summary>
		/// Background worker running Init and Finish; while non-null, updates stop, events keep
		/// their rules and Draw shows the loading screen instead of the forms.
		/// </summary>
		private JThread asyncThread_;
		/// <summary>
		/// Exception caught in the worker or in StopAsyncThread; the next ExecuteInitAndFinish
		/// rethrows it once on the update thread.
		/// </summary>
		private Exception asyncException_;
		/// <summary>
		/// Set by the first Draw after the worker starts; 0 means not yet recorded.
		/// </summary>
		private long asyncBeginTime_;
		private FormManagerBase.AsyncMethod asyncMethod_;

		protected static bool initFontTexture_;

		protected FormManagerBase()
		{
			instance_ = this;
		}

		public static FormManagerBase GetInstance()
		{
			return instance_;
		}

		/**
		 * 指定したインデックスにあるFormを取得します。
		 * @param index インデックス
		 * @return Form
		 */
		public FormBase GetForm(int index)
		{
			// Index 0 is the bottom form and Size()-1 the top.
			return (FormBase)formStack_.ElementAt(index);
		}

		/**
		 * 指定したFormのインデックスを取得します。
		 * @param form Form
		 * @return インデックス
		 */
		public int GetFormIndex(FormBase form)
		{
			return formStack_.IndexOf(form);
		}

		/**
		 * 現在のForm状態をスタックで管理し直し、それまでスタックに存在したFormの
		 * 状態をMODE_FINISHに移行させ、新しいFormをスタックに積みます。
		 * @param form Form
		 * @return  可能かどうか
		 */
		public bool ChangeCurrentForm(FormBase form, bool async = false)
		{
			// After termination every change request reports success without effect.
			if (termination_)
			{
				return true;
			}
			
			bool lock_ = false;
			// Only a caller on a thread other than the update thread must park the loop; the
			// update thread itself, or any thread before the first Execute sets thread_, edits
			// directly.
			if (thread_ != null && !JThread.IsCurrentThread(thread_))
			{
				lock_ = true;
			}
			if (lock_)
			{
				BeginSynchronize();
			}

			try
			{
				// Read and cleared by the next ExecuteInitAndFinish to choose whether Init and
				// Finish run on a background thread.
				asyncChange_ = async;

				/* 最初にスタックから要素を削除する */
				int remove = formStack_.IndexOf(form);
				if (remove != -1)
				{
					formStack_.RemoveElementAt(remove);
				}
				
				// When the form is the current one (its own callback is running, or it is the top
				// after removal), it goes through Push, which sees it absent from the stack and
				// resets it to MODE_INIT, so it is initialized again.
				if (form == GetCurrentForm())
				{
					remove = -1;
				}

				/* 既存Formに終了を指示する */
				for (int i = 0; i < formStack_.Size(); i++)
				{
					FormBase backform = (FormBase)formStack_.ElementAt(i);
					backform.formProcMode_ = MODE_FINISH;
				}
				
				/* forms_の先頭に指定したFormを追加する */
				if (remove == -1)
				{
					// The handshake is released around Push because Push raises it again in its
					// UI-thread work and BeginSynchronize waits while a request is still raised.
					if (lock_)
					{
						EndSynchronize();
					}
					Push(form);
					if (lock_)
					{
						BeginSynchronize();
					}
				}
				else
				{
					// A form that was already on the stack and is not current goes back on top
					// with its mode unchanged, so no Init runs and only its soft labels are
					// applied.
					formStack_.AddElement(form);
					
					Canvas canvas = Canvas.GetInstance();
					canvas.SetSoftLabel(form.leftSoftLabel_, form.rightSoftLabel_, form.softLabel3_, form.softLabel4_);
				}
				
				/* ゲームフォーム制御 */
				int isGame = -1;
				foreach (KeyValuePair<FormBase, bool> pair in formIsGame_)
				{
					if (pair.Key == form)
					{
						isGame = (pair.Value) ? 1 : 0;
						break;
					}
				}
				BririlinBase base_ = BririlinBase.GetInstance();
				if (base_ != null && isGame != -1)
				{
					base_.SetGameState(isGame == 1);
				}
				else if (isGame == -1)
				{
					// First visit: record the game state as it is now, so a later return to this
					// form restores it.
					bool temp = (base_ != null) ? base_.IsGamePlaying() : false;
					formIsGame_.Add(new KeyValuePair<FormBase, bool>(form, temp));
				}
			}
			finally
			{
				if (lock_)
				{
					EndSynchronize();
				}
			}
			return true;
		}
		
		/**
		 * 現在のFormの状態ではなくスタックの先頭にFormを追加します。
		 * @param form Form
		 * @return 可能かどうか
		 */
		public bool Push(FormBase form)
		{
			return Push(null, form);
		}

		/**
		 * 現在のFormの状態ではなくスタックに指定したFormの後ろにFormを追加します。
		 * @param position 指定するForm
		 * @param form Form
		 * @return 可能かどうか
		 */
		public bool Push(FormBase position, FormBase form)
		{
			return Push(position, form, false);
		}

		/**
		 * 現在のFormの状態ではなくスタックに指定したFormの後ろにFormを追加します。
		 * @param position 指定するForm
		 * @param form Form
		 * @return 可能かどうか
		 */
		public bool Push(FormBase position, FormBase form, bool before)
		{
			if (termination_)
			{
				return true;
			}
			
			IApplication.GetCurrentApp().RunOnUiThread(delegate {
				bool lock_ = false;
				if (thread_ != null && !JThread.IsCurrentThread(thread_))
				{
					lock_ = true;
				}
				if (lock_)
				{
					BeginSynchronize();
				}

				try
				{
					/* 最初にスタックから要素を削除する */
					int remove = formStack_.IndexOf(form);
					if (remove != -1)
					{
						formStack_.RemoveElementAt(remove);
					}
					
					int insert = -1;
					// The position form is honoured only while it is live (neither INIT nor
					// FINISH); otherwise insert stays -1.
					if (position != null && position.formProcMode_ != MODE_INIT && position.formProcMode_ != MODE_FINISH)
					{
						insert = formStack_.IndexOf(position);
					}

					/* 既にスタックに存在している場合はInit()を呼ばない */
					if (remove == -1)
					{
					    form.formProcMode_ = MODE_INIT;
					}

					// With before, the form goes in front of position, or to the bottom when
					// position is unusable; without it, right after position or on top. Example
					// with [A,B,C]: Push(B,X) gives [A,B,X,C] and Push(B,X,true) gives [A,X,B,C].
					if (before)
					{
						if (insert == -1)
						{
							insert = 0;
						}
						formStack_.InsertElementAt(form, insert);
					}
					else if (insert != -1)
					{
						formStack_.InsertElementAt(form, insert + 1);
					}
					else
					{
						formStack_.AddElement(form);
					}
				
					DrawAllForms();

					// Labels are blanked first when the form is alone or the bottom form is
					// finishing, then the top form's labels are applied.
					if (formStack_.Size() == 1 || ((FormBase)formStack_.FirstElement()).formProcMode_ == MODE_FINISH)
					{
						Canvas canvas = Canvas.GetInstance();
						canvas.SetSoftLabel(string.Empty, string.Empty, null, null);
					}
					
					FormBase top = GetTopForm();
					Canvas cnv = Canvas.GetInstance();
					cnv.SetSoftLabel(top.leftSoftLabel_, top.rightSoftLabel_, top.softLabel3_, top.softLabel4_);
					
					form.formManager_ = this;
				}
				finally
				{
					if (lock_)
					{
						EndSynchronize();
					}
				}
				return;
			}, true);
			
			return true;
		}

		/**
		 * 最後に追加された最上部にあるFormを削除します。
		 * @return 可能かどうか
		 */
		public bool Pop()
		{
			return Pop(null);
		}

		/**
		 * 指定したFormを削除します。
		 * @return 可能かどうか
		 */
		public bool Pop(FormBase form)
		{
			// An empty stack has nothing to pop.
			if (formStack_.Size() == 0)
			{
				return true;
			}
			
			IApplication.GetCurrentApp().RunOnUiThread(delegate {
				bool lock_ = false;
				if (thread_ != null && !JThread.IsCurrentThread(thread_))
				{
					lock_ = true;
				}
				if (lock_)
				{
					BeginSynchronize();
				}
				
				try
				{
					// Null means the top form; the form is only marked here and is removed from
					// the stack later, after its Finish returns true.
					if (form == null)
					{
						form = (FormBase)formStack_.LastElement();
					}
					form.formProcMode_ = MODE_FINISH;
					
					DrawAllForms();

					/* 一つ下のFormのSoftLabelボタンを表示する */
					if (formStack_.Size() > 1)
					{
						Canvas canvas = Canvas.GetInstance();
						for (int i = formStack_.Size() - 1; i >= 0; i--)
						{
							form = (FormBase)formStack_.ElementAt(i);
							if (form.formProcMode_ == MODE_FINISH)
							{
								continue;
							}
							canvas.SetSoftLabel(form.leftSoftLabel_, form.rightSoftLabel_, form.softLabel3_, form.softLabel4_);
							
							/* ゲームフォーム制御 */
							if (form.formProcMode_ == MODE_DRAW)
							{
								form.formProcMode_ = MODE_PREUPDATE;
							}
							break;
						}
					}
				}
				finally
				{
					if (lock_)
					{
						EndSynchronize();
					}
				}
				return;
			}, true);
			
			return true;
		}

		/** 初期化と終了処理 */
		private void ExecuteInitAndFinish()
		{
			Canvas canvas = Canvas.GetInstance();
			IApplication app = IApplication.GetCurrentApp();
			SurfaceManagerBase surfaceManager = canvas.GetSurfaceManager();

			/* 非同期処理中の場合実行を許可しない */
			if (asyncThread_ != null)
			{
				return;
			}

			/* 非同期処理中に例外が発生していたら実行を許可しない */
			if (asyncException_ != null)
			{
				// The worker's exception surfaces on the update thread once and is then cleared.
				Exception e = asyncException_;
				asyncException_ = null;
				throw e;
			}

			/* 別スレッドで実行する */
			if (asyncChange_)
			{
				// The request is consumed, and asyncBeginTime_ is zeroed so the first Draw stamps
				// the start of the loading animation.
				asyncChange_ = false;
				asyncBeginTime_ = 0L;

				asyncThread_ = new JThread(delegate {
					try
					{
						_executeInitAndFinish();
					}
					catch (Exception e)
					{
						asyncException_ = e;
					}
					finally
					{
						// Clearing the field ends the form change: updates resume and Draw returns
						// to the forms.
						asyncThread_ = null;
					}
				});
				asyncThread_.Start();
			}
			/* メインスレッドで実行する */
			else
			{
				_executeInitAndFinish();
			}
		}

		private void _executeInitAndFinish()
		{
			Canvas canvas = Canvas.GetInstance();
			IApplication app = IApplication.GetCurrentApp();
			SurfaceManagerBase surfaceManager = canvas.GetSurfaceManager();

			/* 終了処理 */
			for (int i = formStack_.Size() - 1; i >= 0; i--)
			{
				FormBase form = (FormBase)formStack_.ElementAt(i);
				if (form.formProcMode_ == MODE_FINISH)
				{
					try
					{
						currentForm_ = form;
						
						if (form.Finish())
						{
							/* 初期化終了してスタックに積まれていないFormの場合に再度初期化されないように処理する */
							if (form.formProcMode_ == MODE_FINISH)
							{
								formStack_.RemoveElementAt(i);
							}
						}
						else if (!warning_)
						{
							warning_ = true;
							BririlinPlugin.ShowToast(form + " の Finish() で false が返されました。", 0);
						}
					}
					finally
					{
						currentForm_ = null;
					}

					// Touch components on game surfaces and the key buffer are cleared after every
					// transition, discarding input gathered for the previous form.
					if (surfaceManager != null)
					{
						Vector<SurfaceBase> surfaceList = surfaceManager.GetSurfaceList();
						for (int j = 0; j < surfaceList.Size(); j++)
						{
							SurfaceBase surface = surfaceList.ElementAt(j);
							if (surface.IsGameSurface())
							{
								surface.ClearTouchComponent();
							}
						}
					}

					canvas.ClearKeyBuffer();
				}
			}

			/* 初期化 */
			for (int i = 0; i < formStack_.Size(); i++)
			{
				FormBase form = (FormBase)formStack_.ElementAt(i);
				if (form.formProcMode_ == MODE_INIT)
				{
					try
					{
						currentForm_ = form;
						
						if (form.Init())
						{
							/* 終了済みならskipさせない */
							if (form.formProcMode_ == MODE_INIT)
							{
								form.formProcMode_ = MODE_PREUPDATE;
							}
						}
						else if (!warning_)
						{
							warning_ = true;
							BririlinPlugin.ShowToast(form + " の Init() で false が返されました。", 0);
						}
					}
					finally
					{
						currentForm_ = null;
					}

					if (surfaceManager != null)
					{
						Vector<SurfaceBase> surfaceList = surfaceManager.GetSurfaceList();
						for (int j = 0; j < surfaceList.Size(); j++)
						{
							SurfaceBase surface = surfaceList.ElementAt(j);
							if (surface.IsGameSurface())
							{
								surface.ClearTouchComponent();
							}
						}
					}

					canvas.ClearKeyBuffer();
				}
			}
		}

		/**
		 * スタック上のFormを実行します。
		 * @return 可能かどうか
		 */
		public bool Execute()
		{
			// _execute returns false after running a form's Update or when the service update
			// changed the top form, and Execute repeats it until a pass reaches the end-of-frame
			// work.
			do {} while (!_execute());

			/* 63/60 のコマ抜けを作らない */

			endUpdateTime_ = JSystem.CurrentTimeMillis();
			endUpdateForm_ = GetTopForm();
			if (endUpdateForm_ != null)
			{
				if (endUpdateForm_.formProcMode_ == MODE_FINISH || endUpdateForm_.formProcMode_ == MODE_INIT)
				{
					endUpdateForm_ = null;
				}
			}

			/* スロー中はコマ抜けしない */
			if (Config.DEBUG_SLOW && Canvas.GetInstance().CheckKeyState(Canvas.KEY_PLUS))
			{
				endUpdateForm_ = null;
			}

			return true;
		}

		private bool _execute()
		{
			BririlinBase bririlin = BririlinBase.GetInstance();

			try
			{
				thread_ = JThread.CurrentThread();

				Canvas canvas = Canvas.GetInstance();
				IApplication app = IApplication.GetCurrentApp();
				if (formStack_.Size() == 0)
				{
					return true;
				}

				// On termination the worker is interrupted and the stack is emptied without
				// calling Finish.
				if (app.IsTermination())
				{
					StopAsyncThread();
					
					formStack_.RemoveAllElements();
					return true;
				}

				SoundPlayer sound = SoundPlayer.GetInstance();
				SaveRecorder record = SaveRecorder.GetInstance();

				/* Keyguardで画面ロック中 */
				bool keyguard = false;
				/* 現在画面中 */
				bool visibe = app.Visibe();

				/* キーボタンで別画面からゲーム画面に戻った */
				if (record != null && keyguard != lastKeyguard_)
				{
					if (keyguard)
					{
						ProcessEvent(AppEventType.Sleep);
					}
				}
				lastKeyguard_ = keyguard;
				lastVisibleActivity_ = visibe;
				// While hidden, sound is suspended, catch-up is disabled and the loop sleeps 100
				// ms per call.
				if (keyguard || !visibe)
				{
					endUpdateForm_ = null;
					sound.Suspend();
					IApplication.Sleep(100);
					return true;
				}
				sound.Resume();

				SurfaceManagerBase surfaceManager = canvas.GetSurfaceManager();
				
				/* Service関連 */
				NotifyManager notify = NotifyManager.GetInstance();
				if (notify != null)
				{
					notify.UpdateValues();
				}

				// Spins while another thread holds LockUpdate; lockUpdateTime_ is stamped only on
				// the first spin.
				while (lockUpdate_)
				{
					if (lockUpdateTime_ == 0L)
					{
						lockUpdateTime_ = JSystem.CurrentTimeMillis();
					}
					JThread.Sleep(1L);
				}

				if (updateStartTime_ == JSystem.CurrentTimeMillis())
				{
					updateStartTime_++;
				}
				else
				{
					updateStartTime_ = JSystem.CurrentTimeMillis();
				}

				// The recorder is unlocked only by a pass that reaches the end of the frame.
				if (record != null)
				{
					record.Lock();
				}

				/* Resumeの処理 */
				if (resume_)
				{
					FormBase currentForm = (FormBase)formStack_.LastElement();
					try
					{
						currentForm_ = currentForm;

						/**
						 * 非ゲーム/ゲーム画面でResume後に終了するとFormが残留する現象を修正
						 */
						int proc = currentForm.GetProcessMode();
						// The resume retry ends only when the top form is live and its Resume()
						// returns true.
						if (proc != MODE_FINISH && proc != MODE_INIT && currentForm.Resume())
						{
							resume_ = false;
						}
						else if (!warning_)
						{
							warning_ = true;
							BririlinPlugin.ShowToast(currentForm + " の Resume() で false が返されました。", 0);
						}
					}
					finally
					{
						currentForm_ = null;
					}
				}

				/* 終了処理 */
				ExecuteInitAndFinish();

				/* 非同期初期化で終了チェック */
				if (app.IsTermination())
				{
					StopAsyncThread();

					formStack_.RemoveAllElements();
					return true;
				}
				
				if (showTerminationDialog_)
				{
					showTerminationDialog_ = false;

					/* ゲーム終了確認ダイアログ */
					if (DoTerminationDialog())
					{
						ProcessEvent(AppEventType.Exit);

						termination_ = true;
						RemoveAllForms();
						return true;
					}
				}

				/* イベント処理 */
				if (surfaceManager != null)
				{
					// Events are dispatched only while the top form is in PREUPDATE, that is after
					// it has drawn and before its next Update, or when the stack is empty.
					bool event_ = true;
					if (formStack_.Size() > 0)
					{
						FormBase currentForm = (FormBase)formStack_.LastElement();
						if (currentForm.formProcMode_ != MODE_PREUPDATE)
						{
							event_ = false;
						}
					}
					if (event_)
					{
						surfaceManager.DoEvents();
					}
				}

				/* 終了処理 */
				ExecuteInitAndFinish();

				// Paused or loading: only key state is refreshed and no form updates.
				if (pause_ || asyncThread_ != null)
				{
					PreUpdate();
				}
				else
				{
					/* 入力処理初期化 */
					if (!serviceUpdate_)
					{
						serviceUpdate_ = true;

						FormBase currentForm = GetTopForm();

						/* サービス処理 */
						if (bririlin != null)
						{
							bririlin.Update();
						}
						
						/* フォームが変わった時は処理しない */
						if (currentForm != GetTopForm())
						{
							return false;
						}
					}

					/* 下のフォームのメソッドを走らせない */
					for (int i = 0; i < formStack_.Size() - 1; i++)
					{
						FormBase form = (FormBase)formStack_.ElementAt(i);
						form.continuousUpdate_ = 0;
					}

					/* FEPパネル更新 */
					if (FepPanel.Current != null)
					{
						bool fep = FepPanel.Current.Update();
						if (fep)
						{
							/* FEP消去時のソフトラベルおよびキーをリセットする */
							ExecuteInitAndFinish();
						}
					}

					if (formStack_.Size() > 0)
					{
						FormBase form = (FormBase)formStack_.LastElement();

						// PreUpdate refreshes the key state before the first Update of this frame.
						if (form.formProcMode_ == MODE_PREUPDATE)
						{
							PreUpdate();
							form.formProcMode_ = MODE_UPDATE;
						}
						
						if (form.formProcMode_ == MODE_UPDATE)
						{

							// A different form from the last frame starts with no carry.
							if (endUpdateForm_ != form)
							{
								/* 起動直後などのコマスキップを作らない */
								frameRateBuf_ = 0;
							}

							// -1 means one Update per pass. Otherwise frame is the update rate
							// over the target fps plus whole periods from the carry. Example with
							// updateFrameRate_ 30 and target 60: frame 0 becomes 1, ms 33, carry
							// 16-33 = -17, extra 0, frame 1; the next computation has carry -34,
							// extra -1, frame 0 and carry -1, so that pass runs no Update.
							int frame = 1;
							if (form.updateFrameRate_ != -1)
							{
								frame = form.updateFrameRate_ / GetTargetFps();
								if (frame <= 0)
								{
									frame = 1;
								}
								
								int ms = 1000 / form.updateFrameRate_;
								frameRateBuf_ += 1000 / GetTargetFps() - ms;
								int extra = frameRateBuf_ / ms;
								frame += extra;
								frameRateBuf_ -= extra * ms;
							}

							/* frameSkip_ :: コマ落ちを抑制する場合はtrueにする */
							if (endUpdateForm_ == form && form.frameSkip_)
							{
							    long msec = JSystem.CurrentTimeMillis() - endUpdateTime_;
								if (msec < 1000)
								{
									/* 2秒 */
									int free = 2000 / GetTargetFps();
									if (msec > free)
									{
										msec = free;
									}
									
									int update = (form.updateFrameRate_ == -1) ? GetTargetFps() : form.updateFrameRate_;
									int remote = (int)(msec / (1000f / update) + 0.1f);
									if (frame < remote)
									{
										frame = remote;
									}
								}
							}

							try
							{
								currentForm_ = form;
								// Updates after the first are flagged as skipped frames. A true
								// Update moves UPDATE to DRAW, and between iterations DRAW goes
								// back to UPDATE so the next Update runs; the loop stops once the
								// top form changes. While the FEP panel is open, Update is not
								// called but the form still advances to DRAW.
								for (int i = 0; i < frame; i++)
								{
									if (i != 0)
									{
										frameSkipped_ = true;
									}
									if (FepPanel.Current != null || form.Update())
									{
										if (form.formProcMode_ == MODE_UPDATE)
										{
											form.formProcMode_ = MODE_DRAW;
										}
									}
									if (GetTopForm() != form)
									{
										/* Formが遷移したら処理を行わせない */
										break;
									}
									if (i + 1 < frame && form.formProcMode_ == MODE_DRAW)
									{
										form.formProcMode_ = MODE_UPDATE;
									}
								}
								frameSkipped_ = false;
							}
							finally
							{
								currentForm_ = null;
							}
							form.continuousUpdate_++;

							// Returning false makes Execute run another pass, which finds the form
							// in DRAW and completes the frame.
							return false;
						}
					}
				}

				if (record != null)
				{
					record.Unlock(true);
				}

				// Frame completion: release WaitLateUpdate callers, then pace and count the frame
				// in OnUpdated.
				waitLateUpdate_ = false;
				OnUpdated();
				
				serviceUpdate_ = false;

				/* 他スレッドから同期要求がされたらここで待つ */
				while (requestSynchronize_)
				{
					synchronizing_ = true;
					while (requestSynchronize_)
					{
						try
						{
							JThread.Sleep(1L);
						}
						catch (Exception consumed)
						{
						}
					}
					synchronizing_ = false;
					
					/* 同期解放待ちを確実に回避して他スレッドをSleepさせない */
					try
					{
						JThread.Yield();
						JThread.Sleep(10L);
					}
					catch (Exception consumed)
					{
					}
				}
				
				if (app.IsTermination())
				{
					StopAsyncThread();
					
					formStack_.RemoveAllElements();
				}

				return true;
			}
			catch (Exception e)
			{
				// Enables the pending save so the finally block below still writes it; the
				// exception is rethrown.
				if (bririlin != null && !bririlin.reserveSaveEnable)
				{
					/* onCreate()/onResume()実行中に発生した例外からの再スタートに使われます。 */
					bririlin.reserveSaveEnable = true;
				}
				throw e;
			}
			finally
			{
				if (bririlin != null && bririlin.reserveSaveEnable && bririlin.reserveSave != 0)
				{
					// 1 selects Save and 2 SaveAll; the request is cleared before trying, with up
					// to 3 attempts separated by a GC and a 500 ms sleep, and it is dropped after
					// the third failure.
					int reserve = bririlin.reserveSave;
					bririlin.reserveSave = 0;
					/* 保存に失敗したら3回までリトライ */
					for (int i = 0; i < 3; i++)
					{
						try
						{
							if (reserve == 1)
							{
								bririlin.Save();
							}
							else if (reserve == 2)
							{
								bririlin.SaveAll();
							}
							break;
						}
						catch (Exception e)
						{
							/* メモリが逼迫しているかもしれないのでガベージ */
							JSystem.Gc();
							JThread.Sleep(500L);
						}
					}
				}
			}
		}

		/**
		 * スタック上の最上部にあるFormを描画させます。
		 */
		public virtual void OnDraw()
		{
			Canvas canvas = Canvas.GetInstance();
			SurfaceManagerBase surfaceManager = canvas.GetSurfaceManager();
			
			if (formStack_.Size() == 0)
			{
				return;
			}

			if (asyncThread_ != null)
			{
				// Soft labels stay blank while the loading screen is shown.
				canvas.SetSoftLabel(string.Empty, string.Empty, null, null);
			}

			PreDraw();

			if (Config.COUNT_ENABLE)
			{
				/* 回数測定を行う場合は実行開始時にクリアする */
				Config.drawImageCount_ = 0;
				Config.drawStringCount_ = 0;
				Config.drawShapeCount_ = 0;

				Config.drawImageArea_ = 0;
				Config.drawSourceImageArea_ = 0;
			}

			// The counter wraps back to 0 at int.MaxValue.
			Config.checkCount_ = (Config.checkCount_ + 1) % int.MaxValue;

			/* タッチコンポーネントをクリアする */
			if (surfaceManager != null)
			{
				surfaceManager.ClearTouchComponent();
			}

			// DrawSkip suppresses painting for one call; the flag is reset below.
			if (!drawskip_)
			{
				/* 表面SurfaceViewのサイズが変わったら呼び出す */
				if (surfaceManager != null)
				{
					surfaceManager.AdjustSurfaceLayout();
				}

				/* 描画開始 */
				Graphics g = canvas.BeginPaint();
				// Without a Graphics nothing is painted this frame, but the mode change below
				// still happens.
				if (g != null)
				{
					if (surfaceChanged_)
					{
						DrawAllForms();
						surfaceChanged_ = false;
					}

					/* タッチコンポーネントを回収開始 */
					if (surfaceManager != null)
					{
						surfaceManager.BeginTouchRegist(g);
					}

					/* ゲーム描画 */
					if (surfaceManager != null)
					{
						surfaceManager.Draw(g);
					}

					if (printForm_ != null)
					{
						DrawPrintForm(g);
					}
				
					/* タッチコンポーネントを回収終了 */
					if (surfaceManager != null)
					{
						surfaceManager.EndTouchRegist(g);
					}

					/* タッチコンポーネント描画 */
					if (surfaceManager != null)
					{
						surfaceManager.DrawComponents(g);
					}

					/* 広告ロード中の描画 */
					InterstitialAd.DrawLoading(g);

					/* 描画終了 */
					canvas.EndPaint();
					
					/* 不要になったイメージキャッシュを解放します。 */
					Image.UnuseExpirationImages();
				}
			}
			
			// After drawing, the live top form returns to PREUPDATE, which allows events and its
			// next Update.
			if (formStack_.Size() > 0)
			{
				FormBase form = (FormBase)formStack_.LastElement();

				/* ゲームフォーム制御 */
				if (form.formProcMode_ != MODE_INIT && form.formProcMode_ != MODE_FINISH)
				{
					form.formProcMode_ = MODE_PREUPDATE;
				}
			}

			drawskip_ = false;

			Drawn();

			ResourceManager.CloseJarCache();

			if (IApplication.GetCurrentApp().IsTermination())
			{
				StopAsyncThread();
				
				formStack_.RemoveAllElements();
			}
		}

		/**
		 * ゲーム終了確認のためのダイアログを表示します。
		 */
		protected virtual bool DoTerminationDialog()
		{
			Dialog dialog = new Dialog(3, "確認");
			dialog.SetText("ゲームを終了します");
			
			int select = dialog.Show();
			// Only the dialog result 4 confirms termination.
			if (select == 4)
			{
				return true;
			}
			return false;
		}

		/**
		 * アプリケーション固有のサービスからResume()が呼び出される度、Resume()のコードを実行させます。
		 */
		public virtual void Resume()
		{
			resume_ = true;

			/* 物理キーバッファをクリアする */
			Canvas canvas = Canvas.GetInstance();
			SurfaceManagerBase surfaceManager = canvas.GetSurfaceManager();
			if (surfaceManager != null)
			{
				surfaceManager.ClearTouchComponent();
			}
			canvas.ClearKeyBuffer();
		}

		/**
		 * スタック上すべてのForm描画を強制します。
		 */
		public void DrawAllForms()
		{
			DrawAllForms(false);
		}
		
		/**
		 * スタック上すべてのForm描画を強制します。
		 * @param flush 表示直後にフリップするかどうか
		 */
		public void DrawAllForms(bool flush)
		{
			// Makes the next Draw paint every form on the stack; Draw clears the flag after each
			// call.
			drawall_ = true;
		}
		
		/**
		 * 描画を強制的に抑制します。
		 */
		public void DrawSkip()
		{
			drawskip_ = true;
		}
		
		/**
		 * 描画が強制的に抑制されているかどうか。
		 * @return true/false
		 */
		public bool IsDrawSkip()
		{
			return drawskip_;
		}
		
		/**
		 * フォーム処理を更新する前に必ず呼び出されるルーチンです。
		 * このメソッドで物理キーの情報を更新します。
		 */
		protected virtual void PreUpdate()
		{
			Canvas canvas = Canvas.GetInstance();
			/* キーの入力バッファを読み出し、入力状態を決定します。 */
			canvas.DecideKeyState();
		}
		
		/**
		 * フォーム処理更新が終了した時に呼び出されます。
		 */
		private void OnUpdated()
		{
			Canvas canvas = Canvas.GetInstance();
			
			// MoveToTop and MoveToDown clear softlabel_, skipping one UpdateSoftLabel call.
			if (softlabel_)
			{
				canvas.UpdateSoftLabel();
			}
			softlabel_ = true;

			/* 液晶バックライトを再びオン */
			Canvas.BackLight(true);
			
			// Pacing applies only with a target fps, e.g. 30 gives a 33 ms frame; with the debug
			// slow key held the frame becomes 1000 ms. On versions below 540, as reported by
			// GetUnityVarsion, the loop busy-waits from the last frame time while checking screen
			// rotation.
			if (tagFps_ > 0)
			{
				int tag_ = tagFps_;
				if (Config.DEBUG_SLOW && canvas.CheckKeyState(Canvas.KEY_PLUS))
				{
					tag_ = 1;
				}
				int delay_ = 1000 / tag_;
				if (BririlinPlugin.GetUnityVarsion() < 540)
				{
					try
					{
						Canvas cnv = Canvas.GetInstance();
						SurfaceManagerBase s_ = cnv.GetSurfaceManager();
						while (JSystem.CurrentTimeMillis() - oldTime_ < delay_)
						{
							JThread.Sleep(0L);
							s_.CheckScreenRotation();
						}
					}
					catch
					{
					}
				}
				oldTime_ = JSystem.CurrentTimeMillis();

				/* 時間が戻った、該当アニメーションを強制的に終わらせる */
				long term = JSystem.CurrentTimeMillis() - oldTime_;
				if (term < 0)
				{
					term = delay_;
				}
				
				// Frames are counted until a second has passed, then published as fps_, never
				// below 1.
				if (JSystem.CurrentTimeMillis() - fpsTime_ >= 1000)
				{
					fps_ = frameCount_;
					if (fps_ <= 0)
					{
						fps_ = 1;
					}
					frameCount_ = 0;
					fpsTime_ = JSystem.CurrentTimeMillis();
				}
				else
				{
					frameCount_++;
				}
				
				// State 1 starts a 50 ms vibration and switches to 2; in state 2 vibeTime_ drops
				// by the frame time until it reaches 0 and the state returns to idle.
				int flag = vibeFlag_;
				if (flag == 1)
				{
					Canvas.Vibrator(50);
					vibeFlag_ = 2;
				}
				else if (flag == 2)
				{
					vibeTime_ -= (int)term;
					if (vibeTime_ <= 0)
					{
						vibeFlag_ = 0;
						vibeTime_ = 0;
					}
				}
			}
			
			Updated();
		}

		/**
		 * フォーム処理更新が終了した時に呼び出されます。
		 */
		protected virtual void Updated()
		{
		}
		
		/**
		 * 各Form処理描画中に呼び出されます。
		 */
		protected virtual void PreDraw()
		{
		}
		
		/**
		 * 各Form処理終了時に呼び出されます。
		 */
		protected virtual void Drawn()
		{
		}

		/**
		 * 現在処理する可能性があるFormオブジェクトの数を取得する。
		 *
		 * @return Formオブジェクトの数
		 */
		public int GetFormsNum()
		{
			return formStack_.Size();
		}

		/**
		 * レイヤの一番上にあるFormを取得する。
		 *
		 * @return 一番上にあるForm、失敗すればnull
		 */
		public FormBase GetTopForm()
		{
			if (formStack_.Size() == 0)
			{
				return null;
			}
			
			return (FormBase)formStack_.LastElement();
		}

		/**
		 * レイヤの一番下にあるFormを取得する。
		 *
		 * @return 一番下にあるForm、失敗すればnull
		 */
		public FormBase GetDownForm()
		{
			if (formStack_.Size() == 0)
			{
				return null;
			}

			return (FormBase)formStack_.FirstElement();
		}

		/**
		 * 起動しているFormを終了します。
		 * @return 可能かどうか
		 */
		public bool RemoveAllForms()
		{
			// The Exit event goes out first (at most once); the forms are only marked, and their
			// Finish runs in a later ExecuteInitAndFinish.
			ProcessEvent(AppEventType.Exit);

			for (int i = 0; i < formStack_.Size(); i++)
			{
				FormBase form = (FormBase)formStack_.ElementAt(i);
				form.formProcMode_ = MODE_FINISH;
			}
			
			return true;
		}

		/**
		 * Finish()/Init()実行中など処理状態が不安定な場合にあるForm
		 * もしくは現在処理中のFormが取得できます。
		 * @return Form
		 */
		public FormBase GetCurrentForm()
		{
			if (currentForm_ == null)
			{
				return GetTopForm();
			}
			return currentForm_;
		}

		/**
		 * 指定したFormをレイヤの一番上に移動して描画するとともに、
		 * 前景のFormのメニュー文字列をFormのものに変更する。
		 *
		 * @param form スタックの一番上にするForm
		 */
		public void MoveToTop(FormBase form)
		{
			// Modes are unchanged and no Init runs; a form not yet on the stack is simply added on
			// top.
			formStack_.RemoveElement(form);
			formStack_.AddElement(form);
			
			Canvas canvas = Canvas.GetInstance();
			canvas.SetSoftLabel(form.leftSoftLabel_, form.rightSoftLabel_, form.softLabel3_, form.softLabel4_);
			
			DrawAllForms();
			softlabel_ = false;
		}

		/**
		 * 指定したFormをレイヤの一番下に移動して描画するとともに、
		 * 前景のFormのメニュー文字列をFormのものに変更する。
		 *
		 * @param form スタックの一番下にするForm
		 */
		public void MoveToDown(FormBase form)
		{
			formStack_.RemoveElement(form);
			formStack_.InsertElementAt(form, 0);
			
			Canvas canvas = Canvas.GetInstance();
			// Labels come from whichever form is now on top.
			form = (FormBase)formStack_.LastElement();
			canvas.SetSoftLabel(form.leftSoftLabel_, form.rightSoftLabel_, form.softLabel3_, form.softLabel4_);
			
			DrawAllForms();
			softlabel_ = false;
		}

		public void SetPrintForm(FormBase form)
		{
			// The previous form is finished before being replaced; null just removes it. Return
			// values of Init and Finish are ignored.
			if (printForm_ != null)
			{
				printForm_.Finish();
			}
			printForm_ = form;
			if (printForm_ != null)
			{
				printForm_.Init();
			}
		}

		private void DrawPrintForm(Graphics g)
		{
			// Drawn with the origin reset and no clip; its exceptions are discarded so OnDraw
			// continues.
			g.SetOrigin(0, 0);
			g.ClearClip();
			try
			{
				printForm_.Draw(g);
			}
			catch (Exception e)
			{
			}
		}

		public bool CheckUsable(FormBase form)
		{
			return form.formProcMode_ != MODE_FINISH;
		}

		/**
		 * ゲーム画面を描画します。
		 *
		 * @param g Graphics
		 */
		public void Draw(Graphics g)
		{
			try
			{
				// deltaTime is 0 on the first call, which stamps the loading start, and counts
				// milliseconds from it afterwards.
				if (asyncThread_ != null)
				{
					long deltaTime = 0L;
					if (asyncBeginTime_ == 0L)
					{
						asyncBeginTime_ = JSystem.CurrentTimeMillis();
					}
					else
					{
						deltaTime = JSystem.CurrentTimeMillis() - asyncBeginTime_;
					}

					if (asyncMethod_ != null)
					{
						asyncMethod_(g, deltaTime);
					}
					else
					{
						// Default loading screen: black fill, the text at the bottom right, and a
						// resource sprite scaled by 0.13 whose rotation advances by 30 every 100
						// ms (one counter step per 50 ms, halved).
						int[] clip = g.GetClip();
						
						SurfaceBase surface = SurfaceManagerBase.CurrentSurface;
						g.SetColor(0, 0, 0);
						g.FillRect(0, 0, surface.GetGameWidth(), surface.GetGameHeight());

						g.PushFont(8);
						int counter = (int)(JSystem.CurrentTimeMillis() - asyncBeginTime_) / 50;
						string str = "Loading";
						int wide = g.StringWidth(str);

						ResourceManager res = IApplication.GetCurrentApp().GetResource();
						g.PushMatrix(Matrix.ScaleTemporary(0.13f, 0.13f, 0f, 0f));
						g.PushMatrix(Matrix.RotateTemporary((counter / 2) * 30, 0.0f, 0.0f));
						res.DrawSeb(g, surface.GetGameWidth() - 4 - (wide / 2), surface.GetGameHeight() - 4 - 16, 2);
						g.PopMatrix();
						g.PopMatrix();

						g.SetColor(255, 255, 255);
						g.DrawString(str, surface.GetGameWidth() - 4 - wide, surface.GetGameHeight() - 4 - 0, 64);

						g.PopFont();
					}
				}
				else
				{
					// Forms are drawn bottom to top. Unless drawall_ is set, a form below the top
					// is drawn only if CheckMainWindow() is true; forms in INIT or FINISH are
					// never drawn.
					for (int i = 0; i < formStack_.Size(); i++)
					{
						FormBase form = (FormBase)formStack_.ElementAt(i);

						/* 1:全Formを描画 */
						if (!drawall_)
						{
							/* 2:最後のFormのみ描画 */
							if (i != formStack_.Size() - 1)
							{
								/* 3:メイン以外描画しない */
								if (!form.CheckMainWindow())
								{
									continue;
								}
							}
						}

						try
						{
							currentForm_ = form;

							if (form.formProcMode_ != MODE_INIT && form.formProcMode_ != MODE_FINISH)
							{
								bool gl = SurfaceManagerBase.IsAutoGLRender();
								if (gl)
								{
									g.BeginGLRender(true);
								}

								form.Draw(g);

								if (gl)
								{
									g.EndGLRender(false);
								}
							}
						}
						finally
						{
							currentForm_ = null;
						}
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions are logged only when Config.PRINT is set, and drawall_ is still
				// cleared.
				if (Config.PRINT)
				{
  				    Log.Info(e);
				}
			}
			drawall_ = false;
		}

		/* ロード中に表示するアニメーション */
		public void DrawLoading(Graphics g)
		{
			/* 利用者がオーバーライド */
			if (asyncMethod_ != null)
			{
				// Unlike Draw, this does not stamp asyncBeginTime_; elapsed time is measured from
				// its current value.
				asyncMethod_(g, JSystem.CurrentTimeMillis() - asyncBeginTime_);
			}
			else
			{
				int[] clip = g.GetClip();
				
				SurfaceBase surface = SurfaceManagerBase.CurrentSurface;
				g.SetColor(0, 0, 0);
				g.FillRect(0, 0, surface.GetGameWidth(), surface.GetGameHeight());

				g.PushFont(8);
				int counter = (int)(JSystem.CurrentTimeMillis() - asyncBeginTime_) / 50;
				string str = "Loading";
				int wide = g.StringWidth(str);

				ResourceManager res = IApplication.GetCurrentApp().GetResource();
				g.PushMatrix(Matrix.ScaleTemporary(0.13f, 0.13f, 0f, 0f));
				g.PushMatrix(Matrix.RotateTemporary((counter / 2) * 30, 0.0f, 0.0f));
				res.DrawSeb(g, surface.GetGameWidth() - 4 - (wide / 2), surface.GetGameHeight() - 4 - 16, 2);
				g.PopMatrix();
				g.PopMatrix();

				g.SetColor(255, 255, 255);
				g.DrawString(str, surface.GetGameWidth() - 4 - wide, surface.GetGameHeight() - 4 - 0, 64);

				g.PopFont();
			}
		}

		/**
		 * ゲーム終了時に確認のダイアログを表示するようにします。
		 */
		public void ShowTerminationDialog()
		{
			showTerminationDialog_ = true;

			// Deactivate clears endUpdateForm_, so no catch-up burst follows the dialog.
			Deactivate();
		}

		public bool CheckShowTerminationDialog()
		{
			return showTerminationDialog_;
		}

		public void SetPause(bool b)
		{
			pause_ = b;
			if (pause_ && !pauseToast_)
			{
				pauseToast_ = true;
			}

			// Pausing also disables catch-up; unpausing changes nothing else.
			if (b)
			{
				Deactivate();
			}
		}

		public bool IsPause()
		{
			return pause_;
		}

		public void SurfaceChanged()
		{
			surfaceChanged_ = true;
		}

		private void BeginSynchronize()
		{
			// Waits until no other request is in progress, raises its own, then waits until the
			// update thread acknowledges; on return the update loop is parked until
			// EndSynchronize.
			while (requestSynchronize_ || synchronizing_)
			{
				try
				{
					JThread.Sleep(1L);
				}
				catch (Exception consumed)
				{
				}
			}

			synchronizing_ = false;
			requestSynchronize_ = true;
			while (!synchronizing_)
			{
				try
				{
					JThread.Sleep(1L);
				}
				catch (Exception consumed)
				{
				}
			}
		}

		private void EndSynchronize()
		{
			requestSynchronize_ = false;
		}

		internal void ProcessEvent(AppEvent evt)
		{
			// Exit is delivered at most once; any event goes from the top form down until a live
			// form reports it handled.
			if (evt.Type == AppEventType.Exit)
			{
				if (notifiedExitEvent_)
				{
					return;
				}
				notifiedExitEvent_ = true;
			}

			for (int i = formStack_.Size() - 1; i >= 0; i--)
			{
				FormBase form = (FormBase)formStack_.ElementAt(i);
				if (form != null && form.IsAlive() && form.ProcessEvent(evt))
				{
					break;
				}
			}
		}

		internal void ProcessBackKey()
		{
			// If no live form consumes the back key, the termination dialog is requested.
			for (int i = formStack_.Size() - 1; i >= 0; i--)
			{
				FormBase form = (FormBase)formStack_.ElementAt(i);
				if (form != null && form.IsAlive() && form.ProcessBackKey())
				{
					return;
				}
			}
			ShowTerminationDialog();
		}

		internal static void ProcessEvent(AppEventType type, params object[] args)
		{
			// Without an application or a form manager the event is dropped.
			IApplication app = IApplication.GetCurrentApp();
			if (app == null)
			{
				return;
			}

			FormManagerBase formManager = app.GetFormManager();
			if (formManager == null)
			{
				return;
			}

			formManager.ProcessEvent(new AppEvent(type, args));
		}

		/* スクリーンショットを取る */
		public void Capture(SurfaceBase view, string[] captureTables = null, OnCaptureCompleted method = null, bool saveToTmpDirectory = false, bool fullscreen = true)
		{
			// The work runs on a new thread; updates are paused and fullscreen optionally forced,
			// and both are restored when it ends.
			IApplication app = IApplication.GetCurrentApp();
			Canvas canvas = Canvas.GetInstance();

			/* スクリーンショット中は更新ポーズをする */
			bool pause = IsPause();
			if (!pause)
			{
				SetPause(true);
			}
			
			/* capturesが指定できない場合のデフォルト条件 */
			if (captureTables == null)
			{
				/* スマートフォン５インチと１３インチのサイズを採用する */
				if (Config.LANDSCAPE_GAME)
				{
					captureTables = new string[] {
						"2208:1242,_2208_1242_55inch",
						"2732:2048,_2732_2048_129inch"
					};
				}
				else
				{
					captureTables = new string[] {
						"1242:2208,_1242_2208_55inch",
						"2048:2732,_2048_2732_129inch"
					};
				}
			}

			bool bkFullscreen_ = canvas.IsFullscreen();
			if (fullscreen)
			{
				canvas.Fullscreen(true);
			}

			capturing_ = true;
			int stopFrame_ = IApplication.GetCurrentApp().GetTotalFrames();
			JThread thread_ = new JThread(delegate {
				try
				{
					/* 的にあったサイズの表をループして一個一個スクリーンショットを撮る */
					try
					{
						List<string> saveFiles = new List<string>();
						
						for (int i = 0; i < captureTables.Length; i++)
						{
							string capture = (string)captureTables[i];
							
							string tmp = "temporary_screenshot" + captureCount_ + ".png";
							if (Config.UNITY_EDITOR)
							{
								tmp = app.GetDataPath() + "/" + tmp;
							}

							captureCount_++;
							
							// Example: "2208:1242,_2208_1242_55inch" gives width 2208, height 1242
							// and the suffix in info[1].
							string[] info = capture.Trim().Split(',');
							for (int j = 0; j < info.Length; j++)
							{
								info[j] = info[j].Trim();
							}

							int width = 0;
							int height = 0;
							if (0 < info.Length && info[0].Length > 0)
							{
								string[] size = info[0].Split(':');
								width = int.Parse(size[0]);
								height = int.Parse(size[1]);
							}

							/* ui.cs内で取得されるViewの偏りを回避するためのウエイト */
							for (;;)
							{
								// Polls the UI thread until at least 10 frames have passed since
								// stopFrame_, then changes the aspect ratio.
								bool result = (bool)IApplication.GetCurrentApp().RunOnUiThread(delegate
								{
									if (IApplication.GetCurrentApp().GetTotalFrames() - stopFrame_ < 10)
									{
										return false;
									}
									stopFrame_ = IApplication.GetCurrentApp().GetTotalFrames();
									
									/* Viewのサイズを変更する */
									if (width != 0)
									{
										canvas.SetAspectRatio(width, height);
									}
									return true;
								}, true);
								if (result)
								{
									break;
								}
							}

							/* スクリーンショットが出来上がるまでウエイトをして待つ */
							for (;;)
							{
								// Another 10 frames must pass before the screenshot is requested.
								bool result = (bool)IApplication.GetCurrentApp().RunOnUiThread(delegate
								{
									if (IApplication.GetCurrentApp().GetTotalFrames() - stopFrame_ < 10)
									{
										return false;
									}
									stopFrame_ = IApplication.GetCurrentApp().GetTotalFrames();
									
									UnityEngine.Application.CaptureScreenshot(tmp);
									return true;
								}, true);
								if (result)
								{
									break;
								}
							}

							/* Fix for iPhone */
							if (!Config.UNITY_EDITOR)
							{
								switch (UnityEngine.Application.platform)
								{
								case UnityEngine.RuntimePlatform.IPhonePlayer:
								case UnityEngine.RuntimePlatform.Android:
									tmp = UnityEngine.Application.persistentDataPath + "/" + tmp;
									break;
								}
							}

							/* intervalで指示したミリ秒分待って保存する */
							bool loop = false;
							// Polls every 10 ms for the file, then loads and deletes it on the UI
							// thread. An image under 100 pixels in both dimensions returns false,
							// and i-- repeats the same table entry.
							for (;;)
							{
								if (File.Exists(tmp))
								{
									loop = (bool)IApplication.GetCurrentApp().RunOnUiThread(delegate
									{
										byte[] bytes = File.ReadAllBytes(tmp);
										File.Delete(tmp);

										float ratio = app.GetScaleRatio(false);

										Image capture_ = Image.Load(bytes, Image.Format.ARGB32, Image.Filter.Trilinear);
										if (capture_.GetWidth() < 100 && capture_.GetHeight() < 100)
										{
											/* 変なフレームバッファを掴んだ可能性が高いので並んでるSurfaceが回るまで待つ */
											return false;
										}

										try
										{
											/* 比率が同じ場合は拡大縮小する */
											if (width == 0)
											{
												// With no size, the view's rectangle is cropped and
												// scaled by 100/ratio.
												capture_.Resize((int)(((float)view.GetWidth() * 100) / ratio + 0.1f), (int)(((float)view.GetHeight() * 100) / ratio - 1 + 0.1f), view.GetX(), view.GetY(), view.GetWidth(), view.GetHeight() - 1);
											}
											/* 比率が同じではない場合はアスペクトを補正する */
											else
											{
												/* 厳密には一致していないがちょうどいい値に丸められるようにAPGで誤差を減らしている */
												int temp = (int)((float)capture_.GetWidth() * height / width + 0.1f);
												if (temp <= capture_.GetHeight())
												{
													capture_.Resize(width, height, 0, 0, capture_.GetWidth(), temp);
												}
												else
												{
													/* 上と下の画像が切れて書き出されている場合はキレイにできない */
													Image tmp_ = Image.CreateImage(capture_.GetWidth(), temp, Image.Format.ARGB32, Image.Filter.Trilinear);
													int[] cuts = new int[tmp_.GetWidth() * tmp_.GetHeight()];
													for (int q = 0; q < cuts.Length; q++)
													{
														cuts[q] = unchecked((int)0xFF000000);
													}
													capture_.GetARGBPixels(0, 0, capture_.GetWidth(), capture_.GetHeight(), cuts, 0);
													tmp_.SetARGBPixels(0, 0, tmp_.GetWidth(), tmp_.GetHeight(), cuts, 0);
													capture_.Dispose();
													capture_ = tmp_;
													capture_.Resize(width, height, 0, 0, capture_.GetWidth(), capture_.GetHeight());
												}
											}

											/* 画像を出力する */
											string suffix = "{date}";
											if (1 < info.Length && info[1].Length > 0)
											{
												suffix += info[1];
											}
											string file = null;
											if (saveToTmpDirectory)
											{
												BririlinPlugin.SaveToTmpCaptureDirectory(suffix + ".png", ((UnityEngine.Texture2D)capture_.GetImage()).EncodeToPNG(), out file);
											}
											else
											{
												BririlinPlugin.SaveToSd(suffix + ".png", ((UnityEngine.Texture2D)capture_.GetImage()).EncodeToPNG(), out file);
											}
											if (file != null)
											{
												saveFiles.Add(file);
											}
										}
										catch (Exception t)
										{
											Log.Info(t);
										}
										finally
										{
											if (capture_ != null)
											{
												capture_.Dispose();
											}
											capture_ = null;
										}

										return true;
									}, true);
									break;
								}
								else
								{
									JThread.Sleep(10L);
								}
							}

							if (!loop)
							{
								i--;
							}

							stopFrame_ = IApplication.GetCurrentApp().GetTotalFrames();
						}
						
						if (method != null)
						{
							// The callback runs on the worker thread with the saved paths.
							method(saveFiles.ToArray());
						}
					}
					catch (Exception e)
					{
						BririlinPlugin.ShowToast(string.Empty + e, 0);
					}
				}
				finally
				{
					// Pause is lifted only if this call set it; capture state, fullscreen and
					// aspect are restored even after an error.
					if (!pause)
					{
						SetPause(false);
					}
					capturing_ = false;
					canvas.Fullscreen(bkFullscreen_);
					canvas.SetAspectRatio();
				}
			});
			thread_.Start();
		}

		public bool IsCapturing()
		{
			return capturing_;
		}
		
		internal bool WaitLateUpdate()
		{
			// On the UI thread this returns at once; otherwise it spins until _execute completes a
			// frame, returning false early if the application reports it is waiting.
			if (IApplication.GetCurrentApp().CheckUiThread())
			{
				return true;
			}

			waitLateUpdate_ = true;
			while (waitLateUpdate_)
			{
				JThread.Sleep(1L);
				if (IApplication.GetCurrentApp().IsWaiting())
				{
					waitLateUpdate_ = false;
					return false;
				}
			}
			return true;
		}

		internal void LockUpdate()
		{
			lock (lockUpdateLock_)
			{
				// Locks nest; the blocked-time stamp is reset only on the first acquisition.
				if (!lockUpdate_)
				{
					lockUpdateTime_ = 0L;
				}
				lockUpdate_ = true;
				lockUpdateCount_++;
			}
		}

		internal long UnlockUpdate()
		{
			lock (lockUpdateLock_)
			{
				// The count is clamped at 0. Only the final release returns a value, the
				// milliseconds the update loop spent blocked, or 0 if it never spun.
				lockUpdateCount_--;
				if (lockUpdateCount_ <= 0)
				{
					/* ロック数が何かの事情で合わなくなって不整合を起こしても整合をとる */
					lockUpdateCount_ = 0;

					lockUpdate_ = false;
					if (lockUpdateTime_ == 0L)
					{
						return 0L;
					}
					return JSystem.CurrentTimeMillis() - lockUpdateTime_;
				}
				return 0L;
			}
		}

		internal long GetUpdateStartTime()
		{
			return updateStartTime_;
		}

		public int GetFps()
		{
			return fps_;
		}

		public void StartVibrator(int ms)
		{
			vibeFlag_ = 1;
			vibeTime_ = ms;
		}

		public void StopVibrator()
		{
			vibeFlag_ = 0;
		}

		public void SetTargetFps(int fps)
		{
			tagFps_ = fps;
		}

		public int GetTargetFps()
		{
			/* 描画スキップせず1秒間に120回描画する */
			if (IsFormChanging())
			{
				return 120;
			}

			FormBase top = GetTopForm();
			if (top != null && top.frameRate_ != -1)
			{
				return top.frameRate_;
			}
			return tagFps_;
		}

		internal void Deactivate()
		{
			endUpdateForm_ = null;
		}

		public bool IsFrameSkipped()
		{
			return frameSkipped_;
		}

		private void StopAsyncThread()
		{
			/* 強制的に中断させて状態をNEWに戻す */
			if (asyncThread_ == null)
			{
				return;
			}
			
			// Interrupts the worker; any exception is kept for the next ExecuteInitAndFinish, and
			// the field is cleared regardless.
			try
			{
				asyncThread_.Interrupt();
			}
			catch (Exception e)
			{
				asyncException_ = e;
			}
			finally
			{
				asyncThread_ = null;
			}
		}

		public bool IsFormChanging()
		{
			// True both while a background change is requested and while it runs.
			return asyncThread_ != null || asyncChange_;
		}
		
		public void SetAsyncMethod(AsyncMethod method)
		{
			asyncMethod_ = method;
		}
		
		/// <summary>
		/// Custom loading drawer; receives the Graphics and the milliseconds since loading began.
		/// </summary>
		public delegate void AsyncMethod(Graphics g, long deltaTime);
		
		public delegate void OnCaptureCompleted(string[] files);
	}
}
