using System.IO;
using UnityEngine;

/// <summary>
/// 本地存储与StreamingAssets路径
/// </summary>
public class PathKit
{
    public static string RESROOT
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public static string GetStreamingPathByExt(string name, string ext)
    {
        return Application.streamingAssetsPath + "/" + name + ext;
    }

    /// <summary>
    /// 建立文件(或以/结尾的目录)所在的目录
    /// </summary>
    public static void CreateDirIfNotExists(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
    }
}
