// アプリケーション内部で利用するデータを管理するクラス
using System;

using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.common.cfg;

using java.lang;
using java.io;
using java.util;
using game;
using form;
using data;
using surface;

using String = System.String;
using Character = data.Character;
using Map = game.Map;

using Assets.Scripts.data;

using Integer = java.lang.JInteger;

namespace main
{
    public partial class AppData : SaveRecorder
    {
        /// <summary>
        /// Returns false while m_IsPaySuccess_removeAD is zero. Otherwise it clears the global
        /// GameDefines.ADMOB_ENABLE flag as a side effect on every call, then returns true.
        /// </summary>
        public static bool Success_removeAD()
        {
            if ((int)m_IsPaySuccess_removeAD == 0)
            {
                return false;
            }
            GameDefines.ADMOB_ENABLE = false;
            return true;
        }

        //=================================
        //インスタンス取得
        public static AppData GetInstance()
        {
            // Lazy creation: instance_ is assigned before Init runs, so Init runs once, on the
            // first call only. A GetInstance call made from inside Init would get the object back
            // before Init has finished.
            if (instance_ == null)
            {
                instance_ = new AppData();
                instance_.Init();
            }
            return instance_;
        }

        //=================================
        //アプリケーション全体
        //初期化
        private void Init()
        {

            //ライブラリインスタンス取得
            canvas_ = Canvas.GetInstance();
            //プラットフォーム取得
            platform_ = IApplication.GetProperty("microedition.platform");
            // Config is initialised from the MIDlet-Jar-URL application property before any
            // storage, encryption or security setup below.
            Config.Init(IApplication.GetProperty("MIDlet-Jar-URL"));

            //セーブデータ用のファイルもしくはエリア作成
            try
            {
                // When RecordStore.Setup reports false, the store is created and
                // MonkeyForBanhao.IsCreateRecordStoreOK is raised. Any exception here is only
                // logged, so startup carries on to the resource, storage and encryption steps.
                if (RecordStore.Setup() == false)
                {
                    RecordStore.CreateRecordStore();
                    MonkeyForBanhao.IsCreateRecordStoreOK = true;
                }
            }
            catch (System.Exception e)
            {
                Log.Info(e);
            }

            //リソースファイルセット
            RecordStore.SetResourceFiles(RSFILENAMESS[RS_RESOURCE]);

            // ストレージ
            Storage.Setup(2, 8, "welmelia/onsen");

            // 暗号キー
            int[] key = {
                0x00000000, 0x00000000, 0x00000000, 0x00000000,
                0x00000000, 0x00000000, 0x00000000, 0x00000000,
                0x00000000, 0x00000000, 0x00000000
            };
            // Each int of the key table is spread into four bytes, lowest byte first: byte i takes
            // bits (i % 4) * 8 of int i / 4. For example, an int 0x11223344 would give the bytes
            // 0x44, 0x33, 0x22, 0x11. Eleven ints give 44 bytes.
            byte[] _key = new byte[key.Length * 4];
            for (int i = 0; i < _key.Length; ++i)
            {
                _key[i] = (byte)(key[i / 4] >> ((i % 4) * 8) & 0xff);
            }
            // The key is handed to Encrypter before RecordStore.PreferencesToFile is called on the
            // next line.
            Encrypter.SetEncryptionKey(_key);

            RecordStore.PreferencesToFile();

            // セキュリティ
            if (Config.DEBUG)
            {
                // In debug builds AssetReader gets a null sum list. Release builds pass the fixed
                // table of 30 values below.
                AssetReader.SetSecurity(null, true);
            }
            else
            {
                long[] sums = {
                    2372853526L, 1652518864L, 904761513L, 1245489765L,
                    4188198356L, 3667624602L, 1416911673L, 1803765084L,
                    397312356L, 658107876L, 3484844924L, 3426668465L,
                    1885560336L, 3288055083L, 2928711961L, 2986361794L,
                    1348013988L, 2143584715L, 199728330L, 3467666967L,
                    686514923L, 1012039400L, 587473182L, 2740641596L,
                    1766122277L, 607371166L, 2612373199L, 1177987601L,
                    3309258413L, 2876268346L
                };
                AssetReader.SetSecurity(sums, true);
            }

            // テクスチャ管理
            SurfaceManager.Setup();

            // alphaRectPossible_ is set to true unconditionally at startup.
            alphaRectPossible_ = true;

            //フォーム生成
            frmBoot_ = new BootForm();
            // The forms are built last, after the canvas, config, record store, storage,
            // encryption key, asset security and SurfaceManager have all been set up.
            frmTitle_ = new TitleForm();
            frmGame_ = new GameForm();
        }

