using bririlin.unity.native;
using bririlin.unity.util;
using UnityEngine;

namespace bririlin.unity.panel {
    /// <summary>
    /// ラベルコンポーネントクラス
    /// </summary>
    public class Label : Component {
        /// <summary> 表示文字列 </summary>
        public string text_;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Label() {
            // Starts empty, not null. Start and Show pass text_ to the plugin unchanged.
            text_ = string.Empty;
        }

        /// <summary>
        /// コンストラクタ
        /// ※iosコードのtitle_の部分で利用。
        /// </summary>
        /// <param name="text">国際化対応用のラベル文字列</param>
        public Label(string text) {
            // 国際化対応して渡す
            this.text_ = Language.TranslateText(text, true);
        }

        /// <summary>
        /// 横幅を返す
        /// </summary>
        /// <returns>横幅</returns>
        public int GetWidth() {
            // Fixed width, equal to the panel width. SetLocation and SetText store nothing, so
            // text_ changes only through a constructor or a direct field write.
            return 240;
        }

        /// <summary>
        /// 高さを返す
        /// </summary>
        /// <returns>高さ</returns>
        public int GetHeight() {
            return 12;
        }

        /// <summary>
        /// 座標を設定
        /// </summary>
        /// <param name="x">x軸座標</param>
        /// <param name="y">y軸座標</param>
        public void SetLocation(int x, int y) {
        }
        /// <summary>
        /// 文字列を設定
        /// </summary>
        /// <param name="text">文字列</param>
        public void SetText(string text) {
        }
    }
}
