using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using bririlin.unity.system;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The one in-process game that these tests share (a new game on the map), made this fixture's UI thread and app; no server.
	public class GameFixture : IDisposable
	{
		const BindingFlags ANY = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		public readonly main.Main Main;
		readonly object[] before_;

		public GameFixture()
		{
			InProcessGame.NewGame();
			Main = ((System.Collections.IEnumerable)typeof(GameObject).GetField("components_", ANY).GetValue(GameObject.Find("Main"))).OfType<main.Main>().First();
			before_ = new[] { Field(typeof(bririlin.unity.ui.IApplication), "current_").GetValue(null), Field(typeof(bririlin.unity.ui.IApplication), "uiThread_").GetValue(Main) };
			Field(typeof(bririlin.unity.ui.IApplication), "current_").SetValue(null, Main);
			Field(typeof(bririlin.unity.native.BririlinPlugin), "app_").SetValue(null, Main);
			Field(typeof(bririlin.unity.form.FormManagerBase), "instance_").SetValue(null, Main.GetFormManager());
			string dat = System.IO.Path.Combine(Application.persistentDataPath, "files", "bririlin.dat");
			if (System.IO.File.Exists(dat))
				System.IO.File.Delete(dat);
			PlayerPrefs.SetString("_notification_data", "gift\nnews");
			Reset(typeof(BririlinBase), typeof(bririlin.unity.system.notification.ui.NotifyManager));
			system.BririlinService.GetInstance();
			system.notification.MyNotify.GetInstance();
		}

		static FieldInfo Field(Type t, string name) => t.GetField(name, ANY);

		public static void Reset(params Type[] types)
		{
			foreach (Type t in types)
				Field(t, "instance_").SetValue(null, null);
		}

		// Runs frames (at least min, at most 10 s) until the condition holds; the calling thread is the game's UI thread.
		public void Frames(int min, Func<bool> until)
		{
			Field(typeof(bririlin.unity.ui.IApplication), "uiThread_").SetValue(Main, Thread.CurrentThread);
			for (DateTime end = DateTime.Now.AddSeconds(10); (min-- > 0 || !until()) && DateTime.Now < end; Thread.Sleep(2))
				PlayerLoop.RunFrame(1f / 30);
			Assert.True(until());
		}

		public void Dispose()
		{
			Field(typeof(bririlin.unity.ui.IApplication), "current_").SetValue(null, before_[0]);
			Field(typeof(bririlin.unity.native.BririlinPlugin), "app_").SetValue(null, before_[0]);
			Field(typeof(bririlin.unity.ui.IApplication), "uiThread_").SetValue(Main, before_[1]);
			InProcessGame.Use(null);
		}
	}

	[CollectionDefinition("game")]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
	}

	[Collection("game")]
	public class ServiceTests
	{
		readonly GameFixture game_;

		public ServiceTests(GameFixture game)
		{
			game_ = game;
			game.Frames(0, () => true);
		}

		[Fact]
		public void FriendIdIsMadeAtRegistAndKeptOverARestart()
		{
			Assert.True(system.BririlinService.GetInstance().CheckUserId());
			Assert.Equal("100", BririlinBase.GetInstance().GetFriendId());
			GameFixture.Reset(typeof(BririlinBase));
			system.BririlinService.GetInstance();
			game_.Frames(0, () => BririlinBase.GetInstance().GetFriendId() == "100");
			Assert.Equal("1", BririlinBase.GetInstance().GetUserId());
		}

		[Fact]
		public void NotificationsReceivedAreKeptWhileFramesRunWithoutServer()
		{
			var notify = bririlin.unity.system.notification.ui.NotifyManager.GetInstance();
			Assert.IsType<system.notification.MyNotify>(notify);
			game_.Frames(30, () => true);
			Assert.Equal(2, notify.GetValuesNum());
			notify.RemoveValues(0);
			Assert.Equal("news", notify.GetValue(0));
			Assert.Equal("news", PlayerPrefs.GetString("_notification_data"));
		}
	}
}
namespace Program.Tests
{
	// The support form (SpForm, shown with Config.DEBUG) over HTTP to the servers at Config's addresses.
	[Collection("game")]
	public class SupportTests : IDisposable
	{
		readonly GameFixture game_;
		readonly bririlin.unity.form.FormManagerBase forms_ = bririlin.unity.form.FormManagerBase.GetInstance();
		bririlin.unity.form.FormBase below_;

		public SupportTests(GameFixture game)
		{
			game_ = game;
			game.Frames(0, () => true);
			bririlin.common.cfg.Config.DEBUG = true;
		}

		public void Dispose()
		{
			bririlin.common.cfg.Config.DEBUG = false;
		}

		static FieldInfo Field(string name)
		{
			for (Type t = typeof(form.SpForm); ; t = t.BaseType)
				if (t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) is FieldInfo f)
					return f;
		}

		// Opens the form and answers yes to the command with the given id, as its own dialog does.
		form.SpForm Choose(form.SpForm sp, int id)
		{
			below_ = forms_.GetTopForm();
			forms_.Push(sp);
			game_.Frames(2, () => forms_.GetTopForm() == sp && Field("commands_").GetValue(sp) != null);
			var commands = (java.util.Vector)Field("commands_").GetValue(sp);
			int i = 0;
			while (((string[])commands.ElementAt(i))[0] != id.ToString())
				i++;
			sp.SetTouchValue(131072, i);
			form.SubForm yes = new form.SubForm(form.SubForm.TYPE_DIALOG);
			Field("result_").SetValue(yes, 0);
			Field("dialog_").SetValue(sp, yes);
			return sp;
		}

		[Fact]
		public void ErrorReportTellsTheFailedCgiAndRestoreWithoutServerAsksToRetry()
		{
			Exception error = Assert.ThrowsAny<Exception>(() => main.AppData.GetInstance().CgiRanking("1", "2", "3"));
			string url = bririlin.common.cfg.Config.URL_SP;
			bririlin.common.cfg.Config.URL_SP = "http://127.0.0.1/sp.php?gm=53";
			form.SpForm sp = Choose(new form.SpForm(error), -4);
			Assert.StartsWith("ranking,-98\n", (string)Field("text_").GetValue(sp));
			Assert.Contains("IOException", (string)Field("text_").GetValue(sp));
			game_.Frames(1, () => (int)Field("state_").GetValue(sp) == 2 && Field("th_").GetValue(sp) == null && forms_.GetTopForm() is form.SubForm);
			bririlin.common.cfg.Config.URL_SP = url;
			Assert.Contains("sp.php?gm=53&ver=100&load=save.bin&size=1", (string)Field("errorText_").GetValue(sp));
			Close(sp);
		}

		void Close(form.SpForm sp)
		{
			forms_.Pop(forms_.GetTopForm());
			forms_.Pop(sp);
			game_.Frames(1, () => forms_.GetTopForm() == below_);
		}
	}
}
