public class DataHelper
{
    public static string GetMD5HashFromByteArry(byte[] data)
    {
        return bririlin.unity.util.MD5.GetValue(data);
    }
}
