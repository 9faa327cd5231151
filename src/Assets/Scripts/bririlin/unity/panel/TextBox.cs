using bririlin.unity.util;
using System;

namespace bririlin.unity.panel {
    /// <summary>
    /// テキスト編集用コンポーネントクラス
    /// </summary>
    public class TextBox : Component {
        /// <summary> 表示モード：任意入力 </summary>
        public const int DISPLAY_ANY = 0;

        /// <summary> 表示モード：パスワード入力 </summary>
        public const int DISPLAY_PASSWORD = 0;

        /// <summary> 入力モード：数字 </summary>
        public const int NUMBER = 0;

        /// <summary> 入力モード：英字 </summary>
        public const int ALPHA = 1;

        /// <summary> 入力モード：かな </summary>
        public const int KANA = 2;

        /// <summary> 入力された文字列 </summary>
        public string text_;

        /// <summary> テキスト編集領域の横サイズ/文字 </summary>
        public int columns_;

        /// <summary> 入力された文字のモード：数字 or 英字 or かな </summary>
        public int mode_;

        /// <summary> 入力文字サイズの最大値 </summary>
        public int maxLength_;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="text">入力された文字列</param>
        /// <param name="columns">テキスト編集領域の横サイズ/文字</param>
        /// <param name="rows">テキスト編集領域の縦サイズ/文字</param>
        /// <param name="mode">入力モード</param>
        public TextBox(string text, int columns, int rows, int mode) {
            // BSがちゃんとしてない…!
            this.text_ = StringUtil.Replace(text, "\b", string.Empty);
            this.columns_ = columns;
            this.mode_ = mode;
        }

        /// <summary>
        /// 有効横幅を取得
        /// ※UnityのiOS_EZInputにおいては使用しない。
        /// </summary>
        /// <returns>有効な横幅</returns>
        public int GetWidth() {
            return 240;
        }
        /// <summary>
        /// 高さを返す
        /// ※UnityのiOS_EZInputにおいては使用しない。
        /// </summary>
        /// <returns>高さ</returns>
        public int GetHeight() {
            return 12;
        }

        /// <summary>
        /// 座標を設定　※UnityのiOS_EZInputにおいては使用しない。
        /// </summary>
        /// <param name="x">x軸座標</param>
        /// <param name="y">y軸座標</param>
        public void SetLocation(int x, int y) {
        }

        /// <summary>
        /// 入力モードを変更
        /// </summary>
        /// <param name="mode">変更するモード</param>
        public void SetInputMode(int mode) {
            this.mode_ = mode;
        }

        /// <summary>
        /// 入力最大文字数を変更
        /// </summary>
        /// <param name="length">最大文字数</param>
        public void SetMaxLength(int length) {
            this.maxLength_ = length;
        }

        /// <summary>
        /// 入力された文字列を取得
        /// </summary>
        /// <returns>現在の文字列を返す</returns>
        public string GetText() {
            return this.text_;
        }
    }
}
