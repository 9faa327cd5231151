using System.Collections.Generic;

public enum ENUM_MAIL_TYPE
{
    KINGDOM_ADMIRAL_MAIL = 1,
    ACTIVITY_MAIL = 2,
}

/// <summary>
/// 邮件
/// </summary>
public class Mail
{
    public class MailAwardItem
    {
        public int nLogicID;
        public int nItemAmount;
    }

    public long MailID;
    public int MailType;
    public string Name;
    public string Avatar;
    public string Text;
    public long SendTime;
    public bool IsHaveItem;
    public bool IsRead;
    public List<MailAwardItem> MailItemList = new List<MailAwardItem>();

    public Mail(long mailId)
    {
        MailID = mailId;
    }
}
