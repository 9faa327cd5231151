// Stand-in for the Unity engine: application, screen, device, time, log and profiler.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	// Only the platforms the game tells apart; values as Unity's.
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	/// <summary>The game runs as in the editor; the host sets the folders.</summary>
	public static class Application
	{
		static string streamingAssetsPath_;
		internal static bool quit_;

		public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
		public static string unityVersion => "5.6.7f1";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The project's Assets folder; Resources.Load reads its Resources folder.</summary>
		public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
		public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

		public static string streamingAssetsPath
		{
			get => streamingAssetsPath_ ?? Path.Combine(dataPath, "StreamingAssets");
			set => streamingAssetsPath_ = value;
		}

		// Nothing is drawn: the shot is a black screen.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false).EncodeToPNG());
		}

		// No browser here: the address is printed.
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			PlayerLoop.Send("OnApplicationQuit");
			quit_ = true;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
		public static float dpi { get; set; } = 96f;
		public static bool fullScreen { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
		public static string deviceModel => "PC";
		public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }

		internal static void Advance(float delta)
		{
			deltaTime = delta;
			time += delta;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
	}

	public static class Profiler
	{
		public static uint GetMonoHeapSize() => (uint)Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));
		public static uint GetMonoUsedSize() => (uint)GC.GetTotalMemory(false);
	}
}
