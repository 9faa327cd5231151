using System;
using System.IO;
using System.Threading;
using rennotia;
using UnityEngine;
using Xunit;
using main;

namespace Program.Tests
{
	// The game started as the player starts it (main.Main on a GameObject) and taken to the title, whose update runs the
	// remove-ads purchase (frmGame_.Purchase) while one is asked for. The tests play the login server's answers through the
	// game's own NetReceiver handlers; with no dialog program in this process the game's dialogs answer "cancel".
	public class AdsTests : IDisposable
	{
		static AppData game_;
		readonly bool adOff_ = GameDefines.IsUseAdOff, login_ = GameDefines.loginFinish;

		public AdsTests()
		{
			game_ = InProcessGame.Boot();
		}

		public void Dispose()
		{
			GameDefines.IsUseAdOff = adOff_;
			GameDefines.loginFinish = login_;
		}

		static AppData Title()
		{
			form.FormManager.GetInstance().ChangeCurrentForm(game_.frmTitle_, false);
			Until(() => form.FormManager.GetInstance().GetTopForm() is form.TitleForm);
			return game_;
		}

		static void Until(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(2))
				PlayerLoop.RunFrame(1f / 30);
			Assert.True(done());
		}

		static void Frames(int n) => InProcessGame.Frames(n);

		static void IsBuy(bool bought)
		{
			NetReceiver.Instance.ReceivePayIsBuy(new Packet { m_object = new GS2C_Pay_Is_Buy_Res { errorCode = ErrorCodes.OK, isBuy = bought, discountPrice = "12.00" } });
		}

		// the system menu's last item (remove ads), listed where the SDK sells ad removal (CY_IfUseSDKLogin "true_true")
		static void AskRemoveAds()
		{
			GameDefines.IsUseAdOff = true;
			form.FormManager.GetInstance().Push(new form.SubForm(form.SubForm.TYPE_SYSTEM_MENU, 100, 50));
			Frames(2);
			bririlin.unity.ui.Canvas.GetInstance().KeyClick(0x20000);
			Frames(2);
			bririlin.unity.ui.Canvas.GetInstance().KeyClick(0x100000);
			Frames(2);
			Assert.True(form.FormManager.GetInstance().GetTopForm() is form.TitleForm);
			Assert.Equal("offline_ad_off_case0", GameDefines.GoodsId);
			Assert.Equal(1, ThirdPartyPlatform.iBuyGameNextPlayer);
			GameDefines.loginFinish = true;
		}

		static void AdsOn(AppData a)
		{
			Assert.False(AppData.Success_removeAD());
			Assert.True(GameDefines.ADMOB_ENABLE);
			Assert.Equal(0, a.sysSave_.ints[AppData.SYSSAVEI_closeAd]);
			Assert.Equal(Screen.height - GameDefines.GetAdHeight(), surface.SurfaceManager.gban_.GetY());
			Assert.Equal(GameDefines.GetAdHeight(), surface.SurfaceManager.gban_.GetHeight());
		}

		[Fact]
		public void UnpaidRemoveAdsPurchaseEndsWithAdsOn()
		{
			AppData a = Title();
			AdsOn(a);

			// the price is offered and declined
			AskRemoveAds();
			IsBuy(false);
			Frames(2);
			Assert.Equal(0, ThirdPartyPlatform.iBuyGameNextPlayer);
			Assert.False(AppData.b_isClickToPurchase);
			AdsOn(a);

			// "buy" pressed at the offer (the state it leads to; no dialog answers in this process): the order is made, the SDK
			// does not pay, the game's "purchase failed" (cancelled) ends it
			AskRemoveAds();
			ThirdPartyPlatform.iBuyGameNextPlayer = 2;
			Frames(1);
			Assert.Equal(3, ThirdPartyPlatform.iBuyGameNextPlayer);
			NetReceiver.Instance.ReceivePayAddOrder(new Packet { m_object = new GS2C_Pay_Add_Order_Res { errorCode = ErrorCodes.OK, orderId = "O-unpaid", goodsId = GameDefines.GoodsId, extra = "" } });
			Assert.True(CYReceiver.PayFailed);
			Frames(3);
			Assert.Equal(0, ThirdPartyPlatform.iBuyGameNextPlayer);
			Assert.False(AppData.b_isClickToPurchase);
			Assert.False(CYReceiver.PayFailed);
			AdsOn(a);
		}

		[Fact]
		public void PaidRemoveAdsIsTakenOnceAndTurnsAdsOff()
		{
			AppData a = Title();
			AskRemoveAds();
			IsBuy(true);
			Assert.True(ThirdPartyPlatform.PaySuccess_removeAD);
			Frames(3);
			Assert.Equal(0, ThirdPartyPlatform.iBuyGameNextPlayer);
			Assert.True(AppData.Success_removeAD());
			Assert.False(GameDefines.ADMOB_ENABLE);
			Assert.Equal(1, a.sysSave_.ints[AppData.SYSSAVEI_closeAd]);
			Assert.Equal(Screen.height, surface.SurfaceManager.gban_.GetY());

			// the title asks no more once it is taken; then the game is put back as it was for the other tests
			Frames(3);
			Assert.Equal(0, ThirdPartyPlatform.iBuyGameNextPlayer);
			AppData.b_isClickToPurchase = false;
			ThirdPartyPlatform.PaySuccess_removeAD = false;
			AppData.m_IsPaySuccess_removeAD = 0;
			GameDefines.ADMOB_ENABLE = true;
			a.sysSave_.ints[AppData.SYSSAVEI_closeAd] = 0;
			a.SaveSystem();
			Frames(1);
		}

		[Fact]
		public void StoreMadeAtStartSellsNothing()
		{
			AppData a = InProcessGame.NewGame();
			int tickets = a.save_.ints[AppData.SAVEI_TICKET];
			system.billing.MyBilling store = (system.billing.MyBilling)system.billing.ui.BillingManager.GetInstance();
			foreach (string id in new[] { "ad_off_case0", "ticket_1_case0" })
			{
				system.billing.ui.BillingItem item = store.GetItem(id);
				Assert.False(store.LaunchPurchaseFlow(item));
				Assert.Equal(0, item.GetState());
			}
			Assert.Equal(0, store.GetPurchaseLog().Size());
			Assert.Equal(tickets, a.save_.ints[AppData.SAVEI_TICKET]);
			AdsOn(a);
		}
	}
}
