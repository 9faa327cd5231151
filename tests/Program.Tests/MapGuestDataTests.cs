using bririlin.unity.ui;
using Xunit;
using main;

namespace Program.Tests
{
	/// <summary>The map's and the guests' data in play, on a new game's map: what the build list offers and how a path is
	/// laid, the way guests take when no path leads, whose rooms are held, a combination's affinity and the guests events bring.</summary>
	public class MapGuestDataTests
	{
		const int OK = Canvas.KEY_OK, SOFT2 = 1 << 22;

		// The game's clock set half a minute before the time of day (s) of the month, then run.
		static void Before(AppData app, int month, int time)
		{
			InProcessGame.Before(app, month, time);
			InProcessGame.Frames(5);
		}

		// The investor's greeting at March's noon, its forms closed, then April's noon: investing explained.
		static void InvestExplained(AppData app)
		{
			Before(app, AppData.INVEST_GREET_MONTH - 1, NOON);
			TimeShopTests.CloseForms(app);
			Before(app, AppData.INVEST_GREET_MONTH, NOON);
			TimeShopTests.CloseForms(app);	// its talks and the new facilities' and guests' screens
		}

		static void Cursor(form.GameForm g, AppData app, int xi, int yi)
		{
			int[] p = app.GetCellCenter(xi, yi);
			g.SetCursor(p[0], p[1]);
		}

		// The main menu's first item, as a player taps it.
		static void BuildMenu()
		{
			InProcessGame.Tap(430, 550);
			InProcessGame.Tap(100, 70);
		}

		// The game's frames until a guest that f picks is there.
		static game.Human Arrives(AppData app, System.Func<game.Human, bool> f) => FacilityTests.Arrives(app, f, 4000);

		// A guest at home in the room.
		static game.Human GuestAtHome(AppData app, game.Building room) =>
			Arrives(app, h => h.home_ == room && h.state_ == game.Human.STATE_HOME && h.scripts_.Size() == 0);

		[Fact]
		public void FacilityFoundWhenInvestingIsExplainedIsChosenFromTheBuildListAndBuiltWhileAGateIsRefused()
		{
			AppData app = InProcessGame.NewGameOnMap();
			form.GameForm g = app.frmGame_;
			InvestExplained(app);
			BuildMenu();
			for (int i = 0; i < 4; i++)	// right along the rows to the third tab's first row
				InProcessGame.Key(Canvas.KEY_RIGHT);
			InProcessGame.Key(OK);
			TimeShopTests.CloseForms(app);	// the first building's talk
			Cursor(g, app, 25, 26);
			InProcessGame.Key(OK);
			Assert.Equal(PINBALL, app.map_.mapchips_[26][25].GetModelId());
			InProcessGame.Key(SOFT2);
			long money = app.save_.lngs[AppData.SAVEL_MONEY];
			FacilityTests.Build(g, app, AppData.CHIP_GATE_BOTTOM, 27, 27);
			Assert.Equal(form.SubForm.TYPE_DIALOG, ((form.SubForm)InProcessGame.Top()).type_);
			Assert.Equal(AppData.CHIP_GROUND, app.map_.mapchips_[27][27].GetModelId());
			Assert.Equal(money, app.save_.lngs[AppData.SAVEL_MONEY]);
		}

