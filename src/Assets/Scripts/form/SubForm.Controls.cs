/*
 * Runs the menu and list controls of a sub-form: cursor movement with wraparound, a scroll window
 * that follows the selection, popup menus with icons, "new" badges and a pointer finger, and
 * per-frame menu input. It also loads event images, draws numeric input fields and bar meters,
 * handles build-category touches and places submenus. AddMenu fills menus_ before FrameMenu and
 * DrawMenu use it. FrameMenu raises frame_ from 0 to 3, and DrawMenu uses frame_ to grow the popup
 * open. select_, scrollValue_ and buildCategory_ are shared with the touch layer through
 * GetTouchValue and SetTouchValue, which pick the field from the upper 16 bits of the type.
 */
using System;
using bririlin.unity.io;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;

using data;
using main;

namespace form
{
    public partial class SubForm : MyFormBase
    {

        /// <summary>
        /// Moves select_ on repeated up or down keys, wrapping at both ends, then keeps the
        /// selection visible. num is the item count and showMax the number of visible rows; an
        /// empty list returns before select_ is touched.
        /// </summary>
        private void ScrollControl(int num, int showMax)
        {
            if (num <= 0)
            {
                return;
            }
            if (canvas_.CheckKeyRepeat(Canvas.KEY_UP))
            {
                // Adding num before the modulo keeps the result non-negative: select_ 0 with num 5
                // gives (0 - 1 + 5) % 5 = 4, the last item.
                this.select_ = (((this.select_ - 1) + num)) % num;
            }
            else if (canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
            {
                this.select_ = (this.select_ + 1) % num;
            }
            // Runs even when no key was pressed, so the window still adjusts if num changed.
            this.ScrollUpdate(num, showMax);
        }

        public void ScrollUpdate(int num, int showMax)
        {
            this.ScrollUpdate(num, showMax, this.select_);
        }

        /// <summary>
        /// Sets scrollValue_, the first visible row, so that value lies in [scrollValue_,
        /// scrollValue_ + showMax). Example: showMax 4, scrollValue_ 0, value 5 gives 5 &gt;= 4, so
        /// scrollValue_ = 5 - 3 = 2 and rows 2 to 5 are shown. Nothing changes when num is 0 or
        /// less.
        /// </summary>
        public void ScrollUpdate(int num, int showMax, int value)
        {
            if (num > 0)
            {
                if (value >= (this.scrollValue_ + showMax))
                {
                    this.scrollValue_ = value - (showMax - 1);
                }
                // A selection above the window makes it the new top row.
                if (value < this.scrollValue_)
                {
                    this.scrollValue_ = value;
                }
                // Pulls the window back while it would pass the end of the list, so the last page
                // stays full: num 6, showMax 4, scrollValue_ 4 steps down to 2. It stops at 0 when
                // the list is shorter than showMax.
                while ((this.scrollValue_ > 0) && (num < (this.scrollValue_ + showMax)))
                {
                    this.scrollValue_--;
                }
            }
        }

        /// <summary>
        /// Registers a 3-pixel-wide touch strip just right of the window box, as tall as the box
        /// minus 2 plus expand. The option carries num, showMax and selectValueType.
        /// </summary>
        private void DrawScroll(Graphics g, int[] wnd, int num, int showMax, int expand, int selectValueType)
        {
            surface.GameView.AddTouch(g, 12, wnd[MyFormBase.WNDRET_BOX_RIGHT] + 2, wnd[MyFormBase.WNDRET_BOX_TOP] + 1, 3, ((wnd[MyFormBase.WNDRET_BOX_BOTTOM] - wnd[MyFormBase.WNDRET_BOX_TOP]) - 2) + expand, surface.GameView.VALUE_SCROLL, TouchOption.Create(new int[] { num, showMax, selectValueType }));
        }

        /// <summary>
        /// Appends a (menuId, state) pair by copying menus_ into an array one longer, creating an
        /// empty array first if needed. DrawMenu greys entries whose state is 0.
        /// </summary>
        private void AddMenu(int menuId, int state)
        {
            if (this.menus_ == null)
            {
                this.menus_ = new int[0][];
            }
            int[][] dst = new int[this.menus_.Length + 1][];
            if (this.menus_.Length > 0)
            {
                Array.Copy(this.menus_, 0, dst, 0, this.menus_.Length);
            }
            dst[dst.Length - 1] = new int[] { menuId, state };
            this.menus_ = dst;
        }

        /// <summary>
        /// Draws menus_ as a column of 25-pixel rows. type (0 to 2) picks the width from the table
        /// and a pair of panel resources. All box sizes scale by frame_/3, so the popup grows from
        /// its corner over three frames.
        /// </summary>
        private void DrawMenu(Graphics g, int type)
        {
            int num1 = 3;

            int num2 = 25;
            // Example: 4 entries give 25 * 4 + 3 = 103 pixels.
            int height = (num2 * this.menus_.Length) + num1;
            int[] numArray1 = new int[] { 0x52, 0x4b, 0x2a };
            int width = numArray1[type];
            int originX = 0;
            // Shifts the popup so it ends at the game edge when it would run off. Example: width
            // 82, origin X 300, game width 320 gives 300 + 82 > 320, so originX = 320 - 82 - 300 =
            // -62. Height is handled the same way.
            if ((g.GetOriginX() + width) > view_.GetGameWidth())
            {
                originX = (view_.GetGameWidth() - width) - g.GetOriginX();
            }
            int originY = 0;
            if ((g.GetOriginY() + height) > view_.GetGameHeight())
            {
                originY = (view_.GetGameHeight() - height) - g.GetOriginY();
            }
            g.SetColor(Graphics.GetColorOfRGB(0x33, 0x19, 0x12));
            // Draws an outer rectangle, one a pixel smaller and a zero-height top line, each
            // scaled by frame_.
            g.DrawRect((float)originX, (float)originY, (float)((width * this.frame_) / num1), (float)((height * this.frame_) / num1));
            g.SetColor(Graphics.GetColorOfRGB(0x6c, 0x39, 0x2e));
            g.DrawRect((float)originX, (float)originY, (float)(((width - 1) * this.frame_) / num1), (float)(((height - 1) * this.frame_) / num1));
            g.SetColor(Graphics.GetColorOfRGB(90, 0x2b, 0x20));
            g.DrawRect((float)originX, (float)originY, (float)(((width - 1) * this.frame_) / num1), (float)0f);
            for (int i = 0; i < this.menus_.Length; i++)
            {
                int[] iArray = this.menus_[i];
                // The same frame-scaled value goes to both trailing arguments of DrawSeb; at
                // frame_ 3 it is 1000.
                int num7 = ((0x3e8 * this.frame_) / num1);
                // Each type owns two resources; the odd one is the selected row.
                int resource = type * 2;
                if (i == this.select_)
                {
                    resource++;
                }

                // BG panel
                apdat_.DrawSeb(g, originX + 1, (originY + 1) + (num2 * i), apdat_.resCom_.seb[main.AppData.RESCOM_SEB_MENU], apdat_.resCom_.img, resource, num7, num7);
                // Type 0 rows get 10 extra pixels of indent for the icon area.
                int x = originX + 10;
                if (type == 0)
                {
                    x += 10;
                }
                int num9 = (originY + 5) + (num2 * i);

                // icon
                int num10 = 0;
                int textX = 0;
                int num11 = num9 + 3;
                // In the main menu each known menu id maps to an icon, and any other id keeps icon
                // 0. The selected row's icon is drawn one pixel higher.
                if (this.type_ == TYPE_MAIN_MENU)
                {
                    num10 = 0;
                    int num12 = iArray[0];
                    if (num12 == MENU_BUILD)
                    {
                        num10 = main.AppData.ICON_BUILD;
                    }
                    if (num12 == MENU_CUSTOMER)
                    {
                        num10 = main.AppData.ICON_CUSTOMER;
                    }
                    if (num12 == MENU_PURCHASE)
                    {
                        num10 = main.AppData.ICON_PURCHASE;
                    }
                    if (num12 == MENU_INVEST)
                    {
                        num10 = main.AppData.ICON_INVEST;
                    }
                    if (num12 == MENU_INFO)
                    {
                        num10 = main.AppData.ICON_INFO;
                    }
                    if (num12 == MENU_SYSTEM)
                    {
                        num10 = main.AppData.ICON_SYSTEM;
                    }
                    apdat_.DrawSebScale(g, x - 16, num9 - ((i != this.select_) ? 0 : 1), apdat_.resCom_.seb[main.AppData.RESCOM_SEB_ICON], num10, 0x13, 0x13);
                    // Main-menu text is centred 9 pixels right of the box middle, clear of the
                    // icon.
                    textX = ((originX + (width / 2)) + 9);
                    // Each row gets a touch region tagged with VALUE_SELECT combined with its row
                    // index; main menus use touch id 8 and the rest use 9.
                    surface.GameView.AddTouch(g, 8, originX, originY + (num2 * i), width, num2, surface.GameView.VALUE_SELECT | i);
                }
                else
                {
                    if (this.type_ == TYPE_SAVE_MENU)
                    {
                        textX = x - 4;
                    }
                    else if (this.type_ == TYPE_SORT_MENU)
                    {
                        textX = x - 6;
                    }
                    else
                    {
                        textX = x;
                    }
                    surface.GameView.AddTouch(g, 9, originX, originY + (num2 * i), width, num2, surface.GameView.VALUE_SELECT | i);
                }
                // Lifts the selected row's text by a pixel, matching the raised icon.
                if (i == this.select_)
                {
                    num11--;
                }
                // Entries with state 0 are drawn in the dimmer colour.
                if (iArray[1] == 0)
                {
                    g.SetColor(Graphics.GetColorOfRGB(104, 120, 0x83));
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(2, 10, 0x1c));
                }
                if (this.type_ == TYPE_MAIN_MENU)
                {
                    g.DrawString(MENU_STR[iArray[0]], (float)textX, (float)num11, Graphics.POS_HORZ_CENTER);
                }
                else
                {
                    g.DrawString(MENU_STR[iArray[0]], (float)textX, (float)num11);
                }
                // Decides the "new" badge by scanning the data list tied to this menu id. Each
                // loop ends once flag turns true, so one flagged entry is enough. Purchases count
                // only with saleNum_ above 0, customers only when CheckNormalCustomer passes, and
                // MENU_INFO checks both combination and guidebook data.
                int num13 = iArray[0];
                bool flag = false;
                if (num13 == MENU_BUILD)
                {
                    for (int j = 0; (j < this.apdat_.chipModels_.Length) && (!flag); j++)
                    {
                        if (this.apdat_.chipModels_[j] != null)
                        {
                            flag = this.apdat_.chipModels_[j].new_;
                        }
                    }
                }
                if (num13 == MENU_CUSTOMER)
                {
                    for (int k = 0; (k < this.apdat_.characters_.Length) && (!flag); k++)
                    {
                        if ((this.apdat_.characters_[k] != null) && this.apdat_.characters_[k].CheckNormalCustomer())
                        {
                            flag = this.apdat_.characters_[k].new_;
                        }
                    }
                }
                if (num13 == MENU_PURCHASE)
                {
                    for (int m = 0; (m < this.apdat_.itemData_.Length) && (!flag); m++)
                    {
                        if (this.apdat_.itemData_[m] != null)
                        {
                            flag = this.apdat_.itemData_[m].new_ && (this.apdat_.itemData_[m].saleNum_ > 0);
                        }
                    }
                }
                if (num13 == MENU_INVEST)
                {
                    for (int n = 0; (n < this.apdat_.investData_.Length) && (!flag); n++)
                    {
                        if (this.apdat_.investData_[n] != null)
                        {
                            flag = this.apdat_.investData_[n].new_;
                        }
                    }
                }
                if ((num13 == MENU_INFO) || (num13 == MENU_DICTIONARY))
                {
                    for (int num18 = 0; (num18 < this.apdat_.combinationData_.Length) && (!flag); num18++)
                    {
                        if (this.apdat_.combinationData_[num18] != null)
                        {
                            flag = this.apdat_.combinationData_[num18].new_;
                        }
                    }
                }
                if ((num13 == MENU_INFO) || (num13 == MENU_GUIDEBOOK))
                {
                    // Guidebook entries count only once FLAG_GUIDEBOOK is set in the saved flags.
                    if (BitUtil.Check(this.apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_GUIDEBOOK))
                    {
                        for (int num19 = 0; (num19 < this.apdat_.guideBookData_.Length) && (!flag); num19++)
                        {
                            if (this.apdat_.guideBookData_[num19] != null)
                            {
                                flag = this.apdat_.guideBookData_[num19].new_;
                            }
                        }
                    }
                }
                if (flag)
                {
                    this.apdat_.resCom_.DrawSeb(g, (float)(x - 18), (float)(num9 - 1), main.AppData.RESCOM_SEB_NEW);
                }
                // The pointer finger goes only on the selected row, and only while this form is on
                // top.
                if ((i != this.select_) || !this.apdat_.IsTopForm(this))
                {
                    continue;
                }
                int num20 = 0;
                if (type == 2)
                {
                    num20 = 3;
                }
                // Popups left of x 120 get a left-pointing finger past the box's right edge, 3
                // pixels further for type 2. Others get a right-pointing finger just left of the
                // box.
                if (originX < 120)
                {
                    this.apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_L].Draw(g, (float)((((originX + 1) + width) + 1) + num20), (float)(((originY + 5) + (num2 * i)) + 8), this.apdat_.resCom_.img, -1);
                }
                else
                {
                    this.apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Draw(g, (float)(originX - 2), (float)(((originY + 5) + (num2 * i)) + 8), this.apdat_.resCom_.img, -1);
                }
            }
        }

