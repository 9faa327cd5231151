// Stand-in for the pay/login SDK's platform class (the Unity side of the publisher's SDK): the platform values the SDK
// hands the game, its own-account (Atlantic) login answered through CYReceiver as the SDK does, and the hand-over of a
// login to the game's login server. No account or payment exists here beyond a guest login on this device.
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ThirdPartyPlatform
{
	public enum GameQuality { LOW, NORMAL, PERFECT }

	// the run's setting SDK_LOGIN_PORT (unset: off): the SDK tells the game at its start to log in to the login server on that port
	static readonly string loginPort = global::System.Environment.GetEnvironmentVariable("SDK_LOGIN_PORT");
	public static bool UseServerLogin = loginPort != null;
	// the run's setting SDK_ADS (unset: on; "off": this channel shows no ads, so sells no ad removal)
	static readonly bool ads = global::System.Environment.GetEnvironmentVariable("SDK_ADS") != "off";

	// the login server: a setting, loopback unless the game options name another
	public static string LoginAdress = "127.0.0.1";
	public static int Port = loginPort == null ? 8000 : int.Parse(loginPort);

	public static string System = Application.platform.ToString();
	public static string ChannelId = string.Empty;
	public static string ChannelID_Long = string.Empty;
	public static string ServerListChannelID = string.Empty;
	public static string PayChannelID = string.Empty;
	public static string ChannelPayParam = string.Empty;
	public static string SessionId = string.Empty;
	public static string verifyId = string.Empty;
	public static string PlatformName = string.Empty;
	public static string SDKVersion = string.Empty;
	public static string DeviceToken = string.Empty;
	public static string CYLoginWarningStr = string.Empty;
	public static string ForumUrl = string.Empty;
	public static string AllPowerfulActiveCode = string.Empty;
	public static float SDKDelay;
	public static int GameServerStartID;
	public static int GameServerEndID;
	public static GameQuality Quality = GameQuality.NORMAL;

	public static bool initSDKOK;
	public static bool useSDKLogin;
	public static bool isCYAllowLogin;
	public static bool isSDKSetAdressOK;
	public static bool isSDKNeedPlayedMoving;
	public static bool needActivtionCode;
	public static bool ForbidActiveCode;
	public static bool NoticeContralLoginServer;
	public static bool ShowWeiChatShare;
	public static bool UseLink;
	public static bool ShowPlayerCenter;
	public static bool ShowForum;
	public static bool ShowCustomerService;

	// the game's remove-ads purchase state and what the server told of it
	public static int iBuyGameNextPlayer;
	public static bool IsBuyGameNextPlayer;
	public static bool IsBuyGameDaZhe;
	public static bool PaySuccess_removeAD;

	// the SDK's start: its answer "login_ads", whether the game logs in to the server and whether it shows ads (both
	// on: the game sells ad removal and logs in when a purchase starts; server login with ads off: it logs in while booting)
	static ThirdPartyPlatform()
	{
		TalkingDataGA.Send("CY_IfUseSDKLogin", (UseServerLogin ? "true_" : "false_") + (ads ? "true" : "false"));
	}

	public static void SetGameQuality(GameQuality quality)
	{
		Quality = quality;
	}

	// the SDK's own-account login: a guest account of this device, answered to CYReceiver.CY_Login; the SDK hands down
	// the game's goods list with it (the remove-ads product)
	public static void AtlanticLogin()
	{
		Globals.Instance.MGameDataManager.MActorData.UpdatePlayerGoodsDataFromBilling(
			new ShopListInfo { goods_id = GameDefines.GoodsId, goods_name = "去广告", goods_price = "12", goods_number = "1" });
		JObject data = new JObject(
			new JProperty("validateInfo", global::System.Guid.NewGuid().ToString("N")),
			new JProperty("channel_id", ChannelId),
			new JProperty("opcode", "login"),
			new JProperty("verifyId", SystemInfo.deviceUniqueIdentifier),
			new JProperty("platformname", PlatformName));
		TalkingDataGA.Send("CY_Login", new JObject(new JProperty("state_code", "300"), new JProperty("data", data)).ToString());
	}

	// a finished SDK login goes on with the login server: connect, then check channel and version; a game-server
	// connection still open from an earlier login is closed first, as this login starts over at the login server
	public static void OnLogin(bool success)
	{
		if (!success) return;
		if (Globals.Instance.MGSNetManager.Connected)
			Globals.Instance.MGSNetManager.Disconnect();
		Globals.Instance.MGSNetManager.BeginConnect(LoginAdress, Port, state => {
			if (state == NetManager.ConnectionState.Connected)
				NetSender.Instance.RequestCheckChannelAndVersion(ChannelId, main.AppData.APPLI_VERSION + string.Empty, SDKVersion);
		});
	}
}