        /// <summary>
        /// The URL is Config.URL_DATA, then dir and a slash when dir is not null, then file and
        /// ".dat". For example, dir "a" and file "b" give URL_DATA + "a/b.dat", and a null dir
        /// gives URL_DATA + "b.dat". The result of Http.Connect is returned as is.
        /// </summary>
        public byte[][] PhpDlFile(string dir, string file)
        {
            string url = Config.URL_DATA
                + (dir != null ? dir + "/" : String.Empty)
                + file + ".dat";
            return Http.Connect(url, null, false, true);
        }

        // CGIアクセス（登録）
        public byte[] CgiRegist(string cm, string r)
        {
            // When registration is disabled, no connection is made. The caller gets the bytes of
            // "1", a newline and APPLI_VERSION, in the same layout the online path builds.
            if (Config.REGIST_ENABLE == false)
                return StringEx.GetBytes("1\n" + APPLI_VERSION);

            string url = CgiRegistURL(cm, r);
            byte[] src = Http.Connect(url, null, true);
            // The server reply is turned into a string, a newline and APPLI_VERSION are appended,
            // and the whole is turned back into bytes. The version therefore always ends up as the
            // last line of what the caller reads.
            return StringEx.GetBytes(JString.New(src) + "\n" + APPLI_VERSION);
        }
        public string CgiRegistURL(string cm, string r)
        {
            // MakeQuery drops a null parameter entirely, so only non-null values add a key. For
            // example, cm "x" with a null r gives URL_REGIST + "&ver=" + APPLI_VERSION + "&cm=x".
            // Values are concatenated without escaping.
            cm = MakeQuery("&cm=", cm);
            r = MakeQuery("&r=", r);
            return Config.URL_REGIST
                + "&ver=" + APPLI_VERSION
                + cm + r;
        }

        // CGIアクセス（スコア登録）
        public byte[] CgiRegistScore(string m, string s, string r)
        {
            // Same pattern as CgiRegist, but the reply bytes come back untouched, with no version
            // appended and no disabled-registration shortcut.
            string url = CgiRegistScoreURL(m, s, r);
            return Http.Connect(url, null, false);
        }
        public string CgiRegistScoreURL(string m, string s, string r)
        {
            // Each of m, s and r becomes "&key=value" or nothing when null. They are appended
            // after the version in the order m, s, r.
            m = MakeQuery("&m=", m);
            s = MakeQuery("&s=", s);
            r = MakeQuery("&r=", r);
            return Config.URL_REGIST_SCORE
                + "&ver=" + APPLI_VERSION
                + m + s + r;
        }

        // CGIアクセス（スコア取得）
        public byte[] CgiGetScore(string m)
        {
            // Fetches the score reply for the URL built by CgiGetScoreURL and returns the raw
            // bytes.
            string url = CgiGetScoreURL(m);
            return Http.Connect(url, null, false);
        }
        public string CgiGetScoreURL(string m)
        {
            m = MakeQuery("&m=", m);
            return Config.URL_GET_SCORE
                + "&ver=" + APPLI_VERSION
                + m;
        }

        // CGIアクセス（ランキング）
        public byte[] CgiRanking(string m, string r, string p)
        {
            // Fetches the ranking reply for the URL built by CgiRankingURL and returns the raw
            // bytes.
            string url = CgiRankingURL(m, r, p);
            return Http.Connect(url, null, false);
        }
        public string CgiRankingURL(string m, string r, string p)
        {
            m = MakeQuery("&m=", m);
            r = MakeQuery("&r=", r);
            p = MakeQuery("&p=", p);
            return Config.URL_RANKING
                + "&ver=" + APPLI_VERSION
                + m + r + p;
        }

        /// <summary>
        /// Only null is dropped. An empty string still yields the bare key, for example "&amp;m=".
        /// </summary>
        public static string MakeQuery(string query, string param)
        {
            return (param == null) ? String.Empty : query + param;
        }

        public bool IsPushSoftLabel(int softlabel)
        {
            return IsPushSoftLabel(softlabel, 0);
        }

        /// <summary>
        /// softlabel must be a valid index into softLabels_, and both current labels must be
        /// non-null, since Equals is called on them. The left label counts when it matches and
        /// KEY_MENU pulses; the right label counts when it matches and key code 4194304 pulses. A
        /// pulse of the extra key returns true whatever the labels are; the one-argument overload
        /// passes 0 for it.
        /// </summary>
        public bool IsPushSoftLabel(int softlabel, int key)
        {
            string pl = canvas_.GetSoftLabelL();
            string pr = canvas_.GetSoftLabelR();
            // softlabel
            if ((pl.Equals(softLabels_[softlabel]) && canvas_.CheckKeyPulse(Canvas.KEY_MENU)) || canvas_.CheckKeyPulse(key))
                return true;
            if ((pr.Equals(softLabels_[softlabel]) && canvas_.CheckKeyPulse(4194304)) || canvas_.CheckKeyPulse(key))
                return true;

            return false;
        }