        /// <summary>
        /// Same as FrameMenu(backResult) with -1 stored as result_ on back.
        /// </summary>
        private int[] FrameMenu()
        {
            return this.FrameMenu(-1);
        }

        /// <summary>
        /// Runs one frame of menu input. It advances the open animation, redraws every form and
        /// moves the cursor with wraparound. On confirm it returns the chosen (id, state) pair;
        /// otherwise it returns null, popping the form with result_ = backResult on back. menus_
        /// must be non-empty because of the modulo by its length.
        /// </summary>
        private int[] FrameMenu(int backResult)
        {
            int num = 3;
            // frame_ stops at 3, the same divisor DrawMenu uses, so a full-size popup stays full.
            this.frame_++;
            if (this.frame_ > num)
            {
                this.frame_ = num;
            }
            this.formMan_.DrawAllForms();
            if (this.canvas_.CheckKeyRepeat(Canvas.KEY_UP))
            {
                this.select_ = ((this.select_ + this.menus_.Length) - 1) % this.menus_.Length;
            }
            if (this.canvas_.CheckKeyRepeat(Canvas.KEY_DOWN))
            {
                this.select_ = (this.select_ + 1) % this.menus_.Length;
            }
            // && binds tighter than ||, so OK always confirms, while the right key confirms only
            // in main, system and info menus. Forcing frame_ to 3 and redrawing first shows the
            // menu fully open at the moment of selection.
            if (this.canvas_.CheckKeyPulse(Canvas.KEY_OK) || (((this.type_ == TYPE_MAIN_MENU) || (this.type_ == TYPE_SYSTEM_MENU)) || (this.type_ == TYPE_INFO_MENU)) && this.canvas_.CheckKeyPulse(Canvas.KEY_RIGHT))
            {
                this.frame_ = num;
                this.formMan_.DrawAllForms();
                return this.menus_[this.select_];
            }
            // Back works the same way: the back soft label always, and the left key only in those
            // three menu types.
            if (this.apdat_.IsPushSoftLabel(main.AppData.SOFT_MODORU) || (((this.type_ == TYPE_MAIN_MENU) || (this.type_ == TYPE_SYSTEM_MENU)) || (this.type_ == TYPE_INFO_MENU)) && this.canvas_.CheckKeyPulse(Canvas.KEY_LEFT))
            {
                this.result_ = backResult;
                this.Pop();
            }
            else if (this.apdat_.IsPushSoftLabel(main.AppData.SOFT_SITE))
            {
                Canvas.OpenBrowser(GameDefines.URL_SITE);
            }
            return null;
        }

