using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;
using System;
using UnityEngine;

namespace bririlin.unity.panel {
    /// <summary>
    /// 入力パネルの抽象クラス
    /// ※端末ごとに実装すること
    /// </summary>
    public abstract class FepPanel {
        /// <summary> 左ソフトキーを示す定数 </summary>
        public const int SOFT_KEY_1 = 0;

        /// <summary> 右ソフトキーを示す定数 </summary>
        public const int SOFT_KEY_2 = 1;

        /// <summary> ボタンの押された状態を示す定数 </summary>
        public const int BUTTON_PRESSED = 1;

        /// <summary> リスト内の選択が変更された状態を示す定数 </summary>
        public const int SELECTION_CHANGED = 2;

        /// <summary> 入力が変更された状態を示す定数 </summary>
        public const int TEXT_CHANGED = 3;

        /// <summary>
        /// Only one panel is tracked at a time. A later Start replaces the earlier one, and Update
        /// clears it once the panel finishes.
        /// </summary>
        private static FepPanel current_;

        private Label label_;
        private global::bririlin.unity.panel.TextBox text_;
        private Button btn1_;
        private Button btn2_;
        private int delay_;

        /// <summary>
        /// レイアウトクラスを設定 ※UnityのiOS_EZInputにおいては使用しない。
        /// iOSのデバッグ動作確認の際のみ使用。
        /// </summary>
        /// <param name="obj">レイアウトマネージャ</param>
        public void SetLayoutManager(System.Object obj) {
        }

        /// <summary>
        /// イベントリスナクラスを設定　※UnityのiOS_EZInputにおいては使用しない。
        /// iOSのデバッグ動作確認の際のみ使用。
        /// </summary>
        /// <param name="obj">イベントリスナ</param>
        public void SetComponentListener(System.Object obj) {
        }

        /// <summary>
        /// ソフトキー（左・右）のラベルを設定 ※UnityのiOS_EZInputにおいては使用しない
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="text">文字列</param>
        public void SetSoftLabel(int key, string text) {
        }

        /// <summary>
        /// 表示可能領域の横幅 ※UnityのiOS_EZInputにおいては使用しない
        /// </summary>
        /// <returns> 横幅</returns>
        public int GetWidth() {
            return 240;
        }
        /// <summary>
        /// 表示可能領域の高さを返す ※UnityのiOS_EZInputにおいては使用しない
        /// </summary>
        /// <returns> 高さ</returns>
        public int GetHeight() {
            return 240;
        }
        /// <summary>
        /// パネルにコンポーネント追加　※UnityのiOS_EZInputにおいては使用しない
        /// </summary>
        /// <param name="component"> 配置するコンポーネント</param>
        public void Add(Component component) {
            // A later Label or TextBox replaces the earlier one.
            if (component is Label) {
                this.label_ = (Label) component;
            }
            if (component is global::bririlin.unity.panel.TextBox) {
                this.text_ = (global::bririlin.unity.panel.TextBox) component;
            }
            // The first Button becomes btn1_, which is reported when result[0] is non-null. Every
            // later Button overwrites btn2_.
            if (component is Button) {
                if (this.btn1_ == null) {
                    this.btn1_ = (Button) component;
                } else {
                    this.btn2_ = (Button) component;
                }
            }
        }

        /// <summary>
        /// パネルを開く。
        /// iOSの場合入力イベントを終了するため、直後に return する。
        /// パネルを閉じると、同一インスタンスが FepPanel.Current に渡される。
        /// 
        /// ※dalviren.paenl.MainPanel.Show() を使用すること
        /// </summary>
        [Obsolete("dalviren.paenl.MainPanel.Show()を使用してください")]
        public void Show() {
            if (Config.PRINT) {
                Log.Info("入力パネルはiPhone対応に向けて処理をブロックさせず、dalviren.paenl.MainPanel.Show() の第二引数にイベントハンドラを指定する方式に書き換えてください。", null);
            }
            // ここから下は Editor 実行のため
            // 入力パネル表示
            string[] result = BririlinPlugin.ShowFepPanel(label_.text_, text_.text_, text_.mode_, btn1_.label_, btn2_.label_, text_.maxLength_);

            // 終了待ち
            text_.text_ = result[1];
            // A non-null first element means the first button closed the panel. result[1] is the
            // entered text in both cases.
            if (result[0] != null) {
                ComponentAction(btn1_, BUTTON_PRESSED, 0);
            } else {
                ComponentAction(btn2_, BUTTON_PRESSED, 0);
            }
        }
        /// <summary>
        /// パネルを開く。
        /// iOSの場合入力イベントを終了するため、直後に return する。
        /// パネルを閉じると、同一インスタンスが FepPanel.Current に渡される。
        /// </summary>
        public void Start() {
            current_ = this;
            // In the editor, Update skips calls until delay_ reaches zero. The first call drops it
            // to 1 and returns false; the second goes on.
            delay_ = 2;
            // Needs a Label, a TextBox and two Buttons added beforehand. If any is missing, this
            // line throws NullReferenceException.
            BririlinPlugin.StartFepPanel(label_.text_, text_.text_, text_.mode_, btn1_.label_, btn2_.label_, text_.maxLength_);
        }