		[Fact]
		public void SidewalkFirstInTheBuildListIsLaidAsALineForItsPricePerCellAndRemovedAsALineForItsRemovalPricePerCellBackToTheGround()
		{
			AppData app = InProcessGame.NewGameOnMap();
			form.GameForm g = app.frmGame_;
			long money = app.save_.lngs[AppData.SAVEL_MONEY];
			BuildMenu();
			InProcessGame.Key(OK);	// the environment tab's first row
			Assert.Equal(form.GameForm.STATE_BUILD_ROAD, g.state_);
			TimeShopTests.CloseForms(app);	// the first path's talk
			Cursor(g, app, 24, 25);
			InProcessGame.Key(OK);
			Cursor(g, app, 24, 30);
			InProcessGame.Key(OK);
			for (int y = 25; y <= 30; y++)
				Assert.Equal(AppData.CHIP_SIDEWALK, app.map_.mapchips_[y][24].GetModelId());
			Assert.Equal(money - 6 * app.chipModels_[AppData.CHIP_SIDEWALK].price_, app.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.True(g.DestructMode());
			Cursor(g, app, 24, 25);
			InProcessGame.Key(OK);	// a path's cell starts the line removal
			Cursor(g, app, 24, 30);
			InProcessGame.Key(OK);
			for (int y = 25; y <= 30; y++)
				Assert.Equal(AppData.CHIP_GROUND, app.map_.mapchips_[y][24].GetModelId());
			Assert.Equal(money - 6 * (app.chipModels_[AppData.CHIP_SIDEWALK].price_ + app.chipModels_[AppData.CHIP_SIDEWALK].removal_), app.save_.lngs[AppData.SAVEL_MONEY]);
		}

		[Fact]
		public void GuestLeavingARoomNoPathLeadsToKeepsToTheSidewalkOutsideTheFence()
		{
			AppData app = InProcessGame.NewGameOnMap();
			FacilityTests.Build(app.frmGame_, app, ROOM, 25, 26);	// guests reach it, and leave it, by the forced route
			InProcessGame.Key(SOFT2);
			game.Human guest = GuestAtHome(app, app.map_.mapchips_[26][25].GetBuilding());
			guest.lodgingDays_ = guest.lodgingDaysMax_;	// its stay is over
			guest.returnTime_ = 0;
			var outside = new System.Collections.Generic.List<int>();
			for (int i = 0; i < 3000 && app.humans_.Contains(guest); i++)
			{
				InProcessGame.Frames(1);
				int[] cell = app.GetCellLocation((int)guest.x_, (int)guest.y_);
				if (cell[0] < app.map_.lotLeft_ - 1 || cell[0] > app.map_.lotRight_ + 1 || cell[1] < app.map_.lotTop_ - 1 || cell[1] > app.map_.lotBottom_ + 1)
					outside.Add(app.map_.mapchips_[cell[1]][cell[0]].GetModelId());
			}
			Assert.False(app.humans_.Contains(guest));
			Assert.NotEmpty(outside);
			Assert.All(outside, id => Assert.Equal(AppData.CHIP_SIDEWALK, id));
		}

		[Fact]
		public void OrdinaryGuestsRoomIsNotHeldForItAtFourInTheMorning()
		{
			AppData app = InProcessGame.NewGameOnMap();
			FacilityTests.Build(app.frmGame_, app, ROOM, ENTRANCE_X, ENTRANCE_Y - 1);
			InProcessGame.Key(SOFT2);
			game.Building room = app.map_.mapchips_[ENTRANCE_Y - 1][ENTRANCE_X].GetBuilding();
			game.Human guest = GuestAtHome(app, room);
			Before(app, app.save_.ints[AppData.SAVEI_MONTH] + 1, 4 * 3600);	// the next clock day's 4 a.m.
			Assert.Same(room, guest.home_);
			Assert.Null(room.reserveCustomer_);
			Assert.Null(guest.reserve_);
		}

		[Fact]
		public void TubBesideTheMensBathRaisesTheBathsAffinityForMenByOneRank()
		{
			AppData app = InProcessGame.NewGameOnMap();
			FacilityTests.Build(app.frmGame_, app, AppData.CHIP_BATH_MALE, 25, 26);
			game.Building bath = app.map_.mapchips_[26][25].GetBuilding();
			int men = bath.GetAffinityRank(0), women = bath.GetAffinityRank(1);
			FacilityTests.Built(app.frmGame_, app, AppData.CHIP_BATHTUB, 26, 26);	// the bath's affinity counts what is built
			InProcessGame.Frames(2);
			Assert.Equal(new[] { men + 1, women }, new[] { bath.GetAffinityRank(0), bath.GetAffinityRank(1) });
		}

		[Fact]
		public void GuestFoundWhenInvestingIsExplainedComesToTheInnAndChecksIn()
		{
			AppData app = InProcessGame.NewGameOnMap();
			for (int x = ENTRANCE_X - 2; x <= ENTRANCE_X + 2; x++)	// a room for each first guest and two more
				FacilityTests.Build(app.frmGame_, app, ROOM, x, ENTRANCE_Y - 1);
			InProcessGame.Key(SOFT2);
			InvestExplained(app);
			System.Func<int, bool> found = c => c >= 8 && app.characters_[c].state_ == data.Character.STATE_FINDED;
			Assert.True(found(8));
			for (int c = 5; c < 8; c++)
				app.characters_[c].popularity_ = 0;	// the bookings beyond the first guests' go to the found ones
			app.save_.ints[AppData.SAVEI_LODGING_BOOM] = 6;
			Before(app, AppData.INVEST_GREET_MONTH + 1, AppData.CHECK_IN_HOUR * 3600);	// the next clock day's check-in
			Arrives(app, h => found(h.characterIndex_) && h.home_ != null);
		}

		// NOON: the game's noon checks (12:10 on its clock)
		const int NOON = 43800, PINBALL = 30, ROOM = 40, ENTRANCE_X = 28, ENTRANCE_Y = 32;
	}
}
