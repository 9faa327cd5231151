/*
 * Handles the responses that arrive from the login server and the game server. The static
 * GetReceiverData deserializes a payload stream into a protobuf-net object chosen by opcode, and
 * the type it picks for an opcode is the type named in that opcode's PacketHandler attribute,
 * which each handler casts Packet.m_object back to. Most handlers check the response's error code
 * and then write into Globals managers or static flags on GameDefines, ThirdPartyPlatform,
 * CYReceiver, MailManager and MonkeyGameLog, which the rest of the game polls. Several handlers
 * send the next request themselves, so the session unfolds as a chain: the bulletin board leads to
 * entering the login server, the bucket-key reply leads to the record list, and the record list
 * leads to the pay-info query. Mail paging keeps the one piece of per-instance state, a page
 * counter shared across successive list replies.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using rennotia;
using UnityEngine;
using Assets.MonkeyScript;
using Assets.Scripts.data;

public class NetReceiver : Singleton<NetReceiver>
{
	public Packet PlayerInfoChangePacket;
	private NetReceiverPublisher _mPublisher;
	
	#region Ctor & Dtor
	public NetReceiver()
	{
		_mPublisher = new NetReceiverPublisher();
	}
	#endregion
	#region GameHandle
	/// <summary>
	/// Forwards the heartbeat to the game-server net manager only when the reply is OK; the null
	/// check lets a heartbeat that arrives while no manager exists be dropped instead of throwing.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_HEARTBEAT_REQ, typeof(GS2C_Heartbeat_Res))]
	public void ReceiveHeartBeat(Packet pak)
	{
		GS2C_Heartbeat_Res response = pak.m_object as GS2C_Heartbeat_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Debug.Log("Receive the heart beat successful.");
			if (Globals.Instance.MGSNetManager != null)
			{
				Globals.Instance.MGSNetManager.ReceiveHeartBeat();
			}
		}
	}

	/// <summary>
	/// Passes the whole packet on rather than the decoded response, so the net manager does its own
	/// cast; the event fires before the forward whatever the error code.
	/// </summary>
	[PacketHandler(PacketOpcode.CHANNEL_AND_VERSION_REQ, typeof(LS2C_Channel_And_Version_Res))]
	public void ReceiveCheckChannelAndVersion(Packet pak)
	{
		TalkingDataGA.CY_Event("checkversionsucess");
		Globals.Instance.MGSNetManager.ReceiveCheckChannelAndVersion(pak);
	}
	
	/// <summary>
	/// Only codes 10000 and 10053 are forwarded to the net manager, and only 10000 also fires the
	/// login event; every other code, 10038 and 1002 included, is dropped here with no state
	/// change, so the login flow stops at this step for them.
	/// </summary>
	[PacketHandler(PacketOpcode.VERIFY_SESSION_REQ, typeof(LS2C_Verify_Session_Res))]
	public void ReceiveTh3PlatformVerifySession(Packet pak)
	{

		LS2C_Verify_Session_Res response = pak.m_object as LS2C_Verify_Session_Res;

		if(response.errorCode == 10000)
		{
            TalkingDataGA.CY_Event("reqloginsucess");
            Globals.Instance.MGSNetManager.ReceiveTh3PlatformVerifySession(pak);
		}
		else if( response.errorCode == 10053)
		{
			Globals.Instance.MGSNetManager.ReceiveTh3PlatformVerifySession(pak);
		}
		else if ( response.errorCode == 10038)
		{
		}
		else if (response.errorCode ==  1002)
		{
		}else
		{
		}
	}

	
	/// <summary>
	/// The two login handshake replies, challenge and then proof, are both handed untouched to the
	/// net manager, which holds the handshake state; each fires its own event first.
	/// </summary>
	[PacketHandler(PacketOpcode.LOGIN_CHALLENGE_REQ, typeof(LS2C_Login_Challenge_Res))]
	
	public void ReceiveLoginChallenge(Packet pak)
	{
		TalkingDataGA.CY_Event("loginsessionone_sucess");

		Globals.Instance.MGSNetManager.ReceiveLoginChallenge(pak);
	}
	[PacketHandler(PacketOpcode.LOGIN_PROOF_REQ, typeof(LS2C_Login_Proof_Res))]	
	public void ReceiveLoginProof(Packet pak)
	{
		TalkingDataGA.CY_Event("loginsessiontwo_sucess");
		Globals.Instance.MGSNetManager.ReceiveLoginProof(pak);
	}
		
	/// <summary>
	/// Fills the notice queue from the bulletin board and then asks to enter the login server,
	/// which is what moves the login chain forward.
	/// </summary>
	[PacketHandler(PacketOpcode.ALL_GAME_BULLETIN_BOARD, typeof(LS2C_Login_Game_Notify_Res))]

	public void ReceiveLoginAnnouncement(Packet pak)
	{
		LS2C_Login_Game_Notify_Res response = pak.m_object as LS2C_Login_Game_Notify_Res;
		
		Debug.Log ("NoticeInfo____"+response.errorCode);
		if(response.errorCode == ErrorCodes.OK)
		{
			// The queue is taken by reference from the actor data, so enqueuing here is what the
			// notice display reads; entries are added to what is already there, not swapped in.
			Queue<NoticeInfo> noticeQueue = Singleton<Globals>.Instance.MGameDataManager.MActorData.NoticeStr;
			for (int i = 0; i < response.bulletins.Count; i++)
			{
				NoticeInfo noticeInfo = new NoticeInfo();
				noticeInfo.title = response.bulletins[i].title;
				noticeInfo.content = response.bulletins[i].content;
				noticeInfo.strLink = response.bulletins[i].linkUrl;
				// The numeric link model id is cast straight to the enum, so a server value with
				// no matching enum member is kept as a bare number.
				noticeInfo.eType = (NoticeInfo.ELinkType)response.bulletins[i].linkModelId;
				
				noticeQueue.Enqueue(noticeInfo);
			}
			
			// Set only on an OK reply with the bulletins queued, even when the bulletin list is
			// empty.
			ThirdPartyPlatform.NoticeContralLoginServer = true;
		}

		// This step runs whatever the bulletin error code was. With an activation code needed and
		// ForbidActiveCode set, the fixed AllPowerfulActiveCode is sent; with a code needed and
		// not forbidden, nothing is sent here; with no code needed, the literal "-1" is sent.
		if(ThirdPartyPlatform.needActivtionCode)
		{
			if(ThirdPartyPlatform.ForbidActiveCode)
			{
				Globals.Instance.MGSNetManager.RequestEnterLoginServer (ThirdPartyPlatform.AllPowerfulActiveCode);
			}
		}
		else
		{
			Globals.Instance.MGSNetManager.RequestEnterLoginServer ("-1");
		}

	}
	
	/// <summary>
	/// Forwards the raw packet; the net manager reads the confirm-server response itself.
	/// </summary>
	[PacketHandler(PacketOpcode.CONFORM_SERVER_REQ, typeof(LS2C_Confirm_Server_Res))]
	//响应登陆服确认进入游戏服
	public void ReceiveLoginConfirmGameServer(Packet pak)
	{
		Globals.Instance.MGSNetManager.ReceiveLoginConfirmGameServer(pak);

	}
	
	/// <summary>
	/// On a failed bind the stored login name and password are blanked, so a later automatic login
	/// will not reuse them.
	/// </summary>
	[PacketHandler(PacketOpcode.USER_BINDING_REQ, typeof(LS2C_Account_Bind_Res))]
	
	public void ReceiveUserBinding(Packet pak)
	{
		LS2C_Account_Bind_Res response = pak.m_object as LS2C_Account_Bind_Res;

		if (response.errorCode != ErrorCodes.OK)
		{
			GameDefines.Setting_LoginName = string.Empty;
			GameDefines.Setting_LoginPass = string.Empty;
		}
	}

	/// <summary>
	/// The reverse of binding: here the stored credentials are blanked only when the unbind
	/// succeeds.
	/// </summary>
	[PacketHandler(PacketOpcode.USER_UNBINDING_REQ, typeof(LS2C_Account_Unbind_Res))]
	public void ReceiveUserUnbinding(Packet pak)
	{
		LS2C_Account_Unbind_Res response = pak.m_object as LS2C_Account_Unbind_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			GameDefines.Setting_LoginName = string.Empty;
			GameDefines.Setting_LoginPass = string.Empty;
		}
	}
	
	/// <summary>
	/// On OK, encryption restarts before the cached request queue is flushed, so the requests held
	/// during the disconnect go out after StartCrypt has run.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_RECONNECT_REQ, typeof(GS2C_Reconnection_Res))]
	
	public void ReceiveReConnectGameServer(Packet pak)
	{
		GS2C_Reconnection_Res response = pak.m_object as GS2C_Reconnection_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Globals.Instance.MGSNetManager.StartCrypt();
			PacketManager.Instance.SendCacheRequestQueue();
            
			Debug.Log ("Reconnect the game server successful.");
		}
		else if (response.errorCode == 10002)				//顶号
		{
			Globals.Instance.Is_NextFlagRestart = true;
		}
	}
	/// <summary>
	/// Decodes the name-check reply but acts on nothing in it.
	/// </summary>
	[PacketHandler(PacketOpcode.Check_Player_Name_Res, typeof(GS2C_Check_Player_Name_Res))]
	public void ReceiveCheckPlayerName(Packet pak)
	{
		GS2C_Check_Player_Name_Res response = pak.m_object as GS2C_Check_Player_Name_Res;
	}

	/// <summary>
	/// On OK with a role present, the actor data is refreshed from the server role and the creation
	/// is reported with the player id and level turned into strings by appending string.Empty; an
	/// OK reply with no role returns early and changes nothing.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_CREATE_ROLE_REQ, typeof(GS2C_Create_Player_Res))]
	public void ReceiverCreatePlayer(Packet pak)
	{
		GS2C_Create_Player_Res response = pak.m_object as GS2C_Create_Player_Res;
		
		if(response.errorCode == ErrorCodes.OK)
		{
			if (response.playerRole == null)
			{
				return;
			}
			Globals.Instance.MGameDataManager.MActorData.UpdateFromServerData(response.playerRole);
			Debug.Log("[NetReceiver]:  Request this player necessary data 0.1");
			long playerid = Globals.Instance.MGameDataManager.MActorData.PlayerID;
			Debug.Log("[NetReceiver]:  Request this player necessary data 0.2");
			Debug.Log("[NetReceiver]:  Request this player necessary data 0.3");
			
			long playerID = Globals.Instance.MGameDataManager.MActorData.PlayerID;
			int ServerID = Globals.Instance.MGameDataManager.MActorData.PortID;
			
			TalkingDataGA.TalkingDataCreatRole(playerID + string.Empty, Globals.Instance.MGameDataManager.MActorData.BasicData.Name, Globals.Instance.MGameDataManager.MActorData.BasicData.LevelRole + string.Empty);
		}
		else
		{
			Debug.LogError("reguest error");
		}
	}

	/// <summary>
	/// Entering the game server starts encryption first on any OK reply, then branches on whether
	/// the server marks this as the first login for the account.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ, typeof(GS2C_Enter_Game_Res))]
	public void ReceiveEnterGameServer(Packet pak)
	{
		GS2C_Enter_Game_Res response = pak.m_object as GS2C_Enter_Game_Res;
		if(response.errorCode == ErrorCodes.OK)
		{
			Globals.Instance.MGSNetManager.StartCrypt();
			bool newRole = response.isFirst;
			Debug.Log("[NetReceiver]: Success In ReceiveEnterGameServer");
			// A first login has no role yet, so the state machine moves to role creation instead
			// of loading player data.
			if(newRole)
			{
				//FSM状态设置为请求创建角色
				GameStatusManager.Instance.SetGameState(GameState.GAME_STATE_ROLE_CREATE);
			}
			else
			{
				// A returning player with no role in the reply returns before loginFinish is set,
				// so the login screen is not released on that path.
				if (response.playerRole == null)
				{
					return;
				}
				Globals.Instance.MGameDataManager.MActorData.UpdateFromServerData(response.playerRole);
				// Asks for OSS keys once the player data is loaded; the reply handled in
				// ReceiveBucketKey then leads on to the record list.
				NetSender.Instance.RequestOssKey(-1);
				Debug.Log("[NetReceiver]:  Request this player necessary data 0.1");
			}

			GameDefines.loginFinish = true;

			// Only the value 1 triggers the purchase check; ReceivePayIsBuy sets this field to 5,
			// so a later enter-game reply skips the check.
			if(ThirdPartyPlatform.iBuyGameNextPlayer==1)
			{
				NetSender.Instance.SendGetPayIsBuy();		
				Globals.Instance.MGameDataManager.MActorData.LoadLocalPayData();
			}
		}
		else if (response.errorCode == 30030)
		{
			GameDefines.isBeBanedLogin = true;
		}
	}

	/// <summary>
	/// An OK kick and code 30028 both raise the restart flag, code 30029 raises RealTimeError
	/// instead, and any other code is ignored.
	/// </summary>
	[PacketHandler(PacketOpcode.GS2C_MANAGER_KICK_OUT, typeof(GS2C_Manager_Kick_Out_Res))]
	public void ReceiverManagerKickout(Packet pak)
	{
		GS2C_Manager_Kick_Out_Res response = pak.m_object as GS2C_Manager_Kick_Out_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Globals.Instance.Is_NextFlagRestart = true;
		}
		else if(response.errorCode == 30028)
		{
			Globals.Instance.Is_NextFlagRestart = true;		
		}
		else if(response.errorCode == 30029)
		{
			CYReceiver.RealTimeError=true;
		}
	}
	
	/// <summary>
	/// Takes the bucket keys on an OK reply, sorts them into upload and download credentials by key
	/// type and starts the OSS client, then requests the record list.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_OSS_GET_BUCKET_KEY_REQ, typeof(GS2C_OSS_Get_Bucket_Key_Res))]
	public void ReceiveBucketKey(Packet pak)
	{

		GS2C_OSS_Get_Bucket_Key_Res response = pak.m_object as GS2C_OSS_Get_Bucket_Key_Res;
		if(response.errorCode == ErrorCodes.OK)
		{
			// The manager's timer is reset before the new keys are stored.
			Globals.Instance.MOssManager.ResetTimer();

			bool first = false;

			foreach(GS2C_OSS_Get_Bucket_Key_Res.UserBucketKey t in response.userBucketKeys)
			{
#region for_test
				Debug.LogError(t.accessKeyId+"|"+t.endpoint);
				Debug.LogError(t.keyType);
#endregion

				// The two checks are separate ifs, so a key whose type is neither UP nor DOWN is
				// skipped but still counts for the endpoint step below.
				if(t.keyType == (int)OssManager.TYPEOSSKEY.UP)
				{
					Globals.Instance.MOssManager.UpdateUpLoadOssStru(t.accessKeyId, t.accessKeySecret, t.securityToken);						
				}
				
				if(t.keyType == (int)OssManager.TYPEOSSKEY.DOWN)
				{
					Globals.Instance.MOssManager.UpdateDownLoadOssStru(t.accessKeyId, t.accessKeySecret, t.securityToken);
				}

				// Only the first key's endpoint starts the OSS client; for keys A then B, A's
				// endpoint is used and B's is not.
				if(!first)
				{
					first = true;
					TalkingDataGA.InitOssClient(t.endpoint);
				}
			}

			// after init okay, request the scord list
			NetSender.Instance.RequestGetScordList();
		}
	}

	/// <summary>
	/// Loads the list of cloud save records and, the first time in a run, starts downloading the
	/// system record; on any OK reply it then asks for the player's pay info.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_OSS_GET_BUCKET_REQ, typeof(GS2C_OSS_Get_Bucket_Res))]
	public void ReceiveGetScord(Packet pak)
	{
		GS2C_OSS_Get_Bucket_Res response = pak.m_object as GS2C_OSS_Get_Bucket_Res;
		if(response.errorCode == ErrorCodes.OK)
		{

			if(response.userBuckets != null && response.userBuckets.Count > 0)
			{
				foreach(GS2C_OSS_Get_Bucket_Res.UserBucket t  in response.userBuckets)
				{
					// Each record is reported and stored by operate id, type, object key, bucket,
					// gold, file name, save time and md5 before any download decision is made.
					TalkingDataGA.CY_Event("ossgetbucket_"+t.fname+"_"+t.gold);
					Globals.Instance.MOssManager.UpdateScordDic(t.operateId, t.type,t.objKey, t.bucket, t.gold, t.fname, t.saveTime, t.md5);
				}

				// 云端记录请求系统盘下载
				if(!OssManager.FirstDownloadSys)
				{
					// The static flag is set before the search, so later record-list replies only
					// refresh the dictionary and never start a second download.
					OssManager.FirstDownloadSys = true;
					
					Dictionary<int,OssManager.ScordStru> _dict = Globals.Instance.MOssManager.GetScordList();
					
					OssManager.ScordStru sys_scord = null;
					
					if(_dict!=null && _dict.Count>0)
					{
						foreach(OssManager.ScordStru j in _dict.Values)
						{
							// When more than one record has the SYS type, the loop keeps going and
							// the last one enumerated wins.
							if(j._type == (int)OssManager.OSSKEYTYPE.SYS)
							{
								sys_scord = j;
							}
						}
					
						if(sys_scord != null)
						{
							// The key is built by string concatenation, so "_slotNum"+1001 yields
							// "_slotNum1001"; for player 42 the result is GAME_ID followed by
							// "_42_slotNum1001".
							string newKey = GameDefines.GAME_ID+"_"+Globals.Instance.MGameDataManager.MActorData.PlayerID+"_slotNum"+1001;
							int operatId = sys_scord.operatId;
							
							// In the Windows editor, or when HTTP download is switched on, the
							// save is fetched by that built key; otherwise the OSS manager
							// downloads it by the record's operate id.
							if(Application.platform == RuntimePlatform.WindowsEditor
							   || GameDefines.USE_Http_Download_Store)
							{
								string orgname = newKey;
								
								MonkeyData.DownloadPlayerNetData(orgname);
							}else
							{
								Globals.Instance.MOssManager.DownLoadFromOss(operatId);
							}
							
						}
						else
						{
							//关闭登陆界面看到正式场景
							GameDefines.loginFinish = true;
						}
					}
				}

			}else  		// empty server data.     for new role
			{
				// An OK reply with no records sets loginFinish straight away, since there is no
				// save to download first.
				GameDefines.loginFinish = true;

			}
			// Runs on every OK reply, whichever branch was taken above, which makes the pay-info
			// request the next step of the login chain.
			NetSender.Instance.Get_Player_Pay_Info_Req();
		}

	}

	/// <summary>
	/// Successful uploads are handed to MonkeyData with the whole response.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_OSS_PUT_BUCKET_REQ, typeof(GS2C_OSS_Put_Bucket_Res))]
	public void ReceivePutBucket(Packet pak)
	{
		GS2C_OSS_Put_Bucket_Res response = pak.m_object as GS2C_OSS_Put_Bucket_Res;
		if(response.errorCode == ErrorCodes.OK)
		{
			MonkeyData.OnOssPutBucketRes(response);
		}

	}

	/// <summary>
	/// Removes the deleted record from the OSS manager's records by the operate id the server
	/// echoes back.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_OSS_DEL_BUCKET_REQ, typeof(GS2C_OSS_Del_Bucket_Res))]
	public void ReceiveDelScordResult(Packet pak)
	{
		GS2C_OSS_Del_Bucket_Res response = pak.m_object as GS2C_OSS_Del_Bucket_Res;
		 
		if(response.errorCode == ErrorCodes.OK)
		{
			Globals.Instance.MOssManager.DelOneScore(response.operateId);
		}
	}

	[PacketHandler(PacketOpcode.C2GS_OSS_NOTIFY_End_REQ, typeof(GS2C_OSS_Notify_End_Res))]
	/** 存档确认  */
	public void ReceiveSaveCheckResult(Packet pak)
	{
		GS2C_OSS_Notify_End_Res response = pak.m_object as GS2C_OSS_Notify_End_Res;

		if (response.errorCode == ErrorCodes.OK)
		{

		}
	}
	
	/// <summary>
	/// The two recharge opcodes decode their payloads but do nothing with them.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_RECHARGE_ADD_REQ, typeof(Send_Player_Role))]
	public void Receiveplayerrole(Packet pak)
	{
		Send_Player_Role response = pak.m_object as Send_Player_Role;
	}
	
	
	[PacketHandler(PacketOpcode.C2GS_RECHARGE_UPDATE_STATE_REQ, typeof(Send_Player_Wealth))]
	public void Receiveplayerwealth(Packet pak)
	{
		Send_Player_Wealth response = pak.m_object as Send_Player_Wealth;
	}

	/**
	 * 设备多开异常
	 */
	[PacketHandler(PacketOpcode.GS2C_MULTIPLE_LOGIN, typeof(GS2C_Multiple_Login_Res))]
	public void OnMultiplePlayerLogin(Packet pak)
	{
		GS2C_Multiple_Login_Res response = pak.m_object as GS2C_Multiple_Login_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			GameDefines.isMultiPlayerLogin = true;
		}
	}

	/// <summary>
	/// On OK, the new order id, goods id and extra data go to the payment receiver so it can go on
	/// with the purchase.
	/// </summary>
	[PacketHandler(PacketOpcode.PAY_ADD_ORDER_REQ, typeof(GS2C_Pay_Add_Order_Res))]
	public void ReceivePayAddOrder(Packet pak)
	{
		GS2C_Pay_Add_Order_Res response = pak.m_object as GS2C_Pay_Add_Order_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Debug.LogWarning("[GUIVipStore]: ReceivePayAddOrder orderId ===============>itemID " + response.orderId);
			Globals.Instance.MCYReceiver.GetPayOrderIDSucess (response.orderId, response.goodsId, response.extra);
		}
		else
		{
			CYReceiver.PayFailed = false;
		}
	}

	/// <summary>
	/// On OK, sets the player's total purchase count and then each good's own count; the total is
	/// passed with every good as well.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_Get_Player_Pay_Info_Req, typeof(GS2C_Get_Player_Pay_Info_Res))]
	public void ReceiveGS2C_Get_Player_Pay_Info_Res(Packet pak)
	{
		GS2C_Get_Player_Pay_Info_Res info = pak.m_object as GS2C_Get_Player_Pay_Info_Res;
		HandleErrorCode(info.errorcode);
		if (info.errorcode == ErrorCodes.OK)
		{
			MonkeyPlayerData playerData = Globals.Instance.MGameDataManager.MActorData;
			playerData.UpdatePlayerTotalBuyNum(info.totalBuyTimes);
			foreach (GS2C_Get_Player_Pay_Info_Res.PayGood good in info.payGoods)
			{
				playerData.UpdatePlayerShopState(good.goodRegId, good.buyTimes, info.totalBuyTimes);
			}
		}
	}

	/// <summary>
	/// Applies a purchase status update. Status 2 with an OK reply updates the totals, and statuses
	/// 2 and 3 close the order whatever the error code.
	/// </summary>
	[PacketHandler(PacketOpcode.PAY_ND_SEND_STATUS_RES, typeof(GS2C_Pay_Send_Status_Notify_Res))]
	public void ReceivePaySendStatusNotify(Packet pak)
	{
		GS2C_Pay_Send_Status_Notify_Res response = pak.m_object as GS2C_Pay_Send_Status_Notify_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Debug.Log("[GUIVipStore]: ReceivePaySendStatusNotify orderId " + response.orderId);
			if(response.payStatus==2)
			{
				MonkeyPlayerData playerData = Globals.Instance.MGameDataManager.MActorData;
				playerData.UpdatePlayerTotalBuyNum(response.rechargeTotalTimes);
				playerData.UpdatePlayerShopState(response.goodRegId, response.rechargeTimes, response.rechargeTotalTimes);
				#region show reward tips
			
				string RewardStr = string.Empty;
				if (response.rechargeTotalTimes == 1)
				{
					ShopListInfo shopInfo = null;
					foreach (ShopListInfo i in playerData.MShopListManager.shopListDictionary.Values)
					{
						shopInfo = i;
						break;
					}
					if (shopInfo != null)
					{
						RewardStr += "\n" + shopInfo.game_firstPayReward;
					}
				}

				// The good's own first-purchase text is looked up with TryGetValue, so a good id
				// missing from the shop list adds nothing.
				if (response.rechargeTimes == 1)
				{
					ShopListInfo shopInfo = null;
					if (playerData.MShopListManager.shopListDictionary.TryGetValue(response.goodRegId, out shopInfo))
					{
						RewardStr += "\n" + shopInfo.game_firstPayDesc;
					}
				}
				#endregion
			}
		}

		if (response.payStatus == 2	
		    || response.payStatus == 3	)
		{
			
			Globals.Instance.MCYReceiver.FinishPayOrder (response.orderId);
		}
	}
	

	/// <summary>
	/// Stores the offline discount price and the purchase flags, then disconnects unless ad removal
	/// is in use and the game was not bought.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_PAY_IS_BUY_REQ, typeof(GS2C_Pay_Is_Buy_Res))]
	public void ReceivePayIsBuy(Packet pak)
	{
		GS2C_Pay_Is_Buy_Res response = pak.m_object as GS2C_Pay_Is_Buy_Res;
		
		if (response.errorCode == ErrorCodes.OK)
		{
			MonkeyGameLog.SetofflineDiscountPrice(response.discountPrice);
			if(response.isBuy)
			{
				Debug.LogWarning("GS2C_PAY_IS_BUY_RES  do get msg  true");
				ThirdPartyPlatform.IsBuyGameNextPlayer = true;
				ThirdPartyPlatform.PaySuccess_removeAD = true;
				CYReceiver.PayFailed = false;
			}
			else
			{
				ThirdPartyPlatform.IsBuyGameNextPlayer = false;
				Debug.LogWarning("GS2C_PAY_IS_BUY_RES  do get msg  false");
			}
			
			ThirdPartyPlatform.IsBuyGameDaZhe = response.isDiscount;
			
			// Writing 5 here ends the iBuyGameNextPlayer==1 check in ReceiveEnterGameServer, so
			// the purchase query is not repeated after reconnecting; the disconnect follows right
			// after.
			if(!GameDefines.IsUseAdOff || response.isBuy)
			{
				ThirdPartyPlatform.iBuyGameNextPlayer = 5;
				Globals.Instance.MGSNetManager.Disconnect();
			}
		}
		else
		{
			Debug.LogWarning("GS2C_PAY_IS_BUY_RES  do get msg  error");
			
			// An error reply also disconnects, but it leaves iBuyGameNextPlayer as it was.
			Globals.Instance.MGSNetManager.Disconnect();
		}
	}

	//兑换码处理
	
	[PacketHandler(PacketOpcode.C2GS_Redeem_CODE_Exchange_REQ, typeof(GS2C_Redeem_Code_Exchange_Res))]
	public void ReceiveDuihuanma(Packet pak)
	{
		// Redeem results are reported through a status code: 1 for success with the goods
		// appended, 2 for code 30031 and 5 for any other code.
		GS2C_Redeem_Code_Exchange_Res response = pak.m_object as GS2C_Redeem_Code_Exchange_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			foreach (GS2C_Redeem_Code_Exchange_Res.Exchange_Goods goods in response.exchangeGoods)
			{
				MonkeyGameLog.PlayerDuihuanmaGoods duihuanmaGoods = new MonkeyGameLog.PlayerDuihuanmaGoods();
				duihuanmaGoods.goodsID = goods.goodsId;
				duihuanmaGoods.goodsNum = goods.goodsNum;
				// Goods are appended to the shared list and not cleared here, so whoever reads the
				// list is left to empty it.
				MonkeyGameLog.DuihuamaData.Add(duihuanmaGoods);
			}
			MonkeyGameLog.DuihuanmaGet = 1;
		}
		else if(response.errorCode == 30031)
		{
			MonkeyGameLog.DuihuanmaGet = 2;
		}
		else
		{
			MonkeyGameLog.DuihuanmaGet = 5;
		}
	}

	#region mail
	/// <summary>
	/// Page counter for the mail list: page n covers mails (n-1)*30 up to n*30, and the counter
	/// goes back to 1 once the last page has arrived.
	/// </summary>
	private int mailNumReceived = 1;
	[PacketHandler(PacketOpcode.C2GS_Mail_List_Req, typeof(GS2C_Mail_List_Res))]
	public void ReceiveGetMailList(Packet pak)
	{
		GS2C_Mail_List_Res response = pak.m_object as GS2C_Mail_List_Res;
		int total = response.totalMailNum;
		if (response.errorCode == ErrorCodes.OK)
		{
			// The inbox is cleared only for the first page, so later pages add to it instead of
			// replacing it.
			if (mailNumReceived == 1)
			{
				Globals.Instance.MMailManager.ClearBoxMail();
			}
			foreach (Mail_Proto mail in response.mail)
			{
				Mail player_mail = new Mail (mail.mailId);
				
				player_mail.MailType = mail.mailType;
				player_mail.Name = mail.title;
				player_mail.Avatar = mail.admiralAvatar;
				player_mail.Text = mail.context;
				player_mail.SendTime = mail.sendtime;
				player_mail.IsHaveItem = mail.isHaveItem;
				player_mail.IsRead = mail.isRead;
				
				for (int a = 0; a < mail.items.Count; a++)
				{
					Mail.MailAwardItem awarditem = new Mail.MailAwardItem ();
					awarditem.nItemAmount = mail.items[a].itemNum;
					awarditem.nLogicID = mail.items[a].itemId;

					player_mail.MailItemList.Add (awarditem);
				}
				
				Globals.Instance.MMailManager.AddInBoxMail (player_mail, false);
				
			}
			// With 75 mails: page 1 asks for 30 to 60 and the counter becomes 2; page 2 asks for
			// 60 to 90 and it becomes 3; page 3 finds 90 not below 75 and resets to 1. A failed
			// reply leaves the counter where it was.
			if (mailNumReceived * 30 < total)
			{
				NetSender.Instance.GetMailList(mailNumReceived * 30, (mailNumReceived + 1) * 30);
				mailNumReceived++;
			}
			else
			{
				mailNumReceived = 1;
			}
		}
	}

	[PacketHandler(PacketOpcode.C2GS_Mail_Read_Req, typeof(GS2C_Mail_Read_Res))]
	public void ReceiveReadMail(Packet pak)
	{
		GS2C_Mail_Read_Res response = pak.m_object as GS2C_Mail_Read_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			
		}
	}

	[PacketHandler(PacketOpcode.C2GS_Mail_Send_Req, typeof(GS2C_Mail_Send_Res))]
	public void ReceiveSendMail(Packet pak)
	{
		GS2C_Mail_Send_Res response = pak.m_object as GS2C_Mail_Send_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
		}
		else if (response.errorCode == 10004)
		{
		}
	}

	/// <summary>
	/// Drops the mail from the inbox by the id the server returns.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_Mail_Delete_Req, typeof(GS2C_Mail_Delete_Res))]
	public void ReceiveDeleteMail(Packet pak)
	{
		GS2C_Mail_Delete_Res response = pak.m_object as GS2C_Mail_Delete_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Globals.Instance.MMailManager.RemoveInBoxMail(response.mailId);
		}
	}

	/// <summary>
	/// On OK, only a positive mail id records the attachments, sets the status to 1 and stores the
	/// mail id; an OK reply with a mail id of zero or less changes nothing, while an error reply
	/// sets the status to 2.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_Mail_Get_Item_Req, typeof(GS2C_Mail_Get_Item_Res))]
	public void ReceiveGetMailItem(Packet pak)
	{
		GS2C_Mail_Get_Item_Res response = pak.m_object as GS2C_Mail_Get_Item_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			if (response.mailId > 0)
			{
				foreach (RewardItem mailItem in response.items)
				{
					MailManager.PlayerMailGoods mailGoods = new MailManager.PlayerMailGoods();
					mailGoods.goodsID = mailItem.itemId;
					mailGoods.goodsNum = mailItem.itemNum;
					MailManager.MailsData.Add(mailGoods);
				}
				MailManager.MailsDataGet = 1;
				MailManager.GetMailID = response.mailId;
			}
		}
		else
		{
			MailManager.MailsDataGet = 2;
		}
	}

	/// <summary>
	/// A pushed new mail is built in the same way as a list entry, added with the flag set to true,
	/// and the new-mail count goes up by one.
	/// </summary>
	[PacketHandler(PacketOpcode.GS2C_Mail_Recv_Res, typeof(GS2C_Mail_Recv_Res))]
	public void RecvMail( Packet pak)
	{
		GS2C_Mail_Recv_Res response = pak.m_object as GS2C_Mail_Recv_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Mail mail = new Mail (response.mail.mailId);
			mail.MailType = response.mail.mailType;
			mail.Name = response.mail.title;
			mail.Avatar = response.mail.admiralAvatar;
			mail.Text = response.mail.context;
			mail.SendTime = response.mail.sendtime;
			mail.IsHaveItem = response.mail.isHaveItem;
			mail.IsRead = response.mail.isRead;
			
			
			for (int a = 0; a < response.mail.items.Count; a++)
			{
				Mail.MailAwardItem awarditem = new Mail.MailAwardItem ();
				awarditem.nItemAmount = response.mail.items[a].itemNum;
				awarditem.nLogicID = response.mail.items[a].itemId;
				mail.MailItemList.Add (awarditem);
			}

			if (response.mail.mailType == (int)ENUM_MAIL_TYPE.KINGDOM_ADMIRAL_MAIL)
			{

			}
			else if (response.mail.mailType == (int)ENUM_MAIL_TYPE.ACTIVITY_MAIL)
			{

			}

			Globals.Instance.MMailManager.AddInBoxMail (mail, true);
			Globals.Instance.MMailManager.NewMailCount += 1;
		}
	}

	/// <summary>
	/// Replaces the new-mail count with the server's figure instead of adding to it, undoing any
	/// counting done by RecvMail.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_Mail_Get_New_Num_Req, typeof(GS2C_Mail_Get_New_Num_Res))]
	public void GetMailNum(Packet pak)
	{
		GS2C_Mail_Get_New_Num_Res response = pak.m_object as GS2C_Mail_Get_New_Num_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			Globals.Instance.MMailManager.NewMailCount = response.newMailNum;
		}
	}
	#endregion
	/// <summary>
	/// This opcode is decoded with the redeem-code response type both here and in GetReceiverData;
	/// OK clears the update-waiting flag and any other code raises RealTimeError.
	/// </summary>
	[PacketHandler(PacketOpcode.C2GS_UpdateGameData_REQ, typeof(GS2C_Redeem_Code_Exchange_Res))]
	public void ReceiveGameDataUpdate(Packet pak)
	{
		GS2C_Redeem_Code_Exchange_Res response = pak.m_object as GS2C_Redeem_Code_Exchange_Res;
		if (response.errorCode == ErrorCodes.OK)
		{
			MonkeyMC.B_GameUpdateWaiting = false;
		}
		else
		{
			CYReceiver.RealTimeError = true;
		}
	}
	#endregion
	
	#region Message handle region
	private void HandleErrorCode(int code)
	{
	}
	#endregion
	
	#region DataCovertor
	/// <summary>
	/// Maps an opcode to the protobuf-net type read from the stream and returns the decoded object.
	/// Opcodes with no branch, and OPEN_GAME_REQ and NETWORK_CHECK_CONNECT, whose branches are
	/// empty, fall through to return null; a new handler needs a matching branch here with the same
	/// type as its attribute.
	/// </summary>
	static public object GetReceiverData(Stream ms, PacketOpcode pakOpcode)
	{
		//登录游戏服务器事务
		if (pakOpcode == PacketOpcode.LOGIN_CHALLENGE_REQ)
		{
			LS2C_Login_Challenge_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Login_Challenge_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.LOGIN_PROOF_REQ)
		{
			LS2C_Login_Proof_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Login_Proof_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.CONFORM_SERVER_REQ)
		{
			LS2C_Confirm_Server_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Confirm_Server_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.USER_BINDING_REQ)
		{
			LS2C_Account_Bind_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Account_Bind_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.USER_UNBINDING_REQ)
		{
			LS2C_Account_Unbind_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Account_Unbind_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.CHANNEL_AND_VERSION_REQ)
		{
			LS2C_Channel_And_Version_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Channel_And_Version_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.VERIFY_SESSION_REQ)
		{
			LS2C_Verify_Session_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Verify_Session_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.OPEN_GAME_REQ)
		{
		}
		else if (pakOpcode == PacketOpcode.ALL_GAME_BULLETIN_BOARD)
		{
			LS2C_Login_Game_Notify_Res response = ProtoBuf.Serializer.Deserialize<LS2C_Login_Game_Notify_Res>(ms);
			return response;
		}
		//////////////////////////////////////////////////////////////////////////
		//GS服务器
		//////////////////////////////////////////////////////////////////////////
		else if (pakOpcode == PacketOpcode.C2GS_HEARTBEAT_REQ)
		{
			GS2C_Heartbeat_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Heartbeat_Res>(ms);
			return response;
		}	
		else if (pakOpcode == PacketOpcode.NETWORK_CHECK_CONNECT)
		{
		}
		else if (pakOpcode == PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ)
		{
			GS2C_Enter_Game_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Enter_Game_Res>(ms);

			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_RECONNECT_REQ)
		{
			GS2C_Reconnection_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Reconnection_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.Check_Player_Name_Res)
		{
			GS2C_Check_Player_Name_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Check_Player_Name_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_CREATE_ROLE_REQ)
		{
			GS2C_Create_Player_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Create_Player_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_OSS_GET_BUCKET_KEY_REQ)
		{

			GS2C_OSS_Get_Bucket_Key_Res response = ProtoBuf.Serializer.Deserialize<GS2C_OSS_Get_Bucket_Key_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_OSS_GET_BUCKET_REQ)
		{

			GS2C_OSS_Get_Bucket_Res response = ProtoBuf.Serializer.Deserialize<GS2C_OSS_Get_Bucket_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_OSS_PUT_BUCKET_REQ)
		{
			GS2C_OSS_Put_Bucket_Res response = ProtoBuf.Serializer.Deserialize<GS2C_OSS_Put_Bucket_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_OSS_DEL_BUCKET_REQ)
		{

			GS2C_OSS_Del_Bucket_Res response = ProtoBuf.Serializer.Deserialize<GS2C_OSS_Del_Bucket_Res>(ms);			
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_OSS_NOTIFY_End_REQ)
		{
			GS2C_OSS_Notify_End_Res response = ProtoBuf.Serializer.Deserialize<GS2C_OSS_Notify_End_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.GS2C_MANAGER_KICK_OUT)
		{
			GS2C_Manager_Kick_Out_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Manager_Kick_Out_Res>(ms);
			return response;
		}
		else if(pakOpcode == PacketOpcode.C2GS_RECHARGE_ADD_REQ)
		{
			Send_Player_Role response = ProtoBuf.Serializer.Deserialize<Send_Player_Role>(ms);
			
			return response;
			
		}else if(pakOpcode == PacketOpcode.GS2C_MULTIPLE_LOGIN)
		{
			GS2C_Multiple_Login_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Multiple_Login_Res>(ms);
			return response;
			
		}else if(pakOpcode == PacketOpcode.C2GS_RECHARGE_UPDATE_STATE_REQ)
		{
			Send_Player_Wealth response = ProtoBuf.Serializer.Deserialize<Send_Player_Wealth>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.PAY_ADD_ORDER_REQ)
		{
			GS2C_Pay_Add_Order_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Pay_Add_Order_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.PAY_ND_SEND_STATUS_RES)
		{
			Debug.LogWarning("ssssssssssssssssssssssssssssssssssssssssssssssssssssssssssssssssss");
			GS2C_Pay_Send_Status_Notify_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Pay_Send_Status_Notify_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Get_Player_Pay_Info_Req)
		{
			GS2C_Get_Player_Pay_Info_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Get_Player_Pay_Info_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Redeem_CODE_Exchange_REQ)
		{
			GS2C_Redeem_Code_Exchange_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Redeem_Code_Exchange_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_UpdateGameData_REQ)
		{
			GS2C_Redeem_Code_Exchange_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Redeem_Code_Exchange_Res>(ms);
			return response;
		}
		//////////////////////////////////////////////////////////////////////////
		#region mail
		else if (pakOpcode == PacketOpcode.C2GS_Mail_Send_Req)
		{
			GS2C_Mail_Send_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_Send_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Mail_Delete_Req)
		{
			GS2C_Mail_Delete_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_Delete_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Mail_List_Req)
		{
			GS2C_Mail_List_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_List_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Mail_Read_Req)
		{
			GS2C_Mail_Read_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_Read_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Mail_Get_New_Num_Req)
		{
			GS2C_Mail_Get_New_Num_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_Get_New_Num_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.GS2C_Mail_Recv_Res)
		{
			GS2C_Mail_Recv_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_Recv_Res>(ms);
			return response;
		}
		else if (pakOpcode == PacketOpcode.C2GS_Mail_Get_Item_Req)
		{
			GS2C_Mail_Get_Item_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Mail_Get_Item_Res>(ms);
			return response;
		}
        else if (pakOpcode == PacketOpcode.C2GS_PAY_IS_BUY_REQ)
        {
            GS2C_Pay_Is_Buy_Res response = ProtoBuf.Serializer.Deserialize<GS2C_Pay_Is_Buy_Res>(ms);
            return response;
        }
		#endregion
		
		// Reached by every opcode that no branch above returns for.
		return null;
		
	}
	#endregion
}