        //Minとｍａｘによる値制限
        public static int Clamp(int val, int min, int max)
        {
            // The max test runs before the min test, so when min is greater than max the result is
            // min. For example, Clamp(5, 10, 3) first becomes 3 and then 10.
            if (val > max) val = max;
            if (val < min) val = min;
            return val;
        }
        public static float Clamp(float val, float min, float max)
        {
            if (val > max) val = max;
            if (val < min) val = min;
            return val;
        }
        public static long Clamp(long val, long min, long max)
        {
            if (val > max) val = max;
            if (val < min) val = min;
            return val;
        }
        public static int ClampMin(int val, int min)
        {
            if (val < min) return min;
            return val;
        }
        public static int ClampMax(int val, int max)
        {
            if (val > max) return max;
            return val;
        }
        public static long ClampMin(long val, long min)
        {
            if (val < min) return min;
            return val;
        }
        public static long ClampMax(long val, long max)
        {
            if (val > max) return max;
            return val;
        }

        /// <summary>
        /// On a tie, Max and Min both return v1.
        /// </summary>
        public static int Max(int v1, int v2) { return (v1 >= v2) ? v1 : v2; }
        public static int Min(int v1, int v2) { return (v1 <= v2) ? v1 : v2; }

        //=================================
        //温泉セーブデータ
        //システムセーブ

        //システムセーブ初期化
        public void InitSystemSaveData()
        {

            // The system save is rebuilt from the default tables every time this is called. For
            // non-Japanese languages the currency setting becomes 1. When MUTE_SE is set and
            // platform_ starts with "ap", the SE level becomes 0. platform_ must already be set by
            // Init, because StartsWith is called on it.
            sysSave_ = new Property(defSysSaveP_, defSysSaveI_, defSysSaveL_, defSysSaveS_, defSysSaveB_);
            if (Language.Japanese() == false)
                sysSave_.ints[SYSSAVEI_CURRENCY] = 1;

            if (Config.MUTE_SE && platform_.StartsWith("ap"))
                sysSave_.ints[SYSSAVEI_SE_LEVEL] = 0;

        }
        //ファイルからシステムセーブを読み込む
        public bool LoadSystem()
        {
            // When the system store has no records, this returns false before touching sysSave_.
            // Otherwise the defaults are rebuilt first and then the stored bytes are loaded into
            // them. An exception from opening or reading propagates after the finally block has
            // closed the store.
            RecordStore rs = null;
            try
            {
                rs = RecordStore.OpenRecordStore(RS_SYSTEM);
                if (rs.GetNumRecords() == 0) return false;

                //システムセーブデータ読み込み
                byte[] _data = RecordStore.ReadRecord(RS_SYSTEM, RSSYS_SYSSAVE);
                InitSystemSaveData();
                sysSave_.Load(_data);

                // When USEBANHAO is set, the six high-score and save-slot name strings are
                // overwritten with one fixed string after loading.
                if (MonkeyForBanhao.USEBANHAO)
                {
                    sysSave_.strs[SYSSAVES_HIGHSCORE_NAME] = "温泉绿苑";
                    sysSave_.strs[SYSSAVES_MONEY_HIGHSCORE_NAME] = "温泉绿苑";
                    sysSave_.strs[SYSSAVES_SAVE1_NAME] = "温泉绿苑";
                    sysSave_.strs[SYSSAVES_SAVE2_NAME] = "温泉绿苑";
                    sysSave_.strs[SYSSAVES_AUTO1_NAME] = "温泉绿苑";
                    sysSave_.strs[SYSSAVES_AUTO2_NAME] = "温泉绿苑";
                }
            }
            finally
            {
                // The finally block also runs on the early return false, so the store is closed on
                // every path.
                if (rs != null) rs.CloseRecordStore();
                rs = null;
            }
            return true;
        }

