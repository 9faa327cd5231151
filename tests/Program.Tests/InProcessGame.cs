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

		public static void Frames(int n)
		{
			for (; n > 0; n--)
				PlayerLoop.RunFrame(1f / 30);
		}

		public static AppData NewGame()
		{
			if (a_ == null)
			{
				Use(null);
				Application.dataPath = Path.Combine(PlayerRun.Root, "src", "Assets");
				Application.persistentDataPath = PlayerRun.NewSave();
				new GameObject("Main").AddComponent<main.Main>();
				for (int i = 0; i < 3000 && !(Top() is TitleForm); i++)
				{
					Frames(1);
					System.Threading.Thread.Sleep(5);
				}
				a_ = AppData.GetInstance();
			}
			Use(a_);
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
