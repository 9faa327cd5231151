/*
 * Runs the app's boot screen and loads the game's data in the background. Init rebuilds missing
 * save-slot summaries, sets up the common and loading-screen resources, then starts a worker
 * thread on this same object. Run moves through boot, optional online registration, loading and a
 * short wait, then sets the finish state. The worker writes state_, loadCnt_, bowWait_, error_ and
 * e_, and the per-frame Update and Draw read them. Update shows an error dialog or switches to the
 * title form, and Draw paints the progress bar and animated dots.
 */
namespace form
{
	using System.Text;

	using IApplication = bririlin.unity.ui.IApplication;
	using Image = bririlin.unity.ui.Image;
	using bririlin.unity.util;
	using IOException = java.io.IOException;
	using InputStream = java.io.InputStream;
	using Exception = System.Exception;
	using FormBase = bririlin.unity.form.FormBase;
	using JarInflater = bririlin.unity.util.JarInflater;
	using DelayEvent = game.DelayEvent;
	using Human = game.Human;
	using Map = game.Map;
	using MapChip = game.MapChip;
	using MainPanel = dalviren.panel.MainPanel;
	using RecordStore = bririlin.unity.io.RecordStore;
	using Graphics = bririlin.unity.ui.Graphics;
	using TextLayout = bririlin.unity.ui.TextLayout;
	using Storage = bririlin.unity.io.Storage;
	using ResourceManager = bririlin.unity.ui.ResourceManager;
	using JString = java.lang.JString;

	/// <summary>
	/// Implements JRunnable so Init can pass this instance as the body of the worker thread that
	/// calls Run.
	/// </summary>
	public class BootForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Update wraps frame_ at WAIT * 4, so it cycles through 0..15.
		/// </summary>
		private const int WAIT = 4;

		/// <summary>
		/// Indices into resLoad_.seb: LOAD is the backdrop that LoadBox draws and Update steps
		/// every frame. MINAKO1 is drawn animated while bowWait_ is 0, and MINAKO2 is drawn at
		/// frame 0 while bowWait_ is positive.
		/// </summary>
		private const int RESLOAD_SEB_LOAD = 0;
		private const int RESLOAD_SEB_MINAKO1 = 1;
		private const int RESLOAD_SEB_MINAKO2 = 2;

		/// <summary>
		/// Run moves BOOT to REGIST or LOAD, REGIST to LOAD, and LOAD to FINISH. ERROR is entered
		/// from any failing phase, and these values also index softLabels_.
		/// </summary>
		private const int STATE_BOOT = 0;
		private const int STATE_LOAD = 1;
		private const int STATE_REGIST = 2;
		private const int STATE_ERROR = 3;
		private const int STATE_FINISH = 4;

