using System.IO;
using System.Reflection;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using form;
using main;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>Info, system and debug menus, played in this process from the game's start through its own forms with the keys its touches press.</summary>
	public class MenuJobTests : System.IDisposable
	{
		const int LEFT = 1 << 16, UP = 1 << 17, RIGHT = 1 << 18, DOWN = 1 << 19, OK = 1 << 20, SOFT2 = 1 << 22;

		static FormManagerBase fm;
		static AppData game_;

		// The game's classes keep the AppData they first meet; other tests make their own, so each test here hands the game's back.
		static void Use(AppData a)
		{
			typeof(AppData).GetField("instance_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, a);
			foreach (System.Type t in typeof(AppData).Assembly.GetTypes())
			{
				FieldInfo f = t.GetField("apdat_", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
				if (f != null && f.FieldType == typeof(AppData) && !t.ContainsGenericParameters)
					f.SetValue(null, a);
			}
		}

		public void Dispose() => Use(null);

		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				PlayerLoop.RunFrame(1f / 30);
		}

		static void Key(params int[] keys)
		{
			foreach (int key in keys)
			{
				Canvas.GetInstance().KeyClick(key);
				Frames(4);
			}
		}

		static int TopSub() => fm.GetTopForm() is SubForm s ? s.type_ : -1;

		// Boots the game once to the title, then starts a new game as the title's name entry does and closes its first talks.
		static AppData NewGame()
		{
			Use(game_);
			if (fm == null)
			{
				Application.dataPath = Path.Combine(PlayerRun.Root, "src", "Assets");
				Application.persistentDataPath = PlayerRun.NewSave();
				new GameObject("Main").AddComponent<main.Main>();
				fm = FormManagerBase.GetInstance();
				for (int i = 0; i < 3000 && !(fm.GetTopForm() is TitleForm); i++)
					Frames(1);
			}
			AppData a = game_ = AppData.GetInstance();
			Assert.True(a.NewGame(0, "inn"));
			a.frmGame_ = new GameForm();
			fm.ChangeCurrentForm(a.frmGame_, false);
			for (int i = 0; i < 20 && (i == 0 || fm.GetTopForm() != a.frmGame_); i++)
			{
				Frames(20);
				Key(OK);
			}
			Assert.Same(a.frmGame_, fm.GetTopForm());
			return a;
		}

		[Fact]
		public void TrialTitleLinksToTheFullVersionInsteadOfTheHighScore()
		{
			string output = PlayerRun.Play(PlayerRun.NewSave(), "wait 150", "tap 366 388", "wait 10", "quit");
			Assert.Contains("[form] TitleForm", output);
			Assert.Contains("OpenURL market://details?id=net.welmelia.android.onsen" + System.Environment.NewLine, output);
			Assert.DoesNotContain("RankForm", output);
		}

		[Fact]
		public void ConfigChangeIsKeptInTheSystemSave()
		{
			AppData a = NewGame();
			Key(SOFT2, UP, OK, DOWN, OK);
			Assert.Equal(SubForm.TYPE_CONFIG, TopSub());
			int bgm = a.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL];
			Key(DOWN, DOWN, LEFT, SOFT2);
			Assert.Same(a.frmGame_, fm.GetTopForm());
			Property saved = new Property(AppData.defSysSaveP_, AppData.defSysSaveI_, AppData.defSysSaveL_, AppData.defSysSaveS_, AppData.defSysSaveB_);
			saved.Load(RecordStore.ReadRecord(AppData.RS_SYSTEM, AppData.RSSYS_SYSSAVE));
			Assert.Equal(bgm - 1, saved.ints[AppData.SYSSAVEI_BGM_LEVEL]);
		}

		[Fact]
		public void SystemMenuRefusesRankingInTheTrialAndGoesBackToTheTitle()
		{
			AppData a = NewGame();
			Key(SOFT2, UP, OK, DOWN, DOWN, DOWN, OK);
			Assert.Equal(SubForm.TYPE_TALK, TopSub());
			Frames(30);
			Key(OK, OK, DOWN, OK);
			Assert.Equal(SubForm.TYPE_DIALOG, TopSub());
			Key(LEFT, OK);
			Frames(10);
			Assert.Same(a.frmTitle_, fm.GetTopForm());
		}

		[Fact]
		public void InfoMenuOpensTheInnInfoAndTheFacilityList()
		{
			AppData a = NewGame();
			Key(SOFT2, UP, UP, OK, DOWN, OK);
			Assert.Equal(SubForm.TYPE_HOTEL_INFO, TopSub());
			Key(SOFT2);
			Assert.Same(a.frmGame_, fm.GetTopForm());
			Key(SOFT2, OK, OK);
			Assert.Equal(SubForm.TYPE_FACILITY_GROUP_LIST, TopSub());
		}

		[Fact]
		public void DebugFormAddsMoneyToTheSave()
		{
			AppData a = NewGame();
			Config.DEBUG = true;
			try
			{
				Key(1);
				Assert.IsType<DebugForm>(fm.GetTopForm());
				long money = a.save_.lngs[AppData.SAVEL_MONEY];
				Key(RIGHT);
				Assert.Equal(money + 100000, a.save_.lngs[AppData.SAVEL_MONEY]);
			}
			finally
			{
				Config.DEBUG = false;
			}
		}
	}
}
