/*
 * Each OnNotify call sends the next of four fixed notifications in turn, using a counter kept on
 * the shared instance that GetInstance lazily stores in the base class's slot.
 */
using java.lang;
using bririlin.unity.util;
using bririlin.unity.system.notification;
using bririlin.unity.system.notification.ui;


namespace system.notification
{
public class MyNotify : NotifyManager {
	public MyNotify() {
	}

	public static new MyNotify GetInstance() {
		if (NotifyManager.instance_ == null) {
			NotifyManager.instance_ = new MyNotify();
		}
		return (MyNotify)NotifyManager.instance_;
	}

	private int notifyCount_ = 0;

	public override void OnNotify() {
		long time = 2000;

		if (notifyCount_ == 0) {
			SendString(time, "最もシンプルな通知", "");
		}
		if (notifyCount_ == 1) {
			SendText(time, "タイトルや見出しも変更出来ます。また、改行を入れると複数行になります。ちなみにこれは自動改行です。", "@title タイトル @ticker 見出し");
		}
		if (notifyCount_ == 2) {
			SendString(500, "ダイアログも表示出来ます。\n通知を非表示にしたり…", "@dialog @notify off");
		}
		if (notifyCount_ == 3) {
			SendString(500, "ボタンやアイコンを変更する事も出来ます。\nテストはこれで完了です。", "@dialog @button off @icon special");
		}
		
		// Wraps 3 back to 0, so the fifth call repeats the first message; the counter matches only
		// one branch per call.
		notifyCount_ = (notifyCount_ + 1) % 4;
	}
}
}
