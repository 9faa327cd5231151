/// <summary>
/// 登录公告
/// </summary>
public class NoticeInfo
{
    public enum ELinkType
    {
        NONE = 0,
        URL = 1,
    }

    public string title;
    public string content;
    public string strLink;
    public ELinkType eType;
}
