using main;
using system.billing.ui;
using system.billing.util;
using Xunit;

namespace Program.Tests
{
	// Store billing from the game's start, in a process of its own (the store's restore runs once per start): what the store
	// holds is restored once the service has started and connected to the market server (the server stand-in serves no
	// market sales: 404, which the restore takes as none), then provided.
	public class StoreTests
	{
		[Fact]
		public void HeldRemoveAdsIsRestoredAndProvidedAtStart()
		{
			GameServer.Server server = new GameServer.Server();
			server.Start(0, 0);
			bririlin.unity.system.BririlinBase.URL = "http://127.0.0.1:" + server.HttpPort + "/bririlin/";
			IabHelper.SetOwnedForTest(new Purchase { mSku = "ad_off_case0", mOrderId = "GPA.2", mToken = "t" });

			AppData a = InProcessGame.Boot();
			ServerFixture.Frames(() => a.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] == -1);
			Assert.Equal(1, BillingManager.GetInstance().GetItem("ad_off_case0").GetState());
			Assert.Equal(0, StoreBase.GetRestoreRequest());
			Assert.Equal(0, BillingManager.GetInstance().GetItem("ticket_1_case0").GetState());
		}
	}
}
