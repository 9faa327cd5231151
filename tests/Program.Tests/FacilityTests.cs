using bririlin.unity.form;
using bririlin.unity.ui;
using Xunit;

namespace Program.Tests
{
	/// <summary>Building and guests, played in this process from the game's start through its own forms with the keys its touches press.</summary>
	public class FacilityTests
	{
		// The game from its start, in this process, on a new game's map with its first talks closed.
		static form.GameForm Start(out main.AppData app)
		{
			app = InProcessGame.NewGameOnMap();
			return app.frmGame_;
		}

		static void Frames(int n) => InProcessGame.Frames(n);

		static void Key(int key) => InProcessGame.Key(key);

		const int OK = 1 << 20;

		[Fact]
		public void ShopIsBuiltWhereTheCursorIsForItsPriceRefusedOnTakenLandAndRemovedForItsRemovalCost()
		{
			form.GameForm g = Start(out main.AppData app);
			FormManagerBase fm = form.FormManager.GetInstance();
			long money = app.save_.lngs[main.AppData.SAVEL_MONEY];
			Assert.True(g.BuildMode(SHOP));
			int[] p = app.GetCellCenter(25, 26);
			g.SetCursor(p[0], p[1]);
			Key(OK);
			Assert.Equal(SHOP, app.map_.mapchips_[26][25].GetModelId());
			Assert.Equal(money - app.chipModels_[SHOP].price_, app.save_.lngs[main.AppData.SAVEL_MONEY]);
			Key(OK);
			Assert.Equal(form.SubForm.TYPE_DIALOG, ((form.SubForm)fm.GetTopForm()).type_);
			Assert.Equal(money - app.chipModels_[SHOP].price_, app.save_.lngs[main.AppData.SAVEL_MONEY]);
			Key(OK);
			Assert.Same(g, fm.GetTopForm());
			Assert.True(g.DestructMode());
			Key(OK);
			Assert.Equal(main.AppData.CHIP_GROUND, app.map_.mapchips_[26][25].GetModelId());
			Assert.Equal(money - app.chipModels_[SHOP].price_ - app.chipModels_[SHOP].removal_, app.save_.lngs[main.AppData.SAVEL_MONEY]);
		}

		internal static void Build(form.GameForm g, main.AppData app, int model, int xi, int yi)
		{
			Assert.True(g.BuildMode(model));
			int[] p = app.GetCellCenter(xi, yi);
			g.SetCursor(p[0], p[1]);
			Key(OK);
		}

		// Built, then back on the map (right soft key) until its construction is over.
		internal static game.Building Built(form.GameForm g, main.AppData app, int model, int xi, int yi)
		{
			Build(g, app, model, xi, yi);
			Key(1 << 22);
			game.Building building = app.map_.mapchips_[yi][xi].GetBuilding();
			for (int i = 0; i < 300 && building.IsConstructing(); i++)
				Frames(1);
			return building;
		}

		[Fact]
		public void GuestsComeToTheInnFromItsStartOneChecksInToTheNewRoomPaysAndLeavesAfterItsNight()
		{
			form.GameForm g = Start(out main.AppData app);
			Assert.True(app.humans_.Size() > 0);
			Build(g, app, ROOM, ENTRANCE_X, ENTRANCE_Y - 1);
			Key(1 << 22);
			game.Building room = app.map_.mapchips_[ENTRANCE_Y - 1][ENTRANCE_X].GetBuilding();
			game.Human guest = Arrives(app, h => h.home_ == room, 3000);
			int[] paid = (int[])room.visitorRecord_[app.save_.ints[main.AppData.SAVEI_MONTH]].FirstElement();
			Assert.Equal(guest.characterIndex_, paid[game.Building.VRECORD_CHARA]);
			Assert.True(paid[game.Building.VRECORD_MONEY] > 0);
			for (int i = 0; i < 6000 && app.humans_.Contains(guest); i++) // its night ends on the next clock day: a month on
				Frames(1);
			Assert.False(app.humans_.Contains(guest));
			Assert.Null(guest.home_);
		}

