/*
 * Builds client-to-server request messages for login, account binding, role creation, entering the
 * game, stored game-data uploads, payments and mail, and turns queued packets into protobuf bytes.
 * A request method fills a freshly created generated request object from its arguments and from
 * shared static settings in GameDefines, ThirdPartyPlatform and Globals. It then wraps that object
 * in a Packet, with m_object holding the request and m_packetType holding the opcode, and hands
 * the packet to Globals.Instance.MGSNetManager.Send. The static GetSendData picks the request type
 * to cast m_object to by looking only at the opcode, so the opcode a method sets and the object it
 * stores must agree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cryptography;
using UnityEngine;
using rennotia;
using ProtoBuf;
using Assets.MonkeyScript;


/// <summary>
/// Holds no per-request state: each method builds a new Packet and request object per call, so
/// repeated or interleaved calls do not share data through this class.
/// </summary>
public class NetSender
{
    /// <summary>
    /// The explicit static constructor below stops C# from marking the type beforefieldinit, so
    /// this single instance is created when the type is first used rather than at an earlier point
    /// the runtime picks.
    /// </summary>
    private static readonly NetSender instance = new NetSender();
    /// <summary>
    /// Private, so no code outside the class can create another sender; everything goes through
    /// Instance.
    /// </summary>
    private NetSender() { }
    static NetSender() { }
    public float NetSenderTime;

    #region //探索相关
    /// <summary>
    /// 探索开始
    /// </summary>
    public void Explore_Start_Req()
    {
    }
    /// <summary>
    /// 手动探索
    /// </summary>
    public void Explore_Manual_Req()
    {
    }
    /// <summary>
    /// 自动探索
    /// </summary>
    /// <param name="startExploreId"></param>
    /// <param name="endExploreId"></param>
    public void Explore_Auto_Req(int startExploreId, int endExploreId)
    {
    }
    /// <summary>
    /// 探索跳过
    /// </summary>
    public void Explore_Skip_Req()
    {
    }
    /// <summary>
    /// 探索消费瞬间完成 
    /// </summary>
    public void Explore_Skip_Cost_Req()
    {
    }
    /// <summary>
    /// 刷新随机事件
    /// </summary>
    public void Explore_Refresh_Req()
    {
    }
    #endregion

    public static NetSender Instance
    {
        // Returns the same object on every call.
        get { return instance; }
    }

    #region//协议发送==============================================================
    /// <summary>
    /// 发送心跳
    /// </summary>
    public void RequestHeartBeat()
    {

        // The role id written here is a fixed value. GetSendData serializes this packet through
        // its C2GS_HEARTBEAT_REQ branch.
        Packet packet = new Packet();
        C2GS_Heartbeat_Req req = new C2GS_Heartbeat_Req();
        req.roleId = 6;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_HEARTBEAT_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 检查channel
    /// </summary>
    /// <param name="channelId"></param>
    [PacketSequence(PacketOpcode.CHANNEL_AND_VERSION_REQ, true, false)]
    public void RequestCheckChannelAndVersion(string channelId, string versionNum, string sdkVersion)
    {
        // The analytics event is recorded first, before the request is built or sent.
        TalkingDataGA.CY_Event("checkversion");//check chanel and version package
        Packet packet = new Packet();
        C2LS_Channel_And_Version_Req req = new C2LS_Channel_And_Version_Req();
        // Device id comes from the network manager; system and game id come from static platform
        // and game settings rather than from the arguments.
        req.deviceUniqueID = Globals.Instance.MGSNetManager.GetUserMacDevice();
        req.channelId = channelId;
        req.versionNum = versionNum;
        req.sdkVersion = sdkVersion;
        req.system = ThirdPartyPlatform.System;
        req.gameId = GameDefines.GAME_ID;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.CHANNEL_AND_VERSION_REQ;
        Debug.Log("send check channelandversion ");
        Globals.Instance.MGSNetManager.Send(packet);
    }


    /// <summary>
    /// 第三方登录
    /// </summary>
    [PacketSequence(PacketOpcode.VERIFY_SESSION_REQ, true, false)]
    public void RequestTh3PlatformVerifySession(string seesionId, string platform, string sdkVersion, int _flag)
    {
        // Recorded before any field is filled, like the other login steps.
        TalkingDataGA.CY_Event("reqlogin");
        Packet packet = new Packet();
        C2LS_Verify_Session_Req req = new C2LS_Verify_Session_Req();
        req.deviceUniqueID = Globals.Instance.MGSNetManager.GetUserMacDevice();
        req.sessionId = seesionId;
        req.channelId = platform;
        req.gameId = GameDefines.GAME_ID;
        req.pmtChannelId = ThirdPartyPlatform.ChannelID_Long;
        req.sdkVersion = sdkVersion;
        req.system = ThirdPartyPlatform.System;
        // The selected server id is held as a string in actor data and converted here with
        // StrParser. RequestLoginProof uses int.Parse instead.
        req.serverId = StrParser.ParseDecInt(Globals.Instance.MGameDataManager.MActorData.PresentServerID, 0);
        req.verifyId = ThirdPartyPlatform.verifyId;
        // The caller's _flag is passed through unchanged.
        req.bindFlag = _flag;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.VERIFY_SESSION_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    //4、登录逻辑服：确认账号

    [PacketSequence(PacketOpcode.LOGIN_CHALLENGE_REQ, true, false)]
    public void RequestLoginChallenge(string account, string deviceUniqueId, string cooperateId)
    {
        // This analytics tag marks the first of two login steps. RequestLoginProof logs the
        // second.
        TalkingDataGA.CY_Event("loginsessionone");//send accountname to server
        Packet packet = new Packet();
        C2LS_Login_Challenge_Req req = new C2LS_Login_Challenge_Req();
        req.accountName = account;
        req.deviceUniqueID = deviceUniqueId;
        req.cooperateID = cooperateId;
        req.pmtChannelId = ThirdPartyPlatform.ChannelID_Long;

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.LOGIN_CHALLENGE_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    [PacketSequence(PacketOpcode.LOGIN_PROOF_REQ, true, false)]
    public void RequestLoginProof(byte[] a, byte[] m1, string sdkVersion, int gameID)
    {
        TalkingDataGA.CY_Event("loginsessiontwo");
        Packet packet = new Packet();
        C2LS_Login_Proof_Req req = new C2LS_Login_Proof_Req();
        // a and m1 are placed into the request exactly as given; this method does no computation
        // on them.
        req.a = a;
        req.m1 = m1;
        req.sdkVersion = sdkVersion;
        // int.Parse throws if Setting_GameServerID is null or not a decimal integer, so a bad
        // setting stops the method before anything is sent.
        req.serverId = int.Parse(GameDefines.Setting_GameServerID);
        req.gameId = gameID;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.LOGIN_PROOF_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 选服
    /// 
    /// </summary>
    /// <param name="serverId"></param>
    ///4、登录逻辑服：确认账号
    [PacketSequence(PacketOpcode.CONFORM_SERVER_REQ, true, false)]
    public void RequestLoginConfirmGameServer(long accountId, int serverId, string actCode = "-1")
    {
        Packet packet = new Packet();
        C2LS_Confirm_Server_Req req = new C2LS_Confirm_Server_Req();

        // When the caller omits actCode, the string "-1" is sent as activationCode.
        req.accountID = accountId;
        req.serverID = serverId;
        req.gameId = GameDefines.GAME_ID;
        req.distributeChannelID = ThirdPartyPlatform.ChannelId;
        req.activationCode = actCode;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.CONFORM_SERVER_REQ;
        UnityEngine.Debug.Log("[NetSenders]: call  ReceiveLoginConfirmGameServer");
        Globals.Instance.MGSNetManager.Send(packet);
    }


    /// <summary>
    /// 账户绑定
    /// </summary>
    /// <param name="password"></param>
    [PacketSequence(PacketOpcode.USER_BINDING_REQ, true, false)]
    public void RequestUserBinding(string account, string password)
    {
        // The account and plain password are stored in GameDefines before hashing, so they stay
        // set even if a later step throws.
        GameDefines.Setting_LoginName = account;
        GameDefines.Setting_LoginPass = password;

        string primaryKeyStr = "ACCOUNT_SALT_PLACEHOLDER";
        // Only the MD5 hash of the password with the fixed key string appended goes into the
        // request. For password p, the request carries MD5(p + key), never p itself.
        string pswMD5 = HashUtilities.CalculateMD5Hash(password + primaryKeyStr);
        string UDID = Globals.Instance.MGSNetManager.M_udid;
        string cooperateID = "cy";
        // Concatenating with string.Empty turns a null M_udid into an empty string, so
        // deviceUniqueID is never null here.
        UDID += string.Empty;
        cooperateID = "cy";
        Packet packet = new Packet();
        C2LS_Account_Bind_Req req = new C2LS_Account_Bind_Req();
        req.accountName = account;
        req.password = pswMD5;
        req.deviceUniqueID = UDID;
        req.cooperateID = cooperateID;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.USER_BINDING_REQ;
        Globals.Instance.MGSNetManager.Send(packet);

    }


    /// <summary>
    ///强制执行账户绑定角色解除绑定（库里有此账号，但是DB中此deviceId不是我们）
    /// </summary>
    [PacketSequence(PacketOpcode.USER_UNBINDING_REQ, true, false)]
    public void RequestUserUnbinding(string account)
    {
        string UDID = Globals.Instance.MGSNetManager.M_udid;
        // An empty stored device id is replaced with Unity's deviceUniqueIdentifier. That value is
        // also written back through SetUserMacDerivce, so later requests read the same id.
        if (UDID.Length < 1)
        {
            Globals.Instance.MGSNetManager.SetUserMacDerivce(UnityEngine.SystemInfo.deviceUniqueIdentifier);
            UDID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        }
        string cooperateID = "cy";
        // With a null or empty account, the device id doubles as the account name. For example,
        // account "" and device id "X" send accountName "X".
        if (string.IsNullOrEmpty(account))
        {
            account = UDID;
        }
        UDID += string.Empty;
        cooperateID = "cy";

        Packet packet = new Packet();
        C2LS_Account_Unbind_Req req = new C2LS_Account_Unbind_Req();
        req.accountName = account;
        req.deviceUniqueID = UDID;
        req.cooperateID = cooperateID;

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.USER_UNBINDING_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }


    //14、游戏逻辑服：断线重连
    [PacketSequence(PacketOpcode.C2GS_RECONNECT_REQ, true, false)]
    public void RequestReConnectGameServer(long roleID)
    {

        Packet packet = new Packet();
        C2GS_Reconnection_Req req = new C2GS_Reconnection_Req();
        // The server is given only the role id to reattach the session.
        req.roleId = roleID;

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_RECONNECT_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }



    /// <summary>
    /// 检查名称重复
    /// </summary>
    /// <param name="name"></param>
    /// 随机角色名称
    [PacketSequence(PacketOpcode.Check_Player_Name_Res, true, false)]
    public void RequestCheckRandomNameRepeat(string name)
    {
        // The opcode is Check_Player_Name_Res although the object is a request. GetSendData maps
        // that same opcode to C2GS_Check_Player_Name_Req, so the two must change together.
        Packet packet = new Packet();
        C2GS_Check_Player_Name_Req req = new C2GS_Check_Player_Name_Req();
        req.roleName = name;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.Check_Player_Name_Res;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    /// 请求创建角色
    /// 
    [PacketSequence(PacketOpcode.C2GS_CREATE_ROLE_REQ, true, true)]
    public void RequestCreatePlayer(string roleName, int gender, int countryID, string avatarName)
    {
        Packet packet = new Packet();
        C2GS_Create_Player_Req req = new C2GS_Create_Player_Req();
        // Only the platform device token, roleName, avatarName (as roleAvatar) and gender (as
        // roleSex) are copied into the request.
        req.deviceToken = ThirdPartyPlatform.DeviceToken;
        req.roleName = roleName;
        req.roleAvatar = avatarName;
        req.roleSex = gender;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_CREATE_ROLE_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }


    /// <summary>
    /// 请求进入游戏
    /// </summary>
    /// 登录游戏服：进入游戏

    [PacketSequence(PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ, true, true)]
    public void RequestEnterGameServer(long roleID, string sessionKey, string[] nodeVersion)
    {
        UnityEngine.Debug.Log("[NetSender]: RequestEnterGameServer Begin send");

        Packet packet = new Packet();
        C2GS_Enter_Game_Req req = new C2GS_Enter_Game_Req();
        req.roleId = roleID;
        req.gameId = GameDefines.GAME_ID;
        req.deviceToken = ThirdPartyPlatform.DeviceToken;

        // The node list is cleared before it is refilled, so the request carries exactly one node
        // per nodeVersion entry.
        req.nodeList.Clear();
        // nodeId is the array position. For example, {"1.0", "1.2"} becomes the nodes (0, "1.0")
        // and (1, "1.2"). A null array throws before anything is sent.
        for (int i = 0; i < nodeVersion.Length; i++)
        {
            C2GS_Enter_Game_Req.node tempnode = new C2GS_Enter_Game_Req.node();
            tempnode.nodeId = i;
            tempnode.version = nodeVersion[i];
            req.nodeList.Add(tempnode);
        }
        // The device model is always sent as 0.
        req.deviceModel = 0;
        UnityEngine.Debug.Log("[NetSender]: RequestEnterGameServer req.deviceModel is " + req.deviceModel);
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
        UnityEngine.Debug.Log("[NetSender]: RequestEnterGameServer End send");
    }

    /// <summary>
    /// 向服务器请求OSS相关KEY
    /// </summary>
    [PacketSequence(PacketOpcode.C2GS_OSS_GET_BUCKET_KEY_REQ, true, false)]
    public void RequestOssKey(int keyType)
    {
    }

    /// <summary>
    /// 向服务器请求战报列表
    /// </summary>
    [PacketSequence(PacketOpcode.C2GS_OSS_GET_BUCKET_REQ, true, false)]
    public void RequestGetScordList()
    {
        Packet packet = new Packet();
        // The request has no fields; the opcode alone asks for the list.
        C2GS_OSS_Get_Bucket_Req req = new C2GS_OSS_Get_Bucket_Req();

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_OSS_GET_BUCKET_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 向服务器请求发布战报
    /// </summary>
    [PacketSequence(PacketOpcode.C2GS_OSS_PUT_BUCKET_REQ, true, false)]
    public void RequestSaveScord(string fileName, string scordName, long gold, string gameTime, int _type, int index)
    {
        Packet packet = new Packet();
        C2GS_OSS_Put_Bucket_Req req = new C2GS_OSS_Put_Bucket_Req();
        // Arguments map onto differently named fields: scordName to objKey, gameTime to saveTime,
        // _type to type, and index to bufIndex.
        req.fname = fileName;
        req.objKey = scordName;
        req.gold = gold;
        req.saveTime = gameTime;
        req.type = _type;
        req.bufIndex = index;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_OSS_PUT_BUCKET_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    [PacketSequence(PacketOpcode.C2GS_OSS_NOTIFY_End_REQ, true, false)]
    public void RequestCheckSaveResult(int operateId, int result, string md5)
    {
        Packet packet = new Packet();
        C2GS_OSS_Notify_End_Req req = new C2GS_OSS_Notify_End_Req();
        // All three values are passed through unchanged; md5 is not computed here.
        req.operateId = operateId;
        req.result = result;
        req.md5 = md5;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_OSS_NOTIFY_End_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 删除战报
    /// </summary>
    /// <param name="operateId"></param>
    [PacketSequence(PacketOpcode.C2GS_OSS_DEL_BUCKET_REQ, true, false)]
    public void RequestDelScord(int operateId)
    {
        Packet packet = new Packet();
        C2GS_OSS_Del_Bucket_Req req = new C2GS_OSS_Del_Bucket_Req();
        // The record to delete is identified by operateId alone.
        req.operateId = operateId;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_OSS_DEL_BUCKET_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }



    /// <summary>
    /// 请求充值添加订单
    /// </summary>
    public void RequestPayAddOrder(string goodsID, string Paychnl, string loginChannel)
    {
        UnityEngine.Debug.LogWarning("************send orderID data to server ****************");
        Packet packet = new Packet();
        C2GS_Pay_Add_Order_Req req = new C2GS_Pay_Add_Order_Req();
        req.goodId = goodsID;
        // Each order is for a single unit of the goods, and the remark is always empty.
        req.goodNumber = 1;
        // The pay channel arrives as a string and is converted to the int field with StrParser.
        req.channel = StrParser.ParseDecInt(Paychnl, 0);
        req.remark = string.Empty;
        req.publishChannel = loginChannel;
        req.extra = ThirdPartyPlatform.ChannelPayParam;

        packet.m_object = req;
        // The opcode is PAY_ADD_ORDER_REQ, which GetSendData maps back to C2GS_Pay_Add_Order_Req.
        packet.m_packetType = PacketOpcode.PAY_ADD_ORDER_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 查询玩家充值信息
    /// </summary>
    public void Get_Player_Pay_Info_Req()
    {
        Packet packet = new Packet();
        // The request has no fields; the opcode alone asks for the pay info.
        C2GS_Get_Player_Pay_Info_Req req = new C2GS_Get_Player_Pay_Info_Req();

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Get_Player_Pay_Info_Req;
        Globals.Instance.MGSNetManager.Send(packet);

    }

    public void SendServer_PaySucess(string _channelID, string _packageName, string _productID, string _token, string _Signature, string _appReceipt, int _AppleOrGoogle, string orderID)
    {
        Packet packet = new Packet();
        // Store receipt data is copied field by field: _packageName to gPackageName, _token to
        // gPurchaseToken, _Signature to gSignature, and _AppleOrGoogle to payFlag.
        C2GS_Pay_Order_Confirm_Notify_Req req = new C2GS_Pay_Order_Confirm_Notify_Req();
        req.channelId = _channelID;
        req.productId = _productID;
        req.gPackageName = _packageName;
        req.gPurchaseToken = _token;
        req.gSignature = _Signature;
        req.appReceipt = _appReceipt;
        req.payFlag = _AppleOrGoogle;
        req.orderId = orderID;

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.PAY_ORDER_CONFIRM_NOTIFY_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }
    /// <summary>
    /// Tdata日志请求
    /// </summary>
    public void SendMdDataReq(int type, string logBodydata)
    {
        Packet packet = new Packet();
        C2GS_Md_Log_Req req = new C2GS_Md_Log_Req();
        // Concatenating with string.Empty turns the int type into text, so 3 becomes "3".
        req.logType = type + string.Empty;
        req.logBody = logBodydata;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Md_Log_Req;
    }

    /// <summary>
    /// 兑换码请求
    /// </summary>
    public void SendDuihuanma(string Duihuanma)
    {
        Packet packet = new Packet();
        C2GS_Redeem_Code_Exchange_Req req = new C2GS_Redeem_Code_Exchange_Req();
        // The redeem code is sent exactly as given, without trimming or validation.
        req.redeemCode = Duihuanma;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Redeem_CODE_Exchange_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 获取邮件列表
    /// </summary>
    public void GetMailList(int fromNum, int toNum)
    {
        Packet packet = new Packet();
        C2GS_Mail_List_Req req = new C2GS_Mail_List_Req();
        // The range bounds are passed through as given; this method does not check them.
        req.from = fromNum;
        req.to = toNum;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Mail_List_Req;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 读邮件
    /// </summary>
    public void ReadMail(long nMailID)
    {
        Packet packet = new Packet();
        C2GS_Mail_Read_Req req = new C2GS_Mail_Read_Req();
        req.mailId = nMailID;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Mail_Read_Req;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 发邮件
    /// </summary>
    public enum SENDMAIL_TYPE
    {
        /// <summary>
        /// SendMail takes a plain int, so a member of this enum is passed as
        /// (int)SENDMAIL_TYPE.army_Email and so on. These numbers go straight into mailType.
        /// </summary>
        other_email = 0,
        army_Email = 13, //打仗战报
    }
    public void SendMail(string sRecvRoleName, string sContext, int email_type)
    {
        Packet packet = new Packet();
        C2GS_Mail_Send_Req req = new C2GS_Mail_Send_Req();

        // The recipient is identified by role name, not by id.
        req.recvRoleName = sRecvRoleName;
        req.context = sContext;
        req.mailType = email_type;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Mail_Send_Req;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 删邮件
    /// </summary>
    public void DeleteMail(long nMailID)
    {
        Packet packet = new Packet();
        C2GS_Mail_Delete_Req req = new C2GS_Mail_Delete_Req();
        // The mail to delete is identified by its id alone.
        req.mailId = nMailID;

        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Mail_Delete_Req;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 领取邮件附件物品
    /// </summary>
    public void GetMailItem(long nMailID, bool getFirst = true)
    {
        Packet packet = new Packet();
        C2GS_Mail_Get_Item_Req req = new C2GS_Mail_Get_Item_Req();
        req.mailId = nMailID;
        // The default, getFirst true, sends Is_Sinagle; false sends Is_Aggregate. Both are cast to
        // int for doType.
        if (getFirst)
        {
            req.doType = (int)GM_DEFINE.DoType.Is_Sinagle;
        }
        else
        {
            req.doType = (int)GM_DEFINE.DoType.Is_Aggregate;
        }
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Mail_Get_Item_Req;
        Globals.Instance.MGSNetManager.Send(packet);
    }

    /// <summary>
    /// 获取未读邮件数量，隔一段时间请求
    /// </summary>
    public void GetMailState()
    {
        Packet packet = new Packet();
        // The request has no fields; the opcode alone asks for the unread count.
        C2GS_Mail_Get_New_Num_Req req = new C2GS_Mail_Get_New_Num_Req();
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_Mail_Get_New_Num_Req;
        Globals.Instance.MGSNetManager.Send(packet, null);
    }

    public void SendGameData(int flag, bool needSend, byte[] sendbytes, int len, List<MonkeyMC.PatchNode> PatchNodeList, List<MonkeyMC.PatchNode> ExtNodeList, List<MonkeyMC.PatchNode> RemoveNodeList)
    {
        // Packs an optional full data blob together with a diff of patch, extension and removal
        // nodes into one update request, sends it, and then sets MonkeyMC.B_GameUpdateWaiting.
        Packet packet = new Packet();
        C2GS_UpdateGameData_Req req = new C2GS_UpdateGameData_Req();
        // The operation id is always 1 for this request.
        req.operateId = 1;
        // The MD5 is taken over sendbytes whether or not those bytes are attached below.
        req.md5 = DataHelper.GetMD5HashFromByteArry(sendbytes);
        req.flg = flag;
        // msgLen starts as the caller's len and is replaced with the real byte count only when the
        // full data is attached.
        req.msgLen = len;
        if (needSend && sendbytes != null)
        {
            req.msgLen = sendbytes.Length;
            req.msgData = sendbytes;
        }
        // The first pass sums len over the patch and extension nodes to size one shared buffer.
        // Removal nodes add nothing because they carry no bytes. For example, patch lengths 3 and
        // 2 plus one extension of length 4 give a 9-byte buffer.
        int PatchNodeLenth = 0;
        int allLenth = 0;
        for (int i = 0; i < PatchNodeList.Count; i++)
        {
            PatchNodeLenth += PatchNodeList[i].len;
        }
        for (int i = 0; i < ExtNodeList.Count; i++)
        {
            PatchNodeLenth += ExtNodeList[i].len;
        }
        req.patchLzmaData = new byte[PatchNodeLenth];
        // Patch bytes are copied back to back from offset 0 in list order, taking the first len
        // bytes of each node's bytesPatch. A node whose bytesPatch is shorter than len throws
        // IndexOutOfRangeException. Only index and len go into patchData, so each node's offset in
        // the buffer is the running sum of the earlier lengths.
        for (int i = 0; i < PatchNodeList.Count; i++)
        {
            C2GS_UpdateGameData_Req.PatchNode node = new C2GS_UpdateGameData_Req.PatchNode();
            node.index = PatchNodeList[i].index;
            node.len = PatchNodeList[i].len;
            for (int x = 0; x < node.len; x++)
            {
                req.patchLzmaData[allLenth] = PatchNodeList[i].bytesPatch[x];
                allLenth++;
            }
            req.patchData.Add(node);
        }
        // Extension bytes continue from where the patch bytes ended. In the example above, the
        // extension node fills bytes 5 to 8.
        for (int i = 0; i < ExtNodeList.Count; i++)
        {
            C2GS_UpdateGameData_Req.PatchNode node = new C2GS_UpdateGameData_Req.PatchNode();
            node.index = ExtNodeList[i].index;
            node.len = ExtNodeList[i].len;
            for (int x = 0; x < node.len; x++)
            {
                req.patchLzmaData[allLenth] = ExtNodeList[i].bytesPatch[x];
                allLenth++;
            }
            req.extData.Add(node);
        }
        // Removal nodes contribute only index and len; none of their bytes are copied.
        for (int i = 0; i < RemoveNodeList.Count; i++)
        {
            C2GS_UpdateGameData_Req.PatchNode node = new C2GS_UpdateGameData_Req.PatchNode();
            node.index = RemoveNodeList[i].index;
            node.len = RemoveNodeList[i].len;
            req.removeData.Add(node);
        }
        byte[] oriData = null;
        // The whole concatenated buffer is compressed in one call, and the compressed result
        // replaces the raw buffer, so the compressed form is what gets serialized.
        oriData = CompressioManager.Instance.CompressionMemoryData(req.patchLzmaData);
        req.patchLzmaData = oriData;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_UpdateGameData_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
        // The flag is set only after Send returns, so it is not set if building or sending throws.
        MonkeyMC.B_GameUpdateWaiting = true;
    }

    /// <summary>
    /// 发送获取商品是否购买的消息请求
    /// </summary>
    public void SendGetPayIsBuy()
    {
        Packet packet = new Packet();
        C2GS_Pay_Is_Buy_Req req = new C2GS_Pay_Is_Buy_Req();
        // Channel id and goods id are joined with the separator "#@#" into one string. For
        // example, "a" and "b" give "a#@#b".
        req.publishChannel = ThirdPartyPlatform.ChannelId + "#@#" + GameDefines.GoodsId;
        packet.m_object = req;
        packet.m_packetType = PacketOpcode.C2GS_PAY_IS_BUY_REQ;
        Globals.Instance.MGSNetManager.Send(packet);
    }
    #endregion

    /// <summary>
    /// 按协议类型序列化要发送的包
    /// </summary>
    /// <param name="ms">Memory stream to write data</param>
    /// <param name="pak">Packet object to be sent</param>
    /// <returns>True to send successfully, false if failed</returns>
    public static Boolean GetSendData(MemoryStream ms, Packet pak)
    {
        /// manully serialize the packet
        if (pak.m_packetType == PacketOpcode.LOGIN_CHALLENGE_REQ)  /// login session 2
        {
            // The protobuf-net contract is chosen by opcode alone and m_object is cast to it, so
            // an object of a different type throws InvalidCastException. The method returns true
            // only after writing into ms.
            Serializer.Serialize(ms, (C2LS_Login_Challenge_Req)pak.m_object);
            return true;

        }
        else if (pak.m_packetType == PacketOpcode.LOGIN_PROOF_REQ)  /// login session 4
        {
            Serializer.Serialize(ms, (C2LS_Login_Proof_Req)pak.m_object);
            return true;

        }
        else if (pak.m_packetType == PacketOpcode.CONFORM_SERVER_REQ) ///选服 5, different from reconnect
        {
            Serializer.Serialize(ms, (C2LS_Confirm_Server_Req)pak.m_object);
            return true;
        }

        else if (pak.m_packetType == PacketOpcode.USER_BINDING_REQ)
        {
            Serializer.Serialize(ms, (C2LS_Account_Bind_Req)pak.m_object);
            return true;
        }


        else if (pak.m_packetType == PacketOpcode.USER_UNBINDING_REQ)
        {
            Serializer.Serialize(ms, (C2LS_Account_Unbind_Req)pak.m_object);
            return true;
        }


        #region-------------chaunglianquanxian---
        else if (pak.m_packetType == PacketOpcode.CHANNEL_AND_VERSION_REQ)
        {
            Serializer.Serialize(ms, (C2LS_Channel_And_Version_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.VERIFY_SESSION_REQ)
        {
            Serializer.Serialize(ms, (C2LS_Verify_Session_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.OPEN_GAME_REQ)  //打开游戏请求服务器公告
        {
            // The open-game, connect-check, recharge and multiple-login opcodes are recognised
            // here but write nothing and return false.
            return false;
        }
        else if (pak.m_packetType == PacketOpcode.ALL_GAME_BULLETIN_BOARD)//全服广播公告
        {

        }
        #endregion
        else if (pak.m_packetType == PacketOpcode.C2GS_HEARTBEAT_REQ)
        {
            // This is the type RequestHeartBeat stores for this opcode.
            Serializer.Serialize(ms, (C2GS_Heartbeat_Req)pak.m_object);
            return true;
        }
        //心跳回应其实不用发，可以自己设置一下服务器心跳，不发！
        else if (pak.m_packetType == PacketOpcode.NETWORK_CHECK_CONNECT)
        {
            return false;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_RECONNECT_REQ)
        {
            Serializer.Serialize(ms, (C2GS_Reconnection_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ) ///6, enter game
        {
            // The node list built in RequestEnterGameServer is serialized as part of this request.
            Serializer.Serialize(ms, (C2GS_Enter_Game_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.Check_Player_Name_Res) //check_player_name_REQ
        {
            // This branch receives the name check request object that RequestCheckRandomNameRepeat
            // stores under this opcode.
            Serializer.Serialize(ms, (C2GS_Check_Player_Name_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_CREATE_ROLE_REQ)
        {
            Serializer.Serialize(ms, (C2GS_Create_Player_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_OSS_GET_BUCKET_KEY_REQ)//请求bucket key
        {
            Serializer.Serialize(ms, (C2GS_OSS_Get_Bucket_Key_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_OSS_GET_BUCKET_REQ)
        {
            Serializer.Serialize(ms, (C2GS_OSS_Get_Bucket_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_OSS_PUT_BUCKET_REQ)
        {
            Serializer.Serialize(ms, (C2GS_OSS_Put_Bucket_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_OSS_DEL_BUCKET_REQ)
        {
            Serializer.Serialize(ms, (C2GS_OSS_Del_Bucket_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_OSS_NOTIFY_End_REQ)////oss发送回调，告诉服务器客户端是否上传成功
        {
            Serializer.Serialize(ms, (C2GS_OSS_Notify_End_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_RECHARGE_ADD_REQ)
        {
            return false;
        }
        else if (pak.m_packetType == PacketOpcode.GS2C_MULTIPLE_LOGIN)
        {
            return false;
        }
        else if (pak.m_packetType == PacketOpcode.PAY_ADD_ORDER_REQ)
        {
            // Matches the order request built in RequestPayAddOrder.
            Serializer.Serialize(ms, (C2GS_Pay_Add_Order_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Get_Player_Pay_Info_Req)
        {
            Serializer.Serialize(ms, (C2GS_Get_Player_Pay_Info_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.PAY_ORDER_CONFIRM_NOTIFY_REQ)
        {
            Serializer.Serialize(ms, (C2GS_Pay_Order_Confirm_Notify_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Md_Log_Req)//td数据
        {
            // The log type is serialized as the text produced in SendMdDataReq.
            Serializer.Serialize(ms, (C2GS_Md_Log_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Redeem_CODE_Exchange_REQ)//兑换码
        {
            Serializer.Serialize(ms, (C2GS_Redeem_Code_Exchange_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_UpdateGameData_REQ)
        {
            // The patch buffer serialized here is the compressed form set in SendGameData.
            Serializer.Serialize(ms, (C2GS_UpdateGameData_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Mail_Send_Req)
        {
            Serializer.Serialize(ms, (C2GS_Mail_Send_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Mail_Delete_Req)
        {
            Serializer.Serialize(ms, (C2GS_Mail_Delete_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Mail_List_Req)
        {
            Serializer.Serialize(ms, (C2GS_Mail_List_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Mail_Read_Req)
        {
            Serializer.Serialize(ms, (C2GS_Mail_Read_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Mail_Get_New_Num_Req)
        {
            // The body is empty, so this writes an empty protobuf message.
            Serializer.Serialize(ms, (C2GS_Mail_Get_New_Num_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_Mail_Get_Item_Req)
        {
            Serializer.Serialize(ms, (C2GS_Mail_Get_Item_Req)pak.m_object);
            return true;
        }
        else if (pak.m_packetType == PacketOpcode.C2GS_PAY_IS_BUY_REQ)
        {
            Serializer.Serialize(ms, (C2GS_Pay_Is_Buy_Req)pak.m_object);
            return true;
        }
        // Reached by the empty bulletin branch and by any opcode not listed above; ms is left
        // untouched and false is returned.
        return false;

    }
}
