/*
 * Draws this sub-form by turning its stored position into a screen offset, shifting that offset
 * for game views larger than 240 pixels and for certain forms around it, and then rendering with
 * the offset as the graphics origin. The finally block puts the origin and sharpness back even if
 * rendering throws, so later drawing starts from zero.
 */
using surface;
using main;
using bririlin.unity.form;
using java.lang;

namespace form {
    public partial class SubForm : MyFormBase {
        public override void Draw(bririlin.unity.ui.Graphics g) {
            base.Draw (g);
            if (type_ == TYPE_MAIN_MENU || submenuParent_ != null) {
                UpdateMenuLayout ();
            }
            int num = x_;
            int num2 = y_;
            // The check compares references: when the bottom form is the game form, a per-type
            // vertical offset from column 2 of configData_ is added.
            if ((object)formMan_.GetForm (0) == (object)apdat_.frmGame_) {
                num2 += configData_ [type_] [2];
            }
            // The shifts below apply only when the view is wider or taller than 240, and most of
            // them centre a 240-wide layout, e.g. width 320 adds (320-240)/2 = 40.
            if (view_.GetGameWidth () > 240 || view_.GetGameHeight () > 240) {
                FormBase form = formMan_.GetForm (0);
                int id = form.GetId ();
                if (id != AppData.FORMID_GAME || !IsMenu () || type_ == TYPE_SORT_MENU) {
                    if (id == AppData.FORMID_TITLE && type_ == TYPE_SAVE_MENU) {
                        num += (view_.GetGameWidth () - 240) / 2;
                        if (view_.GetGameHeight () > 240) {
                            // Height 290 gives 310-290 = 20 after clamping, so 40-20 = 20 is
                            // added; any height of 310 or more adds the full 40.
                            num2 += 40 - AppData.Clamp (310 - view_.GetGameHeight (), 0, 40);
                        }
                    } else {
                        if (id == AppData.FORMID_TITLE && view_.GetGameHeight () > 240 && (formMan_.GetFormsNum () <= 1 || formMan_.GetForm (1).GetId () != AppData.FORMID_RANK)) {
                            num2 += 40;
                        } else if (type_ == TYPE_CONFIG) {
                            int num3 = 210;
                            num += (view_.GetGameWidth () - 240) / 2;
                            num2 += (view_.GetGameHeight () - 240) / 2;
                            // If the 210-high panel would reach the bottom edge, it is centred
                            // instead, e.g. height 250 gives (250-216)/2 = 17.
                            if (num2 + (num3 + 3) >= view_.GetGameHeight ()) {
                                num2 = (view_.GetGameHeight () - (num3 + 6)) / 2;
                            }
                        } else {
                            num += (view_.GetGameWidth () - 240) / 2;
                            num2 += (view_.GetGameHeight () - 240) / 2;
                        }
                    }
                }
            }
            FormBase topForm = formMan_.GetTopForm ();
            if (type_ == TYPE_FACILITY_LIST && topForm.GetId () == AppData.FORMID_SUB && ((SubForm)topForm).type_ == TYPE_SORT_MENU) {
                num += 25;
            }
            g.SetSharpnessEnable (true, 1, 48, 48);
            g.SetOrigin (num, num2);
            try {
                _draw (g);
            } finally {
                g.SetOrigin (0, 0);
                g.SetSharpnessEnable (false);
                // For 500 ms after touchInvalidTime_ is set, each draw clears the touch component.
                if (touchInvalidTime_ != 0L && JSystem.CurrentTimeMillis () - touchInvalidTime_ < 500L) {
                    GameView.GetInstance ().ClearTouchComponent ();
                }
            }
        }
    }
}
