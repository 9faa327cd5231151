/*
 * Receives string messages from the native platform SDK and turns them into static settings on
 * GameDefines and ThirdPartyPlatform, login results, shop lists and payment records. Purchases
 * move through an order table keyed by order ID: status 1 when an order ID is issued, 2 when the
 * client reports payment, and 3 when the server confirms. Each change is written to PlayerPrefs,
 * so unconfirmed orders can be reloaded after a restart. Update drives the deferred work: it
 * starts the game-options HTTP request once CheckGameHttpOptionsCall has run, ticks the payment
 * retry timer, checks the wall clock against the device clock, and performs a requested quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using Assets.Scripts.data;

public class CYReceiver : MonoBehaviour
{
    //平台充值编码
    public readonly string AliPay = "10";//支付宝
    public readonly string vChatPay = "11";//微信支付
    public readonly string GooglePay = "12";//谷歌支付
    public readonly string ApplePay = "13";//苹果支付

    //平台定时刷新设置
    public static long G_StartTime;
    /// <summary>
    /// Device-clock baseline paired with G_StartTime, while G_NowTime and G_NowStartTime hold the
    /// latest pair. All four are set by CY_RealTimeSinceStartup and compared in Update.
    /// </summary>
    public static long G_MechineStartTime;
    public static long G_NowTime;
    public static long G_NowStartTime;
    /// <summary>
    /// RealTimeDetla becomes true after the first CY_RealTimeSinceStartup call, so the baselines
    /// are taken only once and are later moved only by Update. RealTimeError is set by Update when
    /// the two clocks disagree by more than 2000 and is never cleared in this class.
    /// </summary>
    public static bool RealTimeDetla = false;
    public static bool RealTimeError = false;

    public static string ADchannelStr = string.Empty;
    /// <summary>
    /// These strings are passed to Split as character arrays, so "&amp;&amp;&amp;" splits on each
    /// '&amp;', not on the three-character sequence. CYGoodsListSuccessed skips the empty parts
    /// that this produces.
    /// </summary>
    private string majorDelimiter = "&&&";
    private string assignDelimiter1 = "\n";
    private string assignDelimiter2 = ":";

    /// <summary>
    /// Set by CheckGameHttpOptionsCall and consumed by Update, which starts the options request
    /// once and then clears it.
    /// </summary>
    private bool isStartGetGameOptions = false;


    /// <summary>
    /// Set by PayFailedOrder; nothing in this class clears it.
    /// </summary>
    public static bool PayFailed = false;

    //****************************以下为平台充值掉单处理
    private bool _BSDKApplicationQuit = false;
    /// <summary>
    /// Only in the Windows editor, this feeds a fixed game ID 100 and channel 1000 through the same
    /// path the platform message uses, so the options request still starts.
    /// </summary>
    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            CheckGameHttpOptionsCall("100|1000");
        }
    }

    /// <summary>
    /// Static, so once the "opengame" event is sent it is not sent again for the life of the
    /// process, even from a new instance.
    /// </summary>
    private static bool is_Event_open_game = false;

    /// <summary>
    /// Update calls RetryToGetPayItem after more than 18 s of accumulated frame time, and
    /// RetryToGetPayItem resets that counter. The clock check runs every 3 s.
    /// </summary>
    private static float WaitTimeToGetMoney = 18f;
    private static float WaitTimeToGetTime = 3f;
    private float m_waitTimeGetMoney = 0;
    private float m_waitTimeGetTime = 0;
    /// <summary>
    /// Expects "result|sendCode|path" with an optional "|requestId". A non-numeric sendCode drops
    /// the message, and a numeric fourth field removes that request from
    /// MonkeyData.OssUpdateListDic. Result "1" is reported as 1 and anything else as 0; for
    /// example, "1|7|a/b|42" reports (7, 1, "a/b") and removes request 42. A message with fewer
    /// than three fields throws IndexOutOfRangeException.
    /// </summary>
    void CY_SaveScordCallBack(string backStr)
    {
        string[] data = backStr.Split(new char[] { '|' });

        int sendCode = 0;
        if (!int.TryParse(data[1], out sendCode))
            return;
        if (data[2] == null)
            return;
        string scordPath = data[2];

        if (data.Length > 3 && data[3] != null)
        {
            int requestId = 0;
            if (int.TryParse(data[3], out requestId))
            {
                Assets.Scripts.data.MonkeyData.OssUpdateListDic.Remove(requestId);
            }
        }

         if ("1".Equals(data[0]))
        {
            NetSender.Instance.RequestCheckSaveResult(sendCode, 1, scordPath);
        }
        else
        {
            NetSender.Instance.RequestCheckSaveResult(sendCode, 0, scordPath);
        }
    }

    /// <summary>
    /// The first call stores wall-clock milliseconds and the reported device time as baselines.
    /// Every call, including the first, stores the current pair. Convert.ToInt64 throws
    /// FormatException on non-integer text.
    /// </summary>
    void CY_RealTimeSinceStartup(string realTime)
    {


        if (!RealTimeDetla)
        {
            DateTime _nowTime = System.DateTime.Now;
            // Ticks are 100 ns units, so dividing by TicksPerMillisecond gives local-time
            // milliseconds.
            G_StartTime = _nowTime.Ticks / TimeSpan.TicksPerMillisecond;
            G_MechineStartTime = Convert.ToInt64(realTime);
            RealTimeDetla = true;
        }

        G_NowTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        G_NowStartTime = Convert.ToInt64(realTime);
    }

    /// <summary>
    /// "2" is logged as a local network error and anything else as a service exception; both cases
    /// only log.
    /// </summary>
    void CY_GetScordCallBack(string backStr)
    {
        if ("2".Equals(backStr))
        {
            Debug.LogError("oss save faild as 本地异常，请检查网络" );
        }
        else
        {
            Debug.LogError("oss save service Exception" );
        }
    }

    void CY_GetScordSuccess(string scordPath)
    {

        Globals.Instance.MOssManager.isDownLoadDataPrepared = true;

    }


    /// <summary>
    /// Requests the options URL with chid and gid query values and reads name, gid, chid, success,
    /// weburl, php_s_addr and java_s_addr from the JSON reply. A success of "1" opens the site.
    /// Either way, the site URL, the site name and the SOFT_SITE label are updated. On a network
    /// error, a parse exception or success alike, waitLoadingLogin is set afterwards, so the flag
    /// is reached on every path.
    /// </summary>
    IEnumerator CheckGameHttpOptions(string gameid, string channelid)
    {
        WWW www_instance = new WWW(GameDefines.URL_GetGameOptions + "?chid=" + channelid + "&gid=" + gameid);

        Debug.LogWarning("CheckGameHttpOptions  start" + GameDefines.URL_GetGameOptions);

        yield return www_instance;
        if (www_instance.error != null)
        {
            Debug.LogWarning("URL GAME OPTION  error" + www_instance.error);
        }
        else
        {
            // Any exception while reading or applying the reply is caught and logged. Values
            // applied before the failing line stay applied.
            try
            {
            string www_text = www_instance.text;
            JsonData jsonData = JsonMapper.ToObject(www_text);
            string webName = jsonData["name"].ToString();
            string gid = jsonData["gid"].ToString();
            string chid = jsonData["chid"].ToString();
            string success = jsonData["success"].ToString();
            string weburl = jsonData["weburl"].ToString();
            string phpUrl = jsonData["php_s_addr"].ToString();
            string javaUrl = jsonData["java_s_addr"].ToString();

            if (success == "1")
            {
                GameDefines.isOpenSite = true;
                GameDefines.URL_SITE = weburl;
                GameDefines.webName = webName;
                main.AppData.softLabels_[(int)main.AppData.SOFT_SITE] = webName;
            }
            else
            {
                GameDefines.isOpenSite = false;
                GameDefines.URL_SITE = weburl;
                GameDefines.webName = webName;
                main.AppData.softLabels_[(int)main.AppData.SOFT_SITE] = webName;
            }

            if (phpUrl != null && phpUrl.Length > 0)
            {
                GameDefines.PHP_Server_Name = phpUrl;
                GameDefines.PHP_Server_Url_Change = true;
            }
            if (javaUrl != null && javaUrl.Length > 0)
            {
                // java_s_addr has the form "host:port"; for example, "host:9000" gives the login
                // address "host" and port 9000. With no colon nothing changes, and parts after a
                // second colon are ignored. 8000 is the fallback argument for the port parse.
                string[] urlList = javaUrl.Split(':');
                if(urlList.Length > 1)
                {
                    ThirdPartyPlatform.LoginAdress = urlList[0];
                    ThirdPartyPlatform.Port = StrParser.ParseDecInt(urlList[1], 8000);
                }
            }

            // ADchannelStr is stored whenever gdchannel is present. The AD call is made only when
            // Success_removeAD returns false and IsUseAdOff is set.
            if (jsonData["gdchannel"] != null)
            {
                string ADchannel = jsonData["gdchannel"].ToString();
                ADchannelStr = ADchannel;
                if (!main.AppData.Success_removeAD() && GameDefines.IsUseAdOff)
                {
                    TalkingDataGA.DoCallAD(ADchannel);
                }
            }
            }
            catch (Exception e)
            {
                Debug.LogWarning("URL GAME OPTION  parse error" + e.Message);
            }
        }

        Debug.LogWarning("URL GAME OPTION  waitLoadingLogin");
        GameDefines.waitLoadingLogin = true;
        yield return new WaitForSeconds(0.2f);
    }



    /// <summary>
    /// Expects "gameId|channelId", with an optional third field that replaces URL_GetGameOptions.
    /// For example, "100|1000" gives game ID 100 and channel "1000" and keeps the current URL. A
    /// non-integer game ID goes to ParseDecInt with fallback -1. This method only sets the flag;
    /// the request starts on the next Update.
    /// </summary>
    void CheckGameHttpOptionsCall(string resStr)
    {

        string[] resutlStrs = resStr.Split(new char[] { '|' });
        GameDefines.GAME_ID = StrParser.ParseDecInt(resutlStrs[0], -1);
        ThirdPartyPlatform.ChannelId = resutlStrs[1];
        Debug.LogWarning(ThirdPartyPlatform.ChannelId + "1111111111111111111111111111111");
        Debug.LogWarning(GameDefines.GAME_ID + "22222222222222222222222222222222222");
        if (resutlStrs.Length > 2)
        {
            GameDefines.URL_GetGameOptions = resutlStrs[2];
        }
        Debug.LogWarning("URL GAME OPTION  " + GameDefines.URL_GetGameOptions);
        isStartGetGameOptions = true;
    }

    /// <summary>
    /// initSDKOK also lets Update send the one-time "opengame" event.
    /// </summary>
    void CY_InitFinished(string str)
    {
        ThirdPartyPlatform.initSDKOK = true;         

        Debug.LogWarning("CY_InitFinished");
    }

    void CY_SetPayChannelID(string str)
    {
        ThirdPartyPlatform.PayChannelID = str;
    }

    public void CY_MovieAdOK(string str)
    {
    }

    /// <summary>
    /// Records the new order as status 1 under the current player and server and persists it before
    /// starting payment, so a later payment result can be matched to it through ClientPaySucess.
    /// Payment starts only when goods_id is in the shop list. Otherwise the order stays recorded at
    /// status 1.
    /// </summary>
    public void GetPayOrderIDSucess(string orderID, string goods_id, string val)
    {
        PayStruct data = new PayStruct();
        data.roleID = Globals.Instance.MGameDataManager.MActorData.PlayerID + string.Empty;
        data.orderID = orderID;
        data.productID = goods_id;
        data.serverID = Globals.Instance.MGameDataManager.MActorData.PresentServerID;
        data.status = 1;
        data.channelId = ThirdPartyPlatform.PayChannelID;
        data.gPurchaseToken = val;
        Debug.LogWarning("===================>goods_id : " + goods_id);
        updatePayOrderData(data);

        ShopListInfo goodInfo;
        MonkeyPlayerData monkeyPlayer = Globals.Instance.MGameDataManager.MActorData;
        if (Globals.Instance.MGameDataManager.MActorData.MShopListManager.shopListDictionary.TryGetValue(goods_id, out goodInfo))
        {
            Debug.Log("====================> : 通知Eclipse调用SDK支付接口");
            TalkingDataGA.CY_StartPayment(goodInfo.goods_id,
                                        goodInfo.goods_name,
                                        goodInfo.goods_price,
                                        goodInfo.goods_number,
                                        orderID,
                                        Globals.Instance.MGameDataManager.MActorData.PlayerID.ToString(),
                                        Globals.Instance.MGameDataManager.MActorData.PresentServerID,
                                        val);
        }
    }

    /// <summary>
    /// Takes the first order, in dictionary enumeration order, whose product matches and whose
    /// roleID equals the current player ID. It stores the store's receipt data on that order, moves
    /// it to status 2 and persists it. Status is not checked, so an order at any status can match.
    /// Returns that order ID, or an empty string when nothing matches; the callers use this to
    /// decide whether to restart the retry timer.
    /// </summary>
    string ClientPaySucess(String goods_id, string packageName, string purchaseToken, string appSignature, string appReceipt, int appflag)
    {
        foreach (PayStruct data in (M_PayDataDict.Values))
        {
            if (data.productID == goods_id && data.roleID == Globals.Instance.MGameDataManager.MActorData.PlayerID + string.Empty)
            {
                Debug.LogWarning("ClientPaySucess  " + packageName + "   " + purchaseToken + "   " + appReceipt + "   proID   " + data.productID);
                data.gPackageName = packageName;
                data.gPurchaseToken = purchaseToken;
                data.gSignature = appSignature;
                data.appReceipt = appReceipt;
                data.appflag = appflag;
                data.status = 2;
                updatePayOrderData(data);
                return data.orderID;
            }
        }

        return string.Empty;
    }


    //客户端返回Sdk回调，支付失败   call
    public void PayFailedOrder()
    {
        Debug.LogWarning("payFailOrder");
        PayFailed = true;
    }
    #region 服务端二次确认完成

    /// <summary>
    /// Builds a record that has only orderID and status 3 and merges it through updatePayOrderData.
    /// For a known order, productID, channelId and the receipt fields take the record's empty
    /// defaults, while roleID and serverID stay. An unknown order ID is added as a new entry.
    /// </summary>
    public void FinishPayOrder(string orderID)
    {
        PayStruct data = new PayStruct();
        data.orderID = orderID;
        data.status = 3;
        updatePayOrderData(data);
    }

    #endregion


    #region 服务器多次重复发6540解决
    /// <summary>
    /// Returns the first order for goodsID that is still at status 1 and moves it to 2, so a second
    /// call for the same goods does not return it again. Orders already at 2 or 3 are passed over.
    /// The status change is kept in memory only until the next updatePayOrderData call persists the
    /// table.
    /// </summary>
    public bool IfGetOrderFinish(string goodsID, out string orderID)
    {
        orderID = string.Empty;
        foreach (PayStruct data in (M_PayDataDict.Values))
        {
             if (data.productID.Equals(goodsID))
             {
                Debug.LogWarning("dict中有这个物品!!!!!!!!!!!!!!!!!!");
                if (data.status == 1)
                {
                    orderID = data.orderID;
                    data.status = 2;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The first order with a matching ID decides the result: true only at status 3. No match
    /// returns false.
    /// </summary>
    public bool IfPayOrderFinish(string orderID)
    {
        PayStruct data = null;
        foreach (PayStruct payI in (M_PayDataDict.Values))
        {
            if (payI.orderID.Equals(orderID))
            {
                if (payI.status == 3)
                    return true;
                else
                    return false;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Merges by orderID. An existing entry keeps its object, roleID and serverID and takes every
    /// other field from psData, empty values included. A new order ID stores psData itself. Every
    /// call rewrites the whole PlayerPrefs entry.
    /// </summary>
    void updatePayOrderData(PayStruct psData)
    {
        PayStruct data = null;
        if (M_PayDataDict.TryGetValue(psData.orderID, out data))
        {
            data.productID = psData.productID;
            data.status = psData.status;
            data.channelId = psData.channelId;
            data.gPackageName = psData.gPackageName;
            data.gPurchaseToken = psData.gPurchaseToken;
            data.gSignature = psData.gSignature;
            data.appReceipt = psData.appReceipt;
            data.appflag = psData.appflag;
        }
        else
        {
            M_PayDataDict.Add(psData.orderID, psData);
        }

        ReFlashPayLocalStorage();
    }
    /// <summary>
    /// Writes one line per order, with eleven tab-separated fields in the order that
    /// InitPayOrderDataFromLocalStorage reads them back, so changing one side requires changing the
    /// other. An empty table writes an empty string. A tab or newline inside a field would shift or
    /// split the record when it is read back.
    /// </summary>
    void ReFlashPayLocalStorage()
    {
        string localStore = string.Empty;

        if (M_PayDataDict.Count > 0)
        {
            foreach (PayStruct payS in (M_PayDataDict.Values))
            {
                // The first record is always longer than one character because it contains ten
                // tabs, so this adds a separator before each later record only.
                if (localStore.Length > 1)
                {
                    localStore += "\n";
                }
                localStore += payS.orderID + "\t";
                localStore += payS.productID + "\t";
                localStore += payS.status + "\t";
                localStore += payS.channelId + "\t";
                localStore += payS.gPackageName + "\t";
                localStore += payS.gPurchaseToken + "\t";
                localStore += payS.gSignature + "\t";
                localStore += payS.appReceipt + "\t";
                localStore += payS.appflag + "\t";
                localStore += payS.roleID + "\t";
                localStore += payS.serverID;

            }
        }

        PlayerPrefs.SetString("PayStoreData", localStore);
    }
    /// <summary>
    /// Loads the stored orders, drops completed ones at status 3, then rewrites storage so the
    /// dropped orders are removed. Each line needs at least eleven fields or indexing throws. A
    /// repeated order ID, or one already in the table, makes Dictionary.Add throw. Status and
    /// appflag fall back to 0 when they cannot be parsed.
    /// </summary>
    void InitPayOrderDataFromLocalStorage()
    {
        Debug.LogWarning("执行方法：InitPayOrderDataFromLocalStorage");
        string localStore = PlayerPrefs.GetString("PayStoreData");
        if (localStore.Length > 0)
        {
            string allDelimiter = "\n";
            string[] orderStrs = localStore.Split(allDelimiter.ToCharArray());//每单以回车分割
            foreach (string oStr in orderStrs)
            {
                string[] orders = oStr.Split('\t');
                PayStruct ps = new PayStruct();
                ps.orderID = orders[0];
                ps.productID = orders[1];
                ps.status = StrParser.ParseDecInt(orders[2], 0);
                ps.channelId = orders[3];
                ps.gPackageName = orders[4];
                ps.gPurchaseToken = orders[5];
                ps.gSignature = orders[6];
                ps.appReceipt = orders[7];
                ps.appflag = StrParser.ParseDecInt(orders[8], 0);
                ps.roleID = orders[9];
                ps.serverID = orders[10];

                if (ps.status != 3)
                {
                    Debug.LogWarning("不等于3!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    M_PayDataDict.Add(ps.orderID, ps);
                }
            }
        }

        ReFlashPayLocalStorage();
    }

    /// <summary>
    /// Resets the 18 s counter, so Update waits a full interval before calling again. The loop
    /// stops at the first status-2 order belonging to the current player and server.
    /// </summary>
    void RetryToGetPayItem()
    {
        m_waitTimeGetMoney = 0;
        foreach (PayStruct payI in (M_PayDataDict.Values))
        {
            if (payI.status == 2 && payI.roleID == Globals.Instance.MGameDataManager.MActorData.PlayerID + string.Empty
                && payI.serverID == Globals.Instance.MGameDataManager.MActorData.PresentServerID)
            {
                break;
            }
        }
    }
    void CY_SDKNoPlayerMovie(string str)
    {
        ThirdPartyPlatform.isSDKNeedPlayedMoving = false;
    }

    void CY_SetServerListChannelID(string strChannelID)
    {
        ThirdPartyPlatform.ServerListChannelID = strChannelID;
        ThirdPartyPlatform.ChannelId = strChannelID;
    }

    /// <summary>
    /// Parses "key=value|key=value" pairs, skipping any pair without exactly one '=', so values
    /// containing '=' are lost. Status "1" allows login and uses host as the server-list URL.
    /// Status "-1" blocks login and shows desp as the warning. Any other or missing status blocks
    /// login with "no open", except that an empty message allows it. For example,
    /// "host=h|status=-1|desp=closed" blocks with the warning "closed". isSDKSetAdressOK is set on
    /// every path.
    /// </summary>
    void CY_SetServerListURLStr(string resStr)
    {
        string host = string.Empty;
        string port = string.Empty;
        string desp = string.Empty;
        string resource_url = string.Empty;

        string isAllowLogin = string.Empty;


        string[] parmList = resStr.Split(new char[] { '|' });
        foreach (string paramer in parmList)
        {
            string[] childPar = paramer.Split('=');
            if (childPar.Length != 2)
                continue;
            switch (childPar[0])
            {
                case "host":
                    host = childPar[1];
                    break;
                case "port":
                    port = childPar[1];
                    break;
                case "desp":
                    desp = childPar[1];
                    break;
                case "resource_url":
                    resource_url = childPar[1];
                    break;
                case "status":
                    isAllowLogin = childPar[1];
                    break;
            }
        }

        if (isAllowLogin == "1")
        {
            GameDefines.ServerListURL = host;
            ThirdPartyPlatform.isCYAllowLogin = true;
            TalkingDataGA.CY_Event("gatewayok");
        }
        else if (isAllowLogin == "-1")
        {
            ThirdPartyPlatform.isCYAllowLogin = false;
            ThirdPartyPlatform.CYLoginWarningStr = desp;
        }
        else
        {
            if (resStr.Length > 0)
            {
                ThirdPartyPlatform.isCYAllowLogin = false;
                ThirdPartyPlatform.CYLoginWarningStr = "no open";
            }
            else
            {
                ThirdPartyPlatform.isCYAllowLogin = true;
            }

        }
        ThirdPartyPlatform.isSDKSetAdressOK = true;
    }


    /// <summary>
    /// Expects "&lt;mscript&gt;_&lt;admob&gt;"; for example, "true_false" turns MScript on and
    /// AdMob off. A message without '_' throws IndexOutOfRangeException. Here useSDKLogin can only
    /// be turned off, and IsUseAdOff is only turned on, when both parts are "true".
    /// </summary>
    void CY_IfUseSDKLogin(string use)
    {
        string[] AD_MScript = use.Split('_');
        GameDefines.ADMOB_ENABLE = AD_MScript[1].Equals("true");
        GameDefines.SetUseMScript(AD_MScript[0].Equals("true"));
        GameDefines.sdkHasTellUseMScript = true;
        if (!GameDefines.useMScript)
            ThirdPartyPlatform.useSDKLogin = false;

        if (GameDefines.useMScript && GameDefines.ADMOB_ENABLE)
            GameDefines.IsUseAdOff = true;
    }

    void CY_Login(string str)
    {
        AndroidLogin(str);
    }
    void CY_StartUmeng(string channel_id)
    {
    }

    /// <summary>
    /// The "sdkloginsucess" event is sent before parsing, whatever the outcome. All data fields are
    /// read before the state code is checked, so they must exist even on failure. State code 300 or
    /// 600 stores the session, channel, verify ID and platform name and reports success. Any other
    /// code clears the session and reports failure.
    /// </summary>
    public static void AndroidLogin(string jsonstr)
    {
        //登陆成功
        TalkingDataGA.CY_Event("sdkloginsucess");
        JsonData dataNode = JsonMapper.ToObject(jsonstr);
        string s = dataNode["state_code"].ToString();
        JsonData logInNode = dataNode["data"];
        string session = logInNode["validateInfo"].ToString();
        string channelId = logInNode["channel_id"].ToString();
        string opcode = logInNode["opcode"].ToString();
        string verifyId = logInNode["verifyId"].ToString();
        string platformName = logInNode["platformname"].ToString();
        Debug.LogWarning("Channel from json  :   " + channelId);
        if (s == "300" || s == "600")
        {
            ThirdPartyPlatform.SessionId = session;
            ThirdPartyPlatform.ChannelId = channelId;
            ThirdPartyPlatform.verifyId = verifyId;
            ThirdPartyPlatform.PlatformName = platformName;
            ThirdPartyPlatform.OnLogin(true);
        }
        else
        {
            ThirdPartyPlatform.SessionId = string.Empty;
            ThirdPartyPlatform.OnLogin(false);
        }
    }
    /// <summary>
    /// Reads the channel from the top-level "channelid" key, unlike the Android payload. It always
    /// reports success without checking a state code.
    /// </summary>
    private void IOSLogin(string jsonstr)
    {
        TalkingDataGA.CY_Event("sdkloginsucess");
        Debug.Log("MSG_CY_       " + jsonstr);

        JsonData dataNode2 = JsonMapper.ToObject(jsonstr);
        string channelId = dataNode2["channelid"].ToString();
        Debug.Log("MSG_CY_       " + channelId);

        JsonData logInNode = dataNode2["data"];
        string session = logInNode["validateInfo"].ToString();
        Debug.Log("MSG_CY_       " + session);

        ThirdPartyPlatform.SessionId = session;
        ThirdPartyPlatform.ChannelId = channelId;
        ThirdPartyPlatform.OnLogin(true);

    }

    void CY_Logout(string str)
    {
        Globals.Instance.Is_NextFlagRestart = true;
    }
    /// <summary>
    /// A null or empty version turns SDK login off. Any other value turns it on and stores the
    /// version.
    /// </summary>
    void SetSDKVerison(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            ThirdPartyPlatform.useSDKLogin = false;
        }
        else
        {
            ThirdPartyPlatform.useSDKLogin = true;
            ThirdPartyPlatform.SDKVersion = version;
            Debug.LogError("SDK_Version  = " + version);
        }
    }
    /// <summary>
    /// Only "1" and "0" change the flag; any other value leaves it as it was.
    /// </summary>
    void ShowWeiChatShare(string share)
    {
        if (share == "1")
        {
            ThirdPartyPlatform.ShowWeiChatShare = true;

        }
        else if (share == "0")
        {
            ThirdPartyPlatform.ShowWeiChatShare = false;
        }
    }
    void SetPlatformName(string name)
    {
        ThirdPartyPlatform.PlatformName = name;
    }
    void CYErrorLog(string str)
    {
    }
    /// <summary>
    /// Lowercases the message and splits it on '_'. Field 2 picks quality tier 1, 2 or 3, giving
    /// 20, 25 or 30 fps with LOW, NORMAL or PERFECT; any other value keeps the current frame rate
    /// and quality. Field 3 becomes SDKDelay through float.Parse, which uses the current culture
    /// and throws on non-numeric text. For example, "a_b_2_0.5" gives 25 fps, NORMAL and a delay of
    /// 0.5. Fewer than four fields throws.
    /// </summary>
    void IOS_setGameSetting(string deviceName)
    {
        Debug.LogWarning("IOS_setGameSetting   start" + deviceName);
        string[] result = deviceName.ToLower().Split('_');

        if (result[2] == "1")
        {
            Application.targetFrameRate = 20;

            ThirdPartyPlatform.SetGameQuality(ThirdPartyPlatform.GameQuality.LOW);
        }
        else if (result[2] == "2")
        {
            Application.targetFrameRate = 25;
            ThirdPartyPlatform.SetGameQuality(ThirdPartyPlatform.GameQuality.NORMAL);
        }
        else if (result[2] == "3")
        {
            Application.targetFrameRate = 30;
            ThirdPartyPlatform.SetGameQuality(ThirdPartyPlatform.GameQuality.PERFECT);
        }
        ThirdPartyPlatform.SDKDelay = float.Parse(result[3]);
        Debug.Log(Application.targetFrameRate + "targetFrameRate");
    }

    void AppEnterBackground()
    {
        Globals.Instance.MGSNetManager.Disconnect();
    }

    void SetDeviceToken(string token)
    {
        ThirdPartyPlatform.DeviceToken = token;
    }
    void ShowUrlLink(string str)
    {
        ThirdPartyPlatform.UseLink = true;
    }
    void ShowPlayerCenter(string str)
    {
        ThirdPartyPlatform.ShowPlayerCenter = true;
    }
    void ShowCustomerService(string str)
    {
        ThirdPartyPlatform.ShowCustomerService = true;
    }
    /// <summary>
    /// A null or empty URL leaves both the forum flag and ForumUrl unchanged.
    /// </summary>
    void ShowForun(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            ThirdPartyPlatform.ShowForum = true;
            ThirdPartyPlatform.ForumUrl = str;
        }
    }
    /// <summary>
    /// Expects "start-end"; for example, "5-20" sets the IDs to 5 and 20. Text without '-' is
    /// ignored. A non-integer part, or a leading minus that leaves an empty first part, makes
    /// int.Parse throw.
    /// </summary>
    void SetGameServersRange(string str)
    {
        if (str.Contains("-"))
        {
            string[] serversRange = str.Split('-');
            ThirdPartyPlatform.GameServerStartID = int.Parse(serversRange[0]);
            ThirdPartyPlatform.GameServerEndID = int.Parse(serversRange[1]);
        }
    }

    void ForbidActiveCode(string str)
    {
        ThirdPartyPlatform.ForbidActiveCode = true;
    }

    void SetChannelPayParam(string str)
    {
        ThirdPartyPlatform.ChannelPayParam = str;
    }


    void SetChannelIDLong(string str)
    {

        ThirdPartyPlatform.ChannelID_Long = str;

    }


    /// <summary>
    /// Once this flag is set, Update calls Application.Quit on every frame.
    /// </summary>
    void DoApplicationQuit()
    {
        _BSDKApplicationQuit = true;

    }

    void NeedCallSDKQuit()
    {
        
        //java代码通知native资源将要释放(SDK尚未开始调用游戏退出前)

        GameDefines.B_NeedCallSDKQuit = true;        
    }

    void DoSDKCallQuit()
    {
        //待java代码的SDK调用了java退出处理后所做的操作

        main.Main.GetInstance().Terminate();
    }

    void BackButtonBack(string str)
    {
    }

    void CYpaymentSuccessed(string resData)
    {
        Debug.LogWarning(resData);
    }
    void CYpaymentFailed(string resData)
    {
        Debug.LogWarning(resData);
    }

    /// <summary>
    /// Expects five tab-separated fields: channel, product, package, token and flag. It matches the
    /// order through ClientPaySucess with appflag 1, and when an order matches, the retry timer
    /// restarts. Fewer than five fields throws.
    /// </summary>
    void ZJ_AndroidPaySucess(string payResult)
    {

        string[] reStr = payResult.Split('\t');
        string channelid = reStr[0];
        string productID = reStr[1];
        string packageName = reStr[2];
        string token = reStr[3];
        string appflag = reStr[4];
        int flag = 1;
        string appReceipt = string.Empty;

        Debug.LogWarning("GooglepayOK channelID " + channelid + " _productID  " + productID + " _packageName " + packageName + "  _token   " + token);
        string androidOrderID = ClientPaySucess(productID, packageName, token, appflag, string.Empty, flag);

        if (androidOrderID.Length > 0)
        {
            RetryToGetPayItem();
        }
    }

    /// <summary>
    /// Splits the message on '[' into product, flag text and receipt, and matches it with appflag
    /// 2. A receipt that contains '[' is cut short at that point.
    /// </summary>
    void ZJ_IOSPaySucess(string payResult)
    {
        string[] reStr = payResult.Split('[');
        string productID = reStr[0];
        string appflag = reStr[1];
        string appReceipt = reStr[2];
        int flag = 2;
        string packageName = string.Empty;
        string purchaseToken = string.Empty;

        Debug.LogWarning("ApplepayOK channelID " + ThirdPartyPlatform.PayChannelID + " _productID  " + productID + " _appReceipt " + appReceipt);
        string applepayOrderID = ClientPaySucess(productID, packageName, purchaseToken, string.Empty, appReceipt, flag);

        if (applepayOrderID.Length > 0)
        {
            RetryToGetPayItem();
        }
    }
    /// <summary>
    /// Clears the shop dictionary, then builds one ShopListInfo per '&amp;'-separated block. Within
    /// a block, each newline-separated "key:value" line sets one field. Lines with no colon or with
    /// more than one are skipped, and unknown keys are ignored. For example,
    /// "goods_id:g1\ngoods_price:6&amp;&amp;&amp;goods_id:g2" yields two entries. Each entry is
    /// passed on even if none of its keys matched.
    /// </summary>
    void CYGoodsListSuccessed(String argvs)
    {

        MonkeyPlayerData _actorData = Globals.Instance.MGameDataManager.MActorData;
        _actorData.MShopListManager.shopListDictionary.Clear();
        string[] resourceArray = argvs.Split(majorDelimiter.ToCharArray());
        foreach (string majorPart in resourceArray)
        {
            if (majorPart == string.Empty)
            {
                continue;
            }
            ShopListInfo sl = new ShopListInfo();
            Debug.Log("[ParseReceiveParams]: the argvs is " + argvs);
            string[] parameters = majorPart.Split(assignDelimiter1.ToCharArray());
            foreach (string entrySubPart in parameters)
            {
                string[] minorParameter = entrySubPart.Split(assignDelimiter2.ToCharArray());

                if (minorParameter.Length != 2)
                {
                    Debug.Log("[U3d2NdReceiver]: The parameters has some invalid data,early break.");
                    continue;
                }

                switch (minorParameter[0])
                {
                    case "type":
                        sl.type = minorParameter[1];
                        break;
                    case "goods_register_id":
                        sl.goods_register_id = minorParameter[1];
                        break;
                    case "goods_price":
                        sl.goods_price = minorParameter[1];
                        break;
                    case "goods_number":
                        sl.goods_number = minorParameter[1];
                        break;
                    case "goods_describe":
                        sl.goods_describe = minorParameter[1];
                        break;
                    case "goods_id":
                        sl.goods_id = minorParameter[1];
                        break;
                    case "goods_icon":
                        sl.goods_icon = minorParameter[1];
                        break;
                    case "goods_name":
                        sl.goods_name = minorParameter[1];
                        break;
                    case "goods_danwei":
                        sl.goods_DanWei = minorParameter[1];
                        break;
                }
            }

            _actorData.UpdatePlayerGoodsDataFromBilling(sl);

        }

        Debug.LogWarning(argvs);
    }


    /// <summary>
    /// One payment order. Status 0 is the default before any stage. The Android and iOS paths here
    /// set appflag to 1 and 2.
    /// </summary>
    public class PayStruct
    {
        public int status = 0;//1请求，2获得，3完成
        public int appflag;
        public string orderID = string.Empty;
        public string roleID = string.Empty;
        public string productID = string.Empty;
        public string serverID = string.Empty;
        public string channelId = string.Empty;
        public string gPackageName = string.Empty;
        public string gPurchaseToken = string.Empty;
        public string gSignature = string.Empty;
        public string appReceipt = string.Empty;
    }

    /// <summary>
    /// Orders keyed by order ID. Lookups by product, player or server scan the values.
    /// </summary>
    private Dictionary<string, PayStruct> M_PayDataDict = new Dictionary<string, PayStruct>();

    void Update()
    {
        if (isStartGetGameOptions)
        {
            Debug.LogWarning("Game_ID:  " + GameDefines.GAME_ID + "  ChannelID:  " + ThirdPartyPlatform.ChannelId);
            StartCoroutine(CheckGameHttpOptions(GameDefines.GAME_ID + string.Empty, ThirdPartyPlatform.ChannelId));
            isStartGetGameOptions = false;
        }

        // This counter keeps growing between retries; only RetryToGetPayItem resets it.
        m_waitTimeGetMoney += Time.deltaTime;
        if (m_waitTimeGetMoney > WaitTimeToGetMoney)
        {
            Debug.LogWarning("CYReceiver");
            RetryToGetPayItem();
        }
        m_waitTimeGetTime += Time.deltaTime;
        if (m_waitTimeGetTime > WaitTimeToGetTime)
        {
            m_waitTimeGetTime = 0;
            TalkingDataGA.GetRealTimeSinceStartup();

            // Compares wall-clock time elapsed since the baseline with device-clock time elapsed
            // since its baseline. For example, 10000 against 7000 differs by 3000, which is more
            // than 2000, so RealTimeError is set. Otherwise, once wall-clock elapsed time passes
            // 300000, both baselines move to the latest pair so that drift is measured over
            // shorter spans. Before any CY_RealTimeSinceStartup call, all four values are 0 and
            // the difference is 0.
            if (Mathf.Abs(G_NowTime - G_StartTime - (G_NowStartTime - G_MechineStartTime)) > 2000)
                RealTimeError = true;
            else if (G_NowTime - G_StartTime > 300000)
            {
                G_StartTime = G_NowTime;
                G_MechineStartTime = G_NowStartTime;
            }
        }


        if (_BSDKApplicationQuit)
        {
            Application.Quit();
        }

        // The "opengame" event waits for initSDKOK and then fires once.
        if (!is_Event_open_game)
        {
            if (ThirdPartyPlatform.initSDKOK)
            {
                //统计OPEN_GAME
                is_Event_open_game = true;

                TalkingDataGA.CY_Event("opengame");
            }
        }
    }
}
