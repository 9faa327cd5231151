using System.Collections.Generic;

/// <summary>
/// 商品信息(SDK下发)
/// </summary>
public class ShopListInfo
{
    public string type;
    public string goods_id;
    public string goods_register_id;
    public string goods_name;
    public string goods_price;
    public string goods_number;
    public string goods_describe;
    public string goods_icon;
    public string goods_DanWei;
    public string game_firstPayReward = string.Empty;
    public string game_firstPayDesc = string.Empty;
}

public class ShopListManager
{
    public Dictionary<string, ShopListInfo> shopListDictionary = new Dictionary<string, ShopListInfo>();
}