		/// <summary>
		/// One label pair per state value, indexed by ChangeState; every pair here is SOFT_NONE.
		/// </summary>
		private static int[][] softLabels_ = new int[][]{new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}, new int[]{main.AppData.SOFT_NONE, main.AppData.SOFT_NONE}};

		private int frame_;
		/// <summary>
		/// Grows once per LoadBox call and picks the animation frame of the animated figure.
		/// </summary>
		private int loop_;
		/// <summary>
		/// Run sets this to 5 ticks of 50 ms after loading. While it is positive, the dots are
		/// hidden and the still figure is drawn.
		/// </summary>
		private int bowWait_;

		/// <summary>
		/// Progress total and count for the bar; Load sets the total to 25 and raises the count
		/// once per step.
		/// </summary>
		private int loadMax_;
		private int loadCnt_;
		/// <summary>
		/// Number of trailing dots, 0..3, advanced by Draw every 200 ms; a loadDotTime_ of 0 means
		/// the timer has not started yet.
		/// </summary>
		private int loadDotNum_;
		private long loadDotTime_;

		/// <summary>
		/// Reply bytes from the registration call, or null when registration was skipped; Run
		/// parses its second line as a version number.
		/// </summary>
		private byte[] regist_;

		private string error_;
		/// <summary>
		/// Checkpoint number written before each step of Run and Load, so the error dialog can show
		/// how far the boot got; Init sets it to -1.
		/// </summary>
		private int errLine_;
		private string errEx_;

		/// <summary>
		/// Worker thread started by Init; Run clears it on every exit path.
		/// </summary>
		private java.lang.JThread th_;
		/// <summary>
		/// Exception caught by Run's failure handlers, shown in the error text and passed to
		/// SpForm.
		/// </summary>
		private System.Exception e_;

		/// <summary>
		/// Loading-screen graphics read from load.dat in Init and disposed in Finish.
		/// </summary>
		public bririlin.unity.ui.ResourceManager resLoad_;

		/// <summary>
		/// Written on the worker thread through ChangeState and read each frame by Update and Draw.
		/// </summary>
		private int state_;

		public BootForm() : base(main.AppData.FORMID_BOOT)
		{
		}

		public override string ToString()
		{
			return "BootForm:" + state_;
		}

		public override bool Init()
		{
			base.Init();
			errLine_ = -1;
			errEx_ = null;
			Image.DEFAULT_FORMAT = Image.Format.ARGB4444;
			// When no system save can be loaded, InitApp creates the record store and writes a
			// default system save first.
			if(apdat_.LoadSystem() == false)
			{
				InitApp();
			}
			bool update = false;
			// Each row holds a date int slot, a name string slot, a money string slot, and the
			// record index of that save in the system store.
			foreach(var key in new[]{
				new []{main.AppData.SYSSAVEI_SAVE1_DATE, main.AppData.SYSSAVES_SAVE1_NAME, main.AppData.SYSSAVES_SAVE1_MONEY, main.AppData.RSSYS_SAVE1},
				new []{main.AppData.SYSSAVEI_SAVE2_DATE, main.AppData.SYSSAVES_SAVE2_NAME, main.AppData.SYSSAVES_SAVE2_MONEY, main.AppData.RSSYS_SAVE2},
				new []{main.AppData.SYSSAVEI_AUTO1_DATE, main.AppData.SYSSAVES_AUTO1_NAME, main.AppData.SYSSAVES_AUTO1_MONEY, main.AppData.RSSYS_AUTO1},
				new []{main.AppData.SYSSAVEI_AUTO2_DATE, main.AppData.SYSSAVES_AUTO2_NAME, main.AppData.SYSSAVES_AUTO2_MONEY, main.AppData.RSSYS_AUTO2},
				})
			{
				int dateIdx = key[0];
				int nameIdx = key[1];
				int moneyIdx = key[2];
				int rsIdx = key[3];
				// A date of -1 marks a missing summary, so it is rebuilt from the save record
				// itself.
				if(apdat_.sysSave_.ints[dateIdx] == -1)
				{
					try
					{
						byte[] bs = RecordStore.ReadRecord(main.AppData.RS_SYSTEM, rsIdx);
						bririlin.unity.util.Property save = new bririlin.unity.util.Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
						save.Load(bs);
						// Packs the date as year * 10000 + month * 100 + week; for example, year
						// 3, month 4, week 2 gives 30402.
						apdat_.sysSave_.ints[dateIdx] = save.ints[main.AppData.SAVEI_YEAR] * 100 * 100 + save.ints[main.AppData.SAVEI_MONTH] * 100 + save.ints[main.AppData.SAVEI_WEEK];
						apdat_.sysSave_.strs[moneyIdx] = java.lang.JString.ValueOf(save.lngs[main.AppData.SAVEL_MONEY]);
						apdat_.sysSave_.strs[nameIdx] = save.strs[main.AppData.SAVES_NAME];
						update = true;
					}
					catch(System.Exception)
					{
						// An unreadable record leaves that slot at -1, and the loop moves to the
						// next slot.
						continue;
					}
				}
			}
			// The system save is written once, and only if at least one summary was rebuilt.
			if(update)
			{
				apdat_.SaveSystem();
			}
			canvas_.SetKeyRepeatInterval(10);
			canvas_.SetKeyDoubleInterval(4);
			// Releases any earlier common resource manager before a new one replaces it.
			if(apdat_.resCom_ != null)
			{
				apdat_.resCom_.Dispose();
			}
			apdat_.resCom_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resCom_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_COM));
			resLoad_ = new bririlin.unity.ui.ResourceManager();
			resLoad_.Load(bririlin.unity.io.Storage.Read(3, false, "load.dat"));
			Graphics.SetAutoTextLayout(true);
			loop_ = 0;
			bowWait_ = 0;
			loadDotNum_ = 0;
			loadDotTime_ = 0;
			// Must come before the thread starts, because Run does its first setup only when
			// state_ is BOOT.
			ChangeState(STATE_BOOT);
			// Mirrors the stored closeAd flag: 0 stays 0, and any other value becomes 1.
			if(apdat_.sysSave_.ints[main.AppData.SYSSAVEI_closeAd] == 0) {
				main.AppData.m_IsPaySuccess_removeAD = 0;
			} else {
				main.AppData.m_IsPaySuccess_removeAD = 1;
			}

			// Error and reply are cleared before Start, since Run begins on another thread at once
			// and writes both.
			error_ = null;
			regist_ = null;
			th_ = new java.lang.JThread(this);
			th_.Start();

			return true;
		}

		public override bool Update()
		{
			base.Update();
			if(resLoad_ != null)
			{
				// Steps the backdrop animation every frame, even while the worker is still busy.
				resLoad_.seb[RESLOAD_SEB_LOAD].Frame();
			}
			// A pulse of key code 2 toggles the global debug flag.
			if(canvas_.CheckKeyPulse(2))
			{
				bririlin.common.cfg.Config.SHOW_DEBUG = !bririlin.common.cfg.Config.SHOW_DEBUG;
			}
			frame_ = (frame_ + 1) % (WAIT * 4);

			// Login gate. If the SDK has reported, it calls TalkingDataGA.Login; if the platform
			// does not use SDK login, it calls AtlanticLogin. Either branch clears
			// waitLoadingLogin, so the gate runs once. Otherwise it logs and tries again next
			// frame. Run waits on loginFinish after loading.
			if(GameDefines.useMScript && GameDefines.waitLoadingLogin && GameDefines.IsUseAdOff == false) {
				UnityEngine.Debug.LogWarning("waitLoadingLogin ");

				if(GameDefines.sdkHasTellUseMScript) {
					UnityEngine.Debug.LogWarning("sdkHasTellUseMScript ");
					
					UnityEngine.Debug.LogWarning("hasAsksdkLogin ");
					GameDefines.hasAsksdkLogin = true;
					GameDefines.waitLoadingLogin = false;

					TalkingDataGA.Login();
				} else if(ThirdPartyPlatform.useSDKLogin == false) {
					UnityEngine.Debug.LogWarning("useSDKLogin ");
					GameDefines.hasAsksdkLogin = true;
					GameDefines.waitLoadingLogin = false;

					ThirdPartyPlatform.AtlanticLogin();
				} else {
					UnityEngine.Debug.LogWarning("useSDKLogin else");
				}
			}

			// On the first error frame the dialog is built and pushed. On later frames dialog_ is
			// set, so all forms are removed, and SpForm is pushed when keypad bit 2048 is held.
			if(state_ == STATE_ERROR)
			{
				if(dialog_ != null)
				{
					formMan_.RemoveAllForms();
					if((canvas_.GetKeypadState() & 2048) != 0)
					{
						formMan_.Push(new SpForm(e_));
					}
					return true;
				}
				System.Text.StringBuilder text;
				// The in-game dialog needs the common resources; without them a native dialog
				// shows the plain message.
				if(apdat_.resCom_ != null)
				{
					int j;
					text = new System.Text.StringBuilder("line:" + errLine_ + "\nex:" + errEx_ + "\nstr:" + error_.Trim() + "\nerr:" + e_);
					// Walks backwards so removing a character does not shift indexes still to be
					// visited. It drops whitespace other than newline, space and ideographic
					// space, such as tab or carriage return.
					for(j = text.Length - 1; j >= 0; j--)
					{
						if(text[j].ToString().Trim().Length <= 0 &&
							text[j] != '\n' && text[j] != ' ' && text[j] != '　')
						{
							text.Remove(j, 1);
						}
					}
					// The dialog shows the short message, and its error_ field holds the detailed
					// text built above.
					dialog_ = SubForm.MakeDialog(error_);
					dialog_.value1_ = 1;
					dialog_.error_ = text.ToString();
					return formMan_.Push(dialog_);
				}
				bririlin.unity.native.util.Dialog dl = new bririlin.unity.native.util.Dialog(0, "ｴﾗｰ");
				dl.SetText(error_);
				dl.Show();
				formMan_.RemoveAllForms();
				if((canvas_.GetKeypadState() & 2048) != 0) {
					formMan_.Push(new SpForm(e_));
				}
				return true;
			}
			// Once the worker reaches FINISH, each Update hands control to the title form.
			if(state_ == STATE_FINISH)
			{
				formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
			}
			return true;
		}
		public void SmartBeginPaint(bririlin.unity.ui.Graphics g)
		{
			// Fills the whole game area and centres a 240 by 240 layout; for a width of 480 the
			// origin x is (480 - 240) / 2 = 120.
			g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(70, 28, 142));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
		}
		public override void Draw(bririlin.unity.ui.Graphics g)
		{
			base.Draw(g);
			SmartBeginPaint(g);
			// The dots animate only while loading or registering. The first frame stamps the time,
			// and every 200 ms or more the count steps 0, 1, 2, 3, 0.
			if(state_ == STATE_LOAD || state_ == STATE_REGIST)
			{
				if(loadDotTime_ == 0)
				{
					loadDotTime_ = java.lang.JSystem.CurrentTimeMillis();
				}
				if(java.lang.JSystem.CurrentTimeMillis() - loadDotTime_ >= 200)
				{
					loadDotNum_ = (loadDotNum_ + 1) % 4;
					loadDotTime_ = java.lang.JSystem.CurrentTimeMillis();
				}
			}
			// During BOOT only the backdrop colour from SmartBeginPaint is drawn.
			if(state_ == STATE_BOOT)
			{
			}
			else if(state_ == STATE_LOAD)
			{
				string str = LT("ｱﾌﾟﾘ起動中");
				if(bowWait_ == 0)
				{
					for(int j = 0; j < loadDotNum_; j++)
					{
						str += ".";
					}
				}
				// Uses the counts that the worker thread updates, so the bar grows while Load
				// runs.
				LoadBox(g, str, loadCnt_, loadMax_);
			}
			else if(state_ == STATE_REGIST)
			{
				string str = LT("認証中");
				if(bowWait_ == 0)
				{
					for(int j = 0; j < loadDotNum_; j++)
					{
						str += ".";
					}
				}
				// Passing 0 as the total makes LoadBox skip the bar, so only the text and figure
				// show.
				LoadBox(g, str, 0, 0);
			}
			// Resets the origin so later drawing is not shifted by the centring offset.
			g.SetOrigin(0, 0);
		}

		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		public override bool Finish()
		{
			base.Finish();
			// Releases the loading-screen graphics; Update checks resLoad_ for null before
			// stepping it.
			if(resLoad_ != null)
			{
				resLoad_.Dispose();
			}
			resLoad_ = null;
			return true;
		}

		public void LoadBox(bririlin.unity.ui.Graphics g, string str, int cnt, int num)
		{
			// Nothing is drawn while the form is inactive, and loop_ does not advance.
			if(Active() == false) {
				return;
			}

			g.SetSharpnessEnable(true, 1, 48, 48);
			resLoad_.DrawSeb(g, 0, 0, RESLOAD_SEB_LOAD);
			// The guard keeps cnt * CAN_WIDTH / num from dividing by zero. The width scales to 83
			// px, so cnt 10 of 25 gives 830 / 25 = 33 px.
			if(num > 0)
			{
				int CAN_WIDTH = 83;
				// A 4 px base bar at rows 130..133, then four 1 px lines at rows 129..132 drawn
				// over it in lighter shades.
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(160, 0, 164));
				g.FillRect(54 + 4, 130, cnt * CAN_WIDTH / num, 4);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 71, 188));
				g.FillRect(54 + 4, 129, cnt * CAN_WIDTH / num, 1);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 89, 194));
				g.FillRect(54 + 4, 130, cnt * CAN_WIDTH / num, 1);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 112, 201));
				g.FillRect(54 + 4, 131, cnt * CAN_WIDTH / num, 1);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 140, 212));
				g.FillRect(54 + 4, 132, cnt * CAN_WIDTH / num, 1);
			}
			// The text is drawn first one pixel lower in a dark colour, then in near-white, to
			// give a drop shadow.
			g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(63, 20, 120));
			g.DrawString(str, 58, 110);
			g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(240, 240, 240));
			g.DrawString(str, 58, 109);
			// The modulo resets the count to 0 at int.MaxValue, so it never overflows to a
			// negative value; the frame index stays non-negative.
			loop_ = (loop_ + 1) % int.MaxValue;
			if(bowWait_ > 0)
			{
				resLoad_.DrawSeb(g, 88 + 82, 134, RESLOAD_SEB_MINAKO2, 0);
			}
			else
			{
				resLoad_.DrawSeb(g, 88 + 82, 134, RESLOAD_SEB_MINAKO1, loop_ % resLoad_.seb[RESLOAD_SEB_MINAKO1].GetMaxFrame());
			}
			g.SetSharpnessEnable(false);
		}

		private void ChangeState(int state)
		{
			// state must be a valid index into softLabels_ (0..4). frame_ is reset so each state
			// starts its frame cycle from 0.
			int[] label = softLabels_[state];
			SetSoftLabel(main.AppData.softLabels_[label[0]], main.AppData.softLabels_[label[1]], null, null);
			state_ = state;
			frame_ = 0;
		}

		private void InitApp()
		{
			// The finally block closes the system store even if adding a record throws. Init later
			// reads the save summaries from these records by index.
			RecordStore.CreateRecordStore();
			RecordStore rs = null;
			try
			{
				rs = RecordStore.OpenRecordStore(main.AppData.RS_SYSTEM);
				rs.AddRecord(2048); //System.SaveData
				rs.AddRecord(100352); //Save.Data[0]
				rs.AddRecord(100352); //Save.Data[1]
				rs.AddRecord(100352); //Save.Data[2]
				rs.AddRecord(100352); //Save.Data[3]
			}
			finally
			{
				if(rs != null)
				{
					rs.CloseRecordStore();
				}
				rs = null;
			}
			// Writes the default system save so the next LoadSystem finds data.
			apdat_.InitSystemSaveData();
			apdat_.SaveSystem();
			Assets.Scripts.data.MonkeyForBanhao.IsCreateRecordStoreOK = true;
		}

		public void Run()
		{
			// Resets progress so Draw shows an empty bar until Load sets its own total.
			loadMax_ = 0;
			loadCnt_ = 0;
			try
			{
				errLine_ = 0;
				if(state_ == STATE_BOOT)
				{
					SubForm _0700 = new SubForm();
					SubForm _0701 = new SubForm();
					RankForm _0710 = new RankForm();
					DelayEvent _0800 = new DelayEvent();
					Human _0810 = new Human();
					Map _0820 = new Map();
					MapChip _0830 = new MapChip();
					MainPanel _1400 = new MainPanel();
					TextLayout _4030 = new TextLayout();
					DelayEvent _5010 = new DelayEvent();
					errLine_ = 1;
					try
					{
						// Raises the stored version to the current one but never lowers it.
						if(apdat_.sysSave_.ints[main.AppData.SYSSAVEI_VER] < main.AppData.APPLI_VERSION)
						{
							apdat_.sysSave_.ints[main.AppData.SYSSAVEI_VER] = main.AppData.APPLI_VERSION;
							apdat_.SaveSystem();
						}
						errLine_ = 2;
						// The wait counter drops by one each boot and is saved straight away.
						// Registration runs once it is 0 or below and registration is enabled. For
						// example, a stored 1 becomes 0 and triggers registration.
						apdat_.sysSave_.ints[main.AppData.SYSSAVEI_REGIST_WAIT]--;
						apdat_.SaveSystem();
						errLine_ = 3;
						if(apdat_.sysSave_.ints[main.AppData.SYSSAVEI_REGIST_WAIT] <= 0 &&
							bririlin.common.cfg.Config.REGIST_ENABLE)
						{
							ChangeState(STATE_REGIST);	//回線経由で通信を始める
						}
						else
						{
							ChangeState(STATE_LOAD);	//ローカルだけで済ます
						}
						errLine_ = 4;
					}
					catch(System.Exception e)
					{
						if(bririlin.common.cfg.Config.PRINT)
						{
							bririlin.unity.util.Log.Info(e);
						}
						e_ = e;
						error_ = "読み込みに失敗しました。";
						ChangeState(STATE_ERROR);
						return;//処理を中止する
					}
				}
				errLine_ = 5;
				if(state_ == STATE_REGIST)
				{//回線経由で通信する
					try
					{
						regist_ = apdat_.CgiRegist("-1", "0");
						errLine_ = 6;
						// The counter is reset only after a successful call; on failure it stays
						// at 0 or below, so the next boot tries again.
						apdat_.sysSave_.ints[main.AppData.SYSSAVEI_REGIST_WAIT] = main.AppData.REGIST_WAIT;
						apdat_.SaveSystem();
						errLine_ = 7;
						ChangeState(STATE_LOAD);
						errLine_ = 8;
					}
					catch(System.Exception e)
					{
						if(bririlin.common.cfg.Config.PRINT)
						{
							bririlin.unity.util.Log.Info(e);
						}
						e_ = e;
						// The message comes from the app's HTTP error text rather than the fixed
						// load-failure text.
						error_ = apdat_.GetHttpErrorText();
						ChangeState(STATE_ERROR);
						return;//処理を中止する
					}
				}
				errLine_ = 9;
				if(state_ == STATE_LOAD)
				{
					try
					{
						errLine_ = 10;
						Load();
						errLine_ = 11;
						apdat_.SaveSystem();
						errLine_ = 12;
					}
					catch(System.Exception e)
					{
						if(bririlin.common.cfg.Config.PRINT)
						{
							bririlin.unity.util.Log.Info(e);
						}
						e_ = e;
						error_ = "読み込みに失敗しました。";
						ChangeState(STATE_ERROR);
						return;//処理を中止する
					}
				}

				// Blocks the worker, polling every 30 ms until loginFinish becomes true, with no
				// time limit; Update drives the login calls.
				if(GameDefines.useMScript && GameDefines.IsUseAdOff == false) {
					while(!GameDefines.loginFinish) {
						try {
							java.lang.JThread.Sleep(30);
						} catch(Exception) {
						}
					}
				}

				errLine_ = 13;
				try
				{
					// A newer version number on the reply's second line cancels the wait. A
					// missing line or bad number throws, and the catch also sets the wait to 0.
					bowWait_ = 5;
					if(regist_ != null)
					{
						errLine_ = 14;
						string[] tmp = bririlin.unity.util.StringUtil.Split(java.lang.JString.New(regist_), "\n");
						if(java.lang.JInteger.ParseInt(tmp[1]) > main.AppData.APPLI_VERSION)
						{//アップデートがある
							bowWait_ = 0;
						}
						errLine_ = 15;
					}
				}
				catch(System.Exception)
				{
					bowWait_ = 0;
				}
				errLine_ = 16;
				// Each tick sleeps 50 ms, so 5 ticks is about 250 ms; an OK key pulse ends the
				// wait early.
				while(bowWait_ > 0)
				{
					try
					{
						java.lang.JThread.Sleep(50);
					}
					catch(System.Threading.ThreadAbortException)
					{
					}
					bowWait_--;
					if(canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK))
					{
						bowWait_ = 0;
					}
				}
				errLine_ = 17;
				// Update sees FINISH on its next frame and switches to the title form.
				ChangeState(STATE_FINISH);
			}
			finally
			{
				th_ = null;
			}
		}

		public void Load()
		{
			// The steps below raise loadCnt_ exactly 25 times, so a full run ends with the bar
			// full at 25/25.
			loadMax_ = 25;
			loadCnt_ = 0;
			errLine_ = 100;
			// The text tables sit in one archive stored as a single resource record; the store is
			// closed before parsing.
			RecordStore rs = RecordStore.OpenRecordStore(main.AppData.RS_RESOURCE);
			byte[] bs = rs.ReadRecord(main.AppData.RSRES_XLS);
			rs.CloseRecordStore();
			loadCnt_++;
			string[] ss;
			JarInflater ji = null;
			errLine_ = 101;
			try
			{
				// Each entry is opened, read fully and closed in its own finally, and the archive
				// itself is closed in the outer finally.
				ji = new JarInflater(bs);
				InputStream stream = null;
				try
				{
					stream = ji.GetInputStream("manual.txt");
					byte[] tmp = StreamUtil.Read(stream);
					apdat_.manualTexts_ = StringUtil.Split(JString.New(tmp), "|");
				}
				finally
				{
					if(stream != null)
					{
						stream.Close();
					}
					stream = null;
				}
				errLine_ = 102;
				loadCnt_++;
				try
				{
					stream = ji.GetInputStream("talk.txt");
					byte[] tmp = StreamUtil.Read(stream);
					main.AppData.talks_ = StringUtil.Split(JString.New(tmp), "|");
				}
				finally
				{
					if(stream != null)
					{
						stream.Close();
					}
					stream = null;
				}
				errLine_ = 103;
				loadCnt_++;
				try
				{
					stream = ji.GetInputStream("news.txt");
					byte[] tmp = StreamUtil.Read(stream);
					// Entries are separated by '|' and fields by tab as type, title and text. For
					// example, "1\tA\tB" gives type 1, title A and text B. An entry with fewer
					// than three fields throws and fails the whole load.
					string[] news_s = StringUtil.Split(JString.New(tmp), "|");
					apdat_.newsTypes_ = new int[news_s.Length];
					apdat_.newsTitles_ = new string[news_s.Length];
					apdat_.newsTexts_ = new string[news_s.Length];
					for(int j = 0;j < news_s.Length;j++)
					{
						string[] tmp2 = StringUtil.Split(news_s[j], "\t");
						apdat_.newsTypes_[j] = java.lang.JInteger.ParseInt(tmp2[0]);
						apdat_.newsTitles_[j] = tmp2[1];
						apdat_.newsTexts_[j] = tmp2[2];
					}
				}
				finally
				{
					if(stream != null)
					{
						stream.Close();
					}
					stream = null;
				}
				errLine_ = 104;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "events.txt");
				apdat_.eventData_ = new data.EventData[ss.Length];
				for(int i = 0;i < ss.Length;i++)
				{
					apdat_.eventData_[i] = new data.EventData(ss[i]);
				}
				// AdjustDataList returns a replacement array, which is cast back to the element
				// type.
				apdat_.eventData_ = (data.EventData[])apdat_.AdjustDataList(apdat_.eventData_, main.AppData.DATA_EVENT);
				errLine_ = 105;
				loadCnt_++;
				try
				{
					stream = ji.GetInputStream("evtmsgs.txt");
					byte[] tmp = StreamUtil.Read(stream);
					apdat_.eventMsgs_ = StringUtil.Split(JString.New(tmp), "|");
				}
				finally
				{
					if(stream != null)
					{
						stream.Close();
					}
					stream = null;
				}
				errLine_ = 106;
				loadCnt_++;
				try
				{
					stream = ji.GetInputStream("strtbl.txt");
					byte[] tmp = StreamUtil.Read(stream);
					// The string table is stored in a static field on EventData, not in apdat_.
					data.EventData.LoadStringTable(JString.New(tmp));
				}
				finally
				{
					if(stream != null)
					{
						stream.Close();
					}
					stream = null;
				}
				errLine_ = 107;
				loadCnt_++;
				// The raw lines are kept in characterSource_ next to the parsed characters, and
				// each character gets its line index as its id.
				apdat_.characterSource_ = StringUtil.LoadStringArray(ji, "charas.txt");
				apdat_.characters_ = new data.Character[apdat_.characterSource_.Length];
				for(int j = 0;j < apdat_.characterSource_.Length;j++) {
					apdat_.characters_[j] = new data.Character(j, apdat_.characterSource_[j]);
				}
				apdat_.characters_ = (data.Character[])apdat_.AdjustDataList(apdat_.characters_, main.AppData.DATA_CHARA);
				errLine_ = 108;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "chips.txt");
				apdat_.chipModels_ = new data.ChipModel[ss.Length];
				for(int j = 0;j < apdat_.chipModels_.Length;j++)
				{
					apdat_.chipModels_[j] = new data.ChipModel(j, ss[j]);
				}
				apdat_.chipModels_ = (data.ChipModel[])apdat_.AdjustDataList(apdat_.chipModels_, main.AppData.DATA_CHIP);
				errLine_ = 109;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "items.txt");
				apdat_.itemData_ = new data.ItemData[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.itemData_[j] = new data.ItemData(j, ss[j]);
				}
				apdat_.itemData_ = (data.ItemData[])apdat_.AdjustDataList(apdat_.itemData_, main.AppData.DATA_ITEM);
				errLine_ = 110;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "category.txt");
				apdat_.categoryData_ = new data.CategoryData[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.categoryData_[j] = new data.CategoryData(j, ss[j]);
				}
				apdat_.categoryData_ = (data.CategoryData[])apdat_.AdjustDataList(apdat_.categoryData_, main.AppData.DATA_CATEGORY);
				errLine_ = 111;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "invests.txt");
				apdat_.investData_ = new data.InvestData[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.investData_[j] = new data.InvestData(j, ss[j]);
				}
				errLine_ = 112;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "customerZones.txt");
				apdat_.customerZone_ = new data.CustomerZone[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.customerZone_[j] = new data.CustomerZone(j, ss[j]);
				}
				errLine_ = 113;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "efficacies.txt");
				apdat_.efficacyData_ = new data.EfficacyData[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.efficacyData_[j] = new data.EfficacyData(j, ss[j]);
				}
				errLine_ = 114;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "guideBooks.txt");
				apdat_.guideBookData_ = new data.GuideBookData[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.guideBookData_[j] = new data.GuideBookData(j, ss[j]);
				}
				errLine_ = 115;
				loadCnt_++;
				ss = StringUtil.LoadStringArray(ji, "combinations.txt");
				apdat_.combinationData_ = new data.CombinationData[ss.Length];
				for(int j = 0;j < ss.Length;j++)
				{
					apdat_.combinationData_[j] = new data.CombinationData(j, ss[j]);
				}
				errLine_ = 116;
				loadCnt_++;
				// Maps each chip model index to its position in interestsFacilitys_, or -1 if it
				// is not listed, and the first match wins. For example, with {5, 9}, entry 9 is 1
				// and entry 5 is 0. This needs chipModels_ to be loaded already.
				data.Character.modelToInterestTable_ = new int[apdat_.chipModels_.Length];
				for(int j = 0;j < data.Character.modelToInterestTable_.Length;j++)
				{
					data.Character.modelToInterestTable_[j] = -1;
					for(int i = 0;i < data.Character.interestsFacilitys_.Length;i++)
					{
						if(j == data.Character.interestsFacilitys_[i])
						{
							data.Character.modelToInterestTable_[j] = i;
							break;
						}
					}
				}
				errLine_ = 117;
			}
			catch(System.Exception e)
			{
				if(bririlin.common.cfg.Config.PRINT)
				{
					bririlin.unity.util.Log.Info("読み込み=" + loadCnt_, null);
				}
				// Logs how many steps finished, then rethrows so Run reports the failure; the
				// finally block still closes the archive.
				throw e;
			}
			finally
			{
				if(ji != null)
				{
					ji.Close();
				}
				ji = null;
			}
			loadCnt_++;
			errLine_ = 118;
			// Each bundle follows the same pattern: dispose the old manager, create a new one,
			// then load its resource record.
			if(apdat_.resGame_ != null)
			{
				apdat_.resGame_.Dispose();
			}
			apdat_.resGame_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resGame_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_GAME));
			loadCnt_++;
			errLine_ = 119;
			if(apdat_.resChip_ != null)
			{
				apdat_.resChip_.Dispose();
			}
			apdat_.resChip_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resChip_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_CHIP));
			loadCnt_++;
			errLine_ = 120;
			if(apdat_.resBody_ != null)
			{
				apdat_.resBody_.Dispose();
			}
			apdat_.resBody_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resBody_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_BODY));
			// For each body set, scans the sprites of frame 0. Sprites whose field 1 is 0 give the
			// negated field 7, and the last match wins, so a value of -30 stores 30. A set with no
			// match keeps 0.
			apdat_.bodyHeadHeight_ = new int[apdat_.resBody_.seb.Length];
			for(int j = 0;j < apdat_.bodyHeadHeight_.Length;j++)
			{
				int[][] sprites = apdat_.resBody_.seb[j].GetSprites(0);
				for(int i = 0;i < sprites.Length;i++)
				{
					if(sprites[i][1] != 0)
					{
						continue;
					}
					apdat_.bodyHeadHeight_[j] = -sprites[i][7];
				}
			}
			loadCnt_++;
			errLine_ = 121;
			if(apdat_.resHead_ != null)
			{
				apdat_.resHead_.Dispose();
			}
			apdat_.resHead_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resHead_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_HEAD));
			loadCnt_++;
			errLine_ = 122;
			if(apdat_.resResident_ != null)
			{
				apdat_.resResident_.Dispose();
			}
			apdat_.resResident_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resResident_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_RESIDENT));
			loadCnt_++;
			errLine_ = 123;
			if(apdat_.resGuide_ != null)
			{
				apdat_.resGuide_.Dispose();
			}
			apdat_.resGuide_ = new bririlin.unity.ui.ResourceManager();
			apdat_.resGuide_.Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RSRES_GUIDE));
			loadCnt_++;

			loadCnt_++;
			errLine_ = 124;
			// Sound loading runs through the app's RunOnUiThread. BGM entries are set to loop with
			// -1 and marked as BGM, and SE entries are marked as SE.
			IApplication.GetCurrentApp().RunOnUiThread(delegate {
				if(apdat_.resSound_ != null)
				{
					apdat_.resSound_.Dispose();
				}
				apdat_.resSound_ = null;
				apdat_.resSound_ = new bririlin.unity.ui.ResourceManager();
				apdat_.resSound_.Load(main.AppData.RSFILENAMESS[main.AppData.RS_RESOURCE][main.AppData.RSRES_SOUND]);
				for(int j = 0;j < main.AppData.BGM.Length; j++)
				{
					apdat_.resSound_.sound[main.AppData.BGM[j]].SetLoop(-1);
					apdat_.resSound_.sound[main.AppData.BGM[j]].SetSoundType(bririlin.unity.ui.ISound.SoundType0BGM);
				}
				for(int j = 0;j < main.AppData.SE.Length; j++)
				{
					apdat_.resSound_.sound[main.AppData.SE[j]].SetSoundType(bririlin.unity.ui.ISound.SoundType1SE);
				}
			}, true);
			loadCnt_++;
			errLine_ = 125;
			// An empty saved character block is replaced by a zero-filled array, one byte per
			// character.
			if(apdat_.sysSave_.bins[main.AppData.SYSSAVEB_CHARAS].Length == 0)
			{
				apdat_.sysSave_.bins[main.AppData.SYSSAVEB_CHARAS] = new byte[apdat_.characters_.Length];
			}
			errLine_ = 126;
			// An empty block starts every combination fresh. Otherwise the first byte gives a
			// count, and only min(count, array length) entries are restored. For example, a count
			// of 3 with 5 entries restores 3 and leaves the rest untouched.
			if(apdat_.sysSave_.bins[main.AppData.SYSSAVEB_COMBINATIONS].Length == 0)
			{
				for(int j = 0;j < apdat_.combinationData_.Length;j++)
				{
					apdat_.combinationData_[j].NewGame();
				}
			}
			else
			{
				java.io.ByteArrayInputStream bis = new java.io.ByteArrayInputStream(apdat_.sysSave_.bins[main.AppData.SYSSAVEB_COMBINATIONS]);
				int num = StreamUtil.ReadByte(bis);
				for(int j = 0; j < num && j < apdat_.combinationData_.Length; j++)
				{
					apdat_.combinationData_[j].Deserialize(bis);
				}
				bis.Close();
			}
			errLine_ = 127;
			if(apdat_.sysSave_.bins[main.AppData.SYSSAVEB_EFFICACIES].Length == 0)
			{
				for(int j = 0;j < apdat_.efficacyData_.Length;j++) {
					apdat_.efficacyData_[j].NewGame();
				}
			}
			else
			{
				java.io.ByteArrayInputStream bis = new java.io.ByteArrayInputStream(apdat_.sysSave_.bins[main.AppData.SYSSAVEB_EFFICACIES]);
				// Unlike combinations, the efficacy count is read as an int, not a byte, before
				// the same bounded restore.
				int num = StreamUtil.ReadInt(bis);
				for(int j = 0; j < apdat_.efficacyData_.Length && j < num; j++)
				{
					apdat_.efficacyData_[j].Deserialize(bis);
				}
				bis.Close();
			}
			errLine_ = 128;

			// Registers the "num20" pictograph from the common resources, so it needs resCom_ from
			// Init.
			bririlin.unity.ui.TextLayout.AddPictograph("num20", apdat_.resCom_.seb[main.AppData.RESCOM_SEB_NUM20], -1, 1, 0, 0, 0);

			errLine_ = 129;
			if(bririlin.common.cfg.Config.PRINT)
			{
				bririlin.unity.util.Log.Info("読み込み=" + loadCnt_ + "/" + loadMax_, null);
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

	}//end class BootForm
}
