/*
 * Supplies the fixed key and offerwall name to the base class and lazily creates the shared
 * instance through GetInstance.
 */
using system.tapjoy.ui;


namespace system.tapjoy
{
public class MyTapjoy : system.tapjoy.ui.Tapjoy {
	const string SDK_KEY = "YOUR_TAPJOY_SDK_KEY";
	const string OFFEREALL_NAME = "GetFreeTicket";

	public MyTapjoy() : base (SDK_KEY, OFFEREALL_NAME, true) {

    }

	public static MyTapjoy GetInstance() {
        if (object.ReferenceEquals(Tapjoy.instance_, null)) {
			Tapjoy.instance_ = new MyTapjoy();
		}
		return (MyTapjoy)Tapjoy.instance_;
	}
}
}
