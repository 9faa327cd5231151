/*
 * Holds SubForm's type codes, lookup tables and per-form state, along with constructors and static
 * factories that fill that state for dialogs, talk scenes, events, waits and news pages. type_
 * selects which branch of the draw code runs. Each factory sets type_ together with the fields
 * that branch reads, such as text and buttons for dialogs, textAry_ and textLay_ for talk, and
 * eventIds_ and eventTexts_ for events. Several tables are parallel arrays indexed by the same
 * constants, so their lengths and order must stay in step. The general-purpose fields such as
 * list1_, list2_, ary1_ and value1_ carry different contents depending on type_.
 */
namespace form
{
	using data;
	using game;
	using java.lang;
	using java.util;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;

    public partial class SubForm : MyFormBase
	{
		//小さいダイアログ
		public static int TYPE_TALK = 0;

		//でかいダイアログ
		public static int TYPE_DIALOG = 1;

		//メインメニューの表示
		public static int TYPE_MAIN_MENU = 2;

		//情報メニュー
		public static int TYPE_INFO_MENU = 3;

		//システムメニュー
		public static int TYPE_SYSTEM_MENU = 4;

		//イベント中
		public static int TYPE_EVENT = 5;

		//環境設定
		public static int TYPE_CONFIG = 6;

		//遊び方
		public static int TYPE_MANUAL = 7;

		//セーブ
		public static int TYPE_SAVE = 8;

		/// <summary>
		/// The news form's page count is computed in MakeNews from NEWS_LINES.
		/// </summary>
		public static int TYPE_NEWS = 9;

		public static int TYPE_WAIT = 10;

		//月別収支報告
		public static int TYPE_CLEARPOINT = 11;

		//ENDINGのサブフォーム
		public static int TYPE_ENDING = 12;

		//メインメニューを使わない
		public static int TYPE_NO_MYMENU = 13;

		//セーブメニュー
		public static int TYPE_SAVE_MENU = 14;

		//詳細
		public static int TYPE_BUILD = 15;

		public static int TYPE_BUILD_INFO = 16;

		public static int TYPE_NEW_BUILD = 17;

		//ホテル情報
		public static int TYPE_HOTEL_INFO = 18;

		//収支報告
		public static int TYPE_REPORT = 19;

		//客種一覧
		public static int TYPE_CUSTOMER_LIST = 20;

		//来客
		public static int TYPE_CUSTOMER = 21;

		//購入
		public static int TYPE_PURCHASE = 22;

		//お客様一覧
		public static int TYPE_CUSTOMER_TARGET = 23;

		//ガイドブック
		public static int TYPE_GUIDE_BOOK = 24;

		//施設利用
		public static int TYPE_USE_FACILITY = 25;

		//宿泊客
		public static int TYPE_COME_INVITE_CUSTOMER = 26;

		//所持品
		public static int TYPE_ITEM = 27;

		//アイテム利用
		public static int TYPE_USE_ITEM = 28;

		//投資一覧
		public static int TYPE_INVEST_LIST = 29;

		//投資詳細
		public static int TYPE_INVEST_INFO = 30;

		//維持費
		public static int TYPE_UPKEEP = 31;

		/// <summary>
		/// Both guide-book types share one drawing branch; only the entry type adds the entry
		/// button.
		/// </summary>
		public static int TYPE_GUIDEBOOK_LIST = 32;

		public static int TYPE_GUIDEBOOK_ENTRY = 33;

		/// <summary>
		/// The award scene is driven by prizeState_ and prizeFrame_.
		/// </summary>
		public static int TYPE_PRIZE = 34;

		//初心者教示
		public static int TYPE_NEW_CUSTOMER = 35;

		//施設グループ一覧
		public static int TYPE_FACILITY_GROUP_LIST = 36;

		//施設一覧
		public static int TYPE_FACILITY_LIST = 37;

		//個室グループ一覧
		public static int TYPE_LODGING_GROUP_LIST = 38;

		//個室一覧
		public static int TYPE_LODGING_LIST = 39;

		//語録TOP10
		public static int TYPE_MOOD_TOP10 = 40;

		//効能出現
		public static int TYPE_NEW_EFFICACY = 41;

		//辞典
		public static int TYPE_DICTIONARY = 42;

		//相性ソートメニュー
		public static int TYPE_SORT_MENU = 43;