        //ファイルへシステムセーブを書き込む
        public override void OnSaveSystem()
        {
            // A bin is replaced only when its source array is non-null; otherwise sysSave_ keeps
            // the bin it already had. Efficacies are written as an int count followed by each
            // entry. Combinations use a single signed byte for the count, so the count must fit in
            // one byte.
            RecordStore rs = null;
            try
            {
                ByteArrayOutputStream os = null;

                //効能書きの記録
                if (efficacyData_ != null)
                {
                    os = new ByteArrayOutputStream();
                    StreamUtil.WriteInt(os, efficacyData_.Length);
                    for (int i = 0; i < efficacyData_.Length; ++i)
                    {
                        efficacyData_[i].Serialize(os);
                    }
                    sysSave_.bins[SYSSAVEB_EFFICACIES] = os.ToByteArray();
                    os.Close();
                }
                //合成リストの記録
                if (combinationData_ != null)
                {
                    os = new ByteArrayOutputStream();
                    StreamUtil.WriteByte(os, (sbyte)combinationData_.Length);
                    for (int i = 0; i < combinationData_.Length; ++i)
                    {
                        combinationData_[i].Serialize(os);
                    }
                    sysSave_.bins[SYSSAVEB_COMBINATIONS] = os.ToByteArray();
                    os.Close();
                }

                //書き込み
                rs = RecordStore.OpenRecordStore(RS_SYSTEM);
                // The whole sysSave_, including the bins just refreshed, is written as the single
                // RSSYS_SYSSAVE record.
                rs.WriteRecord(RSSYS_SYSSAVE, sysSave_.ToByteArray());
            }
            finally
            {
                if (rs != null) rs.CloseRecordStore();
                rs = null;
            }
        }
        //=================================
        //ゲームデータ
        //プレイデータの新規作成
        public bool NewGame(int slot, String name)
        {
            // A name containing a banned word is rejected before any slot or save state is
            // changed.
            StreamingData sd = StreamingData.GetInstance();
            if (sd.CheckIfHaveBanWord(name)) return false;

            long _start = JSystem.CurrentTimeMillis();
            //保存スロット記録
            currentSaveSlot_ = slot;
            //現在のスロットを記録する
            sysSave_.ints[SYSSAVEI_CURRENT_SAVE] = slot;
            // The chosen slot is stored in the system save and written out before the new game
            // data is built.
            SaveSystem();

            //セーブデータ初期化
            save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
            save_.strs[SAVES_NAME] = name;
            // The day is split into 24 / ONE_DAY_WEEK hours per week. The week is the check-in
            // hour divided by that span, and the time is the remainder scaled to a full 24-hour
            // day, in seconds, plus 30 minutes. For example, with ONE_DAY_WEEK 4 and CHECK_IN_HOUR
            // 15 the span is 6, the week is 2, and (15 % 6) * 24 / 6 = 12 hours gives 12 * 3600 +
            // 1800 = 45000.
            save_.ints[SAVEI_WEEK] = CHECK_IN_HOUR / (24 / ONE_DAY_WEEK);
            save_.ints[SAVEI_TIME] = ((CHECK_IN_HOUR % (24 / ONE_DAY_WEEK)) * 24 / (24 / ONE_DAY_WEEK)) * (60 * 60) + (30 * 60);

            // NewData resets every model first, so the counts copied below come from the reset
            // state.
            NewData();
            eventNum_ = new int[eventData_.Length];
            popupMessages_.RemoveAllElements();
            popupScriptBuffer_ = new Vector();
            delayEvents_ = new Vector();

            // Owned chip counts start from each non-null model's haveNum_ after the reset; null
            // models stay at 0.
            haveChipModels_ = new int[chipModels_.Length];
            for (int i = 0; i < chipModels_.Length; i++)
            {
                if (chipModels_[i] == null) continue;
                if (chipModels_[i].haveNum_ > 0)
                {
                    haveChipModels_[i] = chipModels_[i].haveNum_;
                }
            }

            reserveCustomerNum_ = new int[characters_.Length];

            // 客スロットの初期化
            customerSlot_ = new int[CUSTOMERSLOT_MAX];
            // -1 marks an empty customer slot. Slots are filled in character order with characters
            // flagged FLAG_INIT_SLOT until CUSTOMERSLOT_MAX is reached. Every characters_ entry
            // must be non-null here.
            for (int i = 0; i < customerSlot_.Length; i++) customerSlot_[i] = -1;
            int slotNum = 0;
            for (int i = 0; i < characters_.Length; i++)
            {
                Character c = characters_[i];
                if (c.Check(Character.FLAG_INIT_SLOT))
                {
                    customerSlot_[slotNum] = i;
                    if (++slotNum >= customerSlot_.Length)
                    {
                        break;
                    }
                }
            }
            humans_ = new Vector();
            customerTask_ = new Vector();

            // 倉庫などの初期化
            stock_ = new int[itemData_.Length];
            for (int i = 0; i < itemData_.Length; i++)
            {
                ItemData it = itemData_[i];
                if (it == null)
                    continue;

                if (it.have_ > 0)
                {
                    stock_[i] = it.have_;
                }
            }

            // レポートデータをCreate
            recordReports_ = JTool.MakeArray<long[][][]>(new int[] { REPORTTERM_END, REPORTTYPE_END, REPORT_END });

            // 絆を適応
            if (sysSave_.bins[SYSSAVEB_POPULARITY].Length > 0)
            {
                for (int i = 0; i < characters_.Length; i++)
                {
                    Character c = characters_[i];
                    if (c.CheckNormalCustomer())
                    {
                        c.popularity_ = ClampMin((sysSave_.bins[SYSSAVEB_POPULARITY][i] * 20) / ZLOW, c.popularity_);
                    }
                }
            }

            // チップの発見データ
            int[][] chips = new int[][]{
                new int[]{SYSSAVEI_AZALEA, CHIP_AZALEA},
                new int[]{SYSSAVEI_LANTERN, CHIP_LANTERN},
                new int[]{SYSSAVEI_BAMBOO, CHIP_BAMBOO},
                new int[]{SYSSAVEI_MAPLE, CHIP_MAPLE},
                new int[]{SYSSAVEI_UME, CHIP_UME},
                new int[]{SYSSAVEI_LAKE, CHIP_LAKE},
            };
            // Each pair links a system flag to a chip id. A chip whose flag is above zero is
            // marked found, and it is owned with a count of at least 1, while an existing higher
            // count is kept.
            for (int i = 0; i < chips.Length; i++)
            {
                if (sysSave_.ints[chips[i][0]] <= 0) continue;
                int id = chips[i][1];
                chipModels_[id].ChangeState(ChipModel.STATE_FINDED);
                // ゲーム最初の部屋は発見する前から所有
                if (haveChipModels_[id] == 0)
                {
                    haveChipModels_[id] = 1;
                }
            }

            ChipModel mb;

            // 男効果情報
            if (sysSave_.bins[SYSSAVEB_EFFICACIES_MALE].Length > 0)
            {
                // The male bath bin must be at least as long as efficacies_, since it is copied
                // entry by entry. Finding this bath also marks CHARA_CIMPAN as found.
                mb = chipModels_[CHIP_LBATH_MALE];
                mb.ChangeState(ChipModel.STATE_FINDED);
                haveChipModels_[mb.id_] = 1;
                for (int j = 0; j < mb.efficacies_.Length; j++)
                {
                    mb.efficacies_[j] = sysSave_.bins[SYSSAVEB_EFFICACIES_MALE][j];
                }
                characters_[CHARA_CIMPAN].ChangeState(Character.STATE_FINDED);
            }

            // 女効果情報
            if (sysSave_.bins[SYSSAVEB_EFFICACIES_FEMALE].Length > 0)
            {
                // The female bath bin must be at least as long as the model's efficacies_. The
                // bath is marked found and owned, with no character change.
                mb = chipModels_[CHIP_LBATH_FEMALE];
                mb.ChangeState(ChipModel.STATE_FINDED);
                haveChipModels_[mb.id_] = 1;
                for (int j = 0; j < mb.efficacies_.Length; j++)
                {
                    mb.efficacies_[j] = sysSave_.bins[SYSSAVEB_EFFICACIES_FEMALE][j];
                }
            }
            // VIPルームの発見データ
            if (sysSave_.ints[SYSSAVEI_VIPROOM] > 0)
            {
                // The VIP room becomes found and owned, and CHARA_BRIRILIN becomes found, when the
                // system flag is above zero.
                mb = chipModels_[CHIP_VIP_ROOM];
                mb.ChangeState(ChipModel.STATE_FINDED);
                haveChipModels_[mb.id_] = 1;
                characters_[CHARA_BRIRILIN].ChangeState(Character.STATE_FINDED);
            }

            // 宣伝効果ログ
            lodgingLog_ = new Vector();

            //MAPデータ読み込み
            JarInflater ji = null;
            try
            {
                // The map is read from the resource archive. The cursor is placed at the centre of
                // the first entrance chip; when the map has no entrance, the cursor keeps its
                // default.
                ji = new JarInflater(RSFILENAMESS[RS_RESOURCE][RSRES_MAP]);
                map_ = new Map();
                map_.Init(JString.New(ji.GetData("map00.map")));
                Building[] bs = map_.GetTypeMapChips(ChipModel.TYPE_ENTRANCE);
                if (bs.Length > 0)
                {
                    save_.ints[SAVEI_CURSOR_X] = bs[0].GetCenter()[0];
                    save_.ints[SAVEI_CURSOR_Y] = bs[0].GetCenter()[1];
                }
            }
            catch (System.Exception e)
            {
                // Load errors propagate to the caller, and the finally block still closes the
                // inflater.
                throw e;
            }
            finally
            {
                if (ji != null) ji.Close();
                ji = null;
            }

            // Popup messages and destruct smokes are cleared after these update calls, so nothing
            // they queue survives into the new game.
            UpdateFindItems(-1, false, false);
            UpdateFindInvest(false, false, -1);
            popupMessages_.RemoveAllElements();
            destructSmokes_.RemoveAllElements();

            // ハイスコアセーブ
            if (save_.lngs[SAVEL_MONEY] > GetMoneyHighScore())
            {
                sysSave_.strs[SYSSAVES_MONEY_HIGHSCORE_NAME] = save_.strs[SAVES_NAME];
                SetMoneyHighScore(save_.lngs[SAVEL_MONEY]);
            }

            // 各モデルのnewを落とす
            {
                // NewData already clears these flags, but the found-state changes above happen
                // after it, so the flags are cleared again here.
                ChipModel chip;
                for (int i = 0; i < chipModels_.Length; ++i)
                {
                    chip = chipModels_[i];
                    if (chip != null) chip.new_ = false;
                }
                Character chara;
                for (int i = 0; i < characters_.Length; ++i)
                {
                    chara = characters_[i];
                    if (chara != null) chara.new_ = false;
                }
            }

            // Quality is forced to 1, so linear filtering is on. The screen orientation setting is
            // reset to 0.
            save_.ints[SAVEI_QUALITY] = 1;
            canvas_.SetLinearFilterEnable(save_.ints[SAVEI_QUALITY] == 1);
            sysSave_.ints[SYSSAVEI_SCREEN_ORIENTATION] = 0;

            return true;
        }

