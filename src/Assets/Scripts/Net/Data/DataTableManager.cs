using System.Collections.Generic;

/// <summary>
/// 文字表
/// </summary>
public class DataTableManager
{
    public Dictionary<int, string> WordTexts = new Dictionary<int, string>();

    public string GetWordText(int id)
    {
        string text;
        return WordTexts.TryGetValue(id, out text) ? text : string.Empty;
    }
}
