using System.IO;
using System.Reflection;
using bririlin.unity.util;
using Xunit;

namespace Program.Tests
{
	/// <summary>Jobs 5 and 6 through the game's own classes, on the shipped tables and map (the title's name entry has no panel here).</summary>
	public class FacilityJobTests : System.IDisposable
	{
		static readonly FieldInfo Instance = typeof(main.AppData).GetField("instance_", BindingFlags.NonPublic | BindingFlags.Static);
		readonly object before = Instance.GetValue(null);
		main.AppData a;

		// The game keeps its AppData and chip table in statics of the map classes: point them at this test's game, then back.
		static void Use(object app)
		{
			Instance.SetValue(null, app);
			foreach (System.Type t in new[] { typeof(game.Building), typeof(game.MapChip), typeof(game.Human) })
				foreach (string f in new[] { "apdat_", "chipModels_" })
					t.GetField(f, BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
		}

		public void Dispose() => Use(before);

		static T[] Load<T>(JarInflater ji, string name, System.Func<int, string, T> make)
		{
			string[] ss = StringUtil.LoadStringArray(ji, name);
			T[] r = new T[ss.Length];
			for (int i = 0; i < ss.Length; i++) r[i] = make(i, ss[i]);
			return r;
		}

		// A new game: the boot's tables from xls.dat, the new-game map, a GameForm on it.
		form.GameForm Game()
		{
			Use(a = new main.AppData());
			string dir = Path.Combine(PlayerRun.Root, "src/Assets/Resources/Data/");
			JarInflater ji = new JarInflater(File.ReadAllBytes(dir + "xls.dat"));
			a.chipModels_ = Load(ji, "chips.txt", (i, s) => new data.ChipModel(i, s));
			data.Character.modelToInterestTable_ = new int[a.chipModels_.Length];
			for (int i = 0; i < a.chipModels_.Length; i++) data.Character.modelToInterestTable_[i] = System.Array.IndexOf(data.Character.interestsFacilitys_, i);
			a.combinationData_ = Load(ji, "combinations.txt", (i, s) => new data.CombinationData(i, s));
			a.efficacyData_ = Load(ji, "efficacies.txt", (i, s) => new data.EfficacyData(i, s));
			a.itemData_ = Load(ji, "items.txt", (i, s) => new data.ItemData(i, s));
			a.investData_ = Load(ji, "invests.txt", (i, s) => new data.InvestData(i, s));
			a.characters_ = Load(ji, "charas.txt", (i, s) => new data.Character(i, s));
			a.customerZone_ = Load(ji, "customerZones.txt", (i, s) => new data.CustomerZone(i, s));
			a.guideBookData_ = Load(ji, "guideBooks.txt", (i, s) => new data.GuideBookData(i, s));
			a.categoryData_ = Load(ji, "category.txt", (i, s) => new data.CategoryData(i, s));
			a.save_ = new Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
			a.sysSave_ = new Property(main.AppData.defSysSaveP_, main.AppData.defSysSaveI_, main.AppData.defSysSaveL_, main.AppData.defSysSaveS_, main.AppData.defSysSaveB_);
			a.humans_ = new java.util.Vector();
			a.customerTask_ = new java.util.Vector();
			a.reserveCustomerNum_ = new int[a.characters_.Length];
			a.customerSlot_ = new int[] { -1, -1, -1, -1, -1 };
			a.NewData();
			a.frmGame_ = new form.GameForm();
			a.map_ = new game.Map();
			a.map_.Init(File.ReadAllText(dir + "map/map00.map"));
			return a.frmGame_;
		}

		const int SHOP = 10, BATH_MALE = 12, TUB = 24, ROOM = 40, ENTRANCE_X = 28, ENTRANCE_Y = 32;

		[Fact]
		public void FacilityGoesOnlyOnFreeLandOfTheLotAndItsRemovalCostsItsRemovalPrice()
		{
			form.GameForm g = Game();
			game.Map m = a.map_;
			Assert.True(g.IsBuildPossible(SHOP, 25, 26));
			Assert.False(g.IsBuildPossible(SHOP, 10, 10));
			Assert.False(g.IsBuildPossible(SHOP, ENTRANCE_X, ENTRANCE_Y));
			game.MapChip c = m.Build(SHOP, 25, 26, true);
			Assert.False(g.IsBuildPossible(SHOP, 25, 26));
			Assert.Equal(a.chipModels_[SHOP].removal_, c.GetDestructCost());
			Assert.True(g.DestructMode());
			m.Destruct(c);
			Assert.True(g.BuildMode(SHOP));
			Assert.True(g.IsBuildPossible(SHOP, 25, 26));
		}

		[Fact]
		public void BathtubBesideTheMensBathIsFoundAsACombination()
		{
			Game();
			Assert.Equal(data.CombinationData.STATE_UNFINDED, a.combinationData_[0].state_);
			a.map_.Build(BATH_MALE, 25, 26, true);
			a.map_.Build(TUB, 26, 26, true);
			a.map_.UpdateAroundCombination();
			Assert.Equal(data.CombinationData.STATE_FINDED, a.combinationData_[0].state_);
		}

		[Fact]
		public void FirstGuestsAreBookedAtCheckInHourThenOneChecksInPaysForTheRoomAndForTheBathItVisits()
		{
			form.GameForm g = Game();
			game.Building room = (game.Building)a.map_.Build(ROOM, 28, 30, true).GetBuilding();
			a.map_.Build(1, 28, 31, true);
			a.map_.UpdateEntranceLink(false);
			a.save_.ints[main.AppData.SAVEI_TIME] = main.AppData.CHECK_IN_HOUR * 3600 - 60;
			g.ProgressTime(120, 0);
			Assert.Equal(2, a.customerTask_.Size());
			int[] task = (int[])a.customerTask_.ElementAt(0);
			Assert.True(a.characters_[task[main.AppData.CTASK_CHARA]].Check(data.Character.FLAG_INIT_CUSTOMER));
			game.Human h = g.AppearReserve(task);
			Assert.Same(room, h.reserve_);
			Assert.True(a.humans_.Contains(h));
			long money = a.save_.lngs[main.AppData.SAVEL_MONEY];
			for (int i = 0; i < 3000 && h.home_ == null; i++) { h.Update(-1); h.Control(a.GetTime()); }
			Assert.Same(room, h.home_);
			Assert.Equal(money + a.chipModels_[ROOM].earnings_, a.save_.lngs[main.AppData.SAVEL_MONEY]);
			int bath = BATH_MALE + a.characters_[task[main.AppData.CTASK_CHARA]].gender_;
			a.map_.Build(bath, 29, 30, true);
			a.map_.Build(1, 29, 31, true);
			money = a.save_.lngs[main.AppData.SAVEL_MONEY];
			for (int i = 0; i < 3000 && a.save_.lngs[main.AppData.SAVEL_MONEY] == money; i++) { h.Update(-1); h.Control(a.GetTime()); a.save_.ints[main.AppData.SAVEI_TIME] += 6; }
			Assert.Equal(money + a.chipModels_[bath].earnings_, a.save_.lngs[main.AppData.SAVEL_MONEY]);
		}
	}
}
