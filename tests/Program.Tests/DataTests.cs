using System.IO;
using System.Threading.Tasks;
using bririlin.unity.io;
using bririlin.unity.ui;
using main;
using Xunit;

namespace Program.Tests
{
	public class DataTests
	{
		class TestApp : IApplication
		{
			public TestApp()
			{
				Awake();
			}
		}

		public DataTests()
		{
			string dir = Directory.GetCurrentDirectory();
			while (!Directory.Exists(Path.Combine(dir, "src", "Assets", "Resources", "Data")))
				dir = Path.GetDirectoryName(dir);
			UnityEngine.Application.dataPath = Path.Combine(dir, "src", "Assets");
		}

		[Fact]
		public void ResourceManagerFindsEverySebAndSoundTheCodeNumbersInTheShippedData()
		{
			new TestApp();
			ResourceManager com = new ResourceManager();
			com.Load(Storage.Read(Storage.MEDIA_RESOURCE, false, AppData.RSFILENAMESS[AppData.RS_RESOURCE][AppData.RSRES_COM] + ".dat"));
			Assert.True(com.seb.Length > AppData.RESCOM_SEB_WNDCORNER);
			Assert.True(com.seb[AppData.RESCOM_SEB_NUM20].GetMaxFrame() >= 10);
			Assert.NotNull(com.img[0]);
			ResourceManager sound = new ResourceManager();
			sound.Load(AppData.RSFILENAMESS[AppData.RS_RESOURCE][AppData.RSRES_SOUND]);
			Assert.All(AppData.BGM, i => Assert.NotNull(sound.sound[i]));
			Assert.All(AppData.SE, i => Assert.NotNull(sound.sound[i]));
		}

		// Each item that takes the whole yield time is loaded once; the next step goes on with the one after it.
		[Fact]
		public void ResourceManagerGoesOnPastAnItemThatOutlastsTheYieldTime()
		{
			int yieldTime = ResourceManager.YieldTime;
			ResourceManager.YieldTime = 0;
			try
			{
				ResourceManager com = new ResourceManager();
				Assert.True(Task.Run(() => {
					new TestApp();
					com.Load(Storage.Read(Storage.MEDIA_RESOURCE, false, AppData.RSFILENAMESS[AppData.RS_RESOURCE][AppData.RSRES_COM] + ".dat"));
				}).Wait(30000));
				Assert.All(com.seb, Assert.NotNull);
			}
			finally
			{
				ResourceManager.YieldTime = yieldTime;
			}
		}
	}
}
