using java.lang;

using bririlin.unity.ui;

using game;

using Assets.MonkeyScript;

using Debug = UnityEngine.Debug;

namespace form
{
public partial class GameForm : MyFormBase {
	
	public int[] GetFirstScript(){
		if(script_.Size()==0){
			return null;
		}
		return (int[])script_.FirstElement();
	}
	
	public void ClearScript(){
		script_.RemoveAllElements();
	}
	
	public void AddCommandWait(int wait){
		script_.AddElement(new int[]{ SCR_WAIT, wait });
	}
	
	public void AddCommandEvent(int evtId){
		script_.AddElement(new int[]{ SCR_EVENT, evtId });
	}
	
	public void AddCommandScene(int on){
		script_.AddElement(new int[]{ SCR_SCENE, on });
	}
	
	public void AddCommandSpecial(int[] arg){
		if(arg==null){ arg = new int[0]; }
		int[] arg2 = new int[arg.Length+1];
		arg2[0] = SCR_SPECIAL;
		if(arg.Length>0){
			java.lang.JSystem.Arraycopy(arg, 0, arg2, 1, arg.Length);
		}
		script_.AddElement(arg2);
	}
	
	public void Script(){
		while(script_.Size()>0){
			int[] cmd = GetFirstScript();
			int type = cmd[0];
			if(type==SCR_WAIT){
				Push(SubForm.MakeWait(cmd[1]));
				script_.RemoveElementAt(0);
			}
			else if(type==SCR_EVENT){
				apdat_.ExecEvent(cmd[1], apdat_.save_.strs[ main.AppData.SAVES_NAME ], null);
				script_.RemoveElementAt(0);
			}
			else if(type==SCR_SCENE){
				sceneMode_ = cmd[1]==1;
				script_.RemoveElementAt(0);
				continue;
			}
			else if(type==SCR_SPECIAL){
				if(cmd.Length>1 && cmd[1]==0){
					GuideRoomMode(apdat_.investData_[ cmd[2] ]);
				}
				script_.RemoveElementAt(0);
			}
			break;
		}
	}

