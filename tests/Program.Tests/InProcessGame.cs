using System.IO;
using System.Reflection;
using bririlin.unity.form;
using form;
using main;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>The game from its start (main.Main under the player loop) in this test process: booted once to the
	/// title; each NewGame starts a new game on the map as TitleForm.NewGame does.</summary>
	static class InProcessGame
	{
		static AppData a_;
		static main.Main main_;

		/// <summary>Makes a the game's AppData: AppData's and SaveRecorder's instance, and every class that keeps its first one (apdat_).</summary>
		public static void Use(AppData a)
		{
			typeof(AppData).GetField("instance_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, a);
			typeof(bririlin.unity.ui.SaveRecorder).GetField("objectInstance_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, a);
			foreach (System.Type t in typeof(AppData).Assembly.GetTypes())
			{
				FieldInfo f = t.GetField("apdat_", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
				if (f != null && f.FieldType == typeof(AppData) && !t.ContainsGenericParameters)
					f.SetValue(null, a);
			}
		}

		public static FormBase Top() => FormManagerBase.GetInstance().GetTopForm();

		/// <summary>The game's clock set half a minute before the time of day (s) of the month (a clock day lasts the month).</summary>
		public static void Before(AppData a, int month, int time)
		{
			int t = (time - 30) * AppData.ONE_DAY_WEEK;
			a.save_.ints[AppData.SAVEI_MONTH] = month;
			a.save_.ints[AppData.SAVEI_WEEK] = t / 86400;
			a.save_.ints[AppData.SAVEI_TIME] = t % 86400;
		}

		/// <summary>Runs what is given (the game's frames) and gives back every exception thrown meanwhile, caught or not:
		/// the form manager swallows what a form throws while it draws.</summary>
		public static System.Collections.Generic.List<System.Exception> Thrown(System.Action run)
		{
			var thrown = new System.Collections.Generic.List<System.Exception>();
			System.EventHandler<System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs> log = (o, e) => thrown.Add(e.Exception);
			System.AppDomain.CurrentDomain.FirstChanceException += log;
			try { run(); }
			finally { System.AppDomain.CurrentDomain.FirstChanceException -= log; }
			return thrown;
		}

		/// <summary>The item's use form opened on the facility's map chip, as the facility's page opens it, and OK pressed.</summary>
		public static void UseItem(int item, game.MapChip chip, data.ChipModel model)
		{
			FormManager.GetInstance().Push(new SubForm(SubForm.TYPE_USE_ITEM) { list1_ = new[] { item }, mapchip_ = chip, chipModel_ = model });
			Frames(2);
			Key(bririlin.unity.ui.Canvas.KEY_OK);
		}

		public static void Frames(int n)
		{
			for (; n > 0; n--)
				PlayerLoop.RunFrame(1f / 30);
		}

		/// <summary>Presses each key for one click, as the game's pad does, the form given its frames after each.</summary>
		public static void Key(params int[] keys)
		{
			foreach (int key in keys)
			{
				bririlin.unity.ui.Canvas.GetInstance().KeyClick(key);
				Frames(4);
			}
		}

		/// <summary>A finger's tap at screen pixel x, y (from the top left), as the player's script taps.</summary>
		public static void Tap(int x, int y)
		{
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(10);
		}

		/// <summary>The game booted to the title (once), made the game's AppData again.</summary>
		public static AppData Boot()
		{
			if (a_ == null)
			{
				Use(null);
				Application.dataPath = Path.Combine(PlayerRun.Root, "src", "Assets");
				Application.persistentDataPath = PlayerRun.NewSave();
				main_ = new GameObject("Main").AddComponent<main.Main>();
				for (int i = 0; i < 3000 && !(Top() is TitleForm); i++)
				{
					Frames(1);
					System.Threading.Thread.Sleep(5);
				}
				a_ = AppData.GetInstance();
			}
			Use(a_);
			// other tests make their own application and form manager: the game's are put back, and the engine
			// runs every frame on its main thread: this test's
			typeof(bririlin.unity.ui.IApplication).GetField("current_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, main_);
			typeof(FormManagerBase).GetField("instance_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, FormManager.GetInstance());
			typeof(bririlin.unity.ui.IApplication).GetField("uiThread_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main_, System.Threading.Thread.CurrentThread);
			return a_;
		}

		/// <summary>A new game with its first talks closed by OK, as a player taps them away.</summary>
		public static AppData NewGameOnMap()
		{
			AppData a = NewGame();
			for (int i = 0; i < 20 && (i == 0 || Top() != a.frmGame_); i++)
			{
				Frames(20);
				bririlin.unity.ui.Canvas.GetInstance().KeyClick(bririlin.unity.ui.Canvas.KEY_OK);
				Frames(4);
			}
			Assert.Same(a.frmGame_, Top());
			return a;
		}

		public static AppData NewGame()
		{
			Boot();
			a_.characters_ = new data.Character[a_.characterSource_.Length];
			for (int i = 0; i < a_.characterSource_.Length; i++)
				a_.characters_[i] = new data.Character(i, a_.characterSource_[i]);
			a_.characters_ = (data.Character[])a_.AdjustDataList(a_.characters_, AppData.DATA_CHARA);
			Assert.True(a_.NewGame(0, "Test"));
			a_.frmGame_ = new GameForm();
			FormManager.GetInstance().ChangeCurrentForm(a_.frmGame_, false);
			Frames(2);
			return a_;
		}
	}
}
