/// <summary>
/// 服务器返回码
/// </summary>
public class ErrorCodes
{
    public const int OK = 10000;
}
