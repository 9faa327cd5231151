/*
 * Shows a dialog and maps the pressed button to an integer code. Dialog collects a type, title,
 * text and button labels; Show packs them behind the fixed "dialog" tag into one argument array
 * and hands it to ShowUnityDialog, which runs on the UI thread. ShowUnityDialog only does work
 * when Config.UNITY_EDITOR is set: it finds the editor's GameView window by reflection, launches
 * UnityDialogs.exe with the window centre and the quoted arguments, and splits the helper's
 * Shift-JIS standard output into values. When nothing comes back, Show falls back to the negative
 * answer for the dialog type.
 */
using bririlin.common.cfg;
using bririlin.unity.ui;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace bririlin.unity.native.util {
    /// <summary>
    /// ダイアログを表示します
    /// </summary>
    public class Dialog {
        /// <summary>
        /// Dialog kind as given to the constructor; Show passes it on as args[1] and uses 3 and 4
        /// to choose the fallback answer.
        /// </summary>
        private int type_;
        private string title_;
        private string text_ = string.Empty;
        /// <summary>
        /// Starts empty so Show works when SetButtons is never called.
        /// </summary>
        private string[] buttons_ = new string[0];

        /// <summary>
        /// ダイアログを作ります (種類 0:情報 1:警告 2:エラー 3:はい/いいえ 4:はい/いいえ/取消)
        /// </summary>
        public Dialog(int type, string title) {
            type_ = type;
            title_ = title;
        }

        public void SetText(string text) {
            text_ = text;
        }

        public void SetButtons(string[] buttons) {
            buttons_ = buttons;
        }

        /// <summary>
        /// 表示して押されたボタン (1:OK 2:取消 4:はい 8:いいえ) を返します。答えがなければ否定側を返します
        /// </summary>
        public int Show() {
            // The layout is tag, type, title, text, then one slot per button label, so two labels
            // give a six-entry array.
            object[] args = new object[4 + buttons_.Length];
            args[0] = "dialog";
            args[1] = type_;
            args[2] = title_;
            args[3] = text_;
            Array.Copy(buttons_, 0, args, 4, buttons_.Length);
            // Null comes back outside the editor, when UnityEditor cannot be loaded, or when the
            // helper writes a single NUL.
            string[] result = ShowUnityDialog(args);
            if (result == null || result.Length == 0 || result[0] == null) {
                // No answer maps to the negative choice: type 3 (yes/no) gives 8 (no), type 4
                // (yes/no/cancel) gives 2 (cancel), and any other type gives 1 (OK).
                return type_ == 3 ? 8 : type_ == 4 ? 2 : 1;
            }
            // The first returned value must be the decimal button code, or int.Parse throws
            // FormatException.
            return int.Parse(result[0]);
        }

        /// <summary>
        /// 指定された情報からダイアログを表示し、ダイアログから取れる値のリストを返します
        /// </summary>
        /// <param name="args">情報</param>
        /// <returns> ダイアログから取れる値のリスト</returns>
        public static string[] ShowUnityDialog(params object[] args) {
            // The delegate runs through RunOnUiThread, and its object result is cast back to
            // string[], so a null result stays null.
            return (string[])IApplication.GetCurrentApp().RunOnUiThread(delegate () {
                // Only the editor build has an implementation; every other configuration reaches
                // the final return null.
                if (bririlin.common.cfg.Config.UNITY_EDITOR) {
                    // エディタ用実装
                    Type assembly = Type.GetType("UnityEditor.EditorWindow, UnityEditor.dll");
                    // Without the UnityEditor assembly there is no GameView to place the dialog
                    // on, so no result is produced.
                    if (assembly == null)
                        return null;

                    System.Reflection.Assembly loadedAssembly = assembly.Assembly;
                    Type editorWindowType = loadedAssembly.GetType("UnityEditor.EditorWindow");
                    Type gameViewType = loadedAssembly.GetType("UnityEditor.GameView");

                    System.Reflection.MethodInfo GetWindowMethod = editorWindowType.GetMethod("GetWindow", new Type[] { typeof(Type) });
                    var gameViewObject = GetWindowMethod.Invoke(null, new object[] { gameViewType });

                    System.Reflection.PropertyInfo positionProp = editorWindowType.GetProperty("position");
                    Rect pos = (Rect)positionProp.GetValue(gameViewObject, null);

                    // 引数を作る
                    string exeArg = ((int)pos.center.x) + "," + ((int)(pos.center.y + 80)) + "";

                    // The first argument is "x,y" from the GameView centre with y moved down by
                    // 80, e.g. centre (640, 360) gives 640,440; each entry of args then follows as
                    // one quoted argument.
                    for (int i = 0; i < args.Length; i++) {
                        exeArg += " ";
                        string arg = args[i].ToString();
                        // Backslashes before a quote are doubled and the quote is escaped, so a"b
                        // becomes a\"b and the helper receives the quote literally under the usual
                        // Windows command-line parsing rules.
                        arg = System.Text.RegularExpressions.Regex.Replace(arg, @"(\\*)""", "$1$1\\\"");
                        // Trailing backslashes are doubled so they do not escape the closing quote
                        // added next, e.g. C:\dir\ becomes C:\dir\\.
                        arg = System.Text.RegularExpressions.Regex.Replace(arg, @"(\\+)$", "$1$1");
                        exeArg += "\"" + arg + "\"";
                    }

                    // プロセスを作る
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = "UnityDialogs.exe";
                    // Shell execution must be off for standard output to be redirected.
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardInput = false;
                    p.StartInfo.Arguments = exeArg;
                    p.Start();

                    // 出力ストリームを取得
                    System.IO.Stream output = p.StandardOutput.BaseStream;
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    // All output is read to end of stream before WaitForExit, so the child cannot
                    // block on a full output pipe while this thread waits for it to exit.
                    while (true) {
                        int byteRead = output.ReadByte();
                        if (byteRead == -1) {
                            break;
                        }

                        buffer.WriteByte((byte)byteRead);
                    }

                    byte[] datas = buffer.ToArray();
                    output.Read(datas, 0, datas.Length);

                    // プロセス終了
                    p.WaitForExit();
                    p.Close();

                    string resultStr = System.Text.Encoding.GetEncoding("shift_jis").GetString(datas);
                    // A lone NUL means the helper returned no values.
                    if (resultStr == "\0")
                        return null;

                    // 値に分けて返す
                    string[] result = resultStr.Split(new char[] { ' ' });

                    // Values are separated by spaces and may be wrapped in quotes; a NUL token
                    // becomes null and any other is percent-decoded, so the output "4" "a%20b"
                    // gives ["4", "a b"].
                    for (int i = 0; i < result.Length; i++) {
                        result[i] = result[i].Trim(new char[] { '"' });
                        if (result[i] == "\0")
                            result[i] = null;
                        else
                            result[i] = Uri.UnescapeDataString(result[i]);
                    }

                    return result;
                }

                return null;
            },true);

        }
    }
}
