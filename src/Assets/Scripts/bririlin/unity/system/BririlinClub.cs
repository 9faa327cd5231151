/*
 * Holds the app's fixed identity values: its title, the Android package name and the two class
 * names built from it, a guide URL chosen by whether the language is Japanese, and a call that
 * asks the native plugin to close the app.
 */
namespace bririlin.unity.system {

	using bririlin.common.cfg;

    using bririlin.unity.io;
    using bririlin.unity.native;
	using bririlin.unity.ui;
	using bririlin.unity.util;

	public class BririlinClub {

		// アプリのタイトルです。
		public const string APP_NAME = "カイロクラブ";

		// Androidにおけるアプリケーション名です(下位プロジェクト指定のため必須項目)。
        public static readonly SecureString PACKAGE_NAME = new SecureString("net.welmelia.android.kairoclub");

		// Androidにおけるクラス名です(下位プロジェクト指定のため必須項目)。
        public static readonly SecureString CLASS_NAME = new SecureString(PACKAGE_NAME.Get() + ".Main");

		// Androidにおける Lobi クラス名です(下位プロジェクト指定のため必須項目)。
		public static readonly SecureString LOBI_CLASS_NAME = new SecureString(PACKAGE_NAME.Get() + ".LobiMain");

		// shareメソッド等で使用する先頭に付加するアプリケーションの URLです。
        public static readonly string SITE_URL = (Language.Japanese())? "http://club-guide.example/android/kairoclub/guide.html" : "http://club-guide.example/android/kairoclub/guide_en.html";

        public static bool FinishActivity()
        {
            // Returns whatever result the native plugin reports for the close request.
            return BririlinPlugin.CloseBririlinClub();
        }
    }
}
