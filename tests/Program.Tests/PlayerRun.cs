using System;
using System.Diagnostics;
using System.IO;

namespace Program.Tests
{
	/// <summary>Runs the game from its start in the Unity player stand-in, as a user does, and returns what it printed.</summary>
	static class PlayerRun
	{
		public static readonly string Root = FindRoot();

		static string FindRoot()
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Program.slnx")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}

		/// <summary>A new, empty save folder.</summary>
		public static string NewSave()
		{
			string dir = Path.Combine(Path.GetTempPath(), "onsen-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>Plays the script (lines as in the README) with the given save folder; returns the player's output.</summary>
		public static string Play(string save, params string[] script)
		{
			string file = Path.Combine(save, "script.txt");
			File.WriteAllLines(file, script);
			var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root };
			foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll"), "--save", save, file })
				info.ArgumentList.Add(arg);
			using Process p = Process.Start(info);
			var err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + err.Result;
		}
	}
}
