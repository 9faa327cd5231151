// Stand-in for the pay/login SDK's call side (TalkingDataGA: analytics events, login, payment, quit, ads, notifications,
// OSS client). Answers come back to CYReceiver by name, as the SDK's UnitySendMessage does: payments end unpaid,
// analytics, ads and notifications only go to the log, the clock is this machine's uptime.
using System;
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
