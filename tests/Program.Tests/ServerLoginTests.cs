using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
	public class ServerLoginTests
	{
		readonly GameServer.Server server_ = new GameServer.Server();

		public ServerLoginTests()
		{
			server_.Start(0, 0);
		}

		// plays the script with the SDK's server login on, at the server stand-in, and its ads setting as given
		string Play(string ads, params string[] script)
		{
			Environment.SetEnvironmentVariable("SDK_LOGIN_PORT", server_.LoginPort.ToString());
			Environment.SetEnvironmentVariable("SDK_ADS", ads);
			try
			{
				return PlayerRun.Play(PlayerRun.NewSave(), script);
			}
			finally
			{
				Environment.SetEnvironmentVariable("SDK_LOGIN_PORT", null);
				Environment.SetEnvironmentVariable("SDK_ADS", null);
			}
		}

		// the SDK's server login on, ads off: the game logs in to the server during boot (through entering the game), then shows the title
		[Fact]
		public void GameLogsInDuringBootWhenTheSdkSaysSo()
		{
			string output = Play("off", "wait 150", "quit");
			Assert.Contains(server_.Store.Accounts.Values, a => a.HasRole);
			int entered = output.IndexOf("Success In ReceiveEnterGameServer");
			Assert.True(entered >= 0 && entered < output.IndexOf("[form] TitleForm"));
		}

		// server login and ads on: the system menu's last item sells ad removal; its offer declined, then taken in the same
		// run: the game logs in again, the order is made on the server, the SDK does not pay, the retry is declined
		[Fact]
		public void RemoveAdsOfferedAgainAfterADeclineIsOrderedAndEndsUnpaid()
		{
			string[] removeAds = { "tap 430 550", "wait 10", "tap 92 230", "wait 10", "tap 246 478", "wait 90" };
			string output = Play(null, [ "wait 150", "tap 367 310", "wait 30", "dialog 1 MyInn", "tap 240 300", "wait 30", "tap 240 400", "wait 20",
				"dialog 8", .. removeAds, "dialog 4", "dialog 8", .. removeAds, "quit" ]);
			Assert.Equal(2, Regex.Matches(output, "dialog 3 去广告").Count);
			GameServer.Order order = Assert.Single(server_.Store.Orders);
			Assert.Equal("offline_ad_off_case0", order.GoodsId);
			Assert.False(order.Paid);
			Assert.Contains("not paid", output);
			Assert.DoesNotContain("[SDK] ad closed", output);
		}
	}
}
