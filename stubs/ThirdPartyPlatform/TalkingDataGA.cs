// Stand-in for the pay/login SDK's call side (TalkingDataGA: analytics events, login, payment, quit, ads, notifications,
// OSS client). Answers come back to CYReceiver by name, as the SDK's UnitySendMessage does: payments end unpaid,
// analytics, ads and notifications only go to the log, the clock is this machine's uptime, the cloud storage (OSS) is
// a folder under the data folder.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public class TalkingDataGA
{
	// as UnitySendMessage: calls the receiver's callback of that name
	internal static void Send(string callback, params object[] args)
	{
		CYReceiver receiver = Globals.Instance.MCYReceiver;
		receiver.GetType().GetMethod(callback, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(receiver, args);
	}

	public static void CY_Event(string name)
	{
		Debug.Log("[SDK] event " + name);
	}

	public static void TalkingDataCreatRole(string roleId, string roleName, string level)
	{
		Debug.Log("[SDK] role " + roleId + " " + roleName + " " + level);
	}

	public static void Login()
	{
		ThirdPartyPlatform.AtlanticLogin();
	}

	public static void CY_StartPayment(string goodsId, string goodsName, string price, string number, string orderId, string roleId, string serverId, string extra)
	{
		Debug.Log("[SDK] payment " + orderId + " " + goodsId + " not paid");
		Globals.Instance.MCYReceiver.PayFailedOrder();
	}

	public static void GetRealTimeSinceStartup()
	{
		Send("CY_RealTimeSinceStartup", Environment.TickCount64.ToString());
	}

	public static void DoSDKCallQuit()
	{
		Send("DoSDKCallQuit");
	}

	public static void InitOssClient(string endpoint)
	{
		Debug.Log("[SDK] oss " + endpoint);
	}

	static string OssPath(string bucket, string objKey)
	{
		return Path.Combine(Application.persistentDataPath, "oss", bucket, objKey);
	}

	// stores the object, then answers "result|operate id|md5|buffer index"
	public static void UpLoadToOss(string bucket, string objKey, byte[] content, string keyId, string keySecret, string token, int operateId, int bufIndex)
	{
		string path = OssPath(bucket, objKey);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, content);
		Send("CY_SaveScordCallBack", "1|" + operateId + "|" + Convert.ToHexString(System.Security.Cryptography.MD5.HashData(content)).ToLowerInvariant() + "|" + bufIndex);
	}

	// fetches the object into the game's data folder; a missing one is a service error
	public static void DownLoadFromOss(string bucket, string objKey, string keyId, string keySecret, string token)
	{
		string path = OssPath(bucket, objKey);
		if (!File.Exists(path))
		{
			Send("CY_GetScordCallBack", "1");
			return;
		}
		string local = PathKit.RESROOT + Path.GetFileName(objKey);
		File.Copy(path, local, true);
		Send("CY_GetScordSuccess", local);
	}

	public static void DoCallAD(string channel)
	{
		Debug.Log("[SDK] ad " + channel);
	}

	public static void AndroidADClose()
	{
		Debug.Log("[SDK] ad closed");
	}

	public static void SendLocalNotification(long waitSeconds, string title, string message)
	{
		Debug.Log("[SDK] notification in " + waitSeconds + "s: " + title + " " + message);
	}
}
