using main;
using Xunit;

namespace Program.Tests
{
	/// <summary>The facilities' data at work in play: construction, a bath's efficacies, the gardens' mood, the day's road
	/// check and the bath salt, on a new game's map through the game's build mode, frames and forms.</summary>
	public class FacilityDataTests
	{
		static form.GameForm Start(out AppData app)
		{
			app = InProcessGame.NewGameOnMap();
			return app.frmGame_;
		}

		static void Frames(int n) => InProcessGame.Frames(n);

		static void Build(form.GameForm g, AppData app, int model, int xi, int yi) => FacilityTests.Build(g, app, model, xi, yi);

		static game.Building Built(form.GameForm g, AppData app, int model, int xi, int yi) => FacilityTests.Built(g, app, model, xi, yi);

		[Fact]
		public void PlacedShopIsUnderConstructionForAFewSecondsThenDoneWithItsBalloon()
		{
			form.GameForm g = Start(out AppData app);
			Build(g, app, AppData.CHIP_SHOP_REGI, 25, 26);
			game.Building shop = app.map_.mapchips_[26][25].GetBuilding();
			Assert.True(shop.IsConstructing());
			InProcessGame.Key(1 << 22);
			int frames = 0;
			Assert.Empty(InProcessGame.Thrown(() =>
			{
				for (; frames < 300 && shop.IsConstructing(); frames++)
					Frames(1);
			}));	// its construction stage drawn
			Assert.InRange(frames, 30, 150);	// 1 to 5 seconds at 30 frames a second
			Assert.Equal(AppData.FUKIDASHI_KANRYOU, shop.fukidashiNo_);
		}

		[Fact]
		public void BathBesideItsEfficacysGardenGainsItAndTheLanternFindsTheUnfoundOne()
		{
			form.GameForm g = Start(out AppData app);
			game.Building bath = Built(g, app, AppData.CHIP_BATH_MALE, 25, 26);
			Assert.Equal(new[] { 0, 0, 0 }, bath.efficacies_);
			Build(g, app, AppData.CHIP_AZALEA, 26, 26);
			Assert.Equal(new[] { 1, 0, 0 }, bath.efficacies_);
			Assert.Equal(AppData.FUKIDASHI_EFFICACY_UP, bath.drawFukidashiNo_);
			Assert.Equal(data.EfficacyData.STATE_UNFINDED, app.efficacyData_[2].state_);
			Build(g, app, AppData.CHIP_LANTERN, 24, 28);	// two cells away
			Assert.Equal(data.EfficacyData.STATE_FINDED, app.efficacyData_[2].state_);
			Assert.Equal(new[] { 1, 0, 1 }, bath.efficacies_);
			Assert.Equal(form.SubForm.TYPE_NEW_EFFICACY, ((form.SubForm)InProcessGame.Top()).type_);
		}

		[Fact]
		public void GardenBesideAShopRaisesItsMoodAndTheNextOneShowsTheMoodBalloon()
		{
			form.GameForm g = Start(out AppData app);
			game.Building shop = Built(g, app, AppData.CHIP_SHOP_REGI, 25, 26);
			Assert.Equal(0, shop.mood_);
			Build(g, app, AppData.CHIP_UME, 26, 26);
			int mood = shop.mood_;
			Assert.True(mood > 0);
			Build(g, app, AppData.CHIP_UME, 25, 27);
			Assert.True(shop.mood_ > mood);
			Assert.Equal(AppData.FUKIDASHI_MOOD_UP, shop.drawFukidashiNo_);
			Assert.Equal(shop.mood_, app.save_.ints[AppData.SAVEI_BEST_MOOD]);
		}

		[Fact]
		public void ShopWithNoPathBesideItGetsTheNoRoadBalloonAtNoonsCheckAndTheRoomByTheEntranceNot()
		{
			form.GameForm g = Start(out AppData app);
			game.Building shop = Built(g, app, AppData.CHIP_SHOP_REGI, 25, 26);
			game.Building room = Built(g, app, ROOM, 28, 31);	// beside the entrance
			app.save_.ints[AppData.SAVEI_TIME] = 43200 - 30;
			Frames(1);
			Assert.Equal(AppData.FUKIDASHI_MICHIGANAI, shop.fukidashiNo_);
			Assert.NotEqual(AppData.FUKIDASHI_MICHIGANAI, room.fukidashiNo_);
		}

		[Fact]
		public void BathSaltUsedOnTheMensBathRaisesItsEfficacy()
		{
			Start(out AppData app);
			game.MapChip bath = app.map_.Build(AppData.CHIP_BATH_MALE, 25, 26, true);
			app.stock_[BATH_SALT] = 1;
			InProcessGame.UseItem(BATH_SALT, bath, bath.GetModel());
			Assert.Equal(0, app.stock_[BATH_SALT]);
			Frames(120);	// its earnings and satisfaction page, then its efficacy page
			InProcessGame.Key(bririlin.unity.ui.Canvas.KEY_OK);	// back on the item list
			Assert.Equal(form.SubForm.TYPE_USE_ITEM, ((form.SubForm)InProcessGame.Top()).type_);
			Assert.Equal(new[] { 1, 0, 0 }, bath.GetBuilding().efficacies_);
		}

		const int ROOM = 40, BATH_SALT = 2;
	}
}
