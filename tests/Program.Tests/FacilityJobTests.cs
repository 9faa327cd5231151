using System.IO;
using System.Linq;
using System.Reflection;
using bririlin.unity.form;
using bririlin.unity.ui;
using Xunit;

namespace Program.Tests
{
	/// <summary>Building and guests, played in this process from the game's start through its own forms with the keys its touches press.</summary>
	public class FacilityJobTests : System.IDisposable
	{
		static readonly FieldInfo Instance = typeof(main.AppData).GetField("instance_", BindingFlags.NonPublic | BindingFlags.Static);
		readonly main.AppData before = (main.AppData)Instance.GetValue(null);

		// The game's classes keep the AppData (and chip table) they first meet; other tests make their own, so each test here
		// hands the game's to them, and the one it found back after.
		static void Use(main.AppData app)
		{
			Instance.SetValue(null, app);
			foreach (System.Type t in typeof(main.AppData).Assembly.GetTypes())
				foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
					if (!t.ContainsGenericParameters && (f.Name == "apdat_" && f.FieldType == typeof(main.AppData) || f.Name == "chipModels_" && f.FieldType == typeof(data.ChipModel[])))
						f.SetValue(null, f.Name == "apdat_" ? app : app?.chipModels_);
		}

		// A game this class started is stopped after each test, so that other tests start their own.
		static main.Main started_;

		public void Dispose()
		{
			Use(before);
			if (started_ != null)
			{
				started_.gameObject.name = "";
				UnityEngine.Object.Destroy(started_);
				started_ = null;
			}
		}

		// The game from its start, in this process: the boot loads the tables and the title is reached (or the game already
		// running in this process is taken), then a new game is begun as the name entry does and its first talks are closed.
		static form.GameForm Start(out main.AppData app)
		{
			UnityEngine.GameObject go = UnityEngine.GameObject.Find("Main");
			if (go == null)
			{
				Use(null);
				UnityEngine.Application.dataPath = Path.Combine(PlayerRun.Root, "src", "Assets");
				UnityEngine.Application.persistentDataPath = PlayerRun.NewSave();
				started_ = (go = new UnityEngine.GameObject("Main")).AddComponent<main.Main>();
				for (int i = 0; i < 3000 && !(form.FormManager.GetInstance().GetTopForm() is form.TitleForm); i++)
					Frames(1);
			}
			FormManagerBase fm = form.FormManager.GetInstance();
			main.Main main = ((System.Collections.IEnumerable)typeof(UnityEngine.GameObject).GetField("components_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(go)).OfType<main.Main>().First();
			app = (main.AppData)typeof(main.Main).GetField("apdat_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
			typeof(IApplication).GetField("current_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, main);
			bririlin.unity.io.RecordStore.Setup();
			Use(app);
			Assert.True(app.NewGame(0, "inn"));
			app.frmGame_ = new form.GameForm();
			fm.ChangeCurrentForm(app.frmGame_, false);
			for (int i = 0; i < 20 && (i == 0 || fm.GetTopForm() != app.frmGame_); i++)
			{
				Frames(20);
				Key(OK);
			}
			return app.frmGame_;
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				UnityEngine.PlayerLoop.RunFrame(1f / 30);
		}

		static void Key(int key)
		{
			Canvas.GetInstance().KeyClick(key);
			Frames(4);
		}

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

		static void Build(form.GameForm g, main.AppData app, int model, int xi, int yi)
		{
			Assert.True(g.BuildMode(model));
			int[] p = app.GetCellCenter(xi, yi);
			g.SetCursor(p[0], p[1]);
			Key(OK);
		}

		[Fact]
		public void GuestsComeToTheInnFromItsStartOneChecksInToTheNewRoomPaysAndLeavesAfterItsNight()
		{
			form.GameForm g = Start(out main.AppData app);
			Assert.True(app.humans_.Size() > 0);
			Build(g, app, ROOM, ENTRANCE_X, ENTRANCE_Y - 1);
			Key(1 << 22);
			game.Building room = app.map_.mapchips_[ENTRANCE_Y - 1][ENTRANCE_X].GetBuilding();
			game.Human guest = null;
			for (int i = 0; i < 3000 && guest == null; i++)
			{
				Frames(1);
				for (int k = 0; k < app.humans_.Size(); k++)
					if (((game.Human)app.humans_.ElementAt(k)).home_ == room) guest = (game.Human)app.humans_.ElementAt(k);
			}
			Assert.NotNull(guest);
			int[] paid = (int[])room.visitorRecord_[app.save_.ints[main.AppData.SAVEI_MONTH]].FirstElement();
			Assert.Equal(guest.characterIndex_, paid[game.Building.VRECORD_CHARA]);
			Assert.True(paid[game.Building.VRECORD_MONEY] > 0);
			for (int i = 0; i < 3000 && app.humans_.Contains(guest); i++)
				Frames(1);
			Assert.False(app.humans_.Contains(guest));
			Assert.Null(guest.home_);
		}

		[Fact]
		public void BathtubBuiltBesideTheMensBathIsFoundAsACombination()
		{
			form.GameForm g = Start(out main.AppData app);
			Assert.Equal(data.CombinationData.STATE_UNFINDED, app.combinationData_[0].state_);
			Build(g, app, BATH_MALE, 25, 26);
			Build(g, app, TUB, 26, 26);
			Assert.Equal(data.CombinationData.STATE_FINDED, app.combinationData_[0].state_);
		}

		const int SHOP = 10, BATH_MALE = 12, TUB = 24, ROOM = 40, ENTRANCE_X = 28, ENTRANCE_Y = 32;
	}
}
