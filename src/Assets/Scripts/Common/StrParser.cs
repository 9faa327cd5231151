public class StrParser
{
    /// <summary>
    /// 解析十进制整数, 失败时返回默认值
    /// </summary>
    public static int ParseDecInt(string str, int defaultValue)
    {
        int value;
        return int.TryParse(str, out value) ? value : defaultValue;
    }
}