        //プレイデータの新規作成
        public void NewData()
        {
            //チップモデルの初期化
            {
                // Chip and item arrays may hold null entries, which are skipped. Invest, character
                // and guide book entries are used without a null check.
                for (int i = 0; i < chipModels_.Length; i++)
                {
                    if (chipModels_[i] != null) chipModels_[i].NewGame();
                }
            }

            //アイテムデータの初期化
            {
                for (int i = 0; i < itemData_.Length; i++)
                {
                    if (itemData_[i] == null)
                        continue;
                    itemData_[i].NewGame();
                    // After its reset, each item whose have_ is not -1 is marked as found.
                    if (itemData_[i].have_ != -1) SetFindItem(i, false);
                }
            }

            //投資データの初期化
            {
                for (int i = 0; i < investData_.Length; i++)
                {
                    investData_[i].NewGame();
                }
            }

            //客データの初期化
            {
                for (int i = 0; i < characters_.Length; i++)
                {
                    characters_[i].NewGame();
                }
            }

            //攻略本の初期化
            {
                for (int i = 0; i < guideBookData_.Length; i++)
                {
                    guideBookData_[i].NewGame();
                }
            }

            // 各モデルのnewを落とす
            {
                ChipModel chip;
                for (int i = 0; i < chipModels_.Length; ++i)
                {
                    chip = chipModels_[i];
                    if (chip != null) chip.new_ = false;
                }
                Character chara;
                for (int i = 0; i < characters_.Length; ++i)
                {
                    chara = characters_[i];
                    if (chara != null) chara.new_ = false;
                }
            }
        }

