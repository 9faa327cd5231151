using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using main;
using form;
using Canvas = bririlin.unity.ui.Canvas;

namespace Program.Tests
{
	/// <summary>Time, events and the trial end; guide book; invest; shop items — on a new game as the title starts it.</summary>
	public class TimeShopTests
	{
		static AppData Game() => InProcessGame.NewGame();

		static bririlin.unity.form.FormBase Top() => InProcessGame.Top();

		static void Frames(int n) => InProcessGame.Frames(n);

		// Presses OK once the form on top has had its frames.
		static void Ok(int frames = 1)
		{
			Canvas.GetInstance().KeyClick(Canvas.KEY_OK);
			Frames(frames);
		}

		// Pages through the talk and dialog forms over the map.
		internal static void CloseForms(AppData a)
		{
			for (int i = 0; i < 200 && Top() != a.frmGame_ && Top() != null; i++)
				Ok(8);
		}

		[Fact]
		public void LastWeekOfTheMonthRollsIntoTheNextMonthSeasonAndYear()
		{
			AppData a = Game();
			a.map_.Build(AppData.CHIP_UME, 24, 26, true);
			a.save_.ints[AppData.SAVEI_MONTH] = 1;
			a.save_.ints[AppData.SAVEI_WEEK] = 3;
			a.save_.ints[AppData.SAVEI_TIME] = 86400 - 60;
			a.recordReports_[AppData.REPORTTERM_MONTH][0][0] = 500;
			a.frmGame_.ProgressTime(120, 0);
			Assert.Equal(new[] { 0, 2, 0, 60 }, new[] { a.save_.ints[AppData.SAVEI_YEAR], a.save_.ints[AppData.SAVEI_MONTH], a.save_.ints[AppData.SAVEI_WEEK], a.save_.ints[AppData.SAVEI_TIME] });
			Assert.Equal(0, a.loadedChipResourceSeason_); // March: spring, and the plum's bloom event fires
			Assert.True(a.CheckAlreadyEvent(AppData.EVENT_BLOOM));
			Assert.Equal(0, a.recordReports_[AppData.REPORTTERM_MONTH][0][0]);
			int[] log = (int[])a.lodgingLog_.FirstElement();
			Assert.Equal(new[] { AppData.LOGTYPE_MONTH, 1 }, new[] { log[AppData.LOG_TYPE], log[AppData.LOG_ARG] });

			a.save_.ints[AppData.SAVEI_MONTH] = 11;
			a.save_.ints[AppData.SAVEI_WEEK] = 3;
			a.save_.ints[AppData.SAVEI_TIME] = 86400 - 60;
			a.frmGame_.ProgressTime(120, 0);
			Assert.Equal(new[] { 1, 0, 0 }, new[] { a.save_.ints[AppData.SAVEI_YEAR], a.save_.ints[AppData.SAVEI_MONTH], a.save_.ints[AppData.SAVEI_WEEK] });
		}

		[Fact]
		public void TheClockDayLastsAMonth()
		{
			AppData a = Game();
			CloseForms(a);
			data.GuideBookData g = a.guideBookData_[0]; // the town book, entered from the start
			var saves = new System.Collections.Generic.List<int>();
			var steps = new System.Collections.Generic.List<int>();
			while (a.save_.ints[AppData.SAVEI_MONTH] < 1)
			{
				int date = a.sysSave_.ints[AppData.SYSSAVEI_AUTO1_DATE];
				long passage = g.passageMonth_;
				Frames(1);
				CloseForms(a);
				if (date != a.sysSave_.ints[AppData.SYSSAVEI_AUTO1_DATE]) saves.Add(a.sysSave_.ints[AppData.SYSSAVEI_AUTO1_DATE]);
				if (passage != g.passageMonth_) steps.Add(a.save_.ints[AppData.SAVEI_MONTH] * 100 + a.save_.ints[AppData.SAVEI_WEEK]);
			}
			Assert.Equal(new[] { 100 }, saves); // one autosave, as the next month begins (year*10000+month*100+week)
			Assert.Equal(new[] { 2 }, steps); // 12:10 comes once, in the third week
		}

