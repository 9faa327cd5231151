using System.Collections.Generic;

namespace Assets.Scripts.data
{
    /// <summary>
    /// 版号版: 预置高级存档中的名字换成版号版的名字
    /// </summary>
    class MonkeyGaojiChange
    {
        public static Dictionary<string, string> ChangeNames = new Dictionary<string, string>();

        /// <summary>
        /// 返回替换后的名字, 没有替换时返回空串
        /// </summary>
        public static string GetChangeToStr(string name)
        {
            string changed;
            return ChangeNames.TryGetValue(name, out changed) ? changed : string.Empty;
        }
    }
}
