/*
 * Draws the on-screen controller as a surface, registers its touch regions, and turns touches on
 * them into canvas key input, mode changes and debug actions. The static Load must fill images_
 * before any drawing, because every texture is cut from those atlases through the TEXTURES and
 * IMAGE_WIDTH tables. Each Draw call paints the backgrounds, then calls AddTouch once per visible
 * button; AddTouch both draws the button and registers a TouchComponent whose bounds come from the
 * TEXTURES and COMPONENTS rows. OnTouchEvent later reads that component's id and value and routes
 * them to the canvas, or to mode, capture and debug handling. The layout depends on mode_, which
 * the pad toggle buttons set and save.
 */
using System;

using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.native;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using form;

using java.lang;
using java.util;

namespace surface
{
    public class GamePad : SurfaceBase
    {
        // タッチ
        internal const int ID_SOFT1			= 0;
        /// <summary>
        /// Each id is also the row index into COMPONENTS and the TouchComponent id that
        /// OnTouchEvent switches on, so adding an id needs a matching COMPONENTS row in the same
        /// position.
        /// </summary>
        internal const int ID_SOFT2			= 1;
        internal const int ID_WEB			= 2;
        internal const int ID_UP			= 3;
        internal const int ID_DOWN			= 4;
        internal const int ID_LEFT			= 5;
        internal const int ID_RIGHT			= 6;
        internal const int ID_SELECT		= 7;
        internal const int ID_DEBUG			= 8;
        internal const int ID_SKIP			= 9;
        internal const int ID_DIALOG		= 10; // dialog key
        internal const int ID_HITTEST		= 11; // 座標取得
        internal const int ID_CAPTCHA		= 12;
        internal const int ID_PAD_ON		= 13;
        internal const int ID_PAD_OFF		= 14;

        // インスタンス
        internal static GamePad instance_;
        
        // 参照
        internal IApplication		app_;
        internal Canvas				canvas_;
        /// <summary>
        /// Receives the press effect that OnTouchEvent adds after a type 5 event on a button that
        /// has a lit texture.
        /// </summary>
        internal TouchEffectManager	effMan_;
        
        // 定義
        internal static String[] FILENAMES = new String[]{ "keypad01.png", "keypad02.png", "battery.png", };
        /// <summary>
        /// Design width of each atlas in FILENAMES order. DrawScaledImage divides the loaded
        /// image's real width by this to scale source rectangles; a 1024-wide keypad01 against 512
        /// gives ratio 2 and doubles every u, v, w and h. Load may overwrite entries 0 and 1.
        /// </summary>
        internal static int[] IMAGE_WIDTH = { 512, 512, 128 };

        /// <summary>
        /// Indices into TEXTURES, in row order. TEX_0 to TEX_9 must stay consecutive because
        /// DrawWatch adds a digit to TEX_0, and TEX_BATTERY0 to TEX_BATTERY13 must stay consecutive
        /// because DrawBattery adds a level to TEX_BATTERY0.
        /// </summary>
        internal static int TEX_BG_SHOW				= 0; // _showmega技
        internal static int TEX_BG_HIDE1			= 1; // _hidemega
        internal static int TEX_BG_HIDE2_TOP		= 2; // _hidemega2_top
        internal static int TEX_BG_HIDE2_BOTTOM		= 3; // _hidemega2_bottom
        internal static int TEX_BUTTON				= 4; // ＊ボタン
        internal static int TEX_BUTTON_L			= 5;
        internal static int TEX_BUTTON_H			= 6;
        internal static int TEX_SBUTTON				= 7; // ＊ボタン小
        internal static int TEX_SBUTTON_L			= 8;
        internal static int TEX_SBUTTON_H			= 9;
        internal static int TEX_UP_L				= 10; // ＊光る矢印
        internal static int TEX_DOWN_L				= 11;
        internal static int TEX_LEFT_L				= 12;
        internal static int TEX_RIGHT_L				= 13;
        internal static int TEX_SELECT_L			= 14;
        internal static int TEX_BRIRILIN1				= 15; // "回路"
        internal static int TEX_BRIRILIN2				= 16; // "BRIRILIN"
        internal static int TEX_COPYLIGHT			= 17;
        internal static int TEX_COPYLIGHT_EN		= 18;
        internal static int TEX_PAD_ON				= 19; // コントロールパッド
        internal static int TEX_PAD_OFF				= 20;
        internal static int TEX_SOFT1_FRAME			= 21; // "◎";
        internal static int TEX_SOFT2_FRAME			= 22; // "○";
        internal static int TEX_AM					= 23; // AM
        internal static int TEX_PM					= 24; // PM
        internal static int TEX_0					= 25; // 数字
        internal static int TEX_1					= 26; // 数字
        internal static int TEX_2					= 27; // 数字
        internal static int TEX_3					= 28; // 数字
        internal static int TEX_4					= 29; // 数字
        internal static int TEX_5					= 30; // 数字
        internal static int TEX_6					= 31; // 数字
        internal static int TEX_7					= 32; // 数字
        internal static int TEX_8					= 33; // 数字
        internal static int TEX_9					= 34; // 数字
        internal static int TEX_COLON				= 35; // 数字
        internal static int TEX_BATTERY0			= 36; // バッテリ残量
        internal static int TEX_BATTERY1			= 37; // バッテリ残量
        internal static int TEX_BATTERY2			= 38; // バッテリ残量
        internal static int TEX_BATTERY3			= 39; // バッテリ残量
        internal static int TEX_BATTERY4			= 40; // バッテリ残量
        internal static int TEX_BATTERY5			= 41; // バッテリ残量
        internal static int TEX_BATTERY6			= 42; // バッテリ残量
        internal static int TEX_BATTERY7			= 43; // バッテリ残量
        internal static int TEX_BATTERY8			= 44; // バッテリ残量
        internal static int TEX_BATTERY9			= 45; // バッテリ残量
        internal static int TEX_BATTERY10			= 46; // バッテリ残量
        internal static int TEX_BATTERY11			= 47; // バッテリ残量
        internal static int TEX_BATTERY12			= 48; // バッテリ残量
        internal static int TEX_BATTERY13			= 49; // バッテリ残量
        internal static int TEX_BATTERY_CHARGE		= 50; // バッテリ充電
        // 画像１・画像座標・寸法/画像２・画寸法/画像３・画像座標・寸法