		[Fact]
		public void JuneNoonBringsTheGuideBookEventAndItsNews()
		{
			AppData a = Game();
			CloseForms(a);
			a.save_.ints[AppData.SAVEI_MONTH] = 5;
			a.save_.ints[AppData.SAVEI_WEEK] = 2; // the clock's day is the month: 12:10 (43800) is week 2's 2400 s
			a.save_.ints[AppData.SAVEI_TIME] = 2400 - 30;
			a.frmGame_.ProgressTime(60, 0);
			Assert.True(a.CheckAlreadyEvent(AppData.EVENT_GUIDEBOOK));
			Assert.True(bririlin.unity.util.BitUtil.Check(a.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_GUIDEBOOK));
			Frames(2);
			Assert.Equal(SubForm.TYPE_NEWS, ((SubForm)Top()).type_);
			CloseForms(a);
			Assert.Same(a.frmGame_, Top());
		}

		[Fact]
		public void TrialEndsTheGameAfterYear1Month2Week3()
		{
			AppData a = Game();
			CloseForms(a);
			a.save_.ints[AppData.SAVEI_YEAR] = 1;
			a.save_.ints[AppData.SAVEI_MONTH] = 2;
			a.save_.ints[AppData.SAVEI_WEEK] = 2;
			a.save_.ints[AppData.SAVEI_TIME] = 86400 - 30;
			Frames(1);
			Assert.Same(a.frmGame_, Top());
			Assert.Equal(3, a.save_.ints[AppData.SAVEI_WEEK]);
			a.save_.ints[AppData.SAVEI_TIME] = 86400 - 30;
			Frames(1);
			Assert.IsType<SubForm>(Top());
			CloseForms(a);
			Frames(2);
			Assert.Null(Top());
		}

		[Fact]
		public void TillUnder50000ForAWhileBringsTheSecretSavings()
		{
			AppData a = Game();
			CloseForms(a);
			a.save_.lngs[AppData.SAVEL_MONEY] = 40000;
			Frames(10);
			Assert.False(a.CheckAlreadyEvent(AppData.EVENT_SECRET_MONEY1));
			Frames(100); // 100 updates under 50,000
			Assert.True(a.CheckAlreadyEvent(AppData.EVENT_SECRET_MONEY1));
			Assert.Equal(190000, a.save_.lngs[AppData.SAVEL_MONEY]);
		}

		[Fact]
		public void GuideBookRanksByItsPointsAndPaysTheRankPrize()
		{
			AppData a = Game();
			CloseForms(a);
			data.GuideBookData g = a.guideBookData_[0];
			game.Building inn = a.map_.Build(40, 26, 28, true).GetBuilding(true);
			g.VotePoints(3, inn, (g.topScore_ + 1) * 5); // a guest's vote: a fifth of it counts
			g.passageMonth_ = g.publishInterval_ - 1;
			a.save_.ints[AppData.SAVEI_WEEK] = 2;
			a.save_.ints[AppData.SAVEI_TIME] = 2400 - 30;
			long money = a.save_.lngs[AppData.SAVEL_MONEY];
			a.frmGame_.ProgressTime(60, 0);
			Frames(2);
			Assert.Equal(1, g.ranking_);
			Assert.True(a.CheckAlreadyEvent(AppData.EVENT_RANKING));
			CloseForms(a);
			Assert.Equal(money + 10000, a.save_.lngs[AppData.SAVEL_MONEY]);
		}

		// Runs the game, its forms closed as they come, until cond holds.
		internal static void Until(AppData a, System.Func<bool> cond)
		{
			for (int i = 0; i < 1000 && !cond(); i++)
			{
				CloseForms(a);
				Frames(1);
			}
		}

		static void Key(int key) => InProcessGame.Key(key);

		const int SOFT2 = 1 << 22;

