/*
 * Calls a static Java method through IApplication's RunOnUiThread, then polls the returned Java
 * object through RunOnUiThread until its isRunning reports false, and returns its getResult
 * string. Java is only reached when Config.APPLI_TYPE is 2 outside the editor; in any other case
 * the first delegate yields null and the method returns null.
 */
using bririlin.common.cfg;
using bririlin.unity.secure;
using bririlin.unity.ui;
using UnityEngine;

namespace bririlin.unity.native.util {
    /// <summary>
    /// androidに処理を渡すクラスです
    /// </summary>
    public static class AsyncThread {
        /// <summary>
        /// javaのメソッドを呼び出します
        /// </summary>
        /// <param name="javaClass">クラス</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="args">引数</param>
        /// <returns>処理の結果</returns>
        public static string CallStatic(AndroidJavaClass javaClass, string methodName, params object[] args) {
            // 非同期処理を呼び出し
            AndroidJavaObject asyncThread = (AndroidJavaObject)IApplication.GetCurrentApp().RunOnUiThread((delegate () {
                if (Config.APPLI_TYPE == 2) {
                    if (Config.UNITY_EDITOR == false) {
                        return javaClass.CallStatic<AndroidJavaObject>(methodName, args);
                    }
                }
                return null;
            }), true);

            // 呼び出しに失敗した場合
            if (asyncThread == null) {
                // Null comes either from the Java call or from the branch skipped above; no
                // polling happens then.
                return null;
            }

            // 処理終了まで待機
            string result = null;
            // The body is empty because each loop test is itself one poll, repeated with no pause
            // until the delegate returns false.
            do {
                // 処理結果待機
            } while (((bool)IApplication.GetCurrentApp().RunOnUiThread((delegate () {
                // =======================
                // ●UIスレッドでの処理
                // =======================

                // 処理が終わった場合
                bool isWorking = false;

                if (Config.APPLI_TYPE == 2) {
                    if (Config.UNITY_EDITOR == false) {
                        isWorking = asyncThread.Call<bool>("isRunning");
                        if (isWorking == false) {
                            // Writes into the captured local, so result is set only on the poll
                            // that sees the work finished.
                            result = asyncThread.Call<string>("getResult");
                        }
                    }
                }
                return isWorking;
            }), true)));

            return result;
        }
    }
}
