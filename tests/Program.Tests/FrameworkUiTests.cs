using System.Collections.Generic;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.graphics;
using bririlin.unity.ui;
using Xunit;
using Graphics = bririlin.unity.ui.Graphics;

namespace Program.Tests
{
	public class FrameworkUiTests
	{
		class TestApp : IApplication
		{
			public TestApp(FormManagerBase formManager)
			{
				Awake();
				formManager_ = formManager;
			}
		}

		class TestFormManager : FormManagerBase
		{
		}

		class LogForm : FormBase
		{
			private string name_;
			private List<string> log_;

			public LogForm(int id, string name, List<string> log) : base(id)
			{
				name_ = name;
				log_ = log;
			}

			public override bool Init()
			{
				log_.Add("init " + name_);
				return true;
			}

			public override bool Update()
			{
				log_.Add("update " + name_);
				return true;
			}

			public override void Draw(Graphics g)
			{
				log_.Add("draw " + name_);
			}
		}

		[Fact]
		public void PushedFormsAreInitializedThenTheTopIsUpdatedAndAllAreDrawnBottomUp()
		{
			List<string> log = new List<string>();
			TestFormManager fm = new TestFormManager();
			new TestApp(fm);
			fm.Push(new LogForm(1, "A", log));
			fm.Push(new LogForm(2, "B", log));

			fm.Execute();
			fm.Draw(new Graphics());

			Assert.Equal(new[] { "init A", "init B", "update B", "draw A", "draw B" }, log);
			Assert.Equal(2, fm.GetTopForm().GetId());
		}

		[Fact]
		public void OriginAndClipApplyToWhatIsDrawn()
		{
			new TestApp(null);
			Graphics g = new Graphics();
			g.BeginPaint();
			g.SetOrigin(10, 20);
			g.SetClip(0, 0, 30, 30);
			g.FillRect(-5, 5, 100, 10);
			g.FillRect(100, 100, 5, 5);

			MeshBuilder mb = g.GetMeshManager().GetMeshBuilder(MaterialManager.GetInstance().GetMaterial(g, null, 1f));
			UnityEngine.Vector3[] v = mb.ConvertMesh(0).vertices;
			float h = UnityEngine.Screen.height;
			Assert.Equal(2, mb.GetTriangleCount());
			Assert.Equal(new[] { 10f, h - 25f, 40f, h - 35f }, new[] { v[0].x, v[0].y, v[2].x, v[2].y });
		}

		[Fact]
		public void KeysArePulsedOnceAndClicksLastOneFrame()
		{
			Canvas canvas = Canvas.GetInstance();
			canvas.ClearKeyBuffer();
			canvas.KeyDown(Canvas.KEY_OK, true);
			canvas.KeyClick(Canvas.KEY_UP);
			canvas.DecideKeyState();
			Assert.True(canvas.CheckKeyPulse(Canvas.KEY_OK) && canvas.CheckKeyState(Canvas.KEY_UP));

			canvas.DecideKeyState();
			Assert.False(canvas.CheckKeyPulse(Canvas.KEY_OK) || canvas.CheckKeyState(Canvas.KEY_UP));
			Assert.True(canvas.CheckKeyState(Canvas.KEY_OK));

			canvas.KeyUp(Canvas.KEY_OK);
			canvas.DecideKeyState();
			Assert.False(canvas.CheckKeyState(Canvas.KEY_OK));
		}

		[Fact]
		public void ConvertExtensionMapsOtherPlatformsSoundsToOgg()
		{
			Assert.Equal("bgm/title.ogg", Config.ConvertExtension("bgm/title.mld"));
			Assert.Equal("se01.ogg", Config.ConvertExtension("se01.wav"));
			Assert.Equal("load.dat", Config.ConvertExtension("load.dat"));
			Assert.Equal("img/chip.png", Config.ConvertExtension("img/chip.png"));
		}
	}
}