		// Each guest's home, reservation, visited building, workshop (by cell) and group parent (by character), for the
		// guests that hold a building: the passers-by, who hold none, come and go in any frame of the game.
		static string Links(main.AppData app)
		{
			string s = "";
			for (int k = 0; k < app.humans_.Size(); k++)
			{
				game.Human h = (game.Human)app.humans_.ElementAt(k);
				if (h.home_ == null && h.reserve_ == null && h.visit_ == null && h.workshop_ == null) continue;
				s += h.characterIndex_ + ": ";
				foreach (game.Building b in new[] { h.home_, h.reserve_, h.visit_, h.workshop_ })
					s += b == null ? "- " : b.xi_ + "," + b.yi_ + " ";
				s += (h.groupParent_ == null ? -1 : h.groupParent_.characterIndex_) + "; ";
			}
			return s;
		}

		internal static game.Human Guest(main.AppData app, System.Func<game.Human, bool> f)
		{
			for (int k = 0; k < app.humans_.Size(); k++)
				if (f((game.Human)app.humans_.ElementAt(k))) return (game.Human)app.humans_.ElementAt(k);
			return null;
		}

		// The game's frames (at most the given number) until a guest that f picks is there.
		internal static game.Human Arrives(main.AppData app, System.Func<game.Human, bool> f, int frames)
		{
			game.Human guest = null;
			for (int i = 0; i < frames && guest == null; i++)
			{
				Frames(1);
				guest = Guest(app, f);
			}
			Assert.NotNull(guest);
			return guest;
		}

		[Fact]
		public void ContinuedAutoSaveKeepsTheGuestsRoomsAndVisitAndTheVisitorPays()
		{
			form.GameForm g = Start(out main.AppData app);
			Build(g, app, ROOM, ENTRANCE_X, ENTRANCE_Y - 1);
			Build(g, app, ROOM, 26, 28);
			Build(g, app, SHOP, 25, 26);
			Key(1 << 22);
			System.Func<game.Human, bool> visiting = h => h.state_ == game.Human.STATE_VISIT && h.visitWait_ > 10;
			System.Func<game.Human, bool> staying = h => h.home_ != null && !visiting(h);
			for (int i = 0; i < 6000 && (Guest(app, visiting) == null || Guest(app, staying) == null); i++)
				Frames(1);
			Assert.NotNull(Guest(app, staying));
			string saved = Links(app);
			app.SaveGame(true);	// the game's auto save
			form.FormManager.GetInstance().ChangeCurrentForm(app.frmTitle_, false);
			Frames(2);
			Key(OK);
			Key(1 << 17);	// up to the auto save
			Canvas.GetInstance().KeyClick(OK);	// continue: the loaded game's first frame runs its first minute
			Frames(1);
			Assert.Same(app.frmGame_, form.FormManager.GetInstance().GetTopForm());
			Assert.Equal(saved, Links(app));
			game.Human visitor = Guest(app, visiting);
			game.Building shop = visitor.visit_;
			Assert.Empty(InProcessGame.Thrown(() =>
			{
				for (int i = 0; i < 600 && visitor.visit_ != null; i++)
					Frames(1);
			}));
			Assert.Null(visitor.visit_);
			Assert.Equal(visitor.characterIndex_, ((int[])shop.visitorRecord_[app.save_.ints[main.AppData.SAVEI_MONTH]].LastElement())[game.Building.VRECORD_CHARA]);
		}

		[Fact]
		public void EveryGuestInSightIsInTheDrawPoolUnderItsIndex()
		{
			Start(out main.AppData app);
			Frames(30);
			var visible = new System.Collections.Generic.List<int>();
			var drawn = new System.Collections.Generic.List<int>();
			for (int k = 0; k < app.humans_.Size(); k++)
				if (((game.Human)app.humans_.ElementAt(k)).Visible()) visible.Add(k);
			for (int i = 0; i < app.gameObjectPoolIndex_; i++)
				if (app.gameObjectPool_[i][main.AppData.GOBJP_TYPE] == 1) drawn.Add(app.gameObjectPool_[i][main.AppData.GOBJP_ID]);
			Assert.Contains(visible, k => ((game.Human)app.humans_.ElementAt(k)).type_ == game.Human.TYPE_CUSTOMER);
			Assert.Equal(visible, drawn);
		}