        internal static int[][] TEXTURES = {
        	new int[]{ 0,		   0,   0,   0,   0, 320, 160 },
        	new int[]{ 1,		   0,   0,   0,   0, 320,  65 },
        	new int[]{ 1,		   0,   0,   0,  67, 320,  50 },
        	new int[]{ 1,		   0,   0,   0, 118, 320,  90 },
        	new int[]{ 0,		   0,   0,   1, 161,  73,  37 },
        	new int[]{ 0,		  -5,  -7,  75, 161,  81,  47 },
        	new int[]{ 0,		  -1,   1, 237, 161,  73,  34 },
        	new int[]{ 0,		   0,   0,   0, 198,  75,  20 },
        	new int[]{ 0,		  -5,  -2, 320, 230,  82,  22 },
        	new int[]{ 0,		  -1,   0, 237, 196,  73,  17 },
        	new int[]{ 0,		   0,   0, 322,   1, 109,  57 },
        	new int[]{ 0,		   0,   0, 322,  59, 109,  57 },
        	new int[]{ 0,		   0,   0, 322, 117,  56, 109 },
        	new int[]{ 0,		   0,   0, 379, 117,  56, 109 },
        	new int[]{ 0,		   0,   0, 157, 161,  78,  78 },
        	new int[]{ 0,		   0,   0, 432,  13,  21,  19 },
        	new int[]{ 0,		   0,   0, 454,  13,  20,  19 },
        	new int[]{ 0,		   0,   0, 432,   0,  52,  12 },
        	new int[]{ 0,		   0,   0, 432,  53,  52,  12 },
        	new int[]{ 0,		   0,   0, 432,  65,  22,  12 },
        	new int[]{ 0,		   0,   0, 453,  65,  22,  12 },
        	new int[]{ 1,		  -1,   0, 320,   0,  85,  46 },
        	new int[]{ 1,		   1,   0, 320,  46,  85,  46 },
        	new int[]{ 2,		   0,   0, 106,   1,  10,   5 },
        	new int[]{ 2,		   0,   0, 106,   7,  10,   5 },
        	new int[]{ 2,		   0,   0,   2,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  12,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  22,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  32,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  42,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  52,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  62,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  72,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  82,   1,   8,  10 },
        	new int[]{ 2,		   0,   0,  92,   1,   8,  10 },
        	new int[]{ 2,		   0,   0, 102,   1,   3,  10 },
        	new int[]{ 2,		   0,   0,   0,  15,  21,  11 },
        	new int[]{ 2,		   0,   0,  21,  15,  21,  11 },
        	new int[]{ 2,		   0,   0,  42,  15,  21,  11 },
        	new int[]{ 2,		   0,   0,  63,  15,  21,  11 },
        	new int[]{ 2,		   0,   0,  84,  15,  21,  11 },
        	new int[]{ 2,		   0,   0,   0,  27,  21,  11 },
        	new int[]{ 2,		   0,   0,  21,  27,  21,  11 },
        	new int[]{ 2,		   0,   0,  42,  27,  21,  11 },
        	new int[]{ 2,		   0,   0,  63,  27,  21,  11 },
        	new int[]{ 2,		   0,   0,  84,  27,  21,  11 },
        	new int[]{ 2,		   0,   0,   0,  39,  21,  11 },
        	new int[]{ 2,		   0,   0,  21,  39,  21,  11 },
        	new int[]{ 2,		   0,   0,  42,  39,  21,  11 },
        	new int[]{ 2,		   0,   0,  63,  39,  21,  11 },
        	new int[]{ 2,		   0,   0,  84,  39,  21,  11 },
        };
        
        /// <summary>
        /// Column indices for a TEXTURES row: atlas index into images_, draw offset x and y (added
        /// at draw time), source u and v, and width and height in design pixels of that atlas.
        /// </summary>
        internal static int T_IMG	= 0;
        internal static int T_X		= 1;
        internal static int T_Y		= 2;
        internal static int T_U		= 3;
        internal static int T_V		= 4;
        internal static int T_W		= 5;
        internal static int T_H		= 6;

