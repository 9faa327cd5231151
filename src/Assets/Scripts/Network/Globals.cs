using UnityEngine;

/// <summary>
/// 全局管理器
/// </summary>
public class Globals : Singleton<Globals>
{
    public GSNetManager MGSNetManager;
    public CYReceiver MCYReceiver;
    public GameDataManager MGameDataManager = new GameDataManager();
    public OssManager MOssManager = new OssManager();
    public MailManager MMailManager = new MailManager();
    public DataTableManager MDataTableManager = new DataTableManager();

    //需要重启游戏(顶号, 被踢, 数据异常)
    public bool Is_NextFlagRestart = false;

    public Globals()
    {
        MGSNetManager = new GameObject("GSNetManager").AddComponent<GSNetManager>();
        MCYReceiver = new GameObject("CYReceiver").AddComponent<CYReceiver>();
    }
}