		[Fact]
		public void GuestWhoPaidForItsRoomHasItsBarAndNightsBalloonInTheDrawPoolUntilTheirTimeIsUp()
		{
			form.GameForm g = Start(out main.AppData app);
			Build(g, app, ROOM, ENTRANCE_X, ENTRANCE_Y - 1);
			Key(1 << 22);
			game.Building room = app.map_.mapchips_[ENTRANCE_Y - 1][ENTRANCE_X].GetBuilding();
			for (int i = 0; i < 3000 && room.humans_.Size() == 0; i++)
				Frames(1);
			int guest = app.humans_.IndexOf(room.humans_.FirstElement());
			System.Func<int, bool> drawn = type => System.Linq.Enumerable.Any(System.Linq.Enumerable.Take(app.gameObjectPool_, app.gameObjectPoolIndex_), go => go[main.AppData.GOBJP_TYPE] == type && go[main.AppData.GOBJP_ID] == guest);
			Assert.True(drawn(6) && drawn(9));
			for (int i = 0; i < 3000 && ((game.Human)room.humans_.FirstElement()).addSatisfactionValue_ != 0; i++)
				Frames(1);
			Frames(1);
			Assert.False(drawn(6) || drawn(9));
		}

		[Fact]
		public void BathtubBuiltBesideTheMensBathIsFoundAsACombination()
		{
			form.GameForm g = Start(out main.AppData app);
			Assert.Equal(data.CombinationData.STATE_UNFINDED, app.combinationData_[0].state_);
			Build(g, app, BATH_MALE, 25, 26);
			Built(g, app, TUB, 26, 26);
			Assert.Equal(data.CombinationData.STATE_FINDED, app.combinationData_[0].state_);
		}

		[Fact]
		public void TurnedBathIsBuiltForTheBathsPriceAndTheGuestWhoWantsABathOfItsGenderGoesToIt()
		{
			form.GameForm g = Start(out main.AppData app);
			Build(g, app, ROOM, ENTRANCE_X, ENTRANCE_Y - 1);
			Key(1 << 22);
			game.Human guest = Arrives(app, h => h.state_ == game.Human.STATE_HOME, 3000);
			int bath = guest.GetCharacter().gender_ == 0 ? BATH_MALE : main.AppData.CHIP_BATH_FEMALE;
			long money = app.save_.lngs[main.AppData.SAVEL_MONEY];
			Assert.True(g.BuildMode(bath));
			Frames(1);
			Key(1 << 21);	// left soft key: turn
			int[] p = app.GetCellCenter(25, 26);
			g.SetCursor(p[0], p[1]);
			Key(OK);
			Assert.Equal(bath + 2, app.map_.mapchips_[26][25].GetModelId());	// turned: 男湯 12 to 14, 女湯 13 to 15
			Assert.Equal(money - app.chipModels_[bath].price_, app.save_.lngs[main.AppData.SAVEL_MONEY]);
			Key(1 << 22);
			game.Building built = app.map_.mapchips_[26][25].GetBuilding();
			for (int i = 0; i < 3000 && guest.visit_ != built; i++)
				Frames(1);
			Assert.Same(built, guest.visit_);
		}

		[Fact]
		public void RoomOnTheLotsFenceIsRefused()
		{
			form.GameForm g = Start(out main.AppData app);
			long money = app.save_.lngs[main.AppData.SAVEL_MONEY];
			Build(g, app, ROOM, 25, app.map_.lotBottom_);
			Assert.Equal(form.SubForm.TYPE_DIALOG, ((form.SubForm)form.FormManager.GetInstance().GetTopForm()).type_);
			Assert.Equal(main.AppData.CHIP_WALL, app.map_.mapchips_[app.map_.lotBottom_][25].GetModelId());
			Assert.Equal(money, app.save_.lngs[main.AppData.SAVEL_MONEY]);
		}

		[Fact]
		public void FacilityTappedInTheBuildMenuIsChosenForBuilding()
		{
			form.GameForm g = Start(out _);
			InProcessGame.Tap(430, 550);	// right soft key: the main menu
			InProcessGame.Tap(100, 70);	// its first item: the build menu
			InProcessGame.Tap(240, 40);	// its second tab
			InProcessGame.Tap(300, 170);	// the tab's second row: selected
			InProcessGame.Tap(300, 170);	// and chosen
			Assert.Equal(form.GameForm.STATE_BUILD, g.state_);
		}

		const int SHOP = 10, BATH_MALE = 12, TUB = 24, ROOM = 40, ENTRANCE_X = 28, ENTRANCE_Y = 32;
	}
}