		// The investor's greeting (noon of the third month on the game's clock) opens investing: the main menu's invest
		// item lists what the game has found; the player picks the investment, opens its page and answers yes.
		static void Invest(AppData a, data.InvestData inv)
		{
			InProcessGame.Before(a, AppData.INVEST_GREET_MONTH - 1, 43800);
			Frames(5);
			CloseForms(a);
			Key(SOFT2);
			Key(Canvas.KEY_DOWN);
			Key(Canvas.KEY_DOWN);
			Key(Canvas.KEY_OK);
			SubForm list = (SubForm)Top();
			Assert.Equal(SubForm.TYPE_INVEST_LIST, list.type_);
			Assert.Contains(inv.id_, list.list1_);
			for (int i = System.Array.IndexOf(list.list1_, inv.id_); i > 0; i--)
				Key(Canvas.KEY_DOWN);
			Ok(3);
			Ok(3);
			Ok(3);
			Key(SOFT2);
		}

		[Fact]
		public void InvestTakesItsCostAndGivesItsEffectWhenDone()
		{
			AppData a = Game();
			CloseForms(a);
			data.InvestData inv = a.investData_[0];
			long money = a.save_.lngs[AppData.SAVEL_MONEY];
			int boom = a.save_.ints[AppData.SAVEI_LODGING_BOOM];
			Invest(a, inv);
			Assert.Same(a.frmGame_, Top());
			Assert.Equal(money - inv.cost_, a.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(data.InvestData.STATE_DEVELOP, inv.state_);
			a.frmGame_.ProgressTime(inv.developTimeMax_, 0);
			Until(a, () => inv.state_ == data.InvestData.STATE_COMPLETE); // it completes in the daytime
			Assert.Equal(data.InvestData.STATE_COMPLETE, inv.state_);
			Assert.Equal(boom, a.save_.ints[AppData.SAVEI_LODGING_BOOM]); // its finish script waits in a DelayEvent
			Until(a, () => a.save_.ints[AppData.SAVEI_LODGING_BOOM] != boom);
			Assert.Equal(boom + 10, a.save_.ints[AppData.SAVEI_LODGING_BOOM]);
		}

		[Fact]
		public void LandInvestBuysARowAndAColumnAndMovesTheFenceOut()
		{
			AppData a = Game();
			CloseForms(a);
			data.InvestData land = a.investData_[2];
			game.Map map = a.map_;
			int top = map.lotTop_, left = map.lotLeft_;
			Invest(a, land);
			a.frmGame_.ProgressTime(land.developTimeMax_, 0);
			Until(a, () => a.CheckAlreadyEvent(AppData.EVENT_PURCHASE_LOT));
			Assert.Equal(new[] { top - 1, left - 1 }, new[] { map.lotTop_, map.lotLeft_ });
			Assert.Equal(AppData.CHIP_WALL, map.mapchips_[top - 2][30].GetModelId());
			Assert.Equal(AppData.CHIP_WALL, map.mapchips_[28][left - 2].GetModelId());
			Assert.Equal(AppData.CHIP_GROUND, map.mapchips_[top - 1][30].GetModelId());
		}

		[Fact]
		public void BoughtItemTakesItsPriceAndUsingItRaisesTheFacility()
		{
			AppData a = Game();
			CloseForms(a);
			data.ItemData item = a.itemData_[0];
			a.SetFindItem(0, false);
			long money = a.save_.lngs[AppData.SAVEL_MONEY];
			FormManager.GetInstance().Push(new SubForm(SubForm.TYPE_PURCHASE));
			Frames(2);
			Ok(3);
			Assert.Equal(money - 1000, a.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(1, a.stock_[0]);

			game.MapChip room = a.map_.Build(40, 26, 28, true);
			data.ChipModel model = room.GetBuilding(true).GetModel(true);
			int earnings = model.bonusEarnings_, satisfaction = model.bonusSatisfaction_;
			InProcessGame.UseItem(0, room, model);
			Assert.Equal(0, a.stock_[0]);
			Assert.Equal(earnings + 1000, model.bonusEarnings_);
			Assert.Equal(satisfaction + 10, model.bonusSatisfaction_);
		}
	}
}
