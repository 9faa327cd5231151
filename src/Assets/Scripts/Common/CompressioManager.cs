using System.IO;
using System.IO.Compression;

/// <summary>
/// 存档数据压缩
/// </summary>
public class CompressioManager : Singleton<CompressioManager>
{
    public byte[] CompressionMemoryData(byte[] data)
    {
        MemoryStream ms = new MemoryStream();
        using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress))
            ds.Write(data, 0, data.Length);
        return ms.ToArray();
    }

    public byte[] DecompressionMemoryData(byte[] data)
    {
        if (data == null)
            return null;
        MemoryStream ms = new MemoryStream();
        using (DeflateStream ds = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            ds.CopyTo(ms);
        return ms.ToArray();
    }
}
