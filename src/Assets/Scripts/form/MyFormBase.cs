/*
 * Gives every form cached access to the app, save data, canvas, form manager, view and pad, which
 * Init fills in and subclasses use after calling base.Init(). Update and Draw advance wrapping
 * tick counters, and Push and Pop wrap the form manager so a form can open a dialog and hand back
 * an integer result. Get/SetTouchValue read and apply touch-panel settings such as quality, speed,
 * volumes, currency and orientation; the setting type sits in the upper 16 bits of the value built
 * by Tv. DrawWindow lays out a centred window on a 240-wide layout and returns its frame and inner
 * box through one reused array. The string helpers format numbers, money and units for the current
 * language and currency setting.
 */
using System;
using data;
using java.lang;
using java.util;
using bririlin.common;
using bririlin.common.cfg;
using bririlin.unity;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using surface;

namespace form
{
	public class MyFormBase : FormBase
	{
		internal IApplication app_;

		internal AppData apdat_;

		internal Canvas canvas_;

		internal FormManager formMan_;

		internal GameView view_;

		internal GamePad pad_;

		/// <summary>
		/// Tick counters advanced by Update and Draw; they wrap to 0 instead of overflowing (see
		/// Update).
		/// </summary>
		internal int update_;

		internal int draw_;

		internal SubForm dialog_;

		/// <summary>
		/// Result handed back through Pop(int); Init sets it to -1, so a form that pops without a
		/// result reports -1.
		/// </summary>
		internal int result_;

		/// <summary>
		/// Bobbing counter for DrawWindow's page arrows; it advances only while this form is the
		/// top form.
		/// </summary>
		internal int arwFrame_;

		/// <summary>
		/// WNDRET_* values index the array DrawWindow returns, and WNDRET_BOX_END is that array's
		/// length.
		/// </summary>
		internal static int WNDRET_TOP = 0;

		/// <summary>
		/// DrawWindow allocates this once and overwrites it on every call, so callers must copy out
		/// any values they need across calls.
		/// </summary>
		private int[] drawWindow_tmp;

		internal static int TITLE_HEIGHT = 16;

		/// <summary>
		/// WNDFLAG_* bits are combined into DrawWindow's flag argument and tested with
		/// BitUtil.Check.
		/// </summary>
		internal static int WNDFLAG_LEFT_ARW = 1;

		internal static int WNDFLAG_RIGHT_ARW = 2;

		internal static int WNDFLAG_BOX = 4;

		internal static int WNDRET_RIGHT = 1;

		internal static int WNDRET_BOTTOM = 2;

		internal static int WNDRET_LEFT = 3;

		internal static int WNDRET_WIDTH = 4;

		internal static int WNDRET_HEIGHT = 5;

		internal static int WNDRET_BOX_TOP = 6;

		internal static int WNDRET_BOX_RIGHT = 7;

		internal static int WNDRET_BOX_BOTTOM = 8;

		internal static int WNDRET_BOX_LEFT = 9;

		internal static int WNDRET_BOX_WIDTH = 10;

		internal static int WNDRET_BOX_HEIGHT = 11;

		internal static int WNDRET_BOX_END = 12;

		internal static readonly int WNDFLAG_NONE_ARW = 8;

		internal static int PAD_LEFT = Canvas.KEY_LEFT;

		internal static int PAD_UP = Canvas.KEY_UP;

		internal static int PAD_RIGHT = Canvas.KEY_RIGHT;

		internal static int PAD_DOWN = Canvas.KEY_DOWN;

		internal static int PAD_ENTER = Canvas.KEY_OK;

		internal MyFormBase(int id) : base(id)
		{
		}

		public override bool Init()
		{
			// These singletons are re-read on every Init, so a subclass must call base.Init()
			// before it uses any of them.
			app_ = IApplication.GetCurrentApp();
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			formMan_ = FormManager.GetInstance();
			view_ = SurfaceManager.view_;
			pad_ = SurfaceManager.gpad_;
			result_ = -1;
			canvas_.DecideKeyState();
			// Init and Finish both drop the touch effects attached to the shared view, so effects
			// from the previous form are not carried into this one.
			TouchEffectManager.GetInstance().RemoveSurface(view_);
			return true;
		}