        /// <summary>
        /// パネルを開く。
        /// iOSの場合入力イベントを終了するため、直後に return する。
        /// パネルを閉じると、同一インスタンスが FepPanel.Current に渡される。
        /// </summary>
        /// <param name="maxLen"></param>
        public void Start_iOS(int maxLen) {
            current_ = this;
            delay_ = 2;
            // Same as Start, but the length limit comes from the argument instead of the TextBox.
            BririlinPlugin.StartFepPanel(label_.text_, text_.text_, text_.mode_, btn1_.label_, btn2_.label_, maxLen);
        }

        /// <summary>
        /// Returns true exactly once, on the call that sees the panel finished and dispatches the
        /// button action. Every other call returns false.
        /// </summary>
        internal bool Update() {
            // 解放時にすぐに消えてしいまうのを防止
            if (Config.UNITY_EDITOR) {
                // エディタの動作用コード
                delay_--;
                if (delay_ > 0) {
                    return false;
                }
            }
            if (!BririlinPlugin.IsFepPanelFinish()) {
                return false;
            }

            // Cleared before ComponentAction, so a handler that starts another panel keeps that
            // panel as current.
            current_ = null;

            string[] result = BririlinPlugin.GetFepPanelResult();
            text_.text_ = result[1];

            if (result[0] != null) {
                ComponentAction(btn1_, BUTTON_PRESSED, 0);
            } else {
                ComponentAction(btn2_, BUTTON_PRESSED, 0);
            }
            return true;
        }
        /// <summary>
        /// コンポーネントが変更されたかどうか
        /// </summary>
        /// <param name="c">コンポーネント</param>
        /// <param name="type">変更タイプ</param>
        /// <param name="param">パラメータ</param>
        public abstract void ComponentAction(Component c, int type, int param);

        /// <summary> 入力パネルの文字数をカウント</summary>
        /// <param name="s">文字列</param>
        /// <returns> 文字数 </returns>
        /// <remarks>
        /// 入力パネルが２画面になる等の問題が出ないように文字数をカウントする。
        /// </remarks>
        protected int GetStringLength(string s) {
            // Counts display width. Printable ASCII and half-width katakana count 1; everything
            // else counts 2. Example: "aｱあ" gives 1 + 1 + 2 = 4.
            int cnt = 0;
            for (int i = 0; i < java.lang.StringEx.Length(s); i++) {
                if (IsSimpleChara(java.lang.StringEx.CharAt(s, i))) {
                    cnt += 1;
                } else {
                    cnt += 2;
                }
            }
            return cnt;
        }

        /// <summary> 非表示の文字が存在するかどうか </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool IsSimpleChara(char c) {
            // Range 32 to 126. Control characters and DEL fall through and count as 2.
            if (c < 127 && c >= ' ') {
                return true;
            }
            // 65377 to 65439, that is U+FF61 to U+FF9F, the half-width katakana block including
            // its punctuation.
            return 65376 < c && c <= 65439;
        }

        /// <summary>
        /// 現在の FepPanel を取得する
        /// </summary>
        public static FepPanel Current {
            get {
                return current_;
            }
        }

        /// <summary> 入力パネルを返す </summary>
        public class Display {
            /// <summary>
            /// 入力パネルを返す
            /// </summary>
            /// <param name="panel">入力パネルクラス</param>
            public static void SetCurrent(FepPanel panel) {
            }

            /// <summary>
            /// カメラを返す
            /// </summary>
            /// <param name="canvas">キャンバスクラス</param>
            public static void SetCurrent(bririlin.unity.ui.Canvas canvas) {
            }
        }
    }
}
