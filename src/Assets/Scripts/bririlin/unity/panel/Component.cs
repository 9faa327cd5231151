namespace bririlin.unity.panel {
    /// <summary>
    /// コンポーネント共通クラス
    /// </summary>
    public class Component {
    }
}
