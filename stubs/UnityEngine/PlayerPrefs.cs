// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values_;
		static string file_;

		static Dictionary<string, object> Values()
		{
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.dat");
			if (file != file_)
			{
				file_ = file;
				values_ = new Dictionary<string, object>();
				if (File.Exists(file))
					using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
						for (int n = reader.ReadInt32(); n > 0; n--)
						{
							string key = reader.ReadString();
							values_[key] = reader.ReadBoolean() ? reader.ReadInt32() : reader.ReadString();
						}
			}
			return values_;
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values();
			Directory.CreateDirectory(Path.GetDirectoryName(file_));
			using BinaryWriter writer = new BinaryWriter(File.Create(file_));
			writer.Write(values.Count);
			foreach (KeyValuePair<string, object> pair in values)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value is int);
				if (pair.Value is int i)
					writer.Write(i);
				else
					writer.Write((string)pair.Value);
			}
		}

		// Written at once, so nothing is lost when the host ends.
		static void Set(string key, object value)
		{
			Values()[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values().ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Values().Remove(key);
			Save();
		}
	}
}
