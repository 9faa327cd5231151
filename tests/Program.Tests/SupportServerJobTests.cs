using System.Reflection;
using Xunit;

namespace Program.Tests
{
	// Upload and restore of a save against the server stand-in (stubs/GameServer), started here on loopback.
	public partial class SupportJobTests
	{
		[Fact]
		public void SavePackedBySupportFormAndStoredOnTheServerComesBackTheSame()
		{
			GameServer.Server server = new GameServer.Server();
			server.Start(0, 0);
			string http = "http://127.0.0.1:" + server.HttpPort, url = bririlin.common.cfg.Config.URL_SP;
			bririlin.common.cfg.Config.URL_SP = http + "/sp.php?gm=53";
			main.AppData apdat = main.AppData.GetInstance();
			var save = new bririlin.unity.util.Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
			save.strs[main.AppData.SAVES_NAME] = "Yumoto";
			byte[] record = save.ToByteArray();
			bririlin.unity.io.RecordStore.WriteRecord(main.AppData.RS_SYSTEM, main.AppData.RSSYS_SAVE1, record);
			apdat.sysSave_.ints[main.AppData.SYSSAVEI_SAVE1_DATE] = 0;

			form.SpForm sp = Choose(new form.SpForm(), 0);
			Field("send_").SetValue(sp, sp.GetTouchValue(131072, 0));
			typeof(form.SpForm).GetMethod("MakeSendDataTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sp, null);
			var task = (java.util.Vector)Field("task_").GetValue(sp);
			for (int i = 1; i < task.Size(); i++)
			{
				object[] part = (object[])task.ElementAt(i);
				bririlin.unity.io.Http.Connect(http + "/developer/saveGaojiZhangHao/api/upload.php?file=save&index=" + part[2], (byte[])part[0], true);
			}
			bririlin.unity.io.RecordStore.WriteRecord(main.AppData.RS_SYSTEM, main.AppData.RSSYS_SAVE1, new byte[0]);
			apdat.sysSave_.strs[main.AppData.SYSSAVES_SAVE1_NAME] = "";
			Close(sp);

			sp = Choose(new form.SpForm(), -4);
			game_.Frames(1, () => forms_.GetTopForm() == below_);
			bririlin.common.cfg.Config.URL_SP = url;
			Assert.Equal(record, bririlin.unity.io.RecordStore.ReadRecord(main.AppData.RS_SYSTEM, main.AppData.RSSYS_SAVE1));
			Assert.Equal("Yumoto", apdat.sysSave_.strs[main.AppData.SYSSAVES_SAVE1_NAME]);
		}
	}
}
