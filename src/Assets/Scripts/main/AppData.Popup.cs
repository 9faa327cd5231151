/*
 * Draws the game's scroll bars, bitmap-digit numbers and a stack of timed popup notices, and runs
 * event scripts that can pause or hand control to a form. Popup notices live in popupMessages_ as
 * three-slot arrays: a laid-out text, an int array holding start, id, length, key, wait, animation
 * flag and character in that order, and an optional int argument array. UpdatePopupMessage
 * advances each notice once per call and drops expired ones, while DrawPopupMessage reads the same
 * counters to size and place each notice. ExecuteScript consults popupMessages_ too, buffering
 * some opcodes while any notice is still listed.
 */
using System;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;
using form;
using data;
using game;
using surface;

namespace main
{
public partial class AppData : bririlin.unity.ui.SaveRecorder
{

	/// <summary>
	/// The thumb's position and size are value and largeChange scaled from the 0..maximum range
	/// onto h pixels. For example, h=50, maximum=99, largeChange=20 and value=10 give barY=y+5 and
	/// barHeight=10. Raising maximum to largeChange-1 first makes a thumb for content that fits
	/// fill the whole track, since barHeight then equals largeChange*h/largeChange=h.
	/// </summary>
	public void DrawVerticalScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
	{
		if (maximum < largeChange - 1)
		{
			maximum = largeChange - 1;
		}
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)(x + 1), (float)y, 1f, (float)(h - 2));
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)x, (float)y, (float)w, 1f);
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)x, (float)(y - 1 + h - 2), (float)w, 1f);
		if (maximum < 0)
		{
			maximum = 0;
		}
		int barY = y + value * h / (maximum + 1);
		int barHeight = largeChange * h / (maximum + 1);
		if (barY + barHeight > y + h)
		{
			barHeight = h - barY;
		}
		// A zero or negative thumb size skips drawing the thumb, leaving only the track lines.
		if (barHeight <= 0)
		{
			return;
		}
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)x, (float)barY, (float)w, (float)barHeight);
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)x, (float)barY, 1f, 1f);
		g.FillRect((float)(x + w - 1), (float)barY, 1f, 1f);
		g.FillRect((float)x, (float)(barY + barHeight - 1), 1f, 1f);
		g.FillRect((float)(x + w - 1), (float)(barY + barHeight - 1), 1f, 1f);
	}

	/// <summary>
	/// Uses the same thumb arithmetic as DrawVerticalScroll, but first fills a background slightly
	/// larger than the track. It then fills the thumb in a lighter colour and paints its four
	/// corner pixels in the track colour.
	/// </summary>
	public void DrawVerticalScroll2(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
	{
		if (maximum < largeChange - 1)
		{
			maximum = largeChange - 1;
		}
		g.SetColor(Graphics.GetColorOfRGB(168, 95, 80));
		g.FillRect((float)x, (float)(y - 1), (float)(w + 2), (float)(h + 2));
		g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
		g.FillRect((float)(x + 1), (float)y, 1f, (float)(h - 2));
		g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
		g.FillRect((float)x, (float)y, (float)w, 1f);
		g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
		g.FillRect((float)x, (float)(y - 1 + h - 2), (float)w, 1f);
		if (maximum < 0)
		{
			maximum = 0;
		}
		int barY = y + value * h / (maximum + 1);
		int barHeight = largeChange * h / (maximum + 1);
		if (barY + barHeight > y + h)
		{
			barHeight = h - barY;
		}
		if (barHeight <= 0)
		{
			return;
		}
		g.SetColor(Graphics.GetColorOfRGB(243, 210, 114));
		g.FillRect((float)x, (float)barY, (float)w, (float)barHeight);
		g.SetColor(Graphics.GetColorOfRGB(202, 150, 66));
		g.FillRect((float)x, (float)barY, 1f, 1f);
		g.FillRect((float)(x + w - 1), (float)barY, 1f, 1f);
		g.FillRect((float)x, (float)(barY + barHeight - 1), 1f, 1f);
		g.FillRect((float)(x + w - 1), (float)(barY + barHeight - 1), 1f, 1f);
	}

	/// <summary>
	/// Horizontal twin of DrawVerticalScroll: the same scaling is applied along x and w, so the
	/// thumb's left edge and width come from value and largeChange.
	/// </summary>
	public void DrawHorizontallScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
	{
		if (maximum < largeChange - 1)
		{
			maximum = largeChange - 1;
		}
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)x, (float)(y + 1), (float)(w - 2), 1f);
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)x, (float)y, 1f, (float)h);
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)(x - 1 + w - 2), (float)y, 1f, (float)h);
		if (maximum < 0)
		{
			maximum = 0;
		}
		int barX = x + value * w / (maximum + 1);
		int barWidth = largeChange * w / (maximum + 1);
		if (barX + barWidth > x + w)
		{
			barWidth = w - barX;
		}
		if (barWidth <= 0)
		{
			return;
		}
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)barX, (float)y, (float)barWidth, (float)h);
		g.SetColor(Graphics.GetColorOfRGB(72, 33, 35));
		g.FillRect((float)barX, (float)y, 1f, 1f);
		g.FillRect((float)barX, (float)(y + h - 1), 1f, 1f);
		g.FillRect((float)(barX + barWidth - 1), (float)y, 1f, 1f);
		g.FillRect((float)(barX + barWidth - 1), (float)(y + h - 1), 1f, 1f);
	}

	/// <summary>
	/// Returns a value in 0..n-1 for positive n. The remainder keeps the sign of NextInt(), so Abs
	/// folds negative draws into that range.
	/// </summary>
	public static int Random(int n)
	{
		return java.lang.JMath.Abs(random.NextInt() % n);
	}

	public void ClearPopupMessages()
	{
		popupMessages_.RemoveAllElements();
	}

	/// <summary>
	/// Every shorter overload forwards to the nine-argument form. Defaults are key -1, start -1,
	/// length POPLENGTH, wait 0, animation on, no character and no argument array.
	/// </summary>
	public void AddPopupMessage(int id, string msg)
	{
		AddPopupMessage(id, msg, -1, -1, POPLENGTH, 0, true, -1, (int[])null);
	}

	public void AddPopupMessage(int id, string msg, int wait)
	{
		AddPopupMessage(id, msg, -1, -1, POPLENGTH, wait, true, -1, (int[])null);
	}

	public void AddPopupMessage(int id, string msg, int start, int length)
	{
		AddPopupMessage(id, msg, -1, start, length, 0, true, -1, (int[])null);
	}

	public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait)
	{
		AddPopupMessage(id, msg, key, start, length, wait, true, -1, (int[])null);
	}

	public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait, bool isAnimation)
	{
		AddPopupMessage(id, msg, key, start, length, wait, isAnimation, -1, (int[])null);
	}

	public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait, bool isAnimation, int character)
	{
		AddPopupMessage(id, msg, key, start, length, wait, isAnimation, character, (int[])null);
	}

	/// <summary>
	/// The text is laid out once here so that drawing only positions it. Non-Japanese text gets a
	/// smaller font size. The int array order must match the PMSGINT_ indices that the update and
	/// draw methods read.
	/// </summary>
	public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait, bool isAnimation, int character, int[] arg)
	{
		TextLayout textLayout = new TextLayout();
		textLayout.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
		
		if(!Language.Japanese()) {
			textLayout.SetFontSize(10);
		}
		
		textLayout.SetText(msg);
		textLayout.Flush();
		popupMessages_.AddElement(new object[3]
		{
			textLayout,
			new int[7] { start, id, length, key, wait, isAnimation? 1:0, character },
			arg
		});
	}

	
	/// <summary>
	/// Walks backwards so removing an element does not shift entries that are still to be checked.
	/// It removes every notice with the given key, not just the first.
	/// </summary>
	public void RemovePopupMessages(int key)
	{
		for (int num = popupMessages_.Size() - 1; num >= 0; num--)
		{
			object[] array = (object[])popupMessages_.ElementAt(num);
			int[] array2 = (int[])array[PMSG_INTARY];
			if (array2[PMSGINT_KEY] == key)
			{
				popupMessages_.RemoveElementAt(num);
			}
		}
	}

	public void DrawPopupMessage(Graphics g, int bottom)
	{
		DrawPopupMessage(g, bottom, false);
	}

	/// <summary>
	/// Works in two passes. The first computes each visible notice's height and subtracts them from
	/// bottom, so num ends at the top of the stack. The second walks from the last notice to the
	/// first, drawing each and moving num down by its height, which puts element 0 at the bottom.
	/// Notices still waiting are skipped by both passes.
	/// </summary>
	public void DrawPopupMessage(Graphics g, int bottom, bool fukidashi)
	{
		GameView instance = GameView.GetInstance();
		if (drawPopupMessage_heights.Length < popupMessages_.Size())
		{
			drawPopupMessage_heights = new int[popupMessages_.Size()];
		}
		int[] array = drawPopupMessage_heights;
		int num = bottom;
		for (int i = 0; i < popupMessages_.Size(); i++)
		{
			object[] array2 = (object[])popupMessages_.ElementAt(i);
			int[] array3 = (int[])array2[PMSG_INTARY];
			if (array3[PMSGINT_WAIT] > 0)
			{
				continue;
			}
			int num2 = array3[PMSGINT_START];
			// num3 is the notice's whole life in frames: a slide-in of POPSPEED frames, length
			// frames at full size and a slide-out of POPSPEED frames.
			int num3 = POPSPEED * 2 + array3[PMSGINT_LENGTH];
			int num4 = 19;
			if (i == 0)
			{
				num4 = 21;
			}
			int num5 = num4;
			if (array3[PMSGINT_IS_ANIMATION] == 1)
			{
				// Height grows from 0 at start 0 to full at start POPSPEED. It shrinks over the
				// last POPSPEED frames, reaching num4/POPSPEED at start == num3. The bottom notice
				// is 21 pixels tall, the others 19.
				if (num2 <= POPSPEED)
				{
					num5 = num4 * num2 / POPSPEED;
				}
				else if (num2 >= num3 - POPSPEED + 1)
				{
					num5 = num4 * (num3 - num2 + 1) / POPSPEED;
				}
			}
			array[i] = num5;
			if (num5 <= 0)
			{
				continue;
			}
			
			num -= num5;
		}
		
		// Layout assumes a 240-pixel design width. num9 is the factor that stretches positions
		// given in that design space across the usable width between the side areas.
		int width = ClampMin(instance.GetGameWidth(), 240 + instance.GetSideSoftWidth() * 2);
		
		int num6 = bottom - num + 20;
		g = BeginTempRender(g);
		int num7 = 0;
		if (GamePad.GetInstance().GetMode() == GamePad.MODE_OVERLAP)
		{
			num7 += instance.GetSideSoftWidth();
		}
		int num8 = width - instance.GetSideSoftWidth();
		double num9 = (double)(width - instance.GetSideSoftWidth() * 2) / 240.0;
		int dy = 0;
		if(!Language.Japanese()) {
			dy = 1; 
		}
		
		
		for (int num10 = popupMessages_.Size() - 1; num10 >= 0; num10--)
		{
			object[] array4 = (object[])popupMessages_.ElementAt(num10);
			int[] array5 = (int[])array4[PMSG_INTARY];
			if (array5[PMSGINT_WAIT] > 0)
			{
				continue;
			}
			int num11 = array5[PMSGINT_ID];
			TextLayout textLayout = (TextLayout)array4[PMSG_LAYOUT];
			int num12 = array[num10];
			if (num12 <= 0)
			{
				continue;
			}
			if (!fukidashi)
			{
				// The notice background is built from three slices of a 240-wide source: a
				// 10-pixel left cap, a 40-pixel right cap taken from offset 200, and the 190-pixel
				// middle stretched to fill the rest.
				DrawSebScale(g, num7, num, 10, -1, resCom_.seb[RESCOM_SEB_NOTICE], num11, 0, -1, 10, -1);
				DrawSebScale(g, num8 - 40, num, 40, -1, resCom_.seb[RESCOM_SEB_NOTICE], num11, 200, -1, 40, -1);
				DrawSebScale(g, num7 + 10, num, num8 - num7 - 50, -1, resCom_.seb[RESCOM_SEB_NOTICE], num11, 10, -1, 190, -1);
				if (num11 == POPUP_CHARA)
				{
					Character chara = characters_[array5[PMSGINT_CHARACTER]];
					Font font = g.GetFont(null);
					// The clip keeps the figure drawn by DrawHuman inside the 18-pixel band of
					// this notice row.
					g.ClipRect((float)num7, (float)(num + 2), (float)width, 18f, true);
					DrawHuman(g, num7 + (int)(228.0 * num9), num + 20, RESBODY_POPUP, 0, Human.TYPE_CUSTOMER, chara);
					g.PopClip();
					int[] array6 = (int[])array4[PMSG_ARG];
					int num13 = num7 + 8;
					string text = chara.name_;
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(TextFormat.Create("10"), text, (float)(num13 + 30), (float)(num + 6 + dy), Graphics.POS_HORZ_CENTER);
					// arg[0] is shown as a "+" amount. Its measured width is used to right-align
					// both the amount and its label at the scaled x of 208.
					string text2 = "+" + MyFormBase.YEN("円", (long)array6[0]);
					int num14 = font.StringWidth(text2);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(TextFormat.Create("10"), "所持金", (float)(num7 + (int)(208.0 * num9) - num14 - 3), (float)(num + 6 + dy), Graphics.POS_HORZ_RIGHT);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(TextFormat.Create("10"), text2, (float)(num7 + (int)(208.0 * num9)), (float)(num + 6 + dy), Graphics.POS_HORZ_RIGHT);
					// A nonzero arg[1] adds an icon and a number. The block is centred in the gap
					// between the name area and the amount label, assuming 8 pixels per character
					// plus 28 for the icon.
					if (array6[1] != 0)
					{
						num13 += 60;
						int num15 = num7 + (int)(208.0 * num9) - num14 - 3 - 36 - num13;
						int num16 = num13 + num15 / 2;
						string text3 = ";" + array6[1];
						num13 = num16 - (28 + StringEx.Length(text3) * 8) / 2;
						resCom_.DrawSeb(g, (float)num13, (float)(num + 6 - 1), RESCOM_SEB_POPULARITY);
						DrawNumImage(g, RESCOM_SEB_NUM10, text3, num13 + 25 + 3, num + 7, 0);
					}
				}
				else if (num11 == POPUP_HUMAN)
				{
					Character chara2 = characters_[array5[PMSGINT_CHARACTER]];
					g.ClipRect((float)num7, (float)(num + 2), (float)width, 18f, true);
					DrawHuman(g, num8 - (int)(12.0 * num9), num + 20, RESBODY_POPUP, 0, Human.TYPE_CUSTOMER, chara2);
					g.PopClip();
					textLayout.Draw(g, (float)(num7 + 6), (float)(num + 6 + dy));
				}
				else
				{
					textLayout.Draw(g, (float)(num7 + 6), (float)(num + 6 + dy));
				}
			}
			else if (num11 == POPUP_CHARA)
			{
				// In speech-bubble mode, only character notices draw anything: a marker that
				// appears once the slide-in is over and hides during the slide-out. num19/14%2
				// shifts it up by one pixel every other 14-frame span, making it bob.
				int num17 = array5[PMSGINT_START];
				bool flag = true;
				if (array5[PMSGINT_IS_ANIMATION] == 1)
				{
					int num18 = POPSPEED * 2 + array5[PMSGINT_LENGTH];
					if (num17 <= POPSPEED || num17 >= num18 - POPSPEED + 1)
					{
						flag = false;
					}
				}
				if (flag)
				{
					int num19 = num17 - POPSPEED;
					resCom_.DrawSeb(g, (float)(num8 - (int)(16.0 * num9)), (float)(num + 20 - 15 - num19 / 14 % 2), RESCOM_SEB_UP);
				}
			}
			// The row is advanced even in bubble mode, so markers stay aligned with the rows
			// computed in the first pass.
			num += num12;
		}
		EndTempRender(g, num6);
	}

	public void UpdatePopupMessage()
	{
		for (int num = popupMessages_.Size() - 1; num >= 0; num--)
		{
			object[] array = (object[])popupMessages_.ElementAt(num);
			int[] array2 = (int[])array[PMSG_INTARY];
			// The wait counter is decremented on every call. Because && short-circuits, start only
			// advances once wait has reached zero or below. A notice is removed after start passes
			// its full life of POPSPEED*2+length.
			if (--array2[PMSGINT_WAIT] <= 0 && ++array2[PMSGINT_START] > POPSPEED * 2 + array2[PMSGINT_LENGTH])
			{
				popupMessages_.RemoveElementAt(num);
			}
		}
	}

	/// <summary>
	/// Scans from the newest notice, so with duplicate keys the most recently added match is
	/// returned. Returns null when no notice has the key.
	/// </summary>
	public object[] GetPopupMessage(int key)
	{
		for (int num = popupMessages_.Size() - 1; num >= 0; num--)
		{
			object[] result = (object[])popupMessages_.ElementAt(num);
			int[] array = (int[])result[PMSG_INTARY];
			if (array[PMSGINT_KEY] == key)
			{
				return result;
			}
		}
		return null;
	}

	public void DrawNumImage(Graphics g, int seb, long value, int x, int y)
	{
		DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, 0, 1);
	}

	public void DrawNumImage(Graphics g, int seb, long value, int x, int y, int padding)
	{
		DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, padding, 1);
	}

	public void DrawNumImage(Graphics g, int seb, long value, int x, int y, int padding, int anchor)
	{
		DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, padding, anchor);
	}

	public void DrawNumImage(Graphics g, int seb, string header, long value, string footer, int x, int y)
	{
		DrawNumImage(g, seb, header, value, footer, x, y, 0, 1);
	}

	public void DrawNumImage(Graphics g, int seb, string header, long value, string footer, int x, int y, int padding)
	{
		DrawNumImage(g, seb, header, value, footer, x, y, padding, 1);
	}

	/// <summary>
	/// Draws the optional header, the sign, the digits and the optional footer as frames of one
	/// sprite set. Every character cell is digitWidth+padding apart, and anchor bits move the
	/// origin before drawing.
	/// </summary>
	public void DrawNumImage(Graphics g, int seb, string header, long value, string footer, int x, int y, int padding, int anchor)
	{
		int[] sprite = resCom_.seb[seb].GetSprite(0, 0);
		int digitWidth = sprite[4];
		int digitHeight = sprite[5];
		bool negative = value < 0;
		if (value < 0)
		{
			value *= -1L;
		}
		// Counts digits and builds divisor=10^(digits-1). For 305, rest goes 305→30→3, leaving
		// divisor=100 and digitCount=3. Zero still counts as one digit.
		long digitCount = 1L;
		long divisor = 1L;
		long rest = value;
		while (rest / 10 > 0)
		{
			rest /= 10;
			divisor *= 10;
			digitCount++;
		}
		long totalWidth = digitCount + StringEx.Length(header) + StringEx.Length(footer);
		if (negative)
		{
			totalWidth++;
		}
		// With 3 characters, digitWidth 8 and padding 1, the width is 3*9-1=26, because there is
		// no gap after the last cell. Anchor bit 2 centres horizontally, bit 4 right-aligns, bit
		// 0x20 centres vertically and bit 0x40 bottom-aligns.
		totalWidth = totalWidth * (digitWidth + padding) - padding;
		if ((anchor & 2) != 0)
		{
			x -= (int)totalWidth / 2;
		}
		else if ((anchor & 4) != 0)
		{
			x -= (int)totalWidth;
		}
		if ((anchor & 0x20) != 0)
		{
			y -= digitHeight / 2;
		}
		else if ((anchor & 0x40) != 0)
		{
			y -= digitHeight;
		}
		for (int i = 0; i < StringEx.Length(header); i++)
		{
			char c = StringEx.CharAt(header, i);
			if (c != ' ')
			{
				// Header and footer characters map to frames by subtracting '0'. A space leaves
				// its cell empty but still advances x.
				resCom_.seb[seb].DrawFrame(g, (float)x, (float)y, resCom_.img, (int)(c - 48), -1);
			}
			x += digitWidth + padding;
		}
		if (negative)
		{
			// When the sprite set has more than 45 frames, frame 45 draws the minus sign.
			// Otherwise a text minus with a white offset copy underneath is drawn.
			if (45 < resCom_.seb[seb].GetMaxFrame())
			{
				resCom_.seb[seb].DrawFrame(g, (float)x, (float)y, resCom_.img, 45, -1);
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString("-", (float)(x + 1), (float)(y + 1));
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString("-", (float)x, (float)y);
			}
			x += digitWidth + padding;
		}
		rest = value;
		for (int j = 0; (long)j < digitCount; j++)
		{
			// Takes the leading digit by dividing by divisor, then keeps the remainder and shrinks
			// the divisor. For 305 this draws 3, then 0, then 5.
			resCom_.seb[seb].DrawFrame(g, (float)x, (float)y, resCom_.img, (int)(rest / divisor), -1);
			rest %= divisor;
			divisor /= 10;
			x += digitWidth + padding;
		}
		for (int k = 0; k < StringEx.Length(footer); k++)
		{
			char c2 = StringEx.CharAt(footer, k);
			if (c2 != ' ')
			{
				resCom_.seb[seb].DrawFrame(g, (float)x, (float)y, resCom_.img, (int)(c2 - 48), -1);
			}
			x += digitWidth + padding;
		}
	}

	/// <summary>
	/// An anchor of 17 sets none of the bits 2, 4, 0x20 or 0x40, so text drawn with the default
	/// stays at x and y as given.
	/// </summary>
	public int DrawNumImage(Graphics g, int seb, string value, int x, int y)
	{
		return DrawNumImage(g, seb, value, x, y, 0, 17);
	}

	public int DrawNumImage(Graphics g, int seb, string value, int x, int y, int padding)
	{
		return DrawNumImage(g, seb, value, x, y, padding, 17);
	}

	/// <summary>
	/// Draws each character of the string as a frame and returns the width the text occupies,
	/// including for spaces, which are skipped when drawing.
	/// </summary>
	public int DrawNumImage(Graphics g, int seb, string value, int x, int y, int padding, int anchor)
	{
		int[] sprite = resCom_.seb[seb].GetSprite(0, 0);
		int digitWidth = sprite[4];
		int digitHeight = sprite[5];
		int totalWidth = StringEx.Length(value) * (digitWidth + padding) - padding;
		if ((anchor & 2) != 0)
		{
			x -= totalWidth / 2;
		}
		else if ((anchor & 4) != 0)
		{
			x -= totalWidth;
		}
		if ((anchor & 0x20) != 0)
		{
			y -= digitHeight / 2;
		}
		else if ((anchor & 0x40) != 0)
		{
			y -= digitHeight;
		}
		for (int i = 0; i < StringEx.Length(value); i++)
		{
			char c = StringEx.CharAt(value, i);
			if (c != ' ')
			{
				resCom_.seb[seb].DrawFrame(g, (float)x, (float)y, resCom_.img, (int)(c - 48), -1);
			}
			x += digitWidth + padding;
		}
		return totalWidth;
	}

	/// <summary>
	/// An out-of-range id yields null and is not counted. A null args falls back to the saved name
	/// string. Each run raises eventNum_[id], which CheckAlreadyEvent reads to report whether the
	/// event has run at least once.
	/// </summary>
	public SubForm ExecEvent(int id, string args, int[] argi)
	{
		if (id < 0 || eventData_.Length <= id)
		{
			return null;
		}
		if (args == null)
		{
			args = save_.strs[SAVES_NAME];
		}
		EventData eventData = eventData_[id];
		eventNum_[id] = ClampMax(eventNum_[id] + 1, 2147483647);
		if (Config.PRINT && (eventData.execsScript_ == null || eventData.execsScript_.Length == 0))
		{
			bririlin.unity.util.Log.Info("ID[" + id + "] のイベントは存在しません");
		}
	 
		return ExecuteScript(eventData.execsScript_, true, args, argi, 0);
	}

	public bool CheckAlreadyEvent(int id)
	{
		if (id < 0 || eventData_.Length <= id)
		{
			return false;
		}
		return 0 < eventNum_[id];
	}

	/// <summary>
	/// Runs script rows in order starting at line. Opcode 5 queues a DelayEvent that resumes at the
	/// next row, using array[1] and an optional third value for hour_, and then stops. If a row
	/// returns a form and rows remain, the form carries a DelayEvent resuming at the next row with
	/// zero delay.
	/// </summary>
	public SubForm ExecuteScript(int[][] script, bool popup, string args, int[] argi, int line)
	{
		if (script == null)
		{
			return null;
		}
		SubForm result = null;
		for (int i = line; i < script.Length; i++)
		{
			int[] array = script[i];
			int num = array[0];
			int num2 = num;
			if (num2 == 5)
			{
				DelayEvent conti = new DelayEvent(GetDelayId(script), i + 1, array[1], -1, save_.ints[SAVEI_RIDE_TALK_CHARA], args, argi);
				if (2 < array.Length)
				{
					conti.hour_ = array[2];
				}
				delayEvents_.AddElement(conti);
				return result;
			}
			// While any popup notice is listed, these opcodes are handed to AddPopupScriptBuffer
			// instead of running, and execution continues with the following row.
			if (popupMessages_.Size() > 0 && (num == 15 || num == 6 || num == 18 || num == EventData.SCR_PLAN))
			{
				AddPopupScriptBuffer(array, -1, (string)null);
				continue;
			}
			result = ExecuteScript(array, popup, args, argi, script);
			if (result != null && i + 1 < script.Length)
			{
				result.delayEvent_ = new DelayEvent(GetDelayId(script), i + 1, 0, -1, save_.ints[SAVEI_RIDE_TALK_CHARA], args, argi);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Runs a single row with no enclosing script.
	/// </summary>
	public SubForm ExecuteScript(int[] scr, bool popup, string args, int[] argi)
	{
		return ExecuteScript(scr, popup, args, argi, (int[][])null);
	}

	
}
}
