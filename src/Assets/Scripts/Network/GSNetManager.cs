using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using UnityEngine;
using rennotia;

/// <summary>
/// 登录服与游戏服的连接: 登录流程(SRP6验证), 选服, 进入游戏, 心跳
/// </summary>
public class GSNetManager : NetManager
{
    public const int HEADER_SIZE = 2 + 2 + 2;
    public static readonly float HEARTBEAT_INTERVAL = 30f;

    //SRP6参数
    static readonly BigInteger N = BigInteger.Parse("0894B645E89E1535BBDAD5B8B290650530801B18EBFBF5E8FAB3C82872A3E9BB7", System.Globalization.NumberStyles.HexNumber);
    static readonly BigInteger g = 7;
    static readonly BigInteger k = 3;

    private string m_udid = string.Empty;
    private List<int> netWaitOpcodes = new List<int>();
    private float heartBeatTime = 0;
    private float silentTime = 0;

    private string account = string.Empty;
    private long accountId = 0;
    private BigInteger srp_a;
    private byte[] srp_A;
    private byte[] srp_M1;
    private byte[] srp_K;
    private List<LS2C_Login_Proof_Res.LoginGameServer> gameServers = new List<LS2C_Login_Proof_Res.LoginGameServer>();

    public string M_udid
    {
        get { return m_udid; }
    }

    public string GetUserMacDevice()
    {
        if (m_udid.Length < 1)
            m_udid = SystemInfo.deviceUniqueIdentifier;
        return m_udid;
    }

    public void SetUserMacDerivce(string udid)
    {
        m_udid = udid;
    }

    public override void OnEncrypt(byte[] data)
    {
        if (isEncryptProtol)
            packetCrypt.EncryptSend(data, HEADER_SIZE);
    }

    public override void OnDecrypt(byte[] data)
    {
        if (isEncryptProtol)
            packetCrypt.DecryptRecv(data, HEADER_SIZE);
    }

    public override bool BeCanGetNextMessage()
    {
        return !Globals.Instance.Is_NextFlagRestart;
    }

    /// <summary>
    /// 进入游戏服后以会话密匙加密协议头
    /// </summary>
    public void StartCrypt()
    {
        packetCrypt = new Cryptography.PacketCrypt(sessionKey);
        isEncryptProtol = true;
    }

    public void ShowNetWait(int opcode)
    {
        if (!netWaitOpcodes.Contains(opcode))
            netWaitOpcodes.Add(opcode);
    }

    public void HideNetWait(int opcode)
    {
        netWaitOpcodes.Remove(opcode);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (!Connected || !isEncryptProtol)
            return;
        heartBeatTime += Time.deltaTime;
        silentTime += Time.deltaTime;
        if (heartBeatTime >= HEARTBEAT_INTERVAL)
        {
            heartBeatTime = 0;
            NetSender.Instance.RequestHeartBeat();
        }
        if (silentTime >= HEARTBEAT_INTERVAL * 3)
        {
            silentTime = 0;
            m_state = ConnectionState.ConnectFailed;
        }
    }

    public void ReceiveHeartBeat()
    {
        silentTime = 0;
    }

    protected override void ReconnectDoneProc(ConnectionState state)
    {
        if (state == ConnectionState.Connected && GameDefines.loginFinish)
            NetSender.Instance.RequestReConnectGameServer(Globals.Instance.MGameDataManager.MActorData.PlayerID);
    }

    public void ReceiveCheckChannelAndVersion(Packet pak)
    {
        LS2C_Channel_And_Version_Res response = pak.m_object as LS2C_Channel_And_Version_Res;
        if (response.errorCode != ErrorCodes.OK || response.isEnforceUpgrade)
        {
            Debug.LogWarning("[GSNetManager]: version refused, download " + response.versionDownload);
            return;
        }
        if (ThirdPartyPlatform.useSDKLogin)
            NetSender.Instance.RequestTh3PlatformVerifySession(ThirdPartyPlatform.SessionId, ThirdPartyPlatform.ChannelId, ThirdPartyPlatform.SDKVersion, 0);
        else
            RequestLoginChallenge(GameDefines.Setting_LoginName.Length > 0 ? GameDefines.Setting_LoginName : GetUserMacDevice());
    }

