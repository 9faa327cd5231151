// Stand-in for the Unity engine: assets read from the Resources folder under Application.dataPath, and sound sources.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] AudioExtensions = { ".ogg", ".wav", ".mp3" };

		// As in Unity the path has no extension; a file named exactly so is taken too.
		public static Object Load(string path) => Load(path, null);

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		static Object Load(string path, Type type)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path), dir = Path.GetDirectoryName(file);
			if (!File.Exists(file))
				file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			byte[] data = File.ReadAllBytes(file);
			if (type == typeof(AudioClip) || type == null && AudioExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
				return new AudioClip(data) { name = Path.GetFileName(path) };
			return new TextAsset(data) { name = Path.GetFileName(path) };
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
	}

	/// <summary>Kept as data; only its length (WAV or Ogg Vorbis) matters here.</summary>
	public sealed class AudioClip : Object
	{
		internal readonly float length_;

		internal AudioClip(byte[] data)
		{
			int ogg = data.AsSpan().LastIndexOf("OggS"u8);
			if (data.Length > 44 && data[0] == 'R')
				length_ = BitConverter.ToInt32(data, 40) / (float)BitConverter.ToInt32(data, 28);
			else if (ogg >= 0 && data.Length > 40)
				length_ = BitConverter.ToInt64(data, ogg + 6) / (float)BitConverter.ToInt32(data, 27 + data[26] + 12);
		}
	}

	/// <summary>Plays silently: it is playing until stopped or, unless looping, until its clip's length has passed.</summary>
	public sealed class AudioSource : Component
	{
		bool playing_;
		float start_;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;

		public float time
		{
			get => playing_ ? Time.time - start_ : 0f;
			set => start_ = Time.time - value;
		}

		public bool isPlaying => playing_ && (loop || clip != null && Time.time - start_ < clip.length_);

		public void Play()
		{
			playing_ = true;
			start_ = Time.time;
		}

		public void Stop()
		{
			playing_ = false;
		}
	}
}