		/// <summary>
		/// Highest type code; there are 45 codes, from 0 to 44.
		/// </summary>
		public static int TYPE_NOTES = 44;

		//設定値

		//(文字１列分)
		private static int[][] configData_ =
		{
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_SAVE, main.AppData.SOFT_MODORU, 3},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 3},
			new int[]{ main.AppData.SOFT_SITE, main.AppData.SOFT_MODORU, 3},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 12},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 0},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 0},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 0},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 0},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_HINT, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_HINT, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_SORT, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_NONE, 13},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13},
			new int[]{ main.AppData.SOFT_MODORU, main.AppData.SOFT_MODORU, 0},
			new int[]{ main.AppData.SOFT_NONE, main.AppData.SOFT_MODORU, 13}
		};

		//メニュー
		private static int MENU_SYSTEM = 0;
		private static int MENU_SAVE = 1;
		private static int MENU_CONFIG = 2;
		private static int MENU_TUTORIAL = 3;
		private static int MENU_RANKING = 4;
		private static int MENU_EXIT = 5;
		private static int MENU_CONTINUE = 6;
		private static int MENU_NEWGAME = 7;
		private static int MENU_DELETE = 8;
		private static int MENU_BUILD = 9;
		private static int MENU_INFO = 10;
		private static int MENU_HOTEL_INFO = 11;
		private static int MENU_REPORT = 12;
		private static int MENU_CUSTOMER = 13;
		private static int MENU_PURCHASE = 14;
		private static int MENU_INVEST = 15;
		private static int MENU_ITEM = 16;
		private static int MENU_TITLE = 17;
		private static int MENU_GUIDEBOOK = 18;
		private static int MENU_FACILITY_LIST = 19;
		private static int MENU_CUSTOMER_LIST = 20;
		private static int MENU_DICTIONARY = 21;
		private static int MENU_SORT_POPULARITY = 22;
		private static int MENU_SORT_MOOD = 23;
		private static int MENU_SORT_CHARGE = 24;
		private static int MENU_SORT_VISITOR = 25;
		private static int MENU_SORT_PROFIT = 26;
		/// <summary>
		/// 27 is the index of the last MENU_STR entry, one past MENU_SORT_PROFIT.
		/// </summary>
		static int m_Menu_Button_closeAd = 27;
		
		//メニューテキスト
		private static string[] MENU_STR =
		{
			"ｼｽﾃﾑ", "セーブ", "設定変更", "遊び方", "ハイスコア", "ｹﾞｰﾑ終了", "続きから", "最初から", "削除する", "建築",
			"情報", "旅館情報", "収支報告", "客層", "購入", "投資", "ｱｲﾃﾑ", "ﾀｲﾄﾙへ", "ｶﾞｲﾄﾞﾌﾞｯｸ", "施設一覧", "宿泊一覧", "相性辞典", "人気",
			"景色", "料金", "利用" /* 閲覧モードの時表示*/, "利益", "去广告"
		};
		
		//メニュー選択状態
		private static int MENUSTATE_DISABLE = 0;
		private static int MENUSTATE_ENABLE = 1;
		
		/// <summary>
		/// The two button labels are tab-separated, the form InitDialog splits on. MakeNoMymenu
		/// passes the same string.
		/// </summary>
		public static string BUTTONSTR_HAI_IIE = "はい\tいいえ";
		
		//辞典スクロールスピード
		private static int DICTIONARY_SPEED = 30;
		
		//維持費表示高さ最大
		private static int SHOW_UPKEEP_H = 7;
		
		//収支レポート表示高さ最大
		private static int SHOW_TRADE_H = 5;
		
		//投資メニュー表示高さ最大
		private static int SHOW_INVEST_H = 6;
		
		//投資詳細表示高さ最大
		private static int SHOW_BUILD_RECORD_H = 6;

		//お客様一覧表示高さ最大
		private static int SHOW_CUSTOMER_TARGET_H = 5;
		
		//施設詳細表示高さ最大
		private static int SHOW_BUILD_ITEM_H = 7;
		
		//所持品表示高さ最大
		private static int SHOW_ITEM_H = 5;

		//履歴表示高さ最大
		private static int SHOW_ACTREC_H = 7;

		//施設一覧表示高さ最大
		private static int SHOW_FACILITY_H = 7;

		//宿泊施設一覧表示高さ最大
		private static int SHOW_LODGING_H = 7;
		
		//語録TOP10表示高さ最大
		private static int SHOW_MOOD10_H = 7;
		
		//相性表示高さ最大
		private static int SHOW_COMBINATION_H = 7;
		
		//宿泊表示高さ最大
		private static int SHOW_LOG_H = 7;
		
		//イベント中
		public static int EVENT_HAPPY = 0;
		public static int EVENT_UNHAPPY = 1;
		public static int EVENT_SPECIAL = 2;
		public static int EVENT_REPORT_START = 3;
		public static int EVENT_REPORT_RESULT = 4;
		public static int EVENT_PRIZE = 5;
		public static int EVENT_END = 6;
		
		/// <summary>
		/// Sprite indices inside event resources. Equal values such as RESHAPPY_SEB_CHARA and
		/// RESSPECIAL_SEB_BOX refer to different resources.
		/// </summary>
		private static int RESHAPPY_SEB_BG = 0;
		private static int RESHAPPY_SEB_CHARA = 1;
		private static int RESSPECIAL_SEB_BOX = 1;
		private static int RESSPECIAL_SEB_MINIHAPPY = 2;
		private static int RESRESULT_SEB_TV = 1;//TVの場所

		/// <summary>
		/// Sprite indices into resEvents_ entries for the award scene.
		/// </summary>
		private static int RESPRIZE_SEB_BG = 0;
		private static int RESPRIZE_SEB_CONFETTI = 1;
		private static int RESPRIZE_SEB_TROPHY_PLINTH = 2;
		private static int RESPRIZE_SEB_HOLE = 3;
		private static int RESPRIZE_SEB_PLAYER_STAND = 4;
		private static int RESPRIZE_SEB_PLAYER_JUMP = 5;
		private static int RESPRIZE_SEB_CHARA = 6;

		/// <summary>
		/// The draw code adds 0 to 2 to each *_DARK base. Each dark frame must therefore be
		/// followed by its two variants: 2 to 4, 5 to 7, 8 to 10 and 11 to 13.
		/// </summary>
		private static int PRIZECHARA_MASTER = 0;//おじさん
		private static int PRIZECHARA_MASTER_PAPER = 1;
		private static int PRIZECHARA_DESK_DARK = 2;//モリス(暗)
		private static int PRIZECHARA_DESK = 3;
		private static int PRIZECHARA_DESK_GLASSES = 4;
		private static int PRIZECHARA_MINAKO_DARK = 5;
		private static int PRIZECHARA_MINAKO_HAPPY1 = 6;
		private static int PRIZECHARA_MINAKO_HAPPY2 = 7;
		private static int PRIZECHARA_NAKAI_DARK = 8;
		private static int PRIZECHARA_NAKAI_HAPPY1 = 9;
		private static int PRIZECHARA_NAKAI_HAPPY2 = 10;
		private static int PRIZECHARA_WRITER_DARK = 11;
		private static int PRIZECHARA_WRITER_HAPPY1 = 12;
		private static int PRIZECHARA_WRITER_HAPPY2 = 13;
		
		/// <summary>
		/// The award scene has two states. It shows the trophy first and then the reaction, and
		/// each state keys its own frame timings.
		/// </summary>
		private static int PRIZESTATE_TROPHY = 0;
		private static int PRIZESTATE_GET = 1;
        
        //新聞
        public static int NEWS_LINES = 6;

		private static int POINT_MONEY = 0;
		private static int POINT_COMBINATION = 1;
		private static int POINT_INVESTS = 2;
		private static int POINT_CUSTOMERTYPE = 3;
		private static int POINT_CUSTOMERS = 4;
		private static int POINT_TOTAL1 = 5;
		private static int POINT_POPULARITY = 6;
		private static int POINT_TROPHY = 7;
		private static int POINT_SPRING = 8;
		private static int POINT_MOOD = 9;
		private static int POINT_TOTAL2 = 10;
		private static int POINT_END = 11;
		
		/// <summary>
		/// Each of POINT_ADD, POINT_MUL, POINT_STR and POINT_LINES has 11 entries, one for each row
		/// from POINT_MONEY to POINT_TOTAL2. POINT_END (11) is the count.
		/// </summary>
		private static int[] POINT_ADD = {400, 400, 400, 400, 400, 1000000, 400, 400, 400, 400, 1000000};
		private static int[] POINT_MUL = {1, 800, 300, 350, 10, 1, 100, 5000, 3000, 90, 1};
		private static string[] POINT_STR = {
			"最終資金  <0>", "相性辞典  <0>個", "投資      <0>種", "客層      <0>種", "来客      <0>人", "小計 <0>P",
			"旅館人気  <0>  ", "ﾄﾛﾌｨｰ     <0>個", "最高温泉  効能<0>個", "最高景色  <0>  ", "合計 <0>P !!"
		};
		
		/// <summary>
		/// Holds 6 and 11, the values of POINT_POPULARITY and POINT_END.
		/// </summary>
		private static int[] POINT_PAGE = {POINT_POPULARITY, POINT_END};//次に改ページする行

        /// <summary>
        /// The rows with 2 are POINT_MONEY, POINT_SPRING and POINT_MOOD.
        /// </summary>
        private static int[] POINT_LINES = { 2, 1, 1, 1, 1, 1, 1, 1, 2, 2, 1 };
		
		//建物タブ
		private static int BCATEGORY_ENVIRONMENT = 0;
		private static int BCATEGORY_WORKSHOP = 1;
		private static int BCATEGORY_SIGHTSEEING = 2;
		private static int BCATEGORY_END = 3;
		
		//詳細ページ
		public static int BUILDINFOPAGE_DEFAULT = 0;
		public static int BUILDINFOPAGE_EFFICACY = 1;
		public static int BUILDINFOPAGE_AFFINITY = 2;
		public static int BUILDINFOPAGE_RECORD = 3;
		public static int BUILDINFOPAGE_ITEM = 4;
		public static int BUILDINFOPAGE_MOOD = 5;
		public static int BUILDINFOPAGE_END = 6;
		
		public static int BUILDUPMODE_SELECT = 0;
		public static int BUILDUPMODE_POWERUP = 1;
		
		//ホテル情報一覧モード
		public static int HOTELINFOPAGE_MAIN = 0;
		public static int HOTELINFOPAGE_REPORT = 1;
		public static int HOTELINFOPAGE_LOG = 2;
		public static int HOTELINFOPAGE_END = 3;
		
		//設定
		internal static int CONFIG_QUALITY = 0;
		/// <summary>
		/// The CONFIG_* values index six parallel arrays: names, value names, GameView value ids,
		/// reverse flags and maximums. A new setting needs an entry in every one of them.
		/// </summary>
		internal static int CONFIG_SPEED = 1;
		/// <summary>
		/// BGM and SE have empty value-name arrays and a maximum of 6. The other settings are
		/// two-choice.
		/// </summary>
		internal static int CONFIG_BGM = 2;
		internal static int CONFIG_SE = 3;
		internal static int CONFIG_CURRENCY = 4;//通貨単位
		internal static int CONFIG_ORIENTATION = 5;//画面の向き

		//文字列
		internal static string[] CONFIG_NAMES = new string[]{"画面", "ｽﾋﾟｰﾄﾞ", "BGM", "効果音", "通貨単位", "画面回転"};

		//文字列
		internal static string[][] CONFIG_VALUE_NAMES = new string[][]
		{
			new string[]{"描画優先", "速度優先"}, 
			new string[]{"高速", "普通"},
			new string[]{}, 
			new string[]{}, 
			new string[]{"円", "ドル"}, 
			new string[]{ "自動", "固定" }
		};

		//值
		internal static int[] CONFIG_VALUES = new int[]{surface.GameView.VALUE_QUALITY, surface.GameView.VALUE_GAMESPEED, surface.GameView.VALUE_BGM_VOLUME, surface.GameView.VALUE_SE_VOLUME, surface.GameView.VALUE_CURRENCY, surface.GameView.VALUE_ORIENTATION};

		//値の逆順
		internal static bool[] CONFIG_VALUE_REVERSE = new bool[]{true, true, false, false, false, false};

		//最大値
		internal static int[] CONFIG_VALUE_MAX = new int[]{2, 2, 6, 6, 2, 2};

		//タッチID (GetTouchValue の種類)
		internal static int TOUCHID_CHOICE = 0x20000;
		/// <summary>
		/// 0x50000 contains the 0x40000 bit, so TOUCHID_GROUP also has the TOUCHID_SCROLL bit set.
		/// </summary>
		internal static int TOUCHID_SCROLL = 0x40000;
		internal static int TOUCHID_GROUP = 0x50000;

		/// <summary>
		/// menuHeight_ starts at MENUHEIGHT_L.
		/// </summary>
		private static int MENUHEIGHT_L = 26;//1つの高さ
		private static int MENUHEIGHT_M = 24;//1つの高さ
		
		/// <summary>
		/// The array is static, so every SubForm instance shares the same three slots.
		/// </summary>
		private static object[] getNotes_result = new object[3];
		
		/// <summary>
		/// type_ is left at 0, which is TYPE_TALK, until a factory sets it.
		/// </summary>
		public SubForm() : 	base(main.AppData.FORMID_SUB)
		{
			untilActiveHide_ = true;
		}
		
		public SubForm(int type) : 	base(main.AppData.FORMID_SUB)
		{
			type_ = type;
			select_ = 0;
			untilActiveHide_ = true;
		}
		
		public SubForm(int type, int x, int y) : 	base(main.AppData.FORMID_SUB)
		{
			type_ = type;
			x_ = x;
			y_ = y;
			select_ = 0;
			untilActiveHide_ = true;
		}

        /// <summary>
        /// Returns the type number only, such as "SubForm:24".
        /// </summary>
        public override string ToString()
        {
			return "SubForm:" + type_;
		}
		
		//ダイアログ
		public void InitDialog(string text, string buttons)
		{
			x_ = 0;
			y_ = 0;
			select_ = 0;
			text_ = text;
			// An empty button string becomes one default button, so a dialog always has at least
			// one choice. Passing BUTTONSTR_HAI_IIE gives two.
			if (StringEx.Length(buttons) == 0)
			{
				buttons = "了解";
			}
			selectButtons_ = StringUtil.Split(buttons, "\t");
		}
		
		/// <summary>
		/// type_ is set before InitDialog, which resets position, selection, text and buttons but
		/// never touches type_.
		/// </summary>
		public static SubForm MakeDialog(string text, string buttons)
		{
			SubForm a = new SubForm();
			a.type_ = TYPE_DIALOG;
			a.InitDialog(text, buttons);
			return a;
		}
		
		public static SubForm MakeDialog(string text)
		{
			SubForm a = MakeDialog(text, "");
			return a;
		}
		
		public static SubForm MakeDialog(string text, string buttons, int defaultSelect)
		{
			SubForm a = MakeDialog(text, buttons);
			// defaultSelect is stored as given and is not checked against the number of buttons.
			a.select_ = defaultSelect;
			return a;
		}

		public static SubForm MakeNoMymenu(string text)
		{
			// Builds a yes/no dialog and then changes only type_. The text and buttons set by
			// InitDialog are kept.
			SubForm a = MakeDialog(text, "はい\tいいえ");
			a.type_ = TYPE_NO_MYMENU;
			return a;
		}

		public static SubForm MakeWait( int wait )
		{
			SubForm a = new SubForm( TYPE_WAIT );
			a.wait_ = wait;
			return a;
		}

		//会話フォーム
		public static SubForm MakeTalkForm( int msgId, string arg )
		{
			// Looks up the talk script by id and hands it to the string overload.
			return MakeTalkForm( main.AppData.talks_[msgId], arg );
		}

		public static SubForm MakeTalkForm( string text, string arg )
		{
			AppData a = AppData.GetInstance();
			
			if (arg != null)
			{
				// arg is substituted before splitting, so the substituted script is what the
				// tab-separated fields are read from.
				text = StringUtil.Replace(text, arg);
			}

			string[] talks = StringUtil.Split( text, "\t" );
			// Field 0 is the character index and field 1 the next index; every later field is one
			// text page. For example, "3\t-1\tA\tB" gives character 3, next -1 and two pages. At
			// least one page is needed, because textAry_[0] is read.
			int humanCharaIndex = JInteger.ParseInt( talks[0] );
			// -1 falls back to the saved ride-talk character. If that is also -1, character 0 is
			// used.
			if (humanCharaIndex == -1)
			{
				humanCharaIndex = a.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA];
			}
			if (humanCharaIndex == -1)
			{
				humanCharaIndex = 0;
			}
			Character humanChara = a.characters_[humanCharaIndex];
			
			SubForm form = new SubForm();
			form.talkArg_ = arg;
			form.type_ = TYPE_TALK;
			form.x_ = 0;
			form.y_ = 0;
			form.select_ = 0;
			form.humanCharaIndex_ = humanCharaIndex;
			form.nextIndex_ = JInteger.ParseInt( talks[1] );
			form.textAry_ = new string[talks.Length-2]; 
			JSystem.Arraycopy(talks, 2, form.textAry_, 0, talks.Length-2 );
			form.textIdx_ = 0;
			form.textLay_ = new TextLayout();
			// The text box is 172 by 60 with line spacing 4. The first page is loaded at once, and
			// the others are reached through textIdx_.
			form.textLay_.SetSize( 172f, 60f );
			form.textLay_.SetSpeed( 3000 );
			form.textLay_.SetColor( Graphics.GetColorOfRGB( 37, 35, 54 ) );
			form.textLay_.SetLineSpace( 4 );
			 form.textLay_.SetText( form.textAry_[form.textIdx_] );
			form.textLay_.SetTextCheckSize( -1 );

			return form;
		}

		//会話フォーム
		public static SubForm MakeTalkForm( int characterIndex, string text, string arg )
		{
			if (arg != null)
			{
				text = StringUtil.Replace(text, arg);
			}

			SubForm form = new SubForm();
			form.talkArg_ = arg;
			form.type_ = TYPE_TALK;
			form.x_ = 0;
			form.y_ = 0;
			form.select_ = 0;
			form.humanCharaIndex_ = characterIndex;
			form.nextIndex_ = -1;
			form.textAry_ = StringUtil.Split( text, "\t" ); 
			form.textIdx_ = 0;
			form.textLay_ = new TextLayout();
			form.textLay_.SetSize( 172f, 60f );
			form.textLay_.SetSpeed( 3000 );
			form.textLay_.SetColor( Graphics.GetColorOfRGB( 37, 35, 54 ) );
			form.textLay_.SetLineSpace( 4 );
			 form.textLay_.SetText( form.textAry_[form.textIdx_] );
			form.textLay_.SetTextCheckSize( -1 );

			return form;
		}
		
		public static SubForm MakeEvent(string evt, string arg)
		{
			// Unlike the talk factories, the substitution here runs without a null check on arg.
			evt = StringUtil.Replace(evt, arg);
			string[] evts = StringUtil.Split(evt, "\t");
			
			SubForm form = new SubForm();
			form.eventIds_ = new int[evts.Length];
			form.eventTexts_ = new string[evts.Length];
			
			for (int i=0; i<evts.Length; i++)
			{
				// Each tab-separated entry must be "id&text". "2&A\t5&B" gives eventIds_ {2, 5},
				// and an entry without '&' has no sp[1].
				string[] sp = StringUtil.Split(evts[i], "&", false, false, false);
				form.eventIds_[i] = JInteger.ParseInt(sp[0]);
				form.eventTexts_[i] = sp[1];
			}
			
			form.type_ = TYPE_EVENT;
			form.x_ = 0;
			form.y_ = 0;
			form.select_ = 0;
			// eventAnim_ is a four-slot array for the event drawing code.
			form.eventAnim_ = new int[4];

			return form;
		}
		
		public static SubForm MakeNews(int id, string arg)
		{
			AppData a = AppData.GetInstance();
			string news = StringUtil.Replace(a.newsTexts_[id], arg);

			SubForm form = new SubForm();
			form.type_ = TYPE_NEWS;
			form.x_ = 0;
			form.y_ = 0;
			form.select_ = 0;
			form.text_ = news;

			//計算
			form.textLay_ = new TextLayout(false, true);
			form.textLay_.SetSize(146f, 106f);
			form.textLay_.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
			form.textLay_.SetLineSpace(6);
			form.textLay_.SetText(news);
			form.textLay_.Flush();

            int newslines = NEWS_LINES;
            // Thai text gets one extra line per page.
            if (Language.GetLanguageCode() == "th")
            {
                newslines = NEWS_LINES+1;
            }
			
			form.page_ = 0;
			// This rounds up whole lines to whole pages. With line step 16, height 90 gives (96 /
			// 16 + 5) / 6 = 1 page, and height 106 gives (112 / 16 + 5) / 6 = 2 pages.
			form.pagesNum_  = ((form.textLay_.GetHeight() + 6) / form.textLay_.GetLineStep() + (newslines - 1)) / newslines;
			return form;
		}
		
		/// <summary>
		/// Selects which drawing branch and which table rows apply to this form.
		/// </summary>
		public int type_;
		public bool untilActiveHide_;

		public int buildFrame_;
		public int workerFrame_;
		
		/// <summary>
		/// The meaning depends on type_. list1_ holds ids or indices for the current list. list2_
		/// is indexed by plan id in the investment view, by page in the guide-book list, by
		/// combination id in the dictionary, and runs parallel to list1_ as guest counts in the
		/// lodging groups.
		/// </summary>
		public int[] list1_;
		public int[] list2_;
		public int[] list3_;
		
		public int[][] qlist1_;
		
		/// <summary>
		/// ary1_ holds int[] rows for upkeep, Building objects for the facility list and one string
		/// per page for the award scene. In the award scene, ary2_ holds confetti as {x, y, frame},
		/// and null means none.
		/// </summary>
		public Vector ary1_;
		public Vector ary2_;
		
		public bool[] selectList_;
		
		private int x_;
		private int y_;
		private int loopCounter_;
		/// <summary>
		/// frame_ is read by the drawing code for timed animations. frame2_ is advanced by the
		/// invite scene's drawing itself.
		/// </summary>
		private int frame_;
		private int frame2_;
		
		private string name_;
		private TextLayout textLay_;
		private int[][] menus_;
		private string[] selectButtons_;
		/// <summary>
		/// An absolute row index, not relative to scrollValue_. The highlight is drawn only when
		/// the row is inside the visible window.
		/// </summary>
		private int select_;
		/// <summary>
		/// value1_ is read differently per type. The guide book shows it divided by 100, upkeep
		/// shows it as the total count, and the dictionary uses it as a facilities_ index, where -1
		/// means none.
		/// </summary>
		public int value1_;
		public int value2_;
		public int value3_;
		public string error_;
		private string text_;
		public int dialogId_ = -1;

		private string[] textAry_;
		private int textIdx_;
		private int pagesNum_;
		/// <summary>
		/// Used as the current page index into list1_ or ary1_ by the drawing code. MakeNews sets
		/// it to 0.
		/// </summary>
		public int page_;//表示日数
		
		private int[] selectPosition_;
		
		private int scrollMaximum_;
		/// <summary>
		/// The first visible row. The drawing loops show up to SHOW_*_H rows from here.
		/// </summary>
		private int scrollValue_;
		
		//会話関係
		public int humanCharaIndex_;
		public int humanIndex_;
		public Human human_;
		public MapChip mapchip_;
		public ItemData item_;
		public Character chara_;
		public ChipModel chipModel_;
		public InvestData invest_;
		public GuideBookData guideBook_;
		public EfficacyData efficacy_;
		/// <summary>
		/// While this is set, the guide-book result window hides its scroll bar and confirm button.
		/// </summary>
		private bool guideBookExplain_;
		private int guideBookExplainFrame_;
		private string talkArg_;
		private int nextIndex_;
		
		//イベント
		public DelayEvent delayEvent_;
		/// <summary>
		/// Each value indexes resEvents_. The award scene uses element 0, and the invite scene uses
		/// the element at page_.
		/// </summary>
		private int[] eventIds_;
		private int[] eventAnim_;
		private string[] eventTexts_;
		private int jingle_;
		private ResourceManager[] resEvents_;
		/// <summary>
		/// The guide-book window reads 0 and 1 here. The award scene compares it with
		/// PRIZESTATE_TROPHY and PRIZESTATE_GET, and prizeFrame_ times each state.
		/// </summary>
		private int prizeState_;
		private int prizeFrame_;
		
		//セーブ
		private int saveState_ = 0;
		
		//セーブやロードの時のやつ
		private string[]  edItems_;
		private long[] edPoints_;
		private long[] edEffectPoints_;
		
		//建物
		private int buildCategory_;
		private int[][][] buildList_;
		public int[] buildInfoPages_;

		public int arg1_;
		public int arg2_;
		
		//施設
		public int wait_;
		
		//投資品
		private bool inputMode_;
		private int inputFig_;
		
		//建物強化
		public int buildupMode_;
		public int buildupValue_;
		
		//形式だけ保存しておくわ
		public object notes_;
		public long touchInvalidTime_ = 0;
		private SubForm submenuParent_;
		private int submenuIndex_ = 0;
		/// <summary>
		/// Starts at the taller of the two menu row heights.
		/// </summary>
		private int menuHeight_ = MENUHEIGHT_L;
    }
}
