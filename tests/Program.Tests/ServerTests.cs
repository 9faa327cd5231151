using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The game's own client (options over HTTP, SDK login, SRP6 login, enter game) against the server stand-in on loopback.
    public class ServerFixture : IDisposable
    {
        public readonly GameServer.Server Server = new GameServer.Server();
        public static readonly Type MonkeyData = typeof(NetReceiver).Assembly.GetType("Assets.Scripts.data.MonkeyData");

        public ServerFixture()
        {
            Server.Start(0, 0);
            string http = "http://127.0.0.1:" + Server.HttpPort;
            bririlin.common.cfg.Config.URL_SP = http + "/sp.php?gm=53";
            MonkeyData.GetField("M_StoreData_SendGaojiZhangHaoUrl").SetValue(null, http + "/developer/saveGaojiZhangHao/api/upload.php?");
            // the title up, as at boot, when the SDK's start message comes: fetch the game options, which name the login server and the site
            InProcessGame.Boot();
            if (!(form.FormManager.GetInstance().GetTopForm() is form.TitleForm))
                form.FormManager.GetInstance().ChangeCurrentForm(main.AppData.GetInstance().frmTitle_, false);
            Frames(() => form.FormManager.GetInstance().GetTopForm() is form.TitleForm);
            GameDefines.URL_GetGameOptions = http + "/options";
            typeof(CYReceiver).GetMethod("CheckGameHttpOptionsCall", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Globals.Instance.MCYReceiver, new object[] { "100|1000" });
            Frames(() => ThirdPartyPlatform.Port == Server.LoginPort);
            GameDefines.loginFinish = false;
            ThirdPartyPlatform.AtlanticLogin();
            Frames(() => GameDefines.loginFinish);
        }

        // the game's client leaves the server, so that the later tests' frames talk to no one
        public void Dispose()
        {
            Globals.Instance.MGSNetManager.Disconnect();
        }

        public static void Frames(Func<bool> until)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); !until() && DateTime.Now < end; Thread.Sleep(2))
                PlayerLoop.RunFrame(1f / 30);
            Assert.True(until());
        }
    }

    public class ServerTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fx_;
        readonly GameServer.Account account_;

        public ServerTests(ServerFixture fx)
        {
            fx_ = fx;
            InProcessGame.Boot();
            account_ = fx.Server.Store.Accounts[Globals.Instance.MGSNetManager.GetUserMacDevice()];
        }

        [Fact]
        public void LoginGivesTheAccountsRoleAndASharedSessionKey()
        {
            Assert.Equal(account_.Id, Globals.Instance.MGameDataManager.MActorData.PlayerID);
            Assert.Equal(account_.SessionKey, Globals.Instance.MGSNetManager.sessionKey);
            Assert.True(Globals.Instance.MGSNetManager.isEncryptProtol);
        }

        // the title's site key (left soft key), labelled before the options came: a tap opens the site they name
        [Fact]
        public void TitleSiteKeyOpensTheSiteTheOptionsName()
        {
            Assert.IsType<form.TitleForm>(form.FormManager.GetInstance().GetTopForm());
            System.IO.TextWriter output = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            try
            {
                InProcessGame.Tap(50, 550);
            }
            finally
            {
                Console.SetOut(output);
            }
            Assert.Contains("OpenURL http://127.0.0.1:" + fx_.Server.HttpPort + "/", log.ToString());
        }

        [Fact]
        public void MailIsListedThenReadOnTheServer()
        {
            List<Mail> inbox = (List<Mail>)typeof(MailManager).GetField("inBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.Instance.MMailManager);
            NetSender.Instance.GetMailList(0, 30);
            ServerFixture.Frames(() => inbox.Count == 1);
            Assert.Equal(account_.Mails[0].Title, inbox[0].Name);
            Assert.False(inbox[0].IsRead);
            NetSender.Instance.ReadMail(inbox[0].MailID);
            ServerFixture.Frames(() => account_.Mails[0].IsRead);
            NetSender.Instance.GetMailList(0, 30);
            ServerFixture.Frames(() => inbox.Count == 1 && inbox[0].IsRead);
        }

        [Fact]
        public void RedeemCodeWorksOnceAndUnknownCodeFails()
        {
            foreach ((string code, int result) in new[] { ("welcome", 1), ("WELCOME", 2), ("NOSUCHCODE", 5) })
            {
                MonkeyGameLog.DuihuanmaGet = 0;
                NetSender.Instance.SendDuihuanma(code);
                ServerFixture.Frames(() => MonkeyGameLog.DuihuanmaGet != 0);
                Assert.Equal(result, MonkeyGameLog.DuihuanmaGet);
            }
            Assert.Equal(2, Assert.Single(MonkeyGameLog.DuihuamaData).goodsID);
        }

        [Fact]
        public void UploadedSaveIsListedAndRestoredUnchanged()
        {
            byte[] save = System.Text.Encoding.ASCII.GetBytes("save0 system data of the inn");
            ServerFixture.MonkeyData.GetMethod("SavePlayerSysData").Invoke(null, new object[] { save, "1-1-1" });
            ServerFixture.Frames(() => fx_.Server.Store.Buckets.Exists(b => b.Stored));
            NetSender.Instance.RequestGetScordList();
            ServerFixture.Frames(() => Globals.Instance.MOssManager.GetScordList().Count == 1);
            OssManager.ScordStru listed = new List<OssManager.ScordStru>(Globals.Instance.MOssManager.GetScordList().Values)[0];
            Assert.Equal("sys", listed.scordFileName);

            string url = bririlin.common.cfg.Config.URL_SP + "&load=" + listed.objKey.Split('/')[2] + ".bin";
            int size = int.Parse(java.lang.JString.New(bririlin.unity.io.Http.Connect(url + "&size=1", null, false)).ToString());
            byte[] stored = bririlin.unity.io.Http.Connect(url + "&pos=0&len=" + size, null, false);
            Assert.Equal(listed.md5, DataHelper.GetMD5HashFromByteArry(stored));
            Assert.Equal(save, CompressioManager.Instance.DecompressionMemoryData(stored));
        }
        [Fact]
        public void PayOrderIsCreatedButNeverPaidAndTheAccountLogsInAgain()
        {
            NetSender.Instance.RequestPayAddOrder(GameDefines.GoodsId, "12", ThirdPartyPlatform.ChannelId);
            ServerFixture.Frames(() => fx_.Server.Store.Orders.Count == 1);
            Assert.False(fx_.Server.Store.Orders[0].Paid);
            NetSender.Instance.SendGetPayIsBuy();
            ServerFixture.Frames(() => !Globals.Instance.MGSNetManager.IsValidate());
            Assert.False(ThirdPartyPlatform.IsBuyGameNextPlayer);
            Assert.Equal(fx_.Server.Store.Prices[GameDefines.GoodsId], MonkeyGameLog.OfflineGamePrice);

            ThirdPartyPlatform.iBuyGameNextPlayer = 0;
            GameDefines.loginFinish = false;
            ThirdPartyPlatform.AtlanticLogin();
            ServerFixture.Frames(() => GameDefines.loginFinish);
            Assert.Equal(account_.Id, Globals.Instance.MGameDataManager.MActorData.PlayerID);
            Assert.Single(fx_.Server.Store.Accounts);
        }
    }
}