        /// <summary>
        /// One row per ID_ constant. The first four columns are padding on the left, right, top and
        /// bottom that widens the touch area around the lit texture; a negative value narrows it.
        /// The last three columns are the normal, lit and hidden texture indices, where -1 means
        /// none. A -1 lit texture also means AddTouch registers no touch area and OnTouchEvent
        /// shows no press effect.
        /// </summary>
        internal static int[][] COMPONENTS = {
        	new int[]{    10,    -7,    10,    10, TEX_BUTTON, TEX_BUTTON_L, TEX_BUTTON_H },
        	new int[]{    -6,    10,    10,    10, TEX_BUTTON, TEX_BUTTON_L, TEX_BUTTON_H },
        	new int[]{    10,    -7,    10,    10, TEX_BUTTON, TEX_BUTTON_L, TEX_BUTTON_H },
        	new int[]{    25,    29,     0,    -9, TEX_UP_L, TEX_UP_L, -1 },
        	new int[]{    27,    27,    -5,    20, TEX_DOWN_L, TEX_DOWN_L, -1 },
        	new int[]{    30,    -8,    27,    27, TEX_LEFT_L, TEX_LEFT_L, -1 },
        	new int[]{    -7,    30,    25,    26, TEX_RIGHT_L, TEX_RIGHT_L, -1 },
        	new int[]{   -16,   -15,   -16,   -15, TEX_SELECT_L, TEX_SELECT_L, -1 },
        	new int[]{     2,     2,     5,     5, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        	new int[]{     2,     2,     5,     5, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        	new int[]{     2,     2,     5,     5, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        	new int[]{     2,     2,     5,     5, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        	new int[]{     2,     2,     5,     5, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        	new int[]{    10,    10,    10,    10, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        	new int[]{    10,    -7,    10,    10, TEX_SBUTTON, TEX_SBUTTON_L, TEX_SBUTTON_H },
        };
        
        /// <summary>
        /// Column indices for a COMPONENTS row.
        /// </summary>
        internal static int C_L			= 0;
        internal static int C_R			= 1;
        internal static int C_T			= 2;
        internal static int C_B			= 3;
        internal static int C_TEX		= 4;
        internal static int C_TEX_ON	= 5;
        internal static int C_TEX_HIDE	= 6;

        // サイズ
        public static int SIZE_FULL			= 160;
        public static int SIZE_PLAIN		= 65;
        public static int SIZE_PLAIN_MIN	= 40;

        // 画像
        internal static Image[] images_;
        /// <summary>
        /// Label font, set to size 14 in the constructor and applied for the whole of Draw.
        /// </summary>
        internal Font font_;

        // WEB検出用文字列
        internal static String[] WEB_NAMES = { "ｻｲﾄ", "site", "web" };

        // 表示モード
        public static int MODE_FULL		= 0;
        /// <summary>
        /// FULL shows the arrow pad with soft keys, clock and battery. PLAIN shows only a soft-key
        /// strip with small extra buttons. OVERLAP shows only the two soft-key frames at the bottom
        /// corners of the screen.
        /// </summary>
        public static int MODE_PLAIN	= 1;
        public static int MODE_OVERLAP	= 2;
        
        // その他
        internal bool visibleTouchRange_;
        /// <summary>
        /// Time of the type 0 event on the web button. Zero means no hold is being timed;
        /// OnTouchEvent uses it for the 5-second hold.
        /// </summary>
        internal long webTouchBegin_;
        /// <summary>
        /// Toggled by a hold of more than one second on a pad toggle button. While set, Draw skips
        /// most debug buttons.
        /// </summary>
        internal bool hideDebugButton_;
        /// <summary>
        /// Start time for that hold, with 0 meaning no hold is being timed.
        /// </summary>
        internal long padTouchBegin_;
        /// <summary>
        /// Chooses the layout branch in Draw. It also changes which debug buttons keep their hidden
        /// texture, the touch option for ID_SKIP, and the capture sizes.
        /// </summary>
        internal int mode_; // FULL/PLAIN/OVERLAP

        //=========================================================================
        // メソッド
        //=========================================================================

        public static void Load(JarInflater jar)
        {
            // 読み込み
            try
            {
                // There is one slot per file name. A file whose GetSize reports -1 leaves its slot
                // null, and drawing from that atlas would then fail.
                images_ = new Image[FILENAMES.Length];
                for (int i = 0; i < images_.Length; i++)
                {
                    if (jar.GetSize(FILENAMES[i]) != -1)
                    {
                        images_[i] = Image.Load(
                            jar.GetData(FILENAMES[i]),
                            Image.Format.Default, Image.Filter.Default);
                    }
                }
                // The first atlas's real width picks the design widths. 384, 512 and 768 keep the
                // defaults, so 384 gives a UV ratio of 0.75 against 512. Any other width sets the
                // first two design widths to 484 and 405. An exception anywhere in this block,
                // including this width read, is caught and dropped, and the images loaded so far
                // are kept.
                switch (images_[0].GetWidth())
                {
                case 384:
                	break;
                case 512:
                	break;
                case 768:
                	break;
                default:
                    IMAGE_WIDTH[0] = 484;
                    IMAGE_WIDTH[1] = 405;
                	break;
                }
            }
            catch (Exception e) { }
        }
        
        /// <summary>
        /// Lazily creates the single instance. The constructor reads the current app, Canvas and
        /// TouchEffectManager, so those must exist before the first call.
        /// </summary>
        public static GamePad GetInstance()
        {
        	if (instance_ == null) instance_ = new GamePad();
        	return instance_;
        }
        
        private GamePad()
        {
        	app_ = IApplication.GetCurrentApp();
			canvas_ = Canvas.GetInstance();
			effMan_ = TouchEffectManager.GetInstance();
			// The pad ratio scales a 320-unit design height to the soft-key height. With an app
			// ratio s of 100, softkeyH is 240 and the ratio is 240 × 100 / 320 = 75; with s = 200
			// it becomes 150.
			float s = app_.GetScaleRatio(false);
			float softkeyH = 240.0f * s / 100.0f;
			float screenH = 320.0f;
			SetScaleRatio(softkeyH* 100.0f / screenH);
			
			font_ = new Font();
			font_.SetSize(14, true);
			mode_ = MODE_FULL;

			// Takes the first character of the release number as a digit. When it is 3, the outer
			// padding of the left and right arrows is removed. COMPONENTS is static, so this
			// change lasts for the rest of the process.
			int ver = JInteger.ParseInt(StringEx.SubstringJ
					(BririlinPlugin.GetReleaseNumber(), 0, 1));
			if (ver == 3) {
				COMPONENTS[5][C_L] = 0;
				COMPONENTS[6][C_R] = 0;
			}
        }

        public int GetMode()
        {
        	return mode_;
        }

        public void SetMode(int mode)
        {
        	mode_ = mode;
        }

        public override bool IsGameSurface()
        {
			return false;
        }

        /// <summary>
        /// Shorthand for a value of 0 with the button enabled.
        /// </summary>
        private void AddTouch(Graphics g, int x, int y, int id)
        {
            AddTouch(g, x, y, id, 0, true);
        }

        /// <summary>
        /// Shorthand for an enabled button carrying the given value.
        /// </summary>
        private void AddTouch(Graphics g, int x, int y, int id, int value)
        {
            AddTouch(g, x, y, id, value, true);
        }

        /// <summary>
        /// Draws one button at (x, y) in the current origin, then registers its touch area. g may
        /// be null, which registers the area without drawing. The value is stored in the component
        /// and becomes the key argument in OnTouchEvent. When enable is false, the hidden texture
        /// is drawn and no touch area is added.
        /// </summary>
        private void AddTouch(Graphics g, int x, int y, int id, int value, bool enable)
        {
            // The first texture lookup uses the normal texture, but the touch-area code below
            // replaces it with the lit texture.
            int[] component = COMPONENTS[id];
            int[] texture = TEXTURES[component[C_TEX]];
            int texNo = component[C_TEX];

            // 原点取得
            int ox = 0, oy = 0;
            // The origin is folded into x and y and reset to 0, so drawing and the registered
            // bounds use absolute coordinates. The finally block restores the origin even if
            // drawing throws.
            if (g != null)
            {
                ox = g.GetOriginX();
                oy = g.GetOriginY();
                x += ox;
                y += oy;
                g.SetOrigin(0, 0);
            }

            try
            {
                // 描画
                if (g != null)
                {
                    switch (id)
                    {
                    // Arrows and select have no normal image drawn here. They paint only their lit
                    // texture while CheckFirstTouch holds for them.
                    case ID_UP: case ID_DOWN: case ID_LEFT: case ID_RIGHT: case ID_SELECT:
                        if (enable && CheckFirstTouch(id) && component[C_TEX_ON] != -1)
                        {
                        	DrawImage(g, x, y, component[C_TEX_ON]);
                        }
                        break;
                    default:
                        // The normal texture is drawn first and the lit one on top, so a pressed
                        // button shows both.
                        if (enable)
                        {
                            DrawImage(g, x, y, texNo);
                            if (CheckFirstTouch(id) && component[C_TEX_ON] != -1)
                            {
                                DrawImage(g, x, y, component[C_TEX_ON]);
                            }

                            // ソフトラベルの取得
                            String text = null;
							// Soft buttons take their text from the canvas labels. The web button
							// uses the left label because it takes the place of the left soft key.
							// Debug buttons use fixed words that pass through TranslateSoftLabel
							// like the rest.
							if (id == ID_SOFT1 || id == ID_WEB) text = canvas_.GetSoftLabelL();
							else if (id == ID_SOFT2) text = canvas_.GetSoftLabelR();
							else if (id == ID_DEBUG) text = "debug";
							else if (id == ID_SKIP) text = "skip"; 
							else if (id == ID_DIALOG)  text = "dialog";
							else if (id == ID_HITTEST) text = "hittest";
							else if (id == ID_CAPTCHA) text = "captcha";

                            // The pad toggle buttons carry an icon instead of text, drawn 26 right
                            // and 4 down inside the small button.
                            if (id == ID_PAD_ON) DrawImage(g, x + 26, y + 4, TEX_PAD_ON);
                            if (id == ID_PAD_OFF) DrawImage(g, x + 26, y + 4, TEX_PAD_OFF);

                            if (text != null)
                            {
                                // Centre of the normal texture. For a soft key using TEX_BUTTON (w
                                // 73, h 37, no offset), cx = x + 35 and cy = y + 17, and the text
                                // box starts 30 to the left of cx and is 60 wide.
                                int cx = x + (texture[T_W] + texture[T_X]) / 2 - 1;
                                int cy = y + (texture[T_H] + texture[T_Y]) / 2 - 1;

                                // The web logo switches between two textures every 400 ms, because
                                // the time modulo 800 is compared with 400. Linear filtering is
                                // forced on only for the logo and then put back. The label then
                                // moves 12 to the right to make room.
                                if (id == ID_WEB)
                                {
                                    bool isLinear = canvas_.IsLinearFilterEnable();
                                    canvas_.SetLinearFilterEnable(true);
                                    DrawImage(g, cx - 27, cy - 10, JSystem.CurrentTimeMillis() % 800L >= 400L ? TEX_BRIRILIN2 : TEX_BRIRILIN1);
                                    canvas_.SetLinearFilterEnable(isLinear);
                                    cx += 12;
                                }

                                g.SetColor(255, 255, 255);
                                g.DrawText(
                                    bririlin.unity.util.Language.TranslateSoftLabel(text),
                                    cx - 30, cy, 60, 34);
                            }
                        }
                        else
                        {
                        	// Disabled buttons normally show their hidden texture. In FULL mode
                        	// the web and debug buttons skip it, because the layout hides them.
                        	bool b = true;
                        	switch (id)
                        	{
                        	case ID_WEB: case ID_DEBUG:
                        	case ID_SKIP: case ID_DIALOG: case ID_HITTEST: case ID_CAPTCHA: 
                        		if (mode_ == MODE_FULL) b = false; // レイアウトで隠す
                        		break;
                        	}
                            if (b && component[C_TEX_HIDE] != -1)
                            {
                            	DrawImage(g, x, y, component[C_TEX_HIDE]);
                            }
                        }
                        break;
                    }
                }

                // タッチ応答領域
                if (enable && component[C_TEX_ON] != -1)
                {
                    // Touch bounds come from the lit texture and the COMPONENTS padding. For SOFT1
                    // (lit texture w 81, h 47, offset -5, -7; padding 10, -7, 10, 10), awidth is
                    // 81 + 10 - 7 + 5 = 89 and aheight is 47 + 20 + 7 = 74. The area then spans x
                    // - 15 to x + 74 and y - 17 to y + 57.
                    texture = TEXTURES[component[C_TEX_ON]];

                    int awidth =
                        texture[T_W] + component[C_L] + component[C_R] - texture[T_X];
                    int aheight =
                        texture[T_H] + component[C_T] + component[C_B] - texture[T_Y];

                    int ax = x - component[C_L] + texture[T_X];
                    int ay = y - component[C_T] + texture[T_Y];

                    // Arrows and dialog always get option 1. Skip gets it only in FULL mode. Every
                    // other button registers with a null option.
                    TouchOption option = null;
                    switch (id)
                    {
                    case ID_UP: case ID_DOWN: case ID_LEFT: case ID_RIGHT: case ID_DIALOG:
                    	option = TouchOption.Create(1);
                        break;
                    case ID_SKIP:
                    	if (mode_ == MODE_FULL) {
                    		option = TouchOption.Create(1);
                    	}
                    	break;
                    }

                    // GetTopForm is read for every registered button, so a top form must exist
                    // while the pad draws.
                    string softLabelR = canvas_.GetSoftLabelR();

             		FormBase topForm = FormManager.GetInstance().GetTopForm();
                    // In OVERLAP mode, when the right soft key shows the SOFT_MODORU label on the
                    // sub or rank form, its area grows 10 to the left and 30 upward. The right and
                    // bottom edges stay where they were.
                    if (mode_ == MODE_OVERLAP &&
                    	id == ID_SOFT2 &&
                    	softLabelR.Equals(AppData.softLabels_[AppData.SOFT_MODORU])
                        && (topForm.GetId() == AppData.FORMID_SUB || topForm.GetId() == AppData.FORMID_RANK)
                    	)
                    {
                        ax -= 10;
                        awidth += 10;
                        ay -= 30;
                        aheight += 30;
                    }

                	// On the debug form, the same right-key label moves the left edge 30 to the
                	// right and narrows the width by 30, so the right edge stays put.
                	if (id == ID_SOFT2 &&
                		softLabelR.Equals(AppData.softLabels_[AppData.SOFT_MODORU])
                		&& topForm.GetId() == AppData.FORMID_DEBUG)
                	{
                        ax += 30;
                        awidth -= 30;
                	}

                    // コンポーネント追加
                    TouchComponent tc = AddTouchComponent(
                        id, ax, ay, awidth, aheight, value, option);

                	// AddTouchComponent can return null. When it does not, the draw position is
                	// saved so OnTouchEvent can place the press effect at the button.
                	if (tc != null)
                	{
                		tc.SetPaint(x, y);
                	}
                }
            }
            finally
            {
                // Restores the origin that was folded into x and y above, so the next AddTouch
                // call in Draw sees the same origin.
                if (g != null) g.SetOrigin(ox, oy);
            }
        }

        protected override void OnTouchEvent(TouchEvent evt)
        {
            TouchComponent tc = evt.component;
            // The id selects the branch. The event type is compared against the numeric codes 0,
            // 5, 6, 10 and 13 below.
            int id = evt.component.id;
            int type = evt.type;

            switch (id)
            {
            // Arrows press the key on type 0 and release it on type 6 or 10. The key is the value
            // AddTouch stored, such as 131072 for ID_UP.
            case ID_UP: case ID_DOWN: case ID_LEFT: case ID_RIGHT:
                if (type == 0) canvas_.KeyDown(tc.value, true);
                if (type == 6 || type == 10)
                    canvas_.KeyUp(tc.value);
                break;

            case ID_SKIP:
                // Besides type 0, type 13 sends KeyDown again whenever the canvas reports the key
                // not down while this component still holds first touch. This keeps the key held
                // for as long as the touch lasts.
                if (type == 0 || (type == 13 && !canvas_.CheckKeyState(tc.value) && CheckFirstTouch(id))) canvas_.KeyDown(tc.value, true);
                if (type == 6 || type == 10)
                    canvas_.KeyUp(tc.value);
                break;

            case ID_DIALOG:
                if (type == 0 || (type == 13 && !canvas_.CheckKeyState(tc.value) && CheckFirstTouch(id))) canvas_.KeyDown(tc.value, true);
                if (type == 6 || type == 10)
                    canvas_.KeyUp(tc.value);
                break;

            case ID_HITTEST:
                // Type 5 flips the flag, so each such event alternates it.
                if (type == 5) visibleTouchRange_ = !visibleTouchRange_;
                break;

            case ID_CAPTCHA:
                if (type == 5)
                {
                    // In OVERLAP mode the capture gets two size and name strings. In other modes
                    // the capture gets null for that argument.
                    if (mode_ == MODE_OVERLAP)
                    {
                        FormManager.GetInstance().Capture(
                            GameView.GetInstance(), new String[] {
                                "2208:1242,_2208_1242_55inch",
                                "2732:2048,_2732_2048_129inch", },
                            null, false, true);
                    }
                    else
                    {
                        FormManager.GetInstance().Capture(
                            GameView.GetInstance(), null, null, false, true);
                    }
                }
            	break;

            case ID_PAD_ON:
            case ID_PAD_OFF:
                // In debug builds that are not PTW, a hold longer than 1000 ms, checked on type 13
                // events, toggles hideDebugButton_ and clears the registered components. The break
                // then skips the mode switch below. A type 6 event cancels the timing.
                if (Config.DEBUG && !Config.PTW)
                {
                    // デバッグボタン非表示: 1秒長押し
                    if (type == 0) 
                    	padTouchBegin_ = JSystem.CurrentTimeMillis();
                    if (type == 13 && padTouchBegin_ > 0 &&
                    	CheckFirstTouch(id) &&
                    	JSystem.CurrentTimeMillis() - padTouchBegin_ > 1000)
                    {
                        padTouchBegin_ = 0;
                        hideDebugButton_ = !hideDebugButton_;
                        ClearTouchComponent();
                        break;
                    }
                    else if (type == 6) padTouchBegin_ = 0;
                }

                // Type 5 sets FULL for the on button and PLAIN for the off button, and stores the
                // mode in the system save. If saving fails, the error is ignored and the new mode
                // still applies for this session.
                if (type == 5)
                {
                    AppData appData = AppData.GetInstance();
                    int mode = id == ID_PAD_ON ? MODE_FULL : MODE_PLAIN;

                    SetMode(mode);
                    appData.sysSave_.ints[AppData.SYSSAVEI_PADMODE] = mode;
                    try
                    {
                        appData.SaveSystem();
                    }
                    catch (Exception e) { }
                }
                break;

            case ID_WEB:
                // The web button clicks its key on type 5. It also runs a hold timer that is
                // independent of that click.
                if (type == 5) canvas_.KeyClick(tc.value);

                //  WEB検出部分原画像表示用デバッグ機能(タイトル画面から5秒長押し)
                FormManager formMan = FormManager.GetInstance();
                FormBase form = formMan.GetTopForm();

                if (type == 0)
                    webTouchBegin_ = JSystem.CurrentTimeMillis();
                // A hold of more than 5000 ms on the title form pushes SpForm once, because the
                // start time is cleared right after. Type 6 or 10 events also clear it.
                if (type == 13 && webTouchBegin_ > 0 &&
                	CheckFirstTouch(id) &&
                    form.GetId() == AppData.FORMID_TITLE && 
                    JSystem.CurrentTimeMillis() - webTouchBegin_ > 5000)
                {
                    webTouchBegin_ = 0;
                    formMan.Push(new SpForm());
                }
                else if (type == 10 || type == 6) webTouchBegin_ = 0;
                break;

            default:
                // Soft keys, select and debug use a single KeyClick on type 5, with no separate
                // down or up.
                if (type == 5) canvas_.KeyClick(tc.value);
                break;
            }

            // cursorを出力
            if (type == 5 && tc.paintX != Int32.MaxValue &&
            	COMPONENTS[id][C_TEX_ON] != -1 &&
            	id != ID_PAD_ON && id != ID_PAD_OFF)
            {
	            // The effect gets the atlas and an array holding the draw width and height, then
	            // the source u, v, w and h scaled by the atlas ratio without rounding. It is
	            // placed at the saved paint position plus the texture offset.
	            int[] texture = TEXTURES[COMPONENTS[id][C_TEX_ON]];
	            Image image = images_[texture[T_IMG]];
	            float ratio = (float)image.GetWidth() / IMAGE_WIDTH[texture[T_IMG]];
	            object[] param = {
	            	images_[texture[T_IMG]],
	            	new float[]{ texture[T_W], texture[T_H],
	            		texture[T_U] * ratio, texture[T_V] * ratio,
	            		texture[T_W] * ratio, texture[T_H] * ratio }
	            };
	            effMan_.AddEffect(this, TouchEffect.ID_BUTTON,
	            	tc.paintX + texture[T_X], tc.paintY + texture[T_Y], tc, param);
	        }
        }

        public override void Draw(Graphics g)
        {
            // The current view's bounds decide how much of this surface lies above and below it.
            SurfaceBase v = SurfaceManager.view_;
            FormManager formMan = FormManager.GetInstance();
            
            // 退避
            Font org = g.GetFont(null);

            try
            {
                // Localized font settings are pushed off for the pad and popped in the finally
                // block, so the push and pop stay paired even when drawing throws.
                Font.PushLocalizeSetting(false);

                g.SetRenderRect(GetX(), GetY(), GetWidth(), GetHeight());
                g.Scale(100);


                g.SetFont(font_);

                bool visibleActionArea = true;
                
                // With ads enabled, the full pad is allowed only if the canvas height minus the ad
                // and soft-key heights is at least SIZE_FULL scaled. For example, canvas 1000, ad
                // 100 and s 100 give 1000 - 100 - 240 = 660 against 160 × 75 / 100 = 120, so it
                // fits.
                if (GameDefines.ADMOB_ENABLE) {

                	Canvas canvas = Canvas.GetInstance();
                	IApplication app_ = IApplication.GetCurrentApp();

                	int h = canvas.GetHeight() - GameDefines.GetAdHeight();
                	float s = app_.GetScaleRatio(false);
                	int softkeyH = (int) (240.0f * s / 100.0f);

                	visibleActionArea = (h - softkeyH >= (SIZE_FULL * GetScaleRatio()/ 100.0f));
                }

                // The left soft label counts as the web button when it equals one of WEB_NAMES,
                // ignoring case.
                bool isWeb = false;
                
                String text = canvas_.GetSoftLabelL();
                for (int i = 0; i < WEB_NAMES.Length; i++)
                {
                    if (StringEx.EqualsIgnoreCase(WEB_NAMES[i], text))
                    {
                        isWeb = true;
                        break;
                    }
                }

                // 重なり量
                int screenWidth = (int) ((GetWidth() * 100) / GetScaleRatio());
                int screenHeight = (int) ((GetHeight() * 100) / GetScaleRatio());
                // coverU is how far the view's top lies below this surface's top. coverV is how
                // far this surface's bottom extends past the view's bottom. Both are in pixels and
                // are positive only where the pad shows.
                int coverU = v.GetY() - GetY();
                int coverV = (GetY() + GetHeight()) - (v.GetY() + v.GetHeight());

				if (coverU > 0)
				{
                    // If the top strip is at least as tall as the texture, the texture stretches
                    // to fill it. Otherwise it is drawn at full height and shifted up, so its
                    // bottom meets the view: with height 50 and coverU 30, it is drawn at y = -20.
                    int height = TEXTURES[TEX_BG_HIDE2_TOP][T_H];
                    if (height <= coverU)
                    {
                	    DrawScaledImage(g, 0, 0, GetWidth(), coverU, 
                		    TEX_BG_HIDE2_TOP);
                    }
                    else
                    {
                	    DrawScaledImage(g, 0, coverU - height, GetWidth(), height,
                		    TEX_BG_HIDE2_TOP);
                    }
				}

				if (mode_ == MODE_FULL)
				{
                    // In FULL mode, the main pad background is stretched over the whole bottom
                    // strip.
                    DrawScaledImage(g, 0, GetHeight() - coverV - 0.5f, GetWidth(), coverV,
                        TEX_BG_SHOW);


				}
                else if (mode_ == MODE_PLAIN && coverV > 0)
                {
                    // The PLAIN background starts one pixel above the strip and is one pixel
                    // taller. When the texture is taller than the strip, it keeps its own height
                    // and extends below the surface bottom.
                    int height = TEXTURES[TEX_BG_HIDE2_BOTTOM][T_H];
                    int y = GetHeight() - coverV;
					if (height <= coverV)
					{
                        DrawScaledImage(g, 0, y - 1, GetWidth(), coverV + 1,
                            TEX_BG_HIDE2_BOTTOM);
					}
					else
					{
                        DrawScaledImage(g, 0, y - 1, GetWidth(), height + 1,
                            TEX_BG_HIDE2_BOTTOM);
					}
                }

                // coverU and coverV are converted into pad units: coverV 150 pixels at ratio 75
                // becomes 200 units. Button positions below are measured from the top of the
                // bottom strip.
                g.Scale(GetScaleRatio());
                coverU = (int) (coverU * 100 / GetScaleRatio());
                coverV = (int) (coverV * 100 / GetScaleRatio());
                
                if (mode_ == MODE_FULL)
                {
                    // The origin sits at the top of the bottom strip. Each AddTouch value below
                    // becomes the key argument sent to the canvas.
                    g.SetOrigin(0, screenHeight - coverV);
                    AddTouch(g, 104, 0, ID_UP, 131072);
                    AddTouch(g, 106, 107, ID_DOWN, 524288);
                    AddTouch(g, 79, 27, ID_LEFT, 65536);
                    AddTouch(g, 186, 25, ID_RIGHT, 262144);
                    AddTouch(g, 121, 41, ID_SELECT, 1048576);

                    // Debug buttons appear only in debug builds, and only when the game is not
                    // paused, not hidden by the long hold, and not capturing. PTW builds omit
                    // dialog and hittest.
                    if (Config.DEBUG && !formMan.IsPause() && !hideDebugButton_ && !formMan.IsCapturing())
                    {
                        if (Config.DEBUG) AddTouch(g, 5, 80, ID_DEBUG, 1);
                        if (Config.DEBUG) AddTouch(g, 243, 110, ID_SKIP, 16);

                        if (!Config.PTW) AddTouch(g, 243, 90, ID_DIALOG, 64);
                        if (!Config.PTW) AddTouch(g, 243, 64, ID_HITTEST);
                    }
                    
                    if (isWeb)
                    {
                        if(GameDefines.isOpenSite) {
                            AddTouch(g, 5, 7, ID_WEB, 2097152);
                        }
                        AddTouch(g, 243, 7, ID_SOFT2, 4194304,
                            StringEx.Length(canvas_.GetSoftLabelR()) > 0);

                        if (bririlin.unity.util.Language.Japanese())
                        {
                        	DrawImage(g, 15, 48, TEX_COPYLIGHT);
                        }
                        else
                        {
                        	DrawImage(g, 15, 48, TEX_COPYLIGHT_EN);
                        }
                    }
                    else
                    {
                        // A soft key with an empty label is added as disabled, so it shows its
                        // hidden texture and has no touch area.
                        AddTouch(g, 5, 7, ID_SOFT1, 2097152,
                            StringEx.Length(canvas_.GetSoftLabelL()) > 0);
                        AddTouch(g, 243, 7, ID_SOFT2, 4194304,
                            StringEx.Length(canvas_.GetSoftLabelR()) > 0);
                    }

                    // The clock and battery are placed against the right edge of the 320-unit-wide
                    // layout.
                    DrawWatch(g, 320, 143);
                    DrawBattery(g, 320 - 28, 142);

                    // The pad-off button sits 28 units above the strip bottom, and only when the
                    // full pad has room.
                    if (visibleActionArea) AddTouch(g, 5, coverV - 28, ID_PAD_OFF);
                }
                else if (mode_ == MODE_PLAIN)
                {
                    g.SetOrigin(0, screenHeight - coverV);

                    if (isWeb)
                    {
                        if (GameDefines.isOpenSite) {
                            AddTouch(g, 5, 7, ID_WEB, 2097152);
                        }
                        AddTouch(g, 243, 7, ID_SOFT2, 4194304,
                            StringEx.Length(canvas_.GetSoftLabelR()) > 0);

                        if (bririlin.unity.util.Language.Japanese())
                        {
                            DrawImage(g, 15, 48, TEX_COPYLIGHT);
                        }
                        else
                        {
                            DrawImage(g, 15, 48, TEX_COPYLIGHT_EN);
                        }
                    }
                    else
                    {
                        AddTouch(g, 5, 7, ID_SOFT1, 2097152,
                            StringEx.Length(canvas_.GetSoftLabelL()) > 0);
                        AddTouch(g, 243, 7, ID_SOFT2, 4194304,
                            StringEx.Length(canvas_.GetSoftLabelR()) > 0);
                    }

                    if (Config.DEBUG && !formMan.IsPause() && !hideDebugButton_ && !formMan.IsCapturing())
                    {
                        AddTouch(g, 243, coverV - 28, ID_SKIP, 16);
                    }

                    if (Config.DEBUG && !formMan.IsPause() && !hideDebugButton_ && !formMan.IsCapturing())
                    {
                        AddTouch(g, 4, coverV - 28, ID_CAPTCHA);
                    }

                    if (visibleActionArea)
                    {
                        // Showing the pad-on button needs a second height check that uses the
                        // view's ratio and the ad height. When the first check fails, debug builds
                        // put the debug button in that spot.
                        float height = Canvas.GetInstance().GetHeight() -
                            240.0f * v.GetScaleRatio() / 100 -
                            (GameDefines.ADMOB_ENABLE ? GameDefines.GetAdHeight() : 0);
                        if (height >= (SIZE_FULL * GetScaleRatio() / 100))
                        {
                            AddTouch(g, 122, coverV - 28, ID_PAD_ON);
                        }
                    }
                    else if (Config.DEBUG && !formMan.IsPause() && !hideDebugButton_ && !formMan.IsCapturing())
                    {
                        AddTouch(g, 122, coverV - 28, ID_DEBUG, 1);
                    }
                }
                else if (mode_ == MODE_OVERLAP)
                {
                    // The soft-key frames sit at the bottom corners. rx = screenWidth - 85 matches
                    // the 85-unit frame width. The buttons are then inset 3 units on the left, 9
                    // on the right, and 7 down.
                    int x = 0;
                    int rx = screenWidth - 85;
                    int y = screenHeight - 46;

                    DrawImage(g, x, y, TEX_SOFT1_FRAME);
                    DrawImage(g, rx, y, TEX_SOFT2_FRAME);

                    x += 3;
                    rx += 9;
                    y += 7;

                    if (isWeb)
                    {
                        if (GameDefines.isOpenSite) {
                            AddTouch(g, x, y, ID_WEB, 2097152);
                        }
                        AddTouch(g, rx, y, ID_SOFT2, 4194304,
                            StringEx.Length(canvas_.GetSoftLabelR()) > 0);

                        if (bririlin.unity.util.Language.Japanese())
                        {
                            DrawImage(g, x + 10, y - 20, TEX_COPYLIGHT);
                        }
                        else
                        {
                            DrawImage(g, x + 10, y - 20, TEX_COPYLIGHT_EN);
                        }
                    }
                    else
                    {
                        AddTouch(g, x, y, ID_SOFT1, 2097152,
                            StringEx.Length(canvas_.GetSoftLabelL()) > 0);
                        AddTouch(g, rx, y, ID_SOFT2, 4194304,
                            StringEx.Length(canvas_.GetSoftLabelR()) > 0);
                    }

                    if (Config.DEBUG && !formMan.IsPause() && !formMan.IsCapturing())
                    {
                        AddTouch(g, rx, y - 30, ID_SKIP, 16);
                    }

                    if (Config.DEBUG && !formMan.IsPause() && !hideDebugButton_ && !formMan.IsCapturing())
                    {
                        AddTouch(g, x, y - 30, ID_CAPTCHA);
                    }
                    
                    FormBase topForm = formMan.GetTopForm();
                	// The clock and battery show in this mode only while the top form is the sub
                	// form and reports IsMenu. GetTopForm must not return null here.
                	if (topForm.GetId() == AppData.FORMID_SUB && ((SubForm) topForm).IsMenu())
                	{
						DrawWatch(g, screenWidth + 2, y - 20 + 1);
						DrawBattery(g, screenWidth + 2 - 28, y - 20);
                	}
                }
            }
            catch (Exception)
            {
            }
            finally
            {
            	// 退避した解像度を元に戻す
                g.Scale(100);
                // The scale, clip and font state are always restored, even though exceptions
                // inside the drawing block are caught and dropped.
                g.ClearRenderRect();
                
                // フォント状態の復元
                Font.PopLocalizeSetting();
                g.SetFont(org);
            }
        }

        /// <summary>
        /// The calendar is cached, together with the start and end of the minute it was last set
        /// in. It is reset only when the current time leaves that window. For example, at
        /// 12:34:56.789 the window becomes 12:34:00.000 up to 12:35:00.000.
        /// </summary>
        private static JCalendar drawWatch_calendar;
		private static long drawWatch_rangeMin;
		private static long drawWatch_rangeMax;
		internal void DrawWatch(Graphics g, float x, float y)
		{
			// カレンダーで回避
			if (drawWatch_calendar == null)
			{
				drawWatch_calendar = JCalendar.GetInstance();
			}
			JCalendar c = drawWatch_calendar;

			long curt = JSystem.CurrentTimeMillis();
			if (curt < drawWatch_rangeMin || drawWatch_rangeMax <= curt)
			{
				c.SetTimeInMillis(curt);
				int m = c.Get(JCalendar.SECOND);
				int u = c.Get(JCalendar.MILLISECOND);
				drawWatch_rangeMin = curt - m * 1000 - u;
				drawWatch_rangeMax = drawWatch_rangeMin + 60 * 1000;
			}
			int h = c.Get(JCalendar.HOUR_OF_DAY);
			int n = c.Get(JCalendar.MINUTE);

			// 12時間制
			JCalendar jc = JCalendar.GetInstance();
			jc.SetTime(new JDate());
			// The clock uses the 24-hour format when the current culture's short time pattern
			// contains H, and the 12-hour format otherwise.
			String f24 = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H") ? "24" : "12";
			if (f24 == null || f24.Equals("12"))
			{
				// In 12-hour mode, hours under 12 draw AM and the rest draw PM 5 units lower. h %=
				// 12 then turns both 0 and 12 into 0.
				if (h < 12) DrawImage(g, x - 81, y, TEX_AM);
				else DrawImage(g, x - 81, y + 5, TEX_PM);
				h %= 12;
			}
			// Hour digits are drawn from right to left, 9 units apart, without a leading zero: 7
			// draws one digit, 0 still draws 0, and 23 draws two.
			for (int i = 0; i < 2; i++)
			{
				int d = h % 10;
				DrawImage(g, x - (63) + 2 - 9 * i, y, TEX_0 + d);
				h /= 10;
				if (h <= 0) break;
			}

			DrawImage(g, x - (54) + 2, y, TEX_COLON);

			// Minute digits are always two: 5 is drawn as 0 and 5.
			for (int i = 0; i < 2; i++)
			{
				int d = n % 10;
				DrawImage(g, x - (40) + 2 - 9 * i, y, TEX_0 + d);
				n /= 10;
			}
		}

        internal void DrawBattery(Graphics g, float x, float y)
        {
            int max = 14;
            if (app_.IsBatteryCharging())
            {
            	DrawImage(g, x, y, TEX_BATTERY_CHARGE);
            }
            else
            {
            	// There are 14 levels: 50 % gives 50 × 14 / 100 = 7. At 100 % the result would be
            	// 14, so it is capped at 13, the last battery texture. A charging battery shows
            	// the charge texture instead of a level.
            	int b = System.Math.Min(app_.GetBattery() * max / 100, max - 1);
                DrawImage(g, x, y, TEX_BATTERY0 + b);
            }
        }

        /// <summary>
        /// Draws a texture at its natural design size. Its offset is added inside DrawScaledImage.
        /// </summary>
        private void DrawImage(Graphics g, float x, float y, int imgId)
        {
            int[] texture = TEXTURES[imgId];
            DrawScaledImage(g, x, y, texture[T_W], texture[T_H], imgId);
        }

        /// <summary>
        /// The destination is shifted by the texture offset. The source rectangle is scaled by the
        /// atlas ratio and rounded to the nearest pixel. For a 384-wide keypad01 (ratio 0.75),
        /// TEX_BUTTON's 1, 161, 73, 37 becomes 1, 121, 55, 28.
        /// </summary>
        private void DrawScaledImage(Graphics g, float x, float y, float w, float h, int imgId)
        {
            int[] texture = TEXTURES[imgId];
            Image image = images_[texture[T_IMG]];
            float ratio = (float)image.GetWidth() / IMAGE_WIDTH[texture[T_IMG]];
            g.DrawScaledImage(image, x + texture[T_X], y + texture[T_Y],
                w, h,
                (int)(texture[T_U] * ratio + 0.5f),
                (int)(texture[T_V] * ratio + 0.5f),
                (int)(texture[T_W] * ratio + 0.5f),
                (int)(texture[T_H] * ratio + 0.5f));
        }

        public override void RotateClear()
        {
        }

    }
}
