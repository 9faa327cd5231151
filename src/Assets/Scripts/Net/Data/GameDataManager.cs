/// <summary>
/// 服务器下发的游戏数据
/// </summary>
public class GameDataManager
{
    public MonkeyPlayerData MActorData = new MonkeyPlayerData();
}