        /// <summary>
        /// Loads the images for event eventIds_[index] unless they are already loaded. A new load
        /// first disposes and clears every slot, so at most one event's resources are held. After a
        /// new load, frame_ and eventAnim_ restart and a jingle is picked; an event already loaded
        /// resets nothing.
        /// </summary>
        private void SetEvent(int index)
        {
            int num = this.eventIds_[index];
            if (this.resEvents_[num] == null)
            {
                for (int i = 0; i < this.resEvents_.Length; i++)
                {
                    if (this.resEvents_[i] != null)
                    {
                        this.resEvents_[i].Dispose();
                    }
                    this.resEvents_[i] = null;
                }
                this.resEvents_[num] = new ResourceManager("img" + num + ".inf", "seb" + num + ".inf", null, null, null, null, null);
                // The event resources come from the RES_EVENT record in the RS_RESOURCE store.
                this.resEvents_[num].Load(RecordStore.ReadRecord(main.AppData.RS_RESOURCE, main.AppData.RES_EVENT), 3);
                this.frame_ = 0;
                if (this.eventAnim_ != null)
                {
                    for (int j = 0; j < this.eventAnim_.Length; j++)
                    {
                        this.eventAnim_[j] = 0;
                    }
                }
                // Happy and special events share one jingle; any other event leaves jingle_
                // unchanged.
                if (num == EVENT_HAPPY)
                {
                    this.jingle_ = main.AppData.RESSOUND_SND_HAPPY;
                }
                if (num == EVENT_UNHAPPY)
                {
                    this.jingle_ = main.AppData.RESSOUND_SND_SAD;
                }
                if (num == EVENT_SPECIAL)
                {
                    this.jingle_ = main.AppData.RESSOUND_SND_HAPPY;
                }
            }
        }

