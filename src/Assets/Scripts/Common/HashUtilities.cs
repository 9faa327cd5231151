public class HashUtilities
{
    public static string CalculateMD5Hash(string input)
    {
        return DataHelper.GetMD5HashFromByteArry(System.Text.Encoding.UTF8.GetBytes(input));
    }
}
