using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.util;
using UnityEngine;

namespace bririlin.unity.panel {
    /// <summary>
    /// ボタン コンポーネントクラス
    /// </summary>
    public class Button : Component {
        /// <summary> ボタンの表示文字列 </summary>
        public string label_;

        /// <summary> コンストラクタ </summary>
        /// <param name="text">ボタンラベル</param>
        public Button(string text) {
            // 国際化された文字列を通常文字に直して渡す
            this.label_ = Language.TranslateSoftLabel(Language.TranslateText(text, true));
        }

        /// <summary> 横幅を返す </summary>
        /// <returns></returns>
        public int GetWidth() {
            // Fixed size whatever the label length. SetLocation and SetEnabled store nothing.
            return 60;
        }

        /// <summary> 高さを返す </summary>
        /// <returns></returns>
        public int GetHeight() {
            // Fixed height, the same as Label's height.
            return 12;
        }

        /// <summary> コンポーネントを配置 </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetLocation(int x, int y) {
        }

        /// <summary> 有効化設定 </summary>
        /// <param name="enable"></param>
        public void SetEnabled(bool enable) {
        }
    }
}
