using System;
using Xunit;

namespace Program.Tests
{
	public class ServerJobTests
	{
		// the SDK's setting on: the game logs in to the server during boot (through entering the game), then shows the title
		[Fact]
		public void GameLogsInDuringBootWhenTheSdkSaysSo()
		{
			GameServer.Server server = new GameServer.Server();
			server.Start(0, 0);
			Environment.SetEnvironmentVariable("SDK_LOGIN_PORT", server.LoginPort.ToString());
			string output;
			try
			{
				output = PlayerRun.Play(PlayerRun.NewSave(), "wait 150", "quit");
			}
			finally
			{
				Environment.SetEnvironmentVariable("SDK_LOGIN_PORT", null);
			}
			Assert.Contains(server.Store.Accounts.Values, a => a.HasRole);
			int entered = output.IndexOf("Success In ReceiveEnterGameServer");
			Assert.True(entered >= 0 && entered < output.IndexOf("[form] TitleForm"));
		}
	}
}