    public void ReceiveTh3PlatformVerifySession(Packet pak)
    {
        RequestLoginChallenge((pak.m_object as LS2C_Verify_Session_Res).cuid);
    }

    private void RequestLoginChallenge(string accountName)
    {
        account = accountName;
        NetSender.Instance.RequestLoginChallenge(accountName, GetUserMacDevice(), "cy");
    }

    public void ReceiveLoginChallenge(Packet pak)
    {
        LS2C_Login_Challenge_Res response = pak.m_object as LS2C_Login_Challenge_Res;
        if (response.errorCode != ErrorCodes.OK)
            return;
        byte[] rand = new byte[32];
        RandomNumberGenerator.Fill(rand);
        srp_a = ToInt(rand);
        srp_A = ToBytes(BigInteger.ModPow(g, srp_a, N));
        BigInteger B = ToInt(response.b);
        BigInteger u = ToInt(Hash(srp_A, response.b));
        BigInteger x = ToInt(Hash(response.salt, Hash(System.Text.Encoding.UTF8.GetBytes(account + ":" + GetUserMacDevice()))));
        BigInteger S = BigInteger.ModPow(((B - k * BigInteger.ModPow(g, x, N)) % N + N) % N, srp_a + u * x, N);
        srp_K = Hash(ToBytes(S));
        srp_M1 = Hash(srp_A, response.b, srp_K);
        NetSender.Instance.RequestLoginProof(srp_A, srp_M1, ThirdPartyPlatform.SDKVersion, GameDefines.GAME_ID);
    }

    public void ReceiveLoginProof(Packet pak)
    {
        LS2C_Login_Proof_Res response = pak.m_object as LS2C_Login_Proof_Res;
        if (response.errorCode != ErrorCodes.OK || ToInt(response.m2) != ToInt(Hash(srp_A, srp_M1, srp_K)))
        {
            Debug.LogWarning("[GSNetManager]: login proof failed " + response.errorCode);
            return;
        }
        sessionKey = srp_K;
        accountId = response.accountID;
        gameServers = response.allGameList;
        ThirdPartyPlatform.needActivtionCode = response.isNeedActivation;
    }

    /// <summary>
    /// 公告之后请求进入选定的游戏服
    /// </summary>
    public void RequestEnterLoginServer(string actCode)
    {
        Globals.Instance.MGameDataManager.MActorData.PresentServerID = GameDefines.Setting_GameServerID;
        NetSender.Instance.RequestLoginConfirmGameServer(accountId, StrParser.ParseDecInt(GameDefines.Setting_GameServerID, 0), actCode);
    }

    public void ReceiveLoginConfirmGameServer(Packet pak)
    {
        LS2C_Confirm_Server_Res response = pak.m_object as LS2C_Confirm_Server_Res;
        if (response.errorCode != ErrorCodes.OK)
            return;
        LS2C_Login_Proof_Res.LoginGameServer server = gameServers.Find(s => s.id == response.serverID);
        Disconnect();
        BeginConnect(server.ip, server.port, (state) => {
            if (state == ConnectionState.Connected)
                NetSender.Instance.RequestEnterGameServer(accountId, string.Empty, new string[0]);
        });
    }

    static byte[] Hash(params byte[][] parts)
    {
        using (IncrementalHash sha = IncrementalHash.CreateHash(HashAlgorithmName.SHA1))
        {
            foreach (byte[] part in parts)
                sha.AppendData(part);
            return sha.GetHashAndReset();
        }
    }

    static BigInteger ToInt(byte[] bytes)
    {
        return new BigInteger(bytes, true, true);
    }

    static byte[] ToBytes(BigInteger value)
    {
        return value.ToByteArray(true, true);
    }
}
