using Xunit;

namespace Program.Tests
{
	public class StartTests
	{
		[Fact]
		public void GameBootsToTheTitle()
		{
			string output = PlayerRun.Play(PlayerRun.NewSave(), "wait 150", "quit");
			Assert.Contains("[form] BootForm", output);
			Assert.Contains("[form] TitleForm", output);
			Assert.True(output.IndexOf("[form] BootForm") < output.IndexOf("[form] TitleForm"));
		}
	}
}