		public override bool Update()
		{
			// At int.MaxValue - 1, adding 1 gives int.MaxValue and the modulo turns it into 0, so
			// the counter wraps without overflowing.
			update_ = (update_ + 1) % int.MaxValue;
			return true;
		}

		public override void Draw(Graphics g)
		{
			draw_ = (draw_ + 1) % int.MaxValue;
		}

		public override bool Resume()
		{
			return true;
		}

		public override bool Finish()
		{
			TouchEffectManager.GetInstance().RemoveSurface(view_);
			return true;
		}

		/// <summary>
		/// Formats the absolute value, adds a comma before every third digit from the right when cs
		/// is set, then restores the sign; -1234567 gives "-1,234,567" with cs and "-1234567"
		/// without.
		/// </summary>
		public static string Unit(long value, bool cs)
		{
			bool negative = value < 0L;
			string text = JString.ValueOf(JMath.Abs(value));
			if (cs)
			{
				string digits = text;
				text = string.Empty;
				int count = 0;
				for (int pos = StringEx.Length(digits) - 1; pos >= 0; pos--)
				{
					// count is the number of digits already placed to the right, so commas go in
					// after 3, 6, 9 and so on.
					if (count > 0 && count % 3 == 0)
					{
						text = string.Concat((object)',', (object)text);
					}
					text = string.Concat((object)StringEx.CharAt(digits, pos), (object)text);
					count++;
				}
			}
			if (negative)
			{
				text = "-" + text;
			}
			return text;
		}

		internal static string Comma(long value)
		{
			return Unit(value, true);
		}

		internal string Format(string str, int len)
		{
			return bririlin.unity.util.StringUtil.FormatString(str, len);
		}

		internal string Format(string str, int len, char padding)
		{
			return bririlin.unity.util.StringUtil.FormatString(str, len, padding);
		}

		internal string Format(int v, int len)
		{
			return bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(v), len);
		}

