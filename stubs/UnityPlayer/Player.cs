// Stand-in for the Unity player: the host that starts the game's MonoBehaviour and runs its frames.
// usage: UnityPlayer [--save DIR] [--assets DIR] [--size WxH] SCRIPT
// Script lines (# starts a comment; x,y are screen pixels from the top left):
//   tap X Y | drag X1 Y1 X2 Y2 [FRAMES] | pinch X Y D1 D2 [FRAMES] | key NAME | wait FRAMES | dialog VALUE... | quit
// `pinch` moves two fingers apart (D2 > D1) or together around X,Y, D1 to D2 pixels between them.
// `dialog` queues the reply to the game's next dialog: its values (the button pressed, then any text entered).
using System;
using System.IO;
using UnityEngine;

static class Player
{
	const float FrameTime = 1f / 30;

	static int Main(string[] args)
	{
		string save = "save", assets = Path.Combine("src", "Assets"), script = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--save": save = args[++i]; break;
				case "--assets": assets = args[++i]; break;
				case "--size":
					string[] wh = args[++i].Split('x');
					Screen.width = int.Parse(wh[0]);
					Screen.height = int.Parse(wh[1]);
					break;
				default: script = args[i]; break;
			}
		}
		Directory.CreateDirectory(save);
		// The editor's assembly, as the game's dialogs look it up, is this player's.
		AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new System.Reflection.AssemblyName(e.Name).Name == "UnityEditor.dll" ? typeof(Player).Assembly : null;
		string replies = Path.Combine(Path.GetFullPath(save), "dialog-replies.txt");
		File.WriteAllText(replies, "");
		Environment.SetEnvironmentVariable("UNITY_DIALOG_REPLIES", replies);
		Environment.SetEnvironmentVariable("PATH", AppContext.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
		Application.dataPath = Path.GetFullPath(assets);
		Application.persistentDataPath = Path.GetFullPath(save);

		new GameObject("Main").AddComponent<main.Main>();
		string[] lines = script == null ? new string[0] : File.ReadAllLines(script);
		foreach (string raw in lines)
		{
			string[] w = raw.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			Console.WriteLine("> " + string.Join(" ", w));
			switch (w[0])
			{
				case "tap":
					Press(float.Parse(w[1]), float.Parse(w[2]), true);
					if (!Frame()) return 0;
					Press(float.Parse(w[1]), float.Parse(w[2]), false);
					if (!Frame()) return 0;
					break;
				case "drag":
					float x1 = float.Parse(w[1]), y1 = float.Parse(w[2]), x2 = float.Parse(w[3]), y2 = float.Parse(w[4]);
					int steps = w.Length > 5 ? int.Parse(w[5]) : 10;
					for (int s = 0; s <= steps; s++)
					{
						Press(x1 + (x2 - x1) * s / steps, y1 + (y2 - y1) * s / steps, true);
						if (!Frame()) return 0;
					}
					Press(x2, y2, false);
					if (!Frame()) return 0;
					break;
				case "pinch":
					float px = float.Parse(w[1]), py = float.Parse(w[2]), d1 = float.Parse(w[3]), d2 = float.Parse(w[4]);
					int pinchSteps = w.Length > 5 ? int.Parse(w[5]) : 10;
					for (int s = 0; s <= pinchSteps; s++)
					{
						float d = (d1 + (d2 - d1) * s / pinchSteps) / 2;
						Input.SetTouches(Finger(0, px - d, py), Finger(1, px + d, py));
						if (!Frame()) return 0;
					}
					Input.SetTouches();
					if (!Frame()) return 0;
					break;
				case "key":
					KeyCode key = Enum.Parse<KeyCode>(w[1]);
					Input.SetKey(key, true);
					if (!Frame()) return 0;
					Input.SetKey(key, false);
					if (!Frame()) return 0;
					break;
				case "wait":
					for (int n = int.Parse(w[1]); n > 0; n--)
						if (!Frame()) return 0;
					break;
				case "dialog":
					File.AppendAllText(replies, string.Join(" ", Array.ConvertAll(w[1..], v => "\"" + Uri.EscapeDataString(v) + "\"")) + "\n");
					break;
				case "quit":
					Application.Quit();
					Frame();
					return 0;
			}
		}
		return 0;
	}

	static Touch Finger(int id, float x, float y) => new Touch { fingerId = id, position = new Vector2(x, Screen.height - y) };

	static void Press(float x, float y, bool down)
	{
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.SetMouseButton(0, down);
	}

	static string lastForm_;
	static readonly System.Diagnostics.Stopwatch clock_ = System.Diagnostics.Stopwatch.StartNew();
	static long frames_;

	// One frame of the player loop, paced to real time as the engine's frame rate is; prints the top form whenever it changes.
	static bool Frame()
	{
		bool running = PlayerLoop.RunFrame(FrameTime);
		int ahead = (int)(++frames_ * FrameTime * 1000 - clock_.ElapsedMilliseconds);
		if (ahead > 0)
			System.Threading.Thread.Sleep(ahead);
		string form = bririlin.unity.form.FormManagerBase.GetInstance()?.GetTopForm()?.GetType().Name;
		if (form != lastForm_)
		{
			lastForm_ = form;
			Console.WriteLine("[form] " + (form ?? "(none)"));
		}
		return running;
	}
}
