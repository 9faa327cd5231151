using System.IO;
using System.Threading.Tasks;
using bririlin.unity.util;
using main;
using Xunit;

namespace Program.Tests
{
	public class StartTests
	{
		// title -> start -> the first slot -> the inn's name in the name entry -> the first guest's notice closed
		static readonly string[] NewGame = { "wait 150", "tap 367 310", "wait 30", "dialog 1 MyInn", "tap 240 300", "wait 30", "tap 240 400", "wait 10" };
		const string Save = "tap 50 550";

		// the name entry ends a typed name with a backspace mark
		const string Inn = "MyInn\b";

		static string[] Script(string[] head, params string[] tail) => [.. head, .. tail];

		/// <summary>A record of the game's record store (RS_SYSTEM) as the save folder keeps it.</summary>
		static Property Record(string save, int id)
		{
			byte[] data = File.ReadAllBytes(Path.Combine(save, "rs", AppData.RS_SYSTEM + id.ToString("000")));
			Encrypter.Decode(data);
			var p = new Property();
			p.Load(data[8..]);
			return p;
		}

		[Fact]
		public void GameBootsToTheTitle()
		{
			string output = PlayerRun.Play(PlayerRun.NewSave(), "wait 150", "quit");
			Assert.Contains("[form] BootForm", output);
			Assert.Contains("[form] TitleForm", output);
			Assert.True(output.IndexOf("[form] BootForm") < output.IndexOf("[form] TitleForm"));
		}

		[Fact]
		public void NewGameRefusesABannedNameAndStartsWithATypedOne()
		{
			string output = PlayerRun.Play(PlayerRun.NewSave(), "wait 150", "tap 367 310", "wait 30", "dialog 1 ばか", "tap 240 300", "wait 20",
				"tap 240 320", "wait 20", "dialog 1 MyInn", "tap 240 300", "wait 30", "tap 240 400", "wait 10", "quit");
			string refused = output[..output.IndexOf("> dialog 1 MyInn")];
			Assert.Contains("[form] SubForm", refused);
			Assert.DoesNotContain("GameForm", refused);
			Assert.Contains("[form] GameForm", output[refused.Length..]);
		}

		// cancel (2) at the name entry, whatever text it has: back to the slots, no game; the slot then takes a name
		[Fact]
		public void CancelledNameEntryGoesBackToTheSlots()
		{
			string output = PlayerRun.Play(PlayerRun.NewSave(), "wait 150", "tap 367 310", "wait 30", "dialog 2 Foo", "tap 240 300", "wait 20",
				"dialog 1 MyInn", "tap 240 300", "wait 30", "quit");
			string cancelled = output[output.IndexOf("[form] TitleForm")..output.IndexOf("> dialog 1 MyInn")];
			Assert.DoesNotContain("[form]", cancelled[1..]);
			Assert.DoesNotContain("Exception", cancelled);
			Assert.Contains("[form] SubForm", output[output.IndexOf("> dialog 1 MyInn")..]);
		}

		[Fact]
		public void SavedGameLoadsInASecondRun()
		{
			string save = PlayerRun.NewSave();
			PlayerRun.Play(save, Script(NewGame, "drag 300 300 150 250", "wait 5", Save, "wait 10", "quit"));
			Property saved = Record(save, AppData.RSSYS_SAVE1);
			Assert.Equal(Inn, saved.strs[AppData.SAVES_NAME]);
			// start -> the saved slot -> continue, then save again what was loaded
			string output = PlayerRun.Play(save, "wait 150", "tap 367 310", "wait 30", "tap 240 300", "wait 15", "tap 330 300", "wait 10", Save, "wait 10", "quit");
			Assert.Contains("[form] GameForm", output);
			Property loaded = Record(save, AppData.RSSYS_SAVE1);
			Assert.Equal(Inn, loaded.strs[AppData.SAVES_NAME]);
			Assert.Equal(saved.ints[AppData.SAVEI_CURSOR_X], loaded.ints[AppData.SAVEI_CURSOR_X]);
			Assert.Equal(saved.lngs[AppData.SAVEL_MONEY], loaded.lngs[AppData.SAVEL_MONEY]);
		}

		[Fact]
		public async Task DraggingTheMapMovesTheCamera()
		{
			string still = PlayerRun.NewSave(), dragged = PlayerRun.NewSave();
			await Task.WhenAll(Task.Run(() => PlayerRun.Play(still, Script(NewGame, Save, "wait 10", "quit"))),
				Task.Run(() => PlayerRun.Play(dragged, Script(NewGame, "drag 300 300 150 250", "wait 5", Save, "wait 10", "quit"))));
			Property a = Record(still, AppData.RSSYS_SAVE1), b = Record(dragged, AppData.RSSYS_SAVE1);
			// the finger moves 75 map pixels left and 25 up (the map's surface is half the screen's pixels, zoom 100): the
			// camera (the saved cursor is its centre) moves as far right and down, and glides a little after the release
			Assert.InRange(b.ints[AppData.SAVEI_CURSOR_X] - a.ints[AppData.SAVEI_CURSOR_X], 75, 100);
			Assert.InRange(b.ints[AppData.SAVEI_CURSOR_Y] - a.ints[AppData.SAVEI_CURSOR_Y], 25, 35);
		}

		[Fact]
		public void TheGameSavesItselfWhenTheDayTurns()
		{
			string save = PlayerRun.NewSave();
			PlayerRun.Play(save, Script(NewGame, "wait 4000", "quit")); // the clock's day is a month
			Property auto = Record(save, AppData.RSSYS_AUTO1);
			Assert.Equal(Inn, auto.strs[AppData.SAVES_NAME]);
			Assert.Equal(new[] { 1, 0 }, new[] { auto.ints[AppData.SAVEI_MONTH], auto.ints[AppData.SAVEI_WEEK] });
		}
	}
}