		internal string Format(int v, int len, char padding)
		{
			return bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(v), len, padding);
		}

		internal string Format(long v, int len)
		{
			return bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(v), len);
		}

		internal string Format(long v, int len, char padding)
		{
			return bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(v), len, padding);
		}

		public static string Replace(string text, string arg)
		{
			return bririlin.unity.util.StringUtil.Replace(text, arg);
		}

		public string Replace(string text, string oldStr, string newStr)
		{
			return bririlin.unity.util.StringUtil.Replace(text, oldStr, newStr);
		}

		internal bool Active()
		{
			FormManager instance = FormManager.GetInstance();
			// A form counts as active only when it is the manager's top form and the app has
			// focus.
			return this == instance.GetTopForm() && app_.Focus();
		}

		/// <summary>
		/// Unlike the overloads that take commands, this one leaves dialog_ unchanged.
		/// </summary>
		internal bool Push(string text)
		{
			return Push(SubForm.MakeDialog(text));
		}

		internal bool Push(string text, string cmds)
		{
			dialog_ = SubForm.MakeDialog(text, cmds);
			return Push(dialog_);
		}

		internal bool Push(string text, string cmds, int defaultSelect)
		{
			dialog_ = SubForm.MakeDialog(text, cmds, defaultSelect);
			return Push(dialog_);
		}

		internal bool Push(FormBase form)
		{
			return formMan_.Push(this, form);
		}

		internal bool Pop()
		{
			return formMan_.Pop(this);
		}

		internal void SetSoftLabel(string left, string right, string label3)
		{
			SetSoftLabel(left, right, label3, null);
		}

		/// <summary>
		/// The result is stored first so it is already in place when the form manager pops this
		/// form.
		/// </summary>
		internal bool Pop(int result)
		{
			result_ = result;
			return Pop();
		}

		internal bool Check(int flag, int bit)
		{
			return (flag & bit) != 0;
		}

		internal static bool Jp()
		{
			return Language.Japanese();
		}

		internal static bool En()
		{
			return Language.English();
		}

		/// <summary>
		/// The mask -65536 (0xFFFF0000) removes the low 16 bits that Tv packs in, leaving only the
		/// type for the switch; index is not read.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			type &= -65536;
			switch (type)
			{
			case GameView.VALUE_KEY:
				return 0;
			case GameView.VALUE_QUALITY:
				return apdat_.save_.ints[AppData.SAVEI_QUALITY];
			case GameView.VALUE_GAMESPEED:
				return apdat_.save_.ints[AppData.SAVEI_GAME_SPEED];
			case GameView.VALUE_BGM_VOLUME:
				return apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL];
			case GameView.VALUE_SE_VOLUME:
				return apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL];
			case GameView.VALUE_CURRENCY:
				return apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENCY];
			case GameView.VALUE_ORIENTATION:
				return apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION];
			default:
				// An unknown type throws only when Config.PRINT is set; otherwise it reads as 0.
				if (Config.PRINT)
				{
					throw new ArgumentException("getTouchValue() : not found value type (" + type + ")");
				}
				return 0;
			}
		}

		public override void SetTouchValue(int type, int value)
		{
			SoundPlayer instance = SoundPlayer.GetInstance();
			type &= -65536;
			switch (type)
			{
			case GameView.VALUE_KEY:
				// value is a key bit index that 1 << value turns into a key mask; for example, 2
				// becomes 4.
				canvas_.KeyClick(1 << value);
				break;
			case GameView.VALUE_QUALITY:
				apdat_.save_.ints[AppData.SAVEI_QUALITY] = value;
				// Quality 1 turns on linear filtering; the game form's offscreen is then reset and
				// all forms are redrawn so the change shows at once.
				canvas_.SetLinearFilterEnable(value == 1);
				apdat_.frmGame_.ResetOffscreen();
				formMan_.DrawAllForms();
				break;
			case GameView.VALUE_GAMESPEED:
				apdat_.save_.ints[AppData.SAVEI_GAME_SPEED] = value;
				break;
			case GameView.VALUE_BGM_VOLUME:
				// An unchanged level exits early, so the mixer is not touched again and, for SE,
				// no sample plays.
				if (apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] == value)
				{
					break;
				}
				apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] = value;
				// The level is multiplied by 51, so level 5 gives 255 and level 0 gives 0, which
				// also mutes the channel; channel 0 takes the BGM level and channel 1 the SE
				// level.
				instance.SetVolume(0, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] * 51);
				instance.SetMute(0, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] == 0);
				instance.ReflectVolumeAndMute();
				break;
			case GameView.VALUE_SE_VOLUME:
				if (apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] == value)
				{
					break;
				}
				apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] = value;
				instance.SetVolume(1, apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] * 51);
				instance.SetMute(1, apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] == 0);
				instance.ReflectVolumeAndMute();
				// Plays one sample so the new SE level can be heard.
				instance.Play(apdat_.resSound_.sound[AppData.RESSOUND_SND_NYUUKIN]);
				break;
			case GameView.VALUE_CURRENCY:
				apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENCY] = value;
				// Sets the game form's offYear_, offMonth_, offHour_, offMoney_ and offSeason_ to
				// -1, then redraws every form with the new currency setting.
				apdat_.frmGame_.offYear_ = -1;
				apdat_.frmGame_.offMonth_ = -1;
				apdat_.frmGame_.offHour_ = -1;
				apdat_.frmGame_.offMoney_ = -1L;
				apdat_.frmGame_.offSeason_ = -1;
				formMan_.DrawAllForms();
				break;
			case GameView.VALUE_ORIENTATION:
				apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] = value;
				// -1 is passed straight to the app; any other stored value reapplies the app's
				// current orientation instead of the stored number.
				if (value == -1)
				{
					app_.SetOrientation(-1);
				}
				else
				{
					app_.SetOrientation(app_.GetOrientation());
				}
				formMan_.DrawAllForms();
				// The rotation check runs only when the canvas has a surface manager.
				if (canvas_.GetSurfaceManager() != null)
				{
					canvas_.GetSurfaceManager().CheckScreenRotation(true);
				}
				break;
			default:
				if (Config.PRINT)
				{
					throw new ArgumentException("setTouchValue() : not found value type (" + type + ")");
				}
				break;
			}
		}

		public virtual bool OnTouchEvent(TouchEvent e)
		{
			return true;
		}

		/// <summary>
		/// Packs a touch value with the type in the upper bits and the value cut to 16 bits, so -1
		/// becomes 0xFFFF; Get/SetTouchValue mask those low bits off the type again.
		/// </summary>
		public int Tv(int type, int value)
		{
			return type | (short)value & 0xFFFF;
		}

		/// <summary>
		/// barArwSpace -1 places the arrows from the window width, and page 0 with pageMax -1 means
		/// no page counter.
		/// </summary>
		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int flag)
		{
			return DrawWindow(g, width, height, title, sideSpace, topSpace, bottomSpace, -1, flag, 0, -1);
		}

		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int flag, int page, int pageMax)
		{
			return DrawWindow(g, width, height, title, sideSpace, topSpace, bottomSpace, -1, flag, page, pageMax);
		}

		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int barArwSpace, int flag)
		{
			return DrawWindow(g, width, height, title, sideSpace, topSpace, bottomSpace, barArwSpace, flag, 0, -1);
		}

		/// <summary>
		/// All overloads end here; the window is centred at x 120 of a 240-wide layout.
		/// </summary>
		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int barArwSpace, int flag, int page, int pageMax)
		{
			if (drawWindow_tmp == null)
			{
				drawWindow_tmp = new int[WNDRET_BOX_END];
			}
			// With page 0 and pageMax 3 the title gets " 1/3" appended; when the language is not
			// Japanese the arrows also move 10 further out.
			if (pageMax >= 1)
			{
				string str = title;
				title = str + " " + (page + 1) + "/" + pageMax;
				if (!Jp())
				{
					barArwSpace += 10;
				}
			}
			// With more than one page, both arrows are shown whatever flag says.
			if (pageMax > 1)
			{
				flag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;
			}
			int num = 0;
			// num shifts the window up if its bottom would pass the game height; for example,
			// origin y 30 and height 200 give 30 + 200 + 16 + 6 = 252, so with a game height of
			// 240 num is -12.
			int num2 = g.GetOriginY() + height + TITLE_HEIGHT + 6;
			if (num2 > view_.GetGameHeight())
			{
				num = view_.GetGameHeight() - num2;
			}
			apdat_.DrawWindow(g, width, height, num, title);
			// Arrows become touch targets only for the top form, so forms underneath show no
			// arrows.
			if (apdat_.IsTopForm(this))
			{
				arwFrame_ = (arwFrame_ + 1) % int.MaxValue;
				// frame % 20 / 5 steps through 0 to 3 over 20 frames, which moves the arrows
				// outward and back.
				int num3 = 120 - barArwSpace - 6 - arwFrame_ % 20 / 5;
				int num4 = 120 + barArwSpace + 3 + arwFrame_ % 20 / 5;
				// barArwSpace -1 overrides the positions just computed: the arrows sit 15 inside
				// the window edges and bob with draw_.
				if (barArwSpace == -1)
				{
					num3 = 120 - width / 2 + 15 - draw_ % 20 / 5;
					num4 = 120 + width / 2 - 15 + draw_ % 20 / 5 - 5;
				}
				if (BitUtil.Check(flag, WNDFLAG_LEFT_ARW))
				{
					GameView.AddTouch(g, 1, num3, 7 + (240 - height) / 2 + num, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, GameView.KEYID_LEFT);
				}
				if (BitUtil.Check(flag, WNDFLAG_RIGHT_ARW))
				{
					GameView.AddTouch(g, 1, num4, 7 + (240 - height) / 2 + num, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, GameView.KEYID_RIGHT);
				}
			}
			// For example, width 200, height 170 and num 0 give left 20, right 220, top 51 (below
			// the title) and bottom 205; WIDTH and HEIGHT count both edges, giving 201 and 155.
			drawWindow_tmp[WNDRET_TOP] = 120 - height / 2 + TITLE_HEIGHT + num;
			drawWindow_tmp[WNDRET_LEFT] = 120 - width / 2;
			drawWindow_tmp[WNDRET_RIGHT] = drawWindow_tmp[WNDRET_LEFT] + width;
			drawWindow_tmp[WNDRET_BOTTOM] = drawWindow_tmp[WNDRET_TOP] + height - TITLE_HEIGHT;
			drawWindow_tmp[WNDRET_WIDTH] = drawWindow_tmp[WNDRET_RIGHT] - drawWindow_tmp[WNDRET_LEFT] + 1;
			drawWindow_tmp[WNDRET_HEIGHT] = drawWindow_tmp[WNDRET_BOTTOM] - drawWindow_tmp[WNDRET_TOP] + 1;
			// The box is the frame inset by the given spaces; with sideSpace 8 the example box
			// runs from x 28 to 212.
			drawWindow_tmp[WNDRET_BOX_LEFT] = drawWindow_tmp[WNDRET_LEFT] + sideSpace;
			drawWindow_tmp[WNDRET_BOX_RIGHT] = drawWindow_tmp[WNDRET_RIGHT] - sideSpace;
			drawWindow_tmp[WNDRET_BOX_TOP] = drawWindow_tmp[WNDRET_TOP] + topSpace;
			drawWindow_tmp[WNDRET_BOX_BOTTOM] = drawWindow_tmp[WNDRET_BOTTOM] - bottomSpace;
			drawWindow_tmp[WNDRET_BOX_WIDTH] = drawWindow_tmp[WNDRET_BOX_RIGHT] - drawWindow_tmp[WNDRET_BOX_LEFT] + 1;
			drawWindow_tmp[WNDRET_BOX_HEIGHT] = drawWindow_tmp[WNDRET_BOX_BOTTOM] - drawWindow_tmp[WNDRET_BOX_TOP] + 1;
			// The box coordinates are always returned, but the box itself is drawn only when
			// WNDFLAG_BOX is set.
			if (BitUtil.Check(flag, WNDFLAG_BOX))
			{
				apdat_.DrawBox(g, drawWindow_tmp[WNDRET_BOX_LEFT], drawWindow_tmp[WNDRET_BOX_TOP], drawWindow_tmp[WNDRET_BOX_RIGHT], drawWindow_tmp[WNDRET_BOX_BOTTOM]);
			}
			return drawWindow_tmp;
		}

		public static int GetBoxHeaderY(int boxTop)
		{
			return boxTop - TITLE_HEIGHT;
		}

		public static int GetBoxFooterY(int boxBottom)
		{
			return boxBottom + 4;
		}

		public static string LT(string text)
		{
			return Language.TranslateText(text, true);
		}

		/// <summary>
		/// Translates the text, then passes it and arg to StringUtil.Replace.
		/// </summary>
		public static string LT(string text, string arg)
		{
			return Replace(Language.TranslateText(text, true), arg);
		}

		public static string LT(string text, long arg)
		{
			return Replace(Language.TranslateText(text, true), JString.ValueOf(arg));
		}

		public TextFormat LF(string format)
		{
			return TextFormat.Create(format);
		}

		public TextFormat LF(string format, Graphics g, string text, int width)
		{
			// Returns null for Japanese, so callers must allow for a null format.
			if (Language.Japanese())
			{
				return null;
			}
			Font font = g.GetFont(null);
			int num = font.GetHeight();
			string empty = string.Empty;
			if (format != null)
			{
				TextFormat textFormat = LF(format);
				// If the requested format already fits the width, it is used unchanged.
				if (font.StringWidth(textFormat, text) <= width)
				{
					return textFormat;
				}
				// The search starts one below the format's own font size, or at the font height if
				// the format gives no size.
				if (textFormat.GetFont() != -1)
				{
					num = textFormat.GetFont() - 1;
				}
				// Keeps the format's second comma-separated field, so "10,abc,+1" yields "abc",
				// and reuses it in every smaller format tried.
				int num2 = format.IndexOf(',');
				if (num2 != -1)
				{
					num2++;
					int num3 = format.IndexOf(',', num2);
					if (num3 == -1)
					{
						num3 = StringEx.Length(format);
					}
					if (num2 < num3)
					{
						empty = StringEx.SubstringJ(format, num2, num3);
					}
				}
			}
			TextFormat result = null;
			// Tries smaller sizes, each with offset (12 - size + 1) / 2, so size 9 gives
			// "9,abc,+2"; the first one that fits is returned, otherwise the size-2 attempt, or
			// null if the start size was 1 or less.
			while (num > 1)
			{
				result = LF(num + "," + empty + ",+" + (12 - num + 1) / 2);
				if (font.StringWidth(result, text) <= width)
				{
					break;
				}
				num--;
			}
			return result;
		}

		public static string YEN(string text, long value)
		{
			return YEN(text, value, true);
		}

		public static string YEN(long value, string text)
		{
			return YEN(text, value, true);
		}

		public static string YEN(long value)
		{
			return YEN("円", value, true);
		}

		public static string YEN(long value, bool comma)
		{
			return YEN("円", value, comma);
		}

		public static string YEN(long value, string text, bool comma)
		{
			return YEN(text, value, comma);
		}

		public static string YEN(string text, long value, bool comma)
		{
			// flag is currency setting 1; in that mode, amounts are shown in dollars as the value
			// divided by 100.
			bool flag = AppData.GetInstance().sysSave_.ints[AppData.SYSSAVEI_CURRENCY] == 1;
			// Languages other than ja-JP and en-US show plain 円 or \ amounts with the 币 suffix,
			// divided by 100 when flag is set.
			if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US" && (text.Equals("円") || text.Equals("\\")))
			{
				if (flag)
				{
					return ((!comma) ? (string.Empty + value / 100) : Comma(value / 100)) + "币";
				}
				return ((!comma) ? (string.Empty + value) : Comma(value)) + "币";
			}
			// For 万 units with flag set, 123 becomes "$12.3k", with value % 10 giving the tenths;
			// outside Japanese, 123 becomes "¥1,230k"; in Japanese it falls through to "123万円".
			if (text.Equals("万円") || text.Equals("万"))
			{
				if (flag)
				{
					return "$" + ((!comma) ? (string.Empty + value / 10) : Comma(value / 10)) + "." + value % 10 + "k";
				}
				if (!Jp())
				{
					return "¥" + ((!comma) ? (string.Empty + value * 10) : Comma(value * 10)) + "k";
				}
			}
			else if (text.Equals("円"))
			{
				// With flag set, 12345 becomes "$123"; outside Japanese it becomes "¥12,345"; in
				// Japanese it falls through to "12,345円".
				if (flag)
				{
					return "$" + ((!comma) ? (string.Empty + value / 100) : Comma(value / 100));
				}
				if (!Jp())
				{
					return "¥" + ((!comma) ? (string.Empty + value) : Comma(value));
				}
			}
			else if (text.Equals("\\"))
			{
				if (flag)
				{
					return "$" + ((!comma) ? (string.Empty + value / 100) : Comma(value / 100));
				}
				if (!Jp())
				{
					return "¥" + ((!comma) ? (string.Empty + value) : Comma(value));
				}
				// Japanese keeps the backslash as a prefix.
				return "\\" + ((!comma) ? (string.Empty + value) : Comma(value));
			}
			// Any other unit text is appended after the number, which is divided by 100 when flag
			// is set.
			if (flag)
			{
				return ((!comma) ? (string.Empty + value / 100) : Comma(value / 100)) + text;
			}
			return ((!comma) ? (string.Empty + value) : Comma(value)) + text;
		}

		public static string UNI(string text, long value)
		{
			return UNI(text, value, true);
		}

		/// <summary>
		/// In Japanese the unit is appended; otherwise a unit containing 万 multiplies the value by
		/// 10 and adds k (5 gives "50k"), and any other unit is dropped, leaving the bare number.
		/// </summary>
		public static string UNI(string text, long value, bool comma)
		{
			if (Jp())
			{
				return JString.ValueOf((object)((!comma) ? (string.Empty + value) : Comma(value))) + text;
			}
			if (text.Contains("万"))
			{
				return ((!comma) ? (string.Empty + value * 10) : Comma(value * 10)) + "k";
			}
			return JString.ValueOf((object)((!comma) ? (string.Empty + value) : Comma(value)));
		}
	}
}
