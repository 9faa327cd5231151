/*
 * Wraps dalviren.panel.MainPanel under the system.panel namespace: both constructors and both Show
 * overloads only forward their arguments to the base class and add no behaviour of their own.
 */
using bririlin.unity.ui;
using dalviren.panel;


namespace system.panel
{
public class InputPanel : dalviren.panel.MainPanel {
	public InputPanel() {
	}

	public InputPanel(string label, string defaultText, int maxLength = 14, int inputMode = 2, string itemName = null) : base(label, defaultText, maxLength, inputMode, itemName) {
	}

	public override string Show(bririlin.unity.ui.Canvas canvas) {
        return base.Show(canvas);
    }

    public override void Show(bririlin.unity.ui.Canvas canvas, OnFinishMethod onFinishMethod) {
        base.Show(canvas, onFinishMethod);
	}
}
}
