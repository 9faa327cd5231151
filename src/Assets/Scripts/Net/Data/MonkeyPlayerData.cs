using System.Collections.Generic;
using UnityEngine;
using rennotia;

/// <summary>
/// 玩家数据: 角色, 公告, 商品与购买次数
/// </summary>
public class MonkeyPlayerData
{
    public class PlayerBasicData
    {
        public string Name = string.Empty;
        public int LevelRole;
    }

    public long PlayerID;
    public int PortID;
    public string PresentServerID = string.Empty;
    public PlayerBasicData BasicData = new PlayerBasicData();
    public Queue<NoticeInfo> NoticeStr = new Queue<NoticeInfo>();
    public ShopListManager MShopListManager = new ShopListManager();

    private int totalBuyNum;
    //商品注册ID -> 购买次数
    private Dictionary<string, int> shopBuyTimes = new Dictionary<string, int>();

    public void UpdateFromServerData(Player_Role role)
    {
        PlayerID = role.roleId;
        PortID = role.serverId;
        BasicData.Name = role.roleName;
        BasicData.LevelRole = role.roleLevel;
    }

    public void UpdatePlayerTotalBuyNum(int totalBuyTimes)
    {
        totalBuyNum = totalBuyTimes;
    }

    public void UpdatePlayerShopState(string goodRegId, int buyTimes, int totalBuyTimes)
    {
        shopBuyTimes[goodRegId] = buyTimes;
        totalBuyNum = totalBuyTimes;
        string store = totalBuyNum.ToString();
        foreach (KeyValuePair<string, int> pair in shopBuyTimes)
            store += "\n" + pair.Key + "\t" + pair.Value;
        PlayerPrefs.SetString("PayInfo" + PlayerID, store);
    }

    /// <summary>
    /// 读取本地保存的购买次数
    /// </summary>
    public void LoadLocalPayData()
    {
        string[] lines = PlayerPrefs.GetString("PayInfo" + PlayerID).Split('\n');
        totalBuyNum = StrParser.ParseDecInt(lines[0], 0);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] pair = lines[i].Split('\t');
            shopBuyTimes[pair[0]] = StrParser.ParseDecInt(pair[1], 0);
        }
    }

    public void UpdatePlayerGoodsDataFromBilling(ShopListInfo info)
    {
        MShopListManager.shopListDictionary[info.goods_id] = info;
    }
}
