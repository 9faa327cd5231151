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
	public class MenuTests
	{
		const int LEFT = 1 << 16, UP = 1 << 17, RIGHT = 1 << 18, DOWN = 1 << 19, OK = 1 << 20, SOFT2 = 1 << 22;

		static FormManagerBase fm => FormManagerBase.GetInstance();

		static void Frames(int n) => InProcessGame.Frames(n);

		static void Key(params int[] keys) => InProcessGame.Key(keys);

		static int TopSub() => fm.GetTopForm() is SubForm s ? s.type_ : -1;

		static AppData NewGame() => InProcessGame.NewGameOnMap();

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
			System.Threading.Thread.Sleep(2000);	// the talk's text is shown over real time
			Frames(1);
			Key(OK, DOWN, OK);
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

		// the page draws its rows through the total (in and out) and the guests footer
		[Fact]
		public void InnInfoReportPageDrawsWhole()
		{
			NewGame();
			Key(SOFT2, UP, UP, OK, DOWN, OK, RIGHT);
			Assert.Equal(SubForm.TYPE_HOTEL_INFO, TopSub());
			fm.GetTopForm().Draw(new bririlin.unity.ui.Graphics());
		}

		[Fact]
		public void DictionaryWithNoCombinationFoundShowsItsDialog()
		{
			NewGame();
			Key(SOFT2, UP, UP, OK, DOWN, DOWN, OK);
			Assert.Equal(SubForm.TYPE_DIALOG, TopSub());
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
