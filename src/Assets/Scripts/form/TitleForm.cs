/*
 * Runs the title screen, which has two states: the main menu and a save-slot picker. Init loads
 * the title art and sets the audio levels from the system save. It rebuilds the character table,
 * picks a random noren variant and places a random set of unlocked customers of the matching
 * gender in the bath scene, sorted for drawing. Each frame, Update eases the intro values and
 * handles input for the current state, and Draw renders the same state. The save picker reads
 * dates, names and money from system-save arrays indexed by a type base plus the slot, where a
 * date of -1 marks an empty slot. Continuing or starting a game replaces this form with a new
 * GameForm kept on AppData, and Finish disposes the title resources.
 */
namespace form
{
    using java.lang;
    using java.util;
    using bririlin.common.cfg;
    using bririlin.unity.form;
    using bririlin.unity.graph;
    using bririlin.unity.io;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using main;
    using dalviren.panel;
    using System;
    using System.Threading;
    using surface;
    using system.form;

    public class TitleForm : MyFormBase
    {
        /// <summary>
        /// Title-screen sprite resources, loaded in Init and disposed in Finish; Draw indexes their
        /// sprite banks with the RESTITLE_SEB_* constants.
        /// </summary>
        private ResourceManager resTitle_;

        /// <summary>
        /// Holds STATE_MENU or STATE_SAVESLOT; Init and Update change it only through ChangeState,
        /// so the soft labels always match the state.
        /// </summary>
        private int state_;
        /// <summary>
        /// Selected menu row; keys wrap it modulo MENU_END, and touch input writes it through
        /// SetTouchValue.
        /// </summary>
        private int selMenu_;
        private int titleY_;
        /// <summary>
        /// Frames since Init, clamped below int.MaxValue; it drives the title slide-in, the delay
        /// before sunY_ moves and the cursor bob.
        /// </summary>
        private int titleFrame_;
        private int sunY_;
        private bool playLoopBgm_;
        /// <summary>
        /// 0 selects the auto (interrupted) save and 1 the manual save; it picks whether
        /// SYSSAVEI_AUTO1_DATE or SYSSAVEI_SAVE1_DATE is the base index.
        /// </summary>
        private int selectSaveType_;
        /// <summary>
        /// Save slot 0 or 1, added to the base index chosen by selectSaveType_.
        /// </summary>
        private int selectSave_;
        private int currentSave_;

        /// <summary>
        /// Set once in Init; it filters which customers appear by gender, and Draw shifts the noren
        /// source image down 52 pixels per unit.
        /// </summary>
        private int norenType_;

        /// <summary>
        /// Starts as the default inn name with a backspace character appended; it seeds the name
        /// prompt in NewGame and then takes the entered name.
        /// </summary>
        public string newGameName_;
        public int newGameFrame1_;
        public int newGameFrame2_;
        internal int count_;
        /// <summary>
        /// Frame counter that wraps modulo int.MaxValue; only its low values matter, for the
        /// bobbing of the save-slot arrows.
        /// </summary>
        internal int frame_;
        /// <summary>
        /// Bath-scene figures; each entry is an int[5] of {character index, x, y, speech-bubble id
        /// or -1, bubble age}.
        /// </summary>
        public Vector humans_ = new Vector();

        /// <summary>
        /// Indices into resTitle_.seb for the background, title logo, menu frame, noren, cursor and
        /// sparkle banks.
        /// </summary>
        private static int RESTITLE_SEB_BG = 0;
        private static int RESTITLE_SEB_TITLE = 1;
        private static int RESTITLE_SEB_FRAME = 2;
        private static int RESTITLE_SEB_NOREN = 3;
        private static int RESTITLE_SEB_CURSOR = 4;
        private static int RESTITLE_SEB_KIRAN = 5;

        /// <summary>
        /// Menu labels drawn in order; the second row becomes a link to the full version in trial
        /// builds.
        /// </summary>
        private string[] title = new string[] { "スタート", !Config.TRIAL_VERSION ? "ハイスコア" : "正式版へ" };
        private static int STATE_MENU = 0;

        private static int STATE_SAVESLOT = 1;

        /// <summary>
        /// Soft-label id pairs (left, right) indexed by state_, so row 0 belongs to STATE_MENU and
        /// row 1 to STATE_SAVESLOT.
        /// </summary>
        private static int[][] softLabels_ = new int[][] { new int[] { AppData.SOFT_SITE, AppData.SOFT_SYURYOU }, new int[] { AppData.SOFT_NONE, AppData.SOFT_MODORU } };
        private static int MENU_START = 0;

