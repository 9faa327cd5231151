/*
 * Runs the game screen as a single touch surface: it draws touch-linked widgets (arrows,
 * plus/minus icons, track bars, vertical scroll bars, the marker frame and the notes tab),
 * registers a hit rectangle for each one, and turns touch events into canvas key presses or values
 * stored in the top form. During a pass, `_addTouch` (reached through the static `AddTouch`
 * overloads) draws the widget, widens its rectangle by the per-id margins in TOUCHPARAMS, then
 * splits overlaps with colliding neighbours. `EndTouchRegist` then adjusts list and scroll
 * regions, adds the scroll buttons and the full-screen unmarker region, and paints the queued
 * marker frames. `OnTouchEvent` dispatches each touch to a per-id handler. State shared across
 * these paths: the marker key and frame, `delayPaintBuffer_`, `addScrollMargin_`, `loopFrame_` and
 * the static `images_`, which `Load` must fill before anything is drawn.
 */
using System;

using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace surface {
	/// <summary>
	/// ゲーム画面のサーフェイス <br/>
	/// ゲーム全体のタッチ処理や描画管理を行っている
	/// </summary>
	public class GameView : bririlin.unity.surface.SurfaceBase {
		/// <summary>
		/// Touch component ids, each the row index into TOUCHPARAMS and a bit position in the
		/// collision masks, so ids must stay below 32. Several of these constants also serve in
		/// this class as plain numbers: ID_LIST as a 10-unit padding, ID_PLUS as a 20-unit shift,
		/// ID_VSCROLLBAR3 as a 15-unit icon offset, ID_UNMARKER as a 16-bit shift and ID_NOTES as a
		/// 24-unit y offset. Changing a value here also moves that geometry.
		/// </summary>
		public const int ID_TITLEMENU = 0x0000;
		public const int ID_DLGPAGE = 0x0001;
		public const int ID_DLGCMD = 0x0002;
		public const int ID_DLGSEL = 0x0003;
		public const int ID_KEYCLICK = 0x0004;
		public const int ID_KEYPRESS = 0x0005;
		public const int ID_KEYDOWN = 0x0006;
		public const int ID_KEYUP = 0x0007;
		public const int ID_MAINMENU = 0x0008;
		public const int ID_SUBMENU = 0x0009;
		public const int ID_LIST = 0x000a;
		public const int ID_SLIST = 0x000b;
		public const int ID_VSCROLLBAR = 0x000c;
		public const int ID_VSCROLLBTN = 0x000d;
		public const int ID_VSCROLLBAR2 = 0x000e;
		public const int ID_VSCROLLBAR3 = 0x000f;
		public const int ID_UNMARKER = 0x0010;
		public const int ID_CAMERA = 0x0011;
		public const int ID_ARROW = 0x0012;
		public const int ID_TRACKBAR = 0x0013;
		public const int ID_PLUS = 0x0014;
		public const int ID_MINUS = 0x0015;
		public const int ID_OVER = 0x0016;
		public const int ID_ARROWPRESS = 0x0017;
		public const int ID_NOTES = 0x0018;
		/// <summary>
		/// Value type tags live in the upper 16 bits of a packed touch value, and the lower half
		/// carries the entry index. For example, VALUE_SELECT | 3 = 0x00020003 stores 3 under type
		/// 0x00020000 when passed to Set. `_addTouch` compares Get(value) with value &amp; 0xffff
		/// to tell whether an entry is the currently stored one.
		/// </summary>
		public const int VALUE_KEY = 0x00010000;
		public const int VALUE_SELECT = 0x00020000;
		public const int VALUE_SELMENU = 0x00030000;
		public const int VALUE_SCROLL = 0x00040000;
		public const int VALUE_BUILDCATEGORY = 0x00050000;
		public const int VALUE_QUALITY = 0x00060000;
		public const int VALUE_GAMESPEED = 0x00070000;
		public const int VALUE_BGM_VOLUME = 0x00080000;
		public const int VALUE_SE_VOLUME = 0x00090000;
		public const int VALUE_CURRENCY = 0x000a0000;
		public const int VALUE_ORIENTATION = 0x000b0000;

		// tex
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static string[] FILENAMES = {
			"buttoneffect.png",
			"notes.png",
		};
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int[] IMAGE_WIDTH = {128, 63};
		/// <summary>
		/// Row indices into TEXTURES. The _L variants are the highlighted forms, drawn while their
		/// component is being touched.
		/// </summary>
		public static int TEX_LEFT_ARW = 0;
		public static int TEX_RIGHT_ARW = 1;
		public static int TEX_LEFT_ARW_L = 2;
		public static int TEX_RIGHT_ARW_L = 3;
		public static int TEX_MINUS = 4;
		public static int TEX_PLUS = 5;
		public static int TEX_MINUS_L = 6;
		public static int TEX_PLUS_L = 7;
		public static int TEX_MARKER_LEFT = 8;
		public static int TEX_MARKER_CENTER = 9;
		public static int TEX_MARKER_RIGHT = 10;
		public static int TEX_TRACK_BAR = 11;
		public static int TEX_NOTES = 12;
		/// <summary>
		/// One row per TEX_ index, with columns in T_ order: source image index into
		/// FILENAMES/images_, draw offset x and y, source u and v, and width and height in design
		/// pixels. For example, the TEX_PLUS row takes a 22x21 patch at (24,85) from image 0 and
		/// draws it shifted by -11 * 0.75 on each axis.
		/// </summary>
		public static int[][] TEXTURES = {
			new int[]{   0,  -5,  -8,   0,  57,  15,  20},
			new int[]{   0,  -4,  -8,  15,  57,  15,  20},
			new int[]{   0,  -9, -12,  31,  57,  20,  26},
			new int[]{   0,  -6, -12,  52,  57,  20,  26},
			new int[]{   0, -11, -11,   1,  85,  22,  21},
			new int[]{   0, -11, -11,  24,  85,  22,  21},
			new int[]{   0, -14, -14,  47,  85,  28,  28},
			new int[]{   0, -14, -14,  76,  85,  28,  28},
			new int[]{   0,   0,   0,  70,   1,   7,  26},
			new int[]{   0,   0,   0,  78,   1,   8,  26},
			new int[]{   0,   0,   0,  87,   1,   7,  26},
			new int[]{   0,  -2, -13,  73,  57,   9,  23},
			new int[]{   1,   0,   0,   0,   0,  63,  22},
		};
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_IMG = 0;
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_X = 1;
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_Y = 2;
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_U = 3;
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_V = 4;
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_W = 5;
		/// <summary> TexInfoの定義に必要な定数 </summary>
		internal static int T_H = 6;

		/// <summary> TOUCHPARAMSの定義に必要な定数 </summary>
		private static int TPARAM_LEFT = 0;
		/// <summary> TOUCHPARAMSの定義に必要な定数 </summary>
		private static int TPARAM_RIGHT = 1;
		/// <summary> TOUCHPARAMSの定義に必要な定数 </summary>
		private static int TPARAM_TOP = 2;
		/// <summary> TOUCHPARAMSの定義に必要な定数 </summary>
		private static int TPARAM_BOTTOM = 3;
		/// <summary> TOUCHPARAMSの定義に必要な定数 </summary>
		private static int TPARAM_COLLISION = 4;
		/// <summary> TOUCHPARAMSの定義に必要な定数 </summary>
		private static int TPARAM_SCREEN = 5;
		
		/// <summary> TOUCHPARAM </summary>
		internal static int[][] TOUCHPARAMS = {
						   // [  0](ID_TITLEMENU    )
						   // [  1](ID_DLGPAGE      )
						   // [  2](ID_DLGCMD       )
						   // [  3](ID_DLGSEL       )
						   // [  4](ID_KEYCLICK     )
						   // [  5](ID_KEYPRESS     )
						   // [  6](ID_KEYDOWN      )
						   // [  7](ID_KEYUP        )
						   // [  8](ID_MAINMENU     )
						   // [  9](ID_SUBMENU      )
						   // [ 10](ID_LIST         )
						   // [ 11](ID_SLIST        )
						   // [ 12](ID_VSCROLLBAR   )
						   // [ 13](ID_VSCROLLBTN   )
						   // [ 14](ID_VSCROLLBAR2  )
						   // [ 15](ID_VSCROLLBAR3  )
						   // [ 16](ID_UNMARKER     )
						   // [ 17](ID_CAMERA       )
		                   // [ 18](ID_ARROW        )
						   // [ 19](ID_TRACKBAR     )
						   // [ 20](ID_PLUS         )
						   // [ 21](ID_MINUS        )
						   // [ 22](ID_OVER         )
						   // [ 23](ID_ARROWPRESS   )
						   // [ 24](ID_NOTES        )
						   new int[]{  10,  10,  10,  10,   1,   1},
						   new int[]{ 120, 120, 120,  20,   1,   1},
						   new int[]{  31,  31,  18,  18,   1,   1},
						   new int[]{  16,  16,   8,   8,   1,   1},
						   new int[]{   0,   0,   0,   0,   0,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{  40,  40,  10,  10,   1,   1},
						   new int[]{  40,  40,  10,  10,   1,   1},
						   new int[]{ 240, 240,  10,  10,   1,   1},
						   new int[]{  80, -10,   3,   3,   1,   1},
						   new int[]{  20,  40,   0,   0,   0,   1},
						   new int[]{   0,   0,   0,   0,   0,   0},
						   new int[]{  20,  40,   0,   0,   0,   1},
						   new int[]{  20,  40,   0,   0,   0,   1},
						   new int[]{   0,   0,   0,   0,   0,   1},
						   new int[]{   0,   0,   0,   0,   0,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   0,   0},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
						   new int[]{   0,   0,   0,   0,   1,   1},
							};
		
		/// <summary>
		/// Creates the surface on first call. The static AddTouch overloads dereference instance_
		/// without this check, so GetInstance must have run before any registration. The
		/// CheckMarker and ClearMarker helpers instead return quietly while instance_ is null.
		/// </summary>
		public static GameView GetInstance() {
			if (instance_ == null) {
				instance_ = new GameView();
			}
			return instance_;
		}
		private GameView() : base() {
			// The scale ratio is a percentage; GetGameWidth and GetGameHeight divide by it to turn
			// device pixels into game units.
			app_      = bririlin.unity.ui.IApplication.GetCurrentApp();
			canvas_   = bririlin.unity.ui.Canvas.GetInstance();
			
			effMan_   = TouchEffectManager.GetInstance();
			formMan_  = form.FormManager.GetInstance();
			bririlin.unity.ui.IApplication _app = bririlin.unity.ui.IApplication.GetCurrentApp();
			this.SetScaleRatio(_app.GetScaleRatio(false));
			font_     = new bririlin.unity.ui.Font();
			
			// A marker key of -1 means no component is marked; CheckMarker compares against it and
			// ClearMarker restores it.
			markComponentKey_   = -1;
			markComponentFrame_ = 0;
		}
		
		/// <summary>
		/// Bit positions for canvas key masks; handlers send 1 &lt;&lt; KEYID_x. For example,
		/// KEYID_SELECT gives 1 &lt;&lt; 20 = 0x100000.
		/// </summary>
		public static int KEYID_0         = 0;
		public static int KEYID_1         = 1;
		public static int KEYID_2         = 2;
		public static int KEYID_3         = 3;
		public static int KEYID_4         = 4;
		public static int KEYID_5         = 5;
		public static int KEYID_6         = 6;
		public static int KEYID_7         = 7;
		public static int KEYID_8         = 8;
		public static int KEYID_9         = 9;
		public static int KEYID_ASTERISK  = 10;
		public static int KEYID_POUND     = 11;
		
		public static int KEYID_LEFT      = 16;
		public static int KEYID_UP        = 17;
		public static int KEYID_RIGHT     = 18;
		public static int KEYID_DOWN      = 19;
		public static int KEYID_SELECT    = 20;
		public static int KEYID_SOFT1     = 21;
		public static int KEYID_SOFT2     = 22;
		
		public static int KEYID_APP       = 23;

		/// <summary>
		/// Fills the static images_ array, one slot per FILENAMES entry and indexed by the T_IMG
		/// column. A file whose size the jar reports as -1 leaves its slot null. Any exception is
		/// swallowed, leaving whichever slots were loaded before it.
		/// </summary>
		public static void Load(bririlin.unity.util.JarInflater jar) {
			try {
				images_ = new Image[FILENAMES.Length];
				for (int i = 0; i < images_.Length; i++) {
					if (jar.GetSize(FILENAMES[i]) != -1) {
						images_[i] = Image.Load(jar.GetData(FILENAMES[i]), Image.Format.Default, bririlin.unity.ui.Image.Filter.Default);
					}
				}
			} catch (System.Exception) {
			}
		}
		
		
		/// <summary>
		/// Converts device pixels to game units using the percentage scale ratio; the +0.01 keeps
		/// exact quotients from truncating down. For example, width 1280 at ratio 200 gives 640.
		/// </summary>
		public int GetGameWidth() {
			return (int)(this.GetWidth() * 100 / this.GetScaleRatio() + 0.01);
		}
		
		public int GetGameHeight() {
			return (int)(this.GetHeight() * 100 / this.GetScaleRatio() + 0.01);
		}
		
		/// <summary>
		/// The pad's 82-unit side area, expressed in this surface's units and non-zero only in
		/// overlap mode. For example, pad ratio 150 against surface ratio 200 gives 82 * 150 / 200
		/// = 61.5, truncated to 61.
		/// </summary>
		public int GetSideSoftWidth() {
		    GamePad pad = GamePad.GetInstance();
            if (pad.GetMode() == GamePad.MODE_OVERLAP) {
				return (int)(82f * pad.GetScaleRatio() / this.GetScaleRatio() + 0.01);
			} else {
                return 0;
            }
		}
		
		public override bool IsGameSurface() {
			return true;
		}
		
		public override void BeginTouchRegist(Graphics g) {
			base.BeginTouchRegist(g);

		}
		
		/// <summary>
		/// Post-processes everything registered during the pass, before delayed painting. It picks
		/// out the last scroll bar (plain or 3), the ID_SLIST rows with the lowest and highest row
		/// numbers (Split(value)[1]) and the last component carrying the ID_UNMARKER flag.
		/// </summary>
		public override void EndTouchRegist(Graphics g) {
            TouchComponent touchList = null;
            TouchComponent touchListLast = null;
            TouchComponent touchV   = null;
            TouchComponent unMarker = null;
            int n = GetComponentLength();
            for (int i=0;i<n; i++) {
                TouchComponent c = this.GetComponent(i);
                if (c.id == ID_VSCROLLBAR || c.id == ID_VSCROLLBAR3) {
                    touchV = c;
                } else if (c.id == ID_SLIST) {
                    int row = BitUtil.Split(c.value)[1];
                	if (touchList == null || BitUtil.Split(touchList.value)[1]>row) {
                		touchList = c;
                	}
                    if (touchListLast == null || BitUtil.Split(touchListLast.value)[1] < row) {
                        touchListLast = c;
                    }
                }
                if (c.Check(GameView.ID_UNMARKER)) {
                    unMarker = c;
                }
            }
            // Pads the first list row 10 units upward and the last row 10 units downward. When
            // there is only one row, the same component gets both, ending up 20 taller.
            if (touchList != null) {
                touchList.y -= ID_LIST;
                touchList.height += ID_LIST;
            }
            if (touchListLast != null) {
                touchListLast.height += ID_LIST;
            }
            // Adds two ID_VSCROLLBTN regions on the bar's value: low half 0 covers from y 0 down
            // to the first row, and low half 1 covers 240 units below the last row. Each is added
            // only while the top or bottom row, or that button itself, is currently touched.
            // touchListLast is never null here, because it is set whenever touchList is.
            if (touchList != null && touchV != null) {
            	// The bar's args are copied so that the new button option does not share the bar's
            	// array.
            	int[] args = new int[touchV.option.args.Length];
            	JSystem.Arraycopy(touchV.option.args, 0, args, 0, args.Length);
            	TouchOption scrollOption = TouchOption.Create(args);
                if (CheckTouch(ID_SLIST, touchList.value) || CheckTouch(ID_VSCROLLBTN, touchV.value | 0)) {
                    this.AddTouchComponent(ID_VSCROLLBTN, touchList.x, 0, touchList.width, (int)(touchList.y), touchV.value | 0, scrollOption);
                }
                if (CheckTouch(ID_SLIST, touchListLast.value) || CheckTouch(ID_VSCROLLBTN, touchV.value | 1)) {
                    this.AddTouchComponent(ID_VSCROLLBTN, touchListLast.x, touchListLast.y+touchListLast.height, touchListLast.width, 240, touchV.value | 1, scrollOption);
                }
            }
            if (touchV != null) {
                int maximum = touchV.option.args[0];
                int largeChange = touchV.option.args[1];
                // When the content fits in one page, the bar gets option flag 2 and moves 20 units
                // right, and every list row widens 20 units to take the freed space.
                if (maximum <= largeChange) {
                    touchV.option.flag |= 2;
                    touchV.x += ID_PLUS;
                    for (int i = 0; i < n; i++) {
                        TouchComponent c = this.GetComponent(i);
                        if (c.id == GameView.ID_SLIST) {
                            c.width += ID_PLUS;
                        }
                    }
                }
            }
            if (unMarker != null) {
                // A full-game-area ID_UNMARKER catch region; its collision and priority handling
                // come from TouchOption.Create(1).
                this.AddTouchComponent(ID_UNMARKER, 0, 0, this.GetGameWidth(), this.GetGameHeight(), 0, TouchOption.Create(1));
            }

            int origX = g.GetOriginX();
            int origY = g.GetOriginY();
            float origScale = g.GetScale();
            // Paints queued entries in game units: the origin becomes the surface position divided
            // by the app scale ratio. Each entry then restores the graphics scale recorded when it
            // was queued, taken from its last element.
            g.SetOrigin((int)(GetX()*100/app_.GetScaleRatio(false) + 0.01), (int)(GetY()*100/app_.GetScaleRatio(false) + 0.01));
			g.Scale(GetScaleRatio() + 1);
		
			for (int i = 0; i < delayPaintBuffer_.Size(); i++) {
				int[] paint = delayPaintBuffer_.ElementAt(i);
				g.Scale(paint[paint.Length-1] / 100f);
				
				// Kind 0 is the marker frame. Its phase is markComponentFrame_ / add % 6, which
				// picks an alpha and an outward growth. For example, with add 2 and frame 7 the
				// phase is 3, giving alpha 160 plus a second frame 3 units larger on each side.
				// Boxes larger than 30x30 are inset by 4 and 3 and animate slower, with add 3.
				if (paint[0] == 0) {
					int max = 6;
				    int add = 2;
					int border = 2;
					int dborder = 3;
					int x = paint[1];
					int y = paint[2];
					int w = paint[3];
					int h = paint[4];

                    if (paint[3] > 30 && paint[4] > 30) {
                        border = 2;
                        dborder = 3;
                        x += 4;
                        y += 3;
                        w -= 8;
                        h -= 6;
                        add = 3;
                    }
                    int n2 = markComponentFrame_ / add % max;
                    int alpha;
					if (n2 == 0) {
						alpha = 255;
					} else if (n2 == 1) {
						alpha = 224;
					} else if (n2 == 2) {
						alpha = 192;
					} else if (n2 == 3) {
						alpha = 160;
					} else if (n2 == 4) {
						alpha = 128;
					} else {
						alpha = 96;
					}
					int bx = x+border;
					int by = y-dborder;
					int bw = w-border*2;
					int bh = h+dborder*2;
					g.SetRenderMode(1, alpha, 255 - alpha);
					DrawScaledImage(g, bx - 5, by, 5, bh, TEX_MARKER_LEFT);
					DrawScaledImage(g, bx, by, bw, bh, TEX_MARKER_CENTER);
					DrawScaledImage(g, bx + bw, by, 5, bh, TEX_MARKER_RIGHT);
					if (n2 > 0) {
						DrawScaledImage(g, bx - 5 - n2, by - n2, 5, bh + n2 * 2, TEX_MARKER_LEFT);
						DrawScaledImage(g, bx - n2, by - n2, bw + n2 * 2, bh + n2 * 2, TEX_MARKER_CENTER);
						DrawScaledImage(g, bx + bw + n2, by - n2, 5, bh + n2 * 2, TEX_MARKER_RIGHT);
					}
					g.SetRenderMode(0, 255, 0);
					
					// Wraps to 0 just before int.MaxValue, so the counter never goes negative. It
					// advances once per marker painted.
					markComponentFrame_ = (markComponentFrame_ + 1) % int.MaxValue;
				}
			}
			// The buffer holds only the current pass's entries; `_addTouch` refills it on the next
			// pass.
			delayPaintBuffer_.RemoveAllElements();
			
		    loopFrame_ = (loopFrame_ + 1) % int.MaxValue;
		    
		    g.Scale(origScale);
			g.SetOrigin(origX, origY);
			
			base.EndTouchRegist(g);
		}

		public override void DoEnd() {
			base.DoEnd();
		}
		
		/// <summary>
		/// Registers over the whole game area with no drawing. With no Graphics, no origin offset
		/// or scale correction is applied.
		/// </summary>
		public static TouchComponent AddTouch(int id) {
			return instance_._addTouch(null, id, 0, 0, instance_.GetGameWidth(), instance_.GetGameHeight(), 0, null);
		}
		
		public static TouchComponent AddTouch(int id, int value) {
			return instance_._addTouch(null, id, 0, 0, instance_.GetGameWidth(), instance_.GetGameHeight(), value, null);
		}
		
		public static TouchComponent AddTouch(int id, TouchOption opt) {
			return instance_._addTouch(null, id, 0, 0, instance_.GetGameWidth(), instance_.GetGameHeight(), 0, opt);
		}
		
		public static TouchComponent AddTouch(int id, int value, TouchOption opt) {
			return instance_._addTouch(null, id, 0, 0, instance_.GetGameWidth(), instance_.GetGameHeight(), value, opt);
		}
		
		/// <summary>
		/// Registers the given rectangle, relative to g's origin when g is given. Any widget
		/// drawing for the id happens inside `_addTouch`.
		/// </summary>
		public static TouchComponent AddTouch(Graphics g, int id, int x, int y, int w, int h) {
			return instance_._addTouch(g, id, x, y, w, h, 0, null);
		}

		public static TouchComponent AddTouch(Graphics g, int id, int x, int y, int w, int h, int value) {
			return instance_._addTouch(g, id, x, y, w, h, value, null);
		}

		public static TouchComponent AddTouch(Graphics g, int id, int x, int y, int w, int h, int value, TouchOption opt) {
			return instance_._addTouch(g, id, x, y, w, h, value, opt);
		}

		public static TouchComponent AddTouch(Graphics g, int id, Image img, int x, int y, int u, int v, int w, int h) {
		    return AddTouch(g, id, img, x, y, u, v, w, h, 0);
		}

		public static TouchComponent AddTouch(Graphics g, int id, Image img, int x, int y, int u, int v, int w, int h, int value) {
			return AddTouch(g, id, img, x, y, u, v, w, h, value, null);
		}
		
		/// <summary>
		/// Draws the image patch first, then registers the same rectangle. The paint position is
		/// recorded in absolute coordinates (origin added) so that effects can later start from it.
		/// Returns null whenever `_addTouch` declines to register.
		/// </summary>
		public static TouchComponent AddTouch(Graphics g, int id, Image img, int x, int y, int u, int v, int w, int h, int value, TouchOption opt) {
			int orgX = x;
			int orgY = y;
			int orgW = w;
			int orgH = h;

			g.DrawImage(img, x, y, u, v, w, h);
			
			TouchComponent c = instance_._addTouch(g, id, orgX, orgY, orgW, orgH, value, opt);
			if (c == null) {
			    return null;
			}
			if (g == null) {
				c.SetPaint(x, y);
			} else {
				c.SetPaint(g.GetOriginX() + x, g.GetOriginY() + y);
			}
			return c;
		}
		
		public static TouchComponent AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame) {
		    return AddTouch(g, id, x, y, seb, frame, 0, null);
		}
		public static TouchComponent AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value) {
		    return AddTouch(g, id, x, y, seb, frame, value, null);
		}
		
		public static TouchComponent AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value, TouchOption opt) {
			// The hit rectangle is the sprite's bounding box for this frame, offset by (x, y).
			short[] rect = seb.GetBoundingRect(frame);
			if (g != null) {
			    // Arrow ids draw their own texture: frame 3 chooses the left arrow, and the _L
			    // variant is used while the component is being touched.
			    switch (id) {
				case ID_DLGPAGE:
				case ID_ARROW:
				case ID_ARROWPRESS:
				    if (instance_.CheckTouch(id, value)) {
     						instance_.DrawImage(g, x, y, frame == 3 ? TEX_LEFT_ARW_L : TEX_RIGHT_ARW_L);
                    	} else {
                     	instance_.DrawImage(g, x, y, frame == 3 ? TEX_LEFT_ARW : TEX_RIGHT_ARW);
		 				}
					break;
				}
			}
			TouchComponent c = instance_._addTouch(g, id, x+rect[0], y+rect[1], rect[2], rect[3], value, opt);
			if (c == null) {
			    return null;
			}
			if (g == null) {
				// The frame is stored with the paint position; OnTouchDlgPage reads it back to
				// choose the effect arrow's direction.
				c.SetPaint(x, y, frame);
			} else {
				c.SetPaint(g.GetOriginX() + x, g.GetOriginY() + y, frame);
			}
			return c;
		}

		/// <summary>
		/// Shared registration path. With a Graphics it first draws the widget for the id. It then
		/// refuses registration in several cases: the forms are not in a state that allows it,
		/// option flag 64 is set, or `registTouch` is false. Otherwise it applies margins, special
		/// cases and the screen clamp, rescales, adds the component and splits overlaps with
		/// colliding neighbours. Coordinates are made absolute with origin 0 inside the try, and
		/// the finally block restores g's origin on every exit.
		/// </summary>
		internal TouchComponent _addTouch(Graphics g, int id, int x, int y, int w, int h, int value, TouchOption opt) {
			if (g != null) {
				if (id == ID_MINUS) {
					if (CheckTouch(id, value)) {
						// Minus and plus icons sit 15 units in from the right or left edge,
						// centred vertically, and are highlighted while touched.
						DrawImage(g, x + w - ID_VSCROLLBAR3, y+h/2, TEX_MINUS_L);
					} else {
						DrawImage(g, x + w - ID_VSCROLLBAR3, y+h/2, TEX_MINUS);
					}
				} else if (id == ID_PLUS) {
					if (CheckTouch(id, value)) {
						DrawImage(g, x + ID_VSCROLLBAR3, y+h/2, TEX_PLUS_L);
					} else {
						DrawImage(g, x + ID_VSCROLLBAR3, y+h/2, TEX_PLUS);
					}
				} else if (id == ID_TRACKBAR) {
    				// The track bar draws a 4-unit dark groove with rounded ends made from two
    				// rectangles. The knob step is l = (w - 2) / (steps - 1), where steps =
    				// opt.dragCell[4]. For example, w 102 with 11 steps gives l = 10, so value 3
    				// puts the knob at x + 30. The hit area then shrinks to 32 units starting 15
    				// left of the knob, so this id needs an option with dragCell set.
    				int trackBarY = y + (h - 4) / 2;
    				g.SetColor(30, 30, 30);
    				g.FillRect(x+1, trackBarY, w-2, 4);
    				g.FillRect(x, trackBarY+1, w, 2);
    				int l = (w-2) / (opt.dragCell[4]-1);
                    DrawImage(g, x + Get(value) * l,  trackBarY+2, TEX_TRACK_BAR);
    				x = x+ Get(value) * l - ID_VSCROLLBAR3;
    				
    				w = 32;
				} else if (id == ID_VSCROLLBAR ||
				           id == ID_VSCROLLBAR2 ||
				           id == ID_VSCROLLBAR3) {
					// Scroll bars read maximum and largeChange from opt.args[0..1], so they need
					// an option. first is forced false when the content fits, so a bar that cannot
					// scroll never clears the marker or enters drag mode.
					int maximum = opt.args[0];
					int largeChange = opt.args[1];
					
					bool first = CheckFirstTouch(id, value);
					int[] mars = null;
					
					if (maximum <= largeChange) {
						first = false;
					}
					if (first) {
						ClearMarker();
					}
					// Kept in a field, this flag applies to every ID_SLIST registered after this
					// bar until the next scroll bar call; it widens those rows 120 units to the
					// right.
					addScrollMargin_ = (opt != null) && ((opt.flag & 512) != 0);
					if (id == ID_VSCROLLBAR ||
					    id == ID_VSCROLLBAR2) {
					    // Only ID_VSCROLLBAR (style 0) and ID_VSCROLLBAR2 (style 1) are drawn. The
					    // thumb calculation receives the last index, maximum - 1.
					    mars =DrawVerticalScroll(g, x, y, w, h,
					                             Get(value), maximum-1, largeChange, first, id == GameView.ID_VSCROLLBAR ? 0 : 1);
					}
					// mars is null for ID_VSCROLLBAR3 or when the thumb has no height; the
					// rectangle is then left as passed in.
					if (mars != null) {
						if (first && maximum-largeChange>0) {
							// Sets option bits 4 and 32; bit 32 later exempts the enlarged drag
							// area from the screen clamp.
							opt.flag |= 36;
                            if (id == ID_VSCROLLBAR3) {
                                int ax = x;
                                int ay = y;
                                int aw = w;
                                int ah = h;
                                int origX = 0;
                                int origY = 0;
                                if (g != null) {
                                    origX = g.GetOriginX();
                                    origY = g.GetOriginY();
                                    ax += origX;
                                    ay += origY;
                                }
                                { // Zoom
                                    if (g != null && g.GetScale() != GetScaleRatio()) {
                                        double scale = (double) g.GetScale() / (double) GetScaleRatio();
                                        ax = origX + (int)((ax - origX) * scale);
                                        ay = origY + (int)((ay - origY) * scale);
                                        aw = (int)(aw * scale);
                                        ah = (int)(ah * scale);
                                        ax += (int)(g.GetRenderRect()[0] * 100 / GetScaleRatio() + 0.01);
                                        ay += (int)(g.GetRenderRect()[1] * 100 / GetScaleRatio() + 0.01);
                                    }
                                }
                                opt.dragCell = new int[] {ax, ay, aw, ah, 0, maximum, Get(value), largeChange};
                            } else {
                                // Drag geometry in absolute coordinates. With largeChange 1 the
                                // whole track maps to maximum cells. Otherwise dragGridH is the
                                // number of pixels per scroll step. For example, h 100 with a
                                // 40-unit thumb and maximum - largeChange = 6 gives 10, floored at
                                // 1.
                                int ax = x;
								int ay = y;
                                if (g != null) {
									ax += g.GetOriginX();
									ay += g.GetOriginY();
								}
                                if (largeChange == 1) {
                                    opt.dragCell = new int[]{ax , ay, w, h, 0, maximum};
                                } else {
                                    opt.dragGridH = (h - mars[1]) / (maximum - largeChange);
                                    if (opt.dragGridH <= 0) {
                                        opt.dragGridH = 1;
                                    }
                                }
                            }
							// During a first touch the region becomes a tall strip (125 wide, 2000
							// high from y -1000), so the drag keeps hitting it. Otherwise the hit
							// area shrinks to a 5-wide strip over the thumb.
							x -= 30;
							y = -1000;
							w = 125;
							h = 2000;
						} else {
							y = mars[0];
							w = 5;
							h = mars[1];
						}
					}
				}
			}
			
			// When another form sits above the current one, registration is refused unless both
			// are the same sub form and both are menus. Any drawing done above has already
			// happened.
			if (formMan_.GetCurrentForm() != formMan_.GetTopForm()) {
			    FormBase top = formMan_.GetTopForm();
			    FormBase cur = formMan_.GetCurrentForm();
                if (top.GetId() != cur.GetId() || top.GetId() != AppData.FORMID_SUB || !((form.SubForm) top).IsMenu() || !((form.SubForm) cur).IsMenu()) {
                	return null;
                }
            }
			if (opt != null && (opt.flag & 64) != 0) {
				return null;
			}
			
			// In print builds, a negative value shows an error dialog and terminates the app.
			if (value < 0 && Config.PRINT) {
				bririlin.unity.native.util.Dialog scr = new bririlin.unity.native.util.Dialog(1, "GameTouch._addTouch");
				scr.SetText("valueの値が不正です(value=" + value + ")");
				scr.Show();
				app_.Terminate();
				return null;
			}
			
			int renderRectX = 0;
			int renderRectY = 0;
			// Coordinates become absolute and the origin is zeroed; the finally block restores the
			// origin on every return.
			if (g != null) {
				renderRectX = g.GetOriginX();
				renderRectY = g.GetOriginY();
				x += renderRectX;
				y += renderRectY;
				g.SetOrigin(0, 0);
			}
			int paintX = x;
			int paintY = y;
			try {
				if (g != null && opt != null) {
					// Flag 16 queues a marker frame when this component holds the marker and no
					// touch is in progress; EndTouchRegist paints it later.
					if ((opt.flag & 16) != 0 && CheckMarker(id, value) && !IsTouch()) {
						AddDelayPaintBuffer(g, new int[]{0, x+g.GetOriginX(), y+g.GetOriginY(), w, h});
					}
					int tmpColor = g.GetColor();
					int light = Graphics.GetColorOfRGB(239, 154, 22);
					// Flag 256 pulses an orange fill while the stored value differs from this
					// entry's index. The alpha is 96 * sin(loopFrame_ % 45 * 4 degrees), cycling 0
					// to 96 and back every 45 frames. When opt.args exist, they give the fill
					// rectangle relative to the origin.
					if ((opt.flag & 256) != 0 && Get(value) != (value & 0xffff)) {
						g.SetColor(light);
						int alpha = (int)(96 * JMath.Sin(JMath.ToRadians(loopFrame_ % 45 * 4)));
						g.SetRenderMode(1, alpha, 255 - alpha);
						if (opt.args != null) {
							g.FillRect(opt.args[0] + renderRectX, opt.args[1] + renderRectY, opt.args[2], opt.args[3]);
						} else {
							g.FillRect(x, y, w, h);
						}
						g.SetRenderMode();
					}
					// Flag 128 draws an orange outline that shifts inward by 1 unit on alternate
					// 12-frame halves.
					if ((opt.flag & 128) != 0) {
						g.SetColor(light);
						int add = (loopFrame_ / 12) % 2;
						int x2 = x + add;
						int y2 = y + add;
						int w2 = w - add * 2;
						int h2 = h - add * 2;
						g.DrawRect(x2, y2, w2, h2);
					}
					g.SetColor(tmpColor);
				}
				
				if (!registTouch) {
					return null;
				}
				
				// Each TOUCHPARAMS row holds the left, right, top and bottom margins, a collision
				// flag and a screen-clamp flag, and opt.margin replaces the row. For example,
				// ID_DLGCMD's {31,31,18,18} turns a 100x20 box at (50,60) into x 19..181 and y
				// 42..98.
				int[] margin = TOUCHPARAMS[id];
			    if (opt != null && opt.margin != null) {
			        margin = opt.margin;
			    }
				int tx = x - margin[TPARAM_LEFT];
				int ts = x + w + margin[TPARAM_RIGHT];
				int ty = y - margin[TPARAM_TOP];
				int tt = y + h + margin[TPARAM_BOTTOM];
				
				switch (id) {
					case ID_MAINMENU:
						// The main menu's right margin is dropped while a form is stacked above
						// the current one.
						if (formMan_.GetCurrentForm() != formMan_.GetTopForm()) {
							ts = x + w;
						}
						break;
					case ID_SUBMENU:
						// A sub menu loses its left margin when a main menu region already exists,
						// so the two meet without overlap.
						if (GetComponentId(ID_MAINMENU) != null) {
							tx = x;
						}
						break;
					// A scroll button is trimmed away from any dialog command or select row it
					// overlaps. The upper button (low half 0) starts below the row, and the lower
					// button (low half 1) ends at the row's top.
					case ID_VSCROLLBTN:
						int count = GetComponentLength();
						for (int j = 0; j < count; j++) {
							TouchComponent c = GetComponent(j);
							if (c.id != ID_DLGSEL && c.id != ID_DLGCMD) {
								continue;
							}
							int page = value & 0xffff;
							if (page == 0 && CheckHitRect(tx, ty, ts - tx, tt - ty, c.x, c.y, c.width, c.height)) {
								ty = c.y + c.height;
							}
							if (page == 1 && CheckHitRect(tx, ty, ts - tx, tt - ty, c.x, c.y, c.width, c.height)) {
								tt = c.y;
							}
						}
						break;
					case ID_VSCROLLBAR: case ID_VSCROLLBAR2: case ID_VSCROLLBAR3:
						// On the first touch, bit 8 is added (creating the option if needed).
						// Otherwise the bar's hit area grows 20 units up and down.
						if (CheckFirstTouch(id, value)) {
							if (opt == null) {
								opt = new TouchOption();
							}
							opt.flag |= 8;
						} else {
							ty -= ID_PLUS;
							tt += ID_PLUS;
						}
						break;
					case ID_TRACKBAR:
					    // On the first touch, the track bar captures the whole game area so the
					    // drag can leave the bar.
					    if (CheckFirstTouch(id, value)) {
					        opt.flag |= 8;
							tx = 0;
							ty = 0;
							ts = GetGameWidth();
							tt = GetGameHeight();
					    }
					    break;
					case ID_SLIST:
						if (addScrollMargin_) {
							ts += 120;
						}
						break;
				}
				
				// Ids whose screen flag is 1 are clipped to the visible area in the active scale,
				// unless option bit 32 is set.
				if (TOUCHPARAMS[id][TPARAM_SCREEN] == 1) {
					if (opt == null || (opt.flag & 32) == 0) {
						float scale = g == null ? GetScaleRatio() : g.GetScale();
						int sw = (int)(GetWidth() * 100 / scale  + 0.01);
						int sh = (int)(GetHeight() * 100 / scale + 0.01);
						if (tx < 0) {
							tx = 0;
						}
						if (ty < 0) {
							ty = 0;
						}
						if (ts > sw) {
							ts = sw;
						}
						if (tt > sh) {
							tt = sh;
						}
					}
				}
				x = tx;
				y = ty;
				w = ts - tx;
				h = tt - ty;
				// When g is drawing at a different scale from the surface, the rectangle is scaled
				// about the render origin. For example, g at 150 and the surface at 100 give a
				// factor of 1.5.
				if (g != null && g.GetScale() != GetScaleRatio()) {
					double scale = (double)g.GetScale() / (double)GetScaleRatio();
					x = renderRectX + (int)((x - renderRectX) * scale);
					y = renderRectY + (int)((y - renderRectY) * scale);
					w = (int)(w * scale);
					h = (int)(h * scale);
				}
				
				TouchComponent nc = AddTouchComponent(id, x, y, w, h, value, opt);
				// The paint position is the absolute box before margins, used for effects.
				nc.SetPaint(paintX, paintY);
				
				// Collision masks: a component carries its own id bit when its TOUCHPARAMS
				// collision flag is 1, plus its option's collisionBits. A pair is resolved when
				// either mask names the other's id, both share a priority and the rectangles
				// touch.
				int ownCollision = 0;
				if (TOUCHPARAMS[id][TPARAM_COLLISION] == 1) {
					ownCollision |= 1 << (id & 0x1f);
				}
				if (opt != null) {
					ownCollision |= opt.collisionBits;
				}
				int n = GetComponentLength();
				for (int j = 0; j < n; j++) {
					TouchComponent c = GetComponent(j);
					if (c == nc) {
						continue;
					}
					int otherCollision = 0;
					if (TOUCHPARAMS[c.id][TPARAM_COLLISION] == 1) {
						otherCollision |= 1 << (c.id & 0x1f);
					}
					if (c.option != null) {
						otherCollision |= c.option.collisionBits;
					}
					if ((otherCollision & 1 << nc.id) == 0 &&
						(ownCollision & 1 << c.id) == 0) {
						continue;
					}
					if (nc.GetPriority() != c.GetPriority()) {
						continue;
					}
					
					if (!CheckHitRect(nc.x, nc.y, nc.width, nc.height,
					                  c.x, c.y, c.width, c.height)) {
						continue;
					}
					// rw and rh are the overlap widths. The split runs along the thinner overlap,
					// except when the x extents are equal (split vertically) or the y extents are
					// equal (split horizontally, which wins).
					int rw = nc.width - (c.x - nc.x);
					if (c.x < nc.x) {
						rw = c.width - (nc.x - c.x);
					}
					int rh = nc.height - (c.y - nc.y);
					if (c.y < nc.y) {
						rh = c.height - (nc.y - c.y);
					}
					
					bool align = rw < rh;
					if (nc.x == c.x && nc.width == c.width) {
						align = false;
					}
					if (nc.y == c.y && nc.height == c.height) {
						align = true;
					}
					
					TouchComponent front = nc;
					TouchComponent back  = c;
					// The overlap is halved between the two. For example, nc at x 0 width 100 and
					// c at x 80 width 100 give rw 20: nc keeps width 90, and c moves to x 90 with
					// width 90.
					if (align) {
						if (back.x < front.x) {
							front = c;
							back  = nc;
						}
						front.width -= rw / 2;
						rw -= rw / 2;
						back.x += rw;
						back.width -= rw;
					} else {
						if (back.y < front.y) {
							front = c;
							back  = nc;
						}
						front.height -= rh / 2;
						rh -= rh / 2;
						back.y += rh;
						back.height -= rh;
					}
				}
				return nc;
			} finally {
				if (g != null) {
					g.SetOrigin(renderRectX, renderRectY);
				}
			}
		}

		/// <summary>
		/// Returns false before the surface exists, so callers need no null check.
		/// </summary>
		public static bool CheckMarker(long key) {
			if (instance_ == null) {
				return false;
			}
			return instance_.markComponentKey_ == key;
		}
		
        public static bool CheckMarker(int id, int value) {
			if (instance_ == null) {
				return false;
			}
			return instance_.markComponentKey_ == TouchComponent.GetKey(id, value);
		}
		
		/// <summary>
		/// Resets the key to the -1 "none" value and restarts the frame animation.
		/// </summary>
		public static void ClearMarker() {
			if (instance_ == null) {
				return;
			}
			instance_.markComponentKey_ = -1L;
			instance_.markComponentFrame_ = 0;
		}
		
		/// <summary>
		/// Any key press drops the touch marker.
		/// </summary>
		public override void OnKeyDown(int key) {
			ClearMarker();
		}
		
		/// <summary>
		/// In debug builds that are not PTW, the first press of the left Windows key (repeat count
		/// 0) requests a capture at scale 50.
		/// </summary>
		public override void OnKeyDown(int keyCode, KeyEvent evt) {
			if (Config.DEBUG && !Config.PTW) {
			    if (evt.GetRepeatCount() == 0) {
			        if (evt.GetKeyCode() == UnityEngine.KeyCode.LeftWindows) {
        				Capture(null, 50);
        			}
			    }
			}
		}

		public override void OnKeyUp(int keyCode, KeyEvent evt) {
			
		}
		
		/// <summary>
		/// Splits a packed value: the upper half is the type and Split(value)[1] is the value
		/// stored under it.
		/// </summary>
		internal void Set(int value, TouchComponent c) {
			Set(GetTouchValueAccessor(), (int)(value & 0xffff0000), BitUtil.Split(value)[1], c);
		}
		
		internal void Set(TouchValueAccessor va, int value, TouchComponent c) {
			Set(va, (int)(value & 0xffff0000), BitUtil.Split(value)[1], c);
		}
		
		internal void Set(int type, int value, TouchComponent c) {
			Set(GetTouchValueAccessor(), type, value, c);
		}
		
		/// <summary>
		/// A zero type skips the main write, but the component's extendValues are still applied,
		/// each packed the same way. For example, an entry of VALUE_QUALITY | 2 writes 2 under
		/// VALUE_QUALITY.
		/// </summary>
		internal void Set(TouchValueAccessor va, int type, int value, TouchComponent c) {
			type = (int)(type & 0xffff0000);
			if (type != 0) {
				va.SetTouchValue(type, value);
			}
			if (c != null && c.option != null && c.option.extendValues != null) {
				int[] values = c.option.extendValues;
				for (int i = 0; i < values.Length; i++) {
					va.SetTouchValue((int)(values[i] & 0xffff0000), BitUtil.Split(values[i])[1]);
				}
			}
		}
		
		internal int Get(int type) {
			return Get(GetTouchValueAccessor(), type);
		}
		
		/// <summary>
		/// Masks off the low half, so a component's packed value reads the value currently stored
		/// for its type.
		/// </summary>
		internal int Get(TouchValueAccessor va, int type) {
			type = (int)(type & 0xffff0000);
			return va.GetTouchValue(type, 0);
		}
		
		internal bool CheckHitRect(int x1, int y1, int w1, int h1,
		             int x2, int y2, int w2, int h2) {
			        // Edges are inclusive, so rectangles that only touch count as hits. For
			        // example, (0,0,10,10) and (10,0,5,5) hit.
			        return x1 <= x2 + w2 && y1 <= y2 + h2 && x1 + w1 >= x2 && y1 + h1 >= y2;
		        }
		
		/// <summary>
		/// Types that do not fit in a short are shifted right 16 first. For example, VALUE_SELECT
		/// 0x20000 becomes 2 before joining with v.
		/// </summary>
		internal int Join(int type, int v) {
			short hi = (short)type;
			if (type < short.MinValue || short.MaxValue < type) {
				hi = (short)(type >> ID_UNMARKER);
			}
			return BitUtil.Join(hi, (short)v);
		}
		
		/// <summary>
		/// Values are read and written on whichever form is currently on top.
		/// </summary>
		internal TouchValueAccessor GetTouchValueAccessor() {
			return formMan_.GetTopForm();
		}
		
		protected override void OnTouchEvent(TouchEvent e) {
			TouchComponent c = e.component;
			// A MyFormBase top form sees every event first; returning false stops this dispatch.
			// ID_NOTES has no case below, so only the top form handles it.
			if (formMan_.GetTopForm() is form.MyFormBase) {
				form.MyFormBase topForm = (form.MyFormBase)formMan_.GetTopForm();
				if (!topForm.OnTouchEvent(e)) {
					return;
				}
			}
			switch (c.id) {
			case ID_TITLEMENU:
				OnTouchTitleMenu(e.type, c.value, e); break;
			case ID_DLGPAGE: case ID_ARROW:
				OnTouchDlgPage(e.type, c.value, e); break;
			case ID_DLGCMD:
				OnTouchDlgCmd(e.type, c.value, e); break;
			case ID_DLGSEL:
				OnTouchDlgSel(e.type, c.value, e); break;
			case ID_KEYCLICK:
				OnTouchKeyClick(e.type, c.value, e); break;
			case ID_KEYPRESS: case ID_ARROWPRESS:
				OnTouchKeyPress(e.type, c.value, e); break;
			case ID_KEYDOWN:
				OnTouchKeyDown(e.type, c.value, e); break;
			case ID_KEYUP:
				OnTouchKeyUp(e.type, c.value, e); break;
			case ID_MAINMENU:
				OnTouchMainMenu(e.type, c.value, e); break;
			case ID_SUBMENU:
				OnTouchSubMenu(e.type, c.value, e); break;
			case ID_LIST:
				OnTouchList(e.type, c.value, e); break;
			case ID_SLIST:
				OnTouchScrollList(e.type, c.value, e); break;
			case ID_VSCROLLBAR: case ID_VSCROLLBAR2: case ID_VSCROLLBAR3:
				OnTouchVScrollBar(e.type, c.value, e); break;
			case ID_VSCROLLBTN:
				OnTouchVScrollButton(e.type, c.value, e); break;
			case ID_UNMARKER:
				OnTouchUnMarker(e.type, c.value, e); break;
			case ID_CAMERA:
				OnTouchCamera(e.type, c.value, e); break;
			case ID_TRACKBAR:
				OnTouchTrackBar(e.type, c.value, e); break;
			case ID_PLUS:
				OnTouchKeyClick(e.type, c.value, e); break;
			case ID_MINUS:
				OnTouchKeyClick(e.type, c.value, e); break;
			case ID_OVER:
				OnTouchOver(e.type, c.value, e); break;
			}
		}
		
		/// <summary>
		/// Type 2 stores the touched entry under VALUE_SELMENU; type 1 sends a select click.
		/// </summary>
		internal void OnTouchTitleMenu(int type, int v, TouchEvent e) {
			switch (type) {
				case 2:
					Set(VALUE_SELMENU, v, e.component);
					break;
				case 1:
				    canvas_.KeyClick(1 << KEYID_SELECT);
					break;
			}
		}
		
		internal void OnTouchDlgPage(int type, int v, TouchEvent e) {
			TouchComponent c = e.component;
			switch (type) {
				// Type 5 clicks the key whose bit index is v and spawns a button effect moving 10
				// units per step, reversed for KEYID_LEFT.
				case 5:
                    canvas_.KeyClick(1 << v);
					TouchEffect te = AddEffect(TouchEffect.ID_BUTTON, c.paintX, c.paintY,
					                           c.paintFrame == 3 ? TEX_LEFT_ARW_L : TEX_RIGHT_ARW_L, c);
					
					te.vx_ = 10;
					if (v == GameView.KEYID_LEFT) {
					    te.vx_ *= -1;
					}
				    break;
			}
		}
		
		/// <summary>
		/// Types 1 and 2 store the value. Type 1 also clicks, using the option's first key when set
		/// and the select bit otherwise.
		/// </summary>
		internal void OnTouchDlgCmd(int type, int v, TouchEvent e) {
			switch (type) {
				case 1:
				case 2:
					Set(v, e.component);
					if (type == 1) {
                        canvas_.KeyClick(GetKey(e.component, 1 << KEYID_SELECT));
					}
					break;
			}
		}
		
		internal void OnTouchDlgSel(int type, int v, TouchEvent e) {
			switch (type) {
				case 1:
				case 2:
					Set(v, e.component);
					if (type == 1) {
				        canvas_.KeyClick(1 << KEYID_SELECT);
					}
					break;
			}
		}
		
		/// <summary>
		/// v 0 is read as KEYID_SELECT, so KEYID_0 cannot be sent through these ids. When
		/// Split(v)[0] is zero, v is a key bit index; otherwise it is a packed value and is stored
		/// instead.
		/// </summary>
		internal void OnTouchKeyClick(int type, int v, TouchEvent e) {
			if (v == 0) {
				v = KEYID_SELECT;
			}
			bool key = (BitUtil.Split(v)[0] == 0);
			switch (type) {
				case 5:
					if (key) {
				        canvas_.KeyClick(1 << v);
					} else {
						Set(v, e.component);
					}
					break;
			}
		}
		
		/// <summary>
		/// Type 0 presses the key or stores the value; types 6 and 10 release a key but store
		/// nothing.
		/// </summary>
		internal void OnTouchKeyPress(int type, int v, TouchEvent e) {
			if (v == 0) {
				v = KEYID_SELECT;
			}
			bool key = (BitUtil.Split(v)[0] == 0);
			switch (type) {
				case 0:
					if (key) {
                        canvas_.KeyDown(1 << v, true);
					} else {
						Set(v, e.component);
					}
					break;
				case 6:
				case 10:
					if (key) {
				        canvas_.KeyUp(1 << v);
					}
					break;
			}
		}

		internal void OnTouchKeyDown(int type, int v, TouchEvent e) {
			if (v == 0) {
				v = KEYID_SELECT;
			}
			bool key = (BitUtil.Split(v)[0] == 0);
			switch (type) {
				case 0:
					if (key) {
				        canvas_.KeyDown(1 << v, true);
					} else {
						Set(v, e.component);
					}
					break;
			}
		}

		/// <summary>
		/// This id acts on type 1 rather than type 0, with the same key-down or store behaviour.
		/// </summary>
		internal void OnTouchKeyUp(int type, int v, TouchEvent e) {
			if (v == 0) {
				v = KEYID_SELECT;
			}
			bool key = (BitUtil.Split(v)[0] == 0);
			switch (type) {
				case 1:
					if (key) {
				        canvas_.KeyDown(1 << v, true);
					} else {
						Set(v, e.component);
					}
					break;
			}
		}
		
		internal void OnTouchMainMenu(int type, int v, TouchEvent e) {
			bririlin.unity.form.FormBase subForm = null;
			// Finds the main menu sub form, the first SUB form whose type is TYPE_MAIN_MENU.
			for (int i = 0; i < formMan_.GetFormsNum(); i++) {
				bririlin.unity.form.FormBase tmpForm = formMan_.GetForm(i);
				if (tmpForm.GetId() == AppData.FORMID_SUB &&
				    ((form.SubForm)tmpForm).type_ == form.SubForm.TYPE_MAIN_MENU) {
					subForm = tmpForm;
					break;
				}
			}
			switch (type) {
				case 1:
				case 2:
					// With no sub menu registered, this behaves like a normal selection. With one
					// open, touching a different main entry pops the top form and stores the new
					// entry in the main menu form.
					if (GetComponentId(ID_SUBMENU) == null) {
						Set(v, e.component);
						if (type == 1) {
                            canvas_.KeyClick(1 << KEYID_SELECT);
						}
					} else if (Get(subForm, v) != (v & 0xffff)) {
					    formMan_.Pop(formMan_.GetTopForm());
						Set(subForm, v, e.component);
					}
					break;
			}
		}

		internal void OnTouchSubMenu(int type, int v, TouchEvent e) {
			switch (type) {
				case 1:
				case 2:
					Set(v, e.component);
					if (type == 1) {
					    canvas_.KeyClick(1 << KEYID_SELECT);
					}
					break;
			}
		}

		internal void OnTouchList(int type, int v, TouchEvent e) {
			TouchComponent c = e.component;
			switch (type) {
				case 1:
				case 2:
					Set(v, e.component);
					if (type == 1) {
						// For components with the ID_UNMARKER flag, the first tap only marks the
						// row, and a second tap on the marked row sends select.
						if (c.Check(ID_UNMARKER) && markComponentKey_ != c.GetKey()) {
						    markComponentKey_ = e.component.GetKey();
						} else {
						    canvas_.KeyClick(1 << KEYID_SELECT);
						}
					}
					break;
			}
		}
		
		internal void OnTouchScrollList(int type, int v, TouchEvent e) {
			TouchComponent c = e.component;
			switch (type) {
				case 1:
				case 2:
					Set(v, e.component);
					if (type == 1) {
						if (c.Check(ID_UNMARKER) && markComponentKey_ != c.GetKey()) {
						    markComponentKey_ = e.component.GetKey();
						} else {
				            canvas_.KeyClick(1 << KEYID_SELECT);
				        }
					}
					break;
			}
		}
		
		/// <summary>
		/// Type 8 is relative (dy added to the current top), and type 9 sets the value absolutely.
		/// The result is clamped to 0..maximum - largeChange; for example, maximum 10, largeChange
		/// 4, top 5 and dy 3 give 6. The cursor in args[2] then moves by the same difference
		/// (doubled for ID_VSCROLLBAR2, which is floored at 0 only). For the other bars it stays
		/// within 0..maximum - 1.
		/// </summary>
		internal void OnTouchVScrollBar(int type, int v, TouchEvent e) {
			TouchComponent c = e.component;
			int[] args = e.component.option.args;
			int maximum = args[0];
			int largeChange = args[1];
			int idScroll = args.Length < 3 ? -1 : args[2];
			int value = int.MaxValue;
			switch (type) {
				case 8:
					value = Get(v) + e.dy;
					break;
				case 9:
					value = e.dy;
					break;
			}
			if (value == int.MaxValue) {
				return;
			}
			
			if (value > maximum - largeChange) {
				value = maximum - largeChange;
			}
			if (value < 0) {
				value = 0;
			}
			if (Get(v) != value) {
				int diff = value - Get(v);
				Set(v, value, e.component);
				if (idScroll != -1) {
					int original = Get(idScroll);
					if (c.id == GameView.ID_VSCROLLBAR2) {
						original += diff * 2;
						if (original < 0) {
							original = 0;
						}
					} else {
						original += diff;
						if (original < 0) {
							original = 0;
						}
						if (original >= maximum) {
							original = maximum - 1;
						}
					}
					Set(idScroll, original, e.component);
				}
			}
		}
		
		/// <summary>
		/// Type 13 steps the cursor in args[2] up (low half 0) or down (low half 1), then moves the
		/// page top to keep the cursor visible. For example, maximum 10, largeChange 4, top 2 and
		/// cursor 5 stepping down give cursor 6, which is at least 2 + 4, so the top becomes 3. The
		/// loop then pulls the top back while the page runs past maximum.
		/// </summary>
		internal void OnTouchVScrollButton(int type, int v, TouchEvent e) {
			TouchOption opt = e.component.option;
			int maximum = opt.args[0];
			int largeChange = opt.args[1];
			int idScroll = opt.args.Length < 3 ? -1 : opt.args[2];
			if (idScroll == -1) {
				return;
			}
			int part = v & 0xffff;
			switch (type) {
				case 13:
					if (part == 0 && Get(idScroll) > 0) {
						Set(idScroll, Get(idScroll) - 1, e.component);
					}
					if (part == 1 && Get(idScroll) < maximum - 1) {
						Set(idScroll, Get(idScroll) + 1, e.component);
					}
					if (Get(idScroll) >= Get(v) + largeChange) {
						Set(v, Get(idScroll) - (largeChange - 1), e.component);
					}
					if (Get(idScroll) < Get(v)) {
						Set(v, Get(idScroll), e.component);
					}
					while (Get(v) > 0 && maximum < Get(v) + largeChange) {
						Set(v, Get(v) - 1, e.component);
					}
					break;
			}
		}

		internal void OnTouchUnMarker(int type, int v, TouchEvent e) {
			TouchEvent mark = null;
			switch (type) {
				// A new type-0 touch restarts the marker animation. The marker survives if any
				// scroll bar or the marked component also received a type-0 event; otherwise it is
				// cleared.
				case 0:
					markComponentFrame_ = 0;
					mark = GetTouchEventId(ID_VSCROLLBAR, 0);
					if (mark != null) {
						break;
					}
					mark = GetTouchEventId(ID_VSCROLLBAR2, 0);
					if (mark != null) {
						break;
					}
					mark = GetTouchEventId(ID_VSCROLLBAR3, 0);
					if (mark != null) {
						break;
					}
					if (markComponentKey_ != -1) {
						mark = GetTouchEventKey(markComponentKey_, 0);
						if (mark != null) {
							break;
						}
					}
					ClearMarker();
					break;
				case 7:
					// Type 7 keeps the marker only while the marked component also got a type-7
					// event.
					if (markComponentKey_ == -1) {
						break;
					}
					mark = GetTouchEventKey(markComponentKey_, 7);
					if (mark == null) {
						ClearMarker();
					}
					break;
				case 1:
					// Type 1 applies the same survival test as type 0, and only while something is
					// marked.
					if (markComponentKey_ == -1) {
						break;
					}
					
					mark = GetTouchEventId(ID_VSCROLLBAR, 1);
					if (mark != null) {
						break;
					}
					mark = GetTouchEventId(ID_VSCROLLBAR2, 1);
					if (mark != null) {
						break;
					}
					mark = GetTouchEventId(ID_VSCROLLBAR3, 1);
					if (mark != null) {
						break;
					}
					
					mark = GetTouchEventKey(markComponentKey_, 1);
					if (mark != null) {
						break;
					}
					ClearMarker();
					break;
			}
		}

		internal void OnTouchCamera(int type, int v, TouchEvent e) {
		}
		
		internal void OnTouchTrackBar(int type, int v, TouchEvent e) {
            switch (type) {
                case 0:
                    break;
                case 9:
                    // e.dx is stored as the new step index directly.
                    Set(v, e.dx, e.component);
                    break;
            }
		}
		
		internal void OnTouchOver(int type, int v, TouchEvent e) {
			switch (type) {
				// Matches event type 13, which is the numeric value of ID_VSCROLLBTN.
				case ID_VSCROLLBTN:
					Set(v, e.component);
					break;
			}
		}
		
		public override void Draw(bririlin.unity.ui.Graphics g) {
			// Forms draw inside the surface rectangle at the surface scale and font; the finally
			// block restores the font, a 100 scale and the render rect even if drawing throws.
			g.SetRenderRect(GetX(), GetY(), GetWidth(), GetHeight());
			g.Scale(GetScaleRatio());
			bririlin.unity.ui.Font orgFont = g.GetFont();
		    try {
			    g.SetFont(font_);
			    formMan_.Draw(g);
    		} finally {
    			g.SetFont(orgFont);
    			g.Scale(100);
    			g.ClearRenderRect();
    		}
		    
		    // Once started, notesFrame_ counts every frame and drives the slide-in offset from
		    // Graph.Easing between -63 and 0.
		    if (notesFrame_ != 0) {
		        notesFrame_++;
		    }
		    bririlin.unity.form.FormBase top = formMan_.GetTopForm();
		    if (top != null && top.GetId() == AppData.FORMID_SUB) {
		        form.SubForm sf = ((form.SubForm)top);
		        int drawFrame = 4;
				object[] n = sf.GetNotes();
				// spent counts 50 ms ticks since notesEffect_; after the notes disappear, the tab
				// stays visible for 4 ticks.
				long spent = (JSystem.CurrentTimeMillis() - this.notesEffect_) / 50;
				if (n != null || spent < drawFrame) {
					g.ClipRect(GetX(), GetY(), GetWidth(), GetHeight(), true);
					if (notesFrame_ == 0) {
						notesFrame_ = 1;
					}
					int dx = Graph.Easing(-63, 0, 5, notesFrame_, 80);
					float scale = GetScaleRatio() / 100f;
					int[] tex = TEXTURES[TEX_NOTES];
					int x = tex[T_X] + dx;
					int y = tex[T_Y] + GameView.ID_NOTES;
					if (n != null) {
						g.DrawScaledImage(images_[tex[T_IMG]], GetX() + x * scale, GetY() + y * scale, tex[T_W] * scale, tex[T_H] * scale, tex[T_U], tex[T_V], tex[T_W], tex[T_H]);
						// The notes tab is registered directly, with 5 units of padding on each
						// side, bypassing `_addTouch`'s margins and collision handling.
						this.AddTouchComponent(GameView.ID_NOTES, x - 5, y - 5, tex[T_W] + ID_LIST, tex[T_H] + ID_LIST, 0, TouchOption.Create(4));
					} else {
						// The fade-out copy grows as it fades. For example, spent 2 gives alpha
						// 100 and 7 extra units on each axis.
						int alpha = 180 - (int)(40 * spent);
						if (alpha > 0) {
							float ma = 3 + 2 * spent;
							float mb = 3 + 2 * spent;
							g.SetRenderMode(1, alpha, 255 - alpha);
							g.DrawScaledImage(images_[tex[T_IMG]], GetX() + (x - ma / 2) * scale, GetY() + (y - mb / 2) * scale, (tex[T_W] + ma) * scale, (tex[T_H] + mb) * scale, tex[T_U], tex[T_V], tex[T_W], tex[T_H]);
							g.SetRenderMode(0, 255, 0);
						}
					}
					g.PopClip();
				}
		    }
			
			// A debug crosshair at the last touch position, converted from game units to pixels.
			if (GamePad.GetInstance().visibleTouchRange_) {
				g.SetColor(255, 0, 0);
				g.DrawLine(GetX(), GetY() + lastTouchY * GetScaleRatio() / 100f, GetX() + GetWidth(), GetY() + lastTouchY * GetScaleRatio() / 100f, 1f);
				g.DrawLine(GetX() + lastTouchX * GetScaleRatio() / 100f, GetY(), GetX() + lastTouchX * GetScaleRatio() / 100f, GetY() + GetHeight(), 1f);
			}
		    { // FPS
		        // The FPS overlay also prints the font ascent, line height and size.
		        if (Config.SHOW_FPS) {
    				g.SetColor(0, 0, 0);
    				g.SetRenderMode(1, 128, 128);
    				g.FillRect(GetX(), GetY(), 14, 14);
    				g.SetRenderMode();
    				g.SetColor(255, 255, 255);
    				g.DrawString("" + formMan_.GetFps(), GetX() + 1, GetY() + 1);
    				Font f = g.GetFont();
    				g.SetColor(255, 255, 255);
    				g.DrawString("" + f.GetFont().ascent + "," + f.GetFont().lineHeight + "," + f.GetFont().fontSize,
    				             GetX() + 1, GetY() + 60);
		        }
			}
		}
		
		/// <summary>
		/// Draws at three quarters of the design size; for example, TEX_PLUS's 22x21 becomes
		/// 16.5x15.75.
		/// </summary>
		private void DrawImage(Graphics g, float x, float y, int imgId) {
			int[] tex = TEXTURES[imgId];
			float scale = 0.75f;
			DrawScaledImage(g, x, y, tex[T_W] * scale, tex[T_H] * scale, imgId);
		}
		
		private void DrawScaledImage(Graphics g, float x, float y, float w, float h, int imgId) {
			int[] tex = TEXTURES[imgId];
			Image image = images_[tex[T_IMG]];
			// mag adapts the design-pixel source rectangle to the loaded file. For example, a
			// 256-wide file against a design width of 128 doubles u, v, w and h, rounded to the
			// nearest pixel.
			float mag = (float)image.GetWidth() / IMAGE_WIDTH[tex[T_IMG]];
			float scale = 0.75f;
			g.DrawScaledImage(image, x + tex[T_X] * scale, y + tex[T_Y] * scale,
                              w, h, (int)(tex[T_U] * mag + 0.5), (int)(tex[T_V] * mag + 0.5),
						      (int)(tex[T_W] * mag + 0.5), (int)(tex[T_H] * mag + 0.5));
		}

		/// <summary>
		/// One shared result array; callers must read it before the next DrawVerticalScroll call.
		/// </summary>
		private int[] drawVerticalScroll_tmp = new int[2];
		/// <summary>
		/// maximum is the last index (callers pass count - 1). The thumb starts at y + value * h /
		/// (maximum + 1) and is largeChange * h / (maximum + 1) tall. For example, h 100, maximum
		/// 9, largeChange 4 and value 6 give a thumb at y + 60, 40 high. Returns null when the
		/// thumb has no height; otherwise it returns {py, pw}.
		/// </summary>
		public int[] DrawVerticalScroll(Graphics g, int x, int y, int w, int h,
		                                 int value, int maximum, int largeChange, bool touch, int type) {
			if (maximum < largeChange - 1) {
				maximum = largeChange - 1;
			}
			// Style 0 is the dark thin track; style 1 fills a light background first. Both draw a
			// centre line and end caps.
			if (type == 0) {
				x--;
				w += 2;
			}
			if (type == 0) {
				g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
				g.FillRect(x + w / 2, y, 1, h - 2);
				g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
				g.FillRect(x, y, w, 1);
				g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
				g.FillRect(x, y - 1 + h - 2, w, 1);
			} else {
				g.SetColor(Graphics.GetColorOfRGB(168, 95, 80));
				g.FillRect(x, y-1, w + 2, h + 2);
				
				g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
				g.FillRect(x + w / 2, y, 1, h - 2);
				g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
				g.FillRect(x, y, w, 1);
				g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
				g.FillRect(x, y - 1 + h - 2, w, 1);
			}
			
			if (maximum < 0) {
				maximum = 0;
			}
			int py = y + value * h / (maximum + 1);
			int pw = largeChange * h / (maximum + 1);
			if (py + pw > y + h) {
				pw = h - py;
			}
			if (pw <= 0) {
				return null;
			}
			
			int c2a;
			int tmp;
			if (type == 0) {
				tmp = touch ? Graphics.GetColorOfRGB(240, 130, 0) : Graphics.GetColorOfRGB(72, 33, 35);
				c2a = tmp;
			} else if (type == 1) {
    			if (touch) {
    				c2a = Graphics.GetColorOfRGB(240, 130, 0);
    				tmp = Graphics.GetColorOfRGB(240, 130, 0);
    			} else {
    				c2a = Graphics.GetColorOfRGB(243, 210, 114);
    				tmp = Graphics.GetColorOfRGB(202, 150, 66);
    			}
			} else {
                tmp = 0;
                c2a = 0;
            }
			g.SetColor(c2a);
			g.FillRect(x + 0, py, w, pw);
			g.SetColor(tmp);
			g.FillRect(x + 0    , py        , 1, 1);
			g.FillRect(x + w - 1, py        , 1, 1);
			g.FillRect(x + 0    , py + pw - 1, 1, 1);
			g.FillRect(x + w - 1, py + pw - 1, 1, 1);
			drawVerticalScroll_tmp[0] = py;
			drawVerticalScroll_tmp[1] = pw;
			return drawVerticalScroll_tmp;
		}
		
		public TouchEffect AddEffect(int id, int x, int y, int imgId, TouchComponent c) {
			// imgId -1 makes an effect with no image. Otherwise the effect gets the image plus its
			// destination size and its source rectangle in file pixels.
			if (imgId == -1) {
				return effMan_.AddEffect(this, id, x, y, c, null);
			}
			int[]    tex = TEXTURES[imgId];
			Image   img = images_[tex[T_IMG]];
			float mag = (float)img.GetWidth() / IMAGE_WIDTH[tex[T_IMG]];
			float scale = 0.75f;
			object[] values = {
				images_[tex[T_IMG]],
				new float[]{
					tex[T_W] * scale, tex[T_H] * scale,
					tex[T_U] * mag  , tex[T_V] * mag,
					tex[T_W] * mag  , tex[T_H] * mag,
				}
			};
			TouchEffect te = effMan_.AddEffect(this, id, x + tex[T_X] * scale, y + tex[T_Y] * scale, c, values);
			return te;
		}
		
		public void Capture() {
			Capture(null, 100);
		}
		
		public void Capture(int scale) {
			Capture(null, scale);
		}
		
		/// <summary>
		/// Only records the request; further calls are ignored while capture_ is still set.
		/// </summary>
		public void Capture(string file, int scale) {
            if (capture_) {
                return;
            }
            capture_ = true;
            captureFile_ = file;
            captureScale_ = scale;
		}

		public override void RotateClear() {
			ClearMarker();
		}

		/// <summary>
		/// Appends the current graphics scale times 100 as the last element, so each entry reads
		/// {kind, x, y, w, h, scale}.
		/// </summary>
		private void AddDelayPaintBuffer(Graphics g, int[] paint) {
			int[] buf = new int[paint.Length + 1];
			JSystem.Arraycopy(paint, 0, buf, 0, paint.Length);
			buf[buf.Length-1] = (int)(g.GetScale() * 100);
			delayPaintBuffer_.Add(buf);
		}
		
		/// <summary>
		/// The option's first key overrides the default key mask.
		/// </summary>
		int GetKey(TouchComponent c, int defaultKey) {
			if (c.option != null && c.option.keys != null && c.option.keys.Length > 0) {
				return c.option.keys[0];
			}
			return defaultKey;
		}

		private bool capture_;
		private string captureFile_;
		private int captureScale_;
		
		private string toastText_;
		
		/// <summary>
		/// Set by each scroll bar registration from option flag 512 and read by later ID_SLIST
		/// registrations.
		/// </summary>
		private bool addScrollMargin_;
		
		/// <summary>
		/// A value of 0 means the notes tab animation has not started.
		/// </summary>
		private int notesFrame_;
		/// <summary>
		/// A millisecond timestamp compared with JSystem.CurrentTimeMillis in Draw to time the
		/// fade-out.
		/// </summary>
		public long notesEffect_;
		
		/// <summary>
		/// Frame counter driving the pulse and blink effects in `_addTouch`; it advances once per
		/// EndTouchRegist.
		/// </summary>
		private int loopFrame_;

        /// <summary>
        /// Marker paints queued during registration and drained in EndTouchRegist.
        /// </summary>
        internal Vector<int[]> delayPaintBuffer_ = new Vector<int[]>();

		// GameのMAIN キャンバス
		internal static GameView instance_;
		internal bririlin.unity.ui.IApplication app_;
		internal bririlin.unity.ui.Canvas canvas_;
		
		internal TouchEffectManager effMan_;
		internal form.FormManager formMan_;
		
		
		internal static Image[] images_;
		internal Image render_;

		internal Graphics g_;
		internal bririlin.unity.ui.Font font_;

		
		/// <summary>
		/// Key of the marked component, or -1 when none is marked.
		/// </summary>
		private long markComponentKey_;
		/// <summary>
		/// Marker animation counter, reset by ClearMarker and by each new unmarker touch.
		/// </summary>
		private int markComponentFrame_;
	}
}
