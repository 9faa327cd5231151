/// <summary>
/// ゲーム全体の設定（SDK から上書きされる値を含む）。
/// 既定値はデスクトップ／エディタで動く版のもの。アドレスはすべてローカル（127.0.0.1）を指す設定値。
/// </summary>
public class GameDefines
{
	/// タイトル番号（TYCOON053。SDK のゲーム設定で上書きされる）
	public static int GAME_ID = 53;
	public static string GoodsId = "offline_ad_off_case0";
	public static string URL_SITE = "http://127.0.0.1/";
	public static string URL_GetGameOptions = "http://127.0.0.1/options";
	public static string ServerListURL = "http://127.0.0.1/serverlist";
	public static string PHP_Server_Name = "http://127.0.0.1/";
	public static bool PHP_Server_Url_Change = false;
	public static string webName = "";
	public static string Setting_LoginName = "";
	public static string Setting_LoginPass = "";
	public static string Setting_GameServerID = "1";
	/// 試用版は広告つき（去広告を購入すると false）
	public static bool ADMOB_ENABLE = true;
	/// 広告バナーの高さ（ピクセル）
	public static int AD_HEIGHT = 50;
	public static bool IsUseAdOff = false;
	public static bool isOpenSite = true;
	/// 終了時に SDK の終了画面を呼ぶ（SDK が設定する）
	public static bool B_NeedCallSDKQuit = false;
	/// サーバーログインを使う（SDK が設定する。使わないとき起動はログインを待たない）
	public static bool useMScript = false;
	public static bool sdkHasTellUseMScript = false;
	public static bool waitLoadingLogin = false;
	public static bool hasAsksdkLogin = false;
	public static bool loginFinish = false;
	public static bool isBeBanedLogin = false;
	public static bool isMultiPlayerLogin = false;
	public static bool ISForShenHe = false;
	public static bool UseSplitUpdateData = false;
	public static bool USE_Http_Download_Store = false;
	public static bool NoLanguageFrom = false;

	public static int GetAdHeight()
	{
		return AD_HEIGHT;
	}

	public static void SetUseMScript(bool use)
	{
		useMScript = use;
	}
}
