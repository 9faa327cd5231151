using System.Collections.Generic;

/// <summary>
/// 去广告价格与兑换码结果
/// </summary>
public class MonkeyGameLog
{
    public class PlayerDuihuanmaGoods
    {
        public int goodsID;
        public int goodsNum;
    }

    //去广告现价
    public static string OfflineGamePrice = "0.00";

    //兑换码结果: 0 未返回, 1 成功, 2 已使用, 5 失败
    public static int DuihuanmaGet = 0;
    public static List<PlayerDuihuanmaGoods> DuihuamaData = new List<PlayerDuihuanmaGoods>();

    public static void SetofflineDiscountPrice(string price)
    {
        OfflineGamePrice = price;
    }
}