        private static int MENU_RANKING = 1;
        private string title2 = "无广告模式";
        /// <summary>
        /// Row index that Draw treats specially: its label is drawn only when ads are enabled, and
        /// it gets a touch area only while ad removal is unpaid.
        /// </summary>
        private static int m_menu_removeAd = 2;
        /// <summary>
        /// Count of rows that the up and down keys cycle through, used as the wrap modulus.
        /// </summary>
        private static int MENU_END = 2;
        /// <summary>
        /// Version text for the debug overlay, built on first use and then reused.
        /// </summary>
        private string ver_;

        /// <summary>
        /// Registers the form under FORMID_TITLE with the base form manager.
        /// </summary>
        public TitleForm()
            : base(AppData.FORMID_TITLE)
        {
        }

        public override string ToString()
        {
            return "TitleForm:" + this.state_;
        }

        public override bool Init()
        {
            base.Init();
            this.canvas_.SetBackground(Graphics.GetColorOfRGB(255, 255, 255));
            // Every constructor argument is null; the contents come from the record-store blob
            // read on the next line.
            this.resTitle_ = new ResourceManager(null, null, null, null, null, null, null);
            this.resTitle_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_TITLE), 3);

            this.newGameName_ = LT("ほっこり旅館") + "\b";
            this.ChangeState(STATE_MENU);
            this.titleY_ = -120;
            this.sunY_ = 220;
            this.selMenu_ = MENU_START;
            // The picker opens on the slot recorded as current in the system save, with the manual
            // save type selected.
            this.selectSave_ = this.apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENT_SAVE];
            this.currentSave_ = this.apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENT_SAVE];
            this.selectSaveType_ = 1;
            SoundPlayer instance = SoundPlayer.GetInstance();
            // Channel 0 is BGM and channel 1 is sound effects; each saved level step adds 51, so
            // level 5 gives 255, and level 0 also mutes the channel.
            instance.SetVolume(0, this.apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] * 0x33);
            instance.SetMute(0, this.apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] == 0);
            instance.SetVolume(1, this.apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] * 0x33);
            instance.SetMute(1, this.apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] == 0);
            this.apdat_.PlayBgm(AppData.RESSOUND_SND_TITLE);
            this.titleFrame_ = 0;
            // The character table is rebuilt from characterSource_ so the checks below see fresh
            // flags; NewGame repeats this rebuild before creating a save.
            this.apdat_.characters_ = new data.Character[this.apdat_.characterSource_.Length];
            for (int i = 0; i < this.apdat_.characterSource_.Length; i++)
            {
                this.apdat_.characters_[i] = new data.Character(i, this.apdat_.characterSource_[i]);
            }
            this.apdat_.characters_ = (data.Character[])this.apdat_.AdjustDataList(this.apdat_.characters_, AppData.DATA_CHARA);
            this.norenType_ = AppData.Random(2);
            // Collects indices whose unlock byte is positive and whose character is a customer,
            // not special, and of gender norenType_; the same index i addresses both the bins
            // array and characters_.
            Vector vector0 = new Vector();
            for (int i = 0; i < this.apdat_.sysSave_.bins[AppData.SYSSAVEB_CHARAS].Length; i++)
            {
                if (this.apdat_.sysSave_.bins[AppData.SYSSAVEB_CHARAS][i] > 0)
                {
                    if (this.apdat_.characters_[i].Check(data.Character.FLAG_CUSTOMER) && !this.apdat_.characters_[i].Check(data.Character.FLAG_SPECIAL))
                    {
                        data.Character mDataCharacter2 = this.apdat_.characters_[i];
                        if (mDataCharacter2.gender_ == this.norenType_)
                        {
                            vector0.AddElement(new JInteger(i));
                        }
                    }
                }
            }
            this.humans_ = new Vector();
            // Places figures left to right: x starts at 55 plus a random amount and grows by 10
            // plus a random amount each step, stopping at x >= 150 or when no candidates remain.
            // For example, Random(5) giving 2 starts at 57, and a step with Random(20) giving 5
            // moves to 72.
            int i18 = (55 + AppData.Random(5));
            int j = 0;
            while (i18 < 150 && vector0.Size() > 0)
            {
                int i5 = AppData.Random(vector0.Size());
                int i6 = ((JInteger)vector0.ElementAt(i5)).IntValue();
                int num10 = 225 + AppData.Random(6);
                this.humans_.AddElement(new int[] { i6, i18, num10, -1, 0 });
                // Removing the chosen candidate keeps any character from appearing twice.
                vector0.RemoveElementAt(i5);
                i18 += 10 + AppData.Random(20);
                j++;
            }
            // Bubble sort on y (element 2), ascending, so Draw, which walks the list in order,
            // paints lower figures over higher ones.
            for (i18 = 0; i18 < this.humans_.Size() - 1; i18++)
            {
                for (int i9 = this.humans_.Size() - 1; i9 > i18; i9--)
                {
                    int[] src = (int[])this.humans_.ElementAt(i9 - 1);
                    int[] numArray2 = (int[])this.humans_.ElementAt(i9);
                    if (src[2] > numArray2[2])
                    {
                        this.humans_.SetElementAt(src, i9);
                        this.humans_.SetElementAt(numArray2, i9 - 1);
                    }
                }
            }
            IApplication application = IApplication.GetCurrentApp();
            // Linear filtering is enabled when either screen dimension is 480 or less.
            this.canvas_.SetLinearFilterEnable(application.GetWidth() <= 480 || application.GetHeight() <= 480);
            // In trial builds with ads, the orientation is stored, advanced by one modulo 4 when
            // the screen is wider than tall; for example, 3 becomes 0.
            if (Config.TRIAL_VERSION && GameDefines.ADMOB_ENABLE)
            {
                int orientation = this.app_.GetOrientation();
                if (this.app_.GetWidth() > this.app_.GetHeight())
                {
                    orientation = (orientation + 1) % 4;
                }
                this.apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] = orientation;
            }
            return true;
        }
        /// <summary>
        /// Delegates the per-frame logic to _update.
        /// </summary>
        public override bool Update()
        {
            return _update();
        }
        public bool _update()
        {
            base.Update();
            // Starts the purchase flow on every update while the purchase flag is set and the
            // ad-off value in the system save is still 0.
            if (AppData.b_isClickToPurchase && this.apdat_.sysSave_.ints[AppData.SYSSAVEI_closeAd] == 0)
            {
                AppData.GetInstance().frmGame_.Purchase(GameDefines.GoodsId);
            }
            // The clamp keeps titleFrame_ from overflowing on long sessions; frame_ wraps instead.
            this.titleFrame_ = AppData.ClampMax(this.titleFrame_ + 1, 0x7fffffff - 1);
            this.frame_ = (this.frame_ + 1) % 0x7fffffff;
            if (this.titleY_ < 75)
            {
                // Moves a fifth of the gap toward 75 per frame, e.g. -120 to -81 to -50; integer
                // division stops movement once the gap is under 5, so it settles at 71.
                this.titleY_ += (75 - this.titleY_) / 5;
            }
            // After frame 22, sunY_ moves a third of the gap toward 33 per frame, e.g. 220 to 158
            // (187/3 = 62 added the other way); it stops once the gap is under 3, at 35.
            if ((this.titleFrame_ > 22) && (this.sunY_ > 33))
            {
                this.sunY_ += (33 - this.sunY_) / 3;
            }
            if (this.state_ == STATE_MENU)
            {
                this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
                if (this.canvas_.CheckKeyRepeat(Canvas.KEY_UP))
                {
                    // Adding MENU_END before the modulo keeps the result non-negative, e.g. (0 - 1
                    // + 2) % 2 = 1.
                    this.selMenu_ = ((this.selMenu_ - 1) + MENU_END) % MENU_END;
                }
                if (this.canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
                {
                    this.selMenu_ = ((this.selMenu_ + 1) + MENU_END) % MENU_END;
                }
                // Any dialog_ present is consumed here. Tag 0 is the quit confirmation, and result
                // 0 on it removes every form; tag 1 with result 0 opens the site; all other
                // outcomes just drop the dialog.
                if (this.dialog_ != null)
                {
                    if ((this.dialog_.value1_ == 0) && (this.dialog_.result_ == 0))
                    {
                        this.dialog_ = null;
                        return this.formMan_.RemoveAllForms();
                    }
                    if ((this.dialog_.value1_ == 1) && (this.dialog_.result_ == 0))
                    {
                        this.dialog_ = null;
                        Canvas.OpenBrowser(GameDefines.URL_SITE);
                    }
                    this.dialog_ = null;
                }
                if (this.apdat_.IsPushSoftLabel(AppData.SOFT_SYURYOU))
                {
                    // Some builds hand quitting to the platform SDK and skip the confirmation
                    // dialog.
                    if (GameDefines.B_NeedCallSDKQuit)
                    {
                        TalkingDataGA.DoSDKCallQuit();
                        return true;
                    }
                    // The tab separates the two button labels; value1_ = 0 tags the dialog so the
                    // block above recognises it as the quit confirmation.
                    this.dialog_ = SubForm.MakeDialog("ゲームを終了します", "はい\tいいえ");
                    this.dialog_.value1_ = 0;
                    return this.formMan_.Push(this.dialog_);
                }
                if (this.apdat_.IsPushSoftLabel(AppData.SOFT_SITE))
                {
                    Canvas.OpenBrowser(GameDefines.URL_SITE);
                    return true;
                }
                // OK on Start opens the save picker; on the second row, trial builds open the
                // store page for the package name with its last character dropped, and full builds
                // push the ranking form.
                if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
                {
                    if (this.selMenu_ == MENU_START)
                    {
                        this.ChangeState(STATE_SAVESLOT);
                    }
                    else if (this.selMenu_ == MENU_RANKING)
                    {
                        if (Config.TRIAL_VERSION)
                        {
                            string packageName = IApplication.GetCurrentApp().GetPackageName();
                            packageName = StringEx.SubstringJ(packageName, 0, StringEx.Length(packageName) - 1);
                            Canvas.OpenBrowser("market://details?id=" + packageName);
                        }
                        else
                        {
                            return this.Push(new RankForm());
                        }
                    }
                }
            }
            else if (this.state_ == STATE_SAVESLOT)
            {
                this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
                // Left and right cycle between the two slots; up and down toggle between the auto
                // and manual save types.
                int slotCount = 2;
                if (this.canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
                {
                    this.selectSave_ = ((this.selectSave_ - 1) + slotCount) % slotCount;
                }
                if (this.canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
                {
                    this.selectSave_ = ((this.selectSave_ + 1) + slotCount) % slotCount;
                }
                if (this.canvas_.CheckKeyRepeat(Canvas.KEY_UP))
                {
                    this.selectSaveType_ = ((this.selectSaveType_ - 1) + 2) % 2;
                }
                if (this.canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
                {
                    this.selectSaveType_ = ((this.selectSaveType_ + 1) + 2) % 2;
                }
                // The auto type cannot stay selected for a slot whose auto-save date is -1, so it
                // falls back to manual.
                if ((this.selectSaveType_ == 0) && (this.apdat_.sysSave_.ints[AppData.SYSSAVEI_AUTO1_DATE + this.selectSave_] == -1))
                {
                    this.selectSaveType_ = 1;
                }
                // Results from the save-menu sub-form: 0 continues, 1 starts a new game in this
                // slot, and 2 deletes the save by marking its date -1, persisting the system save
                // (errors ignored) and writing an empty record.
                if (this.dialog_ != null)
                {
                    if (this.dialog_.result_ == 0)
                    {
                        this.ContinueGame();
                    }
                    else if (this.dialog_.result_ == 1)
                    {
                        this.NewGame();
                    }
                    else if (this.dialog_.result_ == 2)
                    {
                        this.apdat_.sysSave_.ints[((this.selectSaveType_ != 0) ? AppData.SYSSAVEI_SAVE1_DATE : AppData.SYSSAVEI_AUTO1_DATE) + this.selectSave_] = -1;
                        try
                        {
                            this.apdat_.SaveSystem();
                        }
                        catch (Exception)
                        {
                        }
                        RecordStore.WriteRecord(AppData.RS_SYSTEM, ((this.selectSaveType_ != 0) ? AppData.RSSYS_SAVE1 : AppData.RSSYS_AUTO1) + this.selectSave_, new byte[0]);
                    }
                    this.dialog_ = null;
                    return false;
                }
                // An occupied auto save continues at once; an occupied manual save opens the save
                // menu at y 105 + 47 × type, matching the box spacing in Draw; an empty slot goes
                // straight to NewGame.
                if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK))
                {
                    if (this.apdat_.sysSave_.ints[((this.selectSaveType_ != 0) ? AppData.SYSSAVEI_SAVE1_DATE : AppData.SYSSAVEI_AUTO1_DATE) + this.selectSave_] != -1)
                    {
                        if (this.selectSaveType_ == 0)
                        {
                            this.ContinueGame();
                            return true;
                        }
                        this.dialog_ = new SubForm(SubForm.TYPE_SAVE_MENU, 0x88, 0x69 + (this.selectSaveType_ * 0x2f));
                        this.dialog_.value1_ = this.selectSave_;
                        return this.Push(this.dialog_);
                    }
                    this.NewGame();
                    return false;
                }
                if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
                {
                    this.ChangeState(STATE_MENU);
                }
            }
            return true;
        }

        /// <summary>
        /// Rechecks that the selected slot is occupied, blanks the soft labels, loads the save and
        /// swaps in a new GameForm. On an exception it clears save_ and logs it when printing is
        /// enabled, leaving the title screen active.
        /// </summary>
        private void ContinueGame()
        {
            if (this.apdat_.sysSave_.ints[((this.selectSaveType_ != 0) ? AppData.SYSSAVEI_SAVE1_DATE : AppData.SYSSAVEI_AUTO1_DATE) + this.selectSave_] != -1)
            {
                try
                {
                    this.canvas_.SetSoftLabel(string.Empty, string.Empty, null, null);
                    this.canvas_.UpdateSoftLabel();
                    this.apdat_.LoadGame(this.selectSave_, this.selectSaveType_ == 0);
                    this.apdat_.frmGame_ = new GameForm();
                    this.formMan_.ChangeCurrentForm(this.apdat_.frmGame_, false);
                }
                catch (Exception exception)
                {
                    this.apdat_.save_ = null;
                    if (Config.PRINT)
                    {
                        Log.Info(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a name prompt seeded with newGameName_ and does the work in its callback. A null
        /// name means the prompt was cancelled. A name that hits the ban-word check shows a notice;
        /// otherwise the character table is rebuilt and AppData.NewGame creates the save for
        /// selectSave_. A false result shows the same notice, and an exception clears save_ and is
        /// logged when printing is enabled.
        /// </summary>
        private void NewGame()
        { 
            MainPanel panel = new MainPanel("旅館の名前", newGameName_);
          panel.Show(canvas_, delegate(string name)
          {
              if (name == null)
                  return;
              data.StreamingData instance = data.StreamingData.GetInstance();
              if(instance.CheckIfHaveBanWord(name))
              {
                  Push("不可使用禁用词，请重试");
                  return;
              }
              try
              { 
              newGameName_ = name;
              this.apdat_.characters_ = new data.Character[this.apdat_.characterSource_.Length];
              for (int i = 0; i < this.apdat_.characterSource_.Length; i++)
              {
                  this.apdat_.characters_[i] = new data.Character(i, this.apdat_.characterSource_[i]);
              }
              this.apdat_.characters_ = (data.Character[])this.apdat_.AdjustDataList(this.apdat_.characters_, AppData.DATA_CHARA);
              if (this.apdat_.NewGame(selectSave_, newGameName_))
              {
                  this.apdat_.frmGame_ = new GameForm();
                  this.formMan_.ChangeCurrentForm(this.apdat_.frmGame_, false);
              }
              else
              {
                  Push("不可使用禁用词，请重试");
              }
              }catch(Exception e)
          {
              this.apdat_.save_ = null;
              if (Config.PRINT)
              {
                  Log.Info(e);
              }
              this.apdat_.save_ = null;
          }
          });
        }

        /// <summary>
        /// Clears the whole game area to black, then shifts the origin so that a 240-pixel-wide
        /// layout is centred horizontally; for example, a width of 400 gives an x origin of 80.
        /// </summary>
        public void SmartBeginPaint(Graphics g)
        {
            g.SetColor(0, 0, 0);
            g.FillRect(0f, 0f, (float)this.view_.GetGameWidth(), (float)this.view_.GetGameHeight());
            g.SetOrigin((this.view_.GetGameWidth() - 0xf0) / 2, 0);
        }

        public override void Draw(Graphics g)
        {
            base.Draw(g);
            this.SmartBeginPaint(g);
            this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Frame();
            int num = 0;
            // On screens taller than 240, the background shifts up by Clamp(310 - height, 0, 40),
            // e.g. -30 at height 280 and 0 at height 320 or more, and uses background frame 1
            // instead of 0.
            if (this.view_.GetGameHeight() > 240)
            {
                num = -AppData.Clamp(310 - this.view_.GetGameHeight(), 0, 40);
            }
            this.resTitle_.DrawSeb(g, (float)0, (float)num, RESTITLE_SEB_BG, (this.view_.GetGameHeight() <= 240) ? 0 : 1);
            if (this.view_.GetGameHeight() > 240)
            {
                g.SetOrigin(0, 40 + num);
            }
            // Sprites with image index -1 are skipped; the source region passed to DrawImage moves
            // down 52 pixels when norenType_ is 1, which selects the other noren variant.
            foreach (int[] numArray in this.resTitle_.seb[RESTITLE_SEB_NOREN].GetSprites(0))
            {
                if (numArray[1] != -1)
                {
                    g.DrawImage(this.resTitle_.img[numArray[1]], (float)numArray[6], (float)numArray[7], numArray[2], numArray[3] + (this.norenType_ * 0x34), numArray[4], numArray[5]);
                }
            }
            // Figures are drawn in the y-sorted order from Init; while a bubble is set, its age
            // rises once per draw and the bubble clears after the age passes 40.
            for (int i = 0; i < this.humans_.Size(); i++)
            {
                int[] src = (int[])this.humans_.ElementAt(i);
                this.apdat_.DrawHuman(g, src[1], src[2], AppData.RESBODY_BATH, 0, game.Human.TYPE_CUSTOMER, this.apdat_.characters_[src[0]], AppData.HUMANFLAG_NUDE);
                if (src[3] != -1)
                {
                    this.apdat_.DrawFukidashi(g, src[1], src[2], src[3], src[4], 0);
                    src[4]++;
                    if (src[4] > 40)
                    {
                        src[3] = -1;
                    }
                }
            }
            // The logo's y comes from Graph.Easing starting at -135; languages other than
            // Japanese, English or a code starting with "*" draw it scaled to 90%.
            int num7 = Graph.Easing(-135, 10, 50, this.titleFrame_, 80);
            if ((!MyFormBase.Jp() && (Language.GetLanguageCode() != null)) && (!Language.GetLanguageCode().StartsWith("en") && !Language.GetLanguageCode().StartsWith("*")))
            {
                g.PushMatrix(Matrix.ScaleTemporary(0.9f, 0.9f, 0f, 0f));
                this.resTitle_.DrawSeb(g, (float)120, (float)num7, RESTITLE_SEB_TITLE);
                g.PopMatrix();
            }
            else
            {
                this.resTitle_.DrawSeb(g, (float)120, (float)num7, RESTITLE_SEB_TITLE);
            }
            if (this.state_ == STATE_MENU)
            {
                if (this.state_ == STATE_MENU)
                {
                    // Rows start at y 156 and are spaced 22 apart; the selected row gets a frame
                    // and two cursors whose (titleFrame_ / 3) % 2 * 2 term bobs them 2 pixels
                    // every 3 frames.
                    int num9 = 0x9c;
                    int num10 = 0x16;
                    for (int j = 0; j < this.title.Length; j++)
                    {
                        int num15 = 0x8e;
                        if (j == this.selMenu_)
                        {
                            this.resTitle_.seb[RESTITLE_SEB_FRAME].DrawFrame(g, num15 - 1, (num9 + (num10 * j)) - 4, this.resTitle_.img, 0, -1);
                        }
                        g.SetColor( Graphics.GetColorOfRGB(0x33, 0x23, 0x12) );
                        if ((j != m_menu_removeAd) || GameDefines.ADMOB_ENABLE)
                        {
                            g.DrawString(title[j], 187f, (float)((num9 + (num10 * j)) + 4), Graphics.POS_HORZ_CENTER);
                        }
                        if (((this.state_ == STATE_MENU) && (j == this.selMenu_)))
                        {
                            this.resTitle_.DrawSeb(g, 150f, (num9 + (num10 * j)) + 5 + 9 - ((this.titleFrame_ / 3) % 2 * 2), RESTITLE_SEB_CURSOR);
                            this.resTitle_.DrawSeb(g, 221f, (num9 + (num10 * j)) + 5 + 9 - ((this.titleFrame_ / 3) % 2 * 2), RESTITLE_SEB_CURSOR);
                        }
                        if ((j == m_menu_removeAd) && (GameDefines.IsUseAdOff)
                        && (AppData.m_IsPaySuccess_removeAD == 0))
                        {
                            GameView.AddTouch(g, 0, 137, num9 + (num10 * j), 100, num10, j);
                        }
                        else if(j<2)
                        {
                            GameView.AddTouch(g, 0, 137, num9 + (num10 * j), 100, num10, j);
                        }

                    }
                }
                // For example, an APPLI_VERSION of 105 renders as "ver [1.05]", since the
                // remainder is zero-padded to two digits.
                if ((Config.DEBUG && Config.SHOW_DEBUG) && (!Config.PTW && !this.formMan_.IsPause()))
                {
                    if (this.ver_ == null)
                    {
                        this.ver_ = "ver [" + (AppData.APPLI_VERSION / 100) + "." + StringUtil.FormatString(JString.ValueOf(AppData.APPLI_VERSION % 100), 2, '0') + "]";
                    }
                    g.SetColor(Graphics.GetColorOfRGB(0xff, 0, 0));
                    g.DrawString(this.ver_, 2f, 2f);
                    g.DrawString("DEBUG MODE", (float)(this.view_.GetGameWidth() - 2), 2f, Graphics.POS_HORZ_RIGHT);
                }
            }
            if (this.state_ == STATE_SAVESLOT)
            {
                // The panel stays visible under a save-menu SubForm, but not under other forms
                // pushed on top.
                if (this.apdat_.IsTopForm(this) || ((this.formMan_.GetTopForm().GetId() == AppData.FORMID_SUB) && ((SubForm)this.formMan_.GetTopForm()).IsMenu()))
                {
                    int y = 0;
                    this.apdat_.DrawWindow(g, 0xc6, 0x92, y, "セーブスロット " + (this.selectSave_ + 1) + "/2");
                    if (this.Active())
                    {
                        // The left and right arrows move outward by 0 to 3 pixels as (frame_ % 20)
                        // / 5 cycles.
                        GameView.AddTouch(g, 1, 0x22 - (((this.frame_ % 20) / 5) * 1), 0x36, this.apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, GameView.KEYID_LEFT);
                        GameView.AddTouch(g, 1, 0xcb + (((this.frame_ % 20) / 5) * 1), 0x36, this.apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, GameView.KEYID_RIGHT);
                    }
                    int boxY = y + 0x4a + 6;
                    g.SetColor(60, 100, 200);
                    this.apdat_.DrawHuman(g, 0x30, boxY + 14, AppData.RESBODY_WALK_R, 0, game.Human.TYPE_CUSTOMER, this.apdat_.characters_[AppData.CHARA_WAITRESS]);
                    this.apdat_.DrawResident(g, 0xc0, boxY + 14, AppData.RESRESIDENT_SEB_TALK, 0, this.apdat_.characters_[AppData.CHARA_MINAKO].talk_);
                    int boxX = 0x1d;
                    int boxWidth = 0xb5;
                    int boxHeight = 0x29;
                    boxY += 4;
                    // Box 0 is the auto save and box 1 the manual save, 47 pixels apart, which
                    // matches the y offset Update gives the save-menu SubForm.
                    for (int j = 0; j < 2; j++)
                    {
                        this.apdat_.DrawBox(g, boxX, boxY, boxX + boxWidth, boxY + boxHeight);
                        int date = this.apdat_.sysSave_.ints[((j != 0) ? AppData.SYSSAVEI_SAVE1_DATE : AppData.SYSSAVEI_AUTO1_DATE) + this.selectSave_];
                        // An empty auto slot is covered with a translucent black fill and gets no
                        // touch area, so it cannot be chosen by touch.
                        if ((date == -1) && (j == 0))
                        {
                            this.apdat_.resCom_.DrawSeb(g, (float)(boxX + 10), (float)(boxY + 15), AppData.RESCOM_SEB_SAVELOAD, 1);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString("中断データなし", (float)((0x7 + boxX) + (boxWidth / 2)), (float)(boxY + 15), Graphics.POS_HORZ_CENTER);
                            g.SetRenderMode(1, 0x80);
                            g.SetColor(0, 0, 0);
                            g.FillRect((float)boxX, (float)boxY, (float)boxWidth, (float)boxHeight);
                            g.SetRenderMode();
                            if ((this.selectSaveType_ == j) && this.apdat_.IsTopForm(this))
                            {
                                this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, (float)((0x7 + boxX) + (boxWidth - 40)), (float)(boxY + 0x15), this.apdat_.resCom_.img, -1);
                            }
                        }
                        else if ((date == -1) && (j == 1))
                        {
                            if (this.selectSaveType_ == j)
                            {
                                g.SetColor(Graphics.GetColorOfRGB(200, 200, 0xff));
                                g.FillRect((int)(((0x7 + boxX) + (boxWidth / 2)) - 36) - 5, boxY + 15 - 1, 82f, 14f);
                            }
                            // Touching a box reports VALUE_SELECT | j; GetTouchValue and
                            // SetTouchValue mask away the low bits and map the kind to
                            // selectSaveType_.
                            GameView.AddTouch(g, 3, 0, boxY - 5, 240, boxHeight + 10, GameView.VALUE_SELECT | j);
                            this.apdat_.resCom_.DrawSeb(g, (float)(boxX + 10), (float)(boxY + 15), AppData.RESCOM_SEB_SAVELOAD, 0);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString("空きスロット", (float)((0x7 + boxX) + (boxWidth / 2)), (float)(boxY + 15), Graphics.POS_HORZ_CENTER);
                            if ((this.selectSaveType_ == j) && this.apdat_.IsTopForm(this))
                            {
                                this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, (float)((0x7 + boxX) + (boxWidth - 40)), (float)(boxY + 0x15), this.apdat_.resCom_.img, -1);
                            }
                        }
                        else
                        {
                            if (this.selectSaveType_ == j)
                            {
                                g.SetColor(Graphics.GetColorOfRGB(200, 200, 0xff));
                                g.FillRect((int)(((0x7 + boxX) + 90) - 42) - 5, boxY + 7 - 1, 94f, 14f);
                            }
                            GameView.AddTouch(g, 3, 0, boxY - 5, 240, boxHeight + 10, GameView.VALUE_SELECT | j);
                            this.apdat_.resCom_.DrawSeb(g, boxX + 10, boxY + 6, AppData.RESCOM_SEB_SAVELOAD, (j != 0) ? 0 : 1);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(this.apdat_.sysSave_.strs[((j != 0) ? AppData.SYSSAVES_SAVE1_NAME : AppData.SYSSAVES_AUTO1_NAME) + this.selectSave_], (float)((0x7 + boxX) + 90), (float)(boxY + 7), Graphics.POS_HORZ_CENTER);
                            // The date is packed as year × 10000 + month × 100 + week, all
                            // zero-based, and shown plus one; for example, 20311 displays as year
                            // 3, month 4, week 12.
                            int year = date / 0x2710;
                            int month = (date % 0x2710) / 100;
                            int week = date % 100;
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(this.LF("10,,+2"), LT("<0>年<1>月<2>週", StringUtil.FormatString(JString.ValueOf(year + 1), 2, ' ') + "\t" + StringUtil.FormatString(JString.ValueOf(month + 1), 2, ' ', false) + "\t" + JString.ValueOf(week + 1)), (float)((0x7 + boxX) + 70 - 72), (float)(boxY + 0x18));
                            // The money is kept in the system save as a decimal string and parsed
                            // to a long for display.
                            g.DrawString(YEN("円", JLong.ParseLong(this.apdat_.sysSave_.strs[((j != 0) ? AppData.SYSSAVES_SAVE1_MONEY : AppData.SYSSAVES_AUTO1_MONEY) + this.selectSave_])), (float)(boxX + 0xac), (float)(boxY + 0x18), Graphics.POS_HORZ_RIGHT);
                            if ((this.selectSaveType_ == j) && this.apdat_.IsTopForm(this))
                            {
                                this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, (float)((0x7 + boxX) + 0x91), (float)(boxY + 12), this.apdat_.resCom_.img, -1);
                            }
                        }
                        boxY += 0x2f;
                    }
                    boxY -= 2;
                    g.SetColor(Graphics.GetColorOfRGB(0x7d, 0x9e, 0x74));
                    g.DrawString("データを選択してください", 120f, (float)boxY, Graphics.POS_HORZ_CENTER);
                }
            }
            if (Config.TRIAL_VERSION)
            {
                g.SetColor(Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
                g.DrawStringBold("Lite版", 0xeb, 5f, Graphics.GetColorOfRGB(0, 0, 0), 4);
            }
            if (ThirdPartyPlatform.iBuyGameNextPlayer > 0)
            {
                ConnectForm.DrawConnect(g);
            }
            // Unless disabled, draws the language button, whose action switches back to the boot
            // form.
            if (!GameDefines.NoLanguageFrom)
            {
                LanguageForm.DrawButton(g, new ThreadStart(() =>
                    {
                        this.formMan_.ChangeCurrentForm(this.apdat_.frmBoot_, false);
                    }), 20
                );
            }
        }

        public override bool Resume()
        {
            base.Resume();
            return true;
        }
        /// <summary>
        /// Nulling resTitle_ after Dispose means a repeated Finish skips the dispose call.
        /// </summary>
        public override bool Finish()
        {
            base.Finish();
            if (this.resTitle_ != null)
            {
                this.resTitle_.Dispose();
            }
            this.resTitle_ = null;
            return true;
        }

        /// <summary>
        /// Applies the soft-label pair for the new state before storing it; a state outside 0 and 1
        /// would index past softLabels_.
        /// </summary>
        private void ChangeState(int state)
        {
            int[] src = softLabels_[state];
            if (src != null)
            {
                this.SetSoftLabel(AppData.softLabels_[src[0]], AppData.softLabels_[src[1]], null, null);
            }
            this.state_ = state;
        }

        /// <summary>
        /// The upper 16 bits of type select the value kind and the lower bits, such as the box
        /// index in VALUE_SELECT | j, are discarded; unmatched kinds fall through to the base form.
        /// </summary>
        public override int GetTouchValue(int type, int index)
        {
            type = (int)(type & 0xffff0000L);
            switch (type)
            {
                case GameView.VALUE_SELMENU:
                    return this.selMenu_;

                case GameView.VALUE_SELECT:
                    return this.selectSaveType_;
            }
            return base.GetTouchValue(type, index);
        }

        /// <summary>
        /// Touch selection writes straight into selMenu_ or selectSaveType_ without range checks;
        /// other kinds go to the base form.
        /// </summary>
        public override void SetTouchValue(int type, int value)
        {
            type = (int)(type & 0xffff0000L);
            switch (type)
            {
                case GameView.VALUE_SELMENU:
                    this.selMenu_ = value;
                    return;

                case GameView.VALUE_SELECT:
                    this.selectSaveType_ = value;
                    return;
            }
            base.SetTouchValue(type, value);
        }

        /// <summary>
        /// Only the language button handler sees the event; the result is false exactly when that
        /// handler returns false, and the base handler is not called.
        /// </summary>
        public override bool OnTouchEvent(bririlin.unity.surface.TouchEvent e)
        {
            if (!LanguageForm.OnTouchEvent(e))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


    }
}