        /// <summary>
        /// Draws value right-aligned at right, inside a field fig digits wide at 6 pixels each.
        /// Example: fig 3 gives num 20, so the active highlight runs from right - 21 with width 22.
        /// In inputMode only the digit column inputFig_ is highlighted, counted from the right.
        /// </summary>
        public void DrawInputValue(Graphics g, int right, int top, int value, bool inputMode, bool active, int color, int fig)
        {
            g.SetColor(Graphics.GetColorOfRGB(200, 200, 0xff));
            int num = (6 * fig) + 2;
            if (active)
            {
                if (!inputMode)
                {
                    g.FillRect((float)((right - num) - 1), (float)(top - 1), (float)(num + 2), (float)14f);
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(0xff, 0x9d, 0xbb));
                    // inputFig_ 0 is the rightmost digit, starting at right - 7.
                    g.FillRect((float)(((right - 6) - (6 * this.inputFig_)) - 1), (float)top, (float)6f, (float)12f);
                    // Arrow frames 0 and 1 go left and right of the field, and frames 2 and 3
                    // above and below the edited digit, only while this form is on top.
                    if (this.apdat_.IsTopForm(this))
                    {
                        this.apdat_.resCom_.seb[main.AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, (right - (num + 10)) + 5, (top + 4) - 1, this.apdat_.resCom_.img, 0, -1);
                        this.apdat_.resCom_.seb[main.AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, right + 1, (top + 4) - 1, this.apdat_.resCom_.img, 1, -1);
                        this.apdat_.resCom_.seb[main.AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, (right - 7) - (6 * this.inputFig_), (top - 4) - 1, this.apdat_.resCom_.img, 2, -1);
                        this.apdat_.resCom_.seb[main.AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, (right - 7) - (6 * this.inputFig_), ((top + 12) + 3) - 1, this.apdat_.resCom_.img, 3, -1);
                    }
                }
            }
            g.SetColor(color);
            g.DrawString(JString.ValueOf(value), (float)right, (float)top, Graphics.POS_HORZ_RIGHT);
        }

        /// <summary>
        /// True for the five menu types that use menus_.
        /// </summary>
        public bool IsMenu()
        {
            return ((((this.type_ == TYPE_MAIN_MENU) || (this.type_ == TYPE_SYSTEM_MENU)) || (this.type_ == TYPE_SAVE_MENU)) || (this.type_ == TYPE_INFO_MENU)) || (this.type_ == TYPE_SORT_MENU);
        }

        public int[] DrawCommand(Graphics g, string str, int x, int y, bool active, bool cursor)
        {
            return this.DrawCommand(g, str, x, y, 0, active, 1, cursor);
        }

        public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, bool cursor)
        {
            return this.DrawCommand(g, str, x, y, anchor, active, 1, cursor);
        }

        /// <summary>
        /// Passes this form and loopCounter_ to the shared drawing code; the shorter overloads
        /// default anchor to 0 and margin to 1.
        /// </summary>
        public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor)
        {
            return this.apdat_.DrawCommand(g, str, (float)x, (float)y, anchor, active, margin, cursor, this, this.loopCounter_);
        }

        private void DrawMeter(Graphics g, int x, int y, int value, int max)
        {
            this.DrawMeter(g, x, y, value, max, 40, false);
        }

        private void DrawMeter(Graphics g, int x, int y, int value, int max, int scaleNum)
        {
            this.DrawMeter(g, x, y, value, max, scaleNum, false);
        }

        /// <summary>
        /// Draws scaleNum vertical bars, each 1 pixel wide, 4 tall and 2 pixels apart. value is
        /// clamped to [0, max], and each bar stands for max / scaleNum units. Example: max 100,
        /// scaleNum 40 gives 2 units per bar; value 5 fills bars 0 and 1 fully, bar 2 to height 2,
        /// and leaves the rest empty. rev fills from the right end instead.
        /// </summary>
        private void DrawMeter(Graphics g, int x, int y, int value, int max, int scaleNum, bool rev)
        {
            value = main.AppData.Clamp(value, 0, max);
            // Subtracting 28 here and adding it back keeps the black outline exactly at the given
            // x. The outline is scaleNum * 2 + 3 wide, with a grey inner area.
            x = x - 28;
            y = y - 2;
            g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
            g.FillRect((float)(x + 28), (float)(y + 2), scaleNum * 2 + 3, (float)8);
            g.SetColor(Graphics.GetColorOfRGB(0x40, 0x40, 0x40));
            g.FillRect((float)(x + 0x1d), (float)(y + 3), scaleNum * 2 + 1, 6f);
            int num2 = max / scaleNum;
            int num3 = value;
            int num4 = x + 30;
            if (rev)
            {
                num4 += (scaleNum - 1) * 2;
            }
            for (int i = 0; i < scaleNum; i++)
            {
                int num6 = 4;

                g.SetColor(Graphics.GetColorOfRGB(0x20, 0x20, 0x20));
                g.FillRect((float)num4, (float)(y + 4), (float)1f, (float)num6);
                // The remaining amount sets the fill height, capped at the full 4 pixels; 0 or
                // less draws only the dark bar.
                int height = main.AppData.ClampMax((num3 * num6) / num2, num6);
                if (height > 0)
                {
                    g.SetColor(Graphics.GetColorOfRGB(0x40, 0xff, 0x80));
                    g.FillRect((float)num4, (float)(((y + 4) + num6) - height), (float)1f, (float)height);
                }
                num3 -= num2;
                if (rev)
                {
                    num4 -= 2;
                }
                else
                {
                    num4 += 2;
                }
            }
        }

        /// <summary>
        /// -65536 masks the upper 16 bits, which pick the field. Any other value type goes to the
        /// base class with the masked type.
        /// </summary>
        public override int GetTouchValue(int type, int index)
        {
            int num = type & -65536;
            switch (num)
            {
                case surface.GameView.VALUE_SELECT:
                    return this.select_;

                case surface.GameView.VALUE_SCROLL:
                    return this.scrollValue_;

                case surface.GameView.VALUE_BUILDCATEGORY:
                    return this.buildCategory_;
            }
            return base.GetTouchValue(num, index);
        }

        /// <summary>
        /// Writes back through the same mapping, so a tapped row or scroll strip updates select_ or
        /// scrollValue_.
        /// </summary>
        public override void SetTouchValue(int type, int value)
        {
            int num = type & -65536;
            switch (num)
            {
                case surface.GameView.VALUE_SELECT:
                    this.select_ = value;
                    break;

                case surface.GameView.VALUE_SCROLL:
                    this.scrollValue_ = value;
                    break;

                case surface.GameView.VALUE_BUILDCATEGORY:
                    this.buildCategory_ = value;
                    break;

                default:
                    base.SetTouchValue(num, value);
                    break;
            }
        }

        /// <summary>
        /// In the build form, category tabs and arrow buttons change buildCategory_ by a signed
        /// step. It returns false for the events handled here and true for everything else.
        /// </summary>
        public override bool OnTouchEvent(TouchEvent e)
        {
            TouchComponent component = e.component;
            // Component 0x18 with event type 5 records the time in notesEffect_ and sends key code
            // 0x800 as pressed, only when GetNotes gives something.
            if (((component.id == 0x18) && (e.type == 5)) && (this.GetNotes() != null))
            {
                this.view_.notesEffect_ = JSystem.CurrentTimeMillis();
                this.canvas_.KeyDown(0x800, true);
            }
            if (this.type_ == TYPE_BUILD)
            {
                bool flag = true;
                int num = 0;
                switch (component.id)
                {
                    case 3:
                        // Tab values carry 0x50000 in the upper bits and the target category in
                        // the lower 16 bits. Event types 1 and 2 turn it into the step target
                        // minus current; any event on a tab returns false.
                        if ((component.value & 0xffff0000L) == 0x50000L)
                        {
                            if ((e.type == 1) || (e.type == 2))
                            {
                                num = (int)((long)component.value & 0xffffL) - this.buildCategory_;
                            }
                            flag = false;
                        }
                        break;

                    case 0x12:
                        if (e.type == 5)
                        {
                            // Event type 5 on an arrow adds a button effect sliding 10 units per
                            // frame in the arrow's direction and sets the step to -1 or 1.
                            surface.TouchEffect effect = this.view_.AddEffect(surface.TouchEffect.ID_BUTTON, component.paintX, component.paintY, (component.value != surface.GameView.KEYID_LEFT) ? surface.GameView.TEX_RIGHT_ARW_L : surface.GameView.TEX_LEFT_ARW_L, component);
                            if (component.value == surface.GameView.KEYID_LEFT)
                            {
                                effect.vx_ = -10f;
                                num = -1;
                            }
                            else
                            {
                                effect.vx_ = 10f;
                                num = 1;
                            }
                            flag = false;
                        }
                        break;
                }
                if (num != 0)
                {
                    int num2 = this.buildCategory_;
                    // Adding BCATEGORY_END before the modulo wraps a step of -1 from category 0 to
                    // the last category.
                    this.buildCategory_ = ((this.buildCategory_ + num) + BCATEGORY_END) % BCATEGORY_END;
                    // Items sit two per row: 7 items give (7 + 1) / 2 - 1 = 3 as the last scroll
                    // row.
                    this.scrollMaximum_ = ((this.buildList_[this.buildCategory_].Length + 1) / 2) - 1;
                    this.scrollValue_ = 0;
                    this.select_ = 0;
                    // Soft labels refresh only when the category really changed. If the first
                    // entry exists and its chip model has FLAG_SELECT, the left label becomes the
                    // details label; otherwise it is the type's configured default.
                    if (num2 != this.buildCategory_)
                    {
                        if (((this.select_ < this.buildList_[this.buildCategory_].Length) && (this.buildList_[this.buildCategory_][this.select_][0] != -1)) && this.apdat_.chipModels_[this.buildList_[this.buildCategory_][this.select_][1]].Check(data.ChipModel.FLAG_SELECT))
                        {
                            this.SetSoftLabel(main.AppData.softLabels_[main.AppData.SOFT_SYOUSAI], main.AppData.softLabels_[configData_[this.type_][1]], null, null);
                        }
                        else
                        {
                            this.SetSoftLabel(main.AppData.softLabels_[configData_[this.type_][0]], main.AppData.softLabels_[configData_[this.type_][1]], null, null);
                        }
                    }
                    // Plays the tab effect on the newly chosen category's tab, if that component
                    // exists.
                    TouchComponent component2 = this.view_.GetComponent(3, surface.GameView.VALUE_BUILDCATEGORY | this.buildCategory_);
                    if (component2 != null)
                    {
                        view_.AddEffect(surface.TouchEffect.ID_BUILDTAB, component2.paintX, component2.paintY, -1, component2);
                    }
                }
                return flag;
            }
            return true;
        }

        /// <summary>
        /// Creates a child menu that remembers its parent and the parent row it came from;
        /// UpdateMenuLayout uses both to place it.
        /// </summary>
        public SubForm MakeSubMenu(int type, int x, int y, int menuIndex)
        {
            SubForm form = new SubForm(type, x, y)
            {
                submenuParent_ = this,
                submenuIndex_ = menuIndex
            };
            return form;
        }

        /// <summary>
        /// Uses the large row height unless the menu would pass the usable height, then the medium
        /// one. An overlapping gamepad takes away its scaled height plus 10 pixels. A submenu is
        /// measured by its parent's bottom, then moved to the parent row: y = parent y + index *
        /// (menuHeight_ - 1).
        /// </summary>
        public void UpdateMenuLayout()
        {
            int height = this.view_.GetGameHeight();
            if (this.pad_.GetMode() == surface.GamePad.MODE_OVERLAP)
            {
                height -= (int)(((44f * this.pad_.GetScaleRatio()) / this.view_.GetScaleRatio()) + 10f + 0.01f);
            }
            int bottom = this.y_ + (this.menus_.Length * MENUHEIGHT_L);
            if (this.submenuParent_ != null)
            {
                bottom = this.submenuParent_.y_ + (this.submenuParent_.menus_.Length * (MENUHEIGHT_L - 1));
            }
            if (height < bottom)
            {
                this.menuHeight_ = MENUHEIGHT_M;
            }
            else
            {
                this.menuHeight_ = MENUHEIGHT_L;
            }
            if (this.submenuParent_ != null)
            {
                this.y_ = this.submenuParent_.y_ + (this.submenuIndex_ * (this.menuHeight_ - 1));
            }
        }

        public object[] GetNotes()
        {
            object[] notes = null;
            if (MyFormBase.Jp())
            {
                return notes;
            }
            return notes;
        }

        /// <summary>
        /// Builds a notes form that holds caption and text in textAry_.
        /// </summary>
        public static SubForm MakeNotes(string caption, string text)
        {
            return new SubForm(TYPE_NOTES)
            {
                textAry_ = new string[] { caption, text }
            };
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