        //温泉セーブフォーマットor転送データフォーマット

        //ファイルへセーブデータを書き込む
        public void OnSaveGame()
        {
            // Goes through SaveGame(false) rather than calling OnSaveGame(bool) directly.
            SaveGame(false);
        }
        /// <summary>
        /// Each part of the game state is serialised into its own bin of save_, and then the record
        /// and the system save are written. saveLine_ is advanced at each step, so after an
        /// exception its value shows the last step that was reached.
        /// </summary>
        public override void OnSaveGame(bool auto)
        {
            RecordStore rs = null;
            ByteArrayOutputStream os = null;
            try
            {
                // ストリームセーブ用バージョン更新
                save_.ints[SAVEI_SAVEDATA_VERSION] = 1;
                saveLine_ = 0;// 行数

                // 下記の配列データはすぐに書き込む
                save_.pros[SAVEP_EVENT_NUM].ints = eventNum_; // イベント消化数

                saveLine_ = 1;
                // ストリングテーブル生成
                strTable_ = new Vector();

                //ポップアップスクリプトバッファの記録========
                os = new ByteArrayOutputStream();
                // Layout: an int entry count, then for each entry a one-byte script length, the
                // script ints, the character id as an int and the message string. The script
                // length must fit in one signed byte.
                StreamUtil.WriteInt(os, popupScriptBuffer_.Size());
                saveLine_ = 2;
                for (int i = 0; i < popupScriptBuffer_.Size(); i++)
                {
                    saveLine_ = 3;
                    object[] data = (object[])popupScriptBuffer_.ElementAt(i);
                    saveLine_ = 4;
                    int[] script = (int[])data[0];
                    int charaId = ((Integer)data[1]).IntValue();
                    String message = (String)data[2];

                    saveLine_ = 5;
                    StreamUtil.WriteByte(os, (sbyte)script.Length);
                    for (int j = 0; j < script.Length; j++)
                    {
                        StreamUtil.WriteInt(os, script[j]);
                    }
                    saveLine_ = 6;
                    StreamUtil.WriteInt(os, charaId);
                    StreamUtil.WriteString(os, message);
                    saveLine_ = 7;
                }
                saveLine_ = 8;
                save_.bins[SAVEB_POPUP_BUFFER] = os.ToByteArray();
                saveLine_ = 9;
                os.Close();

                // キャラクタの記録========
                saveLine_ = 10;
                os = new ByteArrayOutputStream();
                saveLine_ = 11;
                // The loop bound is characterSource_.Length while characters_ is indexed, so
                // characters_ must be at least that long. No count is written.
                for (int i = 0; i < characterSource_.Length; ++i)
                {
                    saveLine_ = 12;
                    characters_[i].Serialize(os);
                    saveLine_ = 13;
                }
                saveLine_ = 14;
                save_.bins[SAVEB_CHARAS] = os.ToByteArray();
                os.Close();

                //ヒューマンデータの記録
                saveLine_ = 15;
                os = new ByteArrayOutputStream();
                SerializeHumans(os, humans_);
                save_.bins[SAVEB_HUMANS] = os.ToByteArray();
                os.Close();

                // 客仕事データ
                saveLine_ = 16;
                os = new ByteArrayOutputStream();
                // An int task count is written, then each task's ints back to back with no
                // per-task length. Reading it back depends on a known task length.
                StreamUtil.WriteInt(os, customerTask_.Size());
                for (int i = 0; i < customerTask_.Size(); ++i)
                {
                    int[] task = (int[])customerTask_.ElementAt(i);
                    for (int j = 0; j < task.Length; ++j)
                    {
                        StreamUtil.WriteInt(os, task[j]);
                    }
                }
                saveLine_ = 17;
                save_.bins[SAVEB_CUSTOMER_TASK] = os.ToByteArray();
                os.Close();

                // マップ
                saveLine_ = 18;
                os = new ByteArrayOutputStream();
                map_.Serialize(os);
                save_.bins[SAVEB_MAP] = os.ToByteArray();
                os.Close();

                // 倉庫
                saveLine_ = 19;
                os = new ByteArrayOutputStream();
                SerializeStock(os, stock_);
                save_.bins[SAVEB_STOCK] = os.ToByteArray();
                os.Close();

                // 在庫・購入済み
                saveLine_ = 20;
                os = new ByteArrayOutputStream();
                // The count written is the full array length, while null entries write nothing.
                StreamUtil.WriteInt(os, itemData_.Length);
                for (int i = 0; i < itemData_.Length; i++)
                {
                    if (itemData_[i] == null) continue;
                    itemData_[i].Serialize(os);
                }
                save_.bins[SAVEB_ITEMS] = os.ToByteArray();
                os.Close();

                // 投資
                saveLine_ = 21;
                os = new ByteArrayOutputStream();
                StreamUtil.WriteInt(os, investData_.Length);
                for (int i = 0; i < investData_.Length; ++i)
                {
                    investData_[i].Serialize(os);
                }
                save_.bins[SAVEB_INVESTS] = os.ToByteArray();
                os.Close();

                //チップモデルの記録
                saveLine_ = 22;
                // Owned chip counts are converted with IntToByteArray instead of a stream.
                save_.bins[SAVEB_HAVE_CHIPS] = IntToByteArray(haveChipModels_);

                // 遅延イベント
                saveLine_ = 23;
                os = new ByteArrayOutputStream();
                StreamUtil.WriteInt(os, delayEvents_.Size());
                for (int i = 0; i < delayEvents_.Size(); ++i)
                {
                    DelayEvent de = (DelayEvent)delayEvents_.ElementAt(i);
                    de.Serialize(os);
                }
                save_.bins[SAVEB_DELAY_EVENTS] = os.ToByteArray();
                os.Close();

                // 記録データの記録
                saveLine_ = 24;
                os = new ByteArrayOutputStream();
                // The report array is written as flat longs in term, type, report order, with no
                // dimensions stored. Reading it back depends on the same REPORTTERM_END,
                // REPORTTYPE_END and REPORT_END sizes.
                for (int i = 0; i < recordReports_.Length; i++)
                {
                    for (int j = 0; j < recordReports_[i].Length; j++)
                    {
                        for (int k = 0; k < recordReports_[i][j].Length; k++)
                        {
                            StreamUtil.WriteLong(os, recordReports_[i][j][k]);
                        }
                    }
                }
                save_.bins[SAVEB_RECORD] = os.ToByteArray();
                os.Close();

                saveLine_ = 25;
                os = new ByteArrayOutputStream();
                // Chip models are written without a count, and null entries are skipped.
                for (int i = 0; i < chipModels_.Length; i++)
                {
                    if (chipModels_[i] == null) continue;
                    chipModels_[i].Serialize(os);
                }
                save_.bins[SAVEB_CHIP_MODELS] = os.ToByteArray();
                os.Close();

                // 温泉案内の記録
                saveLine_ = 26;
                os = new ByteArrayOutputStream();
                StreamUtil.WriteInt(os, guideBookData_.Length);
                for (int i = 0; i < guideBookData_.Length; ++i)
                {
                    guideBookData_[i].Serialize(os);
                }
                save_.bins[SAVEB_GUIDEBOOKS] = os.ToByteArray();
                os.Close();

                // 客スロットの記録
                saveLine_ = 27;
                os = new ByteArrayOutputStream();
                // The slot count is an int, followed by each slot index, where -1 means empty.
                StreamUtil.WriteInt(os, customerSlot_.Length);
                for (int i = 0; i < customerSlot_.Length; ++i)
                {
                    StreamUtil.WriteInt(os, customerSlot_[i]);
                }
                save_.bins[SAVEB_CUSTOMER_SLOT] = os.ToByteArray();
                os.Close();

                // 予約客の記録
                saveLine_ = 28;
                os = new ByteArrayOutputStream();
                // The reserve count is stored as one signed byte.
                StreamUtil.WriteByte(os, (sbyte)reserveCustomerNum_.Length);
                for (int i = 0; i < reserveCustomerNum_.Length; ++i)
                {
                    StreamUtil.WriteInt(os, reserveCustomerNum_[i]);
                }
                save_.bins[SAVEB_RESERVE] = os.ToByteArray();
                os.Close();

                // 宣伝効果ログの記録
                saveLine_ = 29;
                os = new ByteArrayOutputStream();
                // The log count is one signed byte, and each entry's ints follow with no per-entry
                // length.
                StreamUtil.WriteByte(os, (sbyte)lodgingLog_.Size());
                for (int i = 0; i < lodgingLog_.Size(); ++i)
                {
                    int[] data = (int[])lodgingLog_.ElementAt(i);
                    for (int j = 0; j < data.Length; ++j)
                    {
                        StreamUtil.WriteInt(os, data[j]);
                    }
                }
                save_.bins[SAVEB_LOG] = os.ToByteArray();
                os.Close();

                // 文字列のストリームセーブ
                saveLine_ = 30;
                os = new ByteArrayOutputStream();
                StreamUtil.WriteInt(os, strTable_.Size());
                for (int i = 0; i < strTable_.Size(); ++i)
                {
                    StreamUtil.WriteString(os, (string)strTable_.ElementAt(i));
                }
                save_.bins[SAVEB_STRTBLE] = os.ToByteArray();
                os.Close();

                //書き込み処理
                rs = RecordStore.OpenRecordStore(RS_SYSTEM);
                // The record id is the auto or manual base plus currentSaveSlot_, so each slot and
                // each kind of save has its own record.
                rs.WriteRecord((auto ? RSSYS_AUTO1 : RSSYS_SAVE1) + currentSaveSlot_, save_.ToByteArray());

                //システムデータにGameDataの日付と名義とお金を記録する
                saveLine_ = 31;
                // The date is packed as year * ZLOW * ZLOW + month * ZLOW + week. For example,
                // with ZLOW 100, year 2, month 3 and week 1 give 20301.
                sysSave_.ints[(auto ? SYSSAVEI_AUTO1_DATE : SYSSAVEI_SAVE1_DATE) + currentSaveSlot_] = save_.ints[SAVEI_YEAR] * ZLOW * ZLOW + save_.ints[SAVEI_MONTH] * ZLOW + save_.ints[SAVEI_WEEK];
                // Money is stored in the system save as a decimal string for the slot summary.
                sysSave_.strs[(auto ? SYSSAVES_AUTO1_MONEY : SYSSAVES_SAVE1_MONEY) + currentSaveSlot_] = JString.ValueOf(save_.lngs[SAVEL_MONEY]);
                sysSave_.strs[(auto ? SYSSAVES_AUTO1_NAME : SYSSAVES_SAVE1_NAME) + currentSaveSlot_] = save_.strs[SAVES_NAME];

                // システム
                saveLine_ = 32;
                // The system save is written after the game record, so the date, money and name
                // just stored for the slot are persisted.
                SaveSystem();
                saveLine_ = 33;
                if (Config.PRINT)
                {
                    // Logs the size in KB with two decimal digits from integer maths. For example,
                    // 2560 bytes gives 2560 / 1024 = 2 and 512 * 100 / 1024 = 50, printed as
                    // "2.50kb".
                    int l = save_.ToByteArray().Length;
                    Log.Info("save:" + l + "sbyte (" + l / 1024 + "." + (l % 1024) * 100 / 1024 + "kb)");
                }
                saveLine_ = 34;
            }
            finally
            {
                // On any exit, the last open stream and the record store are closed.
                if (os != null) os.Close();
                os = null;
                if (rs != null) rs.CloseRecordStore();
                rs = null;
            }
        }

        public void LoadGame(int slot)
        {
            // Loads the given slot as a manual save, passing false for auto.
            LoadGame(slot, false);
        }
    }
}