    public bool Purchase(string productID)
    {
        if (main.AppData.b_isClickToPurchase
                 && ThirdPartyPlatform.iBuyGameNextPlayer == 0)
        {
            Debug.LogWarning("iBuyGameNextPlayer  : 0");
            
            ThirdPartyPlatform.iBuyGameNextPlayer = 1;
            GameDefines.loginFinish = false;
            CYReceiver.PayFailed = false;
            if (GameDefines.sdkHasTellUseMScript)
            {
                Debug.LogWarning("TalkingDataGA.Login");
                TalkingDataGA.Login();
            }
            else if (!ThirdPartyPlatform.useSDKLogin)
            {
                Debug.LogWarning("ThirdPartyPlatform.AtlanticLogin");
                ThirdPartyPlatform.AtlanticLogin();
            }
            return true;
        }
        else if (ThirdPartyPlatform.iBuyGameNextPlayer == 1)
        {
            
            Debug.LogWarning("=================> : GameDefines.loginFinish");
            if (GameDefines.loginFinish)
            {
                Debug.LogWarning("**********************登录完成************");
                if (!"0.00".Equals(MonkeyGameLog.OfflineGamePrice))
                {
                    bririlin.unity.native.util.Dialog d = new bririlin.unity.native.util.Dialog(3, "去广告");
	                d.SetText( "原价12元 ,现价"+MonkeyGameLog.OfflineGamePrice+"元 ,去广告" ) ;
	                d.SetButtons(new string[] { "购买", "取消" });
	                int ret = d.Show();
					
					if(ret==4 || ret==1)
					{
						ThirdPartyPlatform.iBuyGameNextPlayer = 2;
						return true;
					}
					else if(ret==8 || ret==2)
					{
						ThirdPartyPlatform.iBuyGameNextPlayer = 0;
	                    main.AppData.b_isClickToPurchase = false;
						MonkeyGameLog.SetofflineDiscountPrice("0.00");
	                    return false;
					}
                }
            }
            return true;
        }
        else if(ThirdPartyPlatform.iBuyGameNextPlayer == 2)
        {
            Debug.LogWarning("=======2============>" + productID);
            Debug.LogWarning("NetSender.Instance.RequestPayAddOrder");
            NetSender.Instance.RequestPayAddOrder(productID, ThirdPartyPlatform.PayChannelID, ThirdPartyPlatform.ChannelId);
            ThirdPartyPlatform.iBuyGameNextPlayer = 3;
            return true;
        }
        else if (ThirdPartyPlatform.iBuyGameNextPlayer == 3)
        {
            Debug.LogWarning("=======3============>" + productID);
            if (Singleton<Globals>.Instance.MCYReceiver.IfGetOrderFinish(productID, out main.AppData.BuyGameorderID))
            {
                    Debug.LogWarning("iBuyGameNextPlayer 3= 4");
                 ThirdPartyPlatform.iBuyGameNextPlayer = 4;
            }
            else if (CYReceiver.PayFailed)
            {
                Debug.LogWarning("购买失败!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                CYReceiver.PayFailed = false;
                bririlin.unity.native.util.Dialog d = new bririlin.unity.native.util.Dialog(3, "购买失败");
                d.SetText( "购买失败,请重新购买") ;
                d.SetButtons(new string[] { "购买", "取消" });
                int ret = d.Show();
				if(ret==1 || ret==4)
				{
                    Debug.LogWarning("RequestPayAddOrder = 3");
                    NetSender.Instance.RequestPayAddOrder(productID, ThirdPartyPlatform.PayChannelID, ThirdPartyPlatform.ChannelId);
                    return true;
				}
				else if(ret==8 || ret==2)
				{
					ThirdPartyPlatform.iBuyGameNextPlayer = 0;
	                main.AppData.b_isClickToPurchase = false;
					MonkeyGameLog.SetofflineDiscountPrice("0.00");
	                return false;
				}
            }
            return true;
        }
        else if (ThirdPartyPlatform.iBuyGameNextPlayer == 4)
        {
            Debug.LogWarning("=======4============>" + main.AppData.BuyGameorderID);
            if (Singleton<Globals>.Instance.MCYReceiver.IfPayOrderFinish(main.AppData.BuyGameorderID))
            {
                    Debug.LogWarning("iBuyGameNextPlayer 4 => 5");
                NetSender.Instance.SendGetPayIsBuy();
            }
            else if (CYReceiver.PayFailed)
            {
                CYReceiver.PayFailed = false;
                bririlin.unity.native.util.Dialog d = new bririlin.unity.native.util.Dialog(3, "购买失败");
                d.SetText( "购买失败,请重新购买") ;
                d.SetButtons(new string[] { "购买", "取消" });
                int ret = d.Show();
				
				if(ret==1 || ret==4)
				{

                    Debug.LogWarning("RequestPayAddOrder 4 => 3");
                    NetSender.Instance.RequestPayAddOrder(productID, ThirdPartyPlatform.PayChannelID, ThirdPartyPlatform.ChannelId);
                    ThirdPartyPlatform.iBuyGameNextPlayer = 3;
                    return true;
					
				}
				else if(ret==8 || ret==2)
				{
					ThirdPartyPlatform.iBuyGameNextPlayer = 0;
	                main.AppData.b_isClickToPurchase = false;
					MonkeyGameLog.SetofflineDiscountPrice("0.00");
	                return false;
				}
				
            }
            return true;
        }
        else if (ThirdPartyPlatform.iBuyGameNextPlayer == 5)
        {
            Debug.LogWarning("=================> :iBuyGameNextPlayer 5");
            CloseAD_Success();
            ThirdPartyPlatform.iBuyGameNextPlayer = 0;
            Debug.LogWarning("=================> :RequestPayAddOrder 5= 0");
            bririlin.unity.native.util.Dialog d = new bririlin.unity.native.util.Dialog(0, "去广告成功");
			d.SetText("恭喜广告去除成功!");
			d.Show();
            return true;
        }



        return true;

    }
    public void ConfirmExitgame_androidUI()
    {
        bririlin.unity.native.util.Dialog d = new bririlin.unity.native.util.Dialog(3, "确认退出");
        d.SetText("真的要退出吗");
        d.SetButtons(new string[] { "是", "否" });
        int ret = d.Show();
        if(ret==1 || ret==4)
        {
            ThirdPartyPlatform.iBuyGameNextPlayer = 900;
            FormManager.GetInstance().RemoveAllForms();
            main.Main.GetInstance().Terminate();
        }
        else if (ret == 2 || ret == 8)
        {
            ThirdPartyPlatform.iBuyGameNextPlayer = 0;
        } 
    }

    public void CloseAD_Success()
    {
        TalkingDataGA.AndroidADClose();
        main.AppData.m_IsPaySuccess_removeAD = 1;
        GameDefines.ADMOB_ENABLE = false;
        apdat_.sysSave_.ints[ main.AppData.SYSSAVEI_closeAd ] = 1;
        apdat_.SaveSystem();
    }

    public bool PayFailed_UI(string processID)
    {
        return false;
    }

	public override bool Update() {
		base.Update();
        if (main.AppData.b_isClickToPurchase
            && apdat_.sysSave_.ints[main.AppData.SYSSAVEI_closeAd] == 0)
        {
            Purchase(GameDefines.GoodsId);
            return true;
        }

        if (bririlin.common.cfg.Config.DEBUG && canvas_.CheckKeyPulse(1)) {
			return formMan_.Push(new DebugForm());
		}
		
		if(dialog_!=null && dialog_.dialogId_==DLGID_TESTLIMIT){
			formMan_.RemoveAllForms();
			string package=bririlin.unity.ui.IApplication.GetCurrentApp().GetPackageName();
			package=package.Substring(0, package.Length-1);
			bririlin.unity.ui.Canvas.OpenBrowser("market://details?id="+package);
			return true;
		}
		
		int loop = 1;
		if(apdat_.save_.ints[ main.AppData.SAVEI_GAME_SPEED ]==1){ loop = 2; }
		// 状態を考慮.
		if(state_!=STATE_MAIN){ loop = 1; }
		
		// fast.
		if(bririlin.common.cfg.Config.DEBUG_FAST && canvas_.CheckKeyState(16)){
			loop = 20;
			if(canvas_.CheckKeyState(32)){ loop *= 20; }
		}
		
		errFunc_ = 1;
		errLine_ = 0;
		
		// タップで[メッセージのページ送り]モードを解除.
		bool stop = touchSkip_;
		touchSkip_ = false;
		if(stop){ loop = 1; }
		
		if(apdat_.IsPushSoftLabel(main.AppData.SOFT_MENU)){
			return Push(menu_);
		}
		
		if(apdat_.IsPushSoftLabel(main.AppData.SOFT_SAVE)){
			return Push(new SubForm( SubForm.TYPE_SAVE ));
		}
		
		for(int i=0; i<loop; i++){
			if(i==0 || Active()){
				_update(i, stop);
			}
		}
		
		if(autoSave_){
			apdat_.SaveGame(true);
			autoSave_ = false;
		}
		
		errFunc_ = -1;
		return true;
	}
	
	public void SetCursor(int x, int y){
		// vp内に収める.
		game.Map map = apdat_.map_;
		int maxW = map.viewX_+map.viewW_;
		int maxH = map.viewY_+map.viewH_;
		
		apdat_.save_.ints[ main.AppData.SAVEI_CURSOR_X ] = main.AppData.Clamp(x, map.viewX_, maxW-6);
		apdat_.save_.ints[ main.AppData.SAVEI_CURSOR_Y ] = main.AppData.Clamp(y, map.viewY_, maxH-6);
		
		camX_ = main.AppData.Clamp( apdat_.save_.ints[ main.AppData.SAVEI_CURSOR_X ]-GetGameWidth()/2, map.viewX_, maxW-GetGameWidth() );
		camY_ = main.AppData.ClampMin( apdat_.save_.ints[ main.AppData.SAVEI_CURSOR_Y ]-GetGameHeight()/2, map.viewY_ );
		camY_ = main.AppData.ClampMax( camY_, maxH-GetGameHeight() );
	}
}
}
