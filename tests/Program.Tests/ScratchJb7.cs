using Xunit;
using main;
namespace Program.Tests
{
	public class ScratchJb7
	{
		[Fact]
		public void LongRun()
		{
			var t = new TimeShopJobTests();
			AppData a = (AppData)typeof(TimeShopJobTests).GetMethod("Game", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
			a.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_INVEST | AppData.FLAG_MERCHANT | AppData.FLAG_GUIDEBOOK;
			int lastMonth = -1;
			var sw = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < 40000 && sw.ElapsedMilliseconds < 200000; i++)
			{
				var top = form.FormManager.GetInstance().GetTopForm();
				if (top == null) { System.Console.WriteLine("NO FORM at " + i); break; }
				if (top != a.frmGame_ && i % 8 == 0) bririlin.unity.ui.Canvas.GetInstance().KeyClick(bririlin.unity.ui.Canvas.KEY_OK);
				UnityEngine.PlayerLoop.RunFrame(1f / 30);
				if (a.save_.ints[AppData.SAVEI_MONTH] != lastMonth)
				{
					lastMonth = a.save_.ints[AppData.SAVEI_MONTH];
					System.Console.WriteLine("DATE y" + a.save_.ints[AppData.SAVEI_YEAR] + " m" + lastMonth + " frame " + i + " money " + a.save_.lngs[AppData.SAVEL_MONEY] + " top " + top + " ms " + sw.ElapsedMilliseconds);
				}
			}
			t.Dispose();
		}
	}
}
