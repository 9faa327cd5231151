using System.Collections.Generic;

public class GM_DEFINE
{
    //领取邮件附件: 单封, 全部
    public enum DoType
    {
        Is_Sinagle = 1,
        Is_Aggregate = 2,
    }
}

/// <summary>
/// 收件箱与领取的邮件附件
/// </summary>
public class MailManager
{
    public class PlayerMailGoods
    {
        public int goodsID;
        public int goodsNum;
    }

    //领取附件结果: 0 未返回, 1 成功, 2 失败
    public static int MailsDataGet = 0;
    public static long GetMailID = 0;
    public static List<PlayerMailGoods> MailsData = new List<PlayerMailGoods>();

    public int NewMailCount = 0;
    private List<Mail> inBox = new List<Mail>();

    public void ClearBoxMail()
    {
        inBox.Clear();
    }

    /// <summary>
    /// 加入收件箱, 新邮件放在最前
    /// </summary>
    public void AddInBoxMail(Mail mail, bool isNew)
    {
        RemoveInBoxMail(mail.MailID);
        if (isNew)
            inBox.Insert(0, mail);
        else
            inBox.Add(mail);
    }

    public void RemoveInBoxMail(long mailId)
    {
        inBox.RemoveAll(m => m.MailID == mailId);
    }
}
