using System.Reflection;
using form;
using main;
using Xunit;
using Canvas = bririlin.unity.ui.Canvas;

namespace Program.Tests
{
	/// <summary>The game data's guide books, shop restock, invests offered again and event talks, played on a new game's map.</summary>
	public class EventBookDataTests
	{
		static bririlin.unity.form.FormBase Top() => InProcessGame.Top();

		static void Frames(int n) => InProcessGame.Frames(n);

		static void Key(int key) => InProcessGame.Key(key);

		// Sets the clock just before 12:10 of a clock day (the month), where the day's checks run.
		static void BeforeNoon(AppData a) => InProcessGame.Before(a, a.save_.ints[AppData.SAVEI_MONTH], 43800);

		static void EndMonth(AppData a)
		{
			a.save_.ints[AppData.SAVEI_WEEK] = 3;
			a.save_.ints[AppData.SAVEI_TIME] = 86400 - 60;
			a.frmGame_.ProgressTime(120, 0);
		}

		static T Field<T>(SubForm f, string name) => (T)typeof(SubForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);

		[Fact]
		public void AreaBookAtRankOneGivesItsSidePrizeAndItsTrophyFindsTheNationalBook()
		{
			AppData a = InProcessGame.NewGameOnMap();
			data.GuideBookData area = a.guideBookData_[1], national = a.guideBookData_[2];
			a.ExecuteScript(new[] { AppData.SCRIPT_ENTRY_GUIDEBOOK, area.id_ }, false, null, null);
			game.Building inn = a.map_.Build(40, 26, 28, true).GetBuilding(true);
			area.VotePoints(3, inn, (area.topScore_ + 1) * 5);
			area.passageMonth_ = area.publishInterval_ - 1;
			BeforeNoon(a);
			int salts = a.stock_[2];
			Assert.Equal(data.GuideBookData.STATE_UNFINDED, national.state_);
			a.frmGame_.ProgressTime(30 * AppData.ONE_DAY_WEEK, 0);
			var thrown = InProcessGame.Thrown(() => TimeShopTests.Until(a, () => area.acquiredTrophy_ && Top() == a.frmGame_ && a.popupMessages_.Size() == 0));
			Assert.All(thrown, e => Assert.IsType<System.FormatException>(e));	// TextLayout's own colour parse only: the prize screen (frame 5) draws
			Assert.Equal(1, area.ranking_);
			Assert.Equal(data.GuideBookData.STATE_FINDED, national.state_);
			Assert.Equal(salts + 1, a.stock_[2]);
		}

		[Fact]
		public void TwoBunsOnTheKitchenTripleItsEarningsAndTheGourmetEventFindsTheMealBook()
		{
			AppData a = InProcessGame.NewGameOnMap();
			a.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_GUIDEBOOK;
			game.MapChip kitchen = a.map_.Build(11, 26, 28, true);
			data.ChipModel model = kitchen.GetBuilding(true).GetModel(true);
			a.stock_[0] = 2;	// two buns: the first use at most doubles the kitchen's earnings
			for (int i = 0; i < 2; i++)
				InProcessGame.UseItem(0, kitchen, model);
			Assert.Equal(0, a.stock_[0]);
			Assert.Equal(model.earnings_ * 3, model.bonusEarnings_);
			BeforeNoon(a);
			a.frmGame_.ProgressTime(30 * AppData.ONE_DAY_WEEK, 0);
			Assert.True(a.CheckAlreadyEvent(AppData.EVENT_GOURMET_GUIDEBOOK));
			Assert.Equal(data.GuideBookData.STATE_FINDED, a.guideBookData_[6].state_);
		}

		[Fact]
		public void SoldOutBunsComeBackAtTheMonthOnceTheirWaitIsOver()
		{
			AppData a = InProcessGame.NewGameOnMap();
			data.ItemData bun = a.itemData_[0];
			a.SetFindItem(bun.id_, false);
			a.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_MERCHANT;
			bun.saleNum_ = 0;	// sold out
			EndMonth(a);	// the months since its last arrival must pass its interval (1, at least 2) before the merchant brings more
			EndMonth(a);
			Assert.Equal(0, bun.saleNum_);
			EndMonth(a);
			Assert.Equal(1, bun.saleNum_);
			Assert.Equal(0, bun.arrivalMonth_);
		}

		[Fact]
		public void BoughtLandIsOfferedAgainOnceItsIntervalHasPassed()
		{
			AppData a = InProcessGame.NewGameOnMap();
			data.InvestData land = a.investData_[2];
			a.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_INVEST;
			a.StartInvest(land);
			a.frmGame_.ProgressTime(land.developTimeMax_, 0);
			TimeShopTests.Until(a, () => a.CheckAlreadyEvent(AppData.EVENT_PURCHASE_LOT));
			Assert.Equal(data.InvestData.STATE_COMPLETE, land.state_);
			a.frmGame_.ProgressTime(land.reAppearInterval_ * 86400, 0);	// the interval counts weeks of the clock
			TimeShopTests.Until(a, () => land.state_ == data.InvestData.STATE_FINDED);
			Assert.Equal(data.InvestData.STATE_FINDED, land.state_);
			Assert.Equal(1, land.reAppearCount_);
		}

		[Fact]
		public void InvestorsGreetingOpensItsTalkThenItsEventMessageWithTheInnsName()
		{
			AppData a = InProcessGame.NewGameOnMap();
			a.save_.ints[AppData.SAVEI_MONTH] = AppData.INVEST_GREET_MONTH - 1;
			BeforeNoon(a);
			Frames(5);
			SubForm talk = (SubForm)Top();
			Assert.Equal(SubForm.TYPE_TALK, talk.type_);
			Assert.Equal(new[] { "いらっしゃいませ。" }, Field<string[]>(talk, "textAry_"));
			Key(Canvas.KEY_OK);	// the whole text at once
			Key(Canvas.KEY_OK);	// the talk closes and the event's next script line opens the message
			SubForm message = (SubForm)Top();
			Assert.Equal(SubForm.TYPE_EVENT, message.type_);
			Assert.Equal(new[] { "ようこそ、Testへ。" }, Field<string[]>(message, "eventTexts_"));
			Frames(20);	// its text rolls out as it is drawn
			Key(Canvas.KEY_OK);
			Assert.Same(a.frmGame_, Top());
		}
	}
}
